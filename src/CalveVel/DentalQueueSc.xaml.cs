/*
 * Shows the dental queue for one room and lets staff call patients, put called patients back to
 * wait, and open a dialog that forwards or finishes a visit. The chosen room and service point are
 * saved per computer through ApiClientService and read back in the constructor, so a workstation
 * reopens on its last room. RoomCode drives everything: LoadListQueue rebuilds the list from the
 * server for that room, and every action checks it first. A two-second DispatcherTimer reloads the
 * list. Each row's buttons carry the visit number in their Name, and the click handlers parse it
 * back out.
 */
using SharedClass;
using SharedClass.His;
using SharedClass.MivoLio;
using SharedServiceClient.His;
using SharedServiceClient.Peldevio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for DentalQueueSc.xaml
    /// </summary>
    public partial class DentalQueueSc : Window
    {
        SharedConnectData conn = new SharedConnectData();
        CalveVel.Peldevio.ServicePoint servicePoint = new CalveVel.Peldevio.ServicePoint();
        ApiClientService apiClientService = new ApiClientService();
        SharedClientService sharedClientService = new SharedClientService();
        ApiOpdQueueCall apiOpdQueueCall = new ApiOpdQueueCall();
        ApiOpdQueue apiOpdQueue = new ApiOpdQueue();
        /// <summary>
        /// Holds only the most recent appointment lookup: LoadListQueue overwrites it for every row
        /// on every refresh.
        /// </summary>
        SharedOapp sharedOapp = new SharedOapp();
        ApiOapp apiOapp = new ApiOapp();
        /// <summary>
        /// Backing field for RoomCode. Null or empty means no room is chosen; LoadListQueue then
        /// shows nothing and the action handlers refuse to run.
        /// </summary>
        string _roomCode;
        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so the handler can rebuild controls
        /// directly without marshalling.
        /// </summary>
        DispatcherTimer DispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        private string RoomCode
        {
            get
            {
                return _roomCode;
            }
            set
            {
                _roomCode = value;
            }
        }
        /// <summary>
        /// Cached in a static field, so every window in the process uses the value computed on
        /// first access. Only the part before the first dot is kept, e.g. "desk01.ward.local"
        /// becomes "desk01". This is the key used for every per-computer setting call.
        /// </summary>
        protected static string ComputerName
        {
            get
            {
                if (string.IsNullOrEmpty(_computer))
                {
                    _computer = System.Environment.MachineName.Split('.')[0].ToString();
                }
                return _computer;
            }
        }

        private static string _computer;
        private static string _Showhn;
        /// <summary>
        /// The setting is cached only when it returns a non-empty value. An empty result is fetched
        /// again on every access, which in LoadListQueue means once per row. LoadListQueue treats
        /// only "1" as on.
        /// </summary>
        protected static string Showhn
        {
            get
            {
                if (string.IsNullOrEmpty(_Showhn))
                {
                    SharedSystemSetting setting = new SharedSystemSetting();
                    _Showhn = setting.GetStatus("queuelist_show_hn");
                }
                return _Showhn;
            }
        }

        public DentalQueueSc()
        {
            InitializeComponent();
            try
            {
                CalveVel.Peldevio.Room room = new CalveVel.Peldevio.Room();
                // Fills the room combo before the saved client record is read, because the checks
                // below depend on its SelectedIndex.
                room.LoadRoomDentalCbo(TemplateServiceCbo);

                ApiClientService clientService = new ApiClientService();
                sharedClientService = clientService.GetClientServiceByComputerName(ComputerName);
                if (TemplateServiceCbo.SelectedIndex >= 0 && !string.IsNullOrEmpty(sharedClientService.RoomCode))
                {
                    // RoomCode has not been assigned yet at this point, so this call only clears
                    // StackList. The rows appear on the first timer tick or when BoxLimit loads.
                    LoadListQueue();
                    TemplateServiceCbo.Text = sharedClientService.RoomName;
                    RoomCode = sharedClientService.RoomCode;
                    // Index 0 counts as "no room" here and in the selection handlers, so service
                    // points are loaded only for a real room entry.
                    if (TemplateServiceCbo.SelectedIndex > 0)
                    {
                        servicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, sharedClientService.RoomCode);
                        if (!string.IsNullOrEmpty(sharedClientService.ServiceName))
                        {
                            // This restores the last saved service point by matching the same
                            // string that ServicePointCbo_SelectionChanged saved.
                            ServicePointCbo.SelectedItem = sharedClientService.ServiceName;
                        }
                    }
                }

                // A false UseHn selects search by queue number; otherwise search by HN. The
                // CallQueue, CallQueueWait and SendQueue handlers read this choice through
                // UseHnRbtn.
                if (sharedClientService.UseHn == false)
                {
                    UseQueueRbtn.IsChecked = true;
                    UseHnRbtn.IsChecked = false;
                }
                else
                {
                    UseQueueRbtn.IsChecked = false;
                    UseHnRbtn.IsChecked = true;
                }

                this.DispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
                // A two-second interval means any message in MessageTxtb lasts at most about two
                // seconds, because each tick clears it.
                this.DispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                this.DispatcherTimer.Start();

                SearchPtTxtb.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The Tag of the selected item holds the room code. That code is saved for this computer
        /// first, so a restart reopens the same room, and only then are the service points and the
        /// list reloaded. Choosing index 0 empties RoomCode, so the LoadListQueue call in the else
        /// branch leaves the list empty.
        /// </summary>
        private void TemplateServiceCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (TemplateServiceCbo.SelectedIndex > 0)
                {
                    string roomCode = ((ComboBoxItem)TemplateServiceCbo.SelectedItem).Tag.ToString();
                    ApiClientService apiClientService = new ApiClientService();
                    apiClientService.UpdateRoomCode(ComputerName, roomCode);
                    servicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, roomCode);
                    RoomCode = roomCode;

                    LoadListQueue();
                }
                else
                {
                    this.StackList.Children.Clear();
                    ServicePointCbo.Items.Clear();
                    RoomCode = "";
                    LoadListQueue();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ServicePointCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 is not saved, so the stored service name stays at the last real choice.
                if (ServicePointCbo.SelectedIndex > 0)
                {
                    apiClientService.UpdateServiceName(ComputerName, ServicePointCbo.SelectedItem.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The tick runs even with no room chosen. LoadListQueue then just clears the list, because
        /// RoomCode is empty.
        /// </summary>
        protected void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            MessageTxtb.Text = "";
            if (TemplateServiceCbo.SelectedIndex >= 0)
            {
                LoadListQueue();
            }
        }
        /// <summary>
        /// The rows are rebuilt from scratch on each call, with one horizontal StackPanel per queue
        /// entry: a label, an optional appointment note, a call button, a wait button for status
        /// "2" only, and a forward button. Any error stops the timer while the message box is open.
        /// </summary>
        public void LoadListQueue()
        {
            try
            {
                this.StackList.Children.Clear();

                if (!string.IsNullOrEmpty(RoomCode))
                {
                    ApiOpdQueue apiOpdQueue = new ApiOpdQueue();
                    foreach (SharedOpdQueue row in apiOpdQueue.GetQueueDental(RoomCode))
                    {
                        StackPanel StackPanel = new StackPanel();
                        StackPanel.Orientation = Orientation.Horizontal;

                        TextBlock queueNameTxtb = new TextBlock();
                        queueNameTxtb.FontSize = 14;
                        // Example: with Showhn "1", Hn "12345", QueueType "A01" and Fullname
                        // "Name", the label reads "12345::A01 Name". With any other setting it
                        // reads "A01 Name".
                        string queueShowHn = Showhn == "1" ? row.Hn + "::" : "";
                        queueNameTxtb.Text = queueShowHn + row.QueueType + " " + row.Fullname;
                        switch (row.ColorCode)
                        {
                            case "red":
                                queueNameTxtb.Foreground = Brushes.Red;
                                break;
                            case "pink":
                                queueNameTxtb.Foreground = Brushes.Pink;
                                break;
                            // "yellow" is drawn in orange like "orange", and any unlisted or null
                            // code falls back to black.
                            case "yellow":
                                queueNameTxtb.Foreground = Brushes.Orange;
                                break;
                            case "green":
                                queueNameTxtb.Foreground = Brushes.Green;
                                break;
                            case "orange":
                                queueNameTxtb.Foreground = Brushes.Orange;
                                break;
                            case "blue":
                                queueNameTxtb.Foreground = Brushes.Blue;
                                break;
                            default:
                                queueNameTxtb.Foreground = Brushes.Black;
                                break;
                        }

                        StackPanel.Children.Add(queueNameTxtb);

                        // Each row costs one extra server call, and this repeats every refresh. A
                        // non-empty OappId marks the visit as an appointment and adds the small
                        // red note.
                        sharedOapp = apiOapp.GetOappByVn(row.Vn);
                        if (!string.IsNullOrEmpty(sharedOapp.OappId))
                        {
                            TextBlock _oapp = new TextBlock();
                            _oapp.FontSize = 10;
                            _oapp.Foreground = Brushes.Red;
                            _oapp.Text = "(ผู้ป่วยนัดมา)";
                            Thickness _margin = _oapp.Margin;
                            _margin.Left = 5;
                            _oapp.Margin = _margin;
                            StackPanel.Children.Add(_oapp);
                        }

                        Button call = new Button();
                        // Thickness is a value type, so this is a copy. Later edits to margin
                        // affect a control only when it is assigned back. The call button gets
                        // Left 10, the next buttons Left 5, and the row panel Left 5 and Top 5.
                        Thickness margin = call.Margin;
                        // The handlers take the visit number from the text after the first
                        // underscore of Name, so each prefix must contain exactly one underscore.
                        call.Name = "Btn_" + row.Vn;
                        margin.Left = 10;
                        call.Margin = margin;
                        call.Style = (Style)Application.Current.Resources["DefaultButton"];

                        // Status "2" gets a red button and status "4" a yellow one. Every other
                        // status, including null, gets the default sky-blue call button. All three
                        // buttons call the same handler.
                        switch (row.StatusId)
                        {
                            case "2":
                                call.Content = "เรียกเเล้ว";
                                call.Background = Brushes.Red;
                                call.Foreground = Brushes.White;
                                break;
                            case "4":
                                call.Content = "รอเรียกอีกครั้ง";
                                call.Background = Brushes.Yellow;
                                call.Foreground = Brushes.Black;
                                break;
                            default:
                                call.Content = "เรียก";
                                call.Background = Brushes.SkyBlue;
                                call.Foreground = Brushes.Black;
                                break;
                        }

                        call.Click += new RoutedEventHandler(ButtonCallQueue_Click);
                        StackPanel.Children.Add(call);

                        // Only status "2" rows get this second button. CallQueueWaitByVn applies
                        // the same rule on the server-side row before changing it.
                        if (row.StatusId == "2")
                        {
                            Button callWait = new Button();
                            callWait.Name = "ButtonCallWait_" + row.Vn;
                            callWait.Content = "รอเรียกอีกครั้ง";
                            margin.Left = 5;
                            callWait.Margin = margin;
                            callWait.Style = (Style)Application.Current.Resources["DefaultButton"];
                            callWait.Background = Brushes.Orange;
                            callWait.Foreground = Brushes.White;
                            callWait.Click += new RoutedEventHandler(ButtonCallWait_Click);
                            StackPanel.Children.Add(callWait);
                        }

                        Button BtnSuccess = new Button();
                        BtnSuccess.Name = "BtnSuccess_" + row.Vn;
                        BtnSuccess.Content = "ส่งต่อ";
                        margin.Left = 5;
                        BtnSuccess.Margin = margin;
                        BtnSuccess.Style = (Style)Application.Current.Resources["DefaultButton"];
                        BtnSuccess.Background = Brushes.Green;
                        BtnSuccess.Foreground = Brushes.White;
                        BtnSuccess.Click += new RoutedEventHandler(ButtonSuccess_Click);
                        StackPanel.Children.Add(BtnSuccess);

                        margin.Top = 5;
                        StackPanel.Margin = margin;
                        this.StackList.Children.Add(StackPanel);
                    }
                }
            }
            catch (Exception ex)
            {
                // MessageBox.Show runs a nested message loop, so without stopping the timer, ticks
                // would keep calling this method and stack up error dialogs. The timer is
                // restarted only if it was running before and the window is still visible, so a
                // closed window does not start refreshing again.
                bool timerRunning = DispatcherTimer.IsEnabled;
                DispatcherTimer.Stop();
                MessageBox.Show(ex.Message);
                if (timerRunning && IsVisible)
                {
                    DispatcherTimer.Start();
                }
            }
        }

        /// <summary>
        /// The radio choice is written straight to the per-computer record that the constructor
        /// reads on the next start.
        /// </summary>
        private void UseQueueRbtn_Checked(object sender, RoutedEventArgs e)
        {
            apiClientService.UpdateUseHn(ComputerName, false);
        }

        private void UseHnRbtn_Checked(object sender, RoutedEventArgs e)
        {
            apiClientService.UpdateUseHn(ComputerName, true);
        }

        /// <summary>
        /// Calling needs both a real service point (index above 0) and a visit number. The service
        /// point name is sent with the call. On success the list is reloaded at once instead of
        /// waiting for the next tick.
        /// </summary>
        private void CallQueueByVn(string vn)
        {
            MessageTxtb.Text = "";
            try
            {
                if (ServicePointCbo.SelectedIndex > 0 && !string.IsNullOrEmpty(vn))
                {
                    var response = apiOpdQueueCall.UpdateCallQueue(vn, RoomCode, "0", ServicePointCbo.SelectedItem.ToString());
                    if (response.IsSuccessful)
                    {
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        LoadListQueue();
                    }
                    else
                    {
                        MessageBox.Show(response.StatusDescription);
                    }
                }
                else if (ServicePointCbo.SelectedIndex <= 0)
                {
                    MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                }
                else if (string.IsNullOrEmpty(vn))
                {
                    MessageBox.Show("ไม่พบ Vn");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The search text is resolved to a visit as an HN or a queue number depending on
        /// UseHnRbtn, limited to the current room. An empty Vn on the result means nothing was
        /// found. The last else is reached only when text is present but RoomCode is empty.
        /// </summary>
        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    bool useHn = false;
                    if (UseHnRbtn.IsChecked == true)
                    {
                        useHn = true;
                    }

                    ApiOpdQueue apiOpdQueue = new ApiOpdQueue();
                    SharedOpdQueue queue = apiOpdQueue.GetOpdQueueByHnOrQnumber(SearchPtTxtb.Text, RoomCode, useHn);
                    if (!string.IsNullOrEmpty(queue.Vn))
                    {
                        CallQueueByVn(queue.Vn);
                    }
                    else
                    {
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                else if (string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ButtonCallQueue_Click(object sender, EventArgs e)
        {
            // The sender is one of the per-row buttons that LoadListQueue named "Btn_" plus the
            // visit number.
            var button = sender as Button;
            try
            {
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    // Split on '_' always returns at least one element, so this check always
                    // passes. nameParts[1] relies on the "Btn_" prefix set in LoadListQueue.
                    string[] nameParts = button.Name.ToString().Split('_');
                    if (nameParts.Length > 0)
                    {
                        CallQueueByVn(nameParts[1].ToString());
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
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The row is fetched fresh by visit and room rather than taken from the list, which can be
        /// up to two seconds stale. Only a row with status "2" is moved to "4"; any other status is
        /// refused with a message. On success the search box is cleared and the list reloaded.
        /// </summary>
        private void CallQueueWaitByVn(string vn)
        {
            MessageTxtb.Text = "";
            try
            {
                if (string.IsNullOrEmpty(vn))
                {
                    MessageBox.Show("ไม่พบ Vn");
                }
                else if (string.IsNullOrEmpty(RoomCode))
                {
                    MessageBox.Show("ไม่พบ TemplateId");
                }
                else
                {
                    ApiOpdQueue apiOpdQueue = new ApiOpdQueue();
                    SharedOpdQueue row = apiOpdQueue.GetOpdQueueByVnAndRoomCode(vn, RoomCode);
                    if (row.StatusId == "2") //เรียกคิวเเล้ว
                    {
                        //update ให้เป็น รอเรียกอีกครั้ง
                        var response = apiOpdQueue.UpdateStatusId(row.Vn, row.RoomCode, "4");
                        if (response.IsSuccessful)
                        {
                            MessageTxtb.Text = "บันทึกเรียบร้อย";
                            SearchPtTxtb.Text = "";
                            LoadListQueue();
                        }
                        else
                        {
                            MessageBox.Show(response.Content.ToString());
                        }
                    }
                    else
                    {
                        MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Uses the same HN-or-queue-number lookup as CallQueueBtn_Click, and then hands the visit
        /// to CallQueueWaitByVn.
        /// </summary>
        private void CallQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    bool useHn = false;
                    if (UseHnRbtn.IsChecked == true)
                    {
                        useHn = true;
                    }

                    ApiOpdQueue apiOpdQueue = new ApiOpdQueue();
                    SharedOpdQueue queue = apiOpdQueue.GetOpdQueueByHnOrQnumber(SearchPtTxtb.Text, RoomCode, useHn);
                    if (!string.IsNullOrEmpty(queue.Vn))
                    {
                        CallQueueWaitByVn(queue.Vn);
                    }
                    else
                    {
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                else if (string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ButtonCallWait_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            try
            {
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    // The button name is "ButtonCallWait_" plus the visit number, so element 1 is
                    // the visit number.
                    string[] nameParts = button.Name.Split('_');
                    if (nameParts.Length > 0)
                    {
                        CallQueueWaitByVn(nameParts[1].ToString());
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
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens DentalSendQueue without blocking, after filling in the visit details, Vn and
        /// RoomCode that its buttons need. This window's timer keeps refreshing while the dialog is
        /// open. Changes made in the dialog show up here on the next tick.
        /// </summary>
        private void OpenSendQueue(string vn)
        {
            MessageTxtb.Text = "";
            try
            {
                if (string.IsNullOrEmpty(RoomCode))
                {
                    MessageBox.Show("ไม่พบ ห้อง");
                }
                else if (string.IsNullOrEmpty(vn))
                {
                    MessageBox.Show("ไม่พบ Vn");
                }
                else
                {
                    SharedOpdQueue queue = apiOpdQueue.GetOpdQueueByVnAndRoomCode(vn, RoomCode);
                    DentalSendQueue dentalSendQueue = new DentalSendQueue();
                    dentalSendQueue.DetailVisitTxtb.Text = "Hn:" + queue.Hn + " ชื่อ:" + queue.Fullname;
                    dentalSendQueue.Vn = queue.Vn;
                    dentalSendQueue.RoomCode = RoomCode;
                    CalveVel.Peldevio.RoomDental room = new CalveVel.Peldevio.RoomDental();
                    // The destination list is loaded based on the current room, so the choices
                    // depend on where the patient is now.
                    room.LoadRoomDentalCboByRoomCode(dentalSendQueue.RoomDentalCbo, RoomCode);
                    dentalSendQueue.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SendQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(RoomCode) && !string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    bool useHn = false;
                    if (UseHnRbtn.IsChecked == true)
                    {
                        useHn = true;
                    }

                    // This handler uses the shared apiOpdQueue field for the lookup, unlike the
                    // call and wait handlers, which create their own instance.
                    SharedOpdQueue queue = apiOpdQueue.GetOpdQueueByHnOrQnumber(SearchPtTxtb.Text, RoomCode, useHn);
                    if (!string.IsNullOrEmpty(queue.Vn))
                    {
                        OpenSendQueue(queue.Vn);
                    }
                    else
                    {
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                else if (string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected void ButtonSuccess_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            try
            {
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    // The button name is "BtnSuccess_" plus the visit number, so element 1 is the
                    // visit number.
                    string[] nameParts = button.Name.Split('_');
                    if (nameParts.Length > 0)
                    {
                        OpenSendQueue(nameParts[1].ToString());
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
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Closing this window stops the refresh timer first.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            DispatcherTimer.Stop();
            SelectQueue selectQueue = new SelectQueue();
            selectQueue.Show();
            this.Close();
        }

        private void OpenCallHisBtn_Click(object sender, RoutedEventArgs e)
        {
            // The history screen needs both a room and a real service point, because it is given
            // the room code and the service point name as plain values.
            if (!string.IsNullOrEmpty(RoomCode) && ServicePointCbo.SelectedIndex > 0)
            {
                ComboBoxItem TemplateService = (ComboBoxItem)TemplateServiceCbo.SelectedItem;
                DentalCallHis callHisSc = new DentalCallHis();
                callHisSc.ServicePointDetailTxtb.Text = "จุดบริการ " + TemplateService.Content + " ช่อง " + ServicePointCbo.SelectedItem.ToString();
                callHisSc.RoomCode = RoomCode;
                callHisSc.ServicePointName = ServicePointCbo.SelectedItem.ToString();
                // The history screen receives the current text of SystemQueueTxtb as it stands at
                // click time.
                callHisSc.systemQueue = SystemQueueTxtb.Text;
                callHisSc.Show();
                // The timer is stopped before Close so no tick can run LoadListQueue on a window
                // that is closing.
                DispatcherTimer.Stop();
                this.Close();
            }
            else
            {
                MessageBox.Show("กรุณาเลือกจุดบริการ");
            }
        }

        /// <summary>
        /// Fills the list as soon as the element loads, rather than waiting up to two seconds for
        /// the first tick.
        /// </summary>
        private void BoxLimit_Loaded(object sender, RoutedEventArgs e)
        {
            LoadListQueue();
        }
    }
}
