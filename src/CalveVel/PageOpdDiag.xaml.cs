/*
 * A desk window for one diagnosis room's outpatient queue. It restores the template and room saved
 * for this computer's name, lists each queued patient with Call, Wait and Done buttons, and
 * refreshes the list every three seconds while a room is chosen. The shared roomDiagId field links
 * everything: the combo box handlers set it and save the choice to the server, and every button
 * handler checks it before acting. After each action, LoadListQueue rebuilds the list from the
 * server. Each row's buttons carry the patient's visit number in their Name, and the click
 * handlers read it back from there.
 */
using SharedClass;
using SharedClass.His;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Newtonsoft.Json;
using RestSharp;
using System.Security.Principal;
using System.Windows.Documents;
using System.Windows.Threading;
using CalveVel.Peldevio;
using SharedServiceClient.Peldevio;
using SharedServiceClient.His;

namespace CalveVel
{
    public partial class PageOpdDiag : Window
    {

        /// <summary>
        /// Used only to write errors from LoadListQueue to the log.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Overwritten for each row in LoadListQueue with the appointment looked up by visit
        /// number. It keeps no state between rows.
        /// </summary>
        SharedOapp sharedOapp = new SharedOapp();
        ApiOapp apiOapp = new ApiOapp();
        /// <summary>
        /// The room whose queue is shown. It is empty or null when no room is chosen, and the timer
        /// and button handlers then do nothing or show a prompt.
        /// </summary>
        string roomDiagId;
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public PageOpdDiag()
        {
            InitializeComponent();

            try
            {
                // Loads the template choices first, so the saved template name below can be
                // matched against the combo's items.
                TemplateService templateService = new TemplateService();
                templateService.LoadTemplateServiceCbo(TemplateServiceCbo);

                SharedClientService sharedClientService = new SharedClientService();
                ApiClientService apiClientService = new ApiClientService();
                // The saved template and room for this workstation are looked up by
                // ClassTod.ComputerName. The selection handlers below write to the same record.
                sharedClientService = apiClientService.GetClientServiceByComputerName(ClassTod.ComputerName);
                string templateServiceId = sharedClientService.TemplateServiceId;

                // Restores the saved template only if the combo has items and a template id was
                // saved.
                if (TemplateServiceCbo.SelectedIndex >= 0 && !string.IsNullOrEmpty(templateServiceId))
                {
                    // Selects by the template name, which means the combo items are compared as
                    // plain values rather than ComboBoxItems.
                    TemplateServiceCbo.SelectedItem = sharedClientService.TemplateName;

                    // Index 0 counts as no selection, matching the check in
                    // TemplateServiceCbo_SelectionChanged.
                    if (TemplateServiceCbo.SelectedIndex > 0)
                    {
                        RoomDiag roomDiag = new RoomDiag();
                        roomDiag.LoadRoomDiag(RoomDiagCbo, sharedClientService.TemplateServiceId);

                        if (!string.IsNullOrEmpty(sharedClientService.RoomDiagId))
                        {
                            // Shows the saved room by its display name. The queue is then loaded
                            // with the saved room id passed directly.
                            RoomDiagCbo.Text = sharedClientService.RoomDiagName;

                            LoadListQueue(sharedClientService.RoomDiagId);
                        }
                    }
                }

                // Polls the queue every 3 seconds. Each tick also clears the status message, so a
                // message stays on screen for at most one interval.
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                dispatcherTimer.Start();
                // Stops the timer when the window closes, so ticks no longer rebuild a closed
                // window's list.
                this.Closed += (s, args) => dispatcherTimer.Stop();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void TemplateServiceCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 is treated as no template. Only a later entry is looked up by name and
                // saved.
                if (TemplateServiceCbo.SelectedIndex > 0)
                {
                    ApiTemplateService apiTemplateService = new ApiTemplateService();
                    SharedTemplateService sharedTemplateService=apiTemplateService.GetTemplateServiceByTemplateName(TemplateServiceCbo.SelectedItem.ToString());
                    ApiClientService apiClientService = new ApiClientService();
                    // Saves the new template id against this computer, so the constructor restores
                    // it the next time the window opens.
                    apiClientService.UpdateTemplateServiceId(ClassTod.ComputerName, sharedTemplateService.TemplateServiceId);

                    RoomDiag roomDiag = new RoomDiag();
                    // Refills the room combo for the new template and clears the current room. The
                    // LoadListQueue call below then only empties the list until a room is picked.
                    roomDiag.LoadRoomDiag(RoomDiagCbo, sharedTemplateService.TemplateServiceId);                   
                    roomDiagId = "";

                }
                else
                {
                    // With no template chosen, both the patient list and the room choices are
                    // cleared.
                    StackList.Children.Clear();
                    RoomDiagCbo.Items.Clear();
                    roomDiagId = "";
                }

                // Runs on both branches. roomDiagId is empty here, so this only clears StackList.
                LoadListQueue(roomDiagId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void RoomDiagCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ApiClientService apiClientService = new ApiClientService();
                // A negative index happens when the room combo is cleared. roomDiagId then keeps
                // its old value and is not saved to the server.
                if (RoomDiagCbo.SelectedIndex >= 0)
                {
                    // Each room item is a ComboBoxItem whose Tag holds the room id, filled by
                    // RoomDiag.LoadRoomDiag.
                    ComboBoxItem item = (ComboBoxItem)RoomDiagCbo.SelectedItem;
                    apiClientService.PutUpdateRoomDiagId(ClassTod.ComputerName, item.Tag.ToString());
                    roomDiagId = item.Tag.ToString();
                }

                LoadListQueue(roomDiagId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Timer handler. It refreshes only while a room is chosen; otherwise it just clears the
        /// message.
        /// </summary>
        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {            
            MessageTxtb.Text = "";
            if(!string.IsNullOrEmpty(roomDiagId))
            {
                LoadListQueue(roomDiagId);
            }
        }



        // Show List
        public void LoadListQueue(string roomDiagId)
        {
            try
            {

                // The list is always emptied first, so an empty room id or a failed fetch leaves
                // no rows on screen.
                StackList.Children.Clear();

                if (!string.IsNullOrEmpty(roomDiagId))
                {
                    ApiOpdQueueDiag apiOpdQueueDiag = new ApiOpdQueueDiag();
                    // Gets the queue rows for the room. Each row becomes one horizontal line of
                    // patient text and buttons.
                    List<SharedOpdQueueDiag> sharedOpdQueueDiags = apiOpdQueueDiag.GetOpdQueueDiags(roomDiagId);

                    foreach (SharedOpdQueueDiag row in sharedOpdQueueDiags)
                    {
                        StackPanel StackPnl = new StackPanel();
                        StackPnl.Orientation = Orientation.Horizontal;

                        // name patient
                        TextBlock txt = new TextBlock();
                        txt.FontSize = 14;
                        // The row text is the queue type, a space, then the patient's full name.
                        txt.Text = row.QueueType + " " + row.Fullname;
                        txt.FontFamily = new FontFamily("Kanit");
                        // Maps the server's colour word to a text brush. Both "yellow" and
                        // "orange" map to Orange, and any other value shows black.
                        switch (row.ColorCode)
                        {
                            case "red":
                                txt.Foreground = Brushes.Red;
                                break;
                            case "pink":
                                txt.Foreground = Brushes.Pink;
                                break;
                            case "yellow":
                                txt.Foreground = Brushes.Orange;
                                break;
                            case "green":
                                txt.Foreground = Brushes.Green;
                                break;
                            case "orange":
                                txt.Foreground = Brushes.Orange;
                                break;
                            case "blue":
                                txt.Foreground = Brushes.Blue;
                                break;
                            default:
                                txt.Foreground = Brushes.Black;
                                break;
                        }
                        StackPnl.Children.Add(txt);

                        // Looks up an appointment for each row's visit number, one call per row. A
                        // non-empty OappId adds a small red label after the name.
                        sharedOapp = apiOapp.GetOappByVn(row.Vn);
                        if (!string.IsNullOrEmpty(sharedOapp.OappId))
                        {
                            TextBlock txt2 = new TextBlock();
                            txt2.FontSize = 10;
                            txt2.Foreground = Brushes.Red;
                            txt2.Text = "(ผู้ป่วยนัดมา)";
                            // Margins copy the top, right and bottom from txt.Margin, which is
                            // never set here and so is zero. Only the left gap differs between
                            // elements.
                            txt2.Margin = new Thickness(5, txt.Margin.Top, txt.Margin.Right, txt.Margin.Bottom);
                            StackPnl.Children.Add(txt2);
                        }


                        //call
                        Button ButtonCall = new Button();
                        
                        // The visit number is kept in the button name after "Btn_". For example,
                        // visit 6501 gives "Btn_6501", which the click handler splits on '_' to
                        // read "6501" at index 1.
                        ButtonCall.Name = "Btn_" + row.Vn;

                        ButtonCall.Margin = new Thickness(10, txt.Margin.Top, txt.Margin.Right, txt.Margin.Bottom);
                        ButtonCall.Style = (Style)Application.Current.Resources["DefaultButton"];
                        ButtonCall.FontFamily = new FontFamily("Kanit");
                        // StatusId picks the call button's look: "2" shows as already called in
                        // red, "4" as waiting to be called again in yellow, and any other value as
                        // a plain call button in sky blue.
                        switch (row.StatusId)
                        {
                            case "2":
                                ButtonCall.Content = "เรียกเเล้ว";
                                ButtonCall.Background = Brushes.Red;
                                ButtonCall.Foreground = Brushes.White;
                                break;
                            case "4":
                                ButtonCall.Content = "รอเรียกอีกครั้ง";
                                ButtonCall.Background = Brushes.Yellow;
                                ButtonCall.Foreground = Brushes.Black;
                                break;
                            default:
                                ButtonCall.Content = "เรียก";
                                ButtonCall.Background = Brushes.SkyBlue;
                                ButtonCall.Foreground = Brushes.Black;
                                break;
                        }
                        // Every call button uses the same handler, whatever the status, so
                        // pressing it on a called row calls that visit again.
                        ButtonCall.Click += ButtonCallQueue_Click;
                        StackPnl.Children.Add(ButtonCall);

                        //wait
                        if (row.StatusId == "2")
                        {
                            Button ButtonWait = new Button();
                            ButtonWait.Name = "ButtonCallWait_" + row.Vn;
                            ButtonWait.Content = "รอเรียกอีกครั้ง";
                            ButtonWait.Margin = new Thickness(5, txt.Margin.Top, txt.Margin.Right, txt.Margin.Bottom);
                            ButtonWait.Style = (Style)Application.Current.Resources["DefaultButton"];
                            ButtonWait.FontFamily = new FontFamily("Kanit");

                            ButtonWait.Background = Brushes.Orange;
                            ButtonWait.Foreground = Brushes.White;
                            ButtonWait.Click += ButtonCallWait_Click;
                            StackPnl.Children.Add(ButtonWait);
                        }

                        //success
                        Button ButtonSuccess = new Button();
                        // Named "BtnSuccess_" plus the visit number. Splitting on '_' again puts
                        // the visit number at index 1.
                        ButtonSuccess.Name = "BtnSuccess_" + row.Vn;
                        ButtonSuccess.Content = "เสร็จสิ้น";
                        ButtonSuccess.Margin = new Thickness(5, txt.Margin.Top, txt.Margin.Right, txt.Margin.Bottom);
                        ButtonSuccess.Style = (Style)Application.Current.Resources["DefaultButton"];
                        ButtonSuccess.Background = Brushes.Green;
                        ButtonSuccess.Foreground = Brushes.White;
                        ButtonSuccess.FontFamily = new FontFamily("Kanit");
                        ButtonSuccess.Click += ButtonSuccess_Click;
                        StackPnl.Children.Add(ButtonSuccess);

                        StackPnl.Margin = new Thickness(5, 5, 0, 0);
                        StackList.Children.Add(StackPnl);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the log instead of shown in a message box, so a failing
                // 3-second refresh does not keep raising dialogs. The list stays empty after such
                // a failure.
                conn.WriteLog(ex.ToString());
            }
        }


        private void NextQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(roomDiagId))
                {
                    ApiOpdQueueDiagCall apiOpdQueueDiagCall = new ApiOpdQueueDiagCall();
                    // Asks the server to call the next queue entry for the room. Which entry is
                    // chosen is decided by the server, not here. The list is then reloaded to show
                    // the new status.
                    apiOpdQueueDiagCall.PostOpdQueueDiagCallCallQueueNext(roomDiagId);

                    LoadListQueue(roomDiagId);

                    MessageTxtb.Text = "เรียกคิวแล้ว";
                }
                else
                {
                    MessageTxtb.Text = "";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        ////update by Vn and call queue again
        private void CallQueueByVn(string vn)
        {
            MessageTxtb.Text = "";
            try
            {
                // Shows a message when the visit number is empty or no room is chosen. In either
                // case no call is sent.
                if (string.IsNullOrEmpty(vn))
                {
                    MessageTxtb.Text = "ไม่พบ vn";
                }
                else if (string.IsNullOrEmpty(roomDiagId))
                {
                    MessageTxtb.Text = "กรุณาเลือกห้อง";
                }
                else
                {
                    ApiOpdQueueDiagCall apiOpdQueueDiagCall = new ApiOpdQueueDiagCall();
                    // Calls this one visit by its number. The room is not sent, so the roomDiagId
                    // check above only decides whether to act and which list to reload.
                    apiOpdQueueDiagCall.PostOpdQueueDiagCallCallQueue(vn);

                    MessageTxtb.Text = "บันทึกเรียบร้อย";
                    LoadListQueue(roomDiagId);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ButtonCallQueue_Click(object sender, EventArgs e)
        {

            // The sender is the per-row call button built in LoadListQueue. Its Name holds the
            // visit number after the first '_'.
            Button btn = (sender as Button);
            if (!string.IsNullOrEmpty(roomDiagId))
            {
                string[] wordVn = btn.Name.ToString().Split('_');
                if (wordVn.Length > 0)
                {
                    CallQueueByVn(wordVn[1].ToString());
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                MessageBox.Show("กรุณาเลือก ห้อง");
            }


        }



        ////update by Vn and call queue wait again
        private void CallQueueWaitByVn(string vn)
        {
            MessageTxtb.Text = "";
            try
            {
                ApiOpdQueueDiag apiOpdQueueDiag = new ApiOpdQueueDiag();
                // Status "4" is the value LoadListQueue shows as waiting to be called again, with
                // the yellow button.
                apiOpdQueueDiag.PutUpdateStatus(vn, "4");

                MessageTxtb.Text = "บันทึกเรียบร้อย";
                LoadListQueue(roomDiagId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ButtonCallWait_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(roomDiagId))
            {
                Button button = (sender as Button);
                // The sender is the "ButtonCallWait_" button. Index 1 of the split is the visit
                // number.
                string[] wordVn = button.Name.Split('_');
                if (wordVn.Length > 0)
                {
                    CallQueueWaitByVn(wordVn[1].ToString());
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                MessageBox.Show("กรุณาเลือก ห้อง");
            }
        }

        private void UpdateSuccessByVn(string vn)
        {
            MessageTxtb.Text = "";
            try
            {
                ApiOpdQueueDiag apiOpdQueueDiag = new ApiOpdQueueDiag();
                // Status "3" marks the visit as done. The reload shows whatever rows the server
                // still returns for the room.
                apiOpdQueueDiag.PutUpdateStatus(vn, "3");

                MessageTxtb.Text = "บันทึกเรียบร้อย";
                LoadListQueue(roomDiagId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        protected void ButtonSuccess_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(roomDiagId))
            {
                Button button = (sender as Button);
                // The sender is the "BtnSuccess_" button. Splitting on '_' gives the visit number
                // at index 1.
                string[] wordVn = button.Name.Split('_');
                if (wordVn.Length > 0)
                {
                    UpdateSuccessByVn(wordVn[1].ToString());
                }
                else
                {
                    MessageBox.Show("ไม่พบรายการ");
                }
            }
            else
            {
                MessageBox.Show("กรุณาเลือก ห้อง");
            }
        }


        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the SelectQueue window before closing this one. Closing also stops the timer
            // through the Closed handler set in the constructor.
            SelectQueue selectQueue = new SelectQueue();
            selectQueue.Show();
            this.Close();
        }

        private void OpenCallHisBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BoxLimit_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the list when the element loads, using whatever room is current. The list
            // stays empty if roomDiagId is still unset.
            LoadListQueue(roomDiagId);
        }

    }

}
