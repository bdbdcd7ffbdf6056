/*
 * A WPF window that follows the visit locked to this computer and moves that visit's finance queue
 * entry through its statuses. A two-second timer looks up the Vn by the short machine name and
 * shows the matching Hn. Each button repeats that lookup, checks its own conditions, then calls
 * the queue service. On success it shows a saved message and the Hn; on failure it shows the
 * response content. This window never assigns RoomCode, ServicePointName or SystemQueue, so they
 * stay empty unless set from outside.
 */
using SharedClass.MivoLio;
using SharedServiceClient.His;
using SharedServiceClient.Peldevio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for FinanceCallHis.xaml
    /// </summary>
    public partial class FinanceCallHis : Window
    {
        /// <summary>
        /// The button handlers use this shared instance, while the timer tick creates its own.
        /// </summary>
        ApiVnLock apiVnLock = new ApiVnLock();
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        string COMPUTER_NAME = "";
        public string RoomCode = "";
        public string ServicePointName = "";
        public string SystemQueue = "";

        public FinanceCallHis()
        {
            InitializeComponent();

            // Only the first dot-separated label is kept, so "desk01.ward.local" becomes "desk01";
            // a name without dots is used unchanged.
            string[] computer = Environment.MachineName.Split('.');
            COMPUTER_NAME = computer[0].ToString();

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
            // Stopping the timer on close keeps ticks from calling the lock and queue services
            // after the window is gone.
            Closed += (s, e) => dispatcherTimer.Stop();

            HnTxtb.Focus();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Because this runs every two seconds, a saved message stays visible for at most about
            // two seconds.
            MessageTxtb.Text = "";
            ApiVnLock apiVnLock = new ApiVnLock();
            string Vn = apiVnLock.GetVnByComputerName(COMPUTER_NAME);
            // When no visit is locked to this computer, the Hn box is cleared instead of keeping
            // the last patient.
            if (!string.IsNullOrEmpty(Vn))
            {
                ApiFinanceQueue apiFinanceQueue = new ApiFinanceQueue();
                SharedFinanceQueue financeQueue = apiFinanceQueue.GetFinanceQueueByVn(Vn);
                HnTxtb.Text = financeQueue.Hn;

            }
            else
            {
                HnTxtb.Text = "";
            }
        }

        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            FinanceQueue window = new FinanceQueue();
            window.SystemQueueTxtb.Text = SystemQueue;
            window.Show();
            this.Close();
        }

        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageTxtb.Text = "";
            string Vn = apiVnLock.GetVnByComputerName(COMPUTER_NAME);
            ApiFinanceQueue apiFinanceQueue = new ApiFinanceQueue();
            SharedFinanceQueue financeQueue = apiFinanceQueue.GetFinanceQueueByVn(Vn);
            // The check uses the Vn on the returned entry, so a locked Vn with no matching queue
            // entry also stops here.
            if (string.IsNullOrEmpty(financeQueue.Vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            // Calling needs a service point, so an empty ServicePointName stops before any update
            // is sent; RoomCode is not checked.
            if (string.IsNullOrEmpty(ServicePointName))
            {
                MessageBox.Show("ไม่พบ ช่องรับบริการ");
                return;
            }

            ApiFinanceQueueCall apiFinanceQueueCall = new ApiFinanceQueueCall();
            var response = apiFinanceQueueCall.UpdateCallQueue(Vn, RoomCode, ServicePointName);
            if (response.IsSuccessful)
            {
                MessageTxtb.Text = "บันทึกเรียบร้อย";
                HnTxtb.Text = financeQueue.Hn;
            }
            else
            {
                MessageBox.Show(response.Content.ToString());
            }
        }

        private void UpdateQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageTxtb.Text = "";
            string Vn = apiVnLock.GetVnByComputerName(COMPUTER_NAME);
            ApiFinanceQueue apiFinanceQueue = new ApiFinanceQueue();
            SharedFinanceQueue financeQueue = apiFinanceQueue.GetFinanceQueueByVn(Vn);
            if (string.IsNullOrEmpty(financeQueue.Vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            // Only an entry whose StatusId is "2" may move to "4"; any other status shows a
            // message and sends nothing.
            if(financeQueue.StatusId != "2")
            {
                MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
                return;
            }

            // This update sends the entry's own Vn, whereas the success action below sends the Vn
            // from the lock lookup.
            var response = apiFinanceQueue.UpdateStatusId(financeQueue.Vn, "4");
            if (response.IsSuccessful)
            {
                MessageTxtb.Text = "บันทึกเรียบร้อย";
                HnTxtb.Text = financeQueue.Hn;
            }
            else
            {
                MessageBox.Show(response.Content.ToString());
            }
        }

        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageTxtb.Text = "";
            string Vn = apiVnLock.GetVnByComputerName(COMPUTER_NAME);
            ApiFinanceQueue apiFinanceQueue = new ApiFinanceQueue();
            SharedFinanceQueue financeQueue = apiFinanceQueue.GetFinanceQueueByVn(Vn);
            if (string.IsNullOrEmpty(financeQueue.Vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            // Choosing No leaves the status unchanged and shows nothing.
            if (MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var response = apiFinanceQueue.UpdateStatusId(Vn, "3");
                if (response.IsSuccessful)
                {
                    MessageTxtb.Text = "บันทึกเรียบร้อย";
                    HnTxtb.Text = financeQueue.Hn;
                }
                else
                {
                    MessageBox.Show(response.Content.ToString());
                }
            }
        }
        private void HnTxtb_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void HnTxtb_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
    }
}
