/*
 * Reads and writes the pharmacy call queue that feeds waiting-room display boards and sound
 * announcements. Each instance is both a row object and the service that fills lists of such rows.
 * Most read methods join today's pharmacy_queue_call rows to pharmacy_queue, or to the _genq pair,
 * by vn. Several of them cap how many rows a board shows and move rows past the cap to status '4'
 * through SharedPharmacyQueue, and the ...Over... methods then list those status '4' rows. A
 * caller's last seen queue_call_id acts as a cursor that bounds which calls are listed or
 * announced. UpdateCallQueue and UpdateCallQueueGen write the call rows those readers consume.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedPharmacyQueueCall
    {
        /// <summary>
        /// Holds the dataSql table that each reader overwrites just before its foreach walks it,
        /// and HospitalCode, which picks site-specific SQL below. Field initializers run for every
        /// new SharedPharmacyQueueCall, including each object added to a result list. A list of N
        /// rows therefore also constructs N SharedConnectData, SharedPatientData and
        /// SharedSystemSetting objects.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        SharedPatientData sharedPatientData = new SharedPatientData();
        /// <summary>
        /// Several list methods replace this field with the result of GetPharmacyBoard, so
        /// BoardName and PharmacySystem persist on this instance between calls. The ...Over...
        /// methods instead read PharmacySystem from a SharedSystemSetting constructed locally, so
        /// they do not see what GetPharmacyBoard loaded here.
        /// </summary>
        SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();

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
        private int countQueue;
        private string roomCode;
        private string time;
        private string statusName;
        private string statusId;
        private string statusPharmacy;
        private string colorCode;
        private string rx_Queue;

        /// <summary>
        /// Holds queue_call_id as text. Callers pass it back as the _queueCallId or queueCallId2nd
        /// cursor, and the SQL compares it to the column with &gt;, &gt;= or &lt;= inside quoted
        /// literals.
        /// </summary>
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
        /// Every reader builds this from pname and fname joined with no space, then a space and
        /// lname. For example, prefix 'P', first name 'F' and last name 'L' give 'PF L'.
        /// GetPeldevioQueueCallsByTemplateServiceId leaves the prefix out and gives 'F L'.
        /// </summary>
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
        /// The ...Over... methods set this to the total number of today's status '4' calls for the
        /// room or counter, repeated on every returned row no matter how many rows the LIMIT lets
        /// through. GetQueueCallChannelByRoomCode instead stores the per-counter call count from
        /// its GROUP BY.
        /// </summary>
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

        /// <summary>
        /// Only the single-call methods fill this, using TIME_FORMAT(c.time,'%H:%i:%s'), so it
        /// reads like '09:05:30'. The list methods leave it null, except GetInsertCallAll.
        /// </summary>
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
        /// Holds either category_name and qnumber concatenated, where 'A' and '12' give 'A12', or
        /// the text that SharedPatientData.GetQueueTypeFiRxByVn returns for the vn. Which one
        /// depends on the method and branch. The hospital 10823 branch of
        /// GetWebCallQueuesRxByRoomCodeAndCounter reads a queue_type column instead, and its later
        /// rows leave this null.
        /// </summary>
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

        public string StatusName
        {
            get
            {
                return statusName;
            }

            set
            {
                statusName = value;
            }
        }

        public string StatusId
        {
            get
            {
                return statusId;
            }

            set
            {
                statusId = value;
            }
        }

        /// <summary>
        /// Only GetPeldevioQueueCallsByTemplateServiceId fills this together with StatusName and
        /// StatusId. Each value is taken straight from the pharmacy_queue and status_pharmacy
        /// columns.
        /// </summary>
        public string StatusPharmacy
        {
            get
            {
                return statusPharmacy;
            }

            set
            {
                statusPharmacy = value;
            }
        }

        /// <summary>
        /// Comes from the LEFT JOIN that runs from the queue's category_name through priority_rx to
        /// priority_color. A category with no priority row yields DBNull, which ToString turns into
        /// an empty string.
        /// </summary>
        public string ColorCode
        {
            get
            {
                return colorCode;
            }

            set
            {
                colorCode = value;
            }
        }

        /// <summary>
        /// Holds ovst.rx_queue from the His database wrapped in parentheses, so '7' becomes '(7)'.
        /// A missing or empty value stays ''.
        /// </summary>
        public string Rx_Queue
        {
            get
            {
                return rx_Queue;
            }

            set
            {
                rx_Queue = value;
            }
        }

        /// <summary>
        /// Returns the calls a room's board shows now. These are today's calls for roomCode whose
        /// queue row is open (status_open_vn '1') and in status '2', grouped to one row per vn and
        /// ordered newest call time first. A per-board limit caps the list. Rows past the cap are
        /// set to status '4' as a side effect, so each refresh pushes older calls off this list and
        /// into the ...Over... lists.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetQueueCallByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();
            // Loads the board configuration into the shared field. BoardName picks the limit
            // below, and PharmacySystem picks how rows are built in the loop.
            sharedSystemSetting = sharedSystemSetting.GetPharmacyBoard();

            // Defaults to 4 rows unless the configured board matches one of the three names below.
            // For example, BoardName 'bq_pharm_call.aspx' gives 6, so with 9 matching rows the
            // first 6 are returned and the other 3 are moved to status '4'. A board name not
            // listed keeps 4.
            int _limit = 4;
            switch (sharedSystemSetting.BoardName)
            {
                case "bq_pharmacy_phichit.aspx":
                    _limit = 15;
                    break;
                case "bq_pharm_call.aspx":
                    _limit = 6;
                    break;
                case "bq_finance_call.aspx":
                    _limit = 6;
                    break;
            }

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                // While this stays empty, every one of today's qualifying calls for the room is
                // considered.
                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // With a cursor, finds the most recent call by time whose id is greater than
                    // the cursor among open status '2' rows. The main query then keeps ids up to
                    // that one. For example, cursor '120' with newer calls 121 at 10:01 and 125 at
                    // 10:03 gives '125', so rows with id <= '125' pass. If nothing is newer, no
                    // filter is added and the full list comes back.
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + SqlText(roomCode) + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + SqlText(_queueCallId) + @"' 
                        ORDER BY c.time DESC LIMIT 1;", "queue_call_id");
                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + _queueCallId2nd + @"' ";
                    }
                }

                int iCountRows = 0;
                // Three hospital codes get a variant that wraps each selected column in ANY_VALUE.
                // This lets a GROUP BY q.vn query run under MySQL's ONLY_FULL_GROUP_BY mode. Both
                // variants give one row per vn and expose every column name the loop reads, so the
                // row-building code is shared.
                if (conn.HospitalCode=="11326" || conn.HospitalCode == "11086" || conn.HospitalCode == "41347")
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT 
                            ANY_VALUE(c.queue_call_id) AS queue_call_id,
                            ANY_VALUE(c.hn) AS hn,
                            ANY_VALUE(c.vn) AS vn,
                            ANY_VALUE(c.room_code) AS room_code,
                            ANY_VALUE(c.service_name) AS service_name,
                            ANY_VALUE(c.category_name) AS category_name,
                            ANY_VALUE(c.qnumber) AS qnumber,
                            ANY_VALUE(c.date) AS date,
                            ANY_VALUE(c.time) AS time,
                            ANY_VALUE(q.hn) AS hn,
                            ANY_VALUE(q.room_code) AS room_code,
                            ANY_VALUE(q.category_name) AS category_name,
                            ANY_VALUE(q.qnumber) AS qnumber,
                            ANY_VALUE(q.cid) AS cid,
                            ANY_VALUE(q.pname) AS pname,
                            ANY_VALUE(q.fname) AS fname,
                            ANY_VALUE(q.lname) AS lname,
                            ANY_VALUE(q.sex) AS sex,
                            ANY_VALUE(q.date) AS date,
                            ANY_VALUE(q.time) AS time,
                            ANY_VALUE(q.visit_time) AS visit_time,
                            ANY_VALUE(q.status_id) AS status_id,
                            ANY_VALUE(q.status_open_vn) AS status_open_vn,
                            ANY_VALUE(q.run_queue) AS run_queue,
                            ANY_VALUE(q.status_pharmacy) AS status_pharmacy,
                            ANY_VALUE(s.sound) AS sound,
                            ANY_VALUE(pr.priority_rx_id) AS priority_rx_id,
                            ANY_VALUE(pc.color_code) AS color_code
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                        LEFT JOIN sound_service s ON s.room_code=c.room_code 
                        LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                        LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                        WHERE c.date=CURDATE() AND c.room_code='" + SqlText(roomCode) + @"' " + queueCallIdFilter + @" 
                        GROUP BY q.vn
                        ORDER BY time DESC; ");
                }
                else 
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound,pr.priority_rx_id,pc.color_code 
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                    LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                    WHERE c.date=CURDATE() AND c.room_code='" + SqlText(roomCode) + @"' " + queueCallIdFilter + @" 
                    GROUP BY q.vn
                    ORDER BY c.time DESC; ");
                }              

                // iCountRows counts only rows actually added to the list, so the limit caps shown
                // rows, not scanned rows.
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    if (iCountRows < _limit)
                    {
                        // Under PharmacySystem '5', a row is shown only if
                        // SharedOvst.GetCurDepByVn reports the visit's current department as
                        // exactly roomCode. A row that fails this check is not added, not counted
                        // and not moved to status '4'. It stays in status '2' and can appear on a
                        // later refresh once the department matches.
                        if (sharedSystemSetting.PharmacySystem == "5")
                        {
                            string _roomNO = _sharedOvst.GetCurDepByVn(r["vn"].ToString());
                            if (roomCode == _roomNO)
                            {
                                // This path labels the queue as category_name plus qnumber and
                                // fills ColorCode, but leaves Rx_Queue unset.
                                rows.Add(new SharedPharmacyQueueCall
                                {
                                    QueueCallId = r["queue_call_id"].ToString(),
                                    Vn = r["vn"].ToString(),
                                    Hn = r["hn"].ToString(),
                                    Pname = r["pname"].ToString(),
                                    Fname = r["fname"].ToString(),
                                    Lname = r["lname"].ToString(),
                                    Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                                    CategoryName = r["category_name"].ToString(),
                                    Qnumber = r["qnumber"].ToString(),
                                    QueueType = r["category_name"].ToString() + r["qnumber"].ToString(),
                                    ServiceName = r["service_name"].ToString(),
                                    SoundService = r["sound"].ToString(),
                                    ColorCode = r["color_code"].ToString()
                                });

                                iCountRows++;
                            }
                        }
                        else
                        {
                            // Other systems take the label from SharedPatientData and look up
                            // ovst.rx_queue in the His database, so each shown row costs two extra
                            // lookups. Overflow rows skip both.
                            string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                            string _rx_Queue = conn.HisSelectField("SELECT o.rx_queue FROM ovst o where o.vn = '" + r["vn"].ToString() + @"';", "rx_queue");
                            _rx_Queue = !string.IsNullOrEmpty(_rx_Queue)? "(" + _rx_Queue + ")": "";
                            rows.Add(new SharedPharmacyQueueCall
                            {
                                QueueCallId = r["queue_call_id"].ToString(),
                                Vn = r["vn"].ToString(),
                                Hn = r["hn"].ToString(),
                                Pname = r["pname"].ToString(),
                                Fname = r["fname"].ToString(),
                                Lname = r["lname"].ToString(),
                                Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                                CategoryName = r["category_name"].ToString(),
                                Qnumber = r["qnumber"].ToString(),
                                QueueType = _queueType,
                                ServiceName = r["service_name"].ToString(),
                                SoundService = r["sound"].ToString(),
                                ColorCode = r["color_code"].ToString(),
                                Rx_Queue = _rx_Queue
                            });

                            iCountRows++;
                        }
                    }
                    else
                    {
                        // Past the limit, the visit is set to status '4'. The status '2' join then
                        // drops it on the next call, and it becomes visible to the ...Over...
                        // methods.
                        _sharedPharmacyQueue.UpdateStatusId(r["vn"].ToString(), "4");
                    }

                }

            }
            catch (Exception ex)
            {
                // Any failure is logged and the rows built up to that point are returned, so a
                // caller can receive a partial list rather than an exception.
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Follows the same flow as GetQueueCallByRoomCode on the _genq tables. The limit is fixed
        /// at 4, there is no priority colour and no department check, and overflow rows move to
        /// status '4' through UpdateStatusIdGenq. Every shown row is labelled by SharedPatientData.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetQueueCallByRoomCodeGenq(string roomCode, string _queueCallId)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();
            sharedSystemSetting = sharedSystemSetting.GetPharmacyBoard();

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // Applies the same cursor rule as GetQueueCallByRoomCode. The newest call
                    // after the cursor, by time, becomes the upper bound on queue_call_id, and if
                    // nothing is newer the filter stays empty.
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call_genq c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.time DESC LIMIT 1;", "queue_call_id");
                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + _queueCallId2nd + @"' ";
                    }
                }

                int iCountRows = 0;
                // This query has no GROUP BY, so rows are taken as they come, newest call time
                // first. Each call row in pharmacy_queue_call_genq is one candidate for the 4
                // slots.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound
                    FROM pharmacy_queue_call_genq c 
                    INNER JOIN pharmacy_queue_genq q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' " + queueCallIdFilter + @"
                    ORDER BY c.time DESC; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    if (iCountRows < 4)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            ServiceName = r["service_name"].ToString(),
                            SoundService = r["sound"].ToString()
                        });

                        iCountRows++;
                    }
                    else
                    {
                        _sharedPharmacyQueue.UpdateStatusIdGenq(r["vn"].ToString(), "4");
                    }

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Picks the single call to announce for a room. With a cursor, it takes the call with the
        /// smallest id above it. Without one, or when nothing is newer, it falls back to the
        /// highest id for the room today. For example, cursor '120' with later ids 121 and 125
        /// returns 121, and cursor '125' with nothing later returns 125 again. Queue status is not
        /// checked. An object with null properties comes back when the room has no call today.
        /// </summary>
        public SharedPharmacyQueueCall GetSoundQueue(string roomCode, string _queueCallId)
        {
            SharedPharmacyQueueCall row = new SharedPharmacyQueueCall();

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedSoundService _sharedSoundService = new SharedSoundService();
                // The sound is fetched once per room through SharedSoundService rather than
                // joined, so a room without a sound_service row still yields a call. It carries
                // whatever that lookup returns.
                string _sound = _sharedSoundService.GetSoundByRoomCode(roomCode);

                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // Orders by queue_call_id ascending, unlike the list readers, which order by
                    // time. This makes the announcement step through calls one id at a time.
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"'  
                        AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        // Uses equality rather than <=, so when a newer call exists, exactly that
                        // call is selected.
                        queueCallIdFilter = " AND c.queue_call_id='" + _queueCallId2nd + @"' ";
                    }
                }

                // With LIMIT 1 and id descending, the loop below runs at most once. '_time' is the
                // formatted call time that Time takes.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn 
                    WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' " + queueCallIdFilter + @"
                    ORDER BY c.queue_call_id DESC LIMIT 1; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    row.QueueCallId = r["queue_call_id"].ToString();
                    row.Vn = r["vn"].ToString();
                    row.Hn = r["hn"].ToString();
                    row.CategoryName = r["category_name"].ToString();
                    row.Qnumber = r["qnumber"].ToString();
                    row.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());

                    // Looks up the long form of the name prefix in the His provis_pname table,
                    // matching on its short form from the queue row.
                    string _pname = conn.HisSelectField(@"SELECT provis_pname_long_name FROM provis_pname " +
                        string.Format("where provis_pname_short_name='{0}';", r["pname"]), "provis_pname_long_name");
                    row.Pname = r["pname"].ToString();
                    row.Fname = r["fname"].ToString();
                    row.Lname = r["lname"].ToString();
                    row.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    row.SoundService = _sound;
                    row.ServiceName = r["service_name"].ToString();
                    row.Time = r["_time"].ToString();

                    // Pname ends as the long prefix when one is found and as the raw prefix
                    // otherwise. Fullname was already built from the raw prefix, so the two can
                    // differ. For example, short 'P' with long form 'Prefix' gives Pname 'Prefix'
                    // but Fullname 'PF L'.
                    row.Pname = string.IsNullOrEmpty(_pname) ? r["pname"].ToString() : _pname;
                    row.Fname = r["fname"].ToString();
                    row.Lname = r["lname"].ToString();
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return row;
        }

        /// <summary>
        /// Works like GetSoundQueue on pharmacy_queue_call_genq and pharmacy_queue_genq, with the
        /// same cursor rule and fallback to the highest id. Pname stays the raw prefix because no
        /// long-name lookup is made.
        /// </summary>
        public SharedPharmacyQueueCall GetSoundQueueGenq(string roomCode, string _queueCallId)
        {
            SharedPharmacyQueueCall row = new SharedPharmacyQueueCall();

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedSoundService _sharedSoundService = new SharedSoundService();
                string _sound = _sharedSoundService.GetSoundByRoomCode(roomCode);

                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call_genq c 
                        INNER JOIN pharmacy_queue_genq q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"'  
                        AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id='" + _queueCallId2nd + @"' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                    FROM pharmacy_queue_call_genq c 
                    INNER JOIN pharmacy_queue_genq q ON q.vn=c.vn 
                    WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' " + queueCallIdFilter + @"
                    ORDER BY c.queue_call_id DESC LIMIT 1; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    row.QueueCallId = r["queue_call_id"].ToString();
                    row.Vn = r["vn"].ToString();
                    row.Hn = r["hn"].ToString();
                    row.CategoryName = r["category_name"].ToString();
                    row.Qnumber = r["qnumber"].ToString();
                    row.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    row.Pname = r["pname"].ToString();
                    row.Fname = r["fname"].ToString();
                    row.Lname = r["lname"].ToString();
                    row.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    row.SoundService = _sound;
                    row.ServiceName = r["service_name"].ToString();
                    row.Time = r["_time"].ToString();

                    row.Pname = r["pname"].ToString();
                    row.Fname = r["fname"].ToString();
                    row.Lname = r["lname"].ToString();
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return row;
        }

        /// <summary>
        /// Lists pharmacy_queue rows that have a status_pharmacy and whose status_id is neither '3'
        /// nor '4'. Each row is left-joined to its call row, its status name and its room's sound.
        /// The listing query has no date filter and no row cap. It orders by status_id and
        /// status_pharmacy descending, then by time, qnumber and visit time. Because of the LEFT
        /// JOIN, a queue row with no call row is still listed.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetPeldevioQueueCallsByTemplateServiceId(string _queueCallId)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedFinanceQueue _sharedFinanceQueue = new SharedFinanceQueue();

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"
                        SELECT c.queue_call_id 
                        FROM pharmacy_queue c 
                        INNER JOIN finance_queue f ON f.qnumber=c.qnumber AND f.category_name=c.category_name
                        WHERE c.date=CURDATE()  
                        AND f.status_id='2' AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.queue_call_id LIMIT 1; 
                    ", "queue_call_id");

                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        string _queueCallId3rd = " AND c.queue_call_id <= '" + _queueCallId2nd + @"' ";
                    }
                }

                int iCountRows = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT * FROM pharmacy_queue p
                    LEFT JOIN pharmacy_queue_call c on c.vn = p.vn
                    LEFT JOIN status_pharmacy sp on sp.status_id = p.status_pharmacy
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    WHERE p.status_pharmacy  is not null AND p.status_id NOT IN('3','4') 
                    ORDER BY p.status_id DESC,p.status_pharmacy DESC, p.time,p.qnumber,p.visit_time");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // The label here is plain category_name plus qnumber, so 'B' and '7' give
                    // 'B7', with no SharedPatientData lookup.
                    string _queueType = r["category_name"].ToString() + r["qnumber"].ToString();

                    rows.Add(new SharedPharmacyQueueCall
                    {
                        QueueCallId = r["queue_call_id"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        QueueType = _queueType,
                        Qnumber = r["qnumber"].ToString(),
                        ServiceName = r["service_name"].ToString(),
                        Fullname = r["fname"].ToString() + " " + r["lname"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusPharmacy = r["status_pharmacy"].ToString()
                    });

                    iCountRows++;
                    
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Lists the room's status '4' calls from today for open visits, oldest id first, starting
        /// at queueCallId2nd. How many rows come back depends on settings. PharmacySystem '5' gives
        /// up to 3 after a department check, '4' gives 4, and '13' gives 6. Otherwise hospital
        /// 11280 gets 7 and any other site gets 3. Settings are tested before the hospital code, so
        /// hospital 11280 on system '4' gets 4 rows.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetCallQueuesOverByRoomCode(string roomCode, string queueCallId2nd)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                // Counts all of today's status '4' calls for the room, ignoring the cursor and the
                // limit. An empty result becomes '0' below, so each int.Parse on CountQueue has a
                // number to read.
                string _countQueue = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4'; ", "cc");
                if (string.IsNullOrEmpty(_countQueue))
                {
                    _countQueue = "0";
                }
                // An empty cursor becomes '0', so the >= comparison still has a value and admits
                // the lowest ids.
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }
                // _sharedSystemSetting was just constructed and GetPharmacyBoard is not called on
                // it. These branches therefore depend on what its constructor leaves in
                // PharmacySystem.
                if (_sharedSystemSetting.PharmacySystem == "5")
                {
                    int iCountRows = 0;
                    // There is no LIMIT here because rows failing the department check must be
                    // skipped without using a slot. The loop counts only matching rows and stops
                    // after 3. For example, ids 30 (in another department), 31, 32, 33 and 34
                    // return 31, 32 and 33.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id; ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        // Once three rows are kept, break ends the scan, so later rows are never
                        // checked against SharedOvst.
                        if (iCountRows < 3)
                        {
                            string _roomNO = _sharedOvst.GetCurDepByVn(r["vn"].ToString());
                            if (roomCode == _roomNO)
                            {
                                // This path fills only the combined Fullname, not the separate
                                // name parts, and uses category_name plus qnumber as the label.
                                rows.Add(new SharedPharmacyQueueCall
                                {
                                    QueueCallId = r["queue_call_id"].ToString(),
                                    Vn = r["vn"].ToString(),
                                    Hn = r["hn"].ToString(),
                                    CategoryName = r["category_name"].ToString(),
                                    Qnumber = r["qnumber"].ToString(),
                                    QueueType = r["category_name"].ToString() + r["qnumber"].ToString(),
                                    Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                                    CountQueue = int.Parse(_countQueue),
                                    ServiceName = r["service_name"].ToString()
                                });

                                iCountRows++;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else if (_sharedSystemSetting.PharmacySystem == "4")
                {
                    // A fixed LIMIT 4 in SQL, with every row labelled by SharedPatientData and all
                    // name parts filled.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 4; ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CountQueue = int.Parse(_countQueue),
                            ServiceName = r["service_name"].ToString()
                        });
                    }
                }
                else if (_sharedSystemSetting.PharmacySystem == "13")
                {
                    // Same shape as the '4' branch but returns up to 6 rows.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 6; ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CountQueue = int.Parse(_countQueue),
                            ServiceName = r["service_name"].ToString()
                        });
                    }
                }
                else if (conn.HospitalCode == "11280")
                {
                    // Reached only when PharmacySystem is neither '5', '4' nor '13'. It returns up
                    // to 7 rows.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 7; ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CountQueue = int.Parse(_countQueue),
                            ServiceName = r["service_name"].ToString()
                        });
                    }
                }
                else
                {
                    // The fallback for all remaining settings and sites, returning up to 3 rows.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 3; ");

                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CountQueue = int.Parse(_countQueue),
                            ServiceName = r["service_name"].ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Like the fallback path of GetCallQueuesOverByRoomCode, but with no settings branch. It
        /// always returns up to 6 of today's status '4' open calls for the room from the cursor
        /// onward, oldest id first, each carrying the room's total status '4' count.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetPCallQueuesOverByRoomCode(string roomCode, string queueCallId2nd)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                // The total that fills CountQueue on every row. Empty becomes '0'.
                string _countQueue = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4'; ", "cc");
                if (string.IsNullOrEmpty(_countQueue))
                {
                    _countQueue = "0";
                }
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 6; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    rows.Add(new SharedPharmacyQueueCall
                    {
                        QueueCallId = r["queue_call_id"].ToString(),
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = _queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        CountQueue = int.Parse(_countQueue),
                        ServiceName = r["service_name"].ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// The _genq version of GetCallQueuesOverByRoomCode with two paths. PharmacySystem '5'
        /// scans all rows and keeps up to 3 whose current department matches the room, labelled
        /// with category_name plus qnumber. Any other setting takes LIMIT 3 with the
        /// SharedPatientData label and all name parts. Both paths fill CountQueue from the _genq
        /// count, and an empty cursor becomes '0'.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetXrayCallQueuesOverByRoomCode_Genq(string roomCode, string queueCallId2nd)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                string _countQueue = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM pharmacy_queue_call_genq c 
                    INNER JOIN pharmacy_queue_genq q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4'; ", "cc");
                if (string.IsNullOrEmpty(_countQueue))
                {
                    _countQueue = "0";
                }
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }
                if (_sharedSystemSetting.PharmacySystem == "5")
                {
                    int iCountRows = 0;
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call_genq c 
                        INNER JOIN pharmacy_queue_genq q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id; ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        if (iCountRows < 3)
                        {
                            string _roomNO = _sharedOvst.GetCurDepByVn(r["vn"].ToString());
                            if (roomCode == _roomNO)
                            {
                                rows.Add(new SharedPharmacyQueueCall
                                {
                                    QueueCallId = r["queue_call_id"].ToString(),
                                    Vn = r["vn"].ToString(),
                                    Hn = r["hn"].ToString(),
                                    CategoryName = r["category_name"].ToString(),
                                    Qnumber = r["qnumber"].ToString(),
                                    QueueType = r["category_name"].ToString() + r["qnumber"].ToString(),
                                    Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                                    CountQueue = int.Parse(_countQueue),
                                    ServiceName = r["service_name"].ToString()
                                });

                                iCountRows++;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call_genq c 
                        INNER JOIN pharmacy_queue_genq q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 3; ");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CountQueue = int.Parse(_countQueue),
                            ServiceName = r["service_name"].ToString()
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Returns today's pharmacy calls not yet present in queue_call_all, matched on vn
        /// concatenated with call time, oldest id first. For example, vn '123' called at 10:05:00
        /// is skipped if queue_call_all already has a row whose vn and time concatenate to the same
        /// text. There is no try/catch here, so a query failure reaches the caller instead of being
        /// logged.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetInsertCallAll()
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT c.* ,TIME_FORMAT(c.time,'%H:%i:%s') AS _time
                FROM pharmacy_queue_call c 
                WHERE c.date=CURDATE() AND CONCAT(c.vn,c.time) NOT IN(SELECT CONCAT(vn,time) FROM queue_call_all) 
                ORDER BY c.queue_call_id; 
            ");

            foreach (DataRow r in conn.dataSql.Rows)
            {
                rows.Add(new SharedPharmacyQueueCall
                {
                    Hn = r["hn"].ToString(),
                    Vn = r["vn"].ToString(),
                    RoomCode = r["room_code"].ToString(),
                    ServiceName = r["service_name"].ToString(),
                    CategoryName = r["category_name"].ToString(),
                    Qnumber = r["qnumber"].ToString(),
                    Time = r["_time"].ToString()
                });
            }

            return rows;
        }

        /// <summary>
        /// Lists calls for one room and counter (service_name) from today for open status '2'
        /// visits, newest first. Hospital 10823 joins pharmacy_queue and every other site joins
        /// pharmacy_queue_pridafen. Up to 21 rows are returned, and every later row is moved to
        /// status '4' in pharmacy_queue through SharedPharmacyQueue.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetWebCallQueuesRxByRoomCodeAndCounter(string roomCode, string counter)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                int i_rows = 0;

                if (conn.HospitalCode == "10823")
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound
                     FROM pharmacy_queue_call c  
                     INNER JOIN pharmacy_queue q ON q.vn=c.vn 
                     AND q.status_id='2' AND q.status_open_vn='1'
                     LEFT JOIN sound_service s ON s.room_code=c.room_code 
                     WHERE c.date=CURDATE()
                     AND c.room_code='" + SqlText(roomCode) + @"' AND c.service_name ='" + SqlText(counter) + @"'
                     ORDER BY c.time DESC;");
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound
                     FROM pharmacy_queue_call c  
                     INNER JOIN pharmacy_queue_pridafen q ON q.vn=c.vn 
                     AND q.status_id='2' AND q.status_open_vn='1'
                     LEFT JOIN sound_service s ON s.room_code=c.room_code 
                     WHERE c.date=CURDATE()
                     AND c.room_code='" + SqlText(roomCode) + @"' AND c.service_name ='" + SqlText(counter) + @"'
                     ORDER BY c.time DESC;");
                }
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    // Only at hospital 10823, the first 3 rows take QueueType from the row's
                    // queue_type column and then skip the general block through continue. Rows 4
                    // to 21 go through the general block, which sets no QueueType. Other sites
                    // never enter this block. For example, 25 rows at 10823 give 3 labelled rows,
                    // 18 unlabelled rows and 4 rows moved to status '4'.
                    if (i_rows < 3)
                    {
                        if (conn.HospitalCode == "10823")
                        {
                            rows.Add(new SharedPharmacyQueueCall
                            {
                                QueueCallId = r["queue_call_id"].ToString(),
                                Vn = r["vn"].ToString(),
                                Hn = r["hn"].ToString(),
                                Pname = r["pname"].ToString(),
                                Fname = r["fname"].ToString(),
                                Lname = r["lname"].ToString(),
                                Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                                CategoryName = r["category_name"].ToString(),
                                Qnumber = r["qnumber"].ToString(),
                                QueueType = r["queue_type"].ToString(),
                                ServiceName = r["service_name"].ToString(),
                                SoundService = r["sound"].ToString()
                            });
                            i_rows++;
                            continue;
                        }
                    }
                    // The 21-row cap counts rows added by both blocks, because both increment
                    // i_rows.
                    if (i_rows < 21)
                    {
                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            ServiceName = r["service_name"].ToString(),
                            SoundService = r["sound"].ToString()
                        });
                        i_rows++;
                    }
                    else
                    {
                        // A new SharedPharmacyQueue is created for each overflow row.
                        SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                        _sharedPharmacyQueue.UpdateStatusId(r["vn"].ToString(), "4");
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Returns up to 10 of today's status '4' open calls for the room, oldest id first. This
        /// reader takes no cursor and does not fill CountQueue, so every call returns the same
        /// first ten rows.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetCallOverQueuesOverByRoomCode(string roomCode)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        ORDER BY c.queue_call_id LIMIT 10; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    rows.Add(new SharedPharmacyQueueCall
                    {
                        QueueCallId = r["queue_call_id"].ToString(),
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = _queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        ServiceName = r["service_name"].ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Builds one row per counter (service_name) in the room from today's open status '2'
        /// calls, newest first. A counter with exactly one call is shown with CountQueue 1. For a
        /// counter with more calls, the vn its grouped row reports is set to status '4' and nothing
        /// is shown. For example, counter '1' with one call appears, while counter '2' with three
        /// calls is hidden and one of its three vns is moved.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetQueueCallChannelByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();
            sharedSystemSetting = sharedSystemSetting.GetPharmacyBoard();

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                // Never assigned in this method, so it stays empty and the grouping covers all of
                // today's calls for the room.
                string queueCallIdFilter = "";

                int iCountRows = 0;
                // Three hospital codes use ANY_VALUE for every column except the grouped
                // service_name and order groups by their latest call time with MAX(c.time). The
                // other variant selects c.*, q.* directly under the same GROUP BY.
                if (conn.HospitalCode == "11326" || conn.HospitalCode == "11086" || conn.HospitalCode == "41347")
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                                SELECT 
                                    COUNT(c.service_name) AS count_,
                                    ANY_VALUE(c.queue_call_id) AS queue_call_id,
                                    ANY_VALUE(c.hn) AS hn,
                                    ANY_VALUE(c.vn) AS vn,
                                    ANY_VALUE(c.room_code) AS room_code,
                                    c.service_name,
                                    ANY_VALUE(c.category_name) AS category_name,
                                    ANY_VALUE(c.qnumber) AS qnumber,
                                    ANY_VALUE(c.date) AS date,
                                    ANY_VALUE(c.time) AS time,
                                    ANY_VALUE(q.vn) AS vn,
                                    ANY_VALUE(q.hn) AS hn,
                                    ANY_VALUE(q.room_code) AS room_code,
                                    ANY_VALUE(q.category_name) AS category_name,
                                    ANY_VALUE(q.qnumber) AS qnumber,
                                    ANY_VALUE(q.cid) AS cid,
                                    ANY_VALUE(q.pname) AS pname,
                                    ANY_VALUE(q.fname) AS fname,
                                    ANY_VALUE(q.lname) AS lname,
                                    ANY_VALUE(q.sex) AS sex,
                                    ANY_VALUE(q.date) AS date,
                                    ANY_VALUE(q.time) AS time,
                                    ANY_VALUE(q.visit_time) AS visit_time,
                                    ANY_VALUE(q.status_id) AS status_id,
                                    ANY_VALUE(q.status_open_vn) AS status_open_vn,
                                    ANY_VALUE(q.run_queue) AS run_queue,
                                    ANY_VALUE(q.status_pharmacy) AS status_pharmacy,
                                    ANY_VALUE(s.sound) AS sound,
                                    ANY_VALUE(pr.priority_rx_id) AS priority_rx_id,
                                    ANY_VALUE(pc.color_code) AS color_code
                                FROM pharmacy_queue_call c
                                INNER JOIN pharmacy_queue q ON q.vn = c.vn AND q.status_id = '2' AND q.status_open_vn = '1'
                                LEFT JOIN sound_service s ON s.room_code = c.room_code
                                LEFT JOIN priority_rx pr ON pr.category_name = q.category_name
                                LEFT JOIN priority_color pc ON pc.priority_color_id = pr.priority_color_id
                                WHERE c.date = CURDATE() AND c.room_code = '" + roomCode + @"' " + queueCallIdFilter + @"
                                GROUP BY c.service_name
                                HAVING COUNT(c.service_name) > 0
                                ORDER BY MAX(c.time) DESC;
                                ");
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT count(c.service_name) AS count_,c.*,q.* ,s.sound,pr.priority_rx_id,pc.color_code 
                               FROM pharmacy_queue_call c 
                               INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                               LEFT JOIN sound_service s ON s.room_code=c.room_code 
                               LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                               LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                               WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' " + queueCallIdFilter + @" 
                               GROUP BY c.service_name
                               HAVING COUNT(c.service_name) > 0
                               ORDER BY c.time DESC; ");
                }

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // The count is compared as text, so only the exact string '1' takes this
                    // branch. The grouped row's ANY_VALUE or arbitrary column values supply the vn
                    // and names.
                    if (r["count_"].ToString() == "1")
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());

                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            ServiceName = r["service_name"].ToString(),
                            SoundService = r["sound"].ToString(),
                            ColorCode = r["color_code"].ToString(),
                            CountQueue = int.Parse(r["count_"].ToString())
                        });

                        iCountRows++;
                    }
                    else
                    {
                        _sharedPharmacyQueue.UpdateStatusId(r["vn"].ToString(), "4");
                    }

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Works like GetQueueCallByRoomCode but is keyed on service_name across all rooms. The
        /// limit is fixed at 4, there is no per-vn grouping and no department check. The cursor
        /// bounds ids the same way. Overflow rows, newest time first past the fourth, are moved to
        /// status '4'.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetQueueCallByServiceName(string serviceName, string _queueCallId)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();
            sharedSystemSetting = sharedSystemSetting.GetPharmacyBoard();

            int _limit = 4;

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                string queueCallIdFilter = "";
                // The cursor lookup is scoped to the counter, so ids from other counters' calls do
                // not set the upper bound.
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.time DESC LIMIT 1;", "queue_call_id");
                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + _queueCallId2nd + @"' ";
                    }
                }

                int iCountRows = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound,pr.priority_rx_id,pc.color_code 
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                    LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                    WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' " + queueCallIdFilter + @"
                    ORDER BY c.time DESC; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    if (iCountRows < _limit)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());

                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            ServiceName = r["service_name"].ToString(),
                            SoundService = r["sound"].ToString(),
                            ColorCode = r["color_code"].ToString()
                        });

                        iCountRows++;
                    }
                    else
                    {
                        _sharedPharmacyQueue.UpdateStatusId(r["vn"].ToString(), "4");
                    }

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }
        /// <summary>
        /// Returns only the newest matching call for the counter. Every other matching row is set
        /// to status '4' on each call. For example, three rows give one shown and two moved, and
        /// the next refresh then finds only the shown one in status '2'.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetQueueCallByServiceNameSubcall(string serviceName, string _queueCallId)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();
            sharedSystemSetting = sharedSystemSetting.GetPharmacyBoard();

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.time DESC LIMIT 1;", "queue_call_id");
                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + _queueCallId2nd + @"' ";
                    }
                }

                int iCountRows = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound,pr.priority_rx_id,pc.color_code 
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                    LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                    WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' " + queueCallIdFilter + @"
                    ORDER BY c.time DESC; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    if (iCountRows == 0)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());

                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            ServiceName = r["service_name"].ToString(),
                            SoundService = r["sound"].ToString(),
                            ColorCode = r["color_code"].ToString()
                        });

                        iCountRows++;
                    }
                    else
                    {
                        _sharedPharmacyQueue.UpdateStatusId(r["vn"].ToString(), "4");
                    }

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Returns the three newest matching calls for the counter, and each later row is moved to
        /// status '4'. For example, five rows give three shown and two moved.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetQueueCallByServiceNameSubcall3(string serviceName, string _queueCallId)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();
            sharedSystemSetting = sharedSystemSetting.GetPharmacyBoard();

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' AND q.status_id='2' 
                        AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.time DESC LIMIT 1;", "queue_call_id");
                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + _queueCallId2nd + @"' ";
                    }
                }

                int iCountRows = 0;
                int limitec = 3;
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,s.sound,pr.priority_rx_id,pc.color_code 
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_id='2' AND q.status_open_vn='1'
                    LEFT JOIN sound_service s ON s.room_code=c.room_code 
                    LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                    LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                    WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' " + queueCallIdFilter + @"
                    ORDER BY c.time DESC; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    if (iCountRows < limitec)
                    {
                        string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());

                        rows.Add(new SharedPharmacyQueueCall
                        {
                            QueueCallId = r["queue_call_id"].ToString(),
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = _queueType,
                            ServiceName = r["service_name"].ToString(),
                            SoundService = r["sound"].ToString(),
                            ColorCode = r["color_code"].ToString()
                        });

                        iCountRows++;
                    }
                    else
                    {
                        _sharedPharmacyQueue.UpdateStatusId(r["vn"].ToString(), "4");
                    }

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Applies GetSoundQueue's cursor rule to a counter instead of a room. The sound comes from
        /// an INNER JOIN on sound_service, so a call whose room has no sound row is never picked,
        /// and an empty object results if no call qualifies.
        /// </summary>
        public SharedPharmacyQueueCall GetSoundQueueByServiceName(string serviceName, string _queueCallId)
        {
            SharedPharmacyQueueCall row = new SharedPharmacyQueueCall();

            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                SharedSoundService _sharedSoundService = new SharedSoundService();

                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string _queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn 
                        WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"'  
                        AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(_queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id='" + _queueCallId2nd + @"' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* ,TIME_FORMAT(c.time,'%H:%i:%s') AS _time,s.sound 
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn 
                    INNER JOIN sound_service s ON s.room_code = c.room_code
                    WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' " + queueCallIdFilter + @"
                    ORDER BY c.queue_call_id DESC LIMIT 1; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    row.QueueCallId = r["queue_call_id"].ToString();
                    row.Vn = r["vn"].ToString();
                    row.Hn = r["hn"].ToString();
                    row.CategoryName = r["category_name"].ToString();
                    row.Qnumber = r["qnumber"].ToString();
                    row.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    row.Pname = r["pname"].ToString();
                    row.Fname = r["fname"].ToString();
                    row.Lname = r["lname"].ToString();
                    row.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    row.SoundService = r["sound"].ToString();
                    row.ServiceName = r["service_name"].ToString();
                    row.Time = r["_time"].ToString();

                    row.Pname = r["pname"].ToString();
                    row.Fname = r["fname"].ToString();
                    row.Lname = r["lname"].ToString();
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return row;
        }

        /// <summary>
        /// Fetches one call by id, with no date or status filter. An empty id, or no match, returns
        /// an object whose properties are all null. The INNER JOIN on sound_service makes a call in
        /// a room without a sound row count as no match.
        /// </summary>
        public SharedPharmacyQueueCall GetSoundQueueByQueueCallId(string queueCallId)
        {
            SharedPharmacyQueueCall row = new SharedPharmacyQueueCall();

            // Returns before any query runs, so an empty id costs no database access.
            if (string.IsNullOrEmpty(queueCallId))
                return row;

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT 
                        c.*,
                        q.*,
                        TIME_FORMAT(c.time,'%H:%i:%s') AS _time,
                        s.sound
                    FROM pharmacy_queue_call c
                    INNER JOIN pharmacy_queue q ON q.vn = c.vn
                    INNER JOIN sound_service s ON s.room_code = c.room_code
                    WHERE c.queue_call_id = '" + SqlText(queueCallId) + @"'
                    LIMIT 1;
                ");

                if (conn.dataSql.Rows.Count == 0)
                    return row;

                DataRow r = conn.dataSql.Rows[0];

                row.QueueCallId = r["queue_call_id"].ToString();
                row.Vn = r["vn"].ToString();
                row.Hn = r["hn"].ToString();
                row.CategoryName = r["category_name"].ToString();
                row.Qnumber = r["qnumber"].ToString();

                row.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(
                    r["vn"].ToString(),
                    r["category_name"].ToString(),
                    r["qnumber"].ToString()
                );

                row.Pname = r["pname"].ToString();
                row.Fname = r["fname"].ToString();
                row.Lname = r["lname"].ToString();
                row.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();

                row.SoundService = r["sound"].ToString();
                row.ServiceName = r["service_name"].ToString();
                row.Time = r["_time"].ToString();
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return row;
        }

        /// <summary>
        /// Returns all of today's open status '4' calls for a counter, oldest id first, with only
        /// QueueCallId, QueueType and CountQueue filled. The count column is read under its
        /// expression name 'COUNT(*)'. If rows exist but the count text is empty, int.Parse throws
        /// on the first row, the catch logs it and an empty list is returned.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetCallQueuesOverByServiceName(string serviceName)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {

                string _countQueue = conn.PeldevioSelectField(@"
                    SELECT COUNT(*)
                    FROM pharmacy_queue_call c
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE()
                    AND c.service_name='" + serviceName + @"'
                    AND q.status_id='4'
                ", "COUNT(*)");

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*, q.*
                    FROM pharmacy_queue_call c
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE()
                    AND c.service_name='" + serviceName + @"'
                    AND q.status_id='4'
                    ORDER BY c.queue_call_id
                ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    rows.Add(new SharedPharmacyQueueCall
                    {
                        QueueCallId = r["queue_call_id"].ToString(),
                        QueueType = sharedPatientData.GetQueueTypeFiRxByVn(
                            r["vn"].ToString(),
                            r["category_name"].ToString(),
                            r["qnumber"].ToString()
                        ),
                        CountQueue = int.Parse(_countQueue)
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Returns up to 5 of the counter's status '4' open calls from the cursor onward, oldest id
        /// first. An empty cursor becomes '0' and an empty count becomes '0'. Each row carries the
        /// counter's total status '4' count.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetCallQueuesOverByServiceNameSubcall(string serviceName, string queueCallId2nd)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                string _countQueue = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' AND q.status_id='4'; ", "cc");
                if (string.IsNullOrEmpty(_countQueue))
                {
                    _countQueue = "0";
                }
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 5; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    rows.Add(new SharedPharmacyQueueCall
                    {
                        QueueCallId = r["queue_call_id"].ToString(),
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = _queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        CountQueue = int.Parse(_countQueue),
                        ServiceName = r["service_name"].ToString()
                    });
                }


            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Like GetCallQueuesOverByServiceNameSubcall but returns up to 6 rows.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetCallQueuesOverByServiceNameSubcallDet(string serviceName, string queueCallId2nd)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();
                string _countQueue = conn.PeldevioSelectField(@"SELECT COUNT(c.queue_call_id) AS cc
                    FROM pharmacy_queue_call c 
                    INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                    WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' AND q.status_id='4'; ", "cc");
                if (string.IsNullOrEmpty(_countQueue))
                {
                    _countQueue = "0";
                }
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.service_name='" + serviceName + @"' AND q.status_id='4' 
                        AND c.queue_call_id >='" + queueCallId2nd + @"'
                        ORDER BY c.queue_call_id LIMIT 6; ");

                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    rows.Add(new SharedPharmacyQueueCall
                    {
                        QueueCallId = r["queue_call_id"].ToString(),
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = _queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        CountQueue = int.Parse(_countQueue),
                        ServiceName = r["service_name"].ToString()
                    });
                }


            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Returns up to 30 of today's status '4' open calls for the room, ordered by category_name
        /// rather than id. Each row gets the SharedPatientData label and the parenthesised
        /// ovst.rx_queue from the His database. The His lookup runs once per row.
        /// </summary>
        public List<SharedPharmacyQueueCall> GetCallOverQueuesOver30ByRoomCode(string roomCode)
        {
            List<SharedPharmacyQueueCall> rows = new List<SharedPharmacyQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                SharedClass.His.SharedOvst _sharedOvst = new SharedClass.His.SharedOvst();

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.*
                        FROM pharmacy_queue_call c 
                        INNER JOIN pharmacy_queue q ON q.vn=c.vn AND q.status_open_vn='1'
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND q.status_id='4' 
                        ORDER BY c.category_name LIMIT 30; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    string _queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string _rx_Queue = conn.HisSelectField("SELECT o.rx_queue FROM ovst o where o.vn = '" + r["vn"].ToString() + @"';", "rx_queue");
                    _rx_Queue = !string.IsNullOrEmpty(_rx_Queue) ? "(" + _rx_Queue + ")" : "";
                    rows.Add(new SharedPharmacyQueueCall
                    {
                        QueueCallId = r["queue_call_id"].ToString(),
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = _queueType,
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        ServiceName = r["service_name"].ToString(),
                        Rx_Queue = _rx_Queue
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return rows;
        }

        /// <summary>
        /// Records a new call of a visit at a room and counter. It loads the pharmacy queue row by
        /// vn, and if found it replaces the visit's call rows with one new row stamped with the
        /// current date and time. It then sets the queue to status '2' and passes the record to
        /// SharedTemplateSoundCall. An unknown vn does nothing. Errors are logged, not thrown.
        /// </summary>
        public void UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                _sharedPharmacyQueue = _sharedPharmacyQueue.GetSharedPharmacyQueueByVn(vn);

                if (!string.IsNullOrEmpty(_sharedPharmacyQueue.Vn))
                {
                    // Deleting first leaves the visit with one current call row apart from any row
                    // with id '0'. The new row gets a fresh id and time, so the cursor-based
                    // readers treat a recall as a new call. qnumber is inserted without quotes, as
                    // a number.
                    conn.PeldevioSqlCommand(@"DELETE FROM pharmacy_queue_call WHERE vn='" + SqlText(vn) + @"' AND queue_call_id<>'0';
                         INSERT INTO pharmacy_queue_call(hn, vn, room_code, service_name, category_name, qnumber, date, time)
                        VALUES('" + _sharedPharmacyQueue.Hn + @"','" + _sharedPharmacyQueue.Vn + @"','" + SqlText(roomCode) + @"','"
                                 + SqlText(serviceName) + @"','" + _sharedPharmacyQueue.CategoryName + @"'," + _sharedPharmacyQueue.Qnumber + @",CURDATE(),CURTIME());");

                    // Status '2' is the status the board readers require, so a visit that had
                    // overflowed to '4' returns to the board.
                    _sharedPharmacyQueue.UpdateStatusId(_sharedPharmacyQueue.Vn, "2");

                    SharedTemplateSoundCall _sharedTemplateSoundCall = new SharedTemplateSoundCall();
                    // Runs only after the call row exists, and receives the same queue record,
                    // room and counter.
                    _sharedTemplateSoundCall.UpdateCallQueuePharm(_sharedPharmacyQueue, roomCode, serviceName);
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// The _genq twin of UpdateCallQueue. It loads the record through
        /// GetSharedPharmacyQueueByVnGenq, replaces rows in pharmacy_queue_call_genq, sets status
        /// '2' through UpdateStatusIdGenq, and calls the same
        /// SharedTemplateSoundCall.UpdateCallQueuePharm.
        /// </summary>
        public void UpdateCallQueueGen(string vn, string roomCode, string serviceName)
        {
            try
            {
                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                _sharedPharmacyQueue = _sharedPharmacyQueue.GetSharedPharmacyQueueByVnGenq(vn);

                if (!string.IsNullOrEmpty(_sharedPharmacyQueue.Vn))
                {
                    conn.PeldevioSqlCommand(@"DELETE FROM pharmacy_queue_call_genq WHERE vn='" + SqlText(vn) + @"' AND queue_call_id<>'0';
                         INSERT INTO pharmacy_queue_call_genq(hn, vn, room_code, service_name, category_name, qnumber, date, time)
                        VALUES('" + _sharedPharmacyQueue.Hn + @"','" + _sharedPharmacyQueue.Vn + @"','" + SqlText(roomCode) + @"','"
                                 + SqlText(serviceName) + @"','" + _sharedPharmacyQueue.CategoryName + @"'," + _sharedPharmacyQueue.Qnumber + @",CURDATE(),CURTIME());");

                    _sharedPharmacyQueue.UpdateStatusIdGenq(_sharedPharmacyQueue.Vn, "2");

                    SharedTemplateSoundCall _sharedTemplateSoundCall = new SharedTemplateSoundCall();
                    _sharedTemplateSoundCall.UpdateCallQueuePharm(_sharedPharmacyQueue, roomCode, serviceName);
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a single-quoted MySQL
        /// literal. For example, a'b\c becomes a''b\\c. A null input returns null, which string
        /// concatenation renders as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Removes every call row for the visit at the room, on any date. It has no try/catch, so a
        /// failure reaches the caller.
        /// </summary>
        public void Delete(string vn, string roomCode)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM pharmacy_queue_call WHERE vn='" + SqlText(vn) + @"' AND room_code='" + SqlText(roomCode) + @"'; ");
        }

        /// <summary>
        /// Moves a visit toward the finance queue. If the pharmacy queue row exists and
        /// finance_queue has no row for the vn, it inserts one, using RoomGenQFi as the room,
        /// unless statusPharmacy is '3'. status_pharmacy is then updated in every case where the
        /// visit is found. For example, status '2' with no finance row inserts and updates, while
        /// status '3' only updates.
        /// </summary>
        public void UpdateCallFinanceQueue(string vn, string roomCode, string statusPharmacy)
        {
            try
            {
                SharedFinanceQueue _sharedFinanceQueue = new SharedFinanceQueue();

                SharedPharmacyQueue _sharedPharmacyQueue = new SharedPharmacyQueue();
                _sharedPharmacyQueue = _sharedPharmacyQueue.GetSharedPharmacyQueueByVn(vn);

                if (!string.IsNullOrEmpty(_sharedPharmacyQueue.Vn))
                {
                    // Checks for an existing finance_queue row first, so repeated calls for the
                    // same vn insert at most once.
                    string financeQueueVn = conn.PeldevioSelectField("SELECT q.vn FROM finance_queue q WHERE q.vn='" + _sharedPharmacyQueue.Vn + @"'; ", "vn");
                    if (string.IsNullOrEmpty(financeQueueVn) && statusPharmacy != "3")
                    {
                        _sharedFinanceQueue.Insert(_sharedPharmacyQueue.Vn, _sharedPharmacyQueue.Hn, _sharedPharmacyQueue.RoomGenQFi, _sharedPharmacyQueue.CategoryName, _sharedPharmacyQueue.Qnumber,
                            _sharedPharmacyQueue.Cid, _sharedPharmacyQueue.Pname, _sharedPharmacyQueue.Fname, _sharedPharmacyQueue.Lname, _sharedPharmacyQueue.Sex, _sharedPharmacyQueue.VisitTime);
                    }

                    _sharedPharmacyQueue.UpdateStatusPharmacy(_sharedPharmacyQueue.Vn, statusPharmacy);

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

        }

    }
}
