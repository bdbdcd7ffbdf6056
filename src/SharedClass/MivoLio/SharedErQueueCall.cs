/*
 * Reads and writes call rows in er_queue_call for one room: it builds the short list of recently
 * called queues shown on a display, picks the one call to announce with that room's sound, and
 * records a new call for a visit. Every query goes through the shared conn object.
 * PeldevioGetDataSql fills conn.dataSql, which the following foreach walks, so each result is read
 * before the next query replaces it. The class is both the row carrier and the service: each
 * lookup returns fresh SharedErQueueCall instances filled from rows. Most methods catch any
 * exception, log it through conn.WriteLog and return whatever they built so far.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedErQueueCall
    {
        private string queueCallId;
        private string vn;
        private string hn;
        private string categoryName;
        private string qnumber;
        private string queueType;
        private string pname;
        private string fname;
        private string lname;
        private string fullname;
        private string colorCode;
        private string serviceName;
        private string soundService;
        private string roomCode;
        private string priorityText;
        private string statusEr_Name;
        private string statusEr_Time;
        private string startTime;
        private string statusTimeOut;
        private string completedTime;
        private string status_Er_Id;
        public string Vn
        {
            get { return vn; }
            set { vn = value; }
        }

        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }

        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public string Qnumber
        {
            get { return qnumber; }
            set { qnumber = value; }
        }

        public string Pname
        {
            get { return pname; }
            set { pname = value; }
        }

        public string Fname
        {
            get { return fname; }
            set { fname = value; }
        }

        public string Lname
        {
            get { return lname; }
            set { lname = value; }
        }

        public string Fullname
        {
            get { return fullname; }
            set { fullname = value; }
        }

        public string QueueCallId
        {
            get { return queueCallId; }
            set { queueCallId = value; }
        }

        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
        }

        public string ServiceName
        {
            get { return serviceName; }
            set { serviceName = value; }
        }

        public string SoundService
        {
            get { return soundService; }
            set { soundService = value; }
        }

        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        public string QueueType
        {
            get { return queueType; }
            set { queueType = value; }
        }

        /// <summary>
        /// Cache for OpdSystemId. It stays null until the getter first reads it.
        /// </summary>
        private string _opdSysTemId;
        /// <summary>
        /// Reads the value from sharedSystemSetting only while the cached value is null or empty,
        /// so an empty setting is fetched again on every access.
        /// </summary>
        private string OpdSystemId
        {
            get
            {
                if (String.IsNullOrEmpty(_opdSysTemId))
                {
                    _opdSysTemId = sharedSystemSetting.StatusOpdSystemId;
                }
                return _opdSysTemId;
            }
        }

        /// <summary>
        /// One connection helper per instance. Its dataSql field holds the last query's table and
        /// is overwritten by every PeldevioGetDataSql call.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        private SharedPatientData sharedPatientData = new SharedPatientData();
        public string PriorityText
        {
            get
            {
                return priorityText;
            }

            set
            {
                priorityText = value;
            }
        }

        public string StatusEr_Name
        {
            get
            {
                return statusEr_Name;
            }

            set
            {
                statusEr_Name = value;
            }
        }

        public string StatusEr_Time
        {
            get
            {
                return statusEr_Time;
            }

            set
            {
                statusEr_Time = value;
            }
        }

        public string StartTime
        {
            get
            {
                return startTime;
            }

            set
            {
                startTime = value;
            }
        }

        public string StatusTimeOut
        {
            get
            {
                return statusTimeOut;
            }

            set
            {
                statusTimeOut = value;
            }
        }

        public string CompletedTime
        {
            get
            {
                return completedTime;
            }

            set
            {
                completedTime = value;
            }
        }

        public string Status_Er_Id
        {
            get
            {
                return status_Er_Id;
            }

            set
            {
                status_Er_Id = value;
            }
        }

        /// <summary>
        /// Doubles each backslash and each single quote so the value stays inside one quoted SQL
        /// literal, for example O'Neil becomes O''Neil and a\b becomes a\\b. Null comes back as
        /// null, and string concatenation then turns it into an empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns up to five calls for the room today, newest first, limited to queues with
        /// status_id '2' and an open visit. When _queueCallId is given, the list stops at the first
        /// such call after it. For example, with calls 10 to 13 and _queueCallId 12, the next id is
        /// 13, so rows 13, 12, 11 and 10 qualify. If nothing comes after it, no upper bound is
        /// added and the newest calls are used.
        /// </summary>
        public List<SharedErQueueCall> GetSharedErQueueCallsByRoomCode(
            string roomCode,
            string _queueCallId)
        {
            List<SharedErQueueCall> ls = new List<SharedErQueueCall>();
            try
            {
                SharedErQueue sharedErQueue = new SharedErQueue();
                string where = "";
                if (!String.IsNullOrEmpty(_queueCallId))
                {
                    // Finds the smallest call id above the given one, using the same room, date
                    // and status filters as the main query, so the bound matches rows that query
                    // can return.
                    string nextQueueCallId = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM er_queue_call c 
                        INNER JOIN er_queue q ON q.vn=c.vn AND q.room_code=c.room_code AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + SqlText(roomCode) + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + SqlText(_queueCallId) + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");
                    if (!String.IsNullOrEmpty(nextQueueCallId))
                    {
                        where = " AND c.queue_call_id <= '" + SqlText(nextQueueCallId) + "' ";
                    }
                }

                int count = 0; // สำหรับ แสดงจำนวนคิวที่เรียกล่าสุด
                // The joins add the priority row and its colour. service_status_er is left-joined
                // but none of its columns are read here.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.*,pc.color_code,p.* 
                    FROM er_queue_call c 
                    INNER JOIN er_queue q ON q.vn=c.vn AND q.room_code=c.room_code AND q.status_open_vn='1'
                    INNER JOIN priority_er p ON p.priority_er_id=q.priority_er_id 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    LEFT JOIN service_status_er s ON s.status_id = q.status_er_id
                    WHERE c.date=CURDATE() AND c.room_code='" + SqlText(roomCode) + @"' AND q.status_id='2' " + where + @" 
                    ORDER BY c.queue_call_id DESC;");
                foreach (DataRow rows in conn.dataSql.Rows)
                {
                    // The first five rows, which are the newest because of the DESC order, are
                    // returned. Every older row is handed to the else branch instead.
                    if (count < 5)
                    {
                        // Runs one extra lookup per displayed row to derive the queue type from
                        // vn, category and queue number.
                        string queueType = sharedPatientData.GetQueueTypeByVn(rows["vn"].ToString(), rows["category_name"].ToString(), rows["qnumber"].ToString());
                        // Fullname joins pname straight onto fname with no space, then adds a
                        // space before lname.
                        ls.Add(new SharedErQueueCall()
                        {
                            QueueCallId = rows["queue_call_id"].ToString(),
                            Vn = rows["vn"].ToString(),
                            Hn = rows["hn"].ToString(),
                            CategoryName = rows["category_name"].ToString(),
                            Qnumber = rows["qnumber"].ToString(),
                            QueueType = queueType,
                            Pname = rows["pname"].ToString(),
                            Fname = rows["fname"].ToString(),
                            Lname = rows["lname"].ToString(),
                            Fullname = rows["pname"].ToString() + rows["fname"].ToString() + " " + rows["lname"].ToString(),
                            ColorCode = rows["color_code"].ToString(),
                            ServiceName = rows["service_name"].ToString(),
                            PriorityText = rows["priority_text"].ToString(),
                            StatusTimeOut = rows["time_out"].ToString(),
                            Status_Er_Id = rows["status_er_id"].ToString()
                        });
                    }
                    else
                    {
                        // Calls past the fifth get status "4" through
                        // SharedErQueue.UpdateStatusId. Both queries in this method select only
                        // status_id '2'.
                        sharedErQueue.UpdateStatusId(rows["vn"].ToString(), rows["room_code"].ToString(), "4");
                    }
                    count++;
                }
            }
            catch (Exception ex)
            {
                // A failure part way through returns the rows already added, and any older rows
                // after the failure point keep their status.
                conn.WriteLog(ex.ToString());
            }
            return ls;
        }

        /// <summary>
        /// Picks the single call to announce in the room today. With _queueCallId, it takes the
        /// first call after that id, ignoring status and open-visit flags. With no newer call, or
        /// no id, it takes the newest call, which can be the one already given. The room's sound
        /// comes from SharedSoundService.
        /// </summary>
        public SharedErQueueCall GetSoundCallQueue(string roomCode, string _queueCallId)
        {
            SharedErQueueCall sharedsharedErQueueCall = new SharedErQueueCall();
            try
            {
                SharedErQueue sharedErQueue = new SharedErQueue();
                SharedSoundService sharedSoundService = new SharedSoundService();
                string soundService = sharedSoundService.GetSoundByRoomCode(roomCode);
                string where = "";
                if (!String.IsNullOrEmpty(_queueCallId))
                {
                    string nextQueueCallId = conn.PeldevioSelectField(@"SELECT c.queue_call_id
                        FROM er_queue_call c 
                        INNER JOIN er_queue q ON q.vn=c.vn AND q.room_code=c.room_code  
                        WHERE c.date=CURDATE() AND c.room_code='" + SqlText(roomCode) + @"' 
                        AND c.queue_call_id > '" + SqlText(_queueCallId) + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");
                    if (!String.IsNullOrEmpty(nextQueueCallId))
                    {
                        where = " AND c.queue_call_id='" + SqlText(nextQueueCallId) + "' ";
                    }
                }

                // LIMIT 1 with DESC keeps only the newest matching row, and when the id filter
                // applies, only that exact call.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM er_queue_call c 
                    INNER JOIN er_queue q ON q.vn=c.vn AND q.room_code=c.room_code 
                    WHERE c.date=CURDATE() AND c.room_code='" + SqlText(roomCode) + @"' " + where + @" 
                    ORDER BY c.queue_call_id DESC LIMIT 1;");
                // With no matching row, the loop never runs and the returned object has every
                // field null, SoundService included, even though the sound was already looked up.
                foreach (DataRow rows in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(rows["vn"].ToString(), rows["category_name"].ToString(), rows["qnumber"].ToString());
                    sharedsharedErQueueCall.QueueCallId = rows["queue_call_id"].ToString();
                    sharedsharedErQueueCall.Pname = rows["pname"].ToString();
                    sharedsharedErQueueCall.Fname = rows["fname"].ToString();
                    sharedsharedErQueueCall.Lname = rows["lname"].ToString();
                    sharedsharedErQueueCall.Fullname = rows["pname"].ToString() + rows["fname"].ToString() + " " + rows["lname"].ToString();
                    sharedsharedErQueueCall.CategoryName = rows["category_name"].ToString();
                    sharedsharedErQueueCall.Qnumber = rows["qnumber"].ToString();
                    sharedsharedErQueueCall.QueueType = queueType;
                    sharedsharedErQueueCall.SoundService = soundService;
                    sharedsharedErQueueCall.ServiceName = rows["service_name"].ToString();
                    sharedsharedErQueueCall.Pname = rows["pname"].ToString();
                    sharedsharedErQueueCall.Fname = rows["fname"].ToString();
                    sharedsharedErQueueCall.Lname = rows["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedsharedErQueueCall;
        }

        /// <summary>
        /// Puts the id of a call for this vn whose time_out is still later than the current time
        /// into CompletedTime, not QueueCallId. It does not filter by date.
        /// </summary>
        public SharedErQueueCall ChackQueueTimeOut(string vn)
        {
            SharedErQueueCall sharedsharedErQueueCall = new SharedErQueueCall();
            try
            {
                sharedsharedErQueueCall.CompletedTime = conn.PeldevioSelectField(@"SELECT e.queue_call_id AS id FROM er_queue_call e WHERE e.vn='" + SqlText(vn) + @"' AND curtime() < e.time_out;", "id");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedsharedErQueueCall;
        }

        /// <summary>
        /// Builds StatusEr_Name from every checked-out service_time_er row for the vn, each status
        /// name followed by a comma, for example "A,B,". With no rows it stays null.
        /// </summary>
        public SharedErQueueCall GetSharedErQueueStatusErByVn(string vn)
        {
            SharedErQueueCall sharedsharedErQueueCall = new SharedErQueueCall();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT e.*,s.status_name FROM service_time_er e
                    LEFT join service_status_er s ON s.status_id = e.status_er_id
                    where vn = '" + SqlText(vn) + @"'
                    AND checkout = '1'");
                foreach (DataRow rows in conn.dataSql.Rows)
                {
                    // The field starts as null, and null plus a string gives the string, so the
                    // first row needs no special case.
                    sharedsharedErQueueCall.statusEr_Name = sharedsharedErQueueCall.statusEr_Name + rows["status_name"].ToString() + ",";
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedsharedErQueueCall;
        }

        /// <summary>
        /// Records a new call, but only when the queue entry for this vn and room exists. It first
        /// removes the vn's earlier calls, then inserts one stamped with the current date and time,
        /// then sets the queue status to "2".
        /// </summary>
        public void UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            try
            {
                SharedErQueue sharedErQueue = new SharedErQueue();
                SharedErQueue sharedErQueueBd = sharedErQueue.GetSharedErQueueByVnAndRoomCode(vn, roomCode);
                if (!String.IsNullOrEmpty(sharedErQueueBd.Vn))
                {
                    // The DELETE is not limited to the room, so calls for this vn in any room go.
                    // Rows with queue_call_id '0' are always kept. The insert takes hn, category
                    // and queue number from the loaded queue entry and serviceName from the
                    // caller.
                    conn.PeldevioSqlCommand(@"DELETE FROM er_queue_call WHERE vn='" + SqlText(vn) + @"' AND queue_call_id<>'0';
                        INSERT INTO er_queue_call(hn, vn, room_code, service_name, category_name, qnumber, date, time)
                        VALUES('" + SqlText(sharedErQueueBd.Hn) + "','" + SqlText(sharedErQueueBd.Vn) + "','" + SqlText(sharedErQueueBd.RoomCode) + "',"
                        + "'" + SqlText(serviceName) + "','" + SqlText(sharedErQueueBd.CategoryName) + "','" + SqlText(Convert.ToString(sharedErQueueBd.Qnumber)) + "',CURDATE(),CURTIME());");
                    // Runs only after the insert command. It uses the roomCode argument, while the
                    // insert used the entry's RoomCode.
                    sharedErQueueBd.UpdateStatusId(sharedErQueueBd.Vn, roomCode, "2");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Removes this vn's calls in one room, except queue_call_id '0'. There is no try/catch, so
        /// errors from the command reach the caller.
        /// </summary>
        public void DeleteSharedErQueueCallByVn(string vn, string roomCode)
        {
            conn.PeldevioSqlCommand("DELETE FROM er_queue_call WHERE vn='" + SqlText(vn) + "' AND room_code='" + SqlText(roomCode) + "' AND queue_call_id<>'0';");
        }

        /// <summary>
        /// Clears calls dated before today and keeps any row with queue_call_id '0'.
        /// </summary>
        public void DeleteQueueOld()
        {
            conn.PeldevioSqlCommand("DELETE FROM er_queue_call WHERE date!=CURDATE() AND queue_call_id!='0'; ");
        }
    }
}
