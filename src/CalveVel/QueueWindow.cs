/*
 * Base window for the queue screens. A derived window supplies its room list and the service calls
 * through abstract hooks. This class keeps the chosen room in roomCode, saves the room, service
 * point and HN-or-queue mode against the computer name, and rebuilds the queue list every three
 * seconds. Each row and the search box lead to the same three actions: call, set back to wait, and
 * finish. Each action reports the service response and reloads the list on success. The derived
 * XAML must name its elements as the lookups below expect.
 */
using CalveVel.Peldevio;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace CalveVel
{
    /// <summary>What the queue windows share: room and service point, the queue list with its buttons, search and calls.</summary>
    public abstract class QueueWindow : Window
    {
        /// <summary>
        /// Used only to log errors from the list refresh.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Saves this computer's choices; it is protected so OpdQueue can save its template service
        /// through it too.
        /// </summary>
        protected ApiClientService apiClientService = new ApiClientService();
        /// <summary>
        /// Ticks every three seconds once the constructor starts it; OnClosed stops it.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Empty means no room is chosen: the list stays empty, searches are refused and OpenWindow
        /// will not switch screens.
        /// </summary>
        protected string roomCode = "";

        /// <summary>
        /// Each element is looked up by name on every use. If a derived XAML lacks the name, the
        /// cast gives null and the caller fails.
        /// </summary>
        private ComboBox RoomCbo => (ComboBox)FindName("RoomCbo");
        private ComboBox ServicePointCbo => (ComboBox)FindName("ServicePointCbo");
        private TextBox SearchPtTxtb => (TextBox)FindName("SearchPtTxtb");
        private RadioButton UseQueueRbtn => (RadioButton)FindName("UseQueueRbtn");
        private RadioButton UseHnRbtn => (RadioButton)FindName("UseHnRbtn");
        private StackPanel StackList => (StackPanel)FindName("StackList");
        private TextBlock MessageTxtb => (TextBlock)FindName("MessageTxtb");

        /// <summary>
        /// Static, so one value is shared by every queue window in the process.
        /// </summary>
        private static string _Showhn;
        // "1" when the list shows the HN before each queue; read once, as the other queue lists do.
        protected static string Showhn
        {
            get
            {
                // An empty or null setting is not cached, so it is fetched again on each read
                // until a value comes back.
                if (string.IsNullOrEmpty(_Showhn))
                {
                    _Showhn = new SharedSystemSetting().GetStatus("queuelist_show_hn");
                }
                return _Showhn;
            }
        }

        protected QueueWindow()
        {
            // The derived window's InitializeComponent, so its named elements are there for what follows.
            ((IComponentConnector)this).InitializeComponent();
            try
            {
                // The items must exist before RestoreRoom can select the saved room by name.
                LoadRoomCbo();

                // Saved choices are read by computer name, the same key every update call uses.
                SharedClientService data = apiClientService.GetClientServiceByComputerName(ClassTod.ComputerName);
                RestoreRoom(data);

                if (data.UseHn)
                {
                    UseHnRbtn.IsChecked = true;
                }
                else
                {
                    UseQueueRbtn.IsChecked = true;
                }

                // The timer is started last. An exception earlier leaves the window without
                // automatic refresh, and the message box shows the error.
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                dispatcherTimer.Start();

                SearchPtTxtb.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected abstract void LoadRoomCbo();

        // Adds the waiting queues to the list with AddQueueItem.
        protected abstract void LoadQueueItems();

        /// <summary>
        /// Returns the Vn for an HN or queue number, or an empty value when none matches, which
        /// SearchVn reports as not found.
        /// </summary>
        protected abstract string GetVnByHnOrQueue(string search, bool useHn);

        /// <summary>
        /// CallQueueWaitByVn reads this to check that the status is "2" before setting it to "4".
        /// </summary>
        protected abstract string GetStatusIdByVn(string vn);

        /// <summary>
        /// Sends a call to the named service point; the response goes to ShowResult.
        /// </summary>
        protected abstract IRestResponse UpdateCallQueue(string vn, string servicePointName);

        protected abstract IRestResponse UpdateStatusId(string vn, string statusId);

        /// <summary>
        /// Restores the room only when a room name was saved.
        /// </summary>
        protected virtual void RestoreRoom(SharedClientService data)
        {
            if (!string.IsNullOrEmpty(data.RoomName))
            {
                SelectRoom(RoomCbo, data.RoomName, data.ServiceName);
            }
        }

        protected void SelectRoom(ComboBox roomCbo, string roomName, string serviceName)
        {
            roomCbo.SelectedItem = roomName;
            // The service point is restored only when the selection landed on a real entry past
            // the placeholder and a service name was saved.
            if (roomCbo.SelectedIndex > 0 && !string.IsNullOrEmpty(serviceName))
            {
                ServicePointCbo.SelectedItem = serviceName;
            }
        }

        // PharmacyGenQueue's types of the room: cleared as the room changes, loaded once its service points are.
        protected virtual void ClearRoomTypes()
        {
        }

        protected virtual void LoadRoomTypes()
        {
        }

        #region Method

        protected void RoomCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Cleared first, so a failing lookup leaves no room chosen rather than the
                // previous one.
                roomCode = "";
                // Types are cleared before the service points reload; LoadRoomTypes refills them
                // afterwards, once roomCode is known.
                ClearRoomTypes();
                if (RoomCbo.SelectedIndex > 0)
                {
                    ApiRoom apiRoom = new ApiRoom();
                    roomCode = apiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString()).RoomCode;
                    // The room code is saved per computer so RestoreRoom can pick it next time.
                    apiClientService.UpdateRoomCode(ClassTod.ComputerName, roomCode);

                    ServicePoint servicePoint = new ServicePoint();
                    servicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, roomCode);
                    LoadRoomTypes();
                }
                else
                {
                    ServicePointCbo.Items.Clear();
                }
                // Runs on both branches; with no room the list is only emptied.
                LoadListQueue();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected void ServicePointCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only a real choice is saved, never the placeholder at index 0.
                if (ServicePointCbo.SelectedIndex > 0)
                {
                    apiClientService.UpdateServiceName(ClassTod.ComputerName, ServicePointCbo.SelectedItem.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Clearing here means a result message stays for at most one tick, about three
            // seconds.
            MessageTxtb.Text = "";
            LoadListQueue();
        }

        public void LoadListQueue()
        {
            try
            {
                // Cleared before the room check so that, with no room, the old rows disappear.
                StackList.Children.Clear();
                if (!string.IsNullOrEmpty(roomCode))
                {
                    LoadQueueItems();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. Rows added before the failure stay in the list, and the
                // next tick tries again.
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Builds one row: the text, then buttons chosen by statusId, then a finish button. Each
        /// handler captures this row's vn.
        /// </summary>
        protected void AddQueueItem(string vn, string hn, string text, string colorCode, string statusId)
        {
            StackPanel itemstak = new StackPanel();
            itemstak.Orientation = Orientation.Horizontal;
            itemstak.Margin = new Thickness() { Left = 5, Top = 5 };

            TextBlock nameTxtb = new TextBlock();
            nameTxtb.FontSize = 14;
            // Example: with Showhn "1", hn "123" and text "A 01 Name", the row reads "123::A 01
            // Name".
            nameTxtb.Text = (Showhn == "1" ? hn + "::" : "") + text;
            // Yellow and orange both show as orange; a null or unknown code keeps the default
            // colour.
            switch (colorCode)
            {
                case "red":
                    nameTxtb.Foreground = Brushes.Red;
                    break;
                case "pink":
                    nameTxtb.Foreground = Brushes.Pink;
                    break;
                case "yellow":
                case "orange":
                    nameTxtb.Foreground = Brushes.Orange;
                    break;
                case "green":
                    nameTxtb.Foreground = Brushes.Green;
                    break;
                case "blue":
                    nameTxtb.Foreground = Brushes.Blue;
                    break;
            }
            itemstak.Children.Add(nameTxtb);

            // Status "2" gets a call button and a button that sets the queue back to wait. Status
            // "4" gets a single call button. Any other status gets a plain call button.
            switch (statusId)
            {
                case "2":
                    itemstak.Children.Add(NewButton("เรียกเเล้ว", Brushes.Red, Brushes.White, (s, e) => CallQueueByVn(vn)));
                    itemstak.Children.Add(NewButton("รอเรียกอีกครั้ง", Brushes.Orange, Brushes.White, (s, e) => CallQueueWaitByVn(vn)));
                    break;
                case "4":
                    itemstak.Children.Add(NewButton("รอเรียกอีกครั้ง", Brushes.Yellow, Brushes.Black, (s, e) => CallQueueByVn(vn)));
                    break;
                default:
                    itemstak.Children.Add(NewButton("เรียก", Brushes.SkyBlue, Brushes.Black, (s, e) => CallQueueByVn(vn)));
                    break;
            }
            // Every row ends with a finish button, whatever its status.
            itemstak.Children.Add(NewButton("เสร็จสิ้น", Brushes.Green, Brushes.White, (s, e) => UpdateSuccessByVn(vn)));
            StackList.Children.Add(itemstak);
        }

        private Button NewButton(string content, Brush background, Brush foreground, RoutedEventHandler click)
        {
            Button button = new Button();
            button.Content = content;
            // If DefaultButton is missing or is not a Style, the as-cast gives null and the button
            // is left without a style.
            button.Style = Application.Current.Resources["DefaultButton"] as Style;
            button.Margin = new Thickness() { Left = 5 };
            button.Background = background;
            button.Foreground = foreground;
            button.Click += click;
            return button;
        }

        // Vn of the queue typed in SearchPtTxtb (an HN or a queue number), or "" when none is found.
        private string SearchVn()
        {
            // Each failed check shows a message and returns "", which the callers take as nothing
            // to do.
            if (string.IsNullOrEmpty(roomCode))
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
                return "";
            }
            if (string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                return "";
            }
            // The HN-or-queue mode is read from the radio buttons at the time of the search.
            string vn = GetVnByHnOrQueue(SearchPtTxtb.Text, UseHnRbtn.IsChecked == true);
            if (string.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบรายการ");
                return "";
            }
            return vn;
        }

        private void CallQueueByVn(string vn)
        {
            MessageTxtb.Text = "";
            // An empty vn has already been reported by SearchVn, so this returns without a
            // message.
            if (string.IsNullOrEmpty(vn))
            {
                return;
            }
            // The service point name is sent with the call, so the placeholder is refused.
            if (ServicePointCbo.SelectedIndex <= 0)
            {
                MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                return;
            }
            ShowResult(UpdateCallQueue(vn, ServicePointCbo.SelectedItem.ToString()));
        }

        private void CallQueueWaitByVn(string vn)
        {
            MessageTxtb.Text = "";
            if (string.IsNullOrEmpty(vn))
            {
                return;
            }
            // The status is read from the service, not from the row, so a queue changed elsewhere
            // is checked as it is now.
            if (GetStatusIdByVn(vn) == "2")
            {
                ShowResult(UpdateStatusId(vn, "4"));
            }
            else
            {
                MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
            }
        }

        private void UpdateSuccessByVn(string vn)
        {
            MessageTxtb.Text = "";
            // The confirmation is shown only for a non-empty vn, and only Yes sets status "3".
            if (!string.IsNullOrEmpty(vn) && MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                ShowResult(UpdateStatusId(vn, "3"));
            }
        }

        private void ShowResult(IRestResponse result)
        {
            // On success the search box is cleared and the list reloaded; on failure the response
            // body is shown as returned.
            if (result.IsSuccessful)
            {
                MessageTxtb.Text = "บันทึกเรียบร้อย";
                SearchPtTxtb.Text = "";
                LoadListQueue();
            }
            else
            {
                MessageBox.Show(result.Content);
            }
        }

        // Opens the window made by newWindow in place of this one once a room and service point are chosen.
        protected void OpenWindow(Func<Window> newWindow)
        {
            // The factory runs only when both checks pass, so no window is built otherwise;
            // closing this one stops its timer.
            if (!string.IsNullOrEmpty(roomCode) && ServicePointCbo.SelectedIndex > 0)
            {
                newWindow().Show();
                Close();
            }
            else
            {
                MessageBox.Show("กรุณาเลือกจุดบริการ");
            }
        }
        #endregion

        #region Event

        protected void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            // These three buttons act on the queue found from the search box, while the row
            // buttons act on their own row.
            CallQueueByVn(SearchVn());
        }

        protected void CallQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            CallQueueWaitByVn(SearchVn());
        }

        protected void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            UpdateSuccessByVn(SearchVn());
        }

        /// <summary>
        /// Enter calls the searched queue; the method is virtual so a screen can give Enter another
        /// use.
        /// </summary>
        protected virtual void SearchPtTxtb_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CallQueueByVn(SearchVn());
            }
        }

        protected void UseQueueRbtn_Checked(object sender, RoutedEventArgs e)
        {
            // The mode is saved per computer, and the constructor restores it by checking one of
            // the two buttons.
            apiClientService.UpdateUseHn(ClassTod.ComputerName, false);
        }

        protected void UseHnRbtn_Checked(object sender, RoutedEventArgs e)
        {
            apiClientService.UpdateUseHn(ClassTod.ComputerName, true);
        }

        protected void BoxLimit_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the list as soon as the element loads, without waiting for the first tick.
            LoadListQueue();
        }

        protected void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Leaves for SelectQueue; closing this window stops its timer through OnClosed.
            SelectQueue selectQueue = new SelectQueue();
            selectQueue.Show();
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stopping the timer keeps it from refreshing a closed window.
            dispatcherTimer.Stop();
            base.OnClosed(e);
        }
        #endregion
    }
}
