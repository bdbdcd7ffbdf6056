/*
 * Drives a WPF window where a desk watches and acts on one room's ER queue. The chosen room and
 * service point are stored for this machine through ApiClientService, keyed by the first
 * dot-separated part of the machine name, and the constructor reads them back so the window opens
 * on the same selection. A DispatcherTimer calls LoadListQueue every three seconds to rebuild the
 * queue list, with one row of buttons per visit and the Vn carried in each button's Name. Call,
 * call-again and done actions can start from those row buttons or from the HN/queue search box.
 * Each sends a status change to the API and then rebuilds the list, and RoomCode is the shared
 * state most handlers check before acting.
 */
using CalveVel.Peldevio;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CalveVel
{
    /// <summary>Interaction logic for ErQueue.xaml</summary>
    public partial class ErQueue : Window
    {
        /// <summary>
        /// Static cache for the "SettingStatusEr" setting, so every instance of this window in the
        /// process shares it; it is filled on first read by systemStatusEr.
        /// </summary>
        private static string _systemStatusEr;
        /// <summary>
        /// Code of the room whose queue is shown; null or empty means no room is selected, and the
        /// timer tick and most handlers then do nothing or ask for a selection.
        /// </summary>
        public string RoomCode;
        private static string _Showhn;
        /// <summary>
        /// Returns the "queuelist_show_hn" setting, fetched once and kept for the life of the
        /// process; LoadListQueue prefixes each row with the HN only when this is "1".
        /// </summary>
        protected static string Showhn
        {
            get
            {
                // A null or empty result is not cached, so if the setting comes back empty it is
                // fetched again on every access, which means once per queue row during a list
                // rebuild.
                if (string.IsNullOrEmpty(_Showhn))
                {
                    SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                    _Showhn = sharedSystemSetting.GetStatus("queuelist_show_hn");
                }
                return _Showhn;
            }
        }

        // check ว่าใช้ระบบติดตามเร่งด่วนหรือป่าว
        private static string systemStatusEr
        {
            get
            {
                // Same lazy caching as Showhn: a non-empty value is fetched once per process,
                // while an empty one is fetched again on every read; LoadListQueue adds the status
                // button only when this is "1".
                if (string.IsNullOrEmpty(_systemStatusEr))
                {
                    SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                    _systemStatusEr = sharedSystemSetting.GetStatus("SettingStatusEr");
                }
                return _systemStatusEr;
            }
        }

        /// <summary>
        /// Used here only to write exceptions from LoadListQueue to the log.
        /// </summary>
        private readonly SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Drives the three-second reload of the queue list; it is started in the constructor and
        /// stopped when the window closes.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public ErQueue()
        {
            this.InitializeComponent();
            try
            {
                
                Room room = new Room();
                room.LoadRoomErCbo(RoomCbo);

                // Only the part before the first dot is used as the client key, e.g.
                // "desk01.ward.local" gives "desk01"; every ApiClientService call in this class
                // builds the key the same way.
                string[] hostname = System.Environment.MachineName.Split('.');
                SharedClientService data = new SharedClientService();
                ApiClientService apiClientService = new ApiClientService();
                // The returned client record holds this machine's last room, service point and
                // search mode, as saved by the selection and radio-button handlers below.
                data = apiClientService.GetClientServiceByComputerName(hostname[0].ToString());

                // The list is loaded straight from the saved code before the combo is updated, so
                // a queue shows even if the saved room name no longer matches a combo item.
                if (RoomCbo.SelectedIndex >= 0 && !string.IsNullOrEmpty(data.RoomName)) //โหลดห้อง
                {
                    this.RoomCode = data.RoomCode;
                    this.LoadListQueue(data.RoomCode);
                    // Changing SelectedItem raises SelectionChanged, so RoomCbo_SelectionChanged
                    // may run here too, saving the room code again and reloading the service
                    // points and the list.
                    RoomCbo.SelectedItem = data.RoomName;

                    // Index 0 is treated as "no room" throughout this class, so service points are
                    // loaded only for a real room.
                    if (RoomCbo.SelectedIndex > 0)
                    {
                        ServicePoint servicePoint = new ServicePoint();
                        servicePoint.LoadServicePointCboByRoomCode(this.ServicePointCbo, data.RoomCode); //โหลดช่องบริการ
                        if (!string.IsNullOrEmpty(data.ServiceName))//โหลดช่องบริการเลง
                        {
                            // Selecting the saved service name can raise
                            // ServicePointCbo_SelectionChanged, which writes the same name back
                            // for this machine.
                            this.ServicePointCbo.SelectedItem = data.ServiceName;
                        }
                    }
                }

                // UseHn false means the search box is read as a queue number, true as an HN; the
                // radio buttons mirror the stored value, and setting IsChecked raises their
                // Checked events.
                if (!data.UseHn) // queue true hn false
                {
                    this.UseQueueRbtn.IsChecked = true;
                    this.UseHnRbtn.IsChecked = false;
                }
                else
                {
                    this.UseQueueRbtn.IsChecked = false;
                    this.UseHnRbtn.IsChecked = true;
                }

                //รีโหลด timer
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                // The tick also clears MessageTxtb, so a success message stays on screen for at
                // most about three seconds.
                dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                dispatcherTimer.Start();
                // Without this the DispatcherTimer would keep firing and calling the API after the
                // window is gone.
                this.Closed += (s, args) => dispatcherTimer.Stop();

                //Focus SearchPtTxtb
                this.SearchPtTxtb.Focus();
            }
            catch (Exception ex)
            {
                // Any failure during setup, such as the client lookup or room loading, is shown to
                // the user and leaves the window open with whatever had loaded by then.
                MessageBox.Show(ex.Message);
            }
        }

        #region Method

        /// <summary>
        /// Resolves the chosen room name to its code, stores it for this machine so the constructor
        /// restores it next time, then reloads the service points and the queue for that room.
        /// </summary>
        private void RoomCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (RoomCbo.SelectedIndex > 0)
            {
                ApiRoom apiRoom = new ApiRoom();
                // The combo holds room names only, so the code must be fetched from the API by
                // name before anything else can use it.
                SharedRoom data = apiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString());

                this.RoomCode = data.RoomCode;

                //update ser room
                string[] hostname = System.Environment.MachineName.Split('.');
                ApiClientService ApiClientService = new ApiClientService();
                ApiClientService.UpdateRoomCode(hostname[0].ToString(), data.RoomCode);

                ServicePoint servicePoint = new ServicePoint();
                servicePoint.LoadServicePointCboByRoomCode(this.ServicePointCbo, data.RoomCode);
                LoadListQueue(data.RoomCode);
            }
            else
            {
                // Choosing the placeholder at index 0 empties the list, clears RoomCode so the
                // timer stops reloading, and removes the service points that belonged to the
                // previous room.
                StackList.Children.Clear();
                RoomCode = "";
                ServicePointCbo.Items.Clear();
            }
        }
        /// <summary>
        /// Saves the chosen service point name for this machine; index 0 (nothing chosen) is not
        /// saved.
        /// </summary>
        private void ServicePointCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            //update service name
            string[] hostname = System.Environment.MachineName.Split('.');
            ApiClientService ApiClientService = new ApiClientService();
            try
            {
                if (ServicePointCbo.SelectedIndex > 0)
                {
                    ApiClientService.UpdateServiceName(hostname[0].ToString(), ServicePointCbo.SelectedItem.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread every three seconds; it clears the status message and, when a room
        /// is set, rebuilds the whole list from the API.
        /// </summary>
        protected void dispatcherTimer_Tick(object sender, EventArgs e) //Timer Reload
        {
            this.MessageTxtb.Text = "";
            if (!string.IsNullOrEmpty(RoomCode)) // ถ้าไม่เท่ากับค่าว่าง
            {
                this.LoadListQueue(this.RoomCode); //โหลด List queue ข้อมูล
            }
        }
        /// <summary>
        /// Rebuilds StackList from scratch: one horizontal row per queue item, with a coloured
        /// label, a call button whose text and colour follow StatusId, extra buttons when StatusId
        /// is "2", and a done button.
        /// </summary>
        public void LoadListQueue(string roomCode) //ชื่อ Method
        {
            try
            {
                // The list is cleared before the fetch, so an empty room code, an empty result or
                // an exception leaves it empty or partly built rather than showing stale rows.
                this.StackList.Children.Clear();
                if (!string.IsNullOrEmpty(roomCode))
                {
                    ApiErQueue _apiErQueue = new ApiErQueue();
                    foreach (SharedErQueue item in _apiErQueue.GetErQueuesByRoomCode(roomCode))
                    {
                        //Title Stack
                        StackPanel itemstak = new StackPanel();
                        itemstak.Orientation = Orientation.Horizontal;

                        
                        //Name List
                        TextBlock nameTxtb = new TextBlock();
                        nameTxtb.FontSize = 14;

                        // For example, with the setting on, Hn "12345", QueueType "A01" and
                        // Fullname "Somchai" the label reads "12345::A01 Somchai"; with it off the
                        // label reads "A01 Somchai".
                        string _showhn = Showhn == "1" ? item.Hn + "::" : "" ;
                        nameTxtb.Text = _showhn + item.QueueType + " " + item.Fullname; // คิว กับ ชื่อ
                      
                        itemstak.Children.Add(nameTxtb);

                        // Maps the item's colour code to a text brush; "yellow" and "orange" both
                        // give orange, and any other or null code gives black.
                        switch (item.ColorCode) //กำหนดสี
                        {
                            case "red":
                                nameTxtb.Foreground = Brushes.Red;
                                break;
                            case "pink":
                                nameTxtb.Foreground = Brushes.Pink;
                                break;
                            case "yellow":
                                nameTxtb.Foreground = Brushes.Orange;
                                break;
                            case "green":
                                nameTxtb.Foreground = Brushes.Green;
                                break;
                            case "orange":
                                nameTxtb.Foreground = Brushes.Orange;
                                break;
                            case "blue":
                                nameTxtb.Foreground = Brushes.Blue;
                                break;
                            default: //สีดำ
                                nameTxtb.Foreground = Brushes.Black;
                                break;
                        }
                            //Button 2 ปุ่ม เรียก ไม่พบ
                            Button callQueuBtn = new Button();
                            // The click handlers recover the Vn by splitting Name on '_' and
                            // taking the second part, so a Vn must not contain '_'; WPF also
                            // rejects a Name that is not a valid identifier, which throws and is
                            // caught below.
                            callQueuBtn.Name = "Btn_" + item.Vn; // ใช้ VN เป็น name
                            callQueuBtn.Style = Application.Current.Resources["DefaultButton"] as Style; // เรียกใช้ defaultbutton ที่อยู่ใรั Page App
                            callQueuBtn.Margin = new Thickness() { Left = 10 };

                            // Status "2" shows the call button in red, "4" in yellow, and every
                            // other status in sky blue with the plain call caption.
                            switch (item.StatusId) //กำหนดสีพื้น
                            {
                                case "2":
                                    callQueuBtn.Content = "เรียกเเล้ว";
                                    callQueuBtn.Background = Brushes.Red;
                                    callQueuBtn.Foreground = Brushes.White;
                                    break;
                                case "4":
                                    callQueuBtn.Content = "รอเรียกอีกครั้ง";
                                    callQueuBtn.Background = Brushes.Yellow;
                                    callQueuBtn.Foreground = Brushes.Black;
                                    break;
                                default:
                                    callQueuBtn.Content = "เรียก";
                                    callQueuBtn.Background = Brushes.SkyBlue;
                                    callQueuBtn.Foreground = Brushes.Black;
                                    break;
                            }
                            callQueuBtn.Click += new RoutedEventHandler(ButtonCallQueue_Click); //ฟัง event ปุ่มเรียก
                            itemstak.Children.Add(callQueuBtn);  // แอด ปลุ่มใหม่
                            
                        // The call-again button, and the status button when the setting is on,
                        // appear only for items in status "2", the only status CallQueueWaitByVn
                        // accepts.
                        if (item.StatusId == "2") //สถานะ เรียดในวังช่อง
                        {
                            Button callWaitBtn = new Button();
                            // ButtonCallWait_Click splits this Name on '_' as well, and the name
                            // prefix itself contains no '_', so index 1 is the Vn.
                            callWaitBtn.Name = "ButtonCallWait_" + item.Vn;
                            callWaitBtn.Content = "รอเรียกอีกครั้ง"; // ใช้ VN เป็น name
                            callWaitBtn.Style = Application.Current.Resources["DefaultButton"] as Style;
                            callWaitBtn.Margin = new Thickness() { Left = 5 };
                            callWaitBtn.Background = Brushes.Orange;
                            callWaitBtn.Foreground = Brushes.White;

                            callWaitBtn.Click += new RoutedEventHandler(ButtonCallWait_Click); //ฟัง event ปุ่มเรียก
                            itemstak.Children.Add(callWaitBtn);  // แอด ปลุ่มใหม่

                            //เร่งด่วน และ ไม่ใช่ เร่งด่วน ให้เเสดงสถานะ
                            
                            if (systemStatusEr == "1")
                            {
                                Button statursErBtn = new Button();
                                // StatusEr_Click takes the second '_'-separated part of this Name
                                // as the Vn.
                                statursErBtn.Name = "statuser_" + item.Vn;
                                statursErBtn.Content = "สถานะ"; // ใช้ VN เป็น name
                                statursErBtn.Style = Application.Current.Resources["DefaultButton"] as Style;
                                statursErBtn.Margin = new Thickness() { Left = 5 };
                                statursErBtn.Background = Brushes.Gray;
                                statursErBtn.Foreground = Brushes.White;

                                statursErBtn.Click += new RoutedEventHandler(StatusEr_Click); //ฟัง event ปุ่มเรียก
                                itemstak.Children.Add(statursErBtn);  // แอด ปลุ่มใหม่
                            }
                        }

                        //ปุ่มเสร็จสิ้น หลังเรียกไปแล้ว
                        Button SuccessBtn = new Button();
                        // The done button is added for every row whatever its status;
                        // ButtonSuccess_Click reads the Vn back from this Name.
                        SuccessBtn.Name = "BtnSuccess_" + item.Vn;
                        SuccessBtn.Content = "เสร็จสิ้น"; // ใช้ VN เป็น name
                        SuccessBtn.Style = Application.Current.Resources["DefaultButton"] as Style;
                        SuccessBtn.Margin = new Thickness() { Left = 5 };
                        SuccessBtn.Background = Brushes.Green;
                        SuccessBtn.Foreground = Brushes.White;

                        SuccessBtn.Click += new RoutedEventHandler(ButtonSuccess_Click); //ฟัง event ปุ่มเสร็จ
                        itemstak.Children.Add(SuccessBtn);  // แอด ปลุ่มใหม่

                        itemstak.Margin = new Thickness() { Left = 5, Top = 5 };
                        this.StackList.Children.Add(itemstak); // Stak List
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than shown, because this method runs every three
                // seconds and a dialog would appear on every tick.
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Stores queue-number search mode (UseHn false) for this machine so the constructor
        /// restores it next time.
        /// </summary>
        private void UseQueueRbtn_Checked(object sender, RoutedEventArgs e)
        {
            string[] hostname = System.Environment.MachineName.Split('.');
            ApiClientService ApiClientService = new ApiClientService();
            ApiClientService.UpdateUseHn(hostname[0].ToString(), false);
        }

        /// <summary>
        /// Stores HN search mode (UseHn true) for this machine.
        /// </summary>
        private void UseHnRbtn_Checked(object sender, RoutedEventArgs e)
        {
            //update                
            string[] hostname = System.Environment.MachineName.Split('.');
            ApiClientService ApiClientService = new ApiClientService();
            ApiClientService.UpdateUseHn(hostname[0].ToString(), true);
        }

        //เรียกคิว
        private void CallQueueByVn(string vn, string roomCode)
        {
            this.MessageTxtb.Text = "";
            if (this.ServicePointCbo.SelectedIndex > 0 && !string.IsNullOrEmpty(vn))
            {
                ApiErQueueCall _apErQueueCall = new ApiErQueueCall();
                // เอารีซัล จาก api  เอาไปใช้ให้เหมาะสม
                var result = _apErQueueCall.UpdateCallQueue(vn, roomCode, ServicePointCbo.SelectedItem.ToString());

                if (result.IsSuccessful) //เมื่อเรียกคิวสำเร็จ
                {
                    this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                    this.LoadListQueue(roomCode); 
                }
                else
                {
                    // On failure the response body from the API is shown as is.
                    MessageBox.Show(result.Content.ToString()); //แสดง ค่า Content จาก api
                }
            }
            else
            {
                // If both checks fail the service point message wins, so an empty vn is reported
                // only when a service point is chosen.
                if (ServicePointCbo.SelectedIndex <= 0)
                {
                    MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                }
                else if (string.IsNullOrEmpty(vn))
                {
                    MessageBox.Show("ไม่พบ Vn");
                }
            }
        }
        #endregion

        #region Event

        //เรียกคิว ตให้
        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(this.SearchPtTxtb.Text))
            {
                bool isChecked = false;
                // IsChecked is a nullable bool, so only an explicit true selects HN mode; false or
                // null search by queue number.
                if (this.UseHnRbtn.IsChecked == true)
                {
                    isChecked = true;
                }

                ApiErQueue _apiErQueue = new ApiErQueue();
                SharedErQueue item = _apiErQueue.GetSharedErQueueByHnOrQueueAndRoomCode(this.SearchPtTxtb.Text, RoomCode, isChecked);
                // The lookup result is treated as "not found" when its Vn is empty.
                if (!string.IsNullOrEmpty(item.Vn)) //พบข้อมูล
                {
                    this.CallQueueByVn(item.Vn, RoomCode);
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                // When the search text is present, the failed check must be the empty RoomCode,
                // hence the prompt to choose a service point.
                if (string.IsNullOrEmpty(this.SearchPtTxtb.Text))
                {
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
        }

        //ปุ่มเรียกในลิส
        private void ButtonCallQueue_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (!string.IsNullOrEmpty(RoomCode))
            {
                string[] arr = button.Name.ToString().Split('_');
                if (arr.Length > 0)
                {
                    this.CallQueueByVn(arr[1].ToString(), RoomCode);
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }

        //เรียกคิวอีกครั้ง ตรง txtb
        private void CallQueueWaitByVn(string vn, string roomCode,string statusId)
        {
            this.MessageTxtb.Text = "";
            if (!string.IsNullOrEmpty(vn))
            {
                if (statusId == "2") //รอเรียกอีกครั้ง
                {
                    ApiErQueue _apiErQueue = new ApiErQueue();
                    var result = _apiErQueue.UpdateStatusId(vn, roomCode, "4");

                    if (result.IsSuccessful)
                    {
                        this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                        // On success the search box is cleared, unlike after a first call in
                        // CallQueueByVn.
                        this.SearchPtTxtb.Text = "";
                        this.LoadListQueue(roomCode);

                    }
                    else
                    {
                        MessageBox.Show(result.Content.ToString()); //แสดง ค่า Content จาก api
                    }
                }
                else
                {
                    MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
                }
            }
            else
            {
                // Always true here, since this branch is reached only when vn is null or empty.
                if (string.IsNullOrEmpty(vn))
                {
                    MessageBox.Show("ไม่พบ Vn");

                }
            }
        }

        //เรียกคิวอีกครั้ง ตรง txtb
        private void CallQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(this.SearchPtTxtb.Text))
            {
                bool isChecked = false;
                if (this.UseHnRbtn.IsChecked == true)
                {
                    isChecked = true;
                }

                ApiErQueue _apiErQueue = new ApiErQueue();
                SharedErQueue item = _apiErQueue.GetSharedErQueueByHnOrQueueAndRoomCode(this.SearchPtTxtb.Text, RoomCode, isChecked);
                if (!string.IsNullOrEmpty(item.Vn)) //พบข้อมูล
                {
                    this.CallQueueWaitByVn(item.Vn, RoomCode, item.StatusId);
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.SearchPtTxtb.Text))
                {
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
        }
        // เรียกอีกครั้ง ตรงลิส
        private void ButtonCallWait_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (!string.IsNullOrEmpty(RoomCode))
            {
                string[] arr = button.Name.ToString().Split('_');
                if (arr.Length > 0)
                {
                    ApiErQueue _apiErQueue = new ApiErQueue();
                    SharedErQueue item = _apiErQueue.GetErQueueByVnAndRoomCode(arr[1].ToString(), RoomCode);

                    this.CallQueueWaitByVn(arr[1].ToString(), RoomCode, item.StatusId);
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }

        //ยืนยัน เสร็จสิ้น
        private void UpdateSuccessByVn(string vn, string roomCode)
        {
            this.MessageTxtb.Text = "";
            if (!string.IsNullOrEmpty(vn))
            {
                if (MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    ApiErQueue _apiErQueue = new ApiErQueue();
                    // Unlike calling, finishing does not need a selected service point and does
                    // not check the current status.
                    var result = _apiErQueue.UpdateStatusId(vn, roomCode, "3");

                    if (result.IsSuccessful)
                    {
                        this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                        this.SearchPtTxtb.Text = "";
                        this.LoadListQueue(roomCode);

                    }
                    else
                    {
                        MessageBox.Show(result.Content.ToString()); //แสดง ค่า Content จาก api
                    }
                }
            }
            else
            {
                MessageBox.Show("ไม่พบ Vn");
            }
        }

        // ปุ่มเสร็จ สำหรับ ในช่อง
        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(this.SearchPtTxtb.Text))
            {
                bool isChecked = false;
                if (this.UseHnRbtn.IsChecked == true)
                {
                    isChecked = true;
                }

                ApiErQueue _apiErQueue = new ApiErQueue();
                SharedErQueue item = _apiErQueue.GetSharedErQueueByHnOrQueueAndRoomCode(this.SearchPtTxtb.Text, RoomCode, isChecked);
                if (!string.IsNullOrEmpty(item.Vn)) //พบข้อมูล
                {
                    this.UpdateSuccessByVn(item.Vn, RoomCode);
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.SearchPtTxtb.Text))
                {
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
        }

        //ปุ่มเสร็จ ในลิต
        protected void ButtonSuccess_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (!string.IsNullOrEmpty(RoomCode))
            {
                string[] arr = button.Name.ToString().Split('_');
                if (arr.Length > 0)
                {
                    this.UpdateSuccessByVn(arr[1].ToString(), RoomCode);
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }

        // เปิด หน้า qlist ปุ่มกลับ
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closing this window raises Closed, which stops the reload timer.
            SelectQueue selectQueue = new SelectQueue();
            selectQueue.Show();
            this.Close();
        }

        //ประวัติ
        private void OpenCallHisBtn_Click(object sender, RoutedEventArgs e)
        {

            // The history window needs both a room and a real service point, since it is given
            // their names for display and filtering.
            if (!string.IsNullOrEmpty(RoomCode) && ServicePointCbo.SelectedIndex > 0)
            {
                var ErCallHis = new ErCallHis();
                ErCallHis.ServicePointDetailTxtb.Text = "จุดบริการ " + RoomCbo.SelectedItem.ToString() + " ช่อง " + ServicePointCbo.SelectedItem.ToString();
                ErCallHis.RoomCode = RoomCode;
                ErCallHis.ServicePointName = ServicePointCbo.SelectedItem.ToString();
                // The value is passed from SystemQueueTxtb as it stands; nothing else in this
                // class reads or writes that text box.
                ErCallHis.SystemQueue = this.SystemQueueTxtb.Text;

                ErCallHis.Show();
                this.Close();
            }
            else
            {
                MessageBox.Show("กรุณาเลือกจุดบริการ");
            }
        }
                
        //เร่งด่วน
        private void StatusEr_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (!string.IsNullOrEmpty(RoomCode))
            {
                string[] nameParts = button.Name.Split('_');

                // The second part of a Name such as "statuser_V001" is the Vn, here "V001".
                StatusEr statusPt = new StatusEr(RoomCode, nameParts[1]);
                statusPt.Show();
            }
            else
            {
                MessageBox.Show("กรุณาเลือกจุดบริการ");
            }
        }

        /// <summary>
        /// Reloads the list when this element loads; with no room code yet the list is simply
        /// cleared.
        /// </summary>
        private void BoxLimit_Loaded(object sender, RoutedEventArgs e)
        {
            LoadListQueue(RoomCode);
        }

        private void OpenCallScanBarcodeErBtn_Click(object sender, RoutedEventArgs e)
        {
            // These checks use the combo boxes' Text rather than SelectedIndex, so an empty Text
            // stops the scan window from opening, while a placeholder item with text at index 0
            // would not.
            if (string.IsNullOrEmpty(this.RoomCbo.Text))
            {
                MessageBox.Show("กรุณาเลือก ห้อง");
            }
            else if (string.IsNullOrEmpty(this.ServicePointCbo.Text))
            {
                MessageBox.Show("กรุณาเลือก ช่องบริการ");

            }
            else
            {

                var ScanBarcodeEr = new ScanBarcodeEr();
                ScanBarcodeEr.ServicePoint.Text = " จุดบริการ : " + this.RoomCbo.Text + " ช่อง : " + this.ServicePointCbo.Text;
                // The scan window's room field is given the room code, not the room name shown in
                // RoomCbo.
                ScanBarcodeEr.RoomServiceCbo.Text = this.RoomCode ?? "";
                ScanBarcodeEr.ServicePointCbo.Text = this.ServicePointCbo.Text ?? "";
                ScanBarcodeEr.Show();
                this.Close();
            }
        }

        /// <summary>
        /// Pressing Enter in the search box does the same as CallQueueBtn_Click: it looks up the HN
        /// or queue number and calls that visit.
        /// </summary>
        private void SearchPtTxtb_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(this.SearchPtTxtb.Text))
                {
                    bool isChecked = false;
                    if (this.UseHnRbtn.IsChecked == true)
                    {
                        isChecked = true;
                    }

                    ApiErQueue _apiErQueue = new ApiErQueue();
                    SharedErQueue item = _apiErQueue.GetSharedErQueueByHnOrQueueAndRoomCode(this.SearchPtTxtb.Text, RoomCode, isChecked);
                    if (!string.IsNullOrEmpty(item.Vn)) //พบข้อมูล
                    {
                        this.CallQueueByVn(item.Vn, RoomCode);
                    }
                    else
                    {
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(this.SearchPtTxtb.Text))
                    {
                        MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                    }
                    else
                    {
                        MessageBox.Show("กรุณาเลือก จุดบริการ");
                    }

                }
            }
        }
        #endregion


    }
}
