/*
 * Drives a window that acts on the outpatient queue entry tied to this computer. Each action looks
 * up the VN locked to the short machine name, fetches that VN's queue entry for templateServiceId,
 * and then calls it, marks it to wait again, or marks it finished through the queue APIs. A
 * two-second timer repeats the lookup so the HN box follows whichever VN is currently locked to
 * this machine. The handlers share the machine name, the public template, service point and queue
 * fields, and the message text, which every handler and every tick clears first.
 */
using System;
using System.Windows;
using SharedServiceClient.Peldevio;
using SharedServiceClient.His;
using SharedClass.MivoLio;
using System.Windows.Threading;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for OpdCallHis.xaml
    /// </summary>
    public partial class OpdCallHis : Window
    {
        /// <summary>
        /// Cached value of the opd_board_id setting, shared by all instances of this window.
        /// </summary>
        private static string _GetSetting;
        protected static string GetSetting
        {
            get
            {
                // A null or empty result is not cached, so the setting is fetched again on each
                // read until it comes back non-empty.
                if (string.IsNullOrEmpty(_GetSetting))
                {
                    var c_SharedSystemSetting = new SharedSystemSetting();
                    _GetSetting = c_SharedSystemSetting.GetList("opd_board_id");
                }
                return _GetSetting;
            }
        }
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private string COMPUTER_NAME = "";
        /// <summary>
        /// These start empty. CallQueueBtn_Click refuses to act without templateServiceId and
        /// servicePointName, and BackBtn_Click hands systemQueue to the queue window.
        /// </summary>
        public string templateServiceId = "";
        public string servicePointName = "";
        public string systemQueue = "";
        public OpdCallHis()
        {
            InitializeComponent();
            // Keeps only the part before the first dot, e.g. "counter3.ward.local" becomes
            // "counter3"; this short name is the key for every VN lock lookup below.
            string[] splitString = Environment.MachineName.Split('.');
            COMPUTER_NAME = splitString[0].ToString();
            // Polls every two seconds; the Closed handler stops the timer so the APIs are not
            // called after the window is gone.
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
            this.Closed += (s, args) => dispatcherTimer.Stop();
            HnTxtb.Focus();
            // When the board setting is "2" the finish button gets a different caption; its click
            // handler stays the same.
            if(GetSetting == "2")
            {
                UpdateSuccessBtn.Content = "ตกลง";
            }
        }
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            OpdQueue queueForm = new OpdQueue();
            // Carries systemQueue back so the queue window starts with the same value.
            queueForm.SystemQueueTxtb.Text = systemQueue;
            queueForm.Show();
            // Stopping here and again in the Closed handler is harmless; a second Stop has no
            // effect.
            dispatcherTimer.Stop();
            this.Close();
        }

        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            this.MessageTxtb.Text = "";
            var c_ApiVnLock = new ApiVnLock();
            string vn = c_ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if (string.IsNullOrEmpty(templateServiceId))
            {
                MessageBox.Show("ไม่พบ TemplateId");
                return;
            }
            if (string.IsNullOrEmpty(servicePointName))
            {
                MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                return;
            }
            if (string.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }
            var c_ApiOpdQueue = new ApiOpdQueue();
            var sharedOpdQueue = c_ApiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
            // An empty Vn means this VN has no queue entry for templateServiceId; the message is
            // shown in red and nothing is updated.
            if (string.IsNullOrEmpty(sharedOpdQueue.Vn))
            {
                this.MessageTxtb.Text = "ไม่พบ Vn:" + vn +" ในจุดบริการนี้";
                this.MessageTxtb.Foreground = System.Windows.Media.Brushes.Red;
                return;
            }
            var c_ApiOpdQueueCall = new ApiOpdQueueCall();
            // Calls the entry using its own Vn and RoomCode plus this window's template and
            // service point.
            var o_result = c_ApiOpdQueueCall.UpdateCallQueue(sharedOpdQueue.Vn, sharedOpdQueue.RoomCode, templateServiceId, servicePointName);
            if (o_result.IsSuccessful)
            {
                // The timer clears MessageTxtb on every tick, so this text stays visible for about
                // two seconds at most.
                this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                HnTxtb.Text = sharedOpdQueue.Hn;
            }
            else
            {
                MessageBox.Show(o_result.StatusDescription.ToString());
            }
        }

        private void UpdateQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            this.MessageTxtb.Text = "";
            var c_ApiVnLock = new ApiVnLock();
            string vn = c_ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if (string.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }
            if (string.IsNullOrEmpty(templateServiceId))
            {
                MessageBox.Show("ไม่พบ TemplateId");
                return;
            }
            var c_ApiOpdQueue = new ApiOpdQueue();
            var sharedOpdQueue = c_ApiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
            if (!string.IsNullOrEmpty(sharedOpdQueue.Vn))
            {
                // Only an entry whose StatusId is "2" may be moved to "4"; any other status stops
                // with a message, so this action cannot skip the call step.
                if (sharedOpdQueue.StatusId == "2")
                {
                    var o_result = c_ApiOpdQueue.UpdateStatusId(sharedOpdQueue.Vn, sharedOpdQueue.RoomCode,"4");
                    if (o_result.IsSuccessful)
                    {
                        this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                        HnTxtb.Text = sharedOpdQueue.Hn;
                    }
                    else
                    {
                        // On failure this shows the response content, while CallQueueBtn_Click
                        // shows the status description.
                        MessageBox.Show(o_result.Content.ToString());
                    }
                }
                else
                {
                    MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
                }
            }
            else
            {
                this.MessageTxtb.Text = "ไม่พบ Vn:" + vn + " ในจุดบริการนี้";
                this.MessageTxtb.Foreground = System.Windows.Media.Brushes.Red;
            }

        }

        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            this.MessageTxtb.Text = "";
            var c_ApiVnLock = new ApiVnLock();
            string vn = c_ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if (string.IsNullOrEmpty(templateServiceId))
            {
                MessageBox.Show("ไม่พบ TemplateId");
                return;
            }
            else if (string.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }
            else
            {
                // Confirmation comes before the lookup; on No nothing is fetched or changed.
                if (MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var c_ApiOpdQueue = new ApiOpdQueue();
                    var sharedOpdQueue = c_ApiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
                    if (!string.IsNullOrEmpty(sharedOpdQueue.Vn))
                    {
                        // Unlike the wait action, no status check is made: any entry found for
                        // this VN is set to "3".
                        var o_result = c_ApiOpdQueue.UpdateStatusId(sharedOpdQueue.Vn, sharedOpdQueue.RoomCode,"3");
                        if (o_result.IsSuccessful)
                        {
                            this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                            HnTxtb.Text = sharedOpdQueue.Hn;
                        }
                        else
                        {
                            MessageBox.Show(o_result.Content.ToString());
                        }
                    }
                    else
                    {
                        this.MessageTxtb.Text = "ไม่พบ Vn:" + vn + " ในจุดบริการนี้";
                        this.MessageTxtb.Foreground = System.Windows.Media.Brushes.Red;
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread, so the two API calls in each tick run there as well.
        /// </summary>
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.MessageTxtb.Text = "";
            var _c_ApiVnLock = new ApiVnLock();
            string _vn = _c_ApiVnLock.GetVnByComputerName(COMPUTER_NAME);
            if (!string.IsNullOrEmpty(_vn))
            {
                var _c_ApiOpdQueue = new ApiOpdQueue();
                var _sharedOpdQueue = _c_ApiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(_vn, templateServiceId);
                if (!string.IsNullOrEmpty(_sharedOpdQueue.Vn))
                {
                    HnTxtb.Text = _sharedOpdQueue.Hn;
                }
                else
                {
                    this.MessageTxtb.Text = "ไม่พบ Vn:" + _vn + " ในจุดบริการนี้";
                    this.MessageTxtb.Foreground = System.Windows.Media.Brushes.Red;
                }
            }
            else
            {
                // With no VN locked to this machine the HN box is emptied, so it never shows a
                // patient left over from an earlier lock.
                HnTxtb.Text = "";
            }
        }

        private void HnTxtb_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }
    }
}
