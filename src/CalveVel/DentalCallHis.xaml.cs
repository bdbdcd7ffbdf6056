/*
 * Calls, holds and finishes a patient's queue entry at one room. Each button handler and the timer
 * repeat the same two steps: GetVnByComputerName on ClassTod.ComputerName gives the vn, then
 * GetOpdQueueByVnAndRoomCode fetches that vn's entry in RoomCode into sharedOpdQueue before
 * anything acts on it. The caller sets RoomCode, ServicePointName and systemQueue after
 * construction. The timer is started in the constructor, so its first tick, three seconds later,
 * already reads RoomCode. Successful actions write the entry's Hn into HnTxtb, and the timer keeps
 * refreshing it.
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
    public partial class DentalCallHis
    {
        /// <summary>
        /// The room that every queue lookup filters by. The call, hold and finish handlers show a
        /// message and stop when it is null or empty.
        /// </summary>
        public string RoomCode;
        /// <summary>
        /// Sent along with a call. CallQueueBtn_Click refuses to call while it is empty.
        /// </summary>
        public string ServicePointName;
        /// <summary>
        /// Only handed back to DentalQueueSc's SystemQueueTxtb when going back.
        /// </summary>
        public string systemQueue;
        private readonly ApiOpdQueue apiOpdQueue = new ApiOpdQueue();
        /// <summary>
        /// Overwritten by every handler and every timer tick. Handlers read it only right after
        /// their own lookup.
        /// </summary>
        private SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
        private DispatcherTimer DispatcherTimer = new DispatcherTimer();
        public DentalCallHis() {
            InitializeComponent();
            DispatcherTimer.Tick += DispatcherTimer_Tick;
            // Ticks every 3 seconds on the window's dispatcher thread.
            DispatcherTimer.Interval = new TimeSpan(0, 0, 3);
            DispatcherTimer.Start();
            // Stops polling once the window closes. Without this, ticks would go on running
            // against the closed window.
            Closed += (sender, args) => DispatcherTimer.Stop();
            HnTxtb.Focus();
        }

        /// <summary>
        /// Opens a new DentalQueueSc carrying systemQueue and closes this window. The Closed
        /// handler then stops the timer.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e) {
            var dentalQueueSc = new DentalQueueSc {
                SystemQueueTxtb = {Text = systemQueue}
            };
            dentalQueueSc.Show();
            Close();
        }

        /// <summary>
        /// Checks room, service point and vn in that order, and each missing value stops with its
        /// own message box. The vn is fetched before the checks, so it is requested even when
        /// RoomCode is empty.
        /// </summary>
        private void CallQueueBtn_Click(object sender, RoutedEventArgs e) {
            MessageTxtb.Text = "";
            var apiVnLock = new ApiVnLock();
            string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
            if (string.IsNullOrEmpty(RoomCode)) {
                MessageBox.Show("ไม่พบ รหัสห้อง");
                return;
            }

            if (string.IsNullOrEmpty(ServicePointName)) {
                MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                return;
            }

            if (string.IsNullOrEmpty(vn)) {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            sharedOpdQueue = apiOpdQueue.GetOpdQueueByVnAndRoomCode(vn, RoomCode);
            // An empty Vn on the returned record means the vn has no entry in RoomCode.
            if (string.IsNullOrEmpty(sharedOpdQueue.Vn)) {
                MessageBox.Show("ไม่พบรายการ Vn ในจุดบริการนี้");
                return;
            }

            // Status "0" is sent together with ServicePointName. If the call fails, the response's
            // status description is shown.
            const string statusId = "0";
            var apiOpdQueueCall = new ApiOpdQueueCall();
            IRestResponse result = apiOpdQueueCall.UpdateCallQueue(sharedOpdQueue.Vn,
                sharedOpdQueue.RoomCode, statusId, ServicePointName);
            switch (result.IsSuccessful) {
                case true:
                    HnTxtb.Text = sharedOpdQueue.Hn;
                    MessageTxtb.Text = "บันทึกเรียบร้อย";
                    break;
                default:
                    MessageBox.Show(result.StatusDescription);
                    break;
            }
        }

        /// <summary>
        /// Moves the entry to status "4" only when its current status is "2". Any other status
        /// shows a message and changes nothing. The whole body sits in a try block, so an exception
        /// from the lookups or the update ends as a message box.
        /// </summary>
        private void UpdateQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageTxtb.Text = "";
            try
            {
                var apiVnLock = new ApiVnLock();
                string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
                if (string.IsNullOrEmpty(vn))
                {
                    MessageBox.Show("ไม่พบ Vn");
                    return;
                }
                if (string.IsNullOrEmpty(RoomCode))
                {
                    MessageBox.Show("ไม่พบ รหัสห้อง");
                    return;
                }

                sharedOpdQueue = apiOpdQueue.GetOpdQueueByVnAndRoomCode(vn, RoomCode);
                if (string.IsNullOrEmpty(sharedOpdQueue.Vn))
                {
                    // A missing entry is shown inline in red rather than as a dialog.
                    MessageTxtb.Text = "ไม่พบ Vn:" + vn + " ที่จุดบริการนี้";
                    MessageTxtb.Foreground = Brushes.Red;
                    return;
                }

                const string statusId = "4";
                IRestResponse result;
                switch (sharedOpdQueue.StatusId)
                {
                    case "2":
                        result = apiOpdQueue.UpdateStatusId(sharedOpdQueue.Vn, sharedOpdQueue.RoomCode, statusId);
                        switch (result.IsSuccessful)
                        {
                            case true:
                                MessageTxtb.Text = "บันทึกเรียบร้อย";
                                HnTxtb.Text = sharedOpdQueue.Hn;
                                break;
                            default:
                                // Failure here shows the response body, not the status description
                                // used by CallQueueBtn_Click.
                                MessageBox.Show(result.Content);
                                break;
                        }
                        break;
                    default:
                        MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// When the entry is found, opens DentalSendQueue filled with the patient's Hn and name,
        /// the vn and RoomCode. Its room combo box is loaded for RoomCode before the window is
        /// shown, and this window stays open.
        /// </summary>
        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e) {
            MessageTxtb.Text = "";
            var apiVnLock = new ApiVnLock();
            string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
            if (string.IsNullOrEmpty(RoomCode)) {
                MessageBox.Show("ไม่พบ รหัสห้อง");
                return;
            }

            if (string.IsNullOrEmpty(vn)) {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            sharedOpdQueue = apiOpdQueue.GetOpdQueueByVnAndRoomCode(vn, RoomCode);
            if (!string.IsNullOrEmpty(sharedOpdQueue.Vn)) {
                var dentalSendQueue = new DentalSendQueue {
                    DetailVisitTxtb = {Text = "Hn:" + sharedOpdQueue.Hn + " ชื่อ:" + sharedOpdQueue.Fullname},
                    Vn = sharedOpdQueue.Vn,
                    RoomCode = RoomCode
                };
                var roomDental = new RoomDental();
                roomDental.LoadRoomDentalCboByRoomCode(dentalSendQueue.RoomDentalCbo, RoomCode);
                dentalSendQueue.Show();
                return;
            }
            MessageTxtb.Text = "ไม่พบ Vn:" + vn + " ที่จุดบริการนี้";
            MessageTxtb.Foreground = Brushes.Red;
        }
        //-----timer--
        protected void DispatcherTimer_Tick(object sender, EventArgs e) {
            // Each tick clears the message and repeats the vn and queue lookup. A found entry
            // refreshes HnTxtb, a missing one shows a red message, and no vn at all clears HnTxtb.
            // Because of the clearing, a message set by a button stays for at most 3 seconds.
            MessageTxtb.Text = "";
            var apiVnLock = new ApiVnLock();
            string vn = apiVnLock.GetVnByComputerName(ClassTod.ComputerName);
            if (!string.IsNullOrEmpty(vn)) {
                sharedOpdQueue = apiOpdQueue.GetOpdQueueByVnAndRoomCode(vn, RoomCode);
                // The tick decides whether the entry was found by testing Hn, where the buttons
                // test Vn.
                if (!string.IsNullOrEmpty(sharedOpdQueue.Hn)) {
                    HnTxtb.Text = sharedOpdQueue.Hn;
                }
                else {
                    MessageTxtb.Text = "ไม่พบ Vn:" + vn + " ที่จุดบริการนี้";
                    MessageTxtb.Foreground = Brushes.Red;
                }
            }
            else
                HnTxtb.Text = "";
        }

        private void HnTxtb_TextChanged(object sender, TextChangedEventArgs e) {
        }
    }
}
