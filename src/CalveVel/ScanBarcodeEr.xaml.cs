/*
 * Watches a barcode text box every two seconds and, when it holds input, looks up the matching
 * queue entry for the selected room, then either reports it or calls it to the selected counter.
 * The constructor starts a BackgroundWorker whose only job is to hook up and start the timer. All
 * the real work runs in the Tick handler. Each tick stops the timer, checks the scan text and both
 * combo boxes, queries the queue service and then restarts the timer, so ticks never overlap.
 * Going back home stops the timer and opens the queue window in place of this one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for ScanBarcodeEr.xaml
    /// </summary>
    public partial class ScanBarcodeEr : Window
    {
        SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        /// <summary>
        /// This timer is created along with the window, so it is bound to the UI thread's
        /// Dispatcher, and its Tick handler can update controls directly.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private BackgroundWorker backgroundWorker1 = new BackgroundWorker();
        public ScanBarcodeEr()
        {
            InitializeComponent();
            backgroundWorker1.DoWork -= backgroundWorker1_DoWork;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.RunWorkerAsync();
        }
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
        }
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here keeps a second tick out while a message box or service call is still
            // running. MessageBox.Show keeps pumping messages, so without this the timer could
            // fire again inside the handler.
            dispatcherTimer.Stop();
            // Empty input means nothing has been scanned yet, and the tick does nothing.
            // Whitespace-only input passes this test and gets the first message below. None of the
            // three validation messages clears the input, so each one comes back on every tick
            // until the input or a selection changes.
            if (ScanBarcodeText.Text != "")
            {
                if (string.IsNullOrEmpty(ScanBarcodeText.Text.Trim()))
                {
                    MessageBox.Show("กรุณาระบุ การค้นหา");
                }
                else if (string.IsNullOrEmpty(RoomServiceCbo.Text))
                {
                    MessageBox.Show("กรุณาเลือก ห้อง");
                }
                else if (string.IsNullOrEmpty(ServicePointCbo.Text))
                {
                    MessageBox.Show("กรุณาเลือก Counter");
                }
                else
                {
                    try
                    {
                        ServiceStatus.Text = "";
                        SharedServiceClient.Peldevio.ApiErQueue newApi = new SharedServiceClient.Peldevio.ApiErQueue();
                        SharedClass.MivoLio.SharedErQueue newErQueue = newApi.GetSharedErQueueByHnOrQueueAndRoomCode(ScanBarcodeText.Text, RoomServiceCbo.Text, true);
                        if (string.IsNullOrEmpty(newErQueue.Vn))
                        {
                            MessageBox.Show("ไม่พบหมายเลขคิวนี้");
                            // The not-found, finished and called branches clear the input, so
                            // none of their messages repeats on the next tick.
                            ScanBarcodeText.Text = "";
                        }
                        else if (newErQueue.StatusId == "3")
                        {
                            MessageBox.Show("หมายเลขคิวนี้รับบริการ เสร็จสิ้นเเล้ว");
                            ScanBarcodeText.Text = "";
                        }
                        else
                        {
                            SharedServiceClient.Peldevio.ApiErQueueCall newCallApi = new SharedServiceClient.Peldevio.ApiErQueueCall();
                            newCallApi.UpdateCallQueue(newErQueue.Vn, RoomServiceCbo.Text, ServicePointCbo.Text);
                            // CategoryName and Qnumber are joined with no space between them, so
                            // "A" and "12" show as "A12", followed by the first and last names.
                            ServiceStatus.Text = "  กำลังเรียก : " + newErQueue.CategoryName + newErQueue.Qnumber + " " + newErQueue.Fname + " " + newErQueue.Lname;
                            ScanBarcodeText.Text = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        // The input is not cleared here, so the same text is looked up again on
                        // the next tick.
                        conn.WriteLog(ex.ToString());
                    }
                }
            }
            dispatcherTimer.Start();
        }
        private void BackToHome_Click(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            ErQueue erQueue = new ErQueue();
            erQueue.Show();
            this.Close();
        }
       
    }
}
