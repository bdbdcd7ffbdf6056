/*
 * A pharmacy calling window that binds this workstation to a room and service point and calls up
 * to five patients at once, each typed as an HN or a queue number. The constructor looks up saved
 * settings by computer name and restores the room, service point and lookup mode. Later combo and
 * radio-button changes write each choice back under the same name. CallQueueBtn_Click resolves
 * every filled box to a Vn, reports the misses, then hands each Vn to CallQueueByVn, which posts
 * the call and clears the matching box on success. The shared RoomCode field must be non-empty
 * before any call is made.
 */
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for PharmacyCallPridafen.xaml
    /// </summary>
    public partial class PharmacyCallPridafen : Window
    {
        /// <summary>
        /// Set by the constructor from the saved settings or by RoomCbo_SelectionChanged. It stays
        /// null when nothing was saved and becomes empty when the first combo entry is picked;
        /// CallQueueBtn_Click refuses to call in either case.
        /// </summary>
        public string RoomCode;
        SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        Peldevio.SystemSetting systemSetting = new Peldevio.SystemSetting();
        SharedServiceClient.Peldevio.ApiPharmacyQueue apiPharmacyQueue = new SharedServiceClient.Peldevio.ApiPharmacyQueue();

        SharedClass.MivoLio.SharedSystemSetting sharedSystemSetting = new SharedClass.MivoLio.SharedSystemSetting();
        SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue sharedPharmacyPridafenQueue = new SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue();

        /// <summary>
        /// Started only by the constructor when a saved room exists; each 3-second tick wipes
        /// MessageTxtb, so a success message shows for at most one interval.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Key for every client-service lookup and update: the part of the machine name before the
        /// first dot, e.g. "PHARM01.local" gives "PHARM01", and a name with no dot is used whole.
        /// </summary>
        string COMPUTER_NAME = "";

        public PharmacyCallPridafen()
        {
            InitializeComponent();

            try
            {
                Peldevio.Room r = new Peldevio.Room();
                // The room list must be filled before the saved room name is selected below,
                // otherwise there is no entry to match.
                r.LoadRoomPharmacyCbo(RoomCbo);

                String[] spearator = { "." };
                String[] strlist = System.Environment.MachineName.Split(spearator, StringSplitOptions.None);
                COMPUTER_NAME = strlist[0].ToString();

                SharedClass.MivoLio.SharedClientService sharedClientService = new SharedClass.MivoLio.SharedClientService();
                SharedServiceClient.Peldevio.ApiClientService apiClientService = new SharedServiceClient.Peldevio.ApiClientService();

                // Saved settings for this computer; when they carry no RoomCode, nothing below is
                // restored and the message timer is never started.
                sharedClientService = apiClientService.GetClientServiceByComputerName(COMPUTER_NAME);

                if (!string.IsNullOrEmpty(sharedClientService.RoomCode))
                {
                    RoomCode = sharedClientService.RoomCode;
                    RoomCbo.SelectedItem = sharedClientService.RoomName;

                    // Index 0 is never accepted as a real choice anywhere in this window, so
                    // service points load only when the saved name matched a later entry.
                    if (RoomCbo.SelectedIndex > 0)
                    {
                        Peldevio.ServicePoint servicePoint = new Peldevio.ServicePoint();
                        servicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, RoomCode);

                        if (!string.IsNullOrEmpty(sharedClientService.ServiceName))
                        {
                            ServicePointCbo.SelectedItem = sharedClientService.ServiceName;
                        }
                    }

                    // UseHn false means the boxes hold queue numbers, true means they hold HNs;
                    // the checked radio button is later turned into the flag passed to each
                    // lookup.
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

                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                    dispatcherTimer.Start();
                }
            }
            catch (Exception ex)
            {
                // Any setup failure is only shown; the window still opens with whatever was loaded
                // before the exception.
                MessageBox.Show(ex.Message);
            }
        }

        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            MessageTxtb.Text = "";
        }


        /// <summary>
        /// Clears all five input boxes without calling or saving anything.
        /// </summary>
        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            HnTxtb.Text = "";
            HnTxtb2.Text = "";
            HnTxtb3.Text = "";
            HnTxtb4.Text = "";
            HnTxtb5.Text = "";
        }

        private void RoomCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Picking a real room resolves its code by display name and saves it for this
                // computer so the next launch restores it; picking entry 0 clears RoomCode and the
                // service point list, which blocks calling.
                if (RoomCbo.SelectedIndex > 0)
                {
                    SharedServiceClient.Peldevio.ApiRoom apiRoom = new SharedServiceClient.Peldevio.ApiRoom();
                    SharedClass.MivoLio.SharedRoom sharedRoom = new SharedClass.MivoLio.SharedRoom();

                    sharedRoom = apiRoom.GetRoomByRoomName(RoomCbo.SelectedItem.ToString());

                    RoomCode = sharedRoom.RoomCode;

                    SharedServiceClient.Peldevio.ApiClientService apiClientService = new SharedServiceClient.Peldevio.ApiClientService();

                    apiClientService.UpdateRoomCode(COMPUTER_NAME, sharedRoom.RoomCode);

                    Peldevio.ServicePoint servicePoint = new Peldevio.ServicePoint();
                    // Service points are reloaded for the new room, so a service point has to be
                    // picked again before calling.
                    servicePoint.LoadServicePointCboByRoomCode(ServicePointCbo, sharedRoom.RoomCode);


                }
                else
                {
                    RoomCode = "";
                    ServicePointCbo.Items.Clear();
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ServicePointCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SharedServiceClient.Peldevio.ApiClientService apiClientService = new SharedServiceClient.Peldevio.ApiClientService();

            try
            {
                // The service point name is saved for this computer only when a real entry (index
                // above 0) is chosen.
                if (ServicePointCbo.SelectedIndex > 0)
                {
                    apiClientService.UpdateServiceName(COMPUTER_NAME, ServicePointCbo.SelectedItem.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode changes are saved at once; the lookup itself reads UseHnRbtn at call time, not the
        /// saved value.
        /// </summary>
        private void UseQueueRbtn_Click(object sender, RoutedEventArgs e)
        {
            SharedServiceClient.Peldevio.ApiClientService apiClientService = new SharedServiceClient.Peldevio.ApiClientService();

            apiClientService.UpdateUseHn(COMPUTER_NAME, false);
        }

        private void UseHnRbtn_Click(object sender, RoutedEventArgs e)
        {
            SharedServiceClient.Peldevio.ApiClientService apiClientService = new SharedServiceClient.Peldevio.ApiClientService();

            apiClientService.UpdateUseHn(COMPUTER_NAME, true);
        }

        private void CallQueueBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a room code nothing is looked up and the user is asked to choose a room.
                if (!string.IsNullOrEmpty(RoomCode))
                {
                    bool useHn = false;

                    if (UseHnRbtn.IsChecked == true)
                    {
                        useHn = true;
                    }

                    #region "Get Data"

                    SharedServiceClient.Peldevio.Pridafen.ApiPharmacyPridafenQueue servicePridafenQueue = new SharedServiceClient.Peldevio.Pridafen.ApiPharmacyPridafenQueue();


                    string vn = "";
                    string vn2 = "";
                    string vn3 = "";
                    string vn4 = "";
                    string vn5 = "";

                    string msg = "";
                    string msg2 = "";
                    string msg3 = "";
                    string msg4 = "";
                    string msg5 = "";

                    // Each of the five boxes is handled the same way: a non-empty box is looked up
                    // with the current mode; a result with a Vn is kept for calling, otherwise a
                    // message is built from the box text plus the not-found suffix. Example: box 1
                    // finds a visit and box 2 holding "123" does not, so vn is set and msg2 starts
                    // with "123-".
                    if (!string.IsNullOrEmpty(HnTxtb.Text))
                    {
                        // Only the first box stores its result in the shared field; boxes 2 to 5
                        // use locals.
                        sharedPharmacyPridafenQueue = servicePridafenQueue.GetPharmacyPridafenQueueByHnOrQueue(HnTxtb.Text, useHn);

                        if (!string.IsNullOrEmpty(sharedPharmacyPridafenQueue.Vn))
                        {
                            vn = sharedPharmacyPridafenQueue.Vn;
                        }
                        else
                        {
                            msg = HnTxtb.Text + "-ไม่พบรายการคิว";
                        }
                    }

                    if (!string.IsNullOrEmpty(HnTxtb2.Text))
                    {
                        SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue sharedPharmacyPridafenQueue2 = new SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue();
                        sharedPharmacyPridafenQueue2 = servicePridafenQueue.GetPharmacyPridafenQueueByHnOrQueue(HnTxtb2.Text, useHn);

                        if (!string.IsNullOrEmpty(sharedPharmacyPridafenQueue2.Vn))
                        {
                            vn2 = sharedPharmacyPridafenQueue2.Vn;
                        }
                        else
                        {
                            msg2 = HnTxtb2.Text + "-ไม่พบรายการคิว";
                        }
                    }

                    if (!string.IsNullOrEmpty(HnTxtb3.Text))
                    {
                        SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue sharedPharmacyPridafenQueue3 = new SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue();
                        sharedPharmacyPridafenQueue3 = servicePridafenQueue.GetPharmacyPridafenQueueByHnOrQueue(HnTxtb3.Text, useHn);

                        if (!string.IsNullOrEmpty(sharedPharmacyPridafenQueue3.Vn))
                        {
                            vn3 = sharedPharmacyPridafenQueue3.Vn;
                        }
                        else
                        {
                            msg3 = HnTxtb3.Text + "-ไม่พบรายการคิว";
                        }
                    }

                    if (!string.IsNullOrEmpty(HnTxtb4.Text))
                    {
                        SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue sharedPharmacyPridafenQueue4 = new SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue();
                        sharedPharmacyPridafenQueue4 = servicePridafenQueue.GetPharmacyPridafenQueueByHnOrQueue(HnTxtb4.Text, useHn);

                        if (!string.IsNullOrEmpty(sharedPharmacyPridafenQueue4.Vn))
                        {
                            vn4 = sharedPharmacyPridafenQueue4.Vn;
                        }
                        else
                        {
                            msg4 = HnTxtb4.Text + "-ไม่พบรายการคิว";
                        }
                    }

                    if (!string.IsNullOrEmpty(HnTxtb5.Text))
                    {
                        SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue sharedPharmacyPridafenQueue5 = new SharedClass.MivoLio.Pridafen.SharedPharmacyPridafenQueue();
                        sharedPharmacyPridafenQueue5 = servicePridafenQueue.GetPharmacyPridafenQueueByHnOrQueue(HnTxtb5.Text, useHn);

                        if (!string.IsNullOrEmpty(sharedPharmacyPridafenQueue5.Vn))
                        {
                            vn5 = sharedPharmacyPridafenQueue5.Vn;
                        }
                        else
                        {
                            msg5 = HnTxtb5.Text + "-ไม่พบรายการคิว";
                        }
                    }

                    // All misses appear in one message box, joined with no separator. Only the
                    // boxes that missed are cleared; boxes that matched keep their text until
                    // their call succeeds.
                    if (!string.IsNullOrEmpty(msg) || !string.IsNullOrEmpty(msg2) || !string.IsNullOrEmpty(msg3) || !string.IsNullOrEmpty(msg4) || !string.IsNullOrEmpty(msg5))
                    {
                        MessageBox.Show(msg + msg2 + msg3 + msg4 + msg5);
                        if (!string.IsNullOrEmpty(msg))
                        {
                            HnTxtb.Text = "";
                        }

                        if (!string.IsNullOrEmpty(msg2))
                        {
                            HnTxtb2.Text = "";
                        }

                        if (!string.IsNullOrEmpty(msg3))
                        {
                            HnTxtb3.Text = "";
                        }

                        if (!string.IsNullOrEmpty(msg4))
                        {
                            HnTxtb4.Text = "";
                        }

                        if (!string.IsNullOrEmpty(msg5))
                        {
                            HnTxtb5.Text = "";
                        }
                    }

                    #endregion


                    // Calls run in box order 1 to 5, and only after every lookup has finished; the
                    // box number tells CallQueueByVn which box to clear.
                    if (!string.IsNullOrEmpty(vn))
                    {
                        CallQueueByVn(vn, RoomCode, "1");
                    }

                    if (!string.IsNullOrEmpty(vn2))
                    {
                        CallQueueByVn(vn2, RoomCode, "2");
                    }

                    if (!string.IsNullOrEmpty(vn3))
                    {
                        CallQueueByVn(vn3, RoomCode, "3");
                    }

                    if (!string.IsNullOrEmpty(vn4))
                    {
                        CallQueueByVn(vn4, RoomCode, "4");
                    }

                    if (!string.IsNullOrEmpty(vn5))
                    {
                        CallQueueByVn(vn5, RoomCode, "5");
                    }
                }
                else
                {
                    MessageBox.Show("กรุณาเลือก ห้อง");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Calls one visit to the selected counter; boxNumber is the box number "1" to "5" and picks
        /// which box to clear when the call succeeds. Any other value calls the visit but clears
        /// nothing.
        /// </summary>
        private void CallQueueByVn(string vn, string roomCode, string boxNumber)
        {
            // The status text is reset at the start of every call, so after several calls it
            // reflects only the last one.
            MessageTxtb.Text = "";

            try
            {
                // Both a real service point and a Vn are required; when one is missing, the
                // service point check is reported first.
                if (ServicePointCbo.SelectedIndex > 0 && !string.IsNullOrEmpty(vn))
                {
                    SharedServiceClient.Peldevio.Pridafen.ApiPharmacyPridafenQueue apiPridafenQueue = new SharedServiceClient.Peldevio.Pridafen.ApiPharmacyPridafenQueue();
                    SharedServiceClient.Peldevio.Pridafen.ApiPharmacyPridafenCall apiPharmacyCall = new SharedServiceClient.Peldevio.Pridafen.ApiPharmacyPridafenCall();

                    apiPridafenQueue.GetPharmacyQueuePridafenByVn(vn);

                    // The call is posted with the Vn, the room code and the service point name as
                    // displayed in the combo. RestSharp reports IsSuccessful only when a response
                    // arrived with a 2xx status.
                    IRestResponse response = apiPharmacyCall.UpdateCallQueue(vn, roomCode, ServicePointCbo.SelectedItem.ToString());

                    if (response.IsSuccessful)
                    {
                        // Only a box number from "1" to "5" clears a box; the success text is set
                        // whatever the number.
                        if (boxNumber == "1")
                        {
                            HnTxtb.Text = "";
                        }

                        if (boxNumber == "2")
                        {
                            HnTxtb2.Text = "";
                        }

                        if (boxNumber == "3")
                        {
                            HnTxtb3.Text = "";
                        }

                        if (boxNumber == "4")
                        {
                            HnTxtb4.Text = "";
                        }

                        if (boxNumber == "5")
                        {
                            HnTxtb5.Text = "";
                        }

                        MessageTxtb.Text = "บันทึกเรียบร้อย";
                    }
                    else
                    {
                        // On a failed call the raw response body is shown and the box keeps its
                        // text, so the call can be retried.
                        MessageBox.Show(response.Content.ToString());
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
                // Exceptions are caught per call, so a failure for one box does not stop
                // CallQueueBtn_Click from calling the remaining boxes.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
