/*
 * Drives an X-ray queue desk window. The user picks a room, a service point and a service type,
 * and the window lists the waiting patients for that room and type. Each row has buttons to call
 * the patient, put them on hold for a recall, or finish them. The chosen room and service point
 * are stored against this computer's name through the client-service API, and the constructor
 * reads them back to restore the last selection. A three-second timer rebuilds the list. RoomCode
 * is the state most handlers check, and row buttons carry Vn and Id in their Name, which the click
 * handlers split back out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MySqlConnector;

using System.Runtime.InteropServices;
using MySql.Data.MySqlClient;
using System.Windows.Threading;
using System.Management.Instrumentation;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using CalveVel.Peldevio;
namespace CalveVel
{
    /// <summary>
    /// Interaction logic for XrayGenQueue.xaml
    /// </summary>
    public partial class XrayGenQueue : Window
    {
        private string TypeName;
        private SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Code of the selected room. It is set from the client service at startup, from the room
        /// API on each room change and on every timer tick. An empty value means no room, and the
        /// call, hold and finish paths refuse to act while it is empty.
        /// </summary>
        public string RoomCode;
        private static string _Showhn;
        /// <summary>
        /// Key for this workstation's client-service record: the machine name up to its first dot,
        /// so "desk01.ward" gives "desk01".
        /// </summary>
        private String COMPUTER_NAME = "";
        /// <summary>
        /// Reads the queuelist_show_hn setting once and caches it in a static field, so every
        /// instance of this window shares the value for the life of the process. A null or empty
        /// result is not cached, so the setting is queried again on the next access.
        /// </summary>
        protected static string Showhn
        {
            get
            {
                if (String.IsNullOrEmpty(_Showhn))
                {
                    SharedClass.MivoLio.SharedSystemSetting SharedSystemSetting = new SharedClass.MivoLio.SharedSystemSetting();
                    _Showhn = SharedSystemSetting.GetStatus("queuelist_show_hn");
                }
                return _Showhn;
            }
        }

        public XrayGenQueue()
        {
            InitializeComponent();
            Peldevio.Room PeldevioRoom = new Peldevio.Room();
            PeldevioRoom.LoadRoomXrayCbo(RoomCbo);

            // Split always returns at least one element, so splits[0] exists even when the name
            // has no dot.
            string[] splits = Environment.MachineName.Split('.');
            COMPUTER_NAME = splits[0].ToString();
            SharedClass.MivoLio.SharedClientService ClientService = new SharedClass.MivoLio.SharedClientService();
            SharedServiceClient.Peldevio.ApiClientService ApiClientService = new SharedServiceClient.Peldevio.ApiClientService();
            // Fetches the stored room, service point and Hn preference for this computer; these
            // restore the choices saved by the selection handlers below.
            ClientService = ApiClientService.GetClientServiceByComputerName(COMPUTER_NAME);
            // Index 0 of the combos is treated as no selection throughout this window, hence the >
            // 0 checks. Here the room is restored only if the room list loaded and a room code is
            // stored.
            if (RoomCbo.SelectedIndex >= 0 && !String.IsNullOrEmpty(ClientService.RoomCode))
            {
                RoomCode = ClientService.RoomCode;
                // Selecting the stored room name can raise RoomCbo_SelectionChanged, which
                // re-resolves the code, writes it back for this computer and reloads the combos
                // and list. The block below then loads them again for the restored room.
                RoomCbo.SelectedItem = ClientService.RoomName;
                if (RoomCbo.SelectedIndex > 0)
                {
                    Peldevio.ServicePoint PeldevioServicePoint = new Peldevio.ServicePoint();
                    PeldevioServicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, RoomCode); ;
                    Peldevio.Room PeldevioRoom2 = new Peldevio.Room();
                    PeldevioRoom2.LoadRoomTypeXrayCbo(ServiceTypeCbo, RoomCode);
                    // The stored service point can only be applied after the combo is filled for
                    // this room, since SelectedItem has to match an item loaded by the line above.
                    if (!String.IsNullOrEmpty(ClientService.ServiceName)) {
                        ServicePointCbo.SelectedItem = ClientService.ServiceName;
                    }
                    LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());

                }
            }

            // UseHn decides how the search box text is looked up by the call, hold and finish
            // buttons: as an Hn when true, as a queue number when false.
            if (!ClientService.UseHn)
            {
                this.UseQueueRbtn.IsChecked = true;
                this.UseHnRbtn.IsChecked = false;
            }
            else
            {
                this.UseQueueRbtn.IsChecked = false;
                this.UseHnRbtn.IsChecked = true;
            }
            // Every three seconds the tick rebuilds the list. Stopping the timer on Closed keeps a
            // closed window from calling the API and rebuilding its list.
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
            dispatcherTimer.Start();
            this.Closed += (s, args) => dispatcherTimer.Stop();

            this.SearchPtTxtb.Focus();
        }
        /// <summary>
        /// Clears the status message first, so a saved note stays visible for at most one interval.
        /// It then re-resolves the room code from the room name through the API and rebuilds the
        /// list. Nothing happens while index 0 is selected.
        /// </summary>
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.MessageTxtb.Text = "";
            if (RoomCbo.SelectedIndex > 0)
            {
                SharedServiceClient.Peldevio.ApiRoom ApiRoom = new SharedServiceClient.Peldevio.ApiRoom();
                SharedClass.MivoLio.SharedRoom sharedRoom = ApiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString());
                RoomCode = sharedRoom.RoomCode;
                // Uses the type box text rather than SelectedItem, so a tick with no type selected
                // still loads.
                LoadListQueue(sharedRoom.RoomCode, ServiceTypeCbo.Text);
            }
        }
        /// <summary>
        /// Changing the room writes the new room code to this computer's client-service record
        /// before reloading service points and types, so the next start of the window restores it.
        /// Choosing index 0 instead clears the list, RoomCode and the service point items. Any API
        /// error is shown in a message box rather than thrown.
        /// </summary>
        private void RoomCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (RoomCbo.SelectedIndex > 0)
                {
                    SharedServiceClient.Peldevio.ApiRoom ApiRoom = new SharedServiceClient.Peldevio.ApiRoom();
                    SharedClass.MivoLio.SharedRoom sharedRoom = ApiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString());
                    RoomCode = sharedRoom.RoomCode;

                    SharedServiceClient.Peldevio.ApiClientService ApiClientService = new SharedServiceClient.Peldevio.ApiClientService();
                    ApiClientService.UpdateRoomCode(COMPUTER_NAME, sharedRoom.RoomCode);

                    Peldevio.ServicePoint PeldevioServicePoint = new Peldevio.ServicePoint();
                    PeldevioServicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, sharedRoom.RoomCode);
                    Peldevio.Room PeldevioRoom = new Peldevio.Room();
                    PeldevioRoom.LoadRoomTypeXrayCbo(ServiceTypeCbo, RoomCode);
                    LoadListQueue(sharedRoom.RoomCode, ServiceTypeCbo.Text);
                }
                else
                {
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
        /// Stores the chosen service point name for this computer and reloads the list. Index 0
        /// stores nothing and leaves the list as it is.
        /// </summary>
        private void ServicePointCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SharedServiceClient.Peldevio.ApiClientService ApiClientService = new SharedServiceClient.Peldevio.ApiClientService();
            
            try
            {
                if (ServicePointCbo.SelectedIndex > 0 )
                {
                    ApiClientService.UpdateServiceName(COMPUTER_NAME, ServicePointCbo.SelectedItem.ToString());
                
                    LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// A type change reloads the list only when a service point is chosen, the same condition
        /// the call path requires.
        /// </summary>
        private void ServiceTypeCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServicePointCbo.SelectedIndex > 0)
            {
                LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
            }
        }
        /// <summary>
        /// Rebuilds the list from scratch. The panel is cleared first, so an empty room code or a
        /// failed request leaves it empty rather than stale. The search box text is passed as a
        /// filter, so typed text narrows every reload, including the timer's.
        /// </summary>
        public void LoadListQueue(string roomCode, string typeName)
        {
            try
            {
                StackList.Children.Clear();
                if (!String.IsNullOrEmpty(roomCode) )
                {
                    SharedServiceClient.Peldevio.ApiXrayQueue ApiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
                    var sharedGenQueueList = ApiXrayQueue.GetSharedXrayQueueWaitByRoomAndType(roomCode, typeName, SearchPtTxtb.Text);
                    foreach (SharedClass.MivoLio.SharedXrayQueue sharedGenQueue in sharedGenQueueList)
                    {
                        StackPanel ItemStackPanel = new StackPanel();
                        ItemStackPanel.Orientation = Orientation.Horizontal;
                     
                        TextBlock ItemTextBlock = new TextBlock();
                        ItemTextBlock.FontSize = 14;
                        // With the setting at "1", Hn "123", QueueType "A" and Fullname "Somchai"
                        // give "123::A Somchai"; with any other value the text is just "A
                        // Somchai".
                        string prefixHn = Showhn == "1" ? sharedGenQueue.Hn+"::" : "";
                        ItemTextBlock.Text = prefixHn + sharedGenQueue.QueueType + " " + sharedGenQueue.Fullname;
                        ItemStackPanel.Children.Add(ItemTextBlock);

                        Button ItemButton = new Button();
                        ItemButton.Margin = new Thickness(10, 0, 0, 0);
                        // Vn and Id are packed into the button Name as Btn_<Vn>_<Id>, and
                        // ButtonCallQueue_Click splits on underscore to get them back. For
                        // example, Vn 6601 and Id 7 give Btn_6601_7, so data[1] is "6601" and
                        // data[2] is "7".
                        ItemButton.Name = "Btn_" + sharedGenQueue.Vn + "_" + sharedGenQueue.Id;
                        ItemButton.Style = (Style)Application.Current.Resources["DefaultButton"];
                        // Status "2" shows a red call button and "4" a yellow one; any other
                        // status shows sky blue with the plain call caption.
                        switch (sharedGenQueue.StatusId)
                        {
                            case "2": //กำลัง call
                                ItemButton.Content = "เรียกเเล้ว";
                                ItemButton.Background = System.Windows.Media.Brushes.Red;
                                ItemButton.Foreground = System.Windows.Media.Brushes.White;
                                break;
                            case "4": //รอ recall
                                ItemButton.Content = "รอเรียกอีกครั้ง";
                                ItemButton.Background = System.Windows.Media.Brushes.Yellow;
                                ItemButton.Foreground = System.Windows.Media.Brushes.Black;
                                break;
                            default:
                                ItemButton.Content = "เรียก";
                                ItemButton.Background = System.Windows.Media.Brushes.SkyBlue;
                                ItemButton.Foreground = System.Windows.Media.Brushes.Black;
                                break;
                        }
                        ItemButton.Click += new RoutedEventHandler(ButtonCallQueue_Click);
                        ItemStackPanel.Children.Add(ItemButton);

                        // The hold button appears only for status "2", the same status
                        // CallQueueWaitByVn requires before it sets "4".
                        if(sharedGenQueue.StatusId == "2")
                        {
                            Button BtnWait = new Button();
                            BtnWait.Name = "ButtonCallWait_" + sharedGenQueue.Vn + "_" + sharedGenQueue.Id;
                            BtnWait.Content = "รอเรียกอีกครั้ง";
                            BtnWait.Margin = new Thickness(5, 0, 0, 0);
                            BtnWait.Style = (Style)Application.Current.Resources["DefaultButton"];
                            BtnWait.Background = System.Windows.Media.Brushes.Orange;
                            BtnWait.Foreground = System.Windows.Media.Brushes.White;
                            BtnWait.Click += new RoutedEventHandler(ButtonCallWait_Click);
                            ItemStackPanel.Children.Add(BtnWait);
                        }

                        // Every row gets a finish button, whatever its status.
                        Button BtnSuccess= new Button();
                        BtnSuccess.Name = "BtnSuccess_" + sharedGenQueue.Vn + "_" + sharedGenQueue.Id;
                        BtnSuccess.Content = "เสร็จสิ้น";
                        BtnSuccess.Margin = new Thickness(5, 0, 0, 0);
                        BtnSuccess.Style = (Style)Application.Current.Resources["DefaultButton"];
                        BtnSuccess.Background = System.Windows.Media.Brushes.Green;
                        BtnSuccess.Foreground = System.Windows.Media.Brushes.White;
                        BtnSuccess.Click += new RoutedEventHandler(ButtonSuccess_Click);
                        ItemStackPanel.Children.Add(BtnSuccess);

                        ItemStackPanel.Margin = new Thickness(5, 5, 0, 0);
                        StackList.Children.Add(ItemStackPanel);

                    }
                }
            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
            }
        }
        /// <summary>
        /// Refetches the queue record by Vn and Id, then sends the call with the room code in both
        /// room arguments and the selected service point name. Callers from the search box pass an
        /// empty Id and rely on the lookup by Vn. On success the list reloads; on failure the
        /// response status description is shown. The branches are tested in order, so a missing
        /// service point is reported before a missing Vn.
        /// </summary>
        private void CallQueueByVn(string vn, string id)
        {
            this.MessageTxtb.Text = "";
            if (ServicePointCbo.SelectedIndex > 0 && !String.IsNullOrEmpty(vn))
            {
                SharedServiceClient.Peldevio.ApiXrayQueue ApiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
                SharedClass.MivoLio.SharedXrayQueue sharedXrayQueue = ApiXrayQueue.GetSharedXrayQueueByVn(vn,id);

                SharedServiceClient.Peldevio.ApiXrayQueueCall ApiXrayQueueCall = new SharedServiceClient.Peldevio.ApiXrayQueueCall();
                var resp = ApiXrayQueueCall.UpdateCallGenQueue(sharedXrayQueue.Vn, RoomCode, RoomCode, ServicePointCbo.SelectedItem.ToString(),sharedXrayQueue.Id);
                if (resp.IsSuccessful)
                {
                    this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                    LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                }
                else
                {
                    MessageBox.Show(resp.StatusDescription.ToString());
                }
            }
            else if (ServicePointCbo.SelectedIndex <= 0)
            {
                MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
            }
            else if (String.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
            }
        }
        /// <summary>
        /// Looks the patient up from the search text, as an Hn or a queue number according to the
        /// radio buttons, and calls the Vn it finds. The search box is cleared whether or not a
        /// record was found. A missing room is reported with the service point message.
        /// </summary>
        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(RoomCode) && !String.IsNullOrEmpty(SearchPtTxtb.Text) )
            {
                Boolean useHn = false;
                SharedClass.MivoLio.SharedXrayQueue SharedXrayQueue;
                if(this.UseHnRbtn.IsChecked == true)
                {
                    useHn = true;
                }
                SharedServiceClient.Peldevio.ApiXrayQueue ApiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
                SharedXrayQueue = ApiXrayQueue.GetXrayQueueByHnOrQueue(SearchPtTxtb.Text, useHn);
                if (!String.IsNullOrEmpty(SharedXrayQueue.Vn))
                {
                    CallQueueByVn(SharedXrayQueue.Vn,"");
                    SearchPtTxtb.Text = "";
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                    SearchPtTxtb.Text = "";
                }
            }
            else if (String.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }   
        /// <summary>
        /// Takes Vn and Id from the clicked row button's Name and calls that entry. RoomCode is
        /// rechecked because a room change back to index 0 empties it.
        /// </summary>
        private void ButtonCallQueue_Click(object sender, EventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            if (!String.IsNullOrEmpty(RoomCode) )
            {
                string[] data = button.Name.ToString().Split('_');
                if (data.Length > 0)
                {
                    CallQueueByVn(data[1].ToString(),data[2].ToString());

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
        /// <summary>
        /// Moves a called entry, status "2", to status "4"; any other status is refused with a
        /// message, so only rows shown as called can be put on hold. Vn is checked before RoomCode,
        /// so a missing Vn is reported first.
        /// </summary>
        private void CallQueueWaitByVn(string vn, string id)
        {
            this.MessageTxtb.Text = "";
            if (String.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }
            if (String.IsNullOrEmpty(RoomCode))
            {
                MessageBox.Show("ไม่พบ RoomCode");
                return;
            }
            SharedServiceClient.Peldevio.ApiXrayQueue ApiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
            SharedClass.MivoLio.SharedXrayQueue sharedXrayQueue = ApiXrayQueue.GetSharedXrayQueueByVn(vn,id);

            if (sharedXrayQueue.StatusId == "2")
            {
                try
                {
                    var resp = ApiXrayQueue.UpdateGenQueueStatusId(sharedXrayQueue.Vn, RoomCode, "4",sharedXrayQueue.Id);
                    // On failure the response body is shown, while the call path shows the status
                    // description instead.
                    if (resp.IsSuccessful)
                    {
                        this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                        SearchPtTxtb.Text = "";
                        LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                    }
                    else
                    {
                        MessageBox.Show(resp.Content.ToString());
                    }
                }
                catch (Exception ex)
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
        /// Same lookup as CallQueueBtn_Click, but it puts the found entry on hold. The search box
        /// is cleared only by CallQueueWaitByVn on success, so a failed lookup keeps the typed
        /// text.
        /// </summary>
        private void CallQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(RoomCode) && !String.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                Boolean useHn = false;
                SharedClass.MivoLio.SharedXrayQueue SharedXrayQueue;
                if (this.UseHnRbtn.IsChecked == true)
                {
                    useHn = true;
                }
                SharedServiceClient.Peldevio.ApiXrayQueue ApiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
                SharedXrayQueue = ApiXrayQueue.GetXrayQueueByHnOrQueue(SearchPtTxtb.Text, useHn);
                if (!String.IsNullOrEmpty(SharedXrayQueue.Vn))
                {
                    CallQueueWaitByVn(SharedXrayQueue.Vn,"");
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else if (String.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }
        /// <summary>
        /// Row hold button: its Name is ButtonCallWait_&lt;Vn&gt;_&lt;Id&gt;, split the same way as
        /// the call button's, so data[1] is Vn and data[2] is Id.
        /// </summary>
        private void ButtonCallWait_Click(object sender, EventArgs e)
        {

            var button = sender as System.Windows.Controls.Button;
            if (!String.IsNullOrEmpty(RoomCode) )
            {
                string[] data = button.Name.Split('_');
                if (data.Length > 0)
                {
                    CallQueueWaitByVn(data[1].ToString(),data[2].ToString());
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

        /// <summary>
        /// Finishes an entry by setting status "3" after a Yes/No confirmation; answering No leaves
        /// the entry unchanged. Unlike the hold path, no current status is required, so an entry
        /// that is still waiting can be finished directly.
        /// </summary>
        private void UpdateSuccessByVn(string vn, string id)
        {
            this.MessageTxtb.Text = "";
            if (String.IsNullOrEmpty(RoomCode) )
            {
                MessageBox.Show("ไม่พบ Room");
                return;
            }
            if (String.IsNullOrEmpty(vn))
            {
                MessageBox.Show("ไม่พบ Vn");
                return;
            }
            if (MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                SharedServiceClient.Peldevio.ApiXrayQueue ApiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
                SharedClass.MivoLio.SharedXrayQueue sharedXrayQueue = ApiXrayQueue.GetSharedXrayQueueByVn(vn, id);

                // The Vn and Id sent are the ones from the refetched record, not the arguments, so
                // an empty Id from the search path is replaced by the record's own.
                var resp = ApiXrayQueue.UpdateGenQueueStatusId(sharedXrayQueue.Vn, RoomCode, "3",sharedXrayQueue.Id);
                if (resp.IsSuccessful)
                {
                    this.MessageTxtb.Text = "บันทึกเรียบร้อย";
                    SearchPtTxtb.Text = "";
                    LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
                }
                else
                {
                    MessageBox.Show(resp.Content.ToString());
                }
            }
        }
        /// <summary>
        /// Same lookup as the other search-box buttons, but it finishes the found entry after
        /// confirmation. The typed text stays if nothing is found.
        /// </summary>
        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(RoomCode) && !String.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                Boolean useHn = false;
                SharedClass.MivoLio.SharedXrayQueue SharedXrayQueue;
                if (this.UseHnRbtn.IsChecked == true)
                {
                    useHn = true;
                }
                SharedServiceClient.Peldevio.ApiXrayQueue ApiXrayQueue = new SharedServiceClient.Peldevio.ApiXrayQueue();
                SharedXrayQueue = ApiXrayQueue.GetXrayQueueByHnOrQueue(SearchPtTxtb.Text, useHn);
                if (!String.IsNullOrEmpty(SharedXrayQueue.Vn))
                {
                    UpdateSuccessByVn(SharedXrayQueue.Vn,"");
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else if (String.IsNullOrEmpty(SearchPtTxtb.Text) )
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
            }
            else
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
        }
        /// <summary>
        /// Row finish button: its Name is BtnSuccess_&lt;Vn&gt;_&lt;Id&gt;, parsed like the other
        /// row buttons before UpdateSuccessByVn runs its confirmation.
        /// </summary>
        protected void ButtonSuccess_Click(object sender, EventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            if (!String.IsNullOrEmpty(RoomCode) )
            {
                string[] data = button.Name.Split('_');
                if (data.Length > 0)
                {
                    UpdateSuccessByVn(data[1].ToString(),data[2].ToString());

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

        /// <summary>
        /// Opens the queue selection window and then closes this one; closing fires Closed, which
        /// stops the refresh timer.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectQueue NewWindow = new SelectQueue();
            NewWindow.Show();
            this.Close();
        }

        /// <summary>
        /// Checks the combo texts rather than the selected indexes used elsewhere. It then passes
        /// the room code, not the room name, into the scan window's room box, and the service point
        /// name into its service point box, with a readable label built from both names.
        /// </summary>
        private void BaBtn_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(RoomCbo.Text))
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
            }
            else if (String.IsNullOrEmpty(ServicePointCbo.Text))
            {
                MessageBox.Show("กรุณาเลือก ช่องบริการ");
            }
            else
            {
                ScanBarcodeXrayGen scan = new ScanBarcodeXrayGen();
                scan.ServicePoint.Text = " จุดบริการ : " + RoomCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                scan.RoomServiceCbo.Text = RoomCode ?? "";
                scan.ServicePointCbo.Text = ServicePointCbo.SelectedItem.ToString() ?? "";
                scan.Show();
                // The queue window closes on leaving, and the close stops its timer. The next
                // window starts with its own state.
                this.Close();
            }
            
        }

        /// <summary>
        /// Reloads using the current search text as the filter; clearing the box and searching
        /// again restores the full list.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
        }

        private void SearchPtTxtb_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter runs the same filtered reload as the search button; other keys do nothing, and
            // the timer picks up the typed text on its next tick anyway.
            if(e.Key == Key.Return)
            {
                LoadListQueue(RoomCode, ServiceTypeCbo.SelectedItem.ToString());
            }
        }
    }
}
