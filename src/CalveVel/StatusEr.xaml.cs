/*
 * Shows a room's ER statuses as checkboxes for one Vn and saves the ticked ones into
 * service_time_er with a time_out deadline. LoadStatus builds the list and pre-ticks statuses
 * already recorded. CheckBox_Checked keeps _id and time in step with the ticks, and
 * SuccessBtn_Click writes each pair with checkout "1" through InsertAndUpdateStatusEr. A
 * two-second timer sets checkout back to "0" for the Vn and room while checktimeout finds no row
 * still before its time_out.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for StatusEr.xaml
    /// </summary>
    public partial class StatusEr : Window
    {
        SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private CalveVel.Peldevio.PeldevioSetting peldevioSetting = new CalveVel.Peldevio.PeldevioSetting();

        /// <summary>
        /// Parallel lists: entry i pairs a StatusId with the minutes taken from its StatusTime.
        /// name gathers status names in load order.
        /// </summary>
        public List<string> _id = new List<string>();
        public List<string> time = new List<string>();
        public List<string> name = new List<string>();

        public string Room, Vn;
        public StatusEr(string RoomCode, string vn)
        {
            InitializeComponent();

            // Ticks run on this window's dispatcher, so the first one comes after the constructor
            // has assigned Room and Vn.
            dispatcherTimer.Tick += new EventHandler(
                 dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
            Room = RoomCode;
            Vn = vn;
            LoadStatus(RoomCode);

        }


        protected void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Room))
            {
                // Empty or null means no row for the Vn still has a time_out after the database's
                // current time; every such tick rewrites checkout '0'.
                if (string.IsNullOrEmpty(this.checktimeout()))
                {
                    this.UpdateCheckOut("0");
                }
            }
            


        }

        private void LoadStatus(string roomcode)
        {
            try
            {
                SharedClass.MivoLio.SharedErQueue sharedErQueue = new SharedClass.MivoLio.SharedErQueue();
                List<SharedClass.MivoLio.SharedErQueue> sharedErQueuelist = sharedErQueue.GetServieStatusByRoomCode(roomcode);
                // Rows already recorded for the Vn; one whose CheckOutId equals a StatusId
                // pre-ticks that box below.
                List<SharedClass.MivoLio.SharedErQueue> timeoutQueueLit = sharedErQueue.GetCheckTimeOut(Vn);

                SharedClass.MivoLio.SharedErQueueCall sharedErQueueCall = new SharedClass.MivoLio.SharedErQueueCall();
                sharedErQueueCall.GetSharedErQueueCallsByRoomCode(roomcode, "");

                foreach (var datalits in sharedErQueuelist)
                {

                    var newEntries = new CheckBox();
                    StackPanel sp1 = new StackPanel();
                    Thickness margin = newEntries.Margin;

                    sp1.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    // CheckBox_Checked reads the StatusId back from this name and the time from
                    // DataContext.
                    newEntries.Name = "chkname_" + datalits.StatusId;
                    newEntries.DataContext = datalits.StatusTime;
                    newEntries.FontSize = 18;
                    newEntries.FontWeight = FontWeight.FromOpenTypeWeight(400);
                    newEntries.BorderBrush = Brushes.Green;
                    newEntries.Content = datalits.StatusName;
                    sp1.Children.Add(newEntries);
                    margin.Top = 5;
                    sp1.Margin = margin;
                    StackList.Children.Add(sp1);

                    name.Add(datalits.StatusName);
                    foreach (var itemTimeOut in timeoutQueueLit)
                    {
                        if (newEntries.Name == "chkname_" + itemTimeOut.CheckOutId)
                        {
                            newEntries.IsChecked = true;
                        }
                    }
                    // The handlers are attached after IsChecked is set, so statuses that are
                    // already recorded are not added to _id and time.
                    newEntries.Checked += new RoutedEventHandler(this.CheckBox_Checked);
                    newEntries.Unchecked += new RoutedEventHandler(this.CheckBox_Checked);


                }


            }
            catch (Exception ex)
            {
                // A failure is logged and the rows built before it remain.
                conn.WriteLog(ex.ToString());
            }
        }


        private void SuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // _id and time are appended together in CheckBox_Checked, so index i pairs a
                // status with its minutes. Unchecking a box removes its entry.
                for (int i = 0; i < _id.Count; i++)
                {
                    this.InsertAndUpdateStatusEr(Vn, _id[i], time[i], "1", Room);
                }
                MessageBox.Show("บันทึกสำเร็จ");

                this.Close();
            }
            catch (Exception ex)
            {
                // Reached when a write throws: statuses before the failing index stay saved and
                // the window stays open.
                conn.WriteLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Serves both Checked and Unchecked. An existing entry is removed, and one is appended
        /// only when the box is ticked, so each StatusId appears at most once and a re-tick moves
        /// it to the end. Boxes ticked by LoadStatus are not in the lists, so unticking them saves
        /// nothing.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb1 = sender as CheckBox;

            bool value1 = (bool)cb1.IsChecked;
           
            // keys[1] is the text after the first underscore, which is the whole StatusId unless
            // it contains one. The minutes are StatusTime's second ':' field, so "00:30:00" gives
            // "30"; a value with no ':' makes statusTimeParts[1] throw.
            string[] keys = cb1.Name.Split('_');
            string[] statusTimeParts = cb1.DataContext.ToString().Split(':');

            int index = _id.IndexOf(keys[1]);
            if (index >= 0)
            {
                _id.RemoveAt(index);
                time.RemoveAt(index);
            }
            if (value1)
            {
                _id.Add(keys[1]);
                time.Add(statusTimeParts[1]);
            }
        }
        private void UpdateCheckOut(string checkout)
        {
            // Matches every row for this Vn and room, not one status.
            conn.PeldevioSqlCommand(@"UPDATE service_time_er SET checkout='" + EscapeSql(checkout) + "' WHERE vn='" + EscapeSql(Vn) + "' AND room_code='" + EscapeSql(Room) + "';");
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Filters by Vn only, so a pending row in any room keeps the result non-empty.
        /// </summary>
        public string checktimeout()
        {
            return conn.PeldevioSelectField(@"SELECT se.status_id AS id FROM service_time_er se where se.vn = '" + EscapeSql(Vn) + "' AND curtime() < se.time_out;", "id");
            
        }

        /// <summary>
        /// Doubles backslashes and single quotes so values fit inside the quoted literals: O'Neil
        /// becomes O''Neil. Null stays null and concatenates as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

       
        protected void InsertAndUpdateStatusEr(string vn, string statusId, string time, string checkout, string roomCode)
        {
            try
            {

                DateTime currentDateTime = DateTime.Now;
                // Round-trips through "HH:mm:ss" to keep today's date with whole seconds; 10:15:42
                // plus "30" minutes gives 10:45:42. Only the time of day is written, so 23:50:00
                // plus 30 becomes 00:20:00.
                currentDateTime = DateTime.Parse(currentDateTime.ToString("HH:mm:ss"));
                DateTime timeneo = currentDateTime.AddMinutes(Convert.ToDouble(time));



                // One row per Vn, status and room: a match is updated through its status_id,
                // otherwise a row is inserted.
                string existingStatusId = conn.PeldevioSelectField(@"SELECT e.status_id AS id FROM service_time_er e where e.vn = '" + EscapeSql(vn) + @"' 
                    AND e.status_er_id = '" + EscapeSql(statusId) + "' AND room_code='" + EscapeSql(roomCode) + "';", "id");

                if (!string.IsNullOrEmpty(existingStatusId))
                {

                    conn.PeldevioSqlCommand(@"UPDATE service_time_er SET status_er_id='" + EscapeSql(statusId) + @"',
                    time_out='" + timeneo.ToString("HH:mm:ss") + "',checkout='" + EscapeSql(checkout) + @"'
                    WHERE 
                    room_code='" + EscapeSql(roomCode) + @"' 
                    AND status_id='" + EscapeSql(existingStatusId) + @"';");

                }
                else
                {

                    conn.PeldevioSqlCommand(@"INSERT INTO service_time_er(vn,status_er_id,time_out,checkout,room_code) VALUES (
                    '" + EscapeSql(vn) + @"',
                    '" + EscapeSql(statusId) + @"',
                    '" + timeneo.ToString("HH:mm:ss") + @"',
                    '" + EscapeSql(checkout) + @"',
                    '" + EscapeSql(roomCode) + @"'
                    );");

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // Rethrown so SuccessBtn_Click stops its loop and reports the error.
                throw;
            }

        }
    }
}
