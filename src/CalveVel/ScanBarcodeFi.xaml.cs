/*
 * Watches a barcode text box on a two-second timer and, for non-empty input, finds the finance
 * queue entry and either reports it or calls it to the selected room and counter. A
 * BackgroundWorker started by the constructor only wires up and starts the timer. The Tick handler
 * does everything else and pauses the timer while it runs. Going back home stops and unhooks the
 * timer before opening the finance queue window and closing this one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for ScanBarcodeFi.xaml
    /// </summary>
    public partial class ScanBarcodeFi : Window
    {
        SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        private readonly System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private BackgroundWorker backgroundWorker1 = new BackgroundWorker();
        public ScanBarcodeFi()
        {
            InitializeComponent();
            backgroundWorker1.DoWork -= backgroundWorker1_DoWork;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.RunWorkerAsync();
        }
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The handler is removed before it is added, which keeps at most one Tick subscription
            // even if this method runs more than once.
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // Because the handler stops and restarts the timer, these two seconds are counted from
            // the end of one tick's work.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
        }
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            dispatcherTimer.Stop();
            if (ScanBarcodeText.Text != "")
            {
                if (string.IsNullOrEmpty(ScanBarcodeText.Text.Trim()))
                {
                    MessageBox.Show("กรุณาระบุ HN");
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
                        SharedServiceClient.Peldevio.ApiFinanceQueue newApi = new SharedServiceClient.Peldevio.ApiFinanceQueue();
                        // The lookup takes two steps: the scanned text gives a record, and that
                        // record's Vn is used to fetch the entry again. Only the second result
                        // decides which branch below runs and supplies the values that get shown.
                        SharedClass.MivoLio.SharedFinanceQueue newFinanceQueue = newApi.GetFinanceQueueByHnOrQueue(ScanBarcodeText.Text, true);
                        SharedClass.MivoLio.SharedFinanceQueue newFinanceQueue2 = newApi.GetFinanceQueueByVn(newFinanceQueue.Vn);
                        if (string.IsNullOrEmpty(newFinanceQueue2.Vn))
                        {
                            MessageBox.Show("ไม่พบหมายเลขคิวนี้");
                            // Each branch here clears the input once its message or call is done.
                            ScanBarcodeText.Text = "";
                        }
                        else if (newFinanceQueue2.StatusId == "3")
                        {
                            MessageBox.Show("หมายเลขคิวนี้รับบริการ เสร็จสิ้นเเล้ว");
                            ScanBarcodeText.Text = "";
                        }
                        else
                        {
                            SharedServiceClient.Peldevio.ApiFinanceQueueCall newCallApi = new SharedServiceClient.Peldevio.ApiFinanceQueueCall();
                            newCallApi.UpdateCallQueue(newFinanceQueue2.Vn, RoomServiceCbo.Text, ServicePointCbo.Text);
                            // For QueueType "B", Fname "Ann" and Lname "Lee", the status reads "
                            // กำลังเรียก : B Ann Lee".
                            ServiceStatus.Text = "  กำลังเรียก : " + newFinanceQueue2.QueueType + " " + newFinanceQueue2.Fname + " " + newFinanceQueue2.Lname;
                            ScanBarcodeText.Text = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        // The text box keeps its value when an exception occurs, so the next tick
                        // retries the same lookup.
                        conn.WriteLog(ex.ToString());
                    }
                }
            }
            dispatcherTimer.Start();
        }
        private void BackToHome_Click(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            // The handler is detached as well as the timer stopped, so this window's Tick handler
            // is no longer attached to the timer once it closes.
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            FinanceQueue financeQueue = new FinanceQueue();
            financeQueue.Show();
            this.Close();
        }
       
    }
}
