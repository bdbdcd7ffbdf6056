/*
 * Calls, holds and finishes a patient's dental diagnosis queue entry, tied to one room by
 * RoomDentalId. Each handler and the timer get the vn from GetVnByComputerName and fetch the entry
 * with GetDentalQueueByVn. Because that lookup is not filtered by room, they then check that the
 * entry's RoomDentalId matches this window's before acting. The result is kept in
 * sharedDentalQueue. The caller sets RoomDentalId, ServiceName and systemQueue after construction,
 * and a 2-second timer started in the constructor keeps HnTxtb in step with the entry.
 */
using RestSharp;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CalveVel.Peldevio;
using SharedClass.MivoLio;
using SharedServiceClient.His;
using SharedServiceClient.Peldevio;

namespace CalveVel
{
    public partial class DentalDiagCallHis
    {
        /// <summary>
        /// Compared with each fetched entry's RoomDentalId. An empty value stops the handlers with
        /// a message.
        /// </summary>
        public string RoomDentalId;
        /// <summary>
        /// Sent along with a call. CallQueueBtn_Click refuses to call while it is empty.
        /// </summary>
        public string ServiceName;
        /// <summary>
        /// Only handed to DentalQueueDiag's SystemQueueTxtb when going back.
        /// </summary>
        public string systemQueue;
        private readonly ApiDentalQueue apiDentalQueue = new ApiDentalQueue();
        /// <summary>
        /// Overwritten by every lookup, including each timer tick.
        /// </summary>
        private SharedDentalQueue sharedDentalQueue = new SharedDentalQueue();
        private DispatcherTimer DispatcherTimer = new DispatcherTimer();
        public DentalDiagCallHis() {
            InitializeComponent();
            DispatcherTimer.Tick += DispatcherTimer_Tick;
            // Subscribed before the timer starts, so it stops whenever the window closes.
            Closed += (sender, args) => DispatcherTimer.Stop();
            // Polls every 2 seconds on the dispatcher thread.
            DispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            DispatcherTimer.Start();
            HnTxtb.Focus();
        }

        /// <summary>
        /// Replaces this window with a new DentalQueueDiag carrying systemQueue.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e) {
            var dentalQueueDiag = new DentalQueueDiag {
                SystemQueueTxtb = {Text = systemQueue}
            };
            dentalQueueDiag.Show();
            Close();
        }

        /// <summary>
        /// Checks room, service name and vn. It then requires the fetched entry both to exist and
        /// to belong to RoomDentalId before posting the call, and either failure shows the same
        /// message.
        /// </summary>
        private void CallQueueBtn_Click(object sender, RoutedEventArgs e) {
            MessageTxtb.Text = "";
            var apiVnLock = new ApiVnLock();
            string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
            if (string.IsNullOrEmpty(RoomDentalId)) {
                MessageBox.Show("ไม่พบ รหัสห้อง");
                return;
            }

            if (string.IsNullOrEmpty(ServiceName)) {
                MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                return;
            }

            if (string.IsNullOrEmpty(vn)) {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            sharedDentalQueue = apiDentalQueue.GetDentalQueueByVn(vn);
            if (string.IsNullOrEmpty(sharedDentalQueue.Vn)) {
                MessageBox.Show("ไม่พบรายการ Vn ในจุดบริการนี้");
                return;
            }

            // Needed because GetDentalQueueByVn does not filter by room, so an entry in another
            // dental room counts as not found.
            if (sharedDentalQueue.RoomDentalId != RoomDentalId) {
                MessageBox.Show("ไม่พบรายการ Vn ในจุดบริการนี้");
                return;
            }

            var apiDentalQueueCall = new ApiDentalQueueCall();
            IRestResponse result = apiDentalQueueCall.PostCallQueueDentalDiag(sharedDentalQueue.Vn,
                RoomDentalId, ServiceName);
            switch (result.IsSuccessful) {
                case true:
                    HnTxtb.Text = sharedDentalQueue.Hn;
                    MessageTxtb.Text = "บันทึกเรียบร้อย";
                    break;
                default:
                    // Failure shows the response's status description.
                    MessageBox.Show(result.StatusDescription);
                    break;
            }
        }

        /// <summary>
        /// Sets the entry to status "4" only when its status is "2". Any other status shows a
        /// message and changes nothing.
        /// </summary>
        private void UpdateQueueWaitBtn_Click(object sender, RoutedEventArgs e) {
            var apiVnLock = new ApiVnLock();
            string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
            if (string.IsNullOrEmpty(vn)) {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            if (string.IsNullOrEmpty(RoomDentalId)) {
                MessageBox.Show("ไม่พบ รหัสห้อง");
                return;
            }

            sharedDentalQueue = apiDentalQueue.GetDentalQueueByVn(vn);

            if (sharedDentalQueue.RoomDentalId != RoomDentalId) {
                MessageBox.Show("ไม่พบรายการ Vn ในจุดบริการนี้");
                return;
            }

            if (sharedDentalQueue.StatusId == "2") {
                const string statusId = "4";
                // The update is keyed by the entry's Vn alone, with no room passed.
                IRestResponse result = apiDentalQueue.PutUpdateStatusId(sharedDentalQueue.Vn, statusId);
                switch (result.IsSuccessful) {
                    case true:
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        HnTxtb.Text = sharedDentalQueue.Hn;
                        break;
                    default:
                        MessageBox.Show(result.Content);
                        break;
                }
            }
            else {
                MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
            }
        }

        /// <summary>
        /// Sets status "3" after the room check and a Yes/No confirmation. Choosing No does nothing
        /// and shows nothing.
        /// </summary>
        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e) {
            var apiVnLock = new ApiVnLock();
            string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
            if (string.IsNullOrEmpty(RoomDentalId)) {
                MessageBox.Show("ไม่พบ รหัสห้อง");
                return;
            }

            if (string.IsNullOrEmpty(vn)) {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            sharedDentalQueue = apiDentalQueue.GetDentalQueueByVn(vn);
            if (sharedDentalQueue.RoomDentalId != RoomDentalId) {
                MessageBox.Show("ไม่พบรายการ Vn ในจุดบริการนี้");
                return;
            }

            if (MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes) {
                const string statusId = "3";
                // Unlike the hold action, a successful update here leaves HnTxtb unchanged.
                IRestResponse result = apiDentalQueue.PutUpdateStatusId(vn, statusId);
                switch (result.IsSuccessful) {
                    case true:
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        break;
                    default:
                        MessageBox.Show(result.Content);
                        break;
                }
            }
        }
        
        //-----timer--
        protected void DispatcherTimer_Tick(object sender, EventArgs e) {
            // Each tick clears the message and refreshes HnTxtb only if the fetched entry exists
            // and belongs to RoomDentalId. A missing entry and an entry in another room give the
            // same red message, and no vn at all clears HnTxtb.
            MessageTxtb.Text = "";
            var apiVnLock = new ApiVnLock();
            string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
            if (!string.IsNullOrEmpty(vn)) {
                sharedDentalQueue = apiDentalQueue.GetDentalQueueByVn(vn);
                if(!string.IsNullOrEmpty(sharedDentalQueue.Vn))
                    if (sharedDentalQueue.RoomDentalId == RoomDentalId) {
                        HnTxtb.Text = sharedDentalQueue.Hn;
                    }
                    else {
                        MessageTxtb.Text = "ไม่พบ Vn : " + vn + " ในจุดบริการนี้";
                        MessageTxtb.Foreground = Brushes.Red;
                    }
                else {
                    MessageTxtb.Text = "ไม่พบ Vn : " + vn + " ในจุดบริการนี้";
                    MessageTxtb.Foreground = Brushes.Red;
                }
            }
            else
                HnTxtb.Text = "";
        }

        private void HnTxtb_TextChanged(object sender, TextChangedEventArgs e) {
        }

        private void HnTxtb_TextChanged_1(object sender, TextChangedEventArgs e) {
        }
    }
}
