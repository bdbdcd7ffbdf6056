/*
 * Reads and writes the opd_queue table and its companion queue tables through SharedConnectData,
 * and also serves as the row object that its own query methods return. Each query method builds
 * SQL text, loads the result into conn.dataSql and copies columns into new SharedOpdQueue
 * instances; most of them catch and log any exception, so the caller gets an empty object or list
 * instead. LoadDataInsert pulls visits from the His side and, for each one, either calls
 * InsertOpdQueue or refreshes priority and status. InsertOpdQueue picks a category and queue
 * number from an earlier row, an online or booking queue, GetQnumberDental or GetQnumber.
 * Behaviour switches on the settings opd_system_id and opd_service_point and on conn.HospitalCode,
 * and housekeeping methods close cancelled visits, auto-finish rows whose room has moved on, and
 * delete rows from earlier days.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// Every instance runs the field initializers below. Constructing a SharedOpdQueue therefore
    /// also constructs a SharedConnectData, a log writer, a settings reader, a patient-data helper
    /// and a special-words helper, and that includes each object created as a result row.
    /// </summary>
    public class SharedOpdQueue
    {
        /// <summary>
        /// This is the single connection helper for every SQL call in the class. Query methods
        /// store their result table in its dataSql field and then walk it, so each new query
        /// replaces the rows of the previous one. A foreach evaluates Rows once when it starts, so
        /// a query issued inside a loop body does not change which rows that loop visits.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Writes the opd_queue_log entry that InsertOpdQueue adds after each new queue row.
        /// UpdateStatusId and UpdateSuccessAuto create their own SharedOpdQueueLog instances
        /// instead of using this one.
        /// </summary>
        private SharedOpdQueueLog sharedOpdQueueLog = new SharedOpdQueueLog();
        /// <summary>
        /// Source of the settings read by most methods, such as opd_system_id, opd_service_point
        /// and visitbefore. GetQnumber, GetSharedOpdQueuesInsertQueuePharmacy,
        /// GetSharedOpdQueuesWait, GetOpdQueueByTemplateServiceId and DeleteOpdQueueAll declare a
        /// local of the same name that hides this field inside them.
        /// </summary>
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        /// <summary>
        /// Turns a row's vn, category and number into QueueType text through GetQueueTypeByVn.
        /// GetQueueDental assigns this field the object returned by GetPatientDataByVn, so later
        /// calls on the same instance go through that returned object. Several methods declare a
        /// local of the same name that hides the field.
        /// </summary>
        private SharedPatientData sharedPatientData = new SharedPatientData();
        /// <summary>
        /// Supplies the words that the wait-board readers strip from first and last names and that
        /// InsertOpdQueue uses to cut names. Those foreach loops also name their variable
        /// sharedSpecialWords. The loop header therefore calls GetSpecialWords on this field, while
        /// the body reads Word from the current list item.
        /// </summary>
        private SharedSpecialWords sharedSpecialWords = new SharedSpecialWords();

        private string hn;
        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }

        private string vn;
        public string Vn
        {
            get { return vn; }
            set { vn = value; }
        }

        private string roomCode;
        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        private string roomName;
        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }

        /// <summary>
        /// Letter prefix of the queue code. Searches match CONCAT(category_name, qnumber), so
        /// category "A" with number 12 is found as "A12".
        /// </summary>
        private string categoryName;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        /// <summary>
        /// Numeric part of the queue code, kept as text. InsertOpdQueue places it into the INSERT
        /// without quotes after ReplaceNullToZero, so it must hold digits by then.
        /// </summary>
        private string qnumber;
        public string Qnumber
        {
            get { return qnumber; }
            set { qnumber = value; }
        }

        /// <summary>
        /// Display form of the queue code. Most readers ask sharedPatientData.GetQueueTypeByVn for
        /// it, while GetQueueDental starts from category plus number.
        /// </summary>
        private string queueType;
        public string QueueType
        {
            get { return queueType; }
            set { queueType = value; }
        }

        /// <summary>
        /// Readers build this as pname + fname + " " + lname, with no space between pname and
        /// fname.
        /// </summary>
        private string fullname;
        public string Fullname
        {
            get { return fullname; }
            set { fullname = value; }
        }

        /// <summary>
        /// Priority id of the row. CountQueueWaitByVn and the default ORDER BY clauses treat a
        /// larger value as earlier in line.
        /// </summary>
        private string priorityOpdId;
        public string PriorityOpdId
        {
            get { return priorityOpdId; }
            set { priorityOpdId = value; }
        }

        private string priorityName;
        public string PriorityName
        {
            get { return priorityName; }
            set { priorityName = value; }
        }

        /// <summary>
        /// Row status as text. Status "1" rows are the ones counted by the wait lists and
        /// CountQueueWaitByVn, and status "3" rows are left out of them. UpdateStatusId stamps the
        /// call time in the log for "2" and the success time for "3".
        /// </summary>
        private string statusId;
        public string StatusId
        {
            get { return statusId; }
            set { statusId = value; }
        }

        private string statusName;
        public string StatusName
        {
            get { return statusName; }
            set { statusName = value; }
        }

        private string colorCode;
        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
        }

        private string cssColor;
        public string CssColor
        {
            get { return cssColor; }
            set { cssColor = value; }
        }

        private string cid;
        public string Cid
        {
            get { return cid; }
            set { cid = value; }
        }

        private string pname;
        public string Pname
        {
            get { return pname; }
            set { pname = value; }
        }

        private string fname;
        public string Fname
        {
            get { return fname; }
            set { fname = value; }
        }

        private string lname;
        public string Lname
        {
            get { return lname; }
            set { lname = value; }
        }

        private string sex;
        public string Sex
        {
            get { return sex; }
            set { sex = value; }
        }

        /// <summary>
        /// Some readers fill this from the raw visit_time column and others from the HH:mm:ss text
        /// in _visit_time, so its format depends on which method produced the object.
        /// </summary>
        private string visitTime;
        public string VisitTime
        {
            get { return visitTime; }
            set { visitTime = value; }
        }

        //แผนก
        private string departmentCode;
        public string DepartmentCode
        {
            get { return departmentCode; }
            set { departmentCode = value; }
        }

        private string departmentName;
        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }

        /// <summary>
        /// Its meaning depends on the producer. GetSharedOpdQueueByVnAndRoomCode and
        /// GetOpdQueueWaitByVn store how many waiting rows are ahead, or "0" when the row is not
        /// waiting. GetCountQueue stores the number of today's rows in a room whose status is not
        /// "3".
        /// </summary>
        private string countQueueWait;
        public string CountQueueWait
        {
            get { return countQueueWait; }
            set { countQueueWait = value; }
        }

        private string menuName;
        public string MenuName
        {
            get { return menuName; }
            set { menuName = value; }
        }

        private string erRoom;
        public string ErRoom
        {
            get { return erRoom; }
            set { erRoom = value; }
        }

        /// <summary>
        /// GetQueueLog, GetOpdQueueWaitByVn and GetOnlineQueueLog store yyyy-MM-dd text here, while
        /// GetSharedOpdQueueOldByHn stores a day, a Thai month name and a converted year.
        /// </summary>
        private string date;
        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Holds the HH:mm:ss text from _time in GetQueueLog, GetOpdQueueWaitByVn and
        /// GetOnlineQueueLog. GetSharedOpdQueueOldByHn puts the formatted visit_time here instead.
        /// GetQueueWaitByTemplateServiceId and GetQueueWaitAllByTemplateServiceId store the raw
        /// time column.
        /// </summary>
        private string time;
        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Copy of status_open_vn. Most list queries keep only rows where it is '1', and
        /// LoadUpdateVisitCancel sets it to 0 for cancelled visits.
        /// </summary>
        private string statusOpenVn;
        public string StatusOpenVn
        {
            get { return statusOpenVn; }
            set { statusOpenVn = value; }
        }

        /// <summary>
        /// CountQueueAll, CountQueueWait and CountQueueSuccess are filled together by
        /// GetCountQueue. The first equals the sum of the other two whenever no row of the room has
        /// a NULL status_id.
        /// </summary>
        private string countQueueAll;
        public string CountQueueAll
        {
            get { return countQueueAll; }
            set { countQueueAll = value; }
        }

        private string countQueueSuccess;
        public string CountQueueSuccess
        {
            get { return countQueueSuccess; }
            set { countQueueSuccess = value; }
        }

        private string statusLab;
        public string StatusLab
        {
            get { return statusLab; }
            set { statusLab = value; }
        }

        /// <summary>
        /// The lab and xray icons are copied from the objects returned by GetStatusLabSuccessByVn
        /// and GetStatusXraySuccessByVn in GetOpdQueueByTemplateServiceId and GetQueueDental.
        /// </summary>
        private string statusLabIcon;
        public string StatusLabIcon
        {
            get { return statusLabIcon; }
            set { statusLabIcon = value; }
        }

        private string statusXray;
        public string StatusXray
        {
            get { return statusXray; }
            set { statusXray = value; }
        }

        private string statusXrayIcon;
        public string StatusXrayIcon
        {
            get { return statusXrayIcon; }
            set { statusXrayIcon = value; }
        }

        private string oappId;
        /// <summary>
        /// Filled from GetOappByVn in GetOpdQueueByTemplateServiceId and GetQueueDental. A
        /// non-empty oappId parameter is what turns on the appointment-specific category rules in
        /// InsertOpdQueue.
        /// </summary>
        public string OappId
        {
            get { return oappId; }
            set { oappId = value; }
        }

        private string doctorName;
        public string DoctorName
        {
            get { return doctorName; }
            set { doctorName = value; }
        }

        private string roomDentalName;
        public string RoomDentalName
        {
            get { return roomDentalName; }
            set { roomDentalName = value; }
        }

        private string priorityPeldevioId;
        /// <summary>
        /// PriorityPeldevioId, its name and its color are filled only by
        /// GetOpdQueueByTemplateServiceId. When opd_service_point is not "1", the name and color
        /// come from a SharedPriorityOpd on which no lookup was made.
        /// </summary>
        public string PriorityPeldevioId
        {
            get { return priorityPeldevioId; }
            set { priorityPeldevioId = value; }
        }

        private string priorityPeldevioName;
        public string PriorityPeldevioName
        {
            get { return priorityPeldevioName; }
            set { priorityPeldevioName = value; }
        }

        private string priorityColorCodePeldevio;
        public string PriorityColorCodePeldevio
        {
            get { return priorityColorCodePeldevio; }
            set { priorityColorCodePeldevio = value; }
        }

        /// <summary>
        /// GetQueueSwitchRoom sets this on every returned row to the highest room_code that has
        /// waiting rows today in the template.
        /// </summary>
        private string maxRoomCode;
        public string MaxRoomCode
        {
            get { return maxRoomCode; }
            set { maxRoomCode = value; }
        }

        /// <summary>
        /// Holds the value of oqueue from the His ovst table for the row's vn. The wait readers
        /// fetch it with one extra query per row.
        /// </summary>
        private string qn;
        public string Qn
        {
            get { return qn; }
            set { qn = value; }
        }

        /// <summary>
        /// Whole years between birthday and today, computed by timestampdiff in the wait-board
        /// queries.
        /// </summary>
        private string age;
        public string Age
        {
            get { return age; }
            set { age = value; }
        }

        private string run_queue;
        /// <summary>
        /// The run_queue column is written by InsertOpdQueue from the age group when opd_system_id
        /// is "6" or "8", and those systems' wait lists sort on it ascending.
        /// </summary>
        public string Run_queue
        {
            get { return run_queue; }
            set { run_queue = value; }
        }

        private string slot_Time;
        /// <summary>
        /// Raw slot_time column. Slot-based orderings sort on it after slot_type.
        /// </summary>
        public string Slot_Time
        {
            get { return slot_Time; }
            set { slot_Time = value; }
        }

        private string wait_Time;
        /// <summary>
        /// Current time minus queue time as HH:mm text; for example, queue time 09:15:00 read at
        /// 10:40:30 gives "01:25".
        /// </summary>
        public string Wait_Time
        {
            get { return wait_Time; }
            set { wait_Time = value; }
        }

        private string template_service_id;

        private string counter1;
        /// <summary>
        /// Counter1, Counter2, Room_name1, Room_name2, Template_service_id and UserId are filled
        /// only by GetSharedOpdQueueRoomCounter.
        /// </summary>
        public string Counter1
        {
            get { return counter1; }
            set { counter1 = value; }
        }

        private string counter2;
        public string Counter2
        {
            get { return counter2; }
            set { counter2 = value; }
        }

        private string userId;
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string Template_service_id { get => template_service_id; set => template_service_id = value; }

        private string room_name1;
        public string Room_name1
        {
            get { return room_name1; }
            set { room_name1 = value; }
        }

        private string room_name2;
        public string Room_name2
        {
            get { return room_name2; }
            set { room_name2 = value; }
        }

        private string countLabOrder;
        public string CountLabOrder
        {
            get { return countLabOrder; }
            set { countLabOrder = value; }
        }

        private string countLabNoConfirm;
        public string CountLabNoConfirm
        {
            get { return countLabNoConfirm; }
            set { countLabNoConfirm = value; }
        }

        private string countLabConfirm;
        public string CountLabConfirm
        {
            get { return countLabConfirm; }
            set { countLabConfirm = value; }
        }

        private string statusLabSuccess;
        public string StatusLabSuccess
        {
            get { return statusLabSuccess; }
            set { statusLabSuccess = value; }
        }

        private string notify_status;
        /// <summary>
        /// Copied from online_login_log by GetOnlineQueueLog. UpdateOnlineQueueLogNotifyStatusId
        /// sets the column back to 0 for a cid.
        /// </summary>
        public string Notify_status
        {
            get { return notify_status; }
            set { notify_status = value; }
        }

        private string statuswalkId;
        public string StatuswalkId
        {
            get { return statuswalkId; }
            set { statuswalkId = value; }
        }

        private string queue_rank;
        public string Queue_rank
        {
            get { return queue_rank; }
            set { queue_rank = value; }
        }

        /// <summary>
        /// Returns, as text in column cc, the value the database function GET_NUMBER gives for a
        /// key built as date + "_" + category. A date D and category "A" give the key "D_A", so
        /// different days or categories use different keys. Exceptions from the call are not caught
        /// here and reach the caller.
        /// </summary>
        public string GenQnumberByCategory(string categoryName, string date)
        {
            return conn.PeldevioSelectField("SELECT GET_NUMBER('" + date + "_" + categoryName + "') AS cc;", "cc");
        }

        /// <summary>
        /// Works out the category and queue number for a new row according to the opd_system_id
        /// setting and returns them in a fresh object. InsertOpdQueue calls it when neither an
        /// earlier row, an online queue nor a dental category supplies the number.
        /// </summary>
        public SharedOpdQueue GetQnumber(string dateService, string categoryName, string roomCode, string qn, string vn, string walkId, string hn, string vnfirt, string oappId)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                string opdSystemId = sharedSystemSetting.GetList("opd_system_id");
                switch (opdSystemId)
                {
                    // System "2" keeps a queue number handed in by the caller. Without one, it
                    // draws from SharedSerial under the key "ovst-q-" followed by dateService as
                    // conn.GetDateThyyMMdd renders it, with "MIVOLIO" as the second argument. The
                    // category is returned unchanged.
                    case "2":
                        if (!string.IsNullOrEmpty(qn))
                        {
                            data.Qnumber = qn;
                        }
                        else
                        {
                            SharedClass.His.SharedSerial sharedSerial = new SharedClass.His.SharedSerial();
                            string curDate = conn.GetDateThyyMMdd(dateService);
                            data.Qnumber = sharedSerial.GetSerialNumber("ovst-q-" + curDate, "MIVOLIO");
                        }
                        data.CategoryName = categoryName;
                        break;
                    // System "3" looks up the walk type for this room and walkId and appends it to
                    // the category before drawing. For example, category "A" with walk type "W" is
                    // numbered and stored as "AW". A null WalkType counts as empty in the
                    // concatenation, so the plain category is used.
                    case "3":
                        SharedCategoryWalk sharedCategoryWalk = new SharedCategoryWalk();
                        sharedCategoryWalk = sharedCategoryWalk.GetCategoryWalkByRoomCodeAndCategoryWalkId(roomCode, walkId);
                        data.CategoryName = categoryName + sharedCategoryWalk.WalkType;
                        data.Qnumber = GenQnumberByCategory(data.CategoryName, dateService);
                        break;
                    // Every other system id, including an empty one, numbers on the plain category
                    // through GenQnumberByCategory.
                    default:
                        data.CategoryName = categoryName;
                        data.Qnumber = GenQnumberByCategory(categoryName, dateService);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Unlike most methods here, the error is logged and then rethrown as a new
                // Exception that carries only the original message. InsertOpdQueue, the caller in
                // this class, catches it, so no row is inserted for that visit.
                conn.WriteLog(ex.ToString());
                throw new Exception(ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Returns the vn when an opd_queue row exists for this vn and room, whatever its date or
        /// status. Callers test the result with string.IsNullOrEmpty: LoadDataInsert does so to
        /// choose between insert and update, and InsertOpdQueue to confirm its insert before
        /// writing the track row.
        /// </summary>
        public string GetVnByVnAndRoomCode(string vn, string roomCode)
        {
            return conn.PeldevioSelectField(@"
                SELECT q.vn 
                FROM opd_queue q 
                WHERE q.vn='" + vn + @"' AND q.room_code='" + roomCode + @"';
            ", "vn");
        }

        /// <summary>
        /// Same existence test, with the priority id also required to match; the id is compared as
        /// quoted text.
        /// </summary>
        public string GetVnByVnAndRoomCodeAndPriorityCode(string vn, string roomCode, string priorityId)
        {
            return conn.PeldevioSelectField("SELECT q.vn FROM opd_queue q WHERE q.vn='" + vn + @"' AND q.room_code='" + roomCode + @"' AND priority_opd_id='" + priorityId + @"';", "vn");
        }

        /// <summary>
        /// Loads one queue row for a vn in a room, with its room and status names, across all
        /// dates. For a waiting row it also counts how many rows stand ahead. Because room and
        /// service_status are inner joins, a row whose room or status has no matching record is not
        /// found, and an empty object comes back.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueByVnAndRoomCode(string vn, string roomCode)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                // _time and _visit_time are formatted as HH:mm:ss so they can be spliced into
                // CountQueueWaitByVn's comparisons in one consistent text form.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,r.room_name,s.status_name,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM opd_queue q 
                    INNER JOIN room r ON r.room_code=q.room_code 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + vn + "' AND q.room_code='" + roomCode + @"'; 
                    ");
                // The query has no LIMIT, so when several rows match, each overwrites the fields
                // and the caller gets the last one read.
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.RoomName = r["room_name"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.Cid = r["cid"].ToString();
                    data.Pname = r["pname"].ToString();
                    data.Fname = r["fname"].ToString();
                    data.Lname = r["lname"].ToString();
                    data.Sex = r["sex"].ToString();
                    // VisitTime takes the raw column here, not the formatted _visit_time used for
                    // the count.
                    data.VisitTime = r["visit_time"].ToString();
                    data.PriorityOpdId = r["priority_opd_id"].ToString();
                    data.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    data.StatusName = r["status_name"].ToString();
                    data.StatusId = r["status_id"].ToString();
                    // A row whose status is not "1" reports "0" rows ahead. A waiting row gets the
                    // count from CountQueueWaitByVn, which does not include the row itself.
                    string count = "0";
                    if (r["status_id"].ToString() == "1")
                    {
                        count = CountQueueWaitByVn(r["room_code"].ToString(), r["_time"].ToString(), r["priority_opd_id"].ToString(), r["qnumber"].ToString(), r["_visit_time"].ToString());
                    }
                    data.CountQueueWait = count;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns the open row with the earliest time for a vn across all rooms and dates, or an
        /// empty object. InsertOpdQueue uses it to find an earlier row of the same visit and reuse
        /// its category and number.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueByVn(string vn)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time FROM opd_queue q WHERE q.vn='" + vn + @"' AND q.status_open_vn='1' ORDER BY q.time LIMIT 1; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.Pname = r["pname"].ToString();
                    data.Fname = r["fname"].ToString();
                    data.Lname = r["lname"].ToString();
                    data.Sex = r["sex"].ToString();
                    data.PriorityOpdId = r["priority_opd_id"].ToString();
                    data.VisitTime = r["_visit_time"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns today's most recent row for an hn by visit_time, with its QueueType, or an empty
        /// object. The hn goes through ReplaceStringToSql before it is spliced into the query.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueByHn(string hn)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                hn = conn.ReplaceStringToSql(hn);
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM opd_queue q 
                    WHERE q.hn='" + hn + @"' AND q.date=CURDATE() 
                    ORDER BY q.visit_time DESC LIMIT 1;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.QueueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Finds the newest row by time among the rooms of a template service, matching either the
        /// hn or the full queue code. No date or open-visit filter is applied. For example, with
        /// useHn false, search "A12" matches a row with category "A" and qnumber 12.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(string search, string templateServiceId, bool useHn)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                search = conn.ReplaceStringToSql(search);
                string searchString = "";
                if (useHn)
                {
                    searchString = " q.hn='" + search + @"' ";
                }
                else
                {
                    searchString = " CONCAT(q.category_name,q.qnumber)='" + search + @"' ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room tr ON tr.room_code=q.room_code AND tr.template_service_id='" + templateServiceId + @"'
                    WHERE " + searchString + @" 
                    ORDER BY q.time DESC LIMIT 1; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.Pname = r["pname"].ToString();
                    data.Fname = r["fname"].ToString();
                    data.Lname = r["lname"].ToString();
                    data.Sex = r["sex"].ToString();
                    data.PriorityOpdId = r["priority_opd_id"].ToString();
                    data.VisitTime = r["_visit_time"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Works like the template lookup but is limited to one room, today's date and open visits,
        /// and it takes the earliest matching row by time instead of the newest.
        /// </summary>
        public SharedOpdQueue GetOpdQueueByHnOrQnumber(string search, string roomCode, bool useHn)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                search = conn.ReplaceStringToSql(search);
                string searchCondition = "";
                if (useHn)
                {
                    searchCondition = " q.hn='" + search + @"' ";
                }
                else
                {
                    searchCondition = " CONCAT(q.category_name,q.qnumber)='" + search + @"' ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time 
                    FROM opd_queue q 
                    WHERE " + searchCondition + @" AND q.room_code='" + roomCode + @"' AND q.date=CURDATE() AND q.status_open_vn='1'
                    ORDER BY q.time LIMIT 1; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.Pname = r["pname"].ToString();
                    data.Fname = r["fname"].ToString();
                    data.Lname = r["lname"].ToString();
                    data.Sex = r["sex"].ToString();
                    data.PriorityOpdId = r["priority_opd_id"].ToString();
                    data.VisitTime = r["_visit_time"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns the newest row by time for a vn among the rooms linked to a template service,
        /// across all dates, together with its StatusId. An empty object means the vn has no row in
        /// those rooms.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueByVnAndTemplateServiceId(string vn, string templateServiceId)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room tr ON tr.room_code=q.room_code AND tr.template_service_id='" + templateServiceId + @"'
                    WHERE q.vn='" + vn + @"' 
                    ORDER BY q.time DESC LIMIT 1; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.Pname = r["pname"].ToString();
                    data.Fname = r["fname"].ToString();
                    data.Lname = r["lname"].ToString();
                    data.Sex = r["sex"].ToString();
                    data.PriorityOpdId = r["priority_opd_id"].ToString();
                    data.VisitTime = r["_visit_time"].ToString();
                    data.StatusId = r["status_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns the newest row by time for a vn, with room, priority, kiosk menu and department
        /// details. The department is reached through the kiosk log and menu. A visit without a
        /// kiosk entry therefore yields empty department and menu text, since DBNull.ToString gives
        /// an empty string.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueByVnAsc(string vn)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                // With opd_system_id "2", the join condition gains an OR, so queue rows whose
                // room_code is empty or NULL are not dropped by the inner join to room.
                string sqlRoom = sharedSystemSetting.GetList("opd_system_id") == "2" ? " OR q.room_code ='' OR q.room_code IS NULL" : "";
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,
                    d.*,po.priority_name,km.menu_name,r.er_room,r.room_name 
                    FROM opd_queue q 
                    INNER JOIN room r ON r.room_code=q.room_code " + sqlRoom + @"
                    LEFT JOIN priority_opd po ON po.priority_opd_id = q.priority_opd_id
                    LEFT JOIN kiosk_log_patient k ON k.vn=q.vn
                    LEFT JOIN kiosk_menu km ON km.kiosk_menu_id=k.kiosk_menu_id 
                    LEFT JOIN department d ON d.department_code=km.department_code
                    WHERE q.vn='" + vn + @"' 
                    ORDER BY q.time DESC LIMIT 1;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.RoomName = r["room_name"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.QueueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    data.DepartmentCode = r["department_code"].ToString();
                    data.DepartmentName = r["department_name"].ToString();
                    data.Pname = r["pname"].ToString();
                    data.Fname = r["fname"].ToString();
                    data.Lname = r["lname"].ToString();
                    data.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    data.Cid = r["cid"].ToString();
                    data.VisitTime = r["_visit_time"].ToString();
                    data.Sex = r["sex"].ToString();
                    data.PriorityName = r["priority_name"].ToString();
                    data.MenuName = r["menu_name"].ToString();
                    data.ErRoom = r["er_room"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Unlike the other single-row readers, this fills the current instance and returns this.
        /// The caller's object is changed, and any field the row does not supply keeps its earlier
        /// value; when no row matches, the object comes back untouched. It takes the newest row by
        /// visit_time for the hn in the room, across all dates.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueByHnAndRoomCode(string hn, string roomCode)
        {
            try
            {
                hn = conn.ReplaceStringToSql(hn);
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* FROM opd_queue q WHERE q.hn='" + hn + @"' AND q.room_code='" + roomCode + @"' ORDER BY q.visit_time DESC LIMIT 1; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    Cid = r["cid"].ToString();
                    Hn = r["hn"].ToString();
                    Vn = r["vn"].ToString();
                    RoomCode = r["room_code"].ToString();
                    CategoryName = r["category_name"].ToString();
                    Qnumber = r["qnumber"].ToString();
                    QueueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return this;
        }

        /// <summary>
        /// Counts today's open rows in a room in any status; an empty result gives 0. There is no
        /// try/catch, so a failure in the query call reaches the caller.
        /// </summary>
        public int CountQueueByRoomCode(string roomCode)
        {
            string count = conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM opd_queue q WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + roomCode + @"' ;", "cc");
            if (!string.IsNullOrEmpty(count))
            {
                return int.Parse(count);
            }
            return 0;
        }

        /// <summary>
        /// Lists today's open rows in rooms flagged er_room '1' that have no er_queue row yet,
        /// oldest first. The pairing is tested on the text CONCAT(vn, room_code), so vn "V1" in
        /// room "R2" is excluded once er_queue holds a row whose vn and room_code join to "V1R2".
        /// </summary>
        public List<SharedOpdQueue> GetSharedOpdQueuesErRoom()
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM opd_queue q 
                    INNER JOIN room r ON r.room_code=q.room_code AND r.er_room='1' 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' 
                    AND CONCAT(q.vn,q.room_code) NOT IN(SELECT CONCAT(e.vn,e.room_code) FROM er_queue e) 
                    ORDER BY q.time;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Add(new SharedOpdQueue()
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        Cid = r["cid"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Sex = r["sex"].ToString(),
                        VisitTime = r["visit_time"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns one candidate row per vn from today's open rows that have no pharmacy_queue
        /// entry. A candidate is kept when its pay status is "N" and its print status is "Y". The
        /// row chosen per vn depends on conn.HospitalCode, and the status sources depend on
        /// pharmacySystemId. Each candidate costs up to three extra lookups, and RoomCode is filled
        /// only for pharmacy systems "6" and "10".
        /// </summary>
        public List<SharedOpdQueue> GetSharedOpdQueuesInsertQueuePharmacy(string pharmacySystemId)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedClass.His.SharedOpitemrece sharedOpitemrece = new SharedClass.His.SharedOpitemrece();
                SharedClass.His.SharedRxOperator sharedRxOperator = new SharedClass.His.SharedRxOperator();
                SharedClass.His.SharedDoctorOrderPrintHead sharedDoctorOrderPrintHead = new SharedClass.His.SharedDoctorOrderPrintHead();
                SharedClass.His.SharedDoctorOrderPrint sharedDoctorOrderPrint = new SharedClass.His.SharedDoctorOrderPrint();
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                if (conn.HospitalCode == "11326")
                {
                    // For this hospital code, ROW_NUMBER ranks each vn's rows by visit_time
                    // descending and keeps rank 1, so one row per vn, the one with the latest
                    // visit_time, is returned.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT *
                        FROM (
                        SELECT q.*, TIME_FORMAT(q.visit_time, '%H:%i:%s') AS _visit_time,
                        ROW_NUMBER() OVER (PARTITION BY q.vn ORDER BY q.visit_time DESC) AS rn
                        FROM opd_queue q
                        WHERE q.status_open_vn = '1' 
                        AND q.date = CURDATE()
                        AND q.vn NOT IN (SELECT p.vn FROM pharmacy_queue p)
                        ) AS ranked
                        WHERE ranked.rn = 1
                        ");
                }
                else if (conn.HospitalCode == "11086" || conn.HospitalCode == "41347" || conn.HospitalCode == "10922")
                {
                    // These codes join each row to its vn's maximum visit_time; if two rows of a
                    // vn share that maximum, both come back.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT q.*, TIME_FORMAT(q.visit_time, '%H:%i:%s') AS _visit_time
                        FROM opd_queue q
                        INNER JOIN (
                            SELECT vn, MAX(visit_time) AS max_visit_time
                            FROM opd_queue
                            WHERE status_open_vn = '1' AND date = CURDATE()
                              AND vn NOT IN (SELECT p.vn FROM pharmacy_queue p)
                            GROUP BY vn
                        ) AS latest
                        ON q.vn = latest.vn AND q.visit_time = latest.max_visit_time;
                        ");
                }
                else
                {
                    // Other codes group by vn, which yields one row per vn; which row of the group
                    // supplies the other columns is not fixed by the query.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT q.* , TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                        FROM opd_queue q 
                        WHERE q.status_open_vn='1' AND q.date=CURDATE() 
                        AND q.vn NOT IN(SELECT p.vn FROM pharmacy_queue p)
                        GROUP BY q.vn
                        ");
                }

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string statusRxPay = "N";
                    // Pharmacy system "8" skips the pay check by fixing the status at "N"; the
                    // others ask sharedRxOperator for the visit's status.
                    switch (pharmacySystemId)
                    {
                        case "8":
                            statusRxPay = "N";
                            break;
                        default:
                            statusRxPay = sharedRxOperator.GetStatusRxPay(r["vn"].ToString());
                            break;
                    }

                    // Only status "N" continues; any other value, including an empty one, drops
                    // the row.
                    if (statusRxPay == "N")
                    {
                        string statusPrint = "";
                        string roomCode = "";
                        // The print check depends on the pharmacy system. System "1" uses
                        // GetStatusPrintByVnHosxp4 when the hosxp_version setting is "4" and the
                        // doctor order print head otherwise. Systems "6" and "10" also fetch a
                        // room code, "8" passes every row, and all other ids use
                        // GetStatusSubTypeByVn.
                        switch (pharmacySystemId)
                        {
                            case "1":
                                if (sharedSystemSetting.GetList("hosxp_version") == "4")
                                {
                                    statusPrint = sharedOpitemrece.GetStatusPrintByVnHosxp4(r["vn"].ToString());
                                }
                                else
                                {
                                    statusPrint = sharedDoctorOrderPrintHead.GetStatusPrintByVn(r["vn"].ToString());
                                }
                                break;
                            case "6":
                                statusPrint = sharedDoctorOrderPrint.GetStatusPrintByVn(r["vn"].ToString());
                                roomCode = sharedDoctorOrderPrint.GetRoomCodeByVn(r["vn"].ToString());
                                break;
                            case "10":
                                statusPrint = sharedDoctorOrderPrint.GetStatusPrintByVn(r["vn"].ToString());
                                roomCode = sharedDoctorOrderPrint.GetRoomCodeByVn(r["vn"].ToString());
                                break;
                            case "8":
                                statusPrint = "Y";
                                break;
                            default:
                                statusPrint = sharedOpitemrece.GetStatusSubTypeByVn(r["vn"].ToString());
                                break;
                        }

                        // Only "Y" adds the row. For example, pharmacySystemId "8" accepts every
                        // candidate, each with an empty RoomCode.
                        if (statusPrint == "Y")
                        {
                            data.Add(new SharedOpdQueue()
                            {
                                Vn = r["vn"].ToString(),
                                Hn = r["hn"].ToString(),
                                CategoryName = r["category_name"].ToString(),
                                Qnumber = r["qnumber"].ToString(),
                                Cid = r["cid"].ToString(),
                                Pname = r["pname"].ToString(),
                                Fname = r["fname"].ToString(),
                                Lname = r["lname"].ToString(),
                                Sex = r["sex"].ToString(),
                                VisitTime = r["_visit_time"].ToString(),
                                RoomCode = roomCode
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Works like the pharmacy method but checks against finance_queue and keeps visits whose
        /// payment status is "N". Finance system "2" keeps every candidate, "3" asks
        /// CheckStatusPaymoneyAndPttype and the others ask CheckStatusPaymoneyByVn.
        /// </summary>
        public List<SharedOpdQueue> GetSharedOpdQueuesInsertQueueFinance(string financeSystemId)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedClass.His.SharedVnStat sharedVnStat = new SharedClass.His.SharedVnStat();
                if (conn.HospitalCode == "11326")
                {
                    // Keeps only the latest row per vn by visit_time through ROW_NUMBER, the same
                    // rule the pharmacy method uses for this code.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT *
                        FROM (
                        SELECT q.*, TIME_FORMAT(q.visit_time, '%H:%i:%s') AS _visit_time,
                        ROW_NUMBER() OVER (PARTITION BY q.vn ORDER BY q.visit_time DESC) AS rn
                        FROM opd_queue q
                        WHERE q.status_open_vn = '1'
                        AND q.date = CURDATE()
                        AND q.vn NOT IN (SELECT f.vn FROM finance_queue f)
                        ) AS ranked
                        WHERE ranked.rn = 1
                        ");
                }
                else if(conn.HospitalCode == "11086" || conn.HospitalCode == "41347" || conn.HospitalCode == "10922")
                {
                    // Joins each row to its vn's maximum visit_time, so ties on that maximum
                    // return more than one row for the vn.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT q.*, TIME_FORMAT(q.visit_time, '%H:%i:%s') AS _visit_time
                        FROM opd_queue q
                        INNER JOIN (
                            SELECT vn, MAX(visit_time) AS max_visit_time
                            FROM opd_queue
                            WHERE status_open_vn = '1' AND date = CURDATE()
                              AND vn NOT IN (SELECT f.vn FROM finance_queue f)
                            GROUP BY vn
                        ) AS latest ON q.vn = latest.vn AND q.visit_time = latest.max_visit_time;
                        ");
                }
                else
                {
                    // Groups by vn, leaving the source row of the other columns to the database.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT q.* , TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                        FROM opd_queue q 
                        WHERE q.status_open_vn='1' AND q.date=CURDATE() 
                        AND q.vn NOT IN(SELECT f.vn FROM finance_queue f)
                        GROUP BY q.vn
                        ");
                }
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string statusPay = "";
                    // Every case assigns statusPay, so the empty initial value is never tested.
                    switch (financeSystemId)
                    {
                        case "2":
                            statusPay = "N";
                            break;
                        case "3":
                            statusPay = sharedVnStat.CheckStatusPaymoneyAndPttype(r["vn"].ToString());
                            break;
                        default:
                            statusPay = sharedVnStat.CheckStatusPaymoneyByVn(r["vn"].ToString());
                            break;
                    }
                    // Only "N" adds the row; the object carries no room code.
                    if (statusPay == "N")
                    {
                        data.Add(new SharedOpdQueue()
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            Cid = r["cid"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Sex = r["sex"].ToString(),
                            VisitTime = r["_visit_time"].ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Builds a template's waiting display from today's open rows of the template's rooms that
        /// are not at status 3. The rows are ordered by one of several rules and capped by the
        /// client's queue limit. Each row also gets its QueueType and the His oqueue value, which
        /// costs two extra lookups per row.
        /// </summary>
        public List<SharedOpdQueue> GetSharedOpdQueuesWait(string templateServiceId, string typeSlot, string typeQueue, string typeRoom)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                SharedClientService sharedClientService = new SharedClientService();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                // Board "1" settings decide whether the list sorts by queue code.
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                string opd_system_id = sharedSystemSetting.GetList("opd_system_id");
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                // The limit comes from the client-service record for this computer's name, and an
                // empty value falls back to 30. It is spliced after LIMIT, so it must be numeric
                // text.
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string opdServicePoint = sharedSystemSetting.GetStatus("opd_service_point");

                // Default order is status descending, then priority descending, time and number.
                // Only slot_type '0' rows are shown unless the slot branch below applies.
                string orderByLimit = " ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber LIMIT " + limitQueue;
                string sql_slot = " AND q.slot_type = '0'";

                // The checks run in this order and the first true one wins: opd_service_point "1",
                // board OrderByQueue, opd_system_id "6", then typeSlot equal to the exact text
                // "True". For example, with opd_service_point "1" and typeSlot "True", the
                // service-point order is used and the slot filter stays at slot_type '0'.
                if (opdServicePoint == "1")
                {
                    orderByLimit = " ORDER BY q.status_id DESC,q.priority_peldevio_id ASC,q.time,q.qnumber LIMIT " + limitQueue;
                }
                else if (sharedOpdBoard.OrderByQueue)
                {
                    orderByLimit = " ORDER BY q.category_name ASC, q.qnumber ASC,q.priority_peldevio_id ASC,q.time,q.status_id LIMIT " + limitQueue;
                }
                else if (opd_system_id == "6")
                {
                    orderByLimit = " ORDER BY q.status_id DESC,q.run_queue ASC, q.qnumber,q.visit_time LIMIT " + limitQueue;
                }
                else if (typeSlot == "True")
                {
                    orderByLimit = " ORDER BY q.status_id DESC,q.slot_type DESC,q.slot_time ASC, q.qnumber,q.visit_time LIMIT " + limitQueue;
                    // Only this branch switches the filter to slot_type '1' rows, ordered by slot
                    // type and slot time.
                    sql_slot = " AND q.slot_type = '1'";
                }

                string searchTypeQueue = "";
                // An empty value or the fixed placeholder text compared here means no filter on
                // category.
                if (!string.IsNullOrEmpty(typeQueue) && typeQueue != "กรุณาเลือก")
                {
                    searchTypeQueue = "AND q.category_name ='" + typeQueue + @"' ";
                }

                string searchTypeRoom = "";
                if (!string.IsNullOrEmpty(typeRoom) && typeRoom != "กรุณาเลือก")
                {
                    // The room filter matches room_name, not room_code.
                    searchTypeRoom = "AND r.room_name ='" + typeRoom + @"' ";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,pc.color_code,s.css_color,s.status_name,r.room_name
                    FROM opd_queue q 
                    INNER JOIN template_service_room t ON t.room_code=q.room_code 
                    LEFT JOIN room r ON r.room_code = t.room_code
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND t.template_service_id='" + templateServiceId + "' " + sql_slot + " " + searchTypeQueue + " " + searchTypeRoom + @"
                    AND q.status_id!='3'
                    " + orderByLimit + @";
                    ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    // oqueue is read from the His ovst table by vn, one query per row; a vn
                    // missing there gives whatever HisSelectField returns for no row.
                    string queue = conn.HisSelectField($"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '{r["vn"]}';", "Qn");
                    data.Add(new SharedOpdQueue()
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        CssColor = r["css_color"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        Qn = queue,
                        Slot_Time = r["slot_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Looks up the visit's current room in the His ovst record and returns that room's open
        /// queue row for the vn, provided the row is not at status 3. No date filter is applied.
        /// Rooms flagged in finance_room, rx_room, er_room, lab_room or xray_room are skipped. `1
        /// NOT IN(...)` is true only when no flag equals 1 and none is NULL, so a NULL flag also
        /// removes the row.
        /// </summary>
        public SharedOpdQueue GetOpdQueueWaitByVn(string vn)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                sharedOvst = sharedOvst.GetSharedOvstByVn(vn);
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,r.room_name,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time, DATE_FORMAT(q.date,'%Y-%m-%d') As _date,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,d.*
                    FROM opd_queue q 
                    INNER JOIN room r ON r.room_code=q.room_code AND 1 NOT IN(r.finance_room,r.rx_room,r.er_room,r.lab_room,r.xray_room)
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    LEFT JOIN department d ON d.department_code=r.department_code    
                    WHERE q.vn='" + vn + "' AND q.room_code='" + sharedOvst.CurDep + @"'  AND q.status_id!='3' AND q.status_open_vn='1';
                    ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string count = "0";
                    // Only a waiting row gets a count of rows ahead; any other status reports "0".
                    if (r["status_id"].ToString() == "1")
                    {
                        count = CountQueueWaitByVn(r["room_code"].ToString(), r["_time"].ToString(), r["priority_opd_id"].ToString(), r["qnumber"].ToString(), r["_visit_time"].ToString());
                    }
                    data.Cid = r["cid"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.Hn = r["hn"].ToString();
                    data.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.QueueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    data.Date = r["_date"].ToString();
                    data.Time = r["_time"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.RoomName = r["room_name"].ToString();
                    data.StatusName = r["status_name"].ToString();
                    data.StatusId = r["status_id"].ToString();
                    data.CountQueueWait = count;
                    data.DepartmentCode = r["department_code"].ToString();
                    data.DepartmentName = r["department_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Counts today's open waiting rows in a room that come before the given row. The order is
        /// higher priority_opd_id first, then earlier time, smaller qnumber, then earlier
        /// visit_time. For a row with priority 0, time 09:00:00 and number 5, rows with priority 1
        /// are counted, as are priority 0 at 08:50:00 and priority 0 at 09:00:00 with number 4. The
        /// row itself fails every strict test and is not counted. Orderings by run_queue, slot or
        /// category are not reflected.
        /// </summary>
        public string CountQueueWaitByVn(string roomCode, string time, string priorityOpdId, string qnumber, string visitTime)
        {
            return conn.PeldevioSelectField(@"
                SELECT COUNT(*) AS cc
                FROM opd_queue q 
                WHERE q.status_id='1' AND q.room_code='" + roomCode + @"' AND q.date=CURDATE() AND q.status_open_vn='1'
                AND (q.priority_opd_id > '" + priorityOpdId + "' " + @"
                OR (q.time < '" + time + @"' AND q.priority_opd_id='" + priorityOpdId + @"')
                OR (q.time='" + time + @"' AND q.priority_opd_id='" + priorityOpdId + @"' AND q.qnumber < '" + qnumber + @"')
                OR (q.time='" + time + @"' AND q.priority_opd_id='" + priorityOpdId + @"' AND q.qnumber='" + qnumber + @"' AND q.visit_time < '" + visitTime + @"')
                );", "cc");
        }

        /// <summary>
        /// Returns the vn of today's open row for a cid, taking the largest vn and then the latest
        /// time. The cid goes through ReplaceStringToSql.
        /// </summary>
        public string GetVnByCid(string cid)
        {
            return conn.PeldevioSelectField(@"
                SELECT o.vn 
                FROM opd_queue o 
                WHERE o.cid='" + conn.ReplaceStringToSql(cid) + @"' AND o.date=CURDATE() AND o.status_open_vn='1' 
                ORDER BY o.vn DESC ,o.time DESC LIMIT 1;
            ", "vn");
        }

        /// <summary>
        /// Returns today's rows, oldest first, whose current combination of vn, room, status,
        /// priority and open flag has no matching opd_queue_log row for today. Any change to one of
        /// those columns makes the row appear again. A NULL in any of them never satisfies the
        /// equality, so such a row is returned on every call.
        /// </summary>
        public List<SharedOpdQueue> GetQueueLog()
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,DATE_FORMAT(q.date,'%Y-%m-%d') AS _date,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM opd_queue q 
                    WHERE q.date=curdate() AND 
                    NOT EXISTS(SELECT l.vn FROM opd_queue_log l WHERE l.date=curdate() 
                    AND q.vn = l.vn AND q.room_code = l.room_code AND q.status_id = l.status_id 
                    AND q.priority_opd_id = l.priority_opd_id AND q.status_open_vn = l.status_open_vn)
                    ORDER BY q.time;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Add(new SharedOpdQueue()
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        Cid = r["cid"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Sex = r["sex"].ToString(),
                        Date = r["_date"].ToString(),
                        Time = r["_time"].ToString(),
                        VisitTime = r["_visit_time"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        StatusOpenVn = r["status_open_vn"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Runs three separate counts for a room today and returns them as text: all rows, rows
        /// whose status is not "3" (called rows included), and rows with status "3". The open-visit
        /// flag is not checked. For example, 10 rows of which 3 have status "3" give "10", "7" and
        /// "3".
        /// </summary>
        public SharedOpdQueue GetCountQueue(string roomCode)
        {
            return new SharedOpdQueue()
            {
                CountQueueAll = conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM opd_queue q WHERE q.date=CURDATE() AND q.room_code='" + roomCode + "'; ", "cc"),
                CountQueueWait = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM opd_queue q WHERE q.date=CURDATE() AND q.room_code='" + roomCode + @"' AND q.status_id!='3'; ", "cc"),
                CountQueueSuccess = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM opd_queue q WHERE q.date=CURDATE() AND q.room_code='" + roomCode + @"' AND q.status_id='3'; ", "cc")
            };
        }

        /// <summary>
        /// Main operator list for a service template: today's open rows of the template's rooms
        /// with priority, color, status, lab, xray and appointment details, at most 100. Each row
        /// triggers lab, xray, appointment and queue-type lookups, plus a priority record when
        /// opd_service_point is "1".
        /// </summary>
        public List<SharedOpdQueue> GetOpdQueueByTemplateServiceId(string templateServiceId, string searchPt, string statusId, string roomTemplate)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedClass.His.SharedOapp sharedOapp = new SharedClass.His.SharedOapp();
                SharedClass.His.SharedLabHead sharedLabHead = new SharedClass.His.SharedLabHead();
                SharedClass.His.SharedXrayHead sharedXrayHead = new SharedClass.His.SharedXrayHead();
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedPriorityOpd sharedPriorityOpd = new SharedPriorityOpd();
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                string opdServicePoint = sharedSystemSetting.GetStatus("opd_service_point");
                string opdSystemId = sharedSystemSetting.GetList("opd_system_id");
                string search = "";
                // A free-text search ignores statusId and roomTemplate and matches anywhere in hn
                // + category + number + first name. For example, "A12" also finds queue "A120".
                if (!string.IsNullOrEmpty(searchPt))
                {
                    search = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(searchPt) + @"%' ";
                }
                else
                {
                    // Without search text, statusId "3" shows only rows at status 3 and any other
                    // value shows rows not at status 3; roomTemplate then narrows the list to one
                    // room.
                    if (statusId == "3")
                    {
                        search = " AND q.status_id='" + statusId + @"' ";
                    }
                    else
                    {
                        search = " AND q.status_id!='3' ";
                    }
                    if (!string.IsNullOrEmpty(roomTemplate))
                    {
                        search = search + @" AND q.room_code='" + roomTemplate + @"' ";
                    }
                }
                string limitStatusId = "";
                // opd_service_point "1" decides the order first. Otherwise opd_system_id "6" or
                // "8" sort by run_queue and "7" by slot type and slot time. Other ids switch to
                // queue-code order only when board "1" has OrderByQueue set.
                string queryOrderBy = "ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 100";
                if (opdServicePoint == "1")
                {
                    queryOrderBy = "ORDER BY q.status_id DESC,q.category_name ASC, q.qnumber ASC, q.qnumber,q.visit_time LIMIT 100";
                }
                else
                {
                    switch (opdSystemId)
                    {
                        case "6":
                        case "8":
                            queryOrderBy = "ORDER BY q.status_id DESC,q.run_queue ASC, q.qnumber,q.visit_time LIMIT 100";
                            break;
                        case "7":
                            queryOrderBy = " ORDER BY q.status_id DESC,q.slot_type DESC,q.slot_time ASC,q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 100";
                            break;
                        default:
                            if (sharedOpdBoard.OrderByQueue)
                            {
                                queryOrderBy = " ORDER BY q.category_name,q.qnumber ASC,q.status_id DESC,q.priority_opd_id DESC,q.time,q.visit_time LIMIT 100";
                            }
                            break;
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,pc.color_code,s.css_color,s.status_name,r.room_name 
                    FROM opd_queue q 
                    INNER JOIN template_service_room t ON t.room_code=q.room_code 
                    INNER JOIN room r ON r.room_code=q.room_code 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND t.template_service_id='" + templateServiceId + "' " + search + @"
                    " + limitStatusId + @"
                    " + queryOrderBy + @";
                    ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // Each lookup returns a new object that replaces the helper variable, so the
                    // next row's lookup runs on the previous row's result object.
                    sharedLabHead = sharedLabHead.GetStatusLabSuccessByVn(r["vn"].ToString());
                    sharedXrayHead = sharedXrayHead.GetStatusXraySuccessByVn(r["vn"].ToString());

                    string priorityName = r["priority_name"].ToString();
                    // A row without a priority record shows a fixed default label, and an empty or
                    // "white" color is replaced by "black".
                    if (string.IsNullOrEmpty(priorityName))
                    {
                        priorityName = "ปกติ";
                    }
                    string colorCode = r["color_code"].ToString();
                    if (string.IsNullOrEmpty(colorCode) || colorCode == "white")
                    {
                        colorCode = "black";
                    }

                    sharedOapp = sharedOapp.GetOappByVn(r["vn"].ToString());
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());

                    // The service-point priority record is fetched only when opd_service_point is
                    // "1". Otherwise sharedPriorityOpd keeps the object constructed above, and its
                    // name and color are whatever that fresh object holds.
                    if (opdServicePoint == "1")
                    {
                        sharedPriorityOpd = sharedPriorityOpd.GetPriorityOpdByPriorityId(r["priority_peldevio_id"].ToString());
                    }

                    // The initializer assigns the private field priorityPeldevioName directly,
                    // which has the same effect as setting PriorityPeldevioName.
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = priorityName,
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = colorCode,
                        CssColor = r["css_color"].ToString(),
                        StatusLabIcon = sharedLabHead.StatusLabIcon,
                        StatusXrayIcon = sharedXrayHead.StatusXrayIcon,
                        OappId = sharedOapp.OappId,
                        DoctorName = sharedOapp.DoctorName,
                        PriorityPeldevioId = r["priority_peldevio_id"].ToString(),
                        priorityPeldevioName = sharedPriorityOpd.PriorityName,
                        PriorityColorCodePeldevio = sharedPriorityOpd.ColorCode
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Lists today's open rows of one room with status, priority, kiosk menu and dental room
        /// name, plus lab, xray and appointment details, at most 60. The inner join to priority_opd
        /// drops rows whose priority id has no record there.
        /// </summary>
        public List<SharedOpdQueue> GetQueueDental(string roomCode, string search, string statusId)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedClass.His.SharedOapp sharedOapp = new SharedClass.His.SharedOapp();
                SharedClass.His.SharedLabHead sharedLabHead = new SharedClass.His.SharedLabHead();
                SharedClass.His.SharedXrayHead sharedXrayHead = new SharedClass.His.SharedXrayHead();
                string searchCondition = "";
                string searchGroup = "";
                // With search text, status is not filtered and rows are grouped by category and
                // number, one row per queue code. Without it, rows at status 3 are hidden unless
                // statusId is "3", which shows only those.
                if (!string.IsNullOrEmpty(search))
                {
                    searchCondition = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + @"%' ";
                    searchGroup = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    // The != '3' clause is set first and replaced outright when statusId is "3".
                    searchCondition = searchCondition + " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        searchCondition = " AND q.status_id='3' ";
                    }
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*,s.status_name,p.priority_name,pc.color_code,s.css_color ,m.menu_name,
                    rd.room_name AS room_dental_name
                    FROM opd_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    LEFT JOIN kiosk_log_patient l ON l.vn=q.vn 
                    LEFT JOIN kiosk_menu m ON m.kiosk_menu_id=l.kiosk_menu_id 
                    LEFT JOIN dental_queue dq ON dq.vn=q.vn
                    LEFT JOIN room_dental rd ON rd.room_dental_id=dq.room_dental_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + roomCode + "' " + searchCondition + " " + searchGroup + @"
                    ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 60;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedLabHead = sharedLabHead.GetStatusLabSuccessByVn(r["vn"].ToString());
                    sharedXrayHead = sharedXrayHead.GetStatusXraySuccessByVn(r["vn"].ToString());
                    sharedOapp = sharedOapp.GetOappByVn(r["vn"].ToString());
                    // QueueType starts as category + number. When StatusOpdSystemId is "3", it
                    // comes from GetPatientDataByVn instead, and the returned object replaces the
                    // sharedPatientData field for the rest of this instance's life.
                    string queueType = r["category_name"].ToString() + r["qnumber"].ToString();
                    if (sharedSystemSetting.StatusOpdSystemId == "3")
                    {
                        sharedPatientData = sharedPatientData.GetPatientDataByVn(r["vn"].ToString());
                        queueType = sharedPatientData.QueueType;
                    }
                    data.Add(new SharedOpdQueue()
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Cid = r["cid"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        Sex = r["sex"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        CssColor = r["css_color"].ToString(),
                        StatusLabIcon = sharedLabHead.StatusLabIcon,
                        StatusXrayIcon = sharedXrayHead.StatusXrayIcon,
                        MenuName = r["menu_name"].ToString(),
                        OappId = sharedOapp.OappId,
                        RoomDentalName = r["room_dental_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns the top 10 waiting rows of one room today, by priority descending, then time,
        /// number and visit_time. Rows without a priority_opd record are left out by the inner
        /// join.
        /// </summary>
        public List<SharedOpdQueue> GetQueueDentalWait(string roomCode)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*,s.status_name,p.priority_name,pc.color_code,s.css_color ,m.menu_name,
                    rd.room_name AS room_dental_name
                    FROM opd_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    LEFT JOIN kiosk_log_patient l ON l.vn=q.vn 
                    LEFT JOIN kiosk_menu m ON m.kiosk_menu_id=l.kiosk_menu_id 
                    LEFT JOIN dental_queue dq ON dq.vn=q.vn
                    LEFT JOIN room_dental rd ON rd.room_dental_id=dq.room_dental_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + roomCode + @"' AND q.status_id='1'
                    ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 10;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    data.Add(new SharedOpdQueue()
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Cid = r["cid"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        Sex = r["sex"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        CssColor = r["css_color"].ToString(),
                        MenuName = r["menu_name"].ToString(),
                        RoomDentalName = r["room_dental_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns waiting rows (status "1") of a template's rooms today, at most 10. Each row
        /// carries age, wait time, the His oqueue value and names with special words removed.
        /// </summary>
        public List<SharedOpdQueue> GetQueueWaitByTemplateServiceId(string templateServiceId)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                string opdServicePoint = sharedSystemSetting.GetStatus("opd_service_point");
                // The default order is priority descending, then time, number and visit_time.
                // opd_service_point "1" takes precedence, then board OrderByQueue. Only after
                // those does opd_system_id "6"/"8" (run_queue) or "7" (slot) apply.
                string queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 10";
                string opd_system_id = sharedSystemSetting.GetList("opd_system_id");
                if (opdServicePoint == "1")
                {
                    queryOrderBy = " ORDER BY q.status_id DESC,q.category_name ASC,q.qnumber ASC,q.time,q.qnumber,q.visit_time LIMIT 10";
                }
                else
                {
                    if (sharedOpdBoard.OrderByQueue)
                    {
                        queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.qnumber ASC,q.time,q.visit_time LIMIT 10";
                    }
                    else
                    {
                        switch (opd_system_id)
                        {
                            case "6":
                            case "8":
                                queryOrderBy = " ORDER BY q.run_queue ASC,q.priority_opd_id DESC,q.time,q.visit_time LIMIT 10";
                                break;
                            case "7":
                                queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.slot_type DESC,q.slot_time ASC,q.time,q.qnumber,q.visit_time LIMIT 10";
                                break;
                        }
                    }
                }

                // y is whole years since birthday, and wait_time is the current time minus q.time
                // as HH:mm. For example, 09:15:00 read at 10:40:30 gives "01:25".
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,s.status_name,c.color_code,timestampdiff(year, q.birthday, curdate()) AS y ,
                    TIME_FORMAT(timediff(TIME_FORMAT(curtime(),'%H:%i:%s') ,q.time),'%H:%i') AS wait_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                    " + queryOrderBy + @";
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string queue = conn.HisSelectField($"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '{r["vn"]}';", "Qn");
                    string fname = "";
                    string lname = "";
                    fname = r["fname"].ToString();
                    lname = r["lname"].ToString();
                    // Every occurrence of each special word is removed from first and last names,
                    // word by word in list order; pname is left as is. GetSpecialWords is called
                    // again for every row.
                    foreach (SharedSpecialWords sharedSpecialWords in sharedSpecialWords.GetSpecialWords())
                    {
                        fname = fname.Replace(sharedSpecialWords.Word, "");
                        lname = lname.Replace(sharedSpecialWords.Word, "");
                    }
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = fname,
                        Lname = lname,
                        Fullname = r["pname"].ToString() + fname + " " + lname,
                        RoomCode = r["room_code"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        Qn = queue,
                        Age = r["y"].ToString(),
                        Slot_Time = r["slot_time"].ToString(),
                        Wait_Time = r["wait_time"].ToString(),
                        Time = r["time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns waiting rows of a template today whose number is greater than QueueOld, at most
        /// 7, by priority and then time. For example, QueueOld "15" yields rows numbered 16 and up.
        /// </summary>
        public List<SharedOpdQueue> GetQueueWaitByTemplateNKServiceId(string templateServiceId, string QueueOld)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,s.status_name,c.color_code,timestampdiff(year, q.birthday, curdate()) AS y ,
                    TIME_FORMAT(timediff(TIME_FORMAT(curtime(),'%H:%i:%s') ,q.time),'%H:%i') AS wait_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                    AND q.qnumber > '" + QueueOld + @"'
                    ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 7;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // Each row costs a queue-type lookup and a His oqueue query.
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string queue = conn.HisSelectField($"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '{r["vn"]}';", "Qn");
                    string fname = "";
                    string lname = "";
                    fname = r["fname"].ToString();
                    lname = r["lname"].ToString();
                    foreach (SharedSpecialWords sharedSpecialWords in sharedSpecialWords.GetSpecialWords())
                    {
                        fname = fname.Replace(sharedSpecialWords.Word, "");
                        lname = lname.Replace(sharedSpecialWords.Word, "");
                    }
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = fname,
                        Lname = lname,
                        Fullname = r["pname"].ToString() + fname + " " + lname,
                        RoomCode = r["room_code"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        Qn = queue,
                        Age = r["y"].ToString(),
                        Slot_Time = r["slot_time"].ToString(),
                        Wait_Time = r["wait_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Same as the previous method, but ordered by time, number and visit_time with priority
        /// ignored, and the result carries no age, slot time or queue time.
        /// </summary>
        public List<SharedOpdQueue> GetQueueWaitByTemplateQueueServiceId(string templateServiceId, string QueueOld)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,s.status_name,c.color_code,timestampdiff(year, q.birthday, curdate()) AS y ,
                    TIME_FORMAT(timediff(TIME_FORMAT(curtime(),'%H:%i:%s') ,q.time),'%H:%i') AS wait_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                    AND q.qnumber > '" + QueueOld + @"'
                    ORDER BY q.time,q.qnumber,q.visit_time LIMIT 7;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string queue = conn.HisSelectField($"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '{r["vn"]}';", "Qn");
                    string fname = "";
                    string lname = "";
                    fname = r["fname"].ToString();
                    lname = r["lname"].ToString();
                    foreach (SharedSpecialWords sharedSpecialWords in sharedSpecialWords.GetSpecialWords())
                    {
                        fname = fname.Replace(sharedSpecialWords.Word, "");
                        lname = lname.Replace(sharedSpecialWords.Word, "");
                    }
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = fname,
                        Lname = lname,
                        Fullname = r["pname"].ToString() + fname + " " + lname,
                        RoomCode = r["room_code"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        Qn = queue,
                        Wait_Time = r["wait_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Steps through rooms one at a time. It picks the next room code above _roomCode that has
        /// waiting rows today in the template and returns up to 10 of that room's waiting rows. For
        /// example, with waiting rows in rooms 101, 103 and 105, an empty _roomCode gives 101, 101
        /// gives 103, and 105 stays at 105.
        /// </summary>
        public List<SharedOpdQueue> GetQueueSwitchRoom(string templateServiceId, string _roomCode)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                string roomCode = _roomCode;
                if (!string.IsNullOrEmpty(_roomCode))
                {
                    roomCode = conn.PeldevioSelectField(@"SELECT q.room_code
                        FROM opd_queue q 
                        INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' AND q.room_code >'" + _roomCode + @"'
                        ORDER BY q.room_code LIMIT 1;", "room_code");
                    // When no higher room has waiting rows, the current room is kept rather than
                    // wrapping round to the first one.
                    if (string.IsNullOrEmpty(roomCode))
                    {
                        roomCode = _roomCode;
                    }
                }
                else
                {
                    roomCode = conn.PeldevioSelectField(@"SELECT q.room_code
                        FROM opd_queue q 
                        INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                        ORDER BY q.room_code LIMIT 1;", "room_code");
                }
                // The highest room code with waiting rows today is copied into MaxRoomCode of
                // every returned row, so a caller can compare it with the room just shown.
                string maxRoomCode = conn.PeldevioSelectField(@"SELECT MAX(q.room_code) AS cc
                        FROM opd_queue q 
                        INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1';", "cc");
                string opdServicePoint = sharedSystemSetting.GetStatus("opd_service_point");
                string opdSystemId = sharedSystemSetting.GetList("opd_system_id");

                // Order precedence matches the other board readers: service point first, then
                // board OrderByQueue, then run_queue for systems "6" and "8".
                string queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 10";
                if (opdServicePoint == "1")
                {
                    queryOrderBy = " ORDER BY q.status_id DESC,q.category_name ASC,q.qnumber ASC,q.time,q.qnumber,q.visit_time LIMIT 10";
                }
                else
                {
                    if (sharedOpdBoard.OrderByQueue)
                    {
                        queryOrderBy = " ORDER BY q.qnumber ASC,q.category_name ASC,q.time,q.qnumber,q.visit_time,q.status_id LIMIT 10";
                    }
                    else
                    {
                        switch (opdSystemId)
                        {
                            case "6":
                            case "8":
                                queryOrderBy = " ORDER BY q.status_id DESC,q.run_queue ASC,q.qnumber,q.category_name ASC,q.time,q.visit_time LIMIT 10";
                                break;
                        }
                    }
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*,p.priority_name,s.status_name,c.color_code ,r.room_name,
                    TIME_FORMAT(timediff(TIME_FORMAT(curtime(),'%H:%i:%s') ,q.time),'%H:%i') AS wait_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    INNER JOIN room r ON r.room_code=q.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' AND q.room_code='" + roomCode + @"'
                    " + queryOrderBy + @";
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string fname = "";
                    string lname = "";
                    fname = r["fname"].ToString();
                    lname = r["lname"].ToString();
                    // Special words are stripped from first and last names exactly as on the other
                    // wait boards.
                    foreach (SharedSpecialWords sharedSpecialWords in sharedSpecialWords.GetSpecialWords())
                    {
                        fname = fname.Replace(sharedSpecialWords.Word, "");
                        lname = lname.Replace(sharedSpecialWords.Word, "");
                    }
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = fname,
                        Lname = lname,
                        Fullname = r["pname"].ToString() + fname + " " + lname,
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        MaxRoomCode = maxRoomCode,
                        Wait_Time = r["wait_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns waiting rows today for the rooms linked in template_board_all_room, matching the
        /// parameter against template_board_all_id, at most 10. Room name comes from a left join,
        /// so an unknown room gives empty text.
        /// </summary>
        public List<SharedOpdQueue> GetQueueWaitByTemplateBoardAllId(string templateServiceId)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                string opdServicePoint = sharedSystemSetting.GetStatus("opd_service_point");
                string queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 10";
                if (opdServicePoint == "1")
                {
                    queryOrderBy = " ORDER BY q.status_id DESC,q.category_name ASC,q.qnumber ASC,q.time,q.qnumber,q.visit_time LIMIT 10";
                }
                else
                {
                    if (sharedOpdBoard.OrderByQueue)
                    {
                        queryOrderBy = " ORDER BY q.qnumber ASC,q.priority_opd_id DESC,q.time,q.visit_time LIMIT 10";
                    }
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,s.status_name,c.color_code,r.room_name
                    FROM opd_queue q 
                    INNER JOIN template_board_all_room sb ON sb.room_code=q.room_code AND sb.template_board_all_id='" + templateServiceId + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    LEFT JOIN room r ON r.room_code = q.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                    " + queryOrderBy + @";
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string queue = conn.HisSelectField($"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '{r["vn"]}';", "Qn");
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        Qn = queue,
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Draws a dental number from GenQnumberByCategory with the counter key prefixed by "D",
        /// while the returned category stays unprefixed. For example, category "X" is numbered
        /// under "DX" but stored as "X". An error is logged, and the object comes back with
        /// CategoryName set but Qnumber left unset.
        /// </summary>
        public SharedOpdQueue GetQnumberDental(string dateService, string roomCode, string qn, string vn, string hn, string vnfirt, string oappId, string categoryNameDental)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                data.CategoryName = categoryNameDental;
                data.Qnumber = GenQnumberByCategory("D" + categoryNameDental, dateService);
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns waiting rows today for one room, at most 10, using board "3" settings for
        /// queue-code order. The room must appear in template_service_room. GROUP BY vn collapses
        /// the duplicates that arise when the room belongs to several templates, leaving one row
        /// per vn.
        /// </summary>
        public List<SharedOpdQueue> GetQueueWaitByRoomCode(string roomCode)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("3");
                string opdServicePoint = sharedSystemSetting.GetStatus("opd_service_point");
                string queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 10";
                if (opdServicePoint == "1")
                {
                    queryOrderBy = " ORDER BY q.status_id DESC,q.category_name ASC,q.qnumber ASC,q.time,q.qnumber,q.visit_time LIMIT 10";
                }
                else
                {
                    if (sharedOpdBoard.OrderByQueue)
                    {
                        queryOrderBy = " ORDER BY q.qnumber ASC,q.priority_opd_id DESC,q.time,q.visit_time LIMIT 10";
                    }
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,s.status_name,c.color_code 
                    FROM opd_queue q 
                    INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.room_code='" + roomCode + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                    group by q.vn 
                    " + queryOrderBy + @";
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string queue = conn.HisSelectField($"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '{r["vn"]}';", "Qn");
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        Qn = queue
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Reads group_type for a group id from opd_group_type. InsertOpdQueue's system "8" branch
        /// passes id 2 for age 70 and over, id 1 for age 1 and under, id 3 for appointments and id
        /// 4 otherwise.
        /// </summary>
        public string GetGroupTypeById(string id)
        {
            return conn.PeldevioSelectField(@"SELECT g.group_type FROM opd_group_type g where g.group_id ='" + id + @"';", "group_type");
        }

        /// <summary>
        /// Reads run_queue for the same group ids, which InsertOpdQueue stores in
        /// opd_queue.run_queue.
        /// </summary>
        public string GetRunQueueById(string id)
        {
            return conn.PeldevioSelectField(@"SELECT g.run_queue FROM opd_group_type g where g.group_id ='" + id + @"';", "run_queue");
        }

        /// <summary>
        /// Like GetSharedOpdQueueByHnAndRoomCode, this fills this instance and returns it. It takes
        /// the newest open row for an hn by visit_time across all dates and rooms, including its
        /// status.
        /// </summary>
        public SharedOpdQueue GetVnSuccessByHn(string hn)
        {
            try
            {
                hn = conn.ReplaceStringToSql(hn);
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* FROM opd_queue q WHERE q.hn='" + hn + @"' AND q.status_open_vn='1' ORDER BY q.visit_time DESC LIMIT 1;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    Cid = r["cid"].ToString();
                    Hn = r["hn"].ToString();
                    Vn = r["vn"].ToString();
                    RoomCode = r["room_code"].ToString();
                    CategoryName = r["category_name"].ToString();
                    Qnumber = r["qnumber"].ToString();
                    QueueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    StatusId = r["status_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return this;
        }

        /// <summary>
        /// Returns today's newest open row for an hn with its room name and visit time. The date is
        /// rendered as the day number, a month name from a fixed list and the year plus 543.
        /// </summary>
        public SharedOpdQueue GetSharedOpdQueueOldByHn(string hn)
        {
            SharedOpdQueue data = new SharedOpdQueue();
            try
            {
                hn = conn.ReplaceStringToSql(hn);
                // ELT picks the month name by MONTH(q.date), 1 to 12. The year part is the number
                // DATE_FORMAT(' %Y') + 543, so its digits follow the month name directly; _time
                // here is the formatted visit_time.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,r.room_name,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _time,
                    CONCAT(DATE_FORMAT(q.date, '%d '), 
                           ELT(MONTH(q.date), 'มกราคม', 'กุมภาพันธ์', 'มีนาคม', 'เมษายน', 'พฤษภาคม', 'มิถุนายน', 
                                                'กรกฎาคม', 'สิงหาคม', 'กันยายน', 'ตุลาคม', 'พฤศจิกายน', 'ธันวาคม'), 
                           DATE_FORMAT(q.date, ' %Y') + 543) 
                    AS _date_th   
                    FROM opd_queue q 
                    INNER JOIN room r ON r.room_code=q.room_code 
                    WHERE q.hn='" + hn + @"' AND q.date=CURDATE() AND q.status_open_vn ='1' 
                    ORDER BY q.visit_time DESC LIMIT 1;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Hn = r["hn"].ToString();
                    data.Vn = r["vn"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.CategoryName = r["category_name"].ToString();
                    data.Qnumber = r["qnumber"].ToString();
                    data.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    data.RoomName = r["room_name"].ToString();
                    data.Date = r["_date_th"].ToString();
                    data.Time = r["_time"].ToString();
                    data.QueueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns today's open rows of an hn, one per vn through GROUP BY, newest visit_time
        /// first, each with its QueueType.
        /// </summary>
        public List<SharedOpdQueue> GetSharedOpdQueueOldAllByHn(string hn)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                hn = conn.ReplaceStringToSql(hn);
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM opd_queue q 
                    WHERE q.hn='" + hn + @"' AND q.date=CURDATE() AND q.status_open_vn ='1' 
                    group by q.vn 
                    ORDER BY q.visit_time DESC;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Works like GetQueueWaitByTemplateServiceId but returns at most 6 rows. When timeCur is
        /// given, only rows with a time after it are returned. For example, timeCur "09:30:00"
        /// skips rows queued at or before that time, so rows sharing exactly that time are not
        /// shown on the next call.
        /// </summary>
        public List<SharedOpdQueue> GetQueueWaitAllByTemplateServiceId(string templateServiceId, string timeCur)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
                sharedOpdBoard = sharedOpdBoard.GetOpdBoard("1");
                string opdServicePoint = sharedSystemSetting.GetStatus("opd_service_point");
                string queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 6";
                string opd_system_id = sharedSystemSetting.GetList("opd_system_id");
                if (opdServicePoint == "1")
                {
                    queryOrderBy = " ORDER BY q.status_id DESC,q.category_name ASC,q.qnumber ASC,q.time,q.qnumber,q.visit_time LIMIT 6";
                }
                else
                {
                    if (sharedOpdBoard.OrderByQueue)
                    {
                        queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.qnumber ASC,q.time,q.visit_time LIMIT 6";
                    }
                    else
                    {
                        switch (opd_system_id)
                        {
                            case "6":
                            case "8":
                                queryOrderBy = " ORDER BY q.run_queue ASC,q.priority_opd_id DESC,q.time,q.visit_time LIMIT 6";
                                break;
                            case "7":
                                queryOrderBy = " ORDER BY q.priority_opd_id DESC,q.slot_type DESC,q.slot_time ASC,q.time,q.qnumber,q.visit_time LIMIT 6";
                                break;
                        }
                    }
                }
                string search = "";
                if (!string.IsNullOrEmpty(timeCur))
                {
                    // timeCur is spliced as quoted text, so it should follow the same HH:mm:ss
                    // form as the time column.
                    search = " AND q.time > '" + timeCur + @"' ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,s.status_name,c.color_code,timestampdiff(year, q.birthday, curdate()) AS y ,
                    TIME_FORMAT(timediff(TIME_FORMAT(curtime(),'%H:%i:%s') ,q.time),'%H:%i') AS wait_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateServiceId + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' " + search + @"
                    " + queryOrderBy + @";
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string queue = conn.HisSelectField($"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '{r["vn"]}';", "Qn");
                    string fname = "";
                    string lname = "";
                    fname = r["fname"].ToString();
                    lname = r["lname"].ToString();
                    foreach (SharedSpecialWords sharedSpecialWords in sharedSpecialWords.GetSpecialWords())
                    {
                        fname = fname.Replace(sharedSpecialWords.Word, "");
                        lname = lname.Replace(sharedSpecialWords.Word, "");
                    }
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = fname,
                        Lname = lname,
                        Fullname = r["pname"].ToString() + fname + " " + lname,
                        RoomCode = r["room_code"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        Qn = queue,
                        Age = r["y"].ToString(),
                        Slot_Time = r["slot_time"].ToString(),
                        Wait_Time = r["wait_time"].ToString(),
                        Time = r["time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Cached value of the split_fullname setting, shared by all instances because the field is
        /// static. It is read on first use and again on every access while it is empty; once
        /// non-empty, it is not reread.
        /// </summary>
        private static string _splitFullname;
        private static string SplitFullname
        {
            get
            {
                if (string.IsNullOrEmpty(_splitFullname))
                {
                    SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                    _splitFullname = sharedSystemSetting.GetStatus("split_fullname");
                }
                return _splitFullname;
            }
        }
        /// <summary>
        /// Per-instance cache of StatusOpdSystemId with the same rule: it is reread while empty and
        /// kept once set.
        /// </summary>
        private string _opdSystemId;
        private string OpdSystemId
        {
            get
            {
                if (string.IsNullOrEmpty(_opdSystemId))
                {
                    _opdSystemId = sharedSystemSetting.StatusOpdSystemId;
                }
                return _opdSystemId;
            }
        }

        /// <summary>
        /// Pulls the visits that GetSharedOvstsOpdQueue returns for this opd system and the
        /// visitbefore setting. For each visit it either inserts an opd_queue row for the current
        /// room or refreshes the existing row. A visit is handled only when its room has a
        /// category; system "3" also needs a walk type and system "2" needs neither. Ids outside 1
        /// to 8 process nothing, and an error stops the loop for the remaining visits.
        /// </summary>
        public void LoadDataInsert(string successAuto, string opdSystemId)
        {
            try
            {

                string visitbefore = sharedSystemSetting.GetStatus("visitbefore");
                SharedCategoryWalk sharedCategoryWalk = new SharedCategoryWalk();
                SharedRoom sharedRoom = new SharedRoom();
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                List<SharedClass.His.SharedOvst> sharedOvsts = sharedOvst.GetSharedOvstsOpdQueue(opdSystemId, visitbefore);
                SharedClass.His.SharedPatient sharedPatient = new SharedClass.His.SharedPatient();
                foreach (SharedClass.His.SharedOvst r in sharedOvsts)
                {
                    sharedRoom = sharedRoom.GetRoomByRoomCode(r.CurDep);
                    // An empty priority is stored as "0" on the visit object and written back to
                    // the His side, so later passes see a value.
                    if (string.IsNullOrEmpty(r.PtPriority))
                    {
                        r.PtPriority = "0";
                        sharedOvst.UpdatePtPriority(r.Vn, "0");
                    }
                    string walkId = "";
                    if (opdSystemId == "3")
                    {
                        sharedCategoryWalk = sharedCategoryWalk.GetCategoryWalkByRoomCodeAndCategoryWalkId(r.CurDep, r.WalkId);
                        walkId = sharedCategoryWalk.WalkType;
                    }
                    if ((opdSystemId == "1" && !string.IsNullOrEmpty(sharedRoom.CategoryName))
                        || opdSystemId == "2"
                        || (opdSystemId == "3" && !string.IsNullOrEmpty(sharedRoom.CategoryName) && !string.IsNullOrEmpty(walkId))
                        || (opdSystemId == "4" && !string.IsNullOrEmpty(sharedRoom.CategoryName))
                        || (opdSystemId == "5" && !string.IsNullOrEmpty(sharedRoom.CategoryName))
                        || (opdSystemId == "6" && !string.IsNullOrEmpty(sharedRoom.CategoryName))
                        || (opdSystemId == "7" && !string.IsNullOrEmpty(sharedRoom.CategoryName))
                        || (opdSystemId == "8" && !string.IsNullOrEmpty(sharedRoom.CategoryName))
                        )
                    {
                        // A missing row for this vn and room leads to an insert with no
                        // appointment id and no dental category, so those branches of
                        // InsertOpdQueue do not run.
                        if (string.IsNullOrEmpty(GetVnByVnAndRoomCode(r.Vn, r.CurDep)))
                        {
                            InsertOpdQueue(r.Vn, r.Hn, r.CurDep, r.Cid, r.Pname, r.Fname, r.Lname, r.Sex, r.PtPriority, r.VstDate, r.VstTime, sharedRoom.CategoryName, r.Qn, r.WalkId, "", "");
                            // For hospital code 10699, a visit with an appointment gets a second
                            // row in the room mapped from its current room. When InsertOpdQueue's
                            // GetSharedOpdQueueByVn finds the first row, it reuses that row's
                            // category and number, replacing the mapped category passed here.
                            if (conn.HospitalCode == "10699" && !string.IsNullOrEmpty(new SharedClass.His.SharedOapp().GetOappByVn(r.Vn).OappId))
                            {
                                SharedRoomMap sharedRoomMap = new SharedRoomMap();
                                sharedRoomMap = sharedRoomMap.GetRoomScByRoomDiag(r.CurDep);
                                if (!string.IsNullOrEmpty(sharedRoomMap.RoomSc))
                                {
                                    InsertOpdQueue(r.Vn, r.Hn, sharedRoomMap.RoomSc, r.Cid, r.Pname, r.Fname, r.Lname, r.Sex, r.PtPriority, r.VstDate, r.VstTime, sharedRoomMap.CategoryName, r.Qn, r.WalkId, "", "");
                                }
                            }
                        }
                        else
                        {
                            // For an existing row, successAuto "1" also resets its status to 1 and
                            // its time to now; any other value updates only the priority.
                            if (successAuto == "1")
                            {
                                UpdateStatusAndPriority(r.Vn, r.PtPriority, r.CurDep);
                            }
                            else
                            {
                                UpdatePriority(r.Vn, r.PtPriority);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Creates one opd_queue row for a visit in a room, then its log entry, patient data and
        /// His track row. The queue code comes from the first source that applies: an earlier row
        /// of the visit, an online queue for the hn and room, a dental number, or a newly drawn
        /// number. System "7" bookings and hospital-specific appointment rules can then replace it.
        /// Any exception is logged and ends the method; statements already run are not undone.
        /// </summary>
        public void InsertOpdQueue(string vn, string hn, string roomCode, string cid, string pname, string fname, string lname, string sex, string ptPriority, string date, string visitTime, string categoryName, string qn, string walkId, string oappId, string categoryNameDental)
        {
            try
            {
                SharedOpdQueue sharedOpdQueueOld = new SharedOpdQueue();
                SharedOpdQueue generatedQueue = new SharedOpdQueue();
                // Earliest open row of this vn in any room; a hit means the visit already holds a
                // number.
                sharedOpdQueueOld = sharedOpdQueueOld.GetSharedOpdQueueByVn(vn);
                SharedClass.His.SharedPatient sharedPatient = new SharedClass.His.SharedPatient();
                sharedPatient = sharedPatient.GetSharedPatientByHn(hn);
                string opd_system_id = sharedSystemSetting.GetList("opd_system_id");
                string group = "";
                string runQueue = "";
                string group_age = "";
                // Systems "6" and "8" derive an age-group letter and a run_queue value. Other
                // systems leave both empty, so the category gets no prefix and run_queue is stored
                // as an empty string.
                if (opd_system_id == "6" || opd_system_id == "8")
                {
                    switch (opd_system_id)
                    {
                        case "6":
                            // int.Parse throws on an empty or non-numeric AgeYear, which ends the
                            // insert through the catch below. For example, age 75 gives group "A"
                            // and run_queue "2", age 1 gives "B" and "1", and age 45 gives "C" and
                            // "3".
                            if (int.Parse(sharedPatient.AgeYear) >= 70)
                            {
                                group_age = "A";
                                runQueue = "2";
                            }
                            else if (int.Parse(sharedPatient.AgeYear) <= 1)
                            {
                                group_age = "B";
                                runQueue = "1";
                            }
                            else
                            {
                                group_age = "C";
                                runQueue = "3";
                            }
                            break;
                        case "8":
                            // System "8" uses the same age limits but reads the group and
                            // run_queue from opd_group_type ids 2, 1, 3 (appointment given) or 4.
                            if (int.Parse(sharedPatient.AgeYear) >= 70)//age >= 70 ปี
                            {
                                group_age = GetGroupTypeById("2");
                                runQueue = GetRunQueueById("2");
                            }
                            else
                            {
                                if (int.Parse(sharedPatient.AgeYear) <= 1)
                                {
                                    group_age = GetGroupTypeById("1");
                                    runQueue = GetRunQueueById("1");

                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(oappId))
                                    {
                                        group_age = GetGroupTypeById("3");
                                        runQueue = GetRunQueueById("3");
                                    }
                                    //คนไข้ทั่วไป
                                    else
                                    {
                                        group_age = GetGroupTypeById("4");
                                        runQueue = GetRunQueueById("4");
                                    }
                                }
                            }
                            break;
                    }
                }
                // With an appointment id, hospital codes 11126 and 11205 use the fixed categories
                // "OA" and "AO". Every appointment then gets the InOapp setting's description
                // appended, so "OA" with description "X" becomes "OAX".
                if (conn.HospitalCode == "11126" && !string.IsNullOrEmpty(oappId))
                {
                    categoryName = "OA";
                }
                if (conn.HospitalCode == "11205" && !string.IsNullOrEmpty(oappId))
                {
                    categoryName = "AO";
                }
                string inOappDescription = conn.PeldevioSelectField(@"SELECT description FROM system_setting WHERE setting_name ='InOapp'", "description");
                if (!string.IsNullOrEmpty(oappId))
                {
                    categoryName = categoryName + inOappDescription;
                }

                // When an earlier row exists, its number is reused. All three branches assign the
                // earlier row's category, so any category chosen above is replaced and no new
                // number is drawn.
                if (!string.IsNullOrEmpty(sharedOpdQueueOld.Vn))
                {
                    qn = sharedOpdQueueOld.Qnumber;
                    if (conn.HospitalCode == "11126" && categoryName != "OA")
                    {
                        categoryName = sharedOpdQueueOld.CategoryName;
                    }
                    else if (conn.HospitalCode == "11205" && categoryName != "AO")
                    {
                        categoryName = sharedOpdQueueOld.CategoryName;
                    }
                    else
                    {
                        categoryName = sharedOpdQueueOld.CategoryName;
                    }
                }
                else
                {
                    SharedOnlineQueue sharedOnlineQueue = new SharedOnlineQueue();
                    // Otherwise, an online queue for this hn and room supplies the number, and its
                    // category is prefixed with the age-group letter.
                    sharedOnlineQueue = sharedOnlineQueue.GetQueueOnlineQueueRoomByHn(hn, roomCode);
                    if (!string.IsNullOrEmpty(sharedOnlineQueue.OnlineQueueId))
                    {
                        qn = sharedOnlineQueue.Qnumber;
                        if (conn.HospitalCode == "11126" && categoryName != "OA")
                        {
                            categoryName = group_age + sharedOnlineQueue.CategoryName;
                        }
                        else if (conn.HospitalCode == "11205" && categoryName != "AO")
                        {
                            categoryName = group_age + sharedOnlineQueue.CategoryName;
                        }
                        else
                        {
                            categoryName = group_age + sharedOnlineQueue.CategoryName;
                        }
                    }
                    else
                    {
                        // Without an online queue, a dental category draws a dental number;
                        // otherwise GetQnumber draws one. In both cases the age-group letter is
                        // prefixed after drawing, so it is not part of the counter key. For
                        // example, with system "6", age 75 and category "A", the number comes from
                        // the "A" counter and the row is stored as "AA".
                        if (!string.IsNullOrEmpty(categoryNameDental))
                        {
                            generatedQueue = GetQnumberDental(date, roomCode, qn, vn, hn, "0", oappId, categoryNameDental);
                            if (conn.HospitalCode == "11126" && categoryName != "OA")
                            {
                                categoryName = group_age + generatedQueue.CategoryName;
                            }
                            else if (conn.HospitalCode == "11205" && categoryName != "AO")
                            {
                                categoryName = group_age + generatedQueue.CategoryName;
                            }
                            else
                            {
                                categoryName = group_age + generatedQueue.CategoryName;
                            }
                            qn = generatedQueue.Qnumber;
                        }
                        else
                        {
                            // For codes 11126 and 11205 with an appointment, the category is reset
                            // to "OA" or "AO" before drawing, which drops the InOapp suffix added
                            // above. All three branches below then apply the same prefix.
                            if (conn.HospitalCode == "11126" && !string.IsNullOrEmpty(oappId))
                            {
                                categoryName = "OA";
                            }
                            if (conn.HospitalCode == "11205" && !string.IsNullOrEmpty(oappId))
                            {
                                categoryName = "AO";
                            }
                            generatedQueue = GetQnumber(date, categoryName, roomCode, qn, vn, walkId, hn, "0", oappId);
                            if (conn.HospitalCode == "11126" && categoryName != "OA" && generatedQueue.CategoryName != "OA")
                            {
                                categoryName = group_age + generatedQueue.CategoryName;
                            }
                            else if (conn.HospitalCode == "11205" && categoryName != "AO" && generatedQueue.CategoryName != "AO")
                            {
                                categoryName = group_age + generatedQueue.CategoryName;
                            }
                            else
                            {
                                categoryName = group_age + generatedQueue.CategoryName;
                            }
                            qn = generatedQueue.Qnumber;
                        }
                    }
                    // On system "7" with an appointment id, a booking found for it replaces both
                    // category and number. Without a booking, GetQnumber is called again with the
                    // same arguments, and that second number, with the age-group prefix, is used.
                    if (opd_system_id == "7" && !string.IsNullOrEmpty(oappId))
                    {
                        SharedBookingQueue sharedBookingQueue = new SharedBookingQueue();
                        sharedBookingQueue = sharedBookingQueue.GetSharedBookingQueueByOappId(oappId);
                        if (!string.IsNullOrEmpty(sharedBookingQueue.BookingId))
                        {
                            categoryName = sharedBookingQueue.CategoryName;
                            qn = sharedBookingQueue.Qnumber;
                        }
                        else
                        {
                            generatedQueue = GetQnumber(date, categoryName, roomCode, qn, vn, walkId, hn, "0", oappId);
                            categoryName = group_age + generatedQueue.CategoryName;
                            qn = generatedQueue.Qnumber;
                        }
                    }
                }
                // qn goes into the INSERT without quotes, so it passes through ReplaceNullToZero
                // first.
                qn = conn.ReplaceNullToZero(qn);

                bool hasAgeYear = int.TryParse(sharedPatient.AgeYear, out int ageYear);
                bool hasAgeMonth = int.TryParse(sharedPatient.AgeMount, out int ageMonth);
                // Hospital code 11280 sets priority "1" for age 70 and over, or for 0 years with
                // at most 6 months, and "0" otherwise, overriding the value passed in. && binds
                // tighter than ||, so 0 years 4 months gives "1" and 0 years 8 months gives "0".
                if (conn.HospitalCode == "11280")
                {
                    if (hasAgeYear && ageYear >= 70 || (hasAgeYear && ageYear == 0) && hasAgeMonth && ageMonth <= 6)//มากกว่าเท่ากับ 70
                    {
                        ptPriority = "1";
                    }
                    else
                    {
                        ptPriority = "0";
                    }
                }
                else if (conn.HospitalCode == "11379" && hasAgeYear && ageYear >= 70)
                {
                    // Hospital code 11379 raises priority to "1" from 70 years; younger patients
                    // keep the passed value.
                    ptPriority = "1";
                }
                // An empty priority becomes "0" here and on the His visit. The value is spliced
                // unquoted into the INSERT, so it must not stay empty.
                if (string.IsNullOrEmpty(ptPriority))
                {
                    ptPriority = "0";
                    SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                    sharedOvst.UpdatePtPriority(vn, ptPriority);
                }
                // The queue time comes from GetCurTimeHis, while visit_time is the value passed
                // in.
                string curTime = conn.GetCurTimeHis();
                // With split_fullname "1", each special word cuts the first and last name at its
                // first occurrence and keeps the text before it. For example, "abcXdef" with word
                // "X" becomes "abc". A name that starts with the word becomes empty, and a name
                // without it is unchanged.
                if (SplitFullname == "1")
                {
                    string[] strArrayFname = null;
                    string[] strArrayLname = null;
                    foreach (SharedSpecialWords sharedSpecialWords in sharedSpecialWords.GetSpecialWords())
                    {
                        strArrayFname = fname.Split(new string[] { sharedSpecialWords.Word }, StringSplitOptions.None);
                        if (strArrayFname.Length > 1)
                        {
                            fname = strArrayFname[0].ToString();
                        }
                        strArrayLname = lname.Split(new string[] { sharedSpecialWords.Word }, StringSplitOptions.None);
                        if (strArrayLname.Length > 1)
                        {
                            lname = strArrayLname[0].ToString();
                        }
                    }
                }
                // For hospital codes 11126 and 11205 on opd system "1", any appointment found for
                // the hn forces category "OA" or "AO". This happens after the number has been
                // chosen, and it also overrides a reused category.
                if (conn.HospitalCode == "11126" && opd_system_id == "1" && !string.IsNullOrEmpty(hn) && !string.IsNullOrEmpty(new SharedClass.His.SharedOapp().GetSharedOappByHn(hn).OappId))
                {
                    categoryName = "OA";
                }
                if (conn.HospitalCode == "11205" && opd_system_id == "1" && !string.IsNullOrEmpty(hn) && !string.IsNullOrEmpty(new SharedClass.His.SharedOapp().GetSharedOappByHn(hn).OappId))
                {
                    categoryName = "AO";
                }

                // An empty birthday is written as SQL NULL; otherwise it is quoted.
                string birthday = string.IsNullOrEmpty(sharedPatient.BirthDay) ? "NULL" : "'" + sharedPatient.BirthDay + "'";
                // New rows start with status 1. pname, fname and lname go through
                // ReplaceStringToSql, while qn, ptPriority and birthday are placed without quotes.
                conn.PeldevioSqlCommand(@"
                    INSERT INTO opd_queue(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, 
                    sex, date, time,visit_time, status_id, priority_opd_id,birthday,run_queue) VALUES(
                    '" + vn + @"',
                    '" + hn + @"',
                    '" + roomCode + @"',
                    '" + categoryName + @"',
                    " + qn + @",
                    '" + cid + @"',
                    '" + conn.ReplaceStringToSql(pname) + @"',
                    '" + conn.ReplaceStringToSql(fname) + @"',
                    '" + conn.ReplaceStringToSql(lname) + @"',
                    '" + sex + @"',
                    '" + date + @"',
                    '" + curTime + @"',
                    '" + visitTime + @"',
                    1,
                    " + ptPriority + @",
                    " + birthday + @",
                    '" + runQueue + @"');
                ");
                // The log receives the same values, with status "1" and open flag "1".
                sharedOpdQueueLog.Insert(vn, hn, roomCode, categoryName, qn, cid, pname, fname, lname, sex, date, curTime, visitTime, "1", ptPriority, "1", "", "");

                SharedPatientData sharedPatientData = new SharedPatientData();
                sharedPatientData.Insert(vn, hn, categoryName, qn, roomCode, walkId);

                // The row is read back. If it exists, a track row is written on the His side;
                // otherwise any track row for this vn and room is deleted.
                if (!string.IsNullOrEmpty(GetVnByVnAndRoomCode(vn, roomCode)))
                {

                    SharedMivolioTrackOvst sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
                    string statusQtype = "";
                    // Checks whether mivolio_track_ovst has a queue_type column, through
                    // information_schema on PostgreSQL and SHOW COLUMNS otherwise. When the column
                    // exists, category + qn, such as "A12", is stored with the track row.
                    statusQtype = conn.StatusDbPostgreSql ? conn.HisSelectField("SELECT column_name AS CC FROM information_schema.columns WHERE table_name = 'mivolio_track_ovst' AND column_name = 'queue_type';", "CC") :
                        conn.HisSelectField("SHOW COLUMNS FROM mivolio_track_ovst WHERE Field='queue_type';", "Field");
                    if (!string.IsNullOrEmpty(statusQtype))
                    {
                        sharedMivolioTrackOvst.InsertMivolioTrackOvstQType(vn, roomCode, ptPriority, categoryName + qn);
                    }
                    else
                    {
                        sharedMivolioTrackOvst.InsertMivolioTrackOvst(vn, roomCode, ptPriority);
                    }
                }
                else
                {
                    SharedMivolioTrackOvst sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
                    sharedMivolioTrackOvst.DeleteMivolioTrackOvstByVnAndRoomCode(vn, roomCode);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Sets the priority on every opd_queue row of the vn, whatever the room, and mirrors it to
        /// the track table. The SQL value goes through ReplaceNullToZero, while the track update
        /// receives the raw argument.
        /// </summary>
        public void UpdatePriority(string vn, string priorityId)
        {
            conn.PeldevioSqlCommand(@"UPDATE opd_queue SET priority_opd_id=" + conn.ReplaceNullToZero(priorityId) + @" WHERE vn='" + vn + @"'; ");
            SharedMivolioTrackOvst sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
            sharedMivolioTrackOvst.UpdatePriority(vn, priorityId);
        }

        /// <summary>
        /// Sends two statements in one command. The first sets the priority on all rows of the vn;
        /// the second resets status to 1 and time to the database's current time for the given
        /// room's row only. The track table gets both the priority and the room.
        /// </summary>
        public void UpdateStatusAndPriority(string vn, string priorityId, string roomCode)
        {
            conn.PeldevioSqlCommand(@"
                UPDATE opd_queue SET priority_opd_id=" + conn.ReplaceNullToZero(priorityId) + @" WHERE vn='" + vn + @"';
                UPDATE opd_queue SET status_id=1,time=CURTIME() WHERE vn='" + vn + @"' AND room_code='" + roomCode + @"';
            ");
            SharedMivolioTrackOvst sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
            sharedMivolioTrackOvst.UpdatePriorityAndRoomCode(vn, priorityId, roomCode);
        }

        /// <summary>
        /// Updates the priority in opd_queue and the track table through UpdatePriority, then in
        /// the His ovst record.
        /// </summary>
        public void UpdatePriorityMivoLioAndHis(string vn, string priorityId)
        {
            UpdatePriority(vn, priorityId);
            SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
            sharedOvst.UpdatePtPriority(vn, priorityId);
        }

        /// <summary>
        /// Sets the status for one vn and room; statusId is spliced unquoted, so it must be numeric
        /// text. Status "2" also stamps the call time in the log and "3" the success time; other
        /// values leave the log unchanged.
        /// </summary>
        public void UpdateStatusId(string vn, string roomCode, string statusId)
        {
            conn.PeldevioSqlCommand(@"UPDATE opd_queue SET status_id=" + statusId + @" WHERE vn='" + vn + @"' AND room_code='" + roomCode + @"'; ");
            SharedOpdQueueLog sharedOpdQueueLog = new SharedOpdQueueLog();
            switch (statusId)
            {
                case "2":
                    sharedOpdQueueLog.UpdateTimeCall(vn, roomCode);
                    break;
                case "3":
                    sharedOpdQueueLog.UpdateTimeSuccess(vn, roomCode);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// For every visit the track table reports as cancelled, sets status_open_vn to 0 in the
        /// seven queue tables and their seven log tables. The rows stay in place, but readers that
        /// require status_open_vn '1' stop returning them. One try block covers the whole loop, so
        /// an error skips the remaining visits.
        /// </summary>
        public void LoadUpdateVisitCancel()
        {
            try
            {
                SharedMivolioTrackOvst sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
                foreach (SharedMivolioTrackOvst s in sharedMivolioTrackOvst.GetVisitCancel())
                {
                    conn.PeldevioSqlCommand(@"
                        UPDATE opd_queue SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE opd_queue_log SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE er_queue SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE er_queue_log SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE lab_queue SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE lab_queue_log SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE xray_queue SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE xray_queue_log SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE pharmacy_queue SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE pharmacy_queue_log SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE finance_queue SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE finance_queue_log SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE dental_queue SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                        UPDATE dental_queue_log SET status_open_vn=0 WHERE vn='" + s.Vn + @"'; 
                    ");

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Closes rows of visits whose His room has changed. For each row not at status 3, across
        /// all dates and newest first, it asks His for the visit's current room; when that room
        /// differs, every row of the vn in another room is set to status 3. For example, a vn
        /// waiting in R1 while His shows R2 has its R1 row closed and its R2 row kept; an empty
        /// room leaves the row alone.
        /// </summary>
        public void UpdateSuccessAuto()
        {
            try
            {
                SharedOpdQueueLog sharedOpdQueueLog = new SharedOpdQueueLog();
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT o.vn,o.room_code FROM opd_queue o WHERE o.status_id!='3' ORDER BY o.time DESC;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string roomCode = sharedOvst.GetRoomCodeByVn(r["vn"].ToString());
                    if (!string.IsNullOrEmpty(roomCode))
                    {
                        if (roomCode != r["room_code"].ToString())
                        {
                            // The update covers all other rooms of the vn at once. Later rows of
                            // the same vn, still in the loaded table, repeat an update that
                            // changes nothing, and the log is stamped again each time.
                            conn.PeldevioSqlCommand(@"UPDATE opd_queue SET status_id=3 WHERE vn='" + r["vn"].ToString() + @"' AND room_code!='" + roomCode + @"';");
                            sharedOpdQueueLog.UpdateTimeSuccess(r["vn"].ToString());
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Sets priority_peldevio_id for one vn and room; the id is placed without quotes, so it
        /// must be numeric text.
        /// </summary>
        public void UpdatePriorityPeldevio(string vn, string roomCode, string priorityPeldevioId)
        {
            conn.PeldevioSqlCommand(@"UPDATE opd_queue SET priority_peldevio_id=" + priorityPeldevioId + " WHERE vn='" + vn + @"' AND room_code='" + roomCode + @"'; ");
        }
        /// <summary>
        /// Deletes rows dated before today from the opd, er, lab, xray, pharmacy, finance and
        /// dental queue and call tables. It also clears lab_gen_queue, xray_gen_queue,
        /// pharmacy_queue_pridafen, pharmacy_queue_genq and template_sound_call, then the track
        /// table. There is no try/catch, so a failing command reaches the caller and the later
        /// deletes do not run.
        /// </summary>
        public void DeleteOpdQueueAll()
        {
            //ผป.นอก
            conn.PeldevioSqlCommand(@"
                    DELETE FROM opd_queue WHERE date < CURDATE() AND vn!='0';
                    DELETE FROM opd_queue_call WHERE date < CURDATE() AND queue_call_id <> '0';
                    DELETE FROM er_queue WHERE date < CURDATE() AND vn!='0';
                    DELETE FROM er_queue_call WHERE date < CURDATE() AND queue_call_id!='0';
                    DELETE FROM lab_queue WHERE date < CURDATE() AND vn!='0';
                    DELETE FROM lab_queue_call WHERE date < CURDATE() AND queue_call_id!='0'; 
                    DELETE FROM xray_queue WHERE date < CURDATE() AND vn!='0';
                    DELETE FROM xray_queue_call WHERE date < CURDATE() AND queue_call_id<>'0';
                    DELETE FROM pharmacy_queue WHERE date < CURDATE() AND vn<>'0'; 
                    DELETE FROM pharmacy_queue_call WHERE date < CURDATE() AND queue_call_id<>'0'; 
                    DELETE FROM finance_queue WHERE date < CURDATE() AND vn!='0';
                    DELETE FROM finance_queue_call WHERE date < CURDATE() AND queue_call_id<>'0'; 
                    DELETE FROM dental_queue WHERE date < CURDATE() AND vn<>'0'; 
                    DELETE FROM dental_queue_call WHERE date < CURDATE() AND queue_call_id<>'0'; 
                    DELETE FROM lab_gen_queue WHERE date < CURDATE() AND id<>'0';
                    DELETE FROM xray_gen_queue WHERE date < CURDATE() AND id<>'0';  
                    DELETE FROM pharmacy_queue_pridafen WHERE date < CURDATE() AND vn<>'0'; 
                    DELETE FROM pharmacy_queue_genq WHERE date < CURDATE() AND vn<>'0'; 
                    DELETE FROM template_sound_call WHERE date < CURDATE() AND vn<>'0'; 

            ");

            SharedMivolioTrackOvst sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
            sharedMivolioTrackOvst.DeleteAll();
            // For hospital code 10678, two more tables are cleared with date != CURDATE(), which
            // removes future-dated rows as well as older ones.
            if (conn.HospitalCode == "10678")
            {
                conn.PeldevioSqlCommand(@"
                    DELETE FROM pharmacy_pridafen_queue WHERE date!=CURDATE();
                    DELETE FROM pharmacy_pridafen_call WHERE date!=CURDATE();
                ");
            }

            SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
            // The diag tables are cleared only when opd_service_point is "1", also with date !=
            // CURDATE().
            if (sharedSystemSetting.GetStatus("opd_service_point") == "1")
            {
                conn.PeldevioSqlCommand(@"DELETE FROM opd_queue_diag WHERE date!=CURDATE() AND vn<>'0';
                    DELETE FROM opd_queue_diag_call WHERE date!=CURDATE() AND opd_queue_diag_call_id<>'0'; ");
            }
        }

        /// <summary>
        /// Lists the counters and room names set for a user in a service template from
        /// opd_service_room_counter; UserId is copied from the argument rather than read from the
        /// row.
        /// </summary>
        public List<SharedOpdQueue> GetSharedOpdQueueRoomCounter(string user, string templateId)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                     SELECT * FROM opd_service_room_counter 
                     WHERE template_service_id = '" + templateId + @"'
                     AND user_id = '" + user + @"'
                     ORDER BY template_service_id ASC");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    data.Add(new SharedOpdQueue()
                    {
                        Template_service_id = r["template_service_id"].ToString(),
                        Counter1 = r["counter1"].ToString(),
                        Counter2 = r["counter2"].ToString(),
                        Room_name1 = r["room_name1"].ToString(),
                        Room_name2 = r["room_name2"].ToString(),
                        UserId = user
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns up to 5 waiting rows today for one room, ordered by priority descending, then
        /// time, number and visit_time. The room must belong to the given template, or the list is
        /// empty.
        /// </summary>
        public List<SharedOpdQueue> GetQueueWaitByRoomCodeServiceId(string roomCode, string templateId)
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,p.priority_name,s.status_name,c.color_code,timestampdiff(year, q.birthday, curdate()) AS y ,
                    TIME_FORMAT(timediff(TIME_FORMAT(curtime(),'%H:%i:%s') ,q.time),'%H:%i') AS wait_time 
                    FROM opd_queue q 
                    INNER JOIN template_service_room sr ON sr.room_code=q.room_code AND sr.template_service_id='" + templateId + @"' 
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id in('1') AND q.room_code='" + roomCode + @"'
                    ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 5;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    data.Add(new SharedOpdQueue()
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns one row per cid among opd_queue rows that have an online_login_log entry with
        /// the same cid, together with the log's notify_status, across all dates. Rows are ordered
        /// by largest vn and then latest time, and _visit_time is formatted with the date pattern
        /// '%Y-%m-%d'.
        /// </summary>
        public List<SharedOpdQueue> GetOnlineQueueLog()
        {
            List<SharedOpdQueue> data = new List<SharedOpdQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT o.*,TIME_FORMAT(o.time,'%H:%i:%s') AS _time,
                    DATE_FORMAT(o.date,'%Y-%m-%d') As _date,DATE_FORMAT(o.visit_time,'%Y-%m-%d') As _visit_time,l.notify_status 
                    FROM opd_queue o 
                    INNER JOIN online_login_log l ON l.cid = o.cid
                    GROUP BY o.cid
                    ORDER BY o.vn DESC ,o.time DESC;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedPatientData.GetQueueTypeByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    data.Add(new SharedOpdQueue()
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        Cid = r["cid"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Sex = r["sex"].ToString(),
                        Date = r["_date"].ToString(),
                        Time = r["_time"].ToString(),
                        VisitTime = r["_visit_time"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        PriorityOpdId = r["priority_opd_id"].ToString(),
                        StatusOpenVn = r["status_open_vn"].ToString(),
                        Notify_status = r["notify_status"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Resets notify_status to 0 for every online_login_log row of a cid with a positive id;
        /// the cid goes through ReplaceStringToSql.
        /// </summary>
        public void UpdateOnlineQueueLogNotifyStatusId(string cid)
        {
            conn.PeldevioSqlCommand("UPDATE online_login_log SET notify_status=0 WHERE cid='" + conn.ReplaceStringToSql(cid) + @"' AND id > 0");
        }

        /// <summary>
        /// Computes a patient's age as years, months and days from the His patient table. It uses
        /// AGE with DATE_PART on PostgreSQL and timestampdiff otherwise. An hn with no patient row
        /// leaves the three fields unset, and errors are logged with an extra suffix.
        /// </summary>
        public SharedClass.His.SharedPatient GetAgeYearAndMountAndDayByHn(string hn)
        {
            SharedClass.His.SharedPatient sharedPatient = new SharedClass.His.SharedPatient();
            try
            {
                hn = conn.ReplaceStringToSql(hn);
                if (conn.StatusDbPostgreSql)
                {
                    conn.dataSql = conn.PostHisGetDataSql("SELECT DATE_PART('year', AGE(birthday)) AS y, DATE_PART('month', AGE(birthday)) AS m,DATE_PART('day', AGE(birthday)) AS d FROM patient WHERE hn='" + hn + @"'; ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        sharedPatient.AgeYear = r["y"].ToString();
                        sharedPatient.AgeMount = r["m"].ToString();
                        sharedPatient.AgeDay = r["d"].ToString();
                    }
                }
                else
                {
                    // Months are total months minus 12 times the years, and days run from birthday
                    // plus total months up to today. For example, 27 full months and 10 days since
                    // birth give yyyy 2, mm 27 - 24 = 3 and dd 10.
                    conn.dataSql = conn.HisGetDataSql(@"
                        SELECT timestampdiff(year, pt.birthday, curdate()) AS yyyy,
                        timestampdiff(month, pt.birthday, curdate()) - (timestampdiff(year, pt.birthday, curdate()) * 12) AS mm,
                        timestampdiff(day, date_add(pt.birthday, interval(timestampdiff(month, pt.birthday, curdate())) month), curdate()) AS dd 
                        FROM patient pt 
                        WHERE pt.hn='" + hn + @"' LIMIT 1;
                    ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        sharedPatient.AgeYear = r["yyyy"].ToString();
                        sharedPatient.AgeMount = r["mm"].ToString();
                        sharedPatient.AgeDay = r["dd"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString() + " DataAgeYearAndMountAndDay");
            }
            return sharedPatient;
        }

        /// <summary>
        /// Builds a comma-separated list of quoted hn values, such as "'001','002'", for today's
        /// rows in a room whose status is not "3". With no rows or on error it returns "''". An hn
        /// with several rows appears several times, and the open-visit flag is not checked.
        /// </summary>
        public string GetHnGroupConcat(string roomCode)
        {
            string hnList = "''";
            try
            {
                int i = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT *
                     FROM opd_queue q 
                     WHERE q.date=CURDATE() 
                     AND q.room_code='" + roomCode + @"' 
                     AND q.status_id != '3'");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // The first row replaces the "''" default, and each later row appends with a
                    // leading comma.
                    if (i == 0)
                    {
                        hnList = "'" + r["hn"].ToString() + "'";
                    }
                    else
                    {
                        hnList = hnList + ",'" + r["hn"].ToString() + "'";
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return hnList;
        }
    }
}
