/*
 * Serves the x-ray room call displays and announcements from xray_queue_call, which stores for
 * each call the visit, room, service, queue number, date and time. The methods come in pairs:
 * plain ones join xray_queue by vn and get QueueType from SharedPatientData, while Gen variants
 * join xray_gen_queue on id = queue_call_id and build QueueType from stored columns. The display
 * readers return only the newest few rows of today's calls. Each further row is passed to a
 * SharedXrayQueue update with status '4', and the "over" readers then page through status-4 rows.
 * UpdateCallQueue and UpdateCallGenQueue replace a visit's call row and pass status '2' to the
 * matching queue update. Every read is limited to CURDATE(). Errors are logged and swallowed, so a
 * failure yields an empty or partly filled result.
 */
using MySql.Data.MySqlClient;
using SharedClass.His;
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedXrayQueueCall
    {
        /// <summary>
        /// Runs every query; each read overwrites conn.dataSql with its own result table.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Used only by the plain readers, which call GetQueueTypeByVn with vn, category_name and
        /// qnumber for each row.
        /// </summary>
        private SharedPatientData sharedPatientData = new SharedPatientData();
        private string queueCallId;
        private string vn;
        private string hn;
        private string pname;
        private string fname;
        private string lname;
        private string fullname;
        private string categoryName;
        private string qnumber;
        private string queueType;
        private string serviceName;
        private string soundService;
        /// <summary>
        /// Total count of today's status-4 calls for the room, copied into every row returned by
        /// the over readers.
        /// </summary>
        private int countQueue;
        private string roomCode;
        /// <summary>
        /// Call time as HH:mm:ss text. Only the readers that format c.time with TIME_FORMAT set it.
        /// </summary>
        private string time;
        private string id;

        /// <summary>
        /// Escapes a value for use inside single quotes in SQL text. Null stays null and
        /// interpolates as an empty string.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// นำค่าส่วนตัวมา
        /// </summary>
        public string QueueCallId
        {
            get { return queueCallId; }
            set { queueCallId = value; }
        }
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
        public int CountQueue
        {
            get { return countQueue; }
            set { countQueue = value; }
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
        public string Time
        {
            get { return time; }
            set { time = value; }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        #region XrayCall
        /// <summary>
        /// Returns up to five calls for the room in descending queue_call_id order, joined to open
        /// xray_queue rows with status 2. Each row after the fifth is passed to UpdateStatusId with
        /// '4', so every read also shrinks the set of status-2 calls in this range.
        /// </summary>
        public List<SharedXrayQueueCall> GetQueueCallByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedXrayQueueCall> list = new List<SharedXrayQueueCall>();
            try
            {
                SharedXrayQueue xq = new SharedXrayQueue();
                string sql = "";
                // When the caller passes the last call id it showed, the next higher status-2 call
                // id becomes an upper bound. The list then ends at one step past what was shown.
                // Example: the caller has 10 and calls 11, 12 and 13 exist, so the bound is 11 and
                // the list starts at 11, newest first.
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField($@"SELECT c.queue_call_id 
                        FROM xray_queue_call c 
                        INNER JOIN xray_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' AND q.status_id='2' 
                        AND c.queue_call_id > '{Escape(_queueCallId)}' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");
                    // If no newer call exists, no bound is added and the newest calls are read.
                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        sql = $@" AND c.queue_call_id <= '{Escape(queueCallId2nd)}' ";
                    }
                }
                int num = 0;
                // With a bound in place, calls above it are not read, so the status loop below
                // does not touch them.
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT c.*,q.* 
                    FROM xray_queue_call c 
                    INNER JOIN xray_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' {sql}
                    ORDER BY c.queue_call_id DESC; ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    // Rows are counted in descending order, so the oldest calls past the first
                    // five are the ones given status '4'.
                    if (num < 5)
                    {
                        // One extra lookup per returned row. Rows past the fifth skip it.
                        string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                        // Fullname joins pname directly to fname and puts a space before lname.
                        // For example, pname "Mr.", fname "A" and lname "B" give "Mr.A B".
                        list.Add(new SharedXrayQueueCall
                        {
                            QueueCallId = dr["queue_call_id"].ToString(),
                            Vn = dr["vn"].ToString(),
                            Hn = dr["hn"].ToString(),
                            Pname = dr["pname"].ToString(),
                            Fname = dr["fname"].ToString(),
                            Lname = dr["lname"].ToString(),
                            Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                            CategoryName = dr["category_name"].ToString(),
                            Qnumber = dr["qnumber"].ToString(),
                            QueueType = queueType,
                            ServiceName = dr["service_name"].ToString()
                        });
                    }
                    else
                    {
                        xq.UpdateStatusId(dr["vn"].ToString(), "4");
                    }
                    num++;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Gen variant of the display read. It joins xray_gen_queue on id = queue_call_id with
        /// status 2 and open vn, orders by call time instead of call id, and takes queue_type from
        /// the call row. It does not step by a last-seen id. The five newest rows are returned, and
        /// each later row's vn and id are passed to UpdateStatusIdByGenQ with '4'.
        /// </summary>
        public List<SharedXrayQueueCall> GetQueueGenCallByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedXrayQueueCall> list = new List<SharedXrayQueueCall>();
            try
            {
                SharedXrayQueue xq = new SharedXrayQueue();

                int num = 0;
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT c.*,q.* ,s.sound,c.queue_type
                    FROM xray_queue_call c  
                    INNER JOIN xray_gen_queue q ON q.id=c.queue_call_id 
                    AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    WHERE c.date=CURDATE()
                    AND c.room_code='{Escape(roomCode)}'
                    ORDER BY c.time DESC;");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    if (num < 5)
                    {
                        list.Add(new SharedXrayQueueCall
                        {
                            QueueCallId = dr["queue_call_id"].ToString(),
                            Vn = dr["vn"].ToString(),
                            Hn = dr["hn"].ToString(),
                            Pname = dr["pname"].ToString(),
                            Fname = dr["fname"].ToString(),
                            Lname = dr["lname"].ToString(),
                            Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                            CategoryName = dr["category_name"].ToString(),
                            Qnumber = dr["qnumber"].ToString(),
                            QueueType = dr["queue_type"].ToString(),
                            ServiceName = dr["service_name"].ToString()
                        });
                    }
                    else
                    {
                        xq.UpdateStatusIdByGenQ(dr["vn"].ToString(), "4", dr["id"].ToString());
                    }
                    num++;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Returns the single call to announce, with the room's sound from SharedSoundService in
        /// SoundService. Without a last-seen id it returns the newest call for the room today. With
        /// one, it returns exactly the next higher call id, so repeated polls move through the
        /// calls one at a time. Unlike the display readers, it does not filter on queue status or
        /// open vn.
        /// </summary>
        public SharedXrayQueueCall GetSoundQueue(string roomCode, string _queueCallId)
        {
            SharedXrayQueueCall queueCall = new SharedXrayQueueCall();
            try
            {
                SharedXrayQueue xq = new SharedXrayQueue();
                SharedSoundService sst = new SharedSoundService();
                string soundService = sst.GetSoundByRoomCode(roomCode);
                string sql = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField($@"SELECT c.queue_call_id 
                        FROM xray_queue_call c 
                        INNER JOIN xray_queue q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' 
                        AND c.queue_call_id > '{Escape(_queueCallId)}' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");
                    // When no newer call exists the filter is dropped and the newest call is
                    // returned, which can be the same call the caller passed.
                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        sql = $@" AND c.queue_call_id='{Escape(queueCallId2nd)}' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT c.*,q.* 
                    FROM xray_queue_call c 
                    INNER JOIN xray_queue q ON q.vn=c.vn 
                    WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' {sql}
                    ORDER BY c.queue_call_id DESC LIMIT 1; ");
                // LIMIT 1 means this body runs at most once. With no match, the returned instance
                // keeps null string fields and SoundService stays unset.
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    queueCall.QueueCallId = dr["queue_call_id"].ToString();
                    queueCall.Vn = dr["vn"].ToString();
                    queueCall.Hn = dr["hn"].ToString();
                    queueCall.CategoryName = dr["category_name"].ToString();
                    queueCall.Qnumber = dr["qnumber"].ToString();
                    queueCall.QueueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    queueCall.Pname = dr["pname"].ToString();
                    queueCall.Fname = dr["fname"].ToString();
                    queueCall.Lname = dr["lname"].ToString();
                    queueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    queueCall.SoundService = soundService;
                    queueCall.ServiceName = dr["service_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return queueCall;
        }
        /// <summary>
        /// Gen announcement read: always the latest call for the room today by time, with no
        /// stepping. The LEFT JOIN to xray_gen_queue keeps a call that has no gen-queue row. In
        /// that case the name columns are DBNull and ToString gives empty strings.
        /// </summary>
        public SharedXrayQueueCall GetSoundQueueGenXray(string roomCode, string _queueCallId)
        {
            SharedXrayQueueCall queueCall = new SharedXrayQueueCall();
            try
            {
                SharedSoundService sst = new SharedSoundService();
                string soundService = sst.GetSoundByRoomCode(roomCode);

                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT wqp.*, c.queue_call_id,c.category_name,c.qnumber,c.queue_type,
                        c.service_name,c.room_code,c.hn,c.vn,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                        FROM xray_queue_call c
                        LEFT JOIN room wr on c.room_code = wr.room_code 
                        LEFT JOIN xray_gen_queue wqp on wqp.id = c.queue_call_id 
                        WHERE c.date = curdate() 
                        AND c.room_code = '{Escape(roomCode)}' 
                        ORDER BY c.time DESC LIMIT 1 ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    queueCall.QueueCallId = dr["queue_call_id"].ToString();
                    queueCall.Vn = dr["vn"].ToString();
                    queueCall.Hn = dr["hn"].ToString();
                    queueCall.CategoryName = dr["category_name"].ToString();
                    queueCall.Qnumber = dr["qnumber"].ToString();
                    // QueueType is category_name followed by queue_type, e.g. "A" and "7" give
                    // "A7".
                    queueCall.QueueType = dr["category_name"].ToString() + dr["queue_type"].ToString();
                    queueCall.Pname = dr["pname"].ToString();
                    queueCall.Fname = dr["fname"].ToString();
                    queueCall.Lname = dr["lname"].ToString();
                    queueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    queueCall.SoundService = soundService;
                    queueCall.ServiceName = dr["service_name"].ToString();
                    queueCall.Time = dr["_time"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return queueCall;
        }
        /// <summary>
        /// Pages through the room's calls whose open xray_queue row has status 4. It returns up to
        /// three rows in ascending queue_call_id order, starting at queueCallId2nd inclusive. Every
        /// row carries the room's total status-4 count for today.
        /// </summary>
        public List<SharedXrayQueueCall> GetXrayCallQueuesOverByRoomCode(string roomCode, string queueCallId2nd)
        {
            List<SharedXrayQueueCall> list = new List<SharedXrayQueueCall>();
            try
            {
                string countQueue = conn.PeldevioSelectField($@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM xray_queue_call c 
                    INNER JOIN xray_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' AND q.status_id='4'; ", "cc");
                // An empty count becomes "0" so int.Parse below does not throw.
                if (string.IsNullOrEmpty(countQueue))
                {
                    countQueue = "0";
                }
                // An empty start id becomes "0", so paging begins at the lowest call. Example:
                // with status-4 ids 5, 7, 9 and 12, a start of 7 returns 7, 9 and 12.
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }
                // LIMIT 3 caps each page. The caller passes the next start id to get the following
                // page.
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT c.* ,q.*
                    FROM xray_queue_call c 
                    INNER JOIN xray_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' AND q.status_id='4' AND c.queue_call_id >='{Escape(queueCallId2nd)}'
                    ORDER BY c.queue_call_id LIMIT 3; ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    list.Add(new SharedXrayQueueCall
                    {
                        QueueCallId = dr["queue_call_id"].ToString(),
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        CountQueue = int.Parse(countQueue)
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Same paging as GetXrayCallQueuesOverByRoomCode, but it joins xray_gen_queue on id =
        /// queue_call_id for both the count and the page. QueueType is category_name plus
        /// queue_type, with no patient-data lookup.
        /// </summary>
        public List<SharedXrayQueueCall> GetLabCallQueuesGenOverByRoomCode(string roomCode, string queueCallId2nd)
        {
            List<SharedXrayQueueCall> list = new List<SharedXrayQueueCall>();
            try
            {
                string countQueue = conn.PeldevioSelectField($@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM xray_queue_call c 
                    INNER JOIN xray_gen_queue q ON q.id=c.queue_call_id AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' AND q.status_id='4'; ", "cc");
                if (string.IsNullOrEmpty(countQueue))
                {
                    countQueue = "0";
                }
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT c.* ,q.*
                    FROM xray_queue_call c 
                    INNER JOIN xray_gen_queue q ON q.id=c.queue_call_id AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}' AND q.status_id='4' 
                    AND c.queue_call_id >='{Escape(queueCallId2nd)}'
                    ORDER BY c.queue_call_id LIMIT 3; ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayQueueCall
                    {
                        QueueCallId = dr["queue_call_id"].ToString(),
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = dr["category_name"].ToString() + dr["queue_type"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        CountQueue = int.Parse(countQueue)
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Records a call for a vn that has an xray_queue row. It removes that vn's earlier call
        /// rows except queue_call_id 0 and inserts a new row with today's date and time copied from
        /// the queue row. It then passes status '2' to UpdateStatusId. An unknown vn changes
        /// nothing.
        /// </summary>
        public void UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            try
            {
                SharedXrayQueue xq = new SharedXrayQueue();
                xq = xq.GetSharedXrayQueueByVn(vn);
                if (!string.IsNullOrEmpty(xq.Vn))
                {
                    // Both statements go in one command string, delete first. In the other order
                    // the delete would also remove the row just inserted.
                    conn.PeldevioSqlCommand($"DELETE FROM xray_queue_call WHERE vn='{Escape(vn)}' AND queue_call_id<>'0';" +
                        $"INSERT INTO xray_queue_call(hn, vn, room_code, service_name, category_name, qnumber, date, time) " +
                        $"VALUES('{Escape(xq.Hn)}','{Escape(xq.Vn)}','{Escape(roomCode)}','{Escape(serviceName)}','{Escape(xq.CategoryName)}',{xq.Qnumber},CURDATE(),CURTIME());");
                    // Runs only after the call row is written. An exception in the command skips
                    // it and is logged.
                    xq.UpdateStatusId(xq.Vn, "2");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Removes one vn's calls in one room, keeping rows whose queue_call_id is 0, as
        /// UpdateCallQueue does.
        /// </summary>
        public void DeleteByVnAndRoomCode(string vn, string roomCode)
        {
            conn.PeldevioSqlCommand($"DELETE FROM xray_queue_call WHERE vn='{Escape(vn)}' AND room_code='{Escape(roomCode)}' AND queue_call_id<>'0'; ");
        }
        /// <summary>
        /// Gen variant of UpdateCallQueue. The call row's queue_call_id is set to the gen-queue id,
        /// so deleting by that id and reinserting keeps one call row per gen-queue entry.
        /// queue_type is copied so the Gen readers can show it.
        /// </summary>
        public void UpdateCallGenQueue(string vn, string roomCode, string serviceName, string id)
        {
            try
            {
                SharedXrayQueue xq = new SharedXrayQueue();
                xq = xq.GetSharedXrayGenQueueByVn(vn, id);
                if (!string.IsNullOrEmpty(xq.Vn))
                {
                    conn.PeldevioSqlCommand($"DELETE FROM xray_queue_call WHERE queue_call_id='{Escape(xq.Id)}';" +
                        $"INSERT INTO xray_queue_call(queue_call_id,hn, vn, room_code, service_name, category_name, qnumber, date, time,queue_type) " +
                        $"VALUES('{Escape(xq.Id)}','{Escape(xq.Hn)}','{Escape(xq.Vn)}','{Escape(roomCode)}','{Escape(serviceName)}','{Escape(xq.CategoryName)}',{xq.Qnumber},CURDATE(),CURTIME(),'{Escape(xq.QueueType)}');");
                    // Passes vn, status '2' and the gen-queue id to the gen-queue update, only
                    // after the call row has been written.
                    xq.UpdateStatusGenqueueId(xq.Vn, "2", xq.Id);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        #endregion
        #region Webcall

        /// <summary>
        /// Like GetQueueGenCallByRoomCode, but limited to one service_name, capped at three rows,
        /// and copying the joined sound into SoundService. num grows only for returned rows. Each
        /// row after the third gets a new SharedXrayQueue whose UpdateStatusGenqueueId is called
        /// with its vn, '4' and id.
        /// </summary>
        public List<SharedXrayQueueCall> GetWebCallQueuesXrayByRoomCodeAndCounter(string roomCode,string counter)
        {
            List<SharedXrayQueueCall> list = new List<SharedXrayQueueCall>();
            try
            {
                int num = 0;
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT c.*,q.* ,s.sound,c.queue_type
                    FROM xray_queue_call c  
                    INNER JOIN xray_gen_queue q ON q.id=c.queue_call_id 
                    AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    WHERE c.date=CURDATE()
                    AND c.room_code='{Escape(roomCode)}' AND c.service_name ='{Escape(counter)}'
                    ORDER BY c.time DESC;");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    if (num < 3)
                    {
                        list.Add(new SharedXrayQueueCall
                        {
                            QueueCallId = dr["queue_call_id"].ToString(),
                            Vn = dr["vn"].ToString(),
                            Hn = dr["hn"].ToString(),
                            Pname = dr["pname"].ToString(),
                            Fname = dr["fname"].ToString(),
                            Lname = dr["lname"].ToString(),
                            Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                            CategoryName = dr["category_name"].ToString(),
                            Qnumber = dr["qnumber"].ToString(),
                            QueueType = dr["queue_type"].ToString(),
                            ServiceName = dr["service_name"].ToString(),
                            SoundService = dr["sound"].ToString()
                        });
                        num++;
                    }
                    else
                    {
                        SharedXrayQueue xq = new SharedXrayQueue();
                        xq.UpdateStatusGenqueueId(dr["vn"].ToString(), "4", dr["id"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Returns up to six of today's status-4 gen-queue rows for the room whose vn, read as a
        /// number, is at least queue2Nd, in ascending numeric order. It also sets the ref maxQueue.
        /// maxQueue keeps the caller's value if the read fails before it is assigned. Returned rows
        /// have no QueueCallId.
        /// </summary>
        public List<SharedXrayQueueCall> GetWebCallQueuesGenQueueFooterByRoomCode(string roomCode, string queue2Nd, ref string maxQueue)
        {
            List<SharedXrayQueueCall> list = new List<SharedXrayQueueCall>();
            try
            {
                // An empty start becomes "0", so the footer starts at the lowest number.
                if (string.IsNullOrEmpty(queue2Nd))
                {
                    queue2Nd = "0";
                }
                // Highest qnumber, read as a number, among today's status-4 calls for the room.
                // This query joins on vn and also requires q.date to be today, while the list
                // query below joins on id.
                maxQueue = conn.PeldevioSelectField($@"SELECT MAX(CAST(c.qnumber AS SIGNED)) AS cc 
                    FROM xray_queue_call c  
                    INNER JOIN xray_gen_queue q ON q.vn=c.vn  
                    WHERE c.room_code='{Escape(roomCode)}' AND c.date=CURDATE() AND q.status_id='4' 
                    AND q.date=CURDATE();", "cc");
                // CAST to SIGNED makes "10" sort after "9". Example: vn values 9, 10 and 11 with a
                // start of 10 return 10 then 11.
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT q.* 
                    FROM xray_gen_queue q 
                    INNER JOIN xray_queue_call c ON c.queue_call_id=q.id 
                    WHERE c.room_code ='{Escape(roomCode)}' AND c.date=CURDATE() AND q.status_id='4' 
                    AND CAST(q.vn AS SIGNED) >='{Escape(queue2Nd)}' 
                    ORDER BY CAST(q.vn AS SIGNED) LIMIT 6;");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayQueueCall
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = dr["category_name"].ToString() + dr["queue_type"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Returns the latest call today for the room whose service_name equals one of C1 to C5,
        /// ordered by call time. The room's sound from SharedSoundService is attached.
        /// </summary>
        public SharedXrayQueueCall getSoundXrayQueueByCounter(string roomCode, string C1, string C2, string C3, string C4, string C5, string _queueCallId)
        {
            SharedXrayQueueCall queueCall = new SharedXrayQueueCall();
            try
            {
                SharedSoundService sst = new SharedSoundService();
                string soundService = sst.GetSoundByRoomCode(roomCode);

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField($@"SELECT c.queue_call_id 
                        FROM xray_queue_call c 
                        INNER JOIN xray_gen_queue q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.room_code='{Escape(roomCode)}'  
                        AND c.queue_call_id > '{Escape(_queueCallId)}' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");
                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        string sql = $@" AND c.queue_call_id='{Escape(queueCallId2nd)}' ";
                    }
                }

                // Each counter argument is escaped and quoted separately, so all five places in
                // the IN list are always filled.
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT wqp.*, c.queue_call_id,c.category_name,c.qnumber,c.queue_type,
                   c.service_name,c.room_code,c.hn,c.vn,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                   FROM xray_queue_call c
                   LEFT JOIN room wr on c.room_code = wr.room_code 
                   LEFT JOIN xray_gen_queue wqp on wqp.id = c.queue_call_id 
                   WHERE c.date = curdate() 
                   AND c.room_code = '{Escape(roomCode)}'
                   AND c.service_name IN('{Escape(C1)}','{Escape(C2)}','{Escape(C3)}','{Escape(C4)}','{Escape(C5)}')
                   ORDER BY c.time DESC LIMIT 1 ");
                // At most one row. With no match, the returned instance keeps null fields,
                // SoundService included.
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    queueCall.SoundService = soundService;
                    queueCall.QueueCallId = dr["queue_call_id"].ToString();
                    queueCall.Vn = dr["vn"].ToString();
                    queueCall.Hn = dr["hn"].ToString();
                    queueCall.CategoryName = dr["category_name"].ToString();
                    queueCall.Qnumber = dr["qnumber"].ToString();
                    queueCall.ServiceName = dr["service_name"].ToString();
                    queueCall.Time = dr["_time"].ToString();
                    queueCall.Pname = dr["pname"].ToString();
                    queueCall.Fname = dr["fname"].ToString();
                    queueCall.Lname = dr["lname"].ToString();
                    queueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    queueCall.QueueType = dr["category_name"].ToString() + dr["queue_type"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return queueCall;
        }
        #endregion
    }
}
