/*
 * Polls a scan text box every two seconds and, for non-empty input, looks up the lab queue entry
 * and calls it through the general call method with the selected service point and counter. The
 * BackgroundWorker started in the constructor only sets up the timer. The Tick handler validates
 * the input, runs a two-step lookup and then reports the entry or calls it, with the timer paused
 * throughout. OnClosed stops and unhooks the timer, so it does not outlive the window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for ScanBarcodeLabGen.xaml
    /// </summary>
    public partial class ScanBarcodeLabGen : Window
    {
        SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        /// <summary>
        /// Its ticks run on the UI thread, the thread that created the window, which lets the
        /// handler read and write the text box and combo boxes.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private BackgroundWorker backgroundWorker1 = new BackgroundWorker();
        public ScanBarcodeLabGen()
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
            // Because the handler stops and restarts the timer, each check happens two seconds
            // after the previous one finishes.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
        }
        private void BackToHome_Click(object sender, RoutedEventArgs e)
        {
            LabGenQueue labGenQueue = new LabGenQueue();
            labGenQueue.Show();
            this.Close();
        }
        protected override void OnClosed(EventArgs e)
        {
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            base.OnClosed(e);
        }
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Pausing here keeps ticks from nesting while a message box is open or the services
            // are being called.
            dispatcherTimer.Stop();
            if (ScanBarcodeText.Text != "")
            {
                // Whitespace-only input reaches this message. Neither this message nor the two
                // selection messages clears the box, so they show again on later ticks.
                if (string.IsNullOrEmpty(ScanBarcodeText.Text.Trim()))
                {
                    MessageBox.Show("กรุณาระบุ การค้นหา");
                }
                else if (string.IsNullOrEmpty(RoomServiceCbo.Text))
                {
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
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
                        SharedServiceClient.Peldevio.ApiLabQueue newApi = new SharedServiceClient.Peldevio.ApiLabQueue();
                        SharedClass.MivoLio.SharedLabQueue newLabQueue = newApi.GetLabQueueByHnOrQueue(ScanBarcodeText.Text, true);
                        // The second lookup takes the first record's Vn and an empty second
                        // argument. Its result alone drives the branches below.
                        SharedClass.MivoLio.SharedLabQueue newLabQueue2 = newApi.GetSharedLabQueueByVn(newLabQueue.Vn, "");
                        if (string.IsNullOrEmpty(newLabQueue2.Vn))
                        {
                            MessageBox.Show("ไม่พบหมายเลขคิวนี้");
                            // This branch, the finished branch and the called branch clear the input.
                            ScanBarcodeText.Text = "";
                        }
                        else if (newLabQueue2.StatusId == "3")
                        {
                            MessageBox.Show("หมายเลขคิวนี้รับบริการ เสร็จสิ้นเเล้ว");
                            ScanBarcodeText.Text = "";
                        }
                        else
                        {
                            SharedServiceClient.Peldevio.ApiLabQueueCall newCallApi = new SharedServiceClient.Peldevio.ApiLabQueueCall();
                            // RoomServiceCbo.Text is passed in both the second and third
                            // positions, the counter goes in the fourth and an empty string in the
                            // last.
                            newCallApi.UpdateCallGenQueue(newLabQueue2.Vn, RoomServiceCbo.Text, RoomServiceCbo.Text, ServicePointCbo.Text, "");
                            // CategoryName and QueueType are joined with no space, so "L" and "05"
                            // show as "L05", followed by the names.
                            ServiceStatus.Text = "  กำลังเรียก : " + newLabQueue2.CategoryName + newLabQueue2.QueueType + " " + newLabQueue2.Fname + " " + newLabQueue2.Lname;
                            ScanBarcodeText.Text = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only logged. The input stays, so the same scan is retried on the next
                        // tick.
                        conn.WriteLog(ex.ToString());
                    }
                }
            }
            dispatcherTimer.Start();
        }

        private void ScanBarcodeText_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
