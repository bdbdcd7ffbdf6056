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
    /// <summary>Interaction logic for OpdQueue.xaml</summary>
    public partial class OpdQueue : Window
    {
        private SharedConnectData conn = new SharedConnectData();
        private ApiClientService apiClientService = new ApiClientService();
        private ApiOpdQueue apiOpdQueue = new ApiOpdQueue();
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private string templateServiceId = "";

        public OpdQueue()
        {
            InitializeComponent();
            try
            {
                TemplateService templateService = new TemplateService();
                templateService.LoadTemplateServiceCbo(TemplateServiceCbo);

                SharedClientService data = apiClientService.GetClientServiceByComputerName(ClassTod.ComputerName);
                if (!string.IsNullOrEmpty(data.TemplateServiceId))
                {
                    TemplateServiceCbo.SelectedItem = data.TemplateName;
                    if (TemplateServiceCbo.SelectedIndex > 0 && !string.IsNullOrEmpty(data.ServiceName))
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

        private void TemplateServiceCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                templateServiceId = "";
                if (TemplateServiceCbo.SelectedIndex > 0)
                {
                    ApiTemplateService apiTemplateService = new ApiTemplateService();
                    templateServiceId = apiTemplateService.GetTemplateServiceByTemplateName(TemplateServiceCbo.SelectedItem.ToString()).TemplateServiceId;
                    apiClientService.UpdateTemplateServiceId(ClassTod.ComputerName, templateServiceId);

                    TemplateServiceBtn templateServiceBtn = new TemplateServiceBtn();
                    templateServiceBtn.LoadTemplateServiceBtnCbo(ServicePointCbo, templateServiceId);
                    TemplateServiceRoom templateServiceRoom = new TemplateServiceRoom();
                    templateServiceRoom.LoadTemplateServiceRoomsCbo(RoomCbo, templateServiceId);
                    templateServiceRoom.LoadTemplateServiceRoomCbo(CategoryCbo, templateServiceId);
                }
                else
                {
                    ServicePointCbo.Items.Clear();
                    RoomCbo.Items.Clear();
                    CategoryCbo.Items.Clear();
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
                if (!string.IsNullOrEmpty(templateServiceId))
                {
                    // RoomCbo and CategoryCbo narrow the list; their placeholder "กรุณาเลือก" means all.
                    foreach (SharedOpdQueue item in apiOpdQueue.GetSharedOpdQueuesWait(templateServiceId, (SlotChk.IsChecked == true).ToString(), CategoryCbo.Text, RoomCbo.Text))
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
            if (string.IsNullOrEmpty(templateServiceId))
            {
                MessageBox.Show("กรุณาเลือก จุดบริการ");
                return "";
            }
            if (string.IsNullOrEmpty(SearchPtTxtb.Text))
            {
                MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                return "";
            }
            string vn = apiOpdQueue.GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(SearchPtTxtb.Text, templateServiceId, UseHnRbtn.IsChecked == true).Vn;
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
            SharedOpdQueue item = apiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
            ApiOpdQueueCall apiOpdQueueCall = new ApiOpdQueueCall();
            ShowResult(apiOpdQueueCall.UpdateCallQueue(item.Vn, item.RoomCode, templateServiceId, ServicePointCbo.SelectedItem.ToString()));
        }

        private void CallQueueWaitByVn(string vn)
        {
            MessageTxtb.Text = "";
            if (string.IsNullOrEmpty(vn))
            {
                return;
            }
            SharedOpdQueue item = apiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
            if (item.StatusId == "2")
            {
                ShowResult(apiOpdQueue.UpdateStatusId(item.Vn, item.RoomCode, "4"));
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
                SharedOpdQueue item = apiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
                ShowResult(apiOpdQueue.UpdateStatusId(item.Vn, item.RoomCode, "3"));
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

        private void OpenCallHisBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(templateServiceId) && ServicePointCbo.SelectedIndex > 0)
            {
                OpdCallHis opdCallHis = new OpdCallHis();
                opdCallHis.ServicePointDetailTxtb.Text = "จุดบริการ " + TemplateServiceCbo.Text + " ช่อง " + ServicePointCbo.Text;
                opdCallHis.templateServiceId = templateServiceId;
                opdCallHis.servicePointName = ServicePointCbo.Text;
                opdCallHis.systemQueue = SystemQueueTxtb.Text;
                opdCallHis.Show();
                Close();
            }
            else
            {
                MessageBox.Show("กรุณาเลือกจุดบริการ");
            }
        }

        private void OpenCallScanBarcodeOpdBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(templateServiceId) && ServicePointCbo.SelectedIndex > 0)
            {
                ScanBarcodeOpd scanBarcodeOpd = new ScanBarcodeOpd();
                scanBarcodeOpd.ServicePoint.Text = " จุดบริการ : " + TemplateServiceCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                // ScanBarcodeOpd reads the template service id from TemplateServiceCbo.
                scanBarcodeOpd.TemplateServiceCbo.Text = templateServiceId;
                scanBarcodeOpd.ServicePointCbo.Text = ServicePointCbo.Text;
                scanBarcodeOpd.Show();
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
