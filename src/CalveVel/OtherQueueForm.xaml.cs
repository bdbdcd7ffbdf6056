/*
 * Runs a queue screen for one room outside the outpatient flow. It restores the room and service
 * point saved on the server for this computer, lists the room's queue entries as rows of buttons,
 * and turns clicks into call, call-next, wait-again and finish requests. RoomCode is the state all
 * handlers share: it is set from the saved settings or from the room box, and the room-based
 * actions refuse to run while it is empty. Each row's buttons carry the queue number in their
 * Name, which the click handlers split back out. The list is rebuilt after each successful action
 * and on a three-second timer while a room is chosen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


using CalveVel.Peldevio;
using Newtonsoft.Json;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Media;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for OtherQueueForm.xaml
    /// </summary>
    public partial class OtherQueueForm : Window
    {
        private static string _Showhn;
        /// <summary>
        /// Replaced in the constructor by the settings saved for this computer name.
        /// </summary>
        SharedClientService sharedClientService = new SharedClientService();
        OtherServicePoint otherServicePoint = new OtherServicePoint();
        ApiClientService apiClientService = new ApiClientService();
        ApiOtherQueue apiOtherQueue = new ApiOtherQueue();
        ApiOtherQueueCall apiOtherQueueCall = new ApiOtherQueueCall();
        DispatcherTimer DispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Code of the selected room; empty means no room, which empties the list and blocks the
        /// room-based actions.
        /// </summary>
        private string RoomCode = "";
        /// <summary>
        /// True while a load-error box is open; see the catch in LoadListQueue.
        /// </summary>
        private bool _loadErrorShown;
        public OtherQueueForm()
        {
            InitializeComponent();
            try
            {
                var c_RoomOther = new Room();
                c_RoomOther.LoadRoomAllCbo(RoomCbo);
                sharedClientService = apiClientService.GetClientServiceByComputerName(ClassTod.ComputerName);
                // The saved room is applied only when the room list has a selection and the saved
                // settings include a room code.
                if (RoomCbo.SelectedIndex >= 0)
                {
                    if (!string.IsNullOrEmpty(sharedClientService.RoomCode))
                    {
                        // Selects the saved room by its display name and loads its queue straight
                        // away, without waiting for the first tick.
                        RoomCbo.Text = sharedClientService.RoomName;
                        RoomCode = sharedClientService.RoomCode;
                        LoadListQueue();
                        // Index 0 counts as no room throughout this form, so service points are
                        // loaded only for a real room, and the saved service name is then
                        // reselected by value.
                        if (RoomCbo.SelectedIndex > 0)
                        {
                            otherServicePoint.LoadOtherServicePointCbo(ServicePointCbo, sharedClientService.RoomCode);
                            if (!string.IsNullOrEmpty(sharedClientService.ServiceName))
                            {
                                ServicePointCbo.SelectedItem = sharedClientService.ServiceName;
                            }
                        }
                    }
                }
                // Timer setup follows the loading steps inside the same try, so it starts only
                // when all of them succeed.
                DispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
                this.Closed += (s, args) => DispatcherTimer.Stop();
                DispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                DispatcherTimer.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void RoomCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A room's code is kept in its item's Tag; the choice is saved on the server for
                // this computer before the service point list is reloaded.
                if (RoomCbo.SelectedIndex > 0)
                {
                    string _strRoomCode = ((ComboBoxItem)RoomCbo.SelectedItem).Tag.ToString();
                    var c_ApiClientService = new ApiClientService();
                    c_ApiClientService.UpdateRoomCode(ClassTod.ComputerName, _strRoomCode);
                    otherServicePoint.LoadOtherServicePointCbo(ServicePointCbo, _strRoomCode);
                    // The rows are not rebuilt here; the next tick rebuilds them for the new
                    // RoomCode within about three seconds.
                    RoomCode = _strRoomCode;
                }
                else
                {
                    // Choosing index 0 clears the rows, the service points and RoomCode, which
                    // stops the tick refresh and blocks the room-based actions.
                    this.StackList.Children.Clear();
                    ServicePointCbo.Items.Clear();
                    RoomCode = "";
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
                // Only a real service point (index above 0) is saved; going back to index 0 leaves
                // the saved name unchanged on the server.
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

        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            var _frm = new SelectQueue();
            _frm.Show();
            // Opens the selection window, stops polling and closes this one.
            DispatcherTimer.Stop();
            this.Close();
        }

        protected void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Clearing the message on each tick means a result message stays visible for about
            // three seconds at most.
            this.MessageTxtb.Text = "";
            if (RoomCbo.SelectedIndex > 0)
            {
                LoadListQueue();
            }
        }
        /// <summary>
        /// Rebuilds every row from scratch: it clears the panel, then for each entry of RoomCode
        /// adds a horizontal row with the queue type, a call button coloured by status, a
        /// wait-again button for status "2" only, and a finish button. With an empty RoomCode the
        /// panel is simply left empty.
        /// </summary>
        public void LoadListQueue()
        {
            try { 
                this.StackList.Children.Clear();
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    var otherQueues = apiOtherQueue.GetOtherQueuesByRoomCode(RoomCode);
                    foreach (var details in otherQueues)
                    {
                        StackPanel stackPanel = new StackPanel();
                        stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                        TextBlock textBlockNo = new TextBlock();
                        textBlockNo.FontSize = 14;
                        textBlockNo.Text = details.QueueType ?? "";
                        stackPanel.Children.Add(textBlockNo);
                        Thickness stackMargin;
                        Button buttonCallQueue = new Button();
                        // The Qnumber follows an underscore so the click handlers can recover it;
                        // e.g. Qnumber "A012" gives "Btn_A012", which splits into "Btn" and
                        // "A012".
                        buttonCallQueue.Name = "Btn_" + details.Qnumber;

                        // Thickness is a struct, so the margin is copied, changed and assigned
                        // back; changing Left on the copy alone would not move the button.
                        stackMargin = buttonCallQueue.Margin;
                        stackMargin.Left =10;
                        buttonCallQueue.Margin = stackMargin;

                        buttonCallQueue.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["DefaultButton"];
                        // Status "2" and "4" get their own caption and colours; any other status,
                        // including null, gets the plain call caption.
                        switch (details.StatusId)
                        {
                            case "2":
                                buttonCallQueue.Content = "เรียกเเล้ว";
                                buttonCallQueue.Background = System.Windows.Media.Brushes.Red;
                                buttonCallQueue.Foreground = System.Windows.Media.Brushes.White;
                                break;
                            case "4":
                                buttonCallQueue.Content = "รอเรียกอีกครั้ง";
                                buttonCallQueue.Background = System.Windows.Media.Brushes.Yellow;
                                buttonCallQueue.Foreground = System.Windows.Media.Brushes.Black;
                                break;
                            default:
                                buttonCallQueue.Content = "เรียก";
                                buttonCallQueue.Background = System.Windows.Media.Brushes.SkyBlue;
                                buttonCallQueue.Foreground = System.Windows.Media.Brushes.Black;
                                break;
                        }
                        buttonCallQueue.Click += new RoutedEventHandler(ButtonCallQueue_Click);
                        stackPanel.Children.Add(buttonCallQueue);


                        if (details.StatusId == "2")
                        {
                            Button buttonCallWait = new Button();
                            buttonCallWait.Name = "ButtonCallWait_" + details.Qnumber;
                            buttonCallWait.Content = "รอเรียกอีกครั้ง";
                            // Starts from the call button's margin, so the button shares its top,
                            // right and bottom values and only Left differs.
                            stackMargin = buttonCallQueue.Margin;
                            stackMargin.Left = 5;
                            buttonCallWait.Margin = stackMargin;
                            buttonCallWait.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["DefaultButton"];
                            buttonCallWait.Background = System.Windows.Media.Brushes.Orange;
                            buttonCallWait.Foreground = System.Windows.Media.Brushes.White;
                            buttonCallWait.Click += new RoutedEventHandler(ButtonCallWait_Click);
                            stackPanel.Children.Add(buttonCallWait);
                        }

                        Button buttonSuccess = new Button();
                        buttonSuccess.Name = "BtnSuccess_" + details.Qnumber;
                        buttonSuccess.Content = "เสร็จสิ้น";
                        stackMargin = buttonCallQueue.Margin;
                        stackMargin.Left = 5;
                        buttonSuccess.Margin = stackMargin;
                        buttonSuccess.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["DefaultButton"];
                        buttonSuccess.Background = System.Windows.Media.Brushes.Green;
                        buttonSuccess.Foreground = System.Windows.Media.Brushes.White;
                        buttonSuccess.Click += new RoutedEventHandler(ButtonSuccess_Click);
                        stackPanel.Children.Add(buttonSuccess);

                        // stackMargin still holds the finish button's margin (Left 5), now with
                        // Top 5, and becomes the row's margin; e.g. Left 5, Top 5, Right 0, Bottom
                        // 0 when the call button had no other margin. The finish button keeps Top
                        // 0 because its margin was assigned before this change.
                        stackMargin.Top =5;
                        stackPanel.Margin = stackMargin;
                        this.StackList.Children.Add(stackPanel);
                    }
                }
            }
            catch (Exception exc)
            {
                // MessageBox.Show keeps pumping messages, so timer ticks can run this method again
                // while the box is open. The flag stops a repeated failure from stacking more
                // boxes, and finally resets it once the box closes.
                if (!_loadErrorShown)
                {
                    _loadErrorShown = true;
                    try
                    {
                        MessageBox.Show(exc.Message);
                    }
                    finally
                    {
                        _loadErrorShown = false;
                    }
                }
            }
        }




        /// <summary>
        /// Sends a call for one queue number from the selected service point. It needs a real
        /// service point (index above 0) and a non-empty number, and it reloads the list on success
        /// so the row shows its new status.
        /// </summary>
        private void CallQueueByQnumber(string qnumber)
        {
            MessageTxtb.Text = "";
            try
            {

                if (ServicePointCbo.SelectedIndex > 0)
                {
                    if (!string.IsNullOrEmpty(qnumber))
                    {
                        var _o_result = apiOtherQueueCall.PostOtherQueueCallInsert(RoomCode, qnumber, ServicePointCbo.SelectedItem.ToString());
                        if (_o_result.IsSuccessful)
                        {
                            MessageTxtb.Text = "บันทึกเรียบร้อย";

                            LoadListQueue();
                        }
                        else
                        {
                            MessageBox.Show(_o_result.StatusDescription);
                        }
                    }
                    else
                    {
                        MessageBox.Show("ไม่พบหมายเลขคิว");
                    }
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก ช่องรับบริการ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }
        /// <summary>
        /// Asks the server to call the next entry for RoomCode at the chosen service point; the
        /// room is checked first, then the service point.
        /// </summary>
        private void CallQueueNextBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(RoomCode))
                {
                    MessageBox.Show("กรุณาเลือกห้อง");
                }
                else if (ServicePointCbo.SelectedIndex <= 0)
                {
                    MessageBox.Show("กรุณาเลือกช่องบริการ");
                }
                else
                {
                    var _o_result = apiOtherQueueCall.PostOtherQueueCallQueueNext(RoomCode, ServicePointCbo.SelectedItem.ToString());
                    if (_o_result.IsSuccessful)
                    {
                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                        LoadListQueue();
                    }
                    else
                    {
                        // Failure text goes to the message line instead of a box, so the next
                        // timer tick clears it.
                        MessageTxtb.Text = _o_result.StatusDescription;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void ButtonCallQueue_Click(Object sender, EventArgs e)
        {
            var _button = sender as Button;

            try
            {
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    // Recovers the queue number from the button name set in LoadListQueue and
                    // passes it on without changing its case.
                    string[] _containers = _button.Name.ToString().Split('_');
                    if (_containers.Length != 0)
                    {
                        string qnumber = _containers[1].ToString();

                        CallQueueByQnumber(qnumber);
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

        private void ButtonCallWait_Click(Object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    var buttonContainers = (sender as Button).Name.Split('_');
                    if (buttonContainers.Length != 0)
                    {
                        // Sets the entry to "4" for the number taken from the button name,
                        // lower-cased first; e.g. "ButtonCallWait_A012" sends "a012".
                        var o_result = apiOtherQueue.PutOtherQueueUpdateStatus(RoomCode, buttonContainers[1].ToLower(), "4");
                        if(o_result.IsSuccessful)
                        {
                            MessageTxtb.Text = "บันทึกเรียบร้อย";
                            LoadListQueue();
                        }
                        else
                        {
                            MessageBox.Show(o_result.StatusDescription);
                        }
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
        protected void ButtonSuccess_Click(Object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    var _buttonContainers = (sender as Button).Name.Split('_');
                    if (_buttonContainers.Length != 0)
                    {
                        // Works like the wait handler but sets "3"; the number is lower-cased in
                        // the same way, e.g. "BtnSuccess_A012" sends "a012".
                        var o_result = apiOtherQueue.PutOtherQueueUpdateStatus(RoomCode, _buttonContainers[1].ToLower(), "3");
                        if (o_result.IsSuccessful)
                        {
                            MessageTxtb.Text = "บันทึกเรียบร้อย";
                            LoadListQueue();
                        }
                        else
                        {
                            MessageBox.Show(o_result.StatusDescription);
                        }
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
        private void BoxLimit_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the list when the element loads; if no room is set yet, RoomCode is empty and
            // this only clears the panel.
            LoadListQueue();
        }
    }
}
