/*
 * Manages the time slots of online menus in online_menu_time. Each slot has a start, a finish and
 * a limited_service number, and may be tied to a menu_details_id row. Save methods validate the
 * input, reject a start time that falls inside another live slot, write the row, and confirm it by
 * reading it back. Reads keep only slots whose status_delete_menu is '0'; two of the kiosk reads
 * also require an open menu and pass each slot through SharedOnlineQueue. Deletes never remove
 * rows: they set status_delete_menu to '1' for one slot, a whole menu, or the slots of details
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOnlineMenuTime
    {
        /// <summary>
        /// Every read here stores its result table in conn.dataSql and iterates that field.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        private String menuTimeId;
        private String menuName;
        private String menuId;
        private String timeStart;
        private String timeFinish;
        /// <summary>
        /// Holds the slot's limited_service value. SumMenuTimeByMenuDetailsId adds these values up
        /// for each details row.
        /// </summary>
        private Int32 limitedService;
        /// <summary>
        /// Filled only by the two reads that select the computed time_ column, which holds start
        /// and finish joined by a dash.
        /// </summary>
        private String time_;
        private String menuDocterId;
        private String message;

        public String MenuTimeId
        {
            get { return menuTimeId; }
            set { menuTimeId = value; }
        }

        public String MenuId
        {
            get { return menuId; }
            set { menuId = value; }
        }

        public String TimeStart
        {
            get { return timeStart; }
            set { timeStart = value; }
        }

        public String TimeFinish
        {
            get { return timeFinish; }
            set { timeFinish = value; }
        }

        public Int32 LimitedService
        {
            get { return limitedService; }
            set { limitedService = value; }
        }

        public String MenuName
        {
            get { return menuName; }
            set { menuName = value; }
        }

        public String Time_
        {
            get { return time_; }
            set { time_ = value; }
        }

        public String MenuDocterId
        {
            get { return menuDocterId; }
            set { menuDocterId = value; }
        }

        public String Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Counts the menu's live slots. There is no catch here, so a parse failure reaches the
        /// caller.
        /// </summary>
        public Int32 GetCountOnlineMenuTimeByMenuId(String menuId)
        {
            return Int32.Parse(conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM online_menu_time WHERE menu_id='" + conn.ReplaceStringToSql(menuId) + "' AND status_delete_menu ='0'; ", "cc"));
        }

        /// <summary>
        /// Lists the menu's live slots by start time. TIME_FORMAT cuts the times to hours and
        /// minutes, so 08:30:00 becomes "08:30". Int32.Parse throws on a NULL limited_service; the
        /// catch logs the error and returns the slots mapped before that row.
        /// </summary>
        public List<SharedOnlineMenuTime> GetOnlineMenuTimesByMenuId(String menuId)
        {
            List<SharedOnlineMenuTime> list = new List<SharedOnlineMenuTime>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT o.*,TIME_FORMAT(o.time_start,'%H:%i') AS _time_start,"
                + "TIME_FORMAT(o.time_finish,'%H:%i') AS _time_finish FROM online_menu_time o "
                + "WHERE o.menu_id='" + conn.ReplaceStringToSql(menuId) + "' AND o.status_delete_menu='0' ORDER BY o.time_start; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOnlineMenuTime
                    {
                        MenuTimeId = row["menu_time_id"].ToString(),
                        MenuId = row["menu_id"].ToString(),
                        TimeStart = row["_time_start"].ToString(),
                        TimeFinish = row["_time_finish"].ToString(),
                        LimitedService = Int32.Parse(row["limited_service"].ToString())
                    });
                }
            }
            catch(Exception er)
            {
                conn.WriteLog(er.ToString());
            }
            return list;
        }

        /// <summary>
        /// Loads one live slot. TimeStart is read from the raw time_start column and TimeFinish
        /// from the formatted _time_finish alias. With no match, every property keeps its default:
        /// null strings and 0.
        /// </summary>
        public SharedOnlineMenuTime GetOnlineMenuTimeByMenuTimeId(String menuTimeId)
        {
            SharedOnlineMenuTime onlineMenuTime = new SharedOnlineMenuTime();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.*,"
                + "TIME_FORMAT(t.time_start,'%H:%i:%s') AS _time_start,"
                + "TIME_FORMAT(t.time_finish,'%H:%i:%s') AS _time_finish "
                + "FROM online_menu_time t "
                + "WHERE t.menu_time_id='" + conn.ReplaceStringToSql(menuTimeId) + "' AND t.status_delete_menu ='0'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    onlineMenuTime.MenuTimeId = row["menu_time_id"].ToString();
                    onlineMenuTime.MenuId = row["menu_id"].ToString();
                    onlineMenuTime.TimeStart = row["time_start"].ToString();
                    onlineMenuTime.TimeFinish = row["_time_finish"].ToString();
                    String temp_limited_service = row["limited_service"].ToString();
                    // DBNull converts to an empty string, so this check also turns a NULL
                    // limited_service into 0.
                    if (String.IsNullOrEmpty(temp_limited_service)) { temp_limited_service = "0"; }
                    onlineMenuTime.LimitedService = Int32.Parse(temp_limited_service);
                }
            }
            catch (Exception er)
            {
                conn.WriteLog(er.ToString());
            }
            return onlineMenuTime;
        }

        //get online menu time by date service use kiosk
        public List<SharedOnlineMenuTime> GetOnlineMenuTimeByDateServiceAndMenuId(String dateService, String menuId)
        {
            // Lists the slots a kiosk can offer for one service date. The menu must be open, the
            // slot must be live, and the date's weekday must be one of the menu's open days.
            // dateService must be a date string MySQL can read.
            List<SharedOnlineMenuTime> list = new List<SharedOnlineMenuTime>();
            try
            {
                SharedOnlineQueue onlineQueue = new SharedOnlineQueue();
                //format date day name
                String day = conn.PeldevioSelectField("SELECT DATE_FORMAT('" + conn.ReplaceStringToSql(dateService) + "', '%a') AS cc;", "cc");
                // DATE_FORMAT with %a returns the abbreviated weekday name, for example Mon, which
                // joins through kiosk_day.day_format to the day codes in online_menu_open. The
                // date window keeps dateService strictly after today and less than 30 days ahead:
                // taking today as day 0, day 29 passes while day 0 and day 30 fail.
                conn.dataSql = conn.PeldevioGetDataSql(""+ 
                    "\r\n                    SELECT t.*,m.menu_name "+
                    "\r\n                    FROM online_menu_time t "+
                    "\r\n                    INNER JOIN online_menu m ON m.menu_id=t.menu_id "+
                    "\r\n                    INNER JOIN online_menu_open o ON o.menu_id=m.menu_id "+
                    "\r\n                    INNER JOIN kiosk_day d ON d.day_code=o.day_code AND d.day_format='"+conn.ReplaceStringToSql(day)+"' "+
                    "\r\n                    WHERE t.menu_id='"+conn.ReplaceStringToSql(menuId)+"' AND m.status_open='1' AND t.status_delete_menu='0' "+
                    "\r\n                    AND '"+ conn.ReplaceStringToSql(dateService) +"' > CURDATE() AND CURDATE() > ('" + conn.ReplaceStringToSql(dateService) + "' - INTERVAL 30 day) "+//set round date queue
                    "\r\n                    ORDER BY t.time_start;"+
                    "\r\n                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // A slot is kept only when GetStatusLimitedQueueByDateServiceAndAndMenuTimeId
                    // returns true for this date and slot id. Times here keep the raw column text,
                    // not the hour-minute form.
                    if (onlineQueue.GetStatusLimitedQueueByDateServiceAndAndMenuTimeId(dateService,
                        row["menu_time_id"].ToString()))
                    {
                        list.Add(new SharedOnlineMenuTime
                        {
                            MenuTimeId = row["menu_time_id"].ToString(),
                            MenuId = row["menu_id"].ToString(),
                            MenuName = row["menu_name"].ToString(),
                            TimeStart = row["time_start"].ToString(),
                            TimeFinish = row["time_finish"].ToString(),
                            LimitedService = Int32.Parse(row["limited_service"].ToString())
                        });
                    }
                }
            }
            catch(Exception er)
            {
                conn.WriteLog(er.ToString());
            }
            return list;
        }

        //get online menu time appointment by date service use kiosk
        public List<SharedOnlineMenuTime> GetOnlineMenuTimeAppointmentByDateServiceAndMenuId(String menuId, String menuDetailsId)
        {
            // Lists the live slots of one details row for an open menu. The service date passed to
            // the queue check comes from online_menu_details.date, not from a parameter. GROUP BY
            // menu_time_id yields one row per slot, and time_ reads like 08:00:00-09:00:00.
            List<SharedOnlineMenuTime> list = new List<SharedOnlineMenuTime>();
            try
            {
                SharedOnlineQueue onlineQueue = new SharedOnlineQueue();
                conn.dataSql = conn.PeldevioGetDataSql(""+ 
                    "\r\n                    SELECT t.*,m.menu_name , concat(t.time_start ,'-',t.time_finish) AS time_,d.date AS dateservice " +
                    "\r\n                    FROM online_menu_time t " +
                    "\r\n                    INNER JOIN online_menu m ON m.menu_id=t.menu_id " +
                    "\r\n                    INNER JOIN online_menu_details d ON d.menu_id = t.menu_id AND d.id = t.menu_details_id" +
                    "\r\n                    WHERE t.menu_id='"+conn.ReplaceStringToSql(menuId)+"' " +
                    "\r\n                    AND m.status_open='1' " +
                    "\r\n                    AND t.menu_details_id = '" + conn.ReplaceStringToSql(menuDetailsId) + "'"+  
                    "\r\n                    AND t.status_delete_menu='0' " +
                    "\r\n                    GROUP BY t.menu_time_id" +
                    "\r\n                    ORDER BY t.time_start;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Each row's own dateservice is passed to the queue check, so availability is
                    // decided for each slot separately.
                    if (onlineQueue.GetStatusLimitedQueueByDateServiceAndAndMenuTimeId(row["dateservice"].ToString(),
                        row["menu_time_id"].ToString()))
                    {
                        list.Add(new SharedOnlineMenuTime
                        {
                            MenuTimeId = row["menu_time_id"].ToString(),
                            MenuId = row["menu_id"].ToString(),
                            MenuName = row["menu_name"].ToString(),
                            TimeStart = row["time_start"].ToString(),
                            TimeFinish = row["time_finish"].ToString(),
                            LimitedService = Int32.Parse(row["limited_service"].ToString()),
                            Time_ = row["time_"].ToString()
                        });
                    }
                }
            }
            catch (Exception er)
            {
                conn.WriteLog(er.ToString());
            }
            return list;
        }


        //get online menu time by date id use kiosk
        public List<SharedOnlineMenuTime> GetOnlineTimeOnlineMenuTimeByMenuIdAndmenuDetailId(String menuId, String menudetailsId)
        {
            // Lists the live slots of a menu and details row with no open-flag, weekday or queue
            // check. There is no ORDER BY, so the order is whatever the database returns.
            List<SharedOnlineMenuTime> list = new List<SharedOnlineMenuTime>();
            try
            {   
                SharedOnlineQueue onlineQueue = new SharedOnlineQueue();
                conn.dataSql = conn.PeldevioGetDataSql(
                "\r\n                    SELECT t.*,concat(t.time_start ,'-',t.time_finish) AS time_ " +
                "\r\n                    FROM online_menu_time t"+
                "\r\n                    WHERE t.menu_id ='"+ conn.ReplaceStringToSql(menuId) +"'"+
                "\r\n                    AND t.menu_details_id ='" + conn.ReplaceStringToSql(menudetailsId) + "' " +
                "\r\n                    AND t.status_delete_menu ='0';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // MenuDocterId here receives menu_details_id, not a doctor column.
                    list.Add(new SharedOnlineMenuTime
                    {
                        MenuTimeId = row["menu_time_id"].ToString(),
                        MenuId = row["menu_id"].ToString(),
                        TimeStart = row["time_start"].ToString(),
                        TimeFinish = row["time_finish"].ToString(),
                        LimitedService = Int32.Parse(row["limited_service"].ToString()),
                        Time_ = row["time_"].ToString(),
                        MenuDocterId = row["menu_details_id"].ToString()
                    });
                }
            }
            catch (Exception er)
            {
                conn.WriteLog(er.ToString());
            }
            return list;
        }

        /// <summary>
        /// Soft-deletes one slot; the reads then skip it because they filter on status_delete_menu
        /// '0'.
        /// </summary>
        public void DeleteOnlineMenuTimeByMenuTimeId(String menuTimeId)
        {
            conn.PeldevioSqlCommand("UPDATE online_menu_time SET status_delete_menu='1' WHERE menu_time_id='" + conn.ReplaceStringToSql(menuTimeId) + "'; ");
        }

        /// <summary>
        /// Soft-deletes every slot of the menu, including slots tied to details rows.
        /// </summary>
        public void DeleteOnlineMenuTimeAllByMenuId(String menuId)
        {
            conn.PeldevioSqlCommand("UPDATE online_menu_time SET status_delete_menu='1' WHERE menu_id='" + conn.ReplaceStringToSql(menuId) + "'; ");
        }

        /// <summary>
        /// Finds the menu's details rows for one menu_docter_id, then soft-deletes the slots of
        /// each one with one UPDATE per details row. With two matching rows, ids 4 and 7, two
        /// updates run. An exception is logged and stops the remaining updates.
        /// </summary>
        public void DeleteDocterOnlineMenuTimeAllByMenuId(String menuId, String menuDocterId)
        {
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("" +
                    "\r\n                    SELECT id,menu_id,menu_docter_id ,status_delete_menu"+
                    "\r\n                    FROM online_menu_details WHERE menu_id ='" + conn.ReplaceStringToSql(menuId) + "' AND menu_docter_id ='" + conn.ReplaceStringToSql(menuDocterId) + "'");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    conn.PeldevioSqlCommand("UPDATE online_menu_time SET status_delete_menu='1' " +
                        "WHERE menu_id='" + conn.ReplaceStringToSql(menuId) + "'" +
                        " AND menu_details_id='" + row["id"].ToString() + "'; ");
                }
            }
            catch (Exception er)
            {
                conn.WriteLog(er.ToString());
            }
        }

        /// <summary>
        /// Soft-deletes the slots of one details row. The LEFT JOIN gives one row per slot. A
        /// details row with no slots still gives one row whose menu_time_id is DBNull;
        /// String.Format writes that as an empty string, so that UPDATE compares menu_time_id with
        /// ''.
        /// </summary>
        public void DeleteDocterOnlineMenuTimeAllByMenuIdDetailsId(String menuId, String id)
        {
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("" +
                    "\r\n                    SELECT d.*,t.menu_time_id " +
                    "\r\n                    FROM online_menu_details d" +
                    "\r\n                    LEFT JOIN online_menu_time  t ON d.id = t.menu_details_id" +
                    "\r\n                    WHERE d.id ='" + conn.ReplaceStringToSql(id) + "'");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    conn.PeldevioSqlCommand(String.Format("UPDATE online_menu_time SET status_delete_menu='1' " +
                        "WHERE menu_time_id='{0}'; ", row["menu_time_id"]));
                    
                }
            }
            catch (Exception er)
            {
                conn.WriteLog(er.ToString());
            }
        }

        //delete
        public SharedOnlineMenuTime fnDeleteOnlineMenuTimeByMenuTimeId(String menuTimeId)
        {
            // Soft-deletes one slot and reads the flag back without a status filter. Message is
            // "success" only when it reads "1", and stays null otherwise.
            SharedOnlineMenuTime shared = new SharedOnlineMenuTime();
            conn.PeldevioSqlCommand("UPDATE online_menu_time SET status_delete_menu='1' WHERE menu_time_id='" + conn.ReplaceStringToSql(menuTimeId) + "'; ");
            String statusDeleteMenu;
            statusDeleteMenu = conn.PeldevioSelectField("SELECT status_delete_menu AS cc FROM online_menu_time WHERE menu_time_id='" + conn.ReplaceStringToSql(menuTimeId) + "'", "cc");
            if (statusDeleteMenu == "1")
            {
                shared.Message = "success";
            }
            return shared;
        }

        /// <summary>
        /// Returns an empty string on success. Otherwise it returns a message for a missing menu
        /// id, a missing start or finish time, a start time inside another slot, or a row that
        /// cannot be found after the write.
        /// </summary>
        public String InsertTableOnlineMenuTime(String menuId,String timeStart
            ,String timeFinish, Int32 limitedService, String menuTimeId)
        {
            //menuTimeId pass id is update else insert database.
            String allert = "";
            if (String.IsNullOrEmpty(menuId))
            {
                allert = "ไม่พบ ID";
            }
            else if (String.IsNullOrEmpty(timeStart) || String.IsNullOrEmpty(timeFinish))
            {
                allert = "กรุณาระบุ ช่วงเวลา";
            }
            else if(String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.menu_time_id "
                +"FROM online_menu_time t "
                + "WHERE t.menu_id='" + conn.ReplaceStringToSql(menuId) + "' AND t.status_delete_menu='0' AND t.menu_time_id!='"+conn.ReplaceStringToSql(menuTimeId)+"'"
                + " AND ('"+conn.ReplaceStringToSql(timeStart)+"' BETWEEN t.time_start AND t.time_finish) ; ", "menu_time_id")))
            {
                // The write runs only when no other live slot of this menu, apart from the one
                // being edited, has a range containing timeStart, and BETWEEN includes both ends.
                // Against a slot of 08:00-09:00, a start of 09:00 is rejected and a start of 09:01
                // passes.
                if (String.IsNullOrEmpty(menuTimeId))
                {
                    // Slots added here get no menu_details_id;
                    // InsertTableOnlineMenuTimeMenuDetailsId is the variant that sets it.
                    conn.PeldevioSqlCommand("INSERT INTO online_menu_time(menu_id, time_start, time_finish,limited_service)"
                        +" VALUES('"+conn.ReplaceStringToSql(menuId)+"','"+conn.ReplaceStringToSql(timeStart)+"','"+conn.ReplaceStringToSql(timeFinish)+"',"
                        +String.Format("{0});",limitedService));
                }
                else
                {
                    conn.PeldevioSqlCommand("UPDATE online_menu_time SET "
                        +"time_start='"+conn.ReplaceStringToSql(timeStart)+"',time_finish='"+conn.ReplaceStringToSql(timeFinish)+"',"
                        +String.Format("limited_service={0} ",limitedService)
                        +"WHERE menu_time_id='"+conn.ReplaceStringToSql(menuTimeId)+"'; ");
                }

                // The insert gives back no id, so success is judged by finding a row of this menu
                // with the same start time afterwards. If none is found, the failure message
                // replaces the empty result.
                if (String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.menu_time_id FROM online_menu_time t "
                    + "WHERE t.menu_id='" + conn.ReplaceStringToSql(menuId) + "'"
                    + " AND t.time_start='" + conn.ReplaceStringToSql(timeStart) + "'; ", "menu_time_id")))
                {
                    allert = "บันทึกไม่สำเร็จ !!!";
                }
            }
            else
            {
                allert = "มีช่วงเวลานี้แล้ว";
            }
            return allert;
        }

        /// <summary>
        /// Follows the same flow as InsertTableOnlineMenuTime but scoped to one menu_details_id.
        /// The start-time test and the read-back only look at slots of that details row, so two
        /// details rows of one menu can hold the same hours. On success it returns "success", not
        /// an empty string.
        /// </summary>
        public String InsertTableOnlineMenuTimeMenuDetailsId(String menuId, String timeStart
            , String timeFinish, Int32 limitedService, String menuTimeId, String menuDetailsId)
        {
            //menuTimeId pass id is update else insert database.
            String allert = "";
            if (String.IsNullOrEmpty(menuId))
            {
                allert = "ไม่พบ ID เมนู";
            }
            else if (String.IsNullOrEmpty(timeStart) || String.IsNullOrEmpty(timeFinish))
            {
                allert = "กรุณาระบุ ช่วงเวลา";
            }
            else if (String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.menu_time_id "
                + "FROM online_menu_time t "
                + "WHERE t.menu_id='" + conn.ReplaceStringToSql(menuId) + "' AND t.status_delete_menu='0' AND t.menu_time_id!='" + conn.ReplaceStringToSql(menuTimeId) + "'"
                + " AND t.menu_details_id='" + conn.ReplaceStringToSql(menuDetailsId) + "'"
                + " AND ('" + conn.ReplaceStringToSql(timeStart) + "' BETWEEN t.time_start AND t.time_finish) ; ", "menu_time_id")))
            {
                if (String.IsNullOrEmpty(menuTimeId))
                {
                    conn.PeldevioSqlCommand("INSERT INTO online_menu_time(menu_id, time_start, time_finish,limited_service,menu_details_id)"
                        + " VALUES('" + conn.ReplaceStringToSql(menuId) + "','" + conn.ReplaceStringToSql(timeStart) + "','" + conn.ReplaceStringToSql(timeFinish) + "',"
                        + String.Format("{0},", limitedService)+"'"+conn.ReplaceStringToSql(menuDetailsId)+"');");
                }
                else
                {
                    // An update keeps the slot's existing menu_details_id; only the times and
                    // limited_service change.
                    conn.PeldevioSqlCommand("UPDATE online_menu_time SET "
                        + "time_start='" + conn.ReplaceStringToSql(timeStart) + "',time_finish='" + conn.ReplaceStringToSql(timeFinish) + "'," +
                        String.Format("limited_service={0} ", limitedService)
                        + "WHERE menu_time_id='" + conn.ReplaceStringToSql(menuTimeId) + "'; ");
                }

                if (String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.menu_time_id FROM online_menu_time t "
                    + "WHERE t.menu_id='" + conn.ReplaceStringToSql(menuId) + "'"
                    + " AND t.time_start='" + conn.ReplaceStringToSql(timeStart) + "'"
                    + " AND t.menu_details_id='" + conn.ReplaceStringToSql(menuDetailsId) + "'; ", "menu_time_id")))
                {
                    allert = "บันทึกไม่สำเร็จ !!!";
                }
                else { allert = "success"; }
            }
            else
            {
                allert = "มีช่วงเวลานี้แล้ว";
            }
            return allert;
        }

        /// <summary>
        /// Adds up limited_service over the live slots of one details row. IFNULL turns the NULL
        /// sum of no rows into 0, so slots of 5 and 10 give 15 and no slots give 0.
        /// </summary>
        public Int32 SumMenuTimeByMenuDetailsId(String menuDetailsId)
        {
            return Int32.Parse(conn.PeldevioSelectField("SELECT IFNULL(sum(limited_service),0) AS limited_time FROM online_menu_time WHERE menu_details_id = '" + conn.ReplaceStringToSql(menuDetailsId) + "' AND status_delete_menu ='0'; ", "limited_time"));
        }
    }
}
