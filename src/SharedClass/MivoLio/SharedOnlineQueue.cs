/*
 * Reads and writes patient bookings in the online_queue table, mapping query rows onto
 * SharedOnlineQueue objects whose string properties hold the queue number, patient identifiers,
 * menu and time slot. Each lookup builds a fresh SharedOnlineQueue and fills it from the rows
 * returned, so no match yields an object whose properties are still null. Two of the hn lookups
 * also move the row they found from status 'N' to 'Y'. InsertOnlineQueue runs holiday, date and
 * capacity checks, takes a queue number from SharedOpdQueue, then closes the patient's open 'N'
 * booking and inserts the new one. Most methods write exceptions to the connection's log and
 * return whatever had been filled by then.
 */
namespace SharedClass.MivoLio
{
    public class SharedOnlineQueue
    {
        /// <summary>
        /// Each instance owns its own connection helper. Every query result is stored in the shared
        /// conn.dataSql, so each new query overwrites the previous result.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Only InsertOnlineQueue reads this, to check StatusOpdSystemId when it builds the queue
        /// label.
        /// </summary>
        SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        private string onlineQueueId;
        private string hn;
        private string cid;
        private string fullname;
        private string categoryName;
        private string qnumber;
        /// <summary>
        /// Holds the display label that GetQueueType produces, not the raw queue_type column.
        /// </summary>
        private string queueType;
        private string menuId;
        private string menuName;
        private string menuTimeId;
        private string dateService;
        private string statusVisitCode;
        private string statusVisitName;
        private string timeStart;
        private string timeFinish;
        
        private string roomCode;
        /// <summary>
        /// Set to "HH:mm - HH:mm", built from the slot's formatted start and finish times.
        /// </summary>
        private string timeQueue;
        private string departmentCode;
        private string departmentName;
        private string phoneNumber;
        private string symptomName;
        /// <summary>
        /// Despite the name, GetOnlineQueueByMenuIdAndTimeId stores a booking count here as text.
        /// </summary>
        private string limitedService;

        public string OnlineQueueId { get => onlineQueueId; set => onlineQueueId = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string Qnumber { get => qnumber; set => qnumber = value; }
        public string Hn { get => hn; set => hn = value; }
        public string Cid { get => cid; set => cid = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string MenuId { get => menuId; set => menuId = value; }
        public string MenuName { get => menuName; set => menuName = value; }
        public string MenuTimeId { get => menuTimeId; set => menuTimeId = value; }
        public string DateService { get => dateService; set => dateService = value; }
        public string StatusVisitCode { get => statusVisitCode; set => statusVisitCode = value; }
        public string StatusVisitName { get => statusVisitName; set => statusVisitName = value; }
        public string TimeStart { get => timeStart; set => timeStart = value; }
        public string TimeFinish { get => timeFinish; set => timeFinish = value; }
       
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string TimeQueue { get => timeQueue; set => timeQueue = value; }
        public string DepartmentCode { get => departmentCode; set => departmentCode = value; }
        public string DepartmentName { get => departmentName; set => departmentName = value; }
        public string QueueType { get => queueType; set => queueType = value; }
        public string PhoneNumber { get => phoneNumber; set => phoneNumber = value; }
        public string SymptomName { get => symptomName; set => symptomName = value; }
        public string LimitedService { get => limitedService; set => limitedService = value; }

        /// <summary>
        /// Finds today's 'N' booking for this hn whose time slot has not yet finished. It fills
        /// only the id, category and number, and marks that row 'Y' so a second call for the same
        /// hn finds nothing.
        /// </summary>
        public SharedOnlineQueue GetQueueOnlineByHn(string hn)
        {
            SharedOnlineQueue sharedOnlineQueue = new SharedOnlineQueue();
            try
            {
                // LIMIT 1 means the loop below runs at most once. The t.time_finish >= CURTIME()
                // test skips slots that already ended earlier today.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT o.* FROM online_queue o " +
                                                "INNER JOIN online_menu_time t ON t.menu_time_id=o.menu_time_id " +
                                              "WHERE o.hn='" + conn.ReplaceStringToSql(hn) + "' AND t.time_finish >= CURTIME() AND o.date_service=CURDATE() AND o.status_visit_code='N' LIMIT 1; ");


                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sharedOnlineQueue.OnlineQueueId = row["online_queue_id"].ToString();
                    sharedOnlineQueue.CategoryName = row["category_name"].ToString();
                    sharedOnlineQueue.Qnumber = row["qnumber"].ToString();

                    // Guards against issuing the UPDATE with an empty id.
                    if (!string.IsNullOrEmpty(row["online_queue_id"].ToString()))
                    {
                        conn.PeldevioSqlCommand("UPDATE online_queue SET status_visit_code='Y' WHERE online_queue_id='" + row["online_queue_id"].ToString() + "'; ");
                    }
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOnlineQueue;
        }

        /// <summary>
        /// Like GetQueueOnlineByHn, but limited to menus in the given room and without the
        /// slot-finish test. It takes the newest matching booking and also marks it 'Y'.
        /// </summary>
        public SharedOnlineQueue GetQueueOnlineQueueRoomByHn(string hn, string roomCode)
        {
            SharedOnlineQueue sharedOnlineQueue = new SharedOnlineQueue();
            try
            {
                // ORDER BY online_queue_id DESC with LIMIT 1 picks the most recently inserted open
                // booking for that room today.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT o.* FROM online_queue o " +
                                                    "INNER JOIN online_menu m ON m.menu_id=o.menu_id "+
                                                    "INNER JOIN online_menu_time t ON t.menu_time_id=o.menu_time_id "+
                                                    "WHERE o.hn='" + conn.ReplaceStringToSql(hn) + "' AND m.room_code='" + conn.ReplaceStringToSql(roomCode) + "' AND o.date_service=CURDATE() AND o.status_visit_code='N' " +
                                                    "ORDER BY o.online_queue_id DESC LIMIT 1; ");


                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sharedOnlineQueue.OnlineQueueId = row["online_queue_id"].ToString();
                    sharedOnlineQueue.CategoryName = row["category_name"].ToString();
                    sharedOnlineQueue.Qnumber = row["qnumber"].ToString();

                    if (!string.IsNullOrEmpty(row["online_queue_id"].ToString()))
                    {
                        // After this update the row no longer matches status_visit_code='N', so it
                        // will not be returned twice.
                        conn.PeldevioSqlCommand("UPDATE online_queue SET status_visit_code='Y' WHERE online_queue_id='" + row["online_queue_id"].ToString() + "'; ");
                    }
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOnlineQueue;
        }



        /// <summary>
        /// ดึงข้อมูลคิวออนไลน์ ตาม hn
        /// </summary>
        /// <param name="hn"></param>
        /// <returns></returns>
        public SharedOnlineQueue GetOnlineQueueByHn(string hn)
        {
            // Read-only lookup of the patient's newest open booking for today. Unlike the two
            // methods above, it does not change the row's status.
            SharedOnlineQueue sharedOnlineQueue = new SharedOnlineQueue();
            try
            {
                // Times are formatted to hours and minutes, so a slot stored as 08:30:00 to
                // 09:30:00 becomes _time_start "08:30" and _time_finish "09:30".
                conn.dataSql = conn.PeldevioGetDataSql("SELECT q.*,m.room_code,m.menu_name," +
                                                                          "TIME_FORMAT(t.time_start,'%H:%i') AS _time_start," +
                                                                          "TIME_FORMAT(t.time_finish,'%H:%i') AS _time_finish " +
                                                                        "FROM online_queue q " +
                                                                          "INNER JOIN online_menu_time t ON t.menu_time_id=q.menu_time_id " +
                                                                          "INNER JOIN online_menu m ON m.menu_id=q.menu_id " +
                                                                        "WHERE q.hn='" + conn.ReplaceStringToSql(hn) + "' AND q.date_service=CURDATE() AND q.status_visit_code='N' " +
                                                                        "ORDER BY q.online_queue_id DESC LIMIT 1;");
                
                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sharedOnlineQueue.Cid = row["cid"].ToString();
                    sharedOnlineQueue.Hn = row["hn"].ToString();
                    sharedOnlineQueue.OnlineQueueId = row["online_queue_id"].ToString();
                    sharedOnlineQueue.CategoryName = row["category_name"].ToString();
                    sharedOnlineQueue.Qnumber = row["qnumber"].ToString();
                    // The label prefers the stored queue_type and falls back to category plus
                    // number.
                    sharedOnlineQueue.QueueType = GetQueueType(row["category_name"].ToString(), row["qnumber"].ToString(), row["queue_type"].ToString());
                    sharedOnlineQueue.MenuId = row["menu_id"].ToString();
                    sharedOnlineQueue.MenuTimeId = row["menu_time_id"].ToString();
                    sharedOnlineQueue.Fullname = row["fullname"].ToString();
                    sharedOnlineQueue.MenuName = row["menu_name"].ToString();
                    // With the example times this yields "08:30 - 09:30".
                    sharedOnlineQueue.TimeQueue = row["_time_start"].ToString() + " - " + row["_time_finish"].ToString();
                    sharedOnlineQueue.RoomCode = row["room_code"].ToString();
                    sharedOnlineQueue.TimeStart = row["_time_start"].ToString();
                    sharedOnlineQueue.TimeFinish = row["_time_finish"].ToString();
                }
    }
            catch(System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOnlineQueue;
        }

        /// <summary>
        /// Looks up a booking by its id with no date or status filter, and adds the department of
        /// the menu's room.
        /// </summary>
        public SharedOnlineQueue GetOnlineQueueByOnlineQueueId(string onlineQueueId)
        {
            SharedOnlineQueue sharedOnlineQueue = new SharedOnlineQueue();
            try
            {
                // The room and department joins are LEFT JOINs, so a menu without a matching room
                // or department still returns the booking. In that case DepartmentCode and
                // DepartmentName come back as empty text from DBNull.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT q.*,m.room_code,m.menu_name," +
                                                                          "TIME_FORMAT(t.time_start,'%H:%i') AS _time_start," +
                                                                          "TIME_FORMAT(t.time_finish,'%H:%i') AS _time_finish,r.department_code,d.department_name " +
                                                                        "FROM online_queue q " +
                                                                          "INNER JOIN online_menu_time t ON t.menu_time_id=q.menu_time_id " +
                                                                          "INNER JOIN online_menu m ON m.menu_id=q.menu_id " +
                                                                          "LEFT JOIN room r ON r.room_code=m.room_code " +
                                                                          "LEFT JOIN department d ON d.department_code=r.department_code " +
                                                                        "WHERE q.online_queue_id='" + conn.ReplaceStringToSql(onlineQueueId) + "';");

                // The query has no LIMIT, so if several rows came back, the last one's values
                // would overwrite the earlier ones.
                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sharedOnlineQueue.Cid = row["cid"].ToString();
                    sharedOnlineQueue.Hn = row["hn"].ToString();
                    sharedOnlineQueue.OnlineQueueId = row["online_queue_id"].ToString();
                    sharedOnlineQueue.CategoryName = row["category_name"].ToString();
                    sharedOnlineQueue.Qnumber = row["qnumber"].ToString();
                    sharedOnlineQueue.MenuId = row["menu_id"].ToString();
                    sharedOnlineQueue.MenuTimeId = row["menu_time_id"].ToString();
                    sharedOnlineQueue.Fullname = row["fullname"].ToString();
                    sharedOnlineQueue.MenuName = row["menu_name"].ToString();
                    sharedOnlineQueue.TimeQueue = row["_time_start"].ToString() + " - " + row["_time_finish"].ToString();
                    sharedOnlineQueue.RoomCode = row["room_code"].ToString();
                    sharedOnlineQueue.DepartmentCode = row["department_code"].ToString();
                    sharedOnlineQueue.DepartmentName = row["department_name"].ToString();
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOnlineQueue;
        }

        /// <summary>
        /// ดึงข้อมูลคิวออนไลน์ทั้งหมด ตาม course 
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<SharedOnlineQueue> GetOnlineQueuesAllBySearch(string dateSearch,string searchPt,string menuId,string menuTime)
        {
            // Lists bookings for one service date, optionally narrowed by patient text, menu and
            // time slot, ordered by date and then by id.
            System.Collections.Generic.List<SharedOnlineQueue> sharedOnlineQueues = new System.Collections.Generic.List<SharedOnlineQueue>();
            try
            {
                // Each optional filter is an empty string unless its argument has text, so an
                // empty argument adds nothing to the WHERE clause.
                string menuFilter = "";
                if (!string.IsNullOrEmpty(menuId))
                {
                    menuFilter = "AND q.menu_id = '"+ conn.ReplaceStringToSql(menuId) +"' ";
                }
                string menuTimeFilter = "";
                if (!string.IsNullOrEmpty(menuTime))
                {
                    menuTimeFilter = "AND q.menu_time_id = '" + conn.ReplaceStringToSql(menuTime) + "' ";
                }
                // With no dateSearch the list covers the server's current date. Otherwise the
                // given text is quoted and compared directly to date_service.
                string dateService = "CURDATE()";
                if (!string.IsNullOrEmpty(dateSearch))
                {
                    dateService = "'"+ conn.ReplaceStringToSql(dateSearch) + "'";
                }
                string search = "";
                if (!string.IsNullOrEmpty(searchPt))
                {
                    // The search term is matched inside hn, cid and fullname joined end to end.
                    // For example, hn "123" and cid "456" form "123456…", so the term "34" matches
                    // even across the field boundary.
                    search = " AND CONCAT(q.hn,q.cid,q.fullname) LIKE '%"+ conn.ReplaceStringToSql(searchPt) + "%' ";
                }
                // The INNER JOIN on online_status_visit drops any booking whose status code has no
                // row in that table.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT q.*,DATE_FORMAT(q.date_service,'%Y-%m-%d') AS _date_service," +
                                                                               "TIME_FORMAT(t.time_start,'%H:%i') AS _time_start," +
                                                                               "TIME_FORMAT(t.time_finish,'%H:%i') AS _time_finish," +
                                                                               "s.status_visit_name,m.menu_name " +
                                                                             "FROM online_queue q " +
                                                                               "INNER JOIN online_menu_time t ON t.menu_time_id=q.menu_time_id " +
                                                                               "INNER JOIN online_status_visit s ON s.status_visit_code=q.status_visit_code " +
                                                                               "INNER JOIN online_menu m ON m.menu_id=q.menu_id " +
                                                                               "WHERE q.date_service ="+ dateService + " " +
                                                                                    search+" "+
                                                                                    menuFilter +" "+ menuTimeFilter+
                                                                             "ORDER BY q.date_service,q.online_queue_id; ");
                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    // The label is worked out per row before the object initializer so it can be
                    // assigned alongside the other fields.
                    string queueType = GetQueueType(row["category_name"].ToString(), row["qnumber"].ToString(), row["queue_type"].ToString());
                    sharedOnlineQueues.Add(new SharedOnlineQueue
                    {
                        OnlineQueueId = row["online_queue_id"].ToString(),
                        Hn = row["hn"].ToString(),
                        Cid = row["cid"].ToString(),
                        Fullname = row["fullname"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        MenuId = row["menu_id"].ToString(),
                        MenuName = row["menu_name"].ToString(),
                        MenuTimeId = row["menu_time_id"].ToString(),
                        DateService = row["_date_service"].ToString(),
                        StatusVisitCode = row["status_visit_code"].ToString(),
                        TimeStart = row["_time_start"].ToString(),
                        TimeFinish = row["_time_finish"].ToString(),
                        PhoneNumber = row["phone_number"].ToString(),
                        SymptomName = row["symptom"].ToString(),
                        StatusVisitName = row["status_visit_name"].ToString()

                    });
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOnlineQueues;
        }

        /// <summary>
        /// Returns true while the time slot still has room on the given date. There is no try/catch
        /// here, so lookup or parse failures reach the caller.
        /// </summary>
        public bool GetStatusLimitedQueueByDateServiceAndAndMenuTimeId(string dateService,string menuTimeId)
        {
            SharedOnlineMenuTime sharedOnlineMenuTime = new SharedOnlineMenuTime();
            sharedOnlineMenuTime = sharedOnlineMenuTime.GetOnlineMenuTimeByMenuTimeId(menuTimeId);
            if (sharedOnlineMenuTime.LimitedService == 0) // ถ้าเป็น 0 คือ ไม่จำกัด
            {
                return true;
            }
            // Counts every booking for the date and slot except those with status 'D'. int.Parse
            // throws if the returned field is not an integer string.
            int count = int.Parse(conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM online_queue q "+
                                                        "WHERE q.date_service='"+ conn.ReplaceStringToSql(dateService) + "' "+
                                                        "AND q.menu_time_id='"+ conn.ReplaceStringToSql(menuTimeId) + "' "+
                                                        "AND q.status_visit_code!='D' ; ", "cc"));
            // With a limit of 20, a count of 19 returns true and a count of 20 returns false.
            if (sharedOnlineMenuTime.LimitedService > count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the cid's newest 'N' booking on any date, not only today. time_start and
        /// time_finish are copied unformatted, unlike the HH:mm values in the hn lookups.
        /// </summary>
        public SharedOnlineQueue GetOnlineQueueByCid(string cid)
        {
            SharedOnlineQueue sharedOnlineQueue = new SharedOnlineQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT o.*,t.time_start,t.time_finish,m.menu_name,DATE_FORMAT(o.date_service,'%Y-%m-%d') AS _date_service 
                    FROM online_queue o 
                    INNER JOIN online_menu m ON m.menu_id=o.menu_id 
                    INNER JOIN  online_menu_time t ON t.menu_time_id=o.menu_time_id 
                    WHERE o.cid='" + conn.ReplaceStringToSql(cid) + "' AND o.status_visit_code='N' " + 
                    @"ORDER BY o.online_queue_id DESC LIMIT 1; ");

                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sharedOnlineQueue.OnlineQueueId = row["online_queue_id"].ToString();
                    sharedOnlineQueue.Hn = row["hn"].ToString();
                    sharedOnlineQueue.Cid = row["cid"].ToString();
                    sharedOnlineQueue.Fullname = row["fullname"].ToString();
                    sharedOnlineQueue.CategoryName = row["category_name"].ToString();
                    sharedOnlineQueue.Qnumber = row["qnumber"].ToString();
                    sharedOnlineQueue.QueueType = GetQueueType(row["category_name"].ToString(), row["qnumber"].ToString(), row["queue_type"].ToString());
                    sharedOnlineQueue.MenuId = row["menu_id"].ToString();
                    sharedOnlineQueue.MenuTimeId = row["menu_time_id"].ToString();
                    sharedOnlineQueue.DateService = row["_date_service"].ToString();
                    sharedOnlineQueue.StatusVisitCode = row["status_visit_code"].ToString();
                    sharedOnlineQueue.TimeStart = row["time_start"].ToString();
                    sharedOnlineQueue.TimeFinish = row["time_finish"].ToString();
                    sharedOnlineQueue.MenuName = row["menu_name"].ToString();
                }
            }
            catch(System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOnlineQueue;
        }

        /// <summary>
        /// A non-empty stored queueType wins. Otherwise category and number are concatenated, so
        /// "A" and "12" give "A12".
        /// </summary>
        private string GetQueueType(string categoryName,string qnumber,string queueType)
        {
            string result = categoryName + qnumber;
            if (!string.IsNullOrEmpty(queueType))
                result = queueType;
            return result;
        }

        /// <summary>
        /// Despite the return type, only LimitedService is filled, with the number of non-'D'
        /// bookings for this menu, slot and date. Unlike the capacity check, this count is also
        /// filtered by menu_id.
        /// </summary>
        public SharedOnlineQueue GetOnlineQueueByMenuIdAndTimeId(string menuId,string TimeId,string dateService)
        {
            SharedOnlineQueue sharedOnlineQueue = new SharedOnlineQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT COUNT(*) AS cc 
                    FROM online_queue 
                    WHERE menu_id ='"+ conn.ReplaceStringToSql(menuId) + "' "+ @"
                    AND menu_time_id ='"+ conn.ReplaceStringToSql(TimeId) + "' " + @"
                    AND date_service ='"+ conn.ReplaceStringToSql(dateService) + "' " + @"
                    AND status_visit_code !='D'");
                // COUNT(*) always yields one row, so this assigns once.
                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sharedOnlineQueue.LimitedService = row["cc"].ToString();
                }
            }
            catch(System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOnlineQueue;
        }

        /// <summary>
        /// Cancels the cid's newest 'N' booking by setting it to 'D'. It then reads the row back
        /// and returns true only if it now shows status 'D'.
        /// </summary>
        public bool CancelQueueByCid(string cid)
        {
            string onlineQueueId = conn.PeldevioSelectField(@"
                SELECT q.online_queue_id 
                FROM online_queue q 
                WHERE q.cid='"+conn.ReplaceStringToSql(cid) + "' AND q.status_visit_code='N' " + @"
                ORDER BY q.online_queue_id DESC LIMIT 1;", "online_queue_id");
            // The id comes straight from the select above. Only that single booking is changed;
            // older 'N' rows for the same cid are left as they are.
            conn.PeldevioSqlCommand("UPDATE online_queue SET status_visit_code='D' WHERE online_queue_id='"+onlineQueueId+"'; ");
            // The success test is a fresh read rather than the command's own result.
            if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                SELECT q.online_queue_id 
                FROM online_queue q 
                WHERE q.online_queue_id='" + onlineQueueId + "' AND q.status_visit_code='D'; ", "online_queue_id")))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns "success" or a Thai message naming which check failed. The checks run in order:
        /// holiday, date after now, slot capacity, menu and patient found, and the final insert
        /// check.
        /// </summary>
        public string InsertOnlineQueue(string cid, string menuId, string menuTimeId, string dateService,string phone,string symptom)
        {
            SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
            string result = "";
            try
            {
                SharedClass.His.SharedHolidayDate sharedHolidayDate = new SharedClass.His.SharedHolidayDate();
                // Booking continues only when the holiday lookup returns empty text for this date.
                if (string.IsNullOrEmpty(sharedHolidayDate.GetDateHolidayByDate(dateService)))
                {
                    // A date string with no time parses to midnight. Today's date is therefore
                    // earlier than DateTime.Now and is rejected, so only later days can be booked.
                    System.DateTime compareDate = System.DateTime.Parse(dateService, System.Globalization.CultureInfo.InvariantCulture);
                    if (System.DateTime.Now < compareDate)
                    {
                        // A slot with LimitedService 0 always passes; otherwise the slot's non-'D'
                        // count must be below the limit.
                        if (GetStatusLimitedQueueByDateServiceAndAndMenuTimeId(dateService, menuTimeId))
                        {
                            SharedClass.His.SharedPatient sharedPatient = new SharedClass.His.SharedPatient();
                            sharedPatient = sharedPatient.GetSharedPatientByCid(cid);

                            SharedOnlineMenu sharedOnlineMenu = new SharedOnlineMenu();
                            sharedOnlineMenu = sharedOnlineMenu.GetOnlineMenuByMenuId(menuId);
                            // Both the patient, found by cid, and the menu must exist before a
                            // queue number is taken.
                            if (!string.IsNullOrEmpty(sharedPatient.Cid) && !string.IsNullOrEmpty(sharedOnlineMenu.MenuId))
                            {
                                // The date, the menu's category and room, and the patient's hn are
                                // passed on. Only the returned CategoryName and Qnumber are used
                                // afterwards.
                                sharedOpdQueue = sharedOpdQueue.GetQnumber(dateService, sharedOnlineMenu.CategoryName, sharedOnlineMenu.RoomCode, "", "", "1", sharedPatient.Hn, "0", "");
                                string categoryName = sharedOpdQueue.CategoryName;
                                string qnumber = sharedOpdQueue.Qnumber;

                                // The default label is the category followed by the raw number,
                                // such as "A" and "7" giving "A7".
                                string queuestype = categoryName + qnumber;
                                if (sharedSystemSetting.StatusOpdSystemId == "3")
                                {
                                    queuestype = categoryName + conn.GetFormatQnumber(qnumber); //ใช้ฟังก์นี้ในการเอา format เลขคิวที่ตั้งไว้
                                }

                                // A single command first sets any open 'N' booking for this hn to
                                // 'D', then inserts the new row as 'N'. On this path the new
                                // booking is the patient's only open one. qnumber and menu id are
                                // inserted unquoted, so they must be numeric text. The date and
                                // time columns record when the booking was made, while
                                // date_service holds the booked day.
                                conn.PeldevioSqlCommand(@"UPDATE online_queue SET status_visit_code='D' 
                                    WHERE hn='" + sharedPatient.Hn + "' AND status_visit_code='N' AND online_queue_id<>'0';" + @"
                                    INSERT INTO online_queue(hn, cid, fullname, category_name, qnumber, menu_id, menu_time_id, 
                                    date_service, date, time, status_visit_code,queue_type,docter_code,phone_number,symptom) VALUES(
                                    '" + sharedPatient.Hn+"',"+@"
                                    '" + sharedPatient.Cid+"',"+@"
                                    '" + conn.ReplaceStringToSql(sharedPatient.Fullname)+"',"+@"
                                    '" + categoryName+"',"+@"
                                    " + qnumber+","+@"
                                    " + sharedOnlineMenu.MenuId+","+@"
                                    '" + conn.ReplaceStringToSql(menuTimeId)+"',"+@"
                                    '" + conn.ReplaceStringToSql(dateService)+"',"+@"
                                    CURDATE(),
                                    CURTIME(),
                                    'N',
                                    '"+ queuestype + "',"+ @"
                                    '',
                                    '" + conn.ReplaceStringToSql(phone)+"'," +
                                    @"'" + conn.ReplaceStringToSql(symptom) + "');");
                                // Success is confirmed by reading back the newest 'N' row for this
                                // hn, menu and slot.
                                if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                                SELECT q.online_queue_id 
                                FROM online_queue q 
                                WHERE q.hn='" + sharedPatient.Hn + "' AND q.menu_id='"+ sharedOnlineMenu.MenuId + "' " + @"
                                AND q.menu_time_id='"+ conn.ReplaceStringToSql(menuTimeId) +"' AND status_visit_code='N' ORDER BY online_queue_id DESC LIMIT 1; ", "online_queue_id")))
                                {
                                    result = "success";
                                }
                                else
                                {
                                    result = "บันทึกไม่สำเร็จ";
                                }
                            }
                            else if (string.IsNullOrEmpty(sharedOnlineMenu.MenuId))
                            {
                                result = "ไม่พบรหัส MenuId หรือ ประเภทคิว";
                            }
                            else
                            {
                                result = "ไม่พบรหัส Hn";
                            }
                        }
                        else
                        {
                            result = "จำนวนเต็มแล้ว";
                        }
                    }
                    else
                    {
                        result = "วันที่ต้องมากกว่าปัจจุบัน";
                    }
                }
                else
                {
                    result = "เป็นวันหยุด";
                }

            }
            catch (System.Exception ex)
            {
                // Unlike the other methods, nothing is logged here. Callers receive a plain
                // Exception carrying only the original message text.
                throw new System.Exception(ex.Message);
            }
            return result;
        }



    }
}
