/*
 * Reads and writes lab_queue_call, the table of today's queue calls per room, and turns its rows
 * into SharedLabQueueCall objects for display and sound announcement. The class is both the row
 * model (its properties) and the data service (its methods). Listing methods keep the newest few
 * matching calls and set the rest to status '4' through SharedLabQueue, so reading a list also
 * changes data. The "over" and footer methods then read those status '4' rows. Update methods
 * replace a queue entry's call row, set it to status '2', and pass the entry to
 * SharedTemplateSoundCall.
 */
namespace SharedClass.MivoLio
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class SharedLabQueueCall
    {
        /// <summary>
        /// Every query method in this instance stores its result table in conn.dataSql, replacing
        /// the previous result, and then iterates it.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Supplies QueueType for rows joined to lab_queue. Rows joined to lab_gen_queue build
        /// QueueType from their own category_name and queue_type columns instead.
        /// </summary>
        private SharedPatientData sharedPatientData = new SharedPatientData();

        /// <summary>
        /// Held as a string and compared against quoted literals in the SQL cursor filters below.
        /// </summary>
        private string queueCallId;
        public string QueueCallId
        {
            get
            {
                return queueCallId;
            }
            set
            {
                queueCallId = value;
            }
        }

        private string vn;
        public string Vn
        {
            get
            {
                return vn;
            }
            set
            {
                vn = value;
            }
        }

        private string hn;
        public string Hn
        {
            get
            {
                return hn;
            }
            set
            {
                hn = value;
            }
        }

        private string pname;
        public string Pname
        {
            get
            {
                return pname;
            }
            set
            {
                pname = value;
            }
        }

        private string fname;
        public string Fname
        {
            get
            {
                return fname;
            }
            set
            {
                fname = value;
            }
        }

        private string lname;
        public string Lname
        {
            get
            {
                return lname;
            }
            set
            {
                lname = value;
            }
        }

        /// <summary>
        /// Built as pname and fname joined with no space, then a space and lname. For example,
        /// pname "Mr.", fname "A" and lname "B" give "Mr.A B".
        /// </summary>
        private string fullname;
        public string Fullname
        {
            get
            {
                return fullname;
            }
            set
            {
                fullname = value;
            }
        }


        private string categoryName;
        public string CategoryName
        {
            get
            {
                return categoryName;
            }
            set
            {
                categoryName = value;
            }
        }


        private string qnumber;
        public string Qnumber
        {
            get
            {
                return qnumber;
            }
            set
            {
                qnumber = value;
            }
        }

        private string serviceName;
        public string ServiceName
        {
            get
            {
                return serviceName;
            }
            set
            {
                serviceName = value;
            }
        }

        /// <summary>
        /// Set by the sound methods from SharedSoundService.GetSoundByRoomCode.
        /// GetWebCallQueuesLabByRoomCodeAndCounter sets it from the joined sound_service.sound
        /// column instead.
        /// </summary>
        private string soundService;
        public string SoundService
        {
            get
            {
                return soundService;
            }
            set
            {
                soundService = value;
            }
        }

        /// <summary>
        /// Filled only by the two "over" list methods. Every item in one result gets the same total
        /// count.
        /// </summary>
        private int countQueue;
        public int CountQueue
        {
            get
            {
                return countQueue;
            }
            set
            {
                countQueue = value;
            }
        }

        /// <summary>
        /// No method in this class assigns this property.
        /// </summary>
        private string roomCode;
        public string RoomCode
        {
            get
            {
                return roomCode;
            }
            set
            {
                roomCode = value;
            }
        }

        private string queueType;
        public string QueueType
        {
            get
            {
                return queueType;
            }
            set
            {
                queueType = value;
            }
        }

        /// <summary>
        /// Set only by GetSoundQueueGenLab and getSoundLabQueueByCounter, from the call time
        /// formatted by TIME_FORMAT as hours, minutes and seconds.
        /// </summary>
        private string time;
        public string Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        /// <summary>
        /// No method in this class assigns this property.
        /// </summary>
        private string id;
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Returns up to five of today's status '2' calls for the room, joined to lab_queue and
        /// ordered by descending queue_call_id. Every further matching row is set to status '4'.
        /// With no cursor and ids 10 to 15, the method keeps 15, 14, 13, 12 and 11, and sets 10 to
        /// '4'. With _queueCallId "12", the next id is 13 and the list is capped at 13. It then
        /// returns 13, 12, 11 and 10, changes nothing, and leaves 14 and 15 for later calls.
        /// </summary>
        public List<SharedLabQueueCall> GetQueueCallByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedLabQueueCall> SharedLabQueueCalls = new List<SharedLabQueueCall>();

            try
            {

                // Used only to set overflow rows to status '4'.
                SharedLabQueue sharedLabQueue = new SharedLabQueue();

                string sql = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // Finds the first call id after the cursor, under the same room, date and
                    // status conditions as the main query.
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM lab_queue_call c 
                        INNER JOIN lab_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + EscapeSql(_queueCallId) + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;"
                    , "queue_call_id");


                    // If no later call exists, the cap stays empty and the list shows the newest
                    // calls.
                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        // Uses <= so the list ends at the next call and still includes every
                        // earlier one.
                        sql = " AND c.queue_call_id <= '" + _queueCallId2nd + "' ";
                    }

                }


                // Counts every row seen, both kept and overflow, so the first five rows in
                // descending order are the ones kept.
                int n = 0;

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM lab_queue_call c 
                    INNER JOIN lab_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' " + sql + @"
                    ORDER BY c.queue_call_id DESC; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    if (n < 5)
                    {

                        // Calls GetQueueTypeByVn once for each kept row. Overflow rows skip this
                        // lookup.
                        string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());

                        SharedLabQueueCalls.Add(new SharedLabQueueCall()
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
                        // Because this query requires status '2', the change removes the row from
                        // later calls of this method. It also makes the row visible to
                        // GetLabCallQueuesOverByRoomCode, which reads status '4'.
                        sharedLabQueue.UpdateStatusId(dr["vn"].ToString(), "4");
                    }

                    n++;
                }



            }
            catch (Exception ex)
            {
                // Rows added before the failure are still returned, and status updates already
                // sent are not undone.
                conn.WriteLog(ex.ToString());
            }

            return SharedLabQueueCalls;
        }

        /// <summary>
        /// Counterpart of GetQueueCallByRoomCode for lab_gen_queue. It joins on q.id =
        /// c.queue_call_id, orders by call time newest first, and keeps five rows. Each row after
        /// the fifth is set to status '4' by vn and gen-queue id.
        /// </summary>
        public List<SharedLabQueueCall> GetQueueGenCallByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedLabQueueCall> SharedLabQueueCalls = new List<SharedLabQueueCall>();

            try
            {

                SharedLabQueue sharedLabQueue = new SharedLabQueue();

                int n = 0;

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound,c.queue_type
                    FROM lab_queue_call c  
                    INNER JOIN lab_gen_queue q ON q.id=c.queue_call_id 
                    AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    WHERE c.date=CURDATE()
                    AND c.room_code='" + EscapeSql(roomCode) + @"'
                    ORDER BY c.time DESC;");
                // The loop runs over every matching row, so each call of this method can set
                // several rows to status '4'.
                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    if (n < 5)
                    {
                        SharedLabQueueCalls.Add(new SharedLabQueueCall()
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
                        // Passes the row's id as well as its vn so the update is aimed at a single
                        // gen-queue entry.
                        sharedLabQueue.UpdateStatusIdByGenQ(dr["vn"].ToString(), "4", dr["id"].ToString());
                    }

                    n++;
                }



            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return SharedLabQueueCalls;
        }

        /// <summary>
        /// Returns one call to announce. If _queueCallId is given and a later call id exists today
        /// for the room, it returns exactly that next call; otherwise it returns the newest call.
        /// Unlike the listing, this query has no status filter. For example, with calls 13 and 14
        /// and cursor 12, it returns 13; cursor 13 returns 14; cursor 14 finds nothing later and
        /// returns 14 again. A repeated QueueCallId therefore means no new call. If no row matches,
        /// every property of the returned object is null.
        /// </summary>
        public SharedLabQueueCall GetSoundQueue(string roomCode, string _queueCallId)
        {
            SharedLabQueueCall sharedLabQueueCall = new SharedLabQueueCall();

            try
            {

                SharedLabQueue sharedLabQueue = new SharedLabQueue();
                SharedSoundService sharedSoundService = new SharedSoundService();
                // The sound is looked up once, before any query, and copied onto the result.
                string soundService = sharedSoundService.GetSoundByRoomCode(roomCode);

                string sql = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM lab_queue_call c 
                        INNER JOIN lab_queue q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' 
                        AND c.queue_call_id > '" + EscapeSql(_queueCallId) + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;"
                    , "queue_call_id");


                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        // Uses equality, unlike the <= cap in the listing, so only the next call
                        // can be returned.
                        sql = " AND c.queue_call_id='" + _queueCallId2nd + "' ";
                    }

                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM lab_queue_call c 
                    INNER JOIN lab_queue q ON q.vn=c.vn 
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' " + sql + @"
                    ORDER BY c.queue_call_id DESC LIMIT 1; ");
                // LIMIT 1 means this loop runs at most once.
                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    sharedLabQueueCall.QueueCallId = dr["queue_call_id"].ToString();
                    sharedLabQueueCall.Vn = dr["vn"].ToString();
                    sharedLabQueueCall.Hn = dr["hn"].ToString();
                    sharedLabQueueCall.CategoryName = dr["category_name"].ToString();
                    sharedLabQueueCall.Qnumber = dr["qnumber"].ToString();
                    // Only this single row gets a GetQueueTypeByVn lookup.
                    sharedLabQueueCall.QueueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    sharedLabQueueCall.Pname = dr["pname"].ToString();
                    sharedLabQueueCall.Fname = dr["fname"].ToString();
                    sharedLabQueueCall.Lname = dr["lname"].ToString();
                    sharedLabQueueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedLabQueueCall.SoundService = soundService;
                    sharedLabQueueCall.ServiceName = dr["service_name"].ToString();
                }



            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedLabQueueCall;
        }

        /// <summary>
        /// Returns the newest call of today for the room by call time, with no cursor. The LEFT
        /// JOIN keeps a call row even when no lab_gen_queue entry matches; the name fields from wqp
        /// are then null in the row. QueueType is category_name followed by queue_type; for
        /// example, "A" and "2" give "A2".
        /// </summary>
        public SharedLabQueueCall GetSoundQueueGenLab(string roomCode, string _queueCallId)
        {
            SharedLabQueueCall sharedLabQueueCall = new SharedLabQueueCall();

            try
            {

                SharedLabQueue sharedLabQueue = new SharedLabQueue();
                SharedSoundService sharedSoundService = new SharedSoundService();
                // The sound is read for the room regardless of whether a call row is found.
                string soundService = sharedSoundService.GetSoundByRoomCode(roomCode);

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT wqp.*, c.queue_call_id,c.category_name,c.qnumber,c.queue_type,
                        c.service_name,c.room_code,c.hn,c.vn,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                        FROM lab_queue_call c
                        LEFT JOIN room wr on c.room_code = wr.room_code 
                        LEFT JOIN lab_gen_queue wqp on wqp.id = c.queue_call_id 
                        WHERE c.date = curdate() 
                        AND c.room_code = '" + EscapeSql(roomCode) + @"' 
                        ORDER BY c.time DESC LIMIT 1 ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    sharedLabQueueCall.QueueCallId = dr["queue_call_id"].ToString();
                    sharedLabQueueCall.Vn = dr["vn"].ToString();
                    sharedLabQueueCall.Hn = dr["hn"].ToString();
                    sharedLabQueueCall.CategoryName = dr["category_name"].ToString();
                    sharedLabQueueCall.Qnumber = dr["qnumber"].ToString();
                    sharedLabQueueCall.QueueType = dr["category_name"].ToString() + dr["queue_type"].ToString();
                    sharedLabQueueCall.Pname = dr["pname"].ToString();
                    sharedLabQueueCall.Fname = dr["fname"].ToString();
                    sharedLabQueueCall.Lname = dr["lname"].ToString();
                    sharedLabQueueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedLabQueueCall.SoundService = soundService;
                    sharedLabQueueCall.ServiceName = dr["service_name"].ToString();
                    // _time is the alias produced by TIME_FORMAT in the query above.
                    sharedLabQueueCall.Time = dr["_time"].ToString();


                }



            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedLabQueueCall;
        }

        /// <summary>
        /// Returns up to three of today's status '4' calls for the room from lab_queue. These are
        /// the rows pushed out by GetQueueCallByRoomCode. The list runs in ascending queue_call_id
        /// from queueCallId2nd inclusive. Each item carries the total status '4' count in
        /// CountQueue. For example, with 7 such calls and queueCallId2nd "20", the result is ids
        /// 20, 21 and 22, each with CountQueue 7.
        /// </summary>
        public List<SharedLabQueueCall> GetLabCallQueuesOverByRoomCode(string roomCode, string queueCallId2nd)
        {
            List<SharedLabQueueCall> SharedLabQueueCalls = new List<SharedLabQueueCall>();

            try
            {

                string cc = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM lab_queue_call c 
                    INNER JOIN lab_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='4'; "
                , "cc");

                // An empty count becomes "0", so the int.Parse calls in the loop always get a
                // number.
                if (string.IsNullOrEmpty(cc))
                {
                    cc = "0";
                }

                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    // With no start id, "0" is used so the list begins at the lowest id.
                    queueCallId2nd = "0";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                    FROM lab_queue_call c 
                    INNER JOIN lab_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='4' 
                    AND c.queue_call_id >='" + EscapeSql(queueCallId2nd) + @"'
                    ORDER BY c.queue_call_id LIMIT 3; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    // Each row gets its own GetQueueTypeByVn lookup.
                    SharedLabQueueCalls.Add(new SharedLabQueueCall()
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
                        CountQueue = int.Parse(cc)
                    });
                }



            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return SharedLabQueueCalls;
        }

        /// <summary>
        /// Gen-queue version of GetLabCallQueuesOverByRoomCode. It joins lab_gen_queue on q.id =
        /// c.queue_call_id and takes QueueType from the category_name and queue_type columns
        /// instead of a lookup.
        /// </summary>
        public List<SharedLabQueueCall> GetLabCallQueuesGenOverByRoomCode(string roomCode, string queueCallId2nd)
        {
            List<SharedLabQueueCall> SharedLabQueueCalls = new List<SharedLabQueueCall>();

            try
            {

                // The count uses the same join and status as the list below, so CountQueue matches
                // the set being paged through.
                string cc = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM lab_queue_call c 
                    INNER JOIN lab_gen_queue q ON q.id=c.queue_call_id AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='4'; "
                , "cc");

                if (string.IsNullOrEmpty(cc))
                {
                    cc = "0";
                }

                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                    FROM lab_queue_call c 
                    INNER JOIN lab_gen_queue q ON q.id=c.queue_call_id AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='4' 
                    AND c.queue_call_id >='" + EscapeSql(queueCallId2nd) + @"'
                    ORDER BY c.queue_call_id LIMIT 3; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    SharedLabQueueCalls.Add(new SharedLabQueueCall()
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
                        CountQueue = int.Parse(cc)
                    });
                }



            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return SharedLabQueueCalls;
        }

        /// <summary>
        /// Records a call of the lab_queue entry found by vn to roomCode and serviceName. If the
        /// lookup returns an empty Vn, nothing is written. Otherwise, the call rows for that vn are
        /// deleted, except those with queue_call_id '0', and a new row with today's date and time
        /// is inserted. Calling the entry again therefore moves it to the new room instead of
        /// adding a second row. The entry is then set to status '2' and passed to the sound
        /// template.
        /// </summary>
        public void UpdateCallQueue(string vn, string roomCode, string serviceName)
        {

            try
            {

                SharedLabQueue sharedLabQueue = new SharedLabQueue();
                sharedLabQueue = sharedLabQueue.GetSharedLabQueueByVn(vn);

                // Guards every write below, so an unknown vn leaves all tables unchanged.
                if (!string.IsNullOrEmpty(sharedLabQueue.Vn))
                {

                    // The delete runs before the insert in the same command. Qnumber is placed
                    // without quotes, so it must be numeric text for the statement to parse.
                    // queue_call_id is left out of the column list.
                    conn.PeldevioSqlCommand(@"DELETE FROM lab_queue_call WHERE vn='" + EscapeSql(vn) + @"' AND queue_call_id<>'0';INSERT INTO lab_queue_call(hn, vn, room_code, service_name, category_name, qnumber, date, time) VALUES('" + sharedLabQueue.Hn + @"','" + sharedLabQueue.Vn + @"','" + EscapeSql(roomCode) + @"','" + EscapeSql(serviceName) + @"','" + sharedLabQueue.CategoryName + @"'," + sharedLabQueue.Qnumber + @",CURDATE(),CURTIME());");

                    //update status id is call
                    sharedLabQueue.UpdateStatusId(sharedLabQueue.Vn, "2");

                    // Runs only after the call row and status are written, so the sound template
                    // gets the entry as loaded above.
                    SharedTemplateSoundCall sharedTemplateSoundCall = new SharedTemplateSoundCall();
                    sharedTemplateSoundCall.UpdateCallQueueLab(sharedLabQueue, roomCode, serviceName);

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// Gen-queue version of UpdateCallQueue, keyed by the gen-queue entry's Id. The new row
        /// stores that Id as queue_call_id, which is the column that the gen listing and sound
        /// queries join on q.id. The delete is also by that Id, so calling the entry again replaces
        /// its one row. queue_type is copied into the call row for later display.
        /// </summary>
        public void UpdateCallGenQueue(string vn, string roomCode, string serviceName, string id)
        {

            try
            {

                SharedLabQueue sharedLabQueue = new SharedLabQueue();
                sharedLabQueue = sharedLabQueue.GetSharedLabGenQueueByVn(vn, id);

                if (!string.IsNullOrEmpty(sharedLabQueue.Vn))
                {

                    // Qnumber is unquoted here too, so it must be numeric text for the statement
                    // to parse.
                    conn.PeldevioSqlCommand(@"DELETE FROM lab_queue_call WHERE queue_call_id='" + sharedLabQueue.Id + @"';INSERT INTO lab_queue_call(queue_call_id,hn, vn, room_code, service_name, category_name, qnumber, date, time,queue_type) VALUES('" + sharedLabQueue.Id + @"','" + sharedLabQueue.Hn + @"','" + sharedLabQueue.Vn + @"','" + EscapeSql(roomCode) + @"','" + EscapeSql(serviceName) + @"','" + sharedLabQueue.CategoryName + @"'," + sharedLabQueue.Qnumber + @",CURDATE(),CURTIME(),'" + sharedLabQueue.QueueType + @"');");

                    //update status id is call
                    sharedLabQueue.UpdateStatusIdByGenQ(sharedLabQueue.Vn, "2", sharedLabQueue.Id);

                    SharedTemplateSoundCall sharedTemplateSoundCall = new SharedTemplateSoundCall();
                    sharedTemplateSoundCall.UpdateCallQueueLab(sharedLabQueue, roomCode, serviceName);
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// Uses the same filter as the delete in UpdateCallQueue. This method has no try/catch, so
        /// any exception from conn reaches the caller.
        /// </summary>
        public void DeleteByVn(string vn)
        {
            conn.PeldevioSqlCommand("DELETE FROM lab_queue_call WHERE vn='" + EscapeSql(vn) + "' AND queue_call_id<>'0';");
        }

        /// <summary>
        /// Doubles backslashes, then single quotes, for use inside a quoted SQL literal. For
        /// example, O'B\x becomes O''B\\x. A null input returns null, which string concatenation
        /// turns into an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Same pattern as GetQueueGenCallByRoomCode, but filtered to one service_name (the
        /// counter) and kept to three rows. It also sets SoundService from the LEFT JOINed
        /// sound_service row, which is empty when the room has no sound entry.
        /// </summary>
        public List<SharedLabQueueCall> GetWebCallQueuesLabByRoomCodeAndCounter(string roomCode, string counter)
        {
            List<SharedLabQueueCall> SharedLabQueueCalls = new List<SharedLabQueueCall>();
            try
            {

                int n = 0;

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound,c.queue_type
                    FROM lab_queue_call c  
                    INNER JOIN lab_gen_queue q ON q.id=c.queue_call_id 
                    AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    WHERE c.date=CURDATE()
                    AND c.room_code='" + EscapeSql(roomCode) + @"' AND c.service_name ='" + EscapeSql(counter) + @"'
                    ORDER BY c.time DESC;");
                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    if (n < 3)
                    {

                        SharedLabQueueCalls.Add(new SharedLabQueueCall()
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

                        // Incremented only for kept rows. Once n reaches 3 it stops changing, so
                        // every later row takes the else branch.
                        n++;
                    }
                    else
                    {
                        // A new SharedLabQueue is created for each overflow row.
                        SharedLabQueue sharedLabQueue = new SharedLabQueue();
                        sharedLabQueue.UpdateStatusIdByGenQ(dr["vn"].ToString(), "4", dr["id"].ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return SharedLabQueueCalls;
        }

        /// <summary>
        /// Returns up to six of today's status '4' gen-queue entries for the room, starting at
        /// queue2Nd. It also writes the highest status '4' qnumber for today into maxQueue through
        /// the ref parameter. QueueCallId is not filled on these items.
        /// </summary>
        public List<SharedLabQueueCall> GetWebCallQueuesGenQueueFooterByRoomCode(string roomCode, string queue2Nd, ref string maxQueue)
        {
            List<SharedLabQueueCall> SharedLabQueueCalls = new List<SharedLabQueueCall>();
            try
            {

                // "0" makes the list start from the lowest vn.
                if (string.IsNullOrEmpty(queue2Nd))
                {
                    queue2Nd = "0";
                }

                // The CAST makes MAX numeric, so "10" counts as larger than "9".
                maxQueue = conn.PeldevioSelectField(@"SELECT MAX(CAST(c.qnumber AS SIGNED)) AS cc 
                    FROM lab_queue_call c  
                    INNER JOIN lab_gen_queue q ON q.id=c.queue_call_id  
                    WHERE c.room_code='" + EscapeSql(roomCode) + @"' AND c.date=CURDATE() AND q.status_id='4' 
                    AND q.date=CURDATE();", "cc");

                // Orders and filters by vn cast to an integer, so "9" comes before "10"; plain
                // string order would put "10" first.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM lab_gen_queue q 
                    INNER JOIN lab_queue_call c ON c.queue_call_id=q.id 
                    WHERE c.room_code ='" + EscapeSql(roomCode) + @"' AND c.date=CURDATE() AND q.status_id='4' 
                    AND CAST(q.vn AS SIGNED) >='" + EscapeSql(queue2Nd) + @"' 
                    ORDER BY CAST(q.vn AS SIGNED) LIMIT 6;");

                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    SharedLabQueueCalls.Add(new SharedLabQueueCall()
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

            return SharedLabQueueCalls;
        }

        /// <summary>
        /// Returns the newest of today's calls for the room whose service_name is one of C1 to C5,
        /// with the room's sound attached. The row is LEFT JOINed to lab_gen_queue for the names,
        /// and QueueType is category_name followed by queue_type. If nothing matches, only a new
        /// empty object is returned.
        /// </summary>
        public SharedLabQueueCall getSoundLabQueueByCounter(string roomCode, string C1, string C2, string C3, string C4, string C5, string _queueCallId)
        {
            SharedLabQueueCall sharedLabQueueCall = new SharedLabQueueCall();

            try
            {

                SharedSoundService sharedSoundService = new SharedSoundService();
                // The sound lookup happens before the query, so it runs even when no call is
                // found.
                string soundService = sharedSoundService.GetSoundByRoomCode(roomCode);

                string sql = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM lab_queue_call c 
                        INNER JOIN lab_gen_queue q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"'  
                        AND c.queue_call_id > '" + EscapeSql(_queueCallId) + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;"
                    , "queue_call_id");


                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        sql = " AND c.queue_call_id='" + _queueCallId2nd + "' ";
                    }

                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT wqp.*, c.queue_call_id,c.category_name,c.qnumber,c.queue_type,
                   c.service_name,c.room_code,c.hn,c.vn,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                   FROM lab_queue_call c
                   LEFT JOIN room wr on c.room_code = wr.room_code 
                   LEFT JOIN lab_gen_queue wqp on wqp.id = c.queue_call_id 
                   WHERE c.date = curdate() 
                   AND c.room_code = '" + EscapeSql(roomCode) + @"' 
                   AND c.service_name IN('" + EscapeSql(C1) + @"','" + EscapeSql(C2) + @"','" + EscapeSql(C3) + @"','" + EscapeSql(C4) + @"','" + EscapeSql(C5) + @"')
                   ORDER BY c.time DESC LIMIT 1 ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    sharedLabQueueCall.SoundService = soundService;
                    sharedLabQueueCall.QueueCallId = dr["queue_call_id"].ToString();
                    sharedLabQueueCall.Vn = dr["vn"].ToString();
                    sharedLabQueueCall.Hn = dr["hn"].ToString();
                    sharedLabQueueCall.CategoryName = dr["category_name"].ToString();
                    sharedLabQueueCall.Qnumber = dr["qnumber"].ToString();
                    sharedLabQueueCall.ServiceName = dr["service_name"].ToString();
                    sharedLabQueueCall.Time = dr["_time"].ToString();
                    sharedLabQueueCall.Pname = dr["pname"].ToString();
                    sharedLabQueueCall.Fname = dr["fname"].ToString();
                    sharedLabQueueCall.Lname = dr["lname"].ToString();
                    sharedLabQueueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedLabQueueCall.QueueType = dr["category_name"].ToString() + dr["queue_type"].ToString();


                }
            }
            catch (Exception exc)
            {
                conn.WriteLog(exc.ToString());
            }
            return sharedLabQueueCall;
        }


    }

}
