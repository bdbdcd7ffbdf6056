using Newtonsoft.Json;
using RestSharp;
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
    /// Interaction logic for DentalQueueDiag.xaml
    /// </summary>
    public partial class DentalQueueDiag : Window
    {
        private SharedClientService sharedClientService = new SharedClientService();
        private ApiClientService apiClientService = new ApiClientService();
        private ApiDentalQueueCall apiDentalQueueCall = new ApiDentalQueueCall();
        private ApiDentalQueue apiDentalQueue = new ApiDentalQueue();
        private SharedDentalQueue sharedDentalQueue = new SharedDentalQueue();
        private SharedOapp sharedOapp = new SharedOapp();
        private ApiOapp apiOapp = new ApiOapp();
        private DispatcherTimer DispatcherTimer = new DispatcherTimer();
        private bool _tickBusy;
        private string _roomDentalId;
        /// <summary>
        /// Cached in a static field, so every instance of this window shares one value for the life
        /// of the process. It is fetched again only while it is null or empty.
        /// </summary>
        private static string _Showhn;
        // ตัวเเปร RoomDentalId ใช้เก็บค่า RoomDentalId ในฟังชั่น
        private string RoomDentalId
        {
            get { return _roomDentalId; }
            set { _roomDentalId = value; }
        }
        // ตัวเเปร Showhn ถูกประกาศให้เป็น static ใช้เเละ อ่านค่า ข้ามคลาส
        protected static string Showhn
        {
            get
            {
                // If the setting comes back empty, the check fails on every read, and the setting
                // service is asked again each time. LoadListQueue reads Showhn once per row on
                // every refresh.
                if (string.IsNullOrEmpty(_Showhn))
                {
                    SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                    _Showhn = sharedSystemSetting.GetStatus("queuelist_show_hn");
                }
                return _Showhn;
            }
        }
        public DentalQueueDiag()
        {
            InitializeComponent();
            try
            {
                // โหลดรายการ ช่องรับบริการ
                Peldevio.RoomDental RoomDental = new Peldevio.RoomDental();
                RoomDental.LoadRoomDentalCbo(this.RoomDentalCbo);
                // ดึงข้อมูลจาก client service โดยดึงค่า ComputerName เพื่อเป็นการยืนยันว่าพิมพ์จาก เครื่องนี้ 
                ApiClientService apiClientService = new ApiClientService();
                // The client service record is keyed by computer name, so room and search mode are
                // remembered per workstation.
                sharedClientService = apiClientService.GetClientServiceDentalByComputerName(Peldevio.ClassTod.ComputerName);
                // หาก RoomDentalCbo มีค่าไม่เท่ากับ -1 เเละ RoomCode บน ClientService ไม่เป็น Null
                if (RoomDentalCbo.SelectedIndex >= 0 && !string.IsNullOrEmpty(sharedClientService.RoomCode))
                {
                    // เรียกใช้ฟังชั่น LoadListQueue() เพื่อ load รายการคิวผู้ป่วย
                    this.LoadListQueue();
                    // เเสดง ชื่อ ช่องรับบริการ บน ComboBox จาก SharedClientService.RoomName
                    this.RoomDentalCbo.Text = sharedClientService.RoomName;
                    // เเสดง RoomDentalId จาก SharedClientService.RoomDentalId
                    this.RoomDentalId = sharedClientService.RoomDentalId;
                }
                // หาก sharedClientService.UseHn มีค่าเป็น false  เเสดงว่าใช้หมายเลขคิว ให้ UseQueueRbtn เเสดง(Checked)
                if (sharedClientService.UseHn == false)
                {
                    // ให้ Check UseQueueRbtn และ ไม่ Check UseHnRbtn
                    UseQueueRbtn.IsChecked = true;
                    // Setting IsChecked raises the Checked handlers. Those write UseHn back to the
                    // client service, so restoring the saved mode also sends it again.
                    UseHnRbtn.IsChecked = false;
                }
                else
                {
                    // ให้ Check UseHnRbtn และ ไม่ Check UseQueueRbtn
                    UseQueueRbtn.IsChecked = false;
                    // Same as above: this raises UseHnRbtn_Checked, which sends true to the client
                    // service.
                    UseHnRbtn.IsChecked = true;
                }
                // ตัวเเปรของ DispatcherTimer
                this.DispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
                this.Closed += (s, args) => this.DispatcherTimer.Stop();
                // เรียกใช้ฟังชั่น this.LoadListQueue() ทุกๆ 3 วินาที
                this.DispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                // The timer is started only after the first room and mode setup. An exception
                // earlier in the constructor leaves it stopped.
                this.DispatcherTimer.Start();
                // กำหนด Focus ให้ SearchPtTxtb 
                SearchPtTxtb.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void RoomDentalCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // หาก index >0
                if (RoomDentalCbo.SelectedIndex > 0)
                {
                    // สร้างตัวเเปร item เพื่อดึงค่าจาก RoomDentalCbo 
                    ComboBoxItem item = (ComboBoxItem)RoomDentalCbo.SelectedItem;
                    // เก็บค่า RoomDentalId จาก item ด้านบน
                    RoomDentalId = item.Tag.ToString();
                    // เรียกใช้ API UpdateRoomCode เพื่อปรับปรุงข้อมูล RoomCode บน ClientService
                    // โดยการส่งค่า ComputerName กับ RoomDentalId ไป
                    ApiClientService apiClientService = new ApiClientService();
                    // Saves the chosen room for this computer name, so the next open of this
                    // window restores it.
                    apiClientService.UpdateRoomCode(Peldevio.ClassTod.ComputerName, RoomDentalId);
                    // เรียกฟังชั่น LoadListQueue() 
                    this.LoadListQueue();
                }
                else
                { // ไม่เข้าขอบงเงื่อนไขข้างต้น
                    // call ฟังชั่น StackList.Children.Clear(); เพื่อเคลียข้อมูล
                    StackList.Children.Clear();
                    // ให้ RoomDentalId = ""
                    RoomDentalId = "";
                    // เรียกฟังชั่น LoadListQueue() 
                    this.LoadListQueue();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // เมื่อเรียกฟังชั่น DispatcherTimer_Tick ให้ทำการ ฟังชั่น LoadListQueue ด้วย
        protected void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (_tickBusy)
            {
                return;
            }
            _tickBusy = true;
            try
            {
                // ให้ MessageTxtb มีค่าเป็น "" ว่างไว้
                MessageTxtb.Text = "";
                // หาก รายการ RoomDentalCbo ตั้งเเต่ index 0 เป็นต้นไป
                if (RoomDentalCbo.SelectedIndex >= 0)
                {
                    // เรียกใช้ ฟังชั่น this.LoadListQueue();
                    this.LoadListQueue();
                }
            }
            finally
            {
                _tickBusy = false;
            }
        }
        // สร้างฟังชั่น LoadListQueue เพื่อเอาไว้ load รายชื่อผู้ป่วย เเสดงหน้าเเรก
        public void LoadListQueue()
        {
            // รีค่า StackList 
            StackList.Children.Clear();

            try
            {
                // คิวรี่ข้อมูล
                // หาก RoomDentalId ไม่มีค่าเป็น Null
                if (!String.IsNullOrEmpty(this.RoomDentalId))
                {
                    // เรียกใช้ API ApiDentalQueue
                    ApiDentalQueue apiDentalQueue = new ApiDentalQueue();
                    // ใช้ foreach เพื่อ loop ผลลัพท์ กำหนดชื่อเป็น item
                    foreach (SharedDentalQueue item in apiDentalQueue.GetDentalQueueDiag(RoomDentalId))
                    {
                        // สร้างตัวแปร sp เป็น StackPanel เพื่อสร้าง พื้นที่เเนวนอนรองรับ ชื่อ จุดบริการ เเละ ปุ่ม เรียก เเละ เสร็จสิ้น
                        StackPanel sp = new StackPanel();
                        sp.Orientation = Orientation.Horizontal;
                        // สร้างตัวเเปร textBlock เป็น TextBlock() เเสดงชื่อ ของ ผู้ป่วย
                        TextBlock textBlock = new TextBlock();
                        // กำหนดขนาดตัวอักษร
                        textBlock.FontSize = 14;
                        // Only the exact value "1" turns on the HN prefix. An HN of 12345 gives
                        // text such as "12345::" followed by the queue type and name. Any other
                        // value shows no HN.
                        string strHN = Showhn == "1" ? item.Hn + "::" : "";
                        textBlock.Text = strHN + item.QueueType + " " + item.Fullname;
                        // กำหนดสีของตัวอักษร ด้วย ColorCode บน Class SharedDentalQueue 
                        switch (item.ColorCode)
                        {
                            case "red":
                                textBlock.Foreground = Brushes.Red;
                                break;
                            case "pink":
                                textBlock.Foreground = Brushes.Pink;
                                break;
                            case "yellow":
                                textBlock.Foreground = Brushes.Orange;
                                break;
                            case "green":
                                textBlock.Foreground = Brushes.Green;
                                break;
                            case "orange":
                                textBlock.Foreground = Brushes.Orange;
                                break;
                            case "blue":
                                textBlock.Foreground = Brushes.Blue;
                                break;
                            default:
                                textBlock.Foreground = Brushes.Black;
                                break;
                        }
                        sp.Children.Add(textBlock);
                        // เช็คว่าผู้ป่วยนัดมาหรือไม่
                        sharedOapp = apiOapp.GetOappByVn(item.Vn);
                        // A non-empty OappId marks a booked visit. An empty or null id shows no
                        // note.
                        if (!string.IsNullOrEmpty(sharedOapp.OappId))
                        {
                            // เเสดงข้อความ (ผู้ป่วยนัดมา)
                            TextBlock textBlockMakeAppointmentWarn = new TextBlock();
                            // กำหนดขนาดตัวอักษร
                            textBlockMakeAppointmentWarn.FontSize = 10;
                            // กำหนดสีของตัวอักษร ด้วย Brushes.Red
                            textBlockMakeAppointmentWarn.Foreground = Brushes.Red;
                            // แสดงข้อความ ว่า "(ผู้ป่วยนัดมา)"
                            textBlockMakeAppointmentWarn.Text = "(ผู้ป่วยนัดมา)";
                            // กำหนด margin บน textBlockMakeAppointmentWarn
                            Thickness myMarginLayout = textBlockMakeAppointmentWarn.Margin;
                            // เพิ่มความห่างซ้าย
                            myMarginLayout.Left = 5;
                            // อัพเดท margin กลับที่ textBlockMakeAppointmentWarn
                            textBlockMakeAppointmentWarn.Margin = myMarginLayout;
                            // เพิ่ม textBlockMakeAppointmentWarn ใน sp
                            sp.Children.Add(textBlockMakeAppointmentWarn);
                        }
                        // สร้างตัวเเปร button เป็น Button() เพื่อ ปุ่มเรียก
                        System.Windows.Controls.Button button = new Button();
                        // กำหนดค่า Margin
                        Thickness margin = button.Margin;
                        // กำหนดชื่อ
                        button.Name = "Btn_" + item.Vn;
                        // กำหนดระยะห่างจากซ้าย
                        margin.Left = 10;
                        // Thickness is a struct, so this stores a copy. Later edits to the local
                        // margin do not reach this button. That is why one local can be reused
                        // with Left 5 for the other buttons and with Top 5 for the row.
                        button.Margin = margin;
                        button.Style = (Style)Application.Current.Resources["DefaultButton"];
                        
                     
                        // Status codes as this screen uses them: "2" is called and "4" is waiting
                        // to be called again. UpdateSuccess writes "3" for done. Any other value,
                        // or null, shows the plain call button.
                        switch (item.StatusId)
                        {
                            // หาก StatusId = 2 เเสดงว่ากดเรียกคิวเเล้ว ให้ปรับปรุง ตัวหนังสือ เป็น เรียกเเล้ว เเละ พื้นหลัง เป็น สีเเดง  
                            case "2":
                                button.Content = "เรียกเเล้ว";
                                // กำหนดสีของ ปุ่มเรียก
                                button.Background = Brushes.Red;
                                // กำหนดสีของตัวหนังสือ
                                button.Foreground = Brushes.White;
                                break;
                            // หาก StatusId = 4 เเสดงว่ากดปุ่ม รอเรียกอีกครั้ง ให้ปรับปรุง ตัวหนังสือ เป็น รอเรียกอีกครั้ง เเละ พื้นหลัง เป็น สีเหลือง
                            case "4":
                                button.Content = "รอเรียกอีกครั้ง";
                                // กำหนดสีของ ปุ่มเรียก
                                button.Background = Brushes.Yellow;
                                // กำหนดสีของตัวหนังสือ
                                button.Foreground = Brushes.Black;
                                break;
                            // default เป็นค่าเริ่มต้น ตัวหนังสือ ว่า "เรียก"
                            default:
                                button.Content = "เรียก";
                                // กำหนดสีของ ปุ่มเรียก
                                button.Background = Brushes.SkyBlue;
                                // กำหนดสีของตัวหนังสือ
                                button.Foreground = Brushes.Black;
                                break;
                        }
                        // เรียกฟังชั่น ButtonCallQueue_Click เมื่อคลิกปุ่ม
                        button.Click += new RoutedEventHandler(ButtonCallQueue_Click);
                        // เพิ่มปุ่ม button ใน sp
                        sp.Children.Add(button);
                        // หาก StatusId = 2 เเสดงว่า เรียกเเล้ว จึงเเสดงปุ่ม รอเรียกอีกครั้ง เพื่อให้ใช้เรียกอีกครั้ง
                        if (item.StatusId  == "2")
                        {
                            // สร้างตัวเเปร button2 เป็น Button() เพื่อ ปุ่มรอเรียก
                            System.Windows.Controls.Button button2 = new Button();
                            // กำหนดชื่อ
                            button2.Name = "ButtonCallWait_" + item.Vn;
                            // กำหนดชื่อ ของปุ่ม รอเรียกอีกครั้ง
                            button2.Content = "รอเรียกอีกครั้ง";
                            // กำหนดระยะห่างจากซ้าย
                            margin.Left = 5;
                            // Left is 5 here, but the first call button keeps the Left 10 it
                            // copied earlier.
                            button2.Margin = margin;
                            button2.Style = (Style)Application.Current.Resources["DefaultButton"];
                            // กำหนดสีของ ปุ่มรอเรียกอีกครั้ง
                            button2.Background = Brushes.Orange;
                            // กำหนดสีของตัวหนังสือ
                            button2.Foreground = Brushes.White;
                            // เรียกฟังชั่น ButtonCallWait_Click เมื่อคลิกปุ่ม
                            button2.Click += new RoutedEventHandler(ButtonCallWait_Click);
                            // เพิ่มปุ่ม button ใน sp
                            sp.Children.Add(button2);
                        }
                        System.Windows.Controls.Button button3 = new Button();
                        // กำหนดชื่อ
                        button3.Name = "BtnSuccess_" + item.Vn;
                        // กำหนดชื่อ ของปุ่ม เสร็จสิ้น
                        button3.Content = "เสร็จสิ้น";
                        // กำหนดระยะห่างจากซ้าย
                        margin.Left = 5;
                        button3.Margin = margin;
                        button3.Style = (Style)Application.Current.Resources["DefaultButton"];
                        // กำหนดสีของ ปุ่มเสร็จสิ้น
                        button3.Background = Brushes.Green;
                        // กำหนดสีของตัวหนังสือ
                        button3.Foreground = Brushes.White;
                        // เรียกใช้ ฟังชั่น ButtonSuccess_Click เมื่อคลิก ปุ่มเสร็จสิ้น
                        button3.Click += new RoutedEventHandler(this.ButtonSuccess_Click);
                        // เพิ่มปุ่ม button ใน sp
                        sp.Children.Add(button3);
                        // กำหนดระยะห่างด้านบน
                        margin.Top = 5;
                        // By this point margin holds Left 5 and Top 5, not the Left 10 given to
                        // the call button. The row gets that combined value.
                        sp.Margin = margin;
                        // ใส่ค่า sp ใน StackList 
                        StackList.Children.Add(sp);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น UseQueueRbtn_Checked เพื่อกำหนดให้ใช้หมายเลขคิว
        private void UseQueueRbtn_Checked(object sender, RoutedEventArgs e)
        {
            // ปรับปรุง UseHn เป็น false บน ClientService
            apiClientService.UpdateUseHn(Peldevio.ClassTod.ComputerName, false);
        }
        // สร้างฟังชั่น UseHnRbtn_Checked เพื่อกำหนดให้ใช้ Hn 
        private void UseHnRbtn_Checked(object sender, RoutedEventArgs e)
        {
            // ปรับปรุง UseHn เป็น true บน ClientService
            apiClientService.UpdateUseHn(Peldevio.ClassTod.ComputerName, true);
        }
        // สร้าง ฟังชั่น เพื่อเรียกคิวโดยการรับค่า vn จาก อีกฟังชั่นนึง เช่น ฟังชั่น ButtonCallQueue_Click
        private void CallQueueByVn(string vn)
        {
            // ให้ MessageTxtb มีค่าเป็น "" ว่างไว้
            MessageTxtb.Text = "";
            try
            {
                // หาก RoomDentalId มีค่าเป็น null
                if (string.IsNullOrEmpty(RoomDentalId))
                { // ให้เเสดงข้อความ "กรุณาเลือก ช่องรับบริการ"
                    MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                }
                // หาก vn มีค่าเป็น null 
                else if (string.IsNullOrEmpty(vn))
                { // ให้เเสดงข้อความ "ไม่พบ Vn"
                    MessageBox.Show("ไม่พบ Vn");
                }
                // หากเข้า เงื่อนไขด้านบนไม่ได้ หรือ vn และ RoomDentalId ไม่มีค่าเป็น null  
                else
                {
                    // สร้างตัวเเปร roomDentalName กำหนดค่าเป็น ช่องรับบริการ ที่เเสดง จาก RoomDentalCbo
                    string roomDentalName = ((ComboBoxItem)RoomDentalCbo.SelectedItem).Content.ToString();
                    // สร้าง response สําหรับ Post ข้อมูล การเรียกผู้ป่วย รับ ค่า SharedDentalQueueCall 
                    IRestResponse response = apiDentalQueueCall.PostCallQueueDentalDiag(vn, RoomDentalId, roomDentalName);
                    // หาก response เรียก API สำเร็จ
                    if (response.IsSuccessful)
                    {
                        // เเสดงข้อความ "บันทึกเรียบร้อย" บน MessageTxtb
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        // เรียกใช้ ฟังชั่น load รายชื่อผู้ป่วย
                        this.LoadListQueue();
                    }
                    else
                    {
                        // เเสดงข้อความ "StatusDescription" จาก response
                        MessageBox.Show(response.StatusDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น เพื่อเรียกคิวโดย รับค่า หมายเลขคิว หรือ HN 
        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // หาก RoomDentalId และ SearchPtTxtb ไม่เท่ากับ null
                if (!string.IsNullOrEmpty(RoomDentalId) && !string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    // สร้างตัวเเปร useHn ให้มีค่าเป็น false
                    bool useHn = false;
                    // หาก ปุ่ม UseHnRbtn มีค่าเป็น true
                    if (UseHnRbtn.IsChecked == true)
                    {
                        // ให้ useHn มีค่าเป็น true
                        useHn = true;
                    }
                    // คิวรี่ ผล ตาม HN หรือ หมายเลข คิวผู้ป่วย
                    SharedDentalQueue sharedDentalQueue = apiDentalQueue.GetVnByHnOrQnumber(SearchPtTxtb.Text, RoomDentalId, useHn);
                    // หาก sharedDentalQueue.Vn มีค่าไม่เป็น null หรือ ว่าง
                    if (!string.IsNullOrEmpty(sharedDentalQueue.Vn))
                    {
                        // เรียกใช้ ฟังชั่น CallQueueByVn พร้อมกับ ส่งค่า sharedDentalQueue.Vn ไปทำงาน
                        this.CallQueueByVn(sharedDentalQueue.Vn);
                    }
                    else
                    {   // หาก sharedDentalQueue.Vn มีค่าเป็น null หรือ ว่าง
                        // ให้เเสดงข้อความ "ไม่พบรายการ"
                        MessageBox.Show("ไม่พบรายการ");
                    }
                    
                } // หาก SearchPtTxtb ไม่ได้ระบุข้อมูล
                else if (string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    // เเสดงข้อความ "กรุณาระบุ Hn หรือหมายเลขคิว"
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                // หาก RoomDentalId มีค่าเป็น null
                else
                {
                    // เเสดงข้อความ "กรุณาเลือก จุดบริการ"
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น ButtonCallQueue_Click เพื่อกดปุ่ม เรียก ในลิสรายชื่อ
        private void ButtonCallQueue_Click(object sender, EventArgs e)
        {
            // เเปลง sender เป็น Button
            System.Windows.Controls.Button button = (sender as System.Windows.Controls.Button);
            try
            {
                // หาก RoomDentalId ไม่มีค่าเป็น null
                if (!String.IsNullOrEmpty(RoomDentalId))
                {
                    // เเยก ค่าของ name  ด้วยตัวเเปร split  
                    string[] split = button.Name.ToString().Split('_');
                    // หาก split มี length มากกว่า 0 เพื่อให้มั่นใจว่า มีข้อมูลใน split
                    if (split.Length > 0)
                    {
                        // เรียกใช้ ฟังชั่น CallQueueByVn พร้อมกับ ส่งค่า split[1] ไปทำงาน
                        this.CallQueueByVn(split[1].ToString());
                    }
                    else // หาก split.Length ไม่มากกว่า 0 หรือ split เป็น null
                    {
                        // เเสดงข้อความ "ไม่พบรายการ"
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                else // หาก RoomDentalId มีค่าเป็น null
                {
                    // เเสดงข้อความ "กรุณาเลือก จุดบริการ"
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้าง ฟังชั่น เพื่อเรียกคิวโดยการรับค่า vn จาก อีกฟังชั่นนึง เช่น ฟังชั่น CallQueueWaitBtn_Click
        private void CallQueueWaitByVn(string vn)
        {
            // ให้ MessageTxtb มีค่าเป็น "" ว่างไว้
            MessageTxtb.Text = "";
            try
            {
                // หาก vn มีค่าเป็น null 
                if (string.IsNullOrEmpty(vn))
                { // ให้เเสดงข้อความ "ไม่พบ Vn"
                    MessageBox.Show("ไม่พบ Vn");
                }
                else if (string.IsNullOrEmpty(RoomDentalId))  // หาก RoomDentalId เป็น null
                {
                    // เเสดงข้อความ "กรุณาเลือกห้อง"
                    MessageBox.Show("กรุณาเลือกห้อง");
                }
                // หากเข้า เงื่อนไขด้านบนไม่ได้ หรือ vn และ RoomDentalId ไม่มีค่าเป็น null  
                else
                {
                    // คิวรี่ข้อมูลผู้ป่วย ด้วย vn
                    sharedDentalQueue = apiDentalQueue.GetDentalQueueByVn(vn);
                    // ให้เช็คสถานะการเรียกคิว StatusId == 2 ถ้าใช่ให้ อัพเดท สถานะการเรียกคิวเป็น StatusId == 4 คือ รอเรียกอีกครั้ง  
                    if (sharedDentalQueue.StatusId == "2")
                    {
                        // เรียกใช้ Api PutUpdateStatusId โดยส่งค่า Vn และ StatusId ไป 
                        // StatusId ให้เป็น 4 เท่ากับ รอเรียกอีกครั้ง
                        IRestResponse response = apiDentalQueue.PutUpdateStatusId(sharedDentalQueue.Vn, "4");
                        // หาก response เรียก API สำเร็จ
                        if (response.IsSuccessful)
                        {
                            // เเสดงข้อความ "บันทึกเรียบร้อย" บน MessageTxtb
                            MessageTxtb.Text = "บันทึกเรียบร้อย";
                            // รีค่า SearchPtTxtb
                            SearchPtTxtb.Text = "";
                            // เรียกใช้ ฟังชั่น load รายชื่อผู้ป่วย
                            this.LoadListQueue();
                        }
                        else
                        {
                            // เเสดงข้อความ "StatusDescription" จาก response
                            MessageBox.Show(response.StatusDescription);
                        }
                    }
                    else
                    { // เเสดงข้อความ "สถานะผู้ป่วยยังไม่ถูกเรียกคิว"
                        MessageBox.Show("สถานะผู้ป่วยยังไม่ถูกเรียกคิว");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น ปุ่มรอเรียกอีกครั้ง CallQueueWaitBtn_Click
        private void CallQueueWaitBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // หาก SearchPtTxtb เป็น null
                if (string.IsNullOrEmpty(SearchPtTxtb.Text))
                {
                    // เเสดงข้อความ "กรุณาระบุ Hn หรือหมายเลขคิว"
                    MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                }
                // หาก RoomDentalId เป็น null
                else if (string.IsNullOrEmpty(RoomDentalId))
                {
                    // เเสดงข้อความ "กรุณาเลือก จุดบริการ"
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
                else
                {
                    // สร้างตัวเเปร useHn ให้มีค่าเป็น false
                    bool useHn = false;
                    // หาก ปุ่ม UseHnRbtn มีค่าเป็น true
                    if (this.UseHnRbtn.IsChecked == true)
                    {
                        // ให้ useHn มีค่าเป็น true
                        useHn = true;
                    }
                    // คิวรี่ ผล ตาม HN หรือ หมายเลข คิวผู้ป่วย
                    sharedDentalQueue = apiDentalQueue.GetVnByHnOrQnumber(SearchPtTxtb.Text, RoomDentalId, useHn);
                    // หาก sharedDentalQueue.Vn มีค่าไม่เป็น null หรือ ว่าง
                    if (!string.IsNullOrEmpty(sharedDentalQueue.Vn))
                    {
                        // เรียกใช้ ฟังชั่น CallQueueWaitByVn พร้อมกับ ส่งค่า sharedDentalQueue.Vn ไปทำงาน
                        this.CallQueueWaitByVn(sharedDentalQueue.Vn);
                    }
                    else
                    {   // หาก sharedDentalQueue.Vn มีค่าเป็น null หรือ ว่าง
                        // ให้เเสดงข้อความ "ไม่พบรายการ"
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น ButtonCallWait_Click เพื่อกดปุ่ม รอเรียก ในลิสรายชื่อ
        private void ButtonCallWait_Click(object sender, EventArgs e)
        {
            try
            {
                // หาก RoomDentalId ไม่มีค่าเป็น null
                if (!String.IsNullOrEmpty(RoomDentalId))
                {
                    // Same rule as the call button: the name is "ButtonCallWait_" + Vn, and
                    // element 1 is the Vn.
                    string[] split =(sender as System.Windows.Controls.Button).Name.Split('_');
                    // หาก split มี length มากกว่า 0 เพื่อให้มั่นใจว่า มีข้อมูลใน split
                    if (split.Length > 0)
                    {
                        // เรียกใช้ ฟังชั่น CallQueueWaitByVn พร้อมกับ ส่งค่า split[1] ไปทำงาน
                        this.CallQueueWaitByVn(split[1].ToString());
                    }
                    else // หาก split.Length ไม่มากกว่า 0 หรือ split เป็น null
                    {
                        // เเสดงข้อความ "ไม่พบรายการ"
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                else // หาก RoomDentalId มีค่าเป็น null
                {
                    // เเสดงข้อความ "กรุณาเลือก จุดบริการ"
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น เพื่อปรับปรุงสถานะ เสร็จสิ้น เมื่อ รับผู้ป่วยเรียบร้อยเเล้ว ด้วย Vn 
        private void UpdateSuccess(string vn)
        {
            MessageTxtb.Text = "";
            try
            {
                // หาก RoomDentalId เป็น null หรือ string.Empty
                if (string.IsNullOrEmpty(RoomDentalId))
                {
                    // เเสดงข้อความ "กรุณาเลือก จุดบริการ"
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
                // หาก vn เป็น null หรือ string.Empty
                else if (string.IsNullOrEmpty(vn))
                {   // เเสดงข้อความ "ไม่พบ Vn"
                    MessageBox.Show("ไม่พบ Vn");
                }
                // หาก ไม่เข้าเงื่อนไขข้างต้น
                else
                {
                    // Marking done always asks first. Choosing No changes nothing and leaves
                    // MessageTxtb empty.
                    MessageBoxResult dr = MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo);
                    if (dr == MessageBoxResult.Yes)
                    {
                        // เรียกใช้ Api PutUpdateStatusId โดยให้ StatusId เป็น 3 เท่ากับ เสร็จสิ้น
                        IRestResponse response = apiDentalQueue.PutUpdateStatusId(vn, "3");
                        // หาก response ไม่มีปัญหา
                        if (response.IsSuccessful)
                        {
                            // เเสดงข้อความ "บันทึกเรียบร้อย" บน MessageTxtb
                            MessageTxtb.Text = "บันทึกเรียบร้อย";
                            // รีค่า SearchPtTxtb 
                            SearchPtTxtb.Text = "";
                            // load รายชื่อผู้ป่วย
                            this.LoadListQueue();
                        } // หาก Content จาก response ไม่สมบูรณ์
                        else
                        {   // เเสดงข้อความ รายละเอียดใน response
                            // Failures here show the response body, not the status text shown by
                            // the call and wait paths.
                            MessageBox.Show(response.Content.ToString());
                        }
                    }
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
                 // หาก SearchPtTxtb เป็น null
                if (string.IsNullOrEmpty(SearchPtTxtb.Text))
                    {
                        // เเสดงข้อความ "กรุณาระบุ Hn หรือหมายเลขคิว"
                        MessageBox.Show("กรุณาระบุ Hn หรือหมายเลขคิว");
                    }
                    // หาก RoomDentalId เป็น null
                    else if (string.IsNullOrEmpty(RoomDentalId))
                    {
                        // เเสดงข้อความ "กรุณาเลือก จุดบริการ"
                        MessageBox.Show("กรุณาเลือก จุดบริการ");
                    }
                    else
                    {
                        // สร้างตัวเเปร useHn ให้มีค่าเป็น false
                        bool useHn = false;
                        // สาก ปุ่ม UseHnRbtn มีค่าเป็น true
                        if (this.UseHnRbtn.IsChecked == true)
                        {
                            // ให้ useHn มีค่าเป็น true
                            useHn = true;
                        }
                        // คิวรี่ ผล ตาม HN หรือ หมายเลข คิวผู้ป่วย
                        sharedDentalQueue = apiDentalQueue.GetVnByHnOrQnumber(SearchPtTxtb.Text, RoomDentalId, useHn);
                        // หาก sharedDentalQueue.Vn มีค่าไม่เป็น null หรือ ว่าง
                        if (!string.IsNullOrEmpty(sharedDentalQueue.Vn))
                        {
                            // เรียกใช้ ฟังชั่น UpdateSuccess พร้อมกับ ส่งค่า sharedDentalQueue.Vn ไปทำงาน
                            this.UpdateSuccess(sharedDentalQueue.Vn);
                        }
                        else
                        {   // หาก sharedDentalQueue.Vn มีค่าเป็น null หรือ ว่าง
                            // ให้เเสดงข้อความ "ไม่พบรายการ"
                            MessageBox.Show("ไม่พบรายการ");
                        }
                    }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น ButtonSuccess_Click เพื่อกดปุ่ม เสร็จสิ้น ในลิสรายชื่อ
        protected void ButtonSuccess_Click(object sender, EventArgs e)
        {
            try
            {
                // หาก RoomDentalId ไม่มีค่าเป็น null
                if (!String.IsNullOrEmpty(RoomDentalId))
                {
                    // Same rule: the name is "BtnSuccess_" + Vn, and element 1 is the Vn.
                    string[] split = (sender as System.Windows.Controls.Button).Name.Split('_');
                    // หาก split มี length มากกว่า 0 เพื่อให้มั่นใจว่า มีข้อมูลใน split
                    if (split.Length > 0)
                    {
                        // เรียกใช้ ฟังชั่น UpdateSuccess พร้อมกับ ส่งค่า split[1] ไปทำงาน
                        this.UpdateSuccess(split[1].ToString());
                    }
                    else // หาก split.Length ไม่มากกว่า 0 หรือ split เป็น null
                    {
                        // เเสดงข้อความ "ไม่พบรายการ"
                        MessageBox.Show("ไม่พบรายการ");
                    }
                }
                else // หาก RoomDentalId มีค่าเป็น null
                {
                    // เเสดงข้อความ "กรุณาเลือก จุดบริการ"
                    MessageBox.Show("กรุณาเลือก จุดบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // สร้างฟังชั่น เพื่อกลับไปเเสดงข้อมูลหน้า SelectQueue
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
             SelectQueue selectQueue = new SelectQueue();
             selectQueue.Show();
             // The new window is shown before this one closes. This keeps a window open, so the
             // application is not shut down in between.
             this.Close();
        }
        // สร้างฟังชั่น เพื่อเปิด ไปยังหน้า ประวัติการเรียกคิว
        private void OpenCallHisBtn_Click(object sender, RoutedEventArgs e)
        {
            // หาก RoomDentalId ไม่เป็น null และ RoomDentalCbo มี index มากกว่า 0
            if (!string.IsNullOrEmpty(RoomDentalId) && RoomDentalCbo.SelectedIndex > 0)
            {
                // กำหนด roomDentalName 
                string roomDentalName = ((ComboBoxItem)RoomDentalCbo.SelectedItem).Content.ToString();
                // สร้าง object DentalDiagCallHis เพื่อเรียกไปยังหน้า ประวัติการเรียกคิว
                DentalDiagCallHis callHis = new DentalDiagCallHis()
                {
                    // เเสดงชื่อ จุดบริการ
                    ServicePointDetailTxtb = { Text = "จุดบริการ " + roomDentalName },
                    // ส่ง RoomDentalId 
                    RoomDentalId = RoomDentalId,
                    // ส่งชื่อ ช่องรับบริการ
                    ServiceName = roomDentalName,
                    // ส่ง ระบบคิว
                    systemQueue = this.SystemQueueTxtb.Text
                };
                // เเสดง หน้า ประวัติการเรียกคิว
                callHis.Show();
                // ปิด หน้าต่าง ปัจจุบัน
                this.Close();
            }
            else
            {   // หากไม่เข้าเงื่อนไขด้านบน
                // เเสดงข้อความ "กรุณาเลือกจุดบริการ"
                MessageBox.Show("กรุณาเลือกจุดบริการ");
            }
        }
        // สร้างฟังชั่น เมื่อ Box LimitBox โหลด หน้าจอ ให้ทำ  this.LoadListQueue(); ทำางานด้วย
        private void BoxLimit_Loaded(object sender, RoutedEventArgs e)
        {
            // โหลดรายชื่อผู้ป่วย
            this.LoadListQueue();
        }
    }
}
