/*
 * A WPF window that works on the queue entry of the visit locked to this computer, looked up by
 * short machine name through ApiVnLock. A timer shows that visit's Hn every two seconds, and three
 * buttons call the queue, move status "2" to "4", or set status "3". Each handler fetches the VN,
 * then the queue record for that VN and RoomCode, then posts an update and reports the result.
 * RoomCode, ServicePointName and SystemQueue are public fields the opener sets; SystemQueue is
 * only passed back to ErQueue.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for ErCallHis.xaml
    /// </summary>
    public partial class ErCallHis : Window
    {
        /// <summary>
        /// Started in the constructor and stopped only by BackBtn_Click before the window closes.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Key for every VN lookup; filled once in the constructor.
        /// </summary>
        string COMPUTER_NAME = "";
        public string RoomCode = "";
        public string ServicePointName = "";
        public string SystemQueue = "";

        public ErCallHis()
        {
            InitializeComponent();

            // Keeps the text before the first dot, so a name "A.B.C" gives "A"; a name without
            // dots is kept whole.
            string[] ComputerNameData = Environment.MachineName.Split('.');
            COMPUTER_NAME = ComputerNameData[0].ToString();

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // Two-second polling interval for dispatcherTimer_Tick.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
            HnTxtb.Focus();
        }

        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hands SystemQueue back to a new ErQueue window.
            ErQueue ErQueueScreen = new ErQueue()
            {
                SystemQueueTxtb = { Text = SystemQueue }
            };
            ErQueueScreen.Show();
            // Stops polling before Close, otherwise ticks would keep calling the APIs for a window
            // that is gone.
            dispatcherTimer.Stop();
            this.Close();
        }

        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order (locked VN, ServicePointName set, queue record in this
            // room), and any failure returns before UpdateCallQueue is called.
            MessageTxtb.Text = "";

            var ApiVnLock = new SharedServiceClient.His.ApiVnLock();
            string VnLock = ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if(string.IsNullOrEmpty(VnLock))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            if (string.IsNullOrEmpty(ServicePointName))
            {
                MessageBox.Show("ไม่พบช่องรับบริการ");
                return;
            }

            var ApiErQueueClinet = new SharedServiceClient.Peldevio.ApiErQueue();
            var ErQueueData = ApiErQueueClinet.GetErQueueByVnAndRoomCode(VnLock, RoomCode);
            // An empty Vn on the returned record means the visit has no queue entry in RoomCode.
            if (string.IsNullOrEmpty(ErQueueData.Vn))
            {
                MessageBox.Show("ไม่พบ Vn ในจุดบริการนี้");
                return;
            }

            var ApiErQueueCallClinet = new SharedServiceClient.Peldevio.ApiErQueueCall();

            var Result = ApiErQueueCallClinet.UpdateCallQueue(VnLock, RoomCode, ServicePointName);
            if(Result.IsSuccessful)
            {
                MessageTxtb.Text = "บันทึกเรียบร้อย";
                // Hn comes from the record fetched before the update.
                HnTxtb.Text = ErQueueData.Hn;
            }
            else{
                // On failure the response Content is shown unchanged.
                MessageBox.Show(Result.Content.ToString());
            }
        }

        /// <summary>
        /// Only a record whose StatusId is "2" is moved to "4"; any other status leaves the record
        /// untouched and shows a message.
        /// </summary>
        private void UpdateQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageTxtb.Text = "";
            var ApiVnLock = new SharedServiceClient.His.ApiVnLock();
            string VnLock = ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if (!string.IsNullOrEmpty(VnLock))
            {

                var ApiErQueueClinet = new SharedServiceClient.Peldevio.ApiErQueue();
                var ErQueueData = ApiErQueueClinet.GetErQueueByVnAndRoomCode(VnLock, RoomCode);
                // Unlike the other buttons, there is no separate check that the record's Vn is
                // non-empty.
                if (ErQueueData.StatusId == "2")
                {
                    var Result = ApiErQueueClinet.UpdateStatusId(VnLock, RoomCode, "4");
                    if (Result.IsSuccessful)
                    {
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        HnTxtb.Text = ErQueueData.Hn;                        
                    }
                    else
                    {
                        MessageBox.Show(Result.Content.ToString());
                    }
                }
                else
                {
                    MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(VnLock))
                {
                    MessageBox.Show("ไม่พบ Vn");
                }
            }
        }

        /// <summary>
        /// Sets status "3" only after confirming the record exists and the user answers Yes;
        /// answering No does nothing and shows nothing.
        /// </summary>
        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageTxtb.Text = "";
            var ApiVnLock = new SharedServiceClient.His.ApiVnLock();
            string VnLock = ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if (!string.IsNullOrEmpty(VnLock))
            {

                var ApiErQueueClinet = new SharedServiceClient.Peldevio.ApiErQueue();
                var ErQueueData = ApiErQueueClinet.GetErQueueByVnAndRoomCode(VnLock, RoomCode);

                if(string.IsNullOrEmpty(ErQueueData.Vn))
                {
                    MessageBox.Show("ไม่พบ Vn ในจุดบริการนี้");
                    return;
                }
                if (MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var Result = ApiErQueueClinet.UpdateStatusId(VnLock, RoomCode, "3");
                    if (Result.IsSuccessful)
                    {
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        HnTxtb.Text = ErQueueData.Hn;
                    }
                    else
                    {
                        MessageBox.Show(Result.Content.ToString());
                    }
                }                              
            }
            else
            {
                MessageBox.Show("ไม่พบ Vn");
            }
        }

        /// <summary>
        /// Runs on the UI thread every two seconds and clears MessageTxtb, so a success message
        /// lasts at most until the next tick.
        /// </summary>
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            MessageTxtb.Text = "";
            var ApiVnLock = new SharedServiceClient.His.ApiVnLock();
            string VnLock = ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if (!string.IsNullOrEmpty(VnLock))
            {
                var ApiErQueueClinet = new SharedServiceClient.Peldevio.ApiErQueue();
                var ErQueueData = ApiErQueueClinet.GetErQueueByVnAndRoomCode(VnLock, RoomCode);

                HnTxtb.Text = ErQueueData.Hn;
            }
            else
            {
                // With no locked VN, the Hn box is blanked.
                HnTxtb.Text = "";
            }

        }

        private void HnTxtb_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
