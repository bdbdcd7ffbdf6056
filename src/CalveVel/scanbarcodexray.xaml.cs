/*
 * Polls the barcode text box every two seconds and calls the scanned X-ray queue to the chosen
 * room and counter through UpdateCallQueue. A BackgroundWorker only hooks and starts the
 * DispatcherTimer. Each tick checks the input, finds the queue by HN or queue, and re-reads it by
 * Vn. It then either refuses the queue or records the call and shows category, queue type and
 * name. OnClosed stops and unhooks the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.ComponentModel;
using CalveVel.Peldevio;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for ScanBarcodeXray.xaml
    /// </summary>
    public partial class ScanBarcodeXray : Window
    {
        private SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();


        private BackgroundWorker backgroundWorker1 = new BackgroundWorker();
        public ScanBarcodeXray()
        {
            InitializeComponent();
            // Removing first keeps a single DoWork subscription.
            backgroundWorker1.DoWork -= new System.ComponentModel.DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            dispatcherTimer.Tick -= new EventHandler(
                dispatcherTimer_Tick);
            dispatcherTimer.Tick += new EventHandler(
              dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
        }

        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Paused during the tick so a modal MessageBox cannot let a second tick run over it;
            // restarted as the last statement.
            dispatcherTimer.Stop();
            // Nothing scanned means no work. Failed checks keep the text, so the message reappears
            // each tick until the input is fixed.
            if (ScanBarcodeText.Text != "")
            {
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
                        // The queue's Vn from the first lookup feeds GetXrayQueueByVn; if the
                        // first result is null, reading its Vn throws into the catch.
                        SharedServiceClient.Peldevio.ApiXrayQueue apiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
                        //เช็คหมายเลข hn,hq
                        SharedClass.MivoLio.SharedXrayQueue sharedXrayQueue = apiXrayQueue.GetXrayQueueByHnOrQueue(ScanBarcodeText.Text, true);
                        //เช็ีค vn
                        SharedClass.MivoLio.SharedXrayQueue sharedXrayQueue2 = apiXrayQueue.GetXrayQueueByVn(sharedXrayQueue.Vn);
                        // Both refusals and a successful call clear the box so each scan is
                        // handled once; StatusId "3" is refused with its own message.
                        if (string.IsNullOrEmpty(sharedXrayQueue2.Vn))
                        {
                            MessageBox.Show("ไม่พบหมายเลขคิวนี้");
                            ScanBarcodeText.Text = "";
                        }
                        else if (sharedXrayQueue2.StatusId == "3")
                        {
                            MessageBox.Show("หมายเลขคิวนี้รับบริการ เสร็จสิ้นเเล้ว");
                            ScanBarcodeText.Text = "";
                        }
                        else
                        {
                            SharedServiceClient.Peldevio.ApiXrayQueueCall apiXrayQueueCall = new SharedServiceClient.Peldevio.ApiXrayQueueCall();
                            apiXrayQueueCall.UpdateCallQueue(sharedXrayQueue2.Vn, RoomServiceCbo.Text, ServicePointCbo.Text);
                            // CategoryName is joined to QueueType with no space between them.
                            ServiceStatus.Text = "  กำลังเรียก : " + sharedXrayQueue2.CategoryName + sharedXrayQueue2.QueueType + " " + sharedXrayQueue2.Fname + " " + sharedXrayQueue2.Lname;
                            ScanBarcodeText.Text = "";
                        }

                    }
                    catch (Exception ex)
                    {

                        // The text is kept after a logged failure, so the code is retried two
                        // seconds later.
                        conn.WriteLog(ex.ToString());
                    }

                }
            }
            dispatcherTimer.Start();
        }

        private void BackToHome_Click(object sender, RoutedEventArgs e)
        {
            // Opens a new XrayQueue window, then closes this one.
            XrayQueue xrayQueue = new XrayQueue();
            xrayQueue.Show();
            this.Close();
        }


        protected override void OnClosed(EventArgs e)
        {
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            base.OnClosed(e);
        }
    }
}
