/*
 * Checks a scan text box every two seconds and, for non-empty input, looks up the OPD queue entry
 * for the selected service template, then either reports it or calls it to the entry's room and
 * the selected counter. The constructor wires a BackgroundWorker that only sets up and starts the
 * timer, and it also stops the timer when the window closes. The Tick handler does the validation,
 * lookup and call with the timer paused. The home button opens the OPD queue window and closes
 * this one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for ScanBarcodeOpd.xaml
    /// </summary>
    public partial class ScanBarcodeOpd : Window
    {
        SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        private readonly System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private BackgroundWorker backgroundWorker1 = new BackgroundWorker();
        SharedClass.MivoLio.SharedOpdQueue sharedOpdQueue = new SharedClass.MivoLio.SharedOpdQueue();
        public ScanBarcodeOpd()
        {
            InitializeComponent();
            backgroundWorker1.DoWork -= backgroundWorker1_DoWork;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            // Any close, including the home button's Close call, stops the timer here, so no tick
            // runs for a closed window.
            Closed += (s, args) => dispatcherTimer.Stop();
            backgroundWorker1.RunWorkerAsync();
        }
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            // Removing before adding keeps a single Tick subscription if DoWork ever runs again.
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
        }
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The timer is paused so that a modal message box, which keeps pumping messages,
            // cannot start a second pass through this handler.
            dispatcherTimer.Stop();
            // Nothing happens for empty input. Space-only input fails the next check and stays in
            // the box, so its message repeats each tick.
            if (ScanBarcodeText.Text != "")
            {
                if (string.IsNullOrEmpty(ScanBarcodeText.Text.Trim()))
                {
                    MessageBox.Show("กรุณาระบุ การค้นหา");
                }
                else if (string.IsNullOrEmpty(TemplateServiceCbo.Text))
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
                        SharedServiceClient.Peldevio.ApiOpdQueue newApi = new SharedServiceClient.Peldevio.ApiOpdQueue();
                        // The lookup is keyed by the scanned text together with the chosen
                        // template. An empty Vn in the result means no match for that pair.
                        SharedClass.MivoLio.SharedOpdQueue newOpdQueue = newApi.GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(ScanBarcodeText.Text, TemplateServiceCbo.Text, true);
                        if (string.IsNullOrEmpty(newOpdQueue.Vn))
                        {
                            MessageBox.Show("ไม่พบหมายเลขคิวนี้");
                            // Each branch that reports a found or missing queue clears the input.
                            ScanBarcodeText.Text = "";
                        }
                        else if (newOpdQueue.StatusId == "3")
                        {
                            MessageBox.Show("หมายเลขคิวนี้รับบริการ เสร็จสิ้นเเล้ว");
                            ScanBarcodeText.Text = "";
                        }
                        else
                        {
                            SharedServiceClient.Peldevio.ApiOpdQueueCall newCallApi = new SharedServiceClient.Peldevio.ApiOpdQueueCall();
                            // The room passed here is the RoomCode from the record that was found,
                            // not a value chosen on screen. The template and counter come from the
                            // combo boxes.
                            newCallApi.UpdateCallQueue(newOpdQueue.Vn, newOpdQueue.RoomCode, TemplateServiceCbo.Text, ServicePointCbo.Text);
                            // CategoryName and Qnumber are joined with no space between them, so
                            // "B" and "7" show as "B7", followed by the first and last names.
                            ServiceStatus.Text = "  กำลังเรียก : " + newOpdQueue.CategoryName + newOpdQueue.Qnumber + " " + newOpdQueue.Fname + " " + newOpdQueue.Lname;
                            ScanBarcodeText.Text = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text is logged. Because the input is kept, the next tick
                        // repeats the attempt.
                        conn.WriteLog(ex.ToString());
                    }
                }
            }
            dispatcherTimer.Start();
        }
        private void BackToHome_Click(object sender, RoutedEventArgs e)
        {
            OpdQueue opdQueue = new OpdQueue();
            opdQueue.Show();
            this.Close();
        }
    }
}
