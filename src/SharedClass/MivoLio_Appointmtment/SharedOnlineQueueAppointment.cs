/*
 * Books and cancels online queue appointments in online_queue, where status_visit_code 'N' marks
 * an active booking and 'D' a cancelled one. InsertOnlineQueue checks for a holiday, a future date
 * and the doctor's capacity, in that order. It then looks up the patient, the menu's room and
 * category, and the doctor. It takes a queue number from SharedOpdQueue, cancels the patient's
 * other active bookings and inserts the new one. GetOnlineQueueByCid returns the newest active
 * booking for a cid, and CancelQueueByCid sets one booking to 'D' and confirms it.
 */
using Newtonsoft.Json;
using SharedClass.His;
using SharedClass.MivoLio;
using System;
using System.Data;
using System.Globalization;

namespace SharedClass.MivoLio_Appointmtment
{
    public class SharedOnlineQueueAppointment
    {
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Created with each instance and read in InsertOnlineQueue to decide how the queue label
        /// is built.
        /// </summary>
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        private string onlineQueueId;
        private string hn;
        private string cid;
        private string fullname;
        private string categoryName;
        private string qnumber;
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
        private string timeQueue;
        private string departmentCode;
        private string departmentName;
        private string docterCode;
        private string docterName;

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
        public string DocterCode { get => docterCode; set => docterCode = value; }
        public string DocterName { get => docterName; set => docterName = value; }

        /// <summary>
        /// Returns "success" or a status message for whichever check failed, instead of throwing.
        /// Exceptions from the lookups, date parsing or the capacity count are rethrown as a plain
        /// Exception that carries only the message.
        /// </summary>
        public string InsertOnlineQueue(string cid,string menuId, string menuTimeId,string menuDocterId, string dateService)
        {
            SharedOpdQueue opdQueue = new SharedOpdQueue();
            
            string messge = "";
            try { 
             SharedHolidayDate holidayDate = new SharedHolidayDate();

                // A non-empty result from the holiday lookup means the date is a holiday, and the
                // booking is refused at once.
                string status_holiday = holidayDate.GetDateHolidayByDate(dateService);
                if (string.IsNullOrEmpty(status_holiday))
                {
                    DateTime d_now = DateTime.Now;
                    // dateService is parsed with the invariant culture and compared against the
                    // current local time including the clock. A date-only string for today
                    // therefore parses to midnight, which is earlier than now, and is refused.
                    // Only later dates pass.
                    DateTime d_service = DateTime.Parse(dateService, CultureInfo.InvariantCulture);
                    if (d_now < d_service)
                    {
                        // Capacity is checked before the patient and menu lookups, so a full slot
                        // is reported even for an unknown cid.
                        if (GetStatusLimitedQueueByDateServiceAndAndDocterCodeId(dateService, menuDocterId,menuId))
                        {
                            SharedPatient patien = new SharedPatient();
                            patien = patien.GetSharedPatientByCid(cid);

                            SharedOnlineRoomAppointment online_menu = new SharedOnlineRoomAppointment();
                            online_menu = online_menu.GetOnlineMenuByMenuId(menuId);

                            SharedClassOnlineAddAppointment clinicOnlineAddAppointment = new SharedClassOnlineAddAppointment();
                            // Its DoctorCode is written into the new row. The capacity check above
                            // already ran this same lookup on its own instance.
                            clinicOnlineAddAppointment = clinicOnlineAddAppointment.GetOnlineDocterCodeBymenuId(menuDocterId, menuId, dateService);

                            // If both the patient and the menu are missing, the menu message is
                            // chosen, because the else-if tests the menu before falling through to
                            // the hn message.
                            if ((!String.IsNullOrEmpty(patien.Cid)) && (!String.IsNullOrEmpty(online_menu.MenuId)))
                            {

                                // The returned object supplies both the number and the category
                                // name used from here on. newCategoryName therefore comes from
                                // SharedOpdQueue, not directly from the menu.
                                opdQueue = opdQueue.GetQnumber(dateService, online_menu.CategoryName, online_menu.RoomCode, "", "", "1", patien.Hn,"0","");

                                string newCategoryName = opdQueue.CategoryName;
                                string qn = opdQueue.Qnumber;
                                // Example: category A with number 7 gives A7. When
                                // StatusOpdSystemId is '3', the number is first passed through
                                // GetFormatQnumber, whose output format is defined there.
                                string newQueueType = newCategoryName + qn;
                                if (sharedSystemSetting.StatusOpdSystemId == "3")
                                {
                                    newQueueType = newCategoryName + conn.GetFormatQnumber(qn);
                                }
                                menuTimeId = conn.ReplaceStringToSql(menuTimeId);
                                dateService = conn.ReplaceStringToSql(dateService);
                                
                                    // One command string holds two statements. First, every other
                                    // 'N' booking of this hn becomes 'D'; then the new 'N' row is
                                    // inserted. After the call, the new row is the patient's only
                                    // active booking. qn and MenuId are written unquoted, as
                                    // numbers.
                                    conn.PeldevioSqlCommand(
                                    "UPDATE online_queue SET status_visit_code='D' " +
                                    "WHERE hn='" + patien.Hn + "' AND status_visit_code='N' AND online_queue_id<>'0';" +
                                    "INSERT INTO online_queue(hn, cid, fullname, category_name, qnumber, menu_id,menu_time_id, " +
                                    "date_service, date, time, status_visit_code,queue_type,docter_code) VALUES(" +
                                    "'" + patien.Hn + "'," +
                                    "'" + patien.Cid + "'," +
                                    "'" + conn.ReplaceStringToSql(patien.Fullname) + "'," +
                                    "'" + newCategoryName + "'," +
                                    "" + qn + "," +
                                    "" + online_menu.MenuId + ", " +
                                    "'" + menuTimeId + "'," +
                                    "'" + dateService + "'," +
                                    "CURDATE()," +
                                    "CURTIME()," +
                                    "'N'," +
                                    "'" + newQueueType + "'," +
                                    "'" + clinicOnlineAddAppointment.DoctorCode + "');");

                                // Success is confirmed by reading back the newest active row that
                                // matches the hn, menu, doctor and time slot.
                                if (!String.IsNullOrEmpty(conn.PeldevioSelectField(@"
                                SELECT q.online_queue_id 
                                FROM online_queue q 
                                WHERE q.hn='" + patien.Hn + "' AND q.menu_id='" + online_menu.MenuId + "' AND q.docter_code ='"+ clinicOnlineAddAppointment.DoctorCode + "' " +
                                "AND q.menu_time_id='" + menuTimeId + "' " +
                                "AND status_visit_code='N' ORDER BY online_queue_id DESC LIMIT 1; ", "online_queue_id")))
                                {
                                    messge = "success";
                                }
                                else
                                {
                                    messge = "บันทึกไม่สำเร็จ";
                                }

                            }
                            else if (String.IsNullOrEmpty(online_menu.MenuId))
                            {
                                messge = "ไม่พบรหัส MenuId หรือ ประเภทคิว";
                            }
                            else
                            {
                                messge = "ไม่พบรหัส Hn";
                            }
                        }
                        else
                        {
                            messge = "จำนวนเต็มแล้ว";
                        }
                    }
                    else
                    {
                        messge = "วันที่ต้องมากกว่าปัจจุบัน";
                    }

                }
                else
                {
                    messge = "เป็นวันหยุด";
                }
            }catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return messge;
        }
        /// <summary>
        /// Returns true when the doctor's slot still has room, and a LimitedService of 0 means no
        /// limit. Otherwise, every booking for the date, menu and doctor whose code is not 'D' is
        /// counted. Example: a limit of 10 with 9 counted returns true; with 10 counted it returns
        /// false.
        /// </summary>
        public bool GetStatusLimitedQueueByDateServiceAndAndDocterCodeId(string dateService, string menuDocterId,string menuId)
        {
            SharedClassOnlineAddAppointment clinicOnlineAddAppointment = new SharedClassOnlineAddAppointment();
            clinicOnlineAddAppointment = clinicOnlineAddAppointment.GetOnlineDocterCodeBymenuId(menuDocterId, menuId, dateService);
            if (clinicOnlineAddAppointment.LimitedService == 0)
            {
                return true;
            }
            else
            {
                // Int32.Parse throws if the count field comes back empty or not numeric, and that
                // exception passes up to the caller.
                int total_queue = Int32.Parse(conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                    FROM online_queue q
                    WHERE q.date_service='" + clinicOnlineAddAppointment.Date + "' " +
                    "AND q.menu_id='" + clinicOnlineAddAppointment.MenuId + "' " +
                    "AND q.docter_code ='" + clinicOnlineAddAppointment.DoctorCode + "' " +
                    "AND q.status_visit_code!='D';", "cc"));
                
                if(clinicOnlineAddAppointment.LimitedService > total_queue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The INNER JOINs drop a booking whose menu or doctor row is missing. The LEFT JOIN keeps
        /// bookings with no time slot, and for those the concatenated time_ is null, so TimeQueue
        /// reads empty. With no match, or on a logged error, all properties stay null.
        /// </summary>
        public SharedOnlineQueueAppointment GetOnlineQueueByCid(string cid)
        {
            SharedOnlineQueueAppointment onlineQueueAppointment = new SharedOnlineQueueAppointment();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(
                    @"
                    SELECT o.*,d.name AS doctername,m.menu_name,DATE_FORMAT(o.date_service,'%Y-%m-%d') AS _date_service,
                    concat(t.time_start ,'-',t.time_finish) AS time_  
                    FROM online_queue o 
                    INNER JOIN online_menu m ON m.menu_id=o.menu_id 
                    INNER JOIN online_docter d ON d.code=o.docter_code
                    LEFT JOIN online_menu_time t ON t.menu_time_id = o.menu_time_id
                    WHERE o.cid='" + conn.ReplaceStringToSql(cid) + "' AND o.status_visit_code='N' " +
                    "ORDER BY o.online_queue_id DESC LIMIT 1;");
                foreach (DataRow item in conn.dataSql.Rows)
                {
                    onlineQueueAppointment.OnlineQueueId = item["online_queue_id"].ToString();
                    onlineQueueAppointment.Hn = item["hn"].ToString();
                    onlineQueueAppointment.Cid = item["cid"].ToString();
                    onlineQueueAppointment.Fullname = item["fullname"].ToString();
                    onlineQueueAppointment.CategoryName = item["category_name"].ToString();
                    onlineQueueAppointment.Qnumber = item["qnumber"].ToString();
                    onlineQueueAppointment.QueueType = this.GetQueueType(item["category_name"].ToString(), item["qnumber"].ToString(), item["queue_type"].ToString());
                    onlineQueueAppointment.MenuId = item["menu_id"].ToString();
                    onlineQueueAppointment.DateService = item["_date_service"].ToString();
                    onlineQueueAppointment.StatusVisitCode = item["status_visit_code"].ToString();
                    onlineQueueAppointment.MenuName = item["menu_name"].ToString();
                    onlineQueueAppointment.DocterName = item["doctername"].ToString();
                    onlineQueueAppointment.DocterCode = item["docter_code"].ToString();
                    onlineQueueAppointment.TimeQueue = item["time_"].ToString();
                }

            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return onlineQueueAppointment;
        }
        /// <summary>
        /// Prefers the stored queue_type label. When that label is empty, it falls back to category
        /// plus number, so B and 12 give B12.
        /// </summary>
        private string GetQueueType(string categoryName, string qnumber, string queueType)
        {
            string result = (categoryName + qnumber);
            if (!string.IsNullOrEmpty(queueType))
            {
                result = queueType;
            }
            return result;
        }

        /// <summary>
        /// Targets only the newest active booking for the cid, date and doctor. The update runs
        /// even if the lookup finds no id. The method returns true only when the row with that id
        /// reads back as 'D'.
        /// </summary>
        public bool CancelQueueByCid(string cid, string dateService, string doctercode)
        {
                 cid = conn.ReplaceStringToSql(cid);
                 dateService = conn.ReplaceStringToSql(dateService);
                 doctercode = conn.ReplaceStringToSql(doctercode);
            
                 string oldid = conn.PeldevioSelectField(
                 @"
                SELECT q.online_queue_id 
                FROM online_queue q 
                WHERE q.cid='" + cid + "' AND q.date_service ='" + dateService + "' AND q.docter_code ='"+ doctercode + "' AND q.status_visit_code='N' " +
                "ORDER BY q.online_queue_id DESC LIMIT 1;", "online_queue_id");
                conn.PeldevioSqlCommand("UPDATE online_queue SET status_visit_code='D' WHERE online_queue_id='" + oldid + "'; ");
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField(
                    @"
                SELECT q.online_queue_id 
                FROM online_queue q 
                WHERE q.online_queue_id='" + oldid + "' " +
                    "AND q.status_visit_code='D'; ", "online_queue_id")))
                {
                    return true;
                }
            
            return false;
        }

    }

}
