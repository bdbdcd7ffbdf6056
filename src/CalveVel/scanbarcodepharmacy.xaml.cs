/*
 * Polls the barcode text box every two seconds and calls the scanned pharmacy queue to the chosen
 * room and counter. A BackgroundWorker only hooks and starts the DispatcherTimer. Each tick
 * validates the input, finds the queue by HN or queue within RoomCode, and re-reads it by Vn. It
 * then reports it missing, reports it finished, or records the call with UpdateCallQueue and shows
 * the patient in ServiceStatus. OnClosed stops the timer and removes its handler.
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
    /// Interaction logic for ScanBarcodePharmacy.xaml
    /// </summary>
    public partial class ScanBarcodePharmacy : Window
    {
        private SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Read on every tick, so a value assigned after construction is used by later lookups.
        /// </summary>
        public string RoomCode;

        private BackgroundWorker backgroundWorker1 = new BackgroundWorker();
        public ScanBarcodePharmacy()
        {
            InitializeComponent();
            // Remove-then-add leaves a single DoWork handler.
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
            // The timer is paused for the whole tick so a modal MessageBox cannot let another tick
            // start underneath it, and it is restarted as the last step.
            dispatcherTimer.Stop();
            // An empty box skips the tick. When a check fails the text is kept, so its message
            // repeats every two seconds until the input is fixed or cleared.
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
                        // A null result from the first lookup throws when its Vn is read and ends
                        // in the catch below.
                        SharedServiceClient.Peldevio.ApiPharmacyQueue apiPharmacyQueue = new SharedServiceClient.Peldevio.ApiPharmacyQueue();
                        //เช็คหมายเลข hn,hq
                        SharedClass.MivoLio.SharedPharmacyQueue sharedPharmacyQueue = apiPharmacyQueue.GetPharmacyQueueByHnOrQueue(ScanBarcodeText.Text, true, RoomCode);
                        //เช็ีค vn
                        SharedClass.MivoLio.SharedPharmacyQueue sharedPharmacyQueue2 = apiPharmacyQueue.GetPharmacyQueueByVn(sharedPharmacyQueue.Vn);
                        // A missing Vn and StatusId "3" are both refused; all three outcomes clear
                        // the box so a scan is handled once.
                        if (string.IsNullOrEmpty(sharedPharmacyQueue2.Vn))
                        {
                            MessageBox.Show("ไม่พบหมายเลขคิวนี้");
                            ScanBarcodeText.Text = "";
                        }
                        else if (sharedPharmacyQueue2.StatusId == "3")
                        {
                            MessageBox.Show("หมายเลขคิวนี้รับบริการ เสร็จสิ้นเเล้ว");
                            ScanBarcodeText.Text = "";
                        }
                        else
                        {
                            SharedServiceClient.Peldevio.ApiPharmacyQueueCall apiPharmacyQueueCall = new SharedServiceClient.Peldevio.ApiPharmacyQueueCall();
                            apiPharmacyQueueCall.UpdateCallQueue(sharedPharmacyQueue2.Vn, RoomServiceCbo.Text, ServicePointCbo.Text);
                            ServiceStatus.Text = "  กำลังเรียก : " + sharedPharmacyQueue2.QueueType + " " + sharedPharmacyQueue2.Fname + " " + sharedPharmacyQueue2.Lname;
                            ScanBarcodeText.Text = "";
                        }



                    }
                    catch (Exception ex)
                    {

                        // The text is not cleared here, so the next tick tries the same code
                        // again.
                        conn.WriteLog(ex.ToString());
                    }

                }
            }
            dispatcherTimer.Start();
        }

        private void BackToHome_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fresh PharmacyQueue window before closing this one.
            PharmacyQueue pharmacyQueue = new PharmacyQueue();
            pharmacyQueue.Show();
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
