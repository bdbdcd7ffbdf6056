/*
 * Shows a lab queue screen for one room and service point, lists the waiting patients for a chosen
 * service type, and lets staff call, re-queue or finish each entry. On startup it finds the room
 * and service point saved for this computer, selects them and loads the list. A 3-second timer
 * then rebuilds the list from the room currently selected. Row buttons carry the visit number and
 * queue id in their Name, and the click handlers split the name to get them back. Search-box
 * buttons find one queue by HN or queue number and run the same call, re-queue and finish steps.
 */
using CalveVel.Peldevio;
using SharedClass;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Generic;

namespace CalveVel
{
    public partial class LabGenQueue : Window
    {
        private string TypeName;
        public string RoomCode;
        /// <summary>
        /// Cache for the queue-list HN display setting, shared by every window of this class.
        /// </summary>
        private static string _Showhn;
        /// <summary>
        /// Reads the setting on first use. If the stored value is null or empty, the cache stays
        /// empty, so the setting is read again on each access.
        /// </summary>
        protected static string Showhn
        {
            get
            {
                if (string.IsNullOrEmpty(_Showhn))
                {
                    SharedSystemSetting systemSetting = new SharedSystemSetting();
                    _Showhn = systemSetting.GetStatus("queuelist_show_hn");
                }
                return _Showhn;
            }
        }

        private SharedConnectData conn = new SharedConnectData();
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private string COMPUTER_NAME = "";

        /// <summary>
        /// Order matters: the room combo must be filled before the saved room can be selected, and
        /// the service type combo must be filled before the list is loaded with its selected item.
        /// </summary>
        public LabGenQueue()
        {
            InitializeComponent();

            Room room = new Room();
            room.LoadRoomLabCbo(RoomCbo);

            #region PC setting
            // Keeps only the first dot-separated label of the machine name, so
            // "lab01.example.local" becomes "lab01". This key is used to load and later update
            // this computer's saved room and service point.
            string[] computerName = System.Environment.MachineName.Split('.');
            COMPUTER_NAME = computerName[0].ToString();

            SharedClientService clientService = new SharedClientService();
            ApiClientService apiclientService = new ApiClientService();
            clientService = apiclientService.GetClientServiceByComputerName(COMPUTER_NAME);

            // Restores the saved room only when the room combo has a selection and a room code is
            // stored. Index 0 is not treated as a real room, matching RoomCbo_SelectionChanged.
            if (RoomCbo.SelectedIndex >= 0 && !string.IsNullOrEmpty(clientService.RoomCode))
            {
                RoomCode = clientService.RoomCode;
                RoomCbo.SelectedItem = clientService.RoomName;

                if (RoomCbo.SelectedIndex > 0)
                {
                    ServicePoint sp = new ServicePoint();
                    sp.LoadServicePointCboByRoomCode(ServicePointCbo, RoomCode);
                    Room r = new Room();
                    r.LoadRoomTypeLabCbo(ServiceTypeCbo, RoomCode);

                    if (!string.IsNullOrEmpty(clientService.ServiceName))
                    {
                        ServicePointCbo.SelectedItem = clientService.ServiceName;
                    }
                    // Loads using whatever service type LoadRoomTypeLabCbo left selected.
                    LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                }
            }

            // The radio buttons decide whether the search box is read as an HN or as a queue
            // number in the search-box button handlers.
            if (!clientService.UseHn)
            {
                UseQueueRbtn.IsChecked = true;
                UseHnRbtn.IsChecked = false;
            }
            else
            {
                UseQueueRbtn.IsChecked = false;
                UseHnRbtn.IsChecked = true;
            }
            #endregion

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // Every 3 seconds the list is rebuilt from the server.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
            dispatcherTimer.Start();
            // Stops the timer when the window closes, so ticks no longer hit a closed window.
            // LoadListQueue's catch block also checks IsVisible before restarting it.
            Closed += (s, args) => dispatcherTimer.Stop();

            SearchPtTxtb.Focus();
        }

        /// <summary>
        /// Periodic refresh. The room code is looked up again by room name on every tick, so
        /// RoomCode follows the combo even if it changed without a reload.
        /// </summary>
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Clearing the message here means a save confirmation written to MessageTxtb stays
            // visible for at most one timer interval, about 3 seconds.
            MessageTxtb.Text = "";
            // As in RoomCbo_SelectionChanged, only index > 0 counts as a room, and the list is
            // rebuilt only while a service type is selected.
            if (RoomCbo.SelectedIndex > 0 && ServiceTypeCbo.SelectedItem != null)
            {
                ApiRoom apiRoom = new ApiRoom();
                SharedRoom sharedRoom = apiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString());

                RoomCode = sharedRoom.RoomCode;
                LoadListQueue(sharedRoom.RoomCode, ServiceTypeCbo.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Index 0 counts as no room. A real room is looked up by name, saved as this computer's
        /// room, and used to refill the service point and service type combos before the list is
        /// reloaded.
        /// </summary>
        private void RoomCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (RoomCbo.SelectedIndex > 0)
                {
                    ApiRoom apiRoom = new ApiRoom();
                    SharedRoom sharedRoom = apiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString());

                    RoomCode = sharedRoom.RoomCode;

                    ApiClientService apiclientService = new ApiClientService();
                    // Saves the room on the server, so the next start of this window on the same
                    // machine restores it in the constructor.
                    apiclientService.UpdateRoomCode(COMPUTER_NAME, sharedRoom.RoomCode);

                    ServicePoint sp = new ServicePoint();
                    sp.LoadServicePointCboByRoomCode(ServicePointCbo, sharedRoom.RoomCode);
                    Room r = new Room();
                    r.LoadRoomTypeLabCbo(ServiceTypeCbo, RoomCode);

                    // Uses the combo's Text here, while other callers pass
                    // SelectedItem.ToString().
                    LoadListQueue(sharedRoom.RoomCode,ServiceTypeCbo.Text);
                }
                else
                {
                    // With no room selected, the list, the room code and the service point choices
                    // are all cleared.
                    StackList.Children.Clear();
                    RoomCode = "";
                    ServicePointCbo.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Saves the chosen service point name for this computer and reloads the list. Index 0
        /// counts as no service point and does nothing.
        /// </summary>
        private void ServicePointCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ApiClientService apiclientService = new ApiClientService();
            try
            {
                if (ServicePointCbo.SelectedIndex > 0)
                {
                    apiclientService.UpdateServiceName(COMPUTER_NAME, ServicePointCbo.SelectedItem.ToString());
                    LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Reloads for the new service type, but only once a service point is chosen.
        /// </summary>
        private void ServiceTypeCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServicePointCbo.SelectedIndex > 0)
            {
                LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
            }
        }
        
        /// <summary>
        /// Rebuilds the queue list from scratch. It clears the panel first, so an empty roomCode
        /// leaves the list blank. Waiting queues are fetched for the room and type, filtered by the
        /// search box text.
        /// </summary>
        public void LoadListQueue(string roomCode, string typeName)
        {
            try
            {
                StackList.Children.Clear();

                if (!string.IsNullOrEmpty(roomCode))
                {
                    ApiLabQueue apiLabQueue = new ApiLabQueue();
                    List<SharedLabQueue> genQueues = new List<SharedLabQueue>();
                    genQueues = apiLabQueue.GetSharedLabQueueWaitByRoomAndType(roomCode,typeName, SearchPtTxtb.Text);

                    foreach (SharedLabQueue q in genQueues)
                    {
                        StackPanel mainStackPanel = new StackPanel();
                        mainStackPanel.Orientation = Orientation.Horizontal;

                        TextBlock textBlock = new TextBlock();
                        textBlock.FontSize = 14;
                        // When the setting equals "1", the HN is shown first. For example, HN
                        // "12345" gives a row like "12345::" followed by the queue type and name.
                        string prefixHn = Showhn == "1" ? q.Hn + "::" : "";
                        textBlock.Text = prefixHn + q.QueueType + " " + q.Fullname ;
                        mainStackPanel.Children.Add(textBlock);

                        Button buttonCall = new Button();
                        // Thickness is a struct, so margin is a copy. Later changes to margin.Left
                        // affect only the buttons it is assigned to after the change.
                        Thickness margin = buttonCall.Margin;

                        // The name encodes the visit number and id as "Btn_<Vn>_<Id>". The click
                        // handlers split on '_' and read parts 1 and 2, so "Btn_V100_7" yields vn
                        // "V100" and id "7".
                        buttonCall.Name = "Btn_" + q.Vn + "_" + q.Id;
                        margin.Left = 10;
                        buttonCall.Margin = margin;
                        buttonCall.Style = (Style)Application.Current.Resources["DefaultButton"];

                        // Status "2" and "4" get their own label and colours. Any other status
                        // gets the default call button.
                        switch (q.StatusId)
                        {
                            case "2":
                                buttonCall.Content = "เรียกเเล้ว";
                                buttonCall.Background = Brushes.Red;
                                buttonCall.Foreground = Brushes.White;
                                break;
                            case "4":
                                buttonCall.Content = "รอเรียกอีกครั้ง";
                                buttonCall.Background = Brushes.Yellow;
                                buttonCall.Foreground = Brushes.Black;
                                break;
                            default:
                                buttonCall.Content = "เรียก";
                                buttonCall.Background = Brushes.SkyBlue;
                                buttonCall.Foreground = Brushes.Black;
                                break;
                        }
                        buttonCall.Click += new RoutedEventHandler(ButtonCallQueue_Click);
                        mainStackPanel.Children.Add(buttonCall);

                        // The re-queue button is added only for status "2", the only status
                        // CallQueueWaitByVn will move to "4".
                        if (q.StatusId == "2")
                        {
                            Button buttonCallWait = new Button();
                            buttonCallWait.Name = "ButtonCallWait_" + q.Vn + "_" + q.Id;
                            buttonCallWait.Content = "รอเรียกอีกครั้ง";
                            margin.Left = 5;
                            buttonCallWait.Margin = margin;
                            buttonCallWait.Style = (Style)Application.Current.Resources["DefaultButton"];
                            buttonCallWait.Background = Brushes.Orange;
                            buttonCallWait.Foreground = Brushes.White;
                            buttonCallWait.Click += new RoutedEventHandler(ButtonCallWait_Click);
                            mainStackPanel.Children.Add(buttonCallWait);
                        }

                        Button buttonSuccess2 = new Button();
                        buttonSuccess2.Name = "BtnSuccess_" + q.Vn + "_" + q.Id;
                        buttonSuccess2.Content = "เสร็จสิ้น";
                        margin.Left = 5;
                        buttonSuccess2.Margin = margin;
                        buttonSuccess2.Style = (Style)Application.Current.Resources["DefaultButton"];
                        buttonSuccess2.Background = Brushes.Green;
                        buttonSuccess2.Foreground = Brushes.White;
                        buttonSuccess2.Click += new RoutedEventHandler(ButtonSuccess_Click);
                        mainStackPanel.Children.Add(buttonSuccess2);

                        // Add margin top
                        margin.Top = 5;
                        mainStackPanel.Margin = margin;

                        StackList.Children.Add(mainStackPanel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Pauses the timer while the error box is open. Without this, timer ticks that
                // keep firing while the modal box is up could open more error boxes.
                bool timerRunning = dispatcherTimer.IsEnabled;
                dispatcherTimer.Stop();
                MessageBox.Show(ex.Message);
                // Restarts only if the timer was running and the window is still shown, so a
                // closed window does not start ticking again.
                if (timerRunning && IsVisible)
                {
                    dispatcherTimer.Start();
                }
            }
        }

        /// <summary>
        /// Marks a queue as called at the selected service point. The full record is fetched by vn
        /// and id first, and its Vn and Id are sent with the room code and service point name. The
        /// id is empty when reached from the search box.
        /// </summary>
        private void CallQueueByVn(string vn,string id)
        {
            MessageTxtb.Text = "";
            // Both a real service point (index above 0) and a visit number are required. If both
            // are missing, the service point message is shown first.
            if (ServicePointCbo.SelectedIndex > 0 && !string.IsNullOrEmpty(vn))
            {
                ApiLabQueue apiLabQueue = new ApiLabQueue();
                SharedLabQueue sharedQueue = new SharedLabQueue();
                sharedQueue = apiLabQueue.GetSharedLabQueueByVn(vn, id);
                ApiLabQueueCall apiLabQueueCall = new ApiLabQueueCall();
                // RoomCode is passed for two separate arguments of the call update.
                var response = apiLabQueueCall.UpdateCallGenQueue(sharedQueue.Vn, RoomCode, RoomCode,ServicePointCbo.SelectedItem.ToString(), sharedQueue.Id);
                if (response.IsSuccessful)
                {
                    MessageTxtb.Text = "บันทึกเรียบร้อย";
                    LoadListQueue(RoomCode,ServiceTypeCbo.SelectedItem.ToString());
                }
                else
                {
                    MessageBox.Show(response.Content.ToString());
                }
                return;
            }
            else if (ServicePointCbo.SelectedIndex <= 0)
            {
                MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                return;
            }
            if (string.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }
        }
        /// <summary>
        /// Search-box path for calling a queue. The radio button decides whether the text is looked
        /// up as an HN or a queue number. The search text is cleared on both found and not-found.
        /// </summary>
        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                Boolean isHn = false;
                if (UseHnRbtn.IsChecked == true)
                {
                    isHn = true;
                }
                ApiLabQueue apiLabQueue = new ApiLabQueue();
                SharedLabQueue sharedQueue = new SharedLabQueue();

                sharedQueue = apiLabQueue.GetLabQueueByHnOrQueue(SearchPtTxtb.Text, isHn);
                if (!string.IsNullOrEmpty(sharedQueue.Vn))
                {
                    CallQueueByVn(sharedQueue.Vn,"");
                    SearchPtTxtb.Text = "";
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                    SearchPtTxtb.Text = "";
                }
                return;
            }
            else if (string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                return;
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }
        /// <summary>
        /// Recovers vn and id from the clicked row button's Name, written as
        /// "Btn_&lt;Vn&gt;_&lt;Id&gt;" by LoadListQueue.
        /// </summary>
        private void ButtonCallQueue_Click(object sender, EventArgs e)
        {
            Button buttonX = sender as Button;
            if (!string.IsNullOrEmpty(RoomCode))
            {
                string[] queue_arr = buttonX.Name.ToString().Split('_');
                if (queue_arr.Length > 0)
                {
                    CallQueueByVn(queue_arr[1].ToString(),queue_arr[2].ToString());
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
                return;
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
                return;
            }
        }

        /// <summary>
        /// Moves a called queue back to waiting by setting status "4" for this room. Only a record
        /// whose current status is "2" is changed. Any other status gets a message and no update.
        /// </summary>
        private void CallQueueWaitByVn(string vn,string id)
        {
            MessageTxtb.Text = "";
            if (string.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }
            // The room code is checked after the visit number, so a missing vn is reported first.
            if (string.IsNullOrEmpty(RoomCode))
            {
                MessageBox.Show("ไม่พบ RoomCode");
                return;
            }
            
            ApiLabQueue apiLabQueue = new ApiLabQueue();
            SharedLabQueue sharedQueue = new SharedLabQueue();
            sharedQueue = apiLabQueue.GetSharedLabQueueByVn(vn, id);
            if (sharedQueue.StatusId == "2")
            {
                try
                {
                    var response = apiLabQueue.UpdateStatusIdByGenQ(sharedQueue.Vn, RoomCode, "4", sharedQueue.Id);
                    if (response.IsSuccessful)
                    {
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        SearchPtTxtb.Text = "";
                        LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                    }
                    else
                    {
                        MessageBox.Show(response.Content.ToString());
                    }

                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else
            {
                MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
            }
        }

        /// <summary>
        /// Search-box path for re-queuing. Unlike CallQueueBtn_Click, the search text is left as is
        /// when nothing is found, and on success it is cleared inside CallQueueWaitByVn.
        /// </summary>
        private void CallQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                Boolean isHn = false;
                if (UseHnRbtn.IsChecked == true)
                {
                    isHn = true;
                }
                ApiLabQueue apiLabQueue = new ApiLabQueue();
                SharedLabQueue sharedQueue = new SharedLabQueue();

                sharedQueue = apiLabQueue.GetLabQueueByHnOrQueue(SearchPtTxtb.Text, isHn);
                if (!string.IsNullOrEmpty(sharedQueue.Vn))
                {
                    CallQueueWaitByVn(sharedQueue.Vn, "");
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
                return;
            }
            else if (string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                return;
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }
        /// <summary>
        /// Reads vn and id from a name of the form "ButtonCallWait_&lt;Vn&gt;_&lt;Id&gt;".
        /// </summary>
        private void ButtonCallWait_Click(object sender, EventArgs e)
        {
            Button clickedButton = sender as Button;
            if (!string.IsNullOrEmpty(RoomCode))
            {
                string[] queue_arr = clickedButton.Name.Split('_');
                if (queue_arr.Length > 0)
                {
                    CallQueueWaitByVn(queue_arr[1].ToString(),queue_arr[2].ToString());
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
                return;
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
                return;
            }
        }

        /// <summary>
        /// Finishes a queue by setting status "3" for this room, after a Yes/No confirmation. The
        /// record is fetched only after the user answers Yes, so No makes no server call.
        /// </summary>
        private void UpdateSuccessByVn(string vn, string id)
        {
            MessageTxtb.Text = "";
            if (string.IsNullOrEmpty(RoomCode))
            {
                MessageBox.Show("ไม่พบ Room");
                return;
            }
            if (string.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }

            var result = MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo);
            if(result == MessageBoxResult.Yes)
            {
                ApiLabQueue apiLabQueue = new ApiLabQueue();
                SharedLabQueue sharedQueue = new SharedLabQueue();
                sharedQueue = apiLabQueue.GetSharedLabQueueByVn(vn, id);
                var response = apiLabQueue.UpdateStatusIdByGenQ(sharedQueue.Vn, RoomCode, "3", sharedQueue.Id);
                if (response.IsSuccessful)
                {
                    MessageTxtb.Text = "บันทึกเรียบร้อย";
                    SearchPtTxtb.Text = "";
                    LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                }
                else
                {
                    MessageBox.Show(response.Content.ToString());
                }
            }           
        }
        /// <summary>
        /// Search-box path for finishing a queue. It uses the same HN or queue-number lookup as the
        /// other search buttons.
        /// </summary>
        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                Boolean isHn = false;
                if (UseHnRbtn.IsChecked == true)
                {
                    isHn = true;
                }
                ApiLabQueue apiLabQueue = new ApiLabQueue();
                SharedLabQueue sharedQueue = new SharedLabQueue();

                sharedQueue = apiLabQueue.GetLabQueueByHnOrQueue(SearchPtTxtb.Text, isHn);
                if (!string.IsNullOrEmpty(sharedQueue.Vn))
                {
                    UpdateSuccessByVn(sharedQueue.Vn, "");
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
                return;
            }
            else if (string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                return;
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }
        /// <summary>
        /// Reads vn and id from a name of the form "BtnSuccess_&lt;Vn&gt;_&lt;Id&gt;".
        /// </summary>
        protected void ButtonSuccess_Click(object sender, EventArgs e)
        {
            Button clickedButton = sender as Button;
            if (!string.IsNullOrEmpty(RoomCode))
            {
                string[] queue_arr = clickedButton.Name.Split('_');
                if (queue_arr.Length > 0)
                {
                    UpdateSuccessByVn(queue_arr[1].ToString(),queue_arr[2].ToString());
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
                return;
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
                return;
            }
        }
                
        /// <summary>
        /// Opens the queue selection window and closes this one. Closing also stops the refresh
        /// timer through the Closed handler.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectQueue selectservicelist = new SelectQueue();
            selectservicelist.Show();
            this.Close();
        }
        /// <summary>
        /// Opens the barcode scan window for the current room and service point, then closes this
        /// one. Both combos must show text before it opens.
        /// </summary>
        private void BaBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(RoomCbo.Text))
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
                return ;
            }
            else if (string.IsNullOrEmpty(ServicePointCbo.Text))
            {
                MessageBox.Show("กรุณาเลือก ช่องบริการ");
                return;
            }
            // The object initializer sets Text on controls inside the new window: a caption with
            // the room and service point names, the room code, and the service point name.
            ScanBarcodeLabGen scanbarcodelabgen = new ScanBarcodeLabGen
            {
                ServicePoint = { Text = " จุดบริการ : " + RoomCbo.Text + " ช่อง : " + ServicePointCbo.Text},
                RoomServiceCbo = {Text = RoomCode != null ? RoomCode : ""},
                ServicePointCbo = { Text = ServicePointCbo.SelectedItem.ToString() != null ? ServicePointCbo.SelectedItem.ToString() : "" }
            };

                scanbarcodelabgen.Show();
            this.Close();
        }
        /// <summary>
        /// Manual reload, applying the current search box text as a filter.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
        }
        /// <summary>
        /// Pressing Return in the search box reloads the list filtered by its text, the same as the
        /// search button.
        /// </summary>
        private void SearchPtTxtb_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
            }
        }
    }
}
