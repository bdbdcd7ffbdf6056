using CalveVel.Peldevio;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CalveVel
{
    /// <summary>Interaction logic for XrayQueue.xaml</summary>
    public partial class XrayQueue : Window
    {
        private SharedConnectData conn = new SharedConnectData();
        private ApiClientService apiClientService = new ApiClientService();
        private ApiXrayQueue apiXrayQueue = new ApiXrayQueue();
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private string roomCode = "";

        public XrayQueue()
        {
            InitializeComponent();
            try
            {
                Room room = new Room();
                room.LoadRoomXrayCbo(RoomCbo);

                SharedClientService data = apiClientService.GetClientServiceByComputerName(ClassTod.ComputerName);
                if (!string.IsNullOrEmpty(data.RoomName))
                {
                    RoomCbo.SelectedItem = data.RoomName;
                    if (RoomCbo.SelectedIndex > 0 && !string.IsNullOrEmpty(data.ServiceName))
                    {
                        ServicePointCbo.SelectedItem = data.ServiceName;
                    }
                }

                if (data.UseHn)
                {
                    UseHnRbtn.IsChecked = true;
                }
                else
                {
                    UseQueueRbtn.IsChecked = true;
                }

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

        #region Method

        private void RoomCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                roomCode = "";
                if (RoomCbo.SelectedIndex > 0)
                {
                    ApiRoom apiRoom = new ApiRoom();
                    roomCode = apiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString()).RoomCode;
                    apiClientService.UpdateRoomCode(ClassTod.ComputerName, roomCode);

                    ServicePoint servicePoint = new ServicePoint();
                    servicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, roomCode);
                }
                else
                {
                    ServicePointCbo.Items.Clear();
                }
                LoadListQueue();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ServicePointCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServicePointCbo.SelectedIndex > 0)
            {
                apiClientService.UpdateServiceName(ClassTod.ComputerName, ServicePointCbo.SelectedItem.ToString());
            }
        }

        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            MessageTxtb.Text = "";
            LoadListQueue();
        }

        public void LoadListQueue()
        {
            try
            {
                StackList.Children.Clear();
                if (!string.IsNullOrEmpty(roomCode))
                {
                    // The x-ray queue is one list for all rooms; the room is where a call sends the patient.
                    foreach (SharedXrayQueue item in apiXrayQueue.GetXrayQueuesWait())
                    {
                        StackPanel itemstak = new StackPanel();
                        itemstak.Orientation = Orientation.Horizontal;
                        itemstak.Margin = new Thickness() { Left = 5, Top = 5 };

                        TextBlock nameTxtb = new TextBlock();
                        nameTxtb.FontSize = 14;
                        nameTxtb.Text = item.QueueType + " " + item.Fullname;
                        switch (item.ColorCode)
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

                        switch (item.StatusId)
                        {
                            case "2":
                                itemstak.Children.Add(NewButton("เรียกเเล้ว", Brushes.Red, Brushes.White, (s, e) => CallQueueByVn(item.Vn)));
                                itemstak.Children.Add(NewButton("รอเรียกอีกครั้ง", Brushes.Orange, Brushes.White, (s, e) => CallQueueWaitByVn(item.Vn)));
                                break;
                            case "4":
                                itemstak.Children.Add(NewButton("รอเรียกอีกครั้ง", Brushes.Yellow, Brushes.Black, (s, e) => CallQueueByVn(item.Vn)));
                                break;
                            default:
                                itemstak.Children.Add(NewButton("เรียก", Brushes.SkyBlue, Brushes.Black, (s, e) => CallQueueByVn(item.Vn)));
                                break;
                        }
                        itemstak.Children.Add(NewButton("เสร็จสิ้น", Brushes.Green, Brushes.White, (s, e) => UpdateSuccessByVn(item.Vn)));
                        StackList.Children.Add(itemstak);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        private Button NewButton(string content, Brush background, Brush foreground, RoutedEventHandler click)
        {
            Button button = new Button();
            button.Content = content;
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
            string vn = apiXrayQueue.GetXrayQueueByHnOrQueue(SearchPtTxtb.Text, UseHnRbtn.IsChecked == true).Vn;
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
            if (string.IsNullOrEmpty(vn))
            {
                return;
            }
            if (ServicePointCbo.SelectedIndex <= 0)
            {
                MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                return;
            }
            ApiXrayQueueCall apiXrayQueueCall = new ApiXrayQueueCall();
            ShowResult(apiXrayQueueCall.UpdateCallQueue(vn, roomCode, ServicePointCbo.SelectedItem.ToString()));
        }

        private void CallQueueWaitByVn(string vn)
        {
            MessageTxtb.Text = "";
            if (string.IsNullOrEmpty(vn))
            {
                return;
            }
            if (apiXrayQueue.GetXrayQueueByVn(vn).StatusId == "2")
            {
                ShowResult(apiXrayQueue.UpdateStatusId(vn, "4"));
            }
            else
            {
                MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
            }
        }

        private void UpdateSuccessByVn(string vn)
        {
            MessageTxtb.Text = "";
            if (!string.IsNullOrEmpty(vn) && MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                ShowResult(apiXrayQueue.UpdateStatusId(vn, "3"));
            }
        }

        private void ShowResult(IRestResponse result)
        {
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
        #endregion

        #region Event

        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            CallQueueByVn(SearchVn());
        }

        private void CallQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            CallQueueWaitByVn(SearchVn());
        }

        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            UpdateSuccessByVn(SearchVn());
        }

        private void SearchPtTxtb_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CallQueueByVn(SearchVn());
            }
        }

        private void UseQueueRbtn_Checked(object sender, RoutedEventArgs e)
        {
            apiClientService.UpdateUseHn(ClassTod.ComputerName, false);
        }

        private void UseHnRbtn_Checked(object sender, RoutedEventArgs e)
        {
            apiClientService.UpdateUseHn(ClassTod.ComputerName, true);
        }

        private void BoxLimit_Loaded(object sender, RoutedEventArgs e)
        {
            LoadListQueue();
        }

        private void OpenCallScanBarcodeXrayBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(roomCode) && ServicePointCbo.SelectedIndex > 0)
            {
                ScanBarcodeXray scanBarcodeXray = new ScanBarcodeXray();
                scanBarcodeXray.ServicePoint.Text = " จุดบริการ : " + RoomCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                // ScanBarcodeXray reads the room code from RoomServiceCbo.
                scanBarcodeXray.RoomServiceCbo.Text = roomCode;
                scanBarcodeXray.ServicePointCbo.Text = ServicePointCbo.Text;
                scanBarcodeXray.Show();
                Close();
            }
            else
            {
                MessageBox.Show("กรุณาเลือกจุดบริการ");
            }
        }

        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectQueue selectQueue = new SelectQueue();
            selectQueue.Show();
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            dispatcherTimer.Stop();
            base.OnClosed(e);
        }
        #endregion
    }
}
