/*
 * Reads and writes today's call records for the finance queue, and joins them to finance_queue for
 * patient and status data. UpdateCallQueue replaces a visit's call row, sets its queue status to 2
 * and passes the queue record to SharedTemplateSoundCall. GetQueueCallByRoomCode shows up to five
 * status-2 calls for a room and moves older ones to status 4, which
 * GetXrayCallQueuesOverByRoomCode then lists. GetSoundQueue picks the single call to announce, and
 * GetInsertCallAll finds calls not yet copied into queue_call_all. Queries are built by string
 * concatenation, with caller-supplied text passed through EscapeSql.
 */
using System.Collections.Generic;
using System.Data;
using System;

namespace SharedClass.MivoLio
{
    public class SharedFinanceQueueCall
    {
        /// <summary>
        /// Connection helper for this instance. Each query overwrites its dataSql, so a method
        /// reads the rows it needs before it runs its next query.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Works out the QueueType text for each call from its vn, category and queue number.
        /// </summary>
        private SharedPatientData sharedPatientData = new SharedPatientData();
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();

        private string queueCallId;
        public string QueueCallId { get { return queueCallId; } set { queueCallId = value; } }

        private string vn;
        public string Vn { get { return vn; } set { vn = value; } }

        private string hn;
        public string Hn { get { return hn; } set { hn = value; } }

        private string pname;
        public string Pname { get { return pname; } set { pname = value; } }

        private string fname;
        public string Fname { get { return fname; } set { fname = value; } }

        private string lname;
        public string Lname { get { return lname; } set { lname = value; } }

        private string fullname;
        public string Fullname { get { return fullname; } set { fullname = value; } }

        private string categoryName;
        public string CategoryName { get { return categoryName; } set { categoryName = value; } }

        private string qnumber;
        public string Qnumber { get { return qnumber; } set { qnumber = value; } }

        private string queueType;
        public string QueueType { get { return queueType; } set { queueType = value; } }

        private string serviceName;
        public string ServiceName { get { return serviceName; } set { serviceName = value; } }

        private string soundService;
        public string SoundService { get { return soundService; } set { soundService = value; } }

        /// <summary>
        /// Filled only by GetXrayCallQueuesOverByRoomCode. Every item it returns carries the same
        /// total of today's status-4 calls for the room.
        /// </summary>
        private int countQueue;
        public int CountQueue { get { return countQueue; } set { countQueue = value; } }

        /// <summary>
        /// Set only by GetInsertCallAll, as an HH:mm:ss string formatted by the query.
        /// </summary>
        private string time;
        public string Time { get { return time; } set { time = value; } }

        /// <summary>
        /// Filled only by GetInsertCallAll. The display methods take the room as a parameter
        /// instead.
        /// </summary>
        private string roomCode;

        public string RoomCode { get { return roomCode; } set { roomCode = value; } }

        /// <summary>
        /// Returns the room's calls for today that have status 2 and an open visit, newest first by
        /// time and capped at five. As a side effect, every row after the fifth has its queue
        /// status set to 4. On an error the exception is logged and the method returns whatever it
        /// collected so far.
        /// </summary>
        public List<SharedFinanceQueueCall> GetQueueCallByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedFinanceQueueCall> list = new List<SharedFinanceQueueCall>();
            try
            {
                SharedFinanceQueue sharedFinanceQueue = new SharedFinanceQueue();

                string AND_SQL = "";

                // Finds the newest call by time whose id is above _queueCallId. The main query
                // then keeps only calls up to that id. Example: with 12 given, 13 called at 09:00
                // and 15 called at 09:05, it picks 15.
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queue_call_id = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM finance_queue_call c 
                        INNER JOIN finance_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + EscapeSql(_queueCallId) + @"' 
                        ORDER BY c.time DESC LIMIT 1;", "queue_call_id");


                    // If no later call exists, AND_SQL stays empty and all of today's status-2
                    // calls for the room are read.
                    if (!string.IsNullOrEmpty(_queue_call_id))
                    {
                        AND_SQL = " AND c.queue_call_id <= '" + _queue_call_id + "' ";
                    }
                }

                // Counts every row read, not only the rows added, so the cap below works on
                // position in the time order.
                int count = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound
                    FROM finance_queue_call c 
                    INNER JOIN finance_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' " + AND_SQL + @"
                    ORDER BY c.time DESC; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // The first five rows go into the list. From the sixth on, each visit is set
                    // to status 4, so it drops out of this query next time and shows up in
                    // GetXrayCallQueuesOverByRoomCode.
                    if (count < 5)
                    {
                        string queuetype = sharedPatientData.GetQueueTypeFiRxByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());


                        // Fullname puts the title and first name together with no space, then a
                        // space before the last name. Example: 'A', 'B', 'C' gives 'AB C'.
                        // SoundService comes from the LEFT JOIN and is empty when the room has no
                        // sound_service row.
                        list.Add(new SharedFinanceQueueCall
                        {
                            QueueCallId = row["queue_call_id"].ToString(),
                            Vn = row["vn"].ToString(),
                            Hn = row["hn"].ToString(),
                            Pname = row["pname"].ToString(),
                            Fname = row["fname"].ToString(),
                            Lname = row["lname"].ToString(),
                            Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                            CategoryName = row["category_name"].ToString(),
                            Qnumber = row["qnumber"].ToString(),
                            QueueType = queuetype,
                            ServiceName = row["service_name"].ToString(),
                            SoundService = row["sound"].ToString()
                        });
                    }
                    else
                    {
                        sharedFinanceQueue.UpdateStatusId(row["vn"].ToString(), "4");
                    }
                    count++;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());

            }
            return list;
        }

        /// <summary>
        /// Returns one call for the room to announce. With _queueCallId, it is the next call after
        /// that id. Otherwise, or when no later call exists, it is today's highest-id call. Unlike
        /// the list method, it does not filter on status or open visit. If nothing matches or an
        /// error occurs, every field is left unset.
        /// </summary>
        public SharedFinanceQueueCall GetSoundQueue(string roomCode, string _queueCallId)
        {
            SharedFinanceQueueCall sq = new SharedFinanceQueueCall();
            try
            {
                SharedFinanceQueue sharedFinanceQueue = new SharedFinanceQueue();

                SharedSoundService sound = new SharedSoundService();

                string AND_SQL = "";
                // The sound is looked up by room instead of joined in. It is copied to the result
                // only when a call row is found.
                string _soundservice = sound.GetSoundByRoomCode(roomCode);

                
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // Ascending order with LIMIT 1 takes the lowest id above the given one, which
                    // is the next call in order. Example: 12 given, with 13 and 15 present, gives
                    // 13.
                    string _queue_call_id = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM finance_queue_call c 
                        INNER JOIN finance_queue q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' 
                        AND c.queue_call_id > '" + EscapeSql(_queueCallId) + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");


                    if (!string.IsNullOrEmpty(_queue_call_id))
                    {
                        AND_SQL = " AND c.queue_call_id='" + _queue_call_id + "' ";
                    }
                }

                // When AND_SQL is set, this reads exactly that call. Without it, descending order
                // with LIMIT 1 gives the latest call by id.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM finance_queue_call c 
                    INNER JOIN finance_queue q ON q.vn=c.vn 
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' " + AND_SQL + @"
                    ORDER BY c.queue_call_id DESC LIMIT 1; ");
                // LIMIT 1 means the loop body runs at most once.
                foreach (DataRow row in conn.dataSql.Rows)
                {                    
                    sq.QueueCallId = row["queue_call_id"].ToString();
                    sq.Vn = row["vn"].ToString();
                    sq.Hn = row["hn"].ToString();
                    sq.CategoryName = row["category_name"].ToString();
                    sq.Qnumber = row["qnumber"].ToString();
                    sq.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                    sq.Pname = row["pname"].ToString();
                    sq.Fname = row["fname"].ToString();
                    sq.Lname = row["lname"].ToString();
                    sq.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();

                    sq.SoundService = _soundservice;
                    sq.ServiceName = row["service_name"].ToString();
                    sq.Pname = row["pname"].ToString();
                    sq.Fname = row["fname"].ToString();
                    sq.Lname = row["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());

            }
            return sq;
        }

        /// <summary>
        /// Returns up to three status-4 calls for the room today with an open visit, in id order,
        /// starting at queueCallId2nd. Each one carries CountQueue, the total number of such calls,
        /// which can exceed three.
        /// </summary>
        public List<SharedFinanceQueueCall> GetXrayCallQueuesOverByRoomCode(string roomCode, string queueCallId2nd)
        {
            List<SharedFinanceQueueCall> list = new List<SharedFinanceQueueCall>();
            try
            {

                string _counqueue = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM finance_queue_call c 
                    INNER JOIN finance_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='4'; ", "cc");


                // An empty count becomes "0" so that int.Parse below does not throw.
                if (string.IsNullOrEmpty(_counqueue))
                    _counqueue = "0";

                // An empty start id becomes "0", so the list starts from the lowest id.
                if (string.IsNullOrEmpty(queueCallId2nd))
                    queueCallId2nd = "0";

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                    FROM finance_queue_call c 
                    INNER JOIN finance_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + EscapeSql(roomCode) + @"' AND q.status_id='4' 
                    AND c.queue_call_id >= '" + EscapeSql(queueCallId2nd) + @"'
                    ORDER BY c.queue_call_id LIMIT 3; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queuetype = sharedPatientData.GetQueueTypeFiRxByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                    list.Add(new SharedFinanceQueueCall
                    {
                        QueueCallId = row["queue_call_id"].ToString(),
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queuetype,
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        CountQueue = int.Parse(_counqueue)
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
        /// Lists today's calls, in id order, whose vn plus time pair is not yet in queue_call_all.
        /// A call that UpdateCallQueue re-inserts gets a new time, so it shows up here again.
        /// </summary>
        public List<SharedFinanceQueueCall> GetInsertCallAll()
        {
            List<SharedFinanceQueueCall> SFQC = new List<SharedFinanceQueueCall>();

            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT c.* ,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                FROM finance_queue_call c 
                WHERE c.date=CURDATE() AND CONCAT(c.vn,c.time) NOT IN(SELECT CONCAT(vn,time) FROM queue_call_all) 
                ORDER BY c.queue_call_id; 
            ");
            foreach (DataRow row in conn.dataSql.Rows)
            {
                SFQC.Add(new SharedFinanceQueueCall
                {
                    Hn = row["hn"].ToString(),
                    Vn = row["vn"].ToString(),
                    RoomCode = row["room_code"].ToString(),
                    ServiceName = row["service_name"].ToString(),
                    CategoryName = row["category_name"].ToString(),
                    Qnumber = row["qnumber"].ToString(),
                    Time = row["_time"].ToString()
                });
            }
            return SFQC;
        }

        /// <summary>
        /// Records a call of a visit to a room. It does nothing if GetFinanceQueueByVn finds no
        /// queue record with a vn. Otherwise it replaces the visit's call row with one stamped with
        /// the current date and time, sets the queue status to 2 and passes the record to the sound
        /// template. Errors are logged, not thrown.
        /// </summary>
        public void UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            try
            {
                SharedFinanceQueue sq = new SharedFinanceQueue();
                sq = sq.GetFinanceQueueByVn(vn);
                if (!string.IsNullOrEmpty(sq.Vn))
                {
                    // The delete removes every earlier call row for this vn in any room, except
                    // rows with id 0. Hn, category and number come from the queue record, and the
                    // number is written unquoted.
                    conn.PeldevioSqlCommand(@"DELETE FROM finance_queue_call WHERE vn='" + EscapeSql(vn) + @"' AND queue_call_id<>'0';
                    INSERT INTO finance_queue_call(hn, vn, room_code, service_name, category_name, qnumber, date, time) VALUES('" + sq.Hn + @"',
                    '" + sq.Vn + @"',
                    '" + EscapeSql(roomCode) + @"',
                    '" + EscapeSql(serviceName) + @"',
                    '" + sq.CategoryName + @"',
                    " + sq.Qnumber + @",
                    CURDATE(),
                    CURTIME());");


                    // Runs after the insert. Status 2 is the status GetQueueCallByRoomCode filters
                    // on, so the new call appears on the room's list.
                    sq.UpdateStatusId(sq.Vn, "2");

                    SharedTemplateSoundCall sharedTemplate = new SharedTemplateSoundCall();
                    sharedTemplate.UpdateCallQueueFinace(sq, roomCode, serviceName);
                                       

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }


        /// <summary>
        /// Removes the visit's calls in one room only and keeps any row with queue_call_id 0.
        /// Errors are not caught here.
        /// </summary>
        public void DeleteByVnAndRoomCode(string vn, string roomCode)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM finance_queue_call WHERE vn='" + EscapeSql(vn) + "' AND room_code='" + EscapeSql(roomCode) + "' AND queue_call_id<>'0'; ");
        }

        /// <summary>
        /// Doubles backslashes and then single quotes so the value can sit inside a quoted SQL
        /// string. Example: a\b'c becomes a\\b''c. Null passes through, and concatenating it adds
        /// nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
