/*
 * Reads and maintains today's rows of the finance_queue table through the shared conn object,
 * turning each DataRow into a SharedFinanceQueue that also serves as the record type handed back
 * to callers. Rows enter through Insert, which is fed by LoadInsertSharedFinanceQueue,
 * LoadInsertPharmacySystemId5 or InsertQueueCyviNo from the OPD and pharmacy queue classes, and
 * each newly inserted vn also gets a finance queue log entry. Status moves forward through
 * UpdateStatusId, called directly or by LoadUpdateSuccess when a payment check passes, and the
 * change is mirrored into the log. Most list methods filter on today's date and
 * status_open_vn='1', and each assigns conn.dataSql and then loops over it at once, so a query and
 * its loop must stay together. DeleteQueueOld clears rows from other days.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Animation;

namespace SharedClass.MivoLio
{
    /// <summary>
    ///  class SharedFinanceQueue
    /// </summary>
    public class SharedFinanceQueue
    {
        /// <summary>
        /// Shared by every method: each query replaces conn.dataSql, so the rows a method is
        /// looping over belong to the most recent PeldevioGetDataSql call on this object.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Used per result row to work out QueueType from vn, category_name and qnumber, so every
        /// listed queue costs one extra lookup.
        /// </summary>
        private SharedPatientData sharedPatientData = new SharedPatientData();
        /// <summary>
        /// Read only by GetSharedFinanceQueuesAll to decide whether the room filter applies;
        /// UpdateStatusId builds its own SharedSystemSetting instead of using this field.
        /// </summary>
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();

        /// <summary>
        ///  hn
        /// </summary>
        private string hn;
        /// <summary>
        ///  vn
        /// </summary>
        private string vn;
        /// <summary>
        ///  categoryName
        /// </summary>
        private string categoryName;
        /// <summary>
        ///  qnumber
        /// </summary>
        private string qnumber;
        /// <summary>
        ///  queueType
        /// </summary>
        private string queueType;
        /// <summary>
        ///  fullname
        /// </summary>
        private string fullname;
        /// <summary>
        ///  statusId
        /// </summary>
        private string statusId;
        /// <summary>
        ///  statusName
        /// </summary>
        private string statusName;
        /// <summary>
        ///  cssColor
        /// </summary>
        private string cssColor;
        /// <summary>
        ///  countQueueWait
        /// </summary>
        private string countQueueWait;        
        /// <summary>
        ///  roomCode
        /// </summary>
        private string roomCode;
        /// <summary>
        ///  cid
        /// </summary>
        private string cid;
        /// <summary>
        ///  pname
        /// </summary>
        private string pname;
        /// <summary>
        ///  fname
        /// </summary>
        private string fname;
        /// <summary>
        ///  lname
        /// </summary>
        private string lname;
        /// <summary>
        ///  sex
        /// </summary>
        private string sex;
        /// <summary>
        ///  date
        /// </summary>
        private string date;
        /// <summary>
        ///  time
        /// </summary>
        private string time;
        /// <summary>
        ///  visitTime
        /// </summary>
        private string visitTime;
        /// <summary>
        ///  statusOpenVn
        /// </summary>
        private string statusOpenVn;

        /// <summary>
        /// hn
        /// </summary>
        public string Hn
        {
            get
            {
                return this.hn;
            }
            set
            {
                this.hn = value;
            }
        }
        /// <summary>
        /// vn
        /// </summary>
        public string Vn
        {
            get
            {
                return this.vn;
            }
            set
            {
                this.vn = value;
            }
        }

        /// <summary>
        /// categoryName
        /// </summary>
        public string CategoryName
        {
            get
            {
                return this.categoryName;
            }
            set
            {
                this.categoryName = value;
            }
        }

        /// <summary>
        /// qnumber
        /// </summary>
        public string Qnumber
        {
            get
            {
                return this.qnumber;
            }
            set
            {
                this.qnumber = value;
            }
        }

        /// <summary>
        /// fullname
        /// </summary>
        public string Fullname
        {
            // Filled by the query methods as pname and fname joined with no separator, then a
            // space and lname; for example pname "Mr.", fname "Ann" and lname "Lee" give "Mr.Ann
            // Lee".
            get
            {
                return this.fullname;
            }
            set
            {
                this.fullname = value;
            }
        }

        /// <summary>
        /// statusId
        /// </summary>
        public string StatusId
        {
            get
            {
                return this.statusId;
            }
            set
            {
                this.statusId = value;
            }
        }

        /// <summary>
        /// statusName
        /// </summary>
        public string StatusName
        {
            get
            {
                return this.statusName;
            }
            set
            {
                this.statusName = value;
            }
        }

        /// <summary>
        /// cssColor
        /// </summary>
        public string CssColor
        {
            get
            {
                return this.cssColor;
            }
            set
            {
                this.cssColor = value;
            }
        }

        /// <summary>
        /// countQueueWait
        /// </summary>
        public string CountQueueWait
        {
            // Set only by GetFinanceQueueByVn, as a count held in a string: the number of waiting
            // queues ahead when the visit's status is "1", otherwise "0".
            get
            {
                return this.countQueueWait;
            }
            set
            {
                this.countQueueWait = value;
            }
        }

        /// <summary>
        /// roomCode
        /// </summary>
        public string RoomCode
        {
            get
            {
                return this.roomCode;
            }
            set
            {
                this.roomCode = value;
            }
        }

        /// <summary>
        /// cid
        /// </summary>
        public string Cid
        {
            get
            {
                return this.cid;
            }
            set
            {
                this.cid = value;
            }
        }

        /// <summary>
        /// pname
        /// </summary>
        public string Pname
        {
            get
            {
                return this.pname;
            }
            set
            {
                this.pname = value;
            }
        }

        /// <summary>
        /// fname
        /// </summary>
        public string Fname
        {
            get
            {
                return this.fname;
            }
            set
            {
                this.fname = value;
            }
        }

        /// <summary>
        /// lname
        /// </summary>
        public string Lname
        {
            get
            {
                return this.lname;
            }
            set
            {
                this.lname = value;
            }
        }

        /// <summary>
        /// sex
        /// </summary>
        public string Sex
        {
            get
            {
                return this.sex;
            }
            set
            {
                this.sex = value;
            }
        }

        /// <summary>
        /// date
        /// </summary>
        public string Date
        {
            // Date, Time and VisitTime are filled only by GetQueueLog, from values formatted by
            // the database as 'YYYY-MM-DD' and 'HH:MM:SS' text.
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }

        /// <summary>
        /// time
        /// </summary>
        public string Time
        {
            get
            {
                return this.time;
            }
            set
            {
                this.time = value;
            }
        }

        /// <summary>
        /// visitTime
        /// </summary>
        public string VisitTime
        {
            get
            {
                return this.visitTime;
            }
            set
            {
                this.visitTime = value;
            }
        }

        /// <summary>
        /// statusOpenVn
        /// </summary>
        public string StatusOpenVn
        {
            get
            {
                return this.statusOpenVn;
            }
            set
            {
                this.statusOpenVn = value;
            }
        }

        /// <summary>
        /// queueType
        /// </summary>
        public string QueueType
        {
            // Not read from finance_queue; each query method computes it per row with
            // sharedPatientData.GetQueueTypeFiRxByVn.
            get
            {
                return this.queueType;
            }
            set
            {
                this.queueType = value;
            }
        }

        /// <summary>
        ///  GetSharedFinanceQueuesAll
        /// </summary>
        public List<SharedFinanceQueue> GetSharedFinanceQueuesAll(string search, string statusId, string roomCode)
        {
            // The list starts empty and is returned even when a query throws, so a failure reaches
            // the caller as an empty or partly filled list rather than as an exception.
            List<SharedFinanceQueue> getSharedFinanceQueues = new List<SharedFinanceQueue>();
            // Read outside the try block, so an exception from GetPharmacySystemId goes to the
            // caller instead of the log.
            string pharmacySystemId = sharedSystemSetting.GetPharmacySystemId();
            try
            {
                // Three SQL fragments are spliced into the query text below; a fragment left as ""
                // adds nothing to it.
                string whereSql = "", groupSql = "", roomCodeSql = "";
                if (!string.IsNullOrEmpty(search))
                {
                    // Search text is matched anywhere in hn, category_name, qnumber and fname
                    // joined end to end, and no status filter is added, so finished queues show
                    // too; for example "A12" matches category "A" with qnumber "12". groupSql
                    // merges rows that share a category and number, but only the non-"11326" query
                    // uses it.
                    whereSql = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    groupSql = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    // With no search, finished queues (status "3") are hidden, unless the caller
                    // passes statusId "3", which shows only finished ones; any other statusId
                    // gives the default view.
                    whereSql = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        whereSql = " AND q.status_id='3' ";
                    }
                }
                // The room filter applies only when the pharmacy system id is "14"; under any
                // other value roomCode is ignored.
                if (pharmacySystemId == "14")
                {
                    roomCodeSql = "AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + "' ";
                }

                // When conn.HospitalCode is "11326", the inner query finds the latest time for
                // each category_name plus qnumber among today's open rows, and the join keeps only
                // the row at that time, so a number that appears several times is listed once.
                // Both the room and the where fragments go inside that subquery, and groupSql is
                // not used on this branch.
                if (conn.HospitalCode == "11326")
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*, s.status_name, s.css_color
                    FROM finance_queue q
                    INNER JOIN (
                    SELECT category_name, qnumber, 
                    MAX(time) AS max_time
                    FROM finance_queue q
                    WHERE date = CURDATE() 
                    AND status_open_vn = '1'" + roomCodeSql + " " + whereSql + @"
                    GROUP BY q.category_name, q.qnumber
                    ) latest 
                    ON q.category_name = latest.category_name 
                    AND q.qnumber = latest.qnumber 
                    AND q.time = latest.max_time
                    INNER JOIN service_status s ON s.status_id = q.status_id
                    ORDER BY q.status_id DESC, q.time, q.qnumber, q.visit_time
                    LIMIT 60;
                    ");
                }
                else
                {
                    // For every other hospital code, a single filtered query is used, and it is
                    // grouped only when search text was given. Both branches sort by status_id
                    // descending, then time, qnumber and visit_time, and cap the result at 60
                    // rows.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,s.css_color
                    FROM finance_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' " + roomCodeSql + " " + whereSql + " " + groupSql + @"
                    ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT 60;
                    ");
                }

                // Each row triggers a separate queue type lookup, so up to 60 extra calls are made
                // per refresh.
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(rowSql["vn"].ToString(), rowSql["category_name"].ToString(),
                    rowSql["qnumber"].ToString());

                    // This list fills RoomCode and CssColor, while the Wait lists further down
                    // leave CssColor unset.
                    getSharedFinanceQueues.Add(new SharedFinanceQueue()
                    {
                        Vn = rowSql["vn"].ToString(),
                        Hn = rowSql["hn"].ToString(),
                        RoomCode = rowSql["room_code"].ToString(),
                        CategoryName = rowSql["category_name"].ToString(),
                        Qnumber = rowSql["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = rowSql["pname"].ToString() + rowSql["fname"].ToString() + " " + rowSql["lname"].ToString(),
                        StatusId = rowSql["status_id"].ToString(),
                        StatusName = rowSql["status_name"].ToString(),
                        CssColor = rowSql["css_color"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and whatever rows were already added are
                // still returned.
                conn.WriteLog(ex.ToString());
            }
            return getSharedFinanceQueues;
        }

        /// <summary>
        /// GetFinanceQueuesWaitApp
        /// </summary>
        public List<SharedFinanceQueue> GetFinanceQueuesWaitApp()
        {
            // Holds today's open, unfinished queues across all rooms, sized by this machine's
            // client service setting.
            List<SharedFinanceQueue> getSharedFinanceQueuesWaitApps = new List<SharedFinanceQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                // The client service record is looked up by conn.ComputerName(), so the row limit
                // can differ from one workstation to another.
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());

                // An empty LimitQueue falls back to "30"; the value goes into the LIMIT clause as
                // text, so "15" gives LIMIT 15.
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;

                // Excludes finished status "3" and sorts by status_id descending, then time and
                // qnumber; visit_time is not part of this ordering, unlike the full list.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color
                    FROM finance_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id!='3'
                    ORDER BY q.status_id DESC, q.time,q.qnumber LIMIT " + limitQueue + ";");
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(rowSql["vn"].ToString(), rowSql["category_name"].ToString(),
                    rowSql["qnumber"].ToString());

                    // RoomCode and CssColor are left null on these items, even though css_color is
                    // selected.
                    getSharedFinanceQueuesWaitApps.Add(new SharedFinanceQueue()
                    {
                        Vn = rowSql["vn"].ToString(),
                        Hn = rowSql["hn"].ToString(),
                        CategoryName = rowSql["category_name"].ToString(),
                        Qnumber = rowSql["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = rowSql["pname"].ToString() + rowSql["fname"].ToString() + " " + rowSql["lname"].ToString(),
                        StatusId = rowSql["status_id"].ToString(),
                        StatusName = rowSql["status_name"].ToString(),
                        CssColor = rowSql["css_color"].ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return getSharedFinanceQueuesWaitApps;
        }

        /// <summary>
        /// FinanceQueueGetFinanceQueuesWaitAppByRoom
        /// </summary>
        public List<SharedFinanceQueue> FinanceQueueGetFinanceQueuesWaitAppByRoom(string roomCode)
        {
            // Same as GetFinanceQueuesWaitApp but limited to one room, and the room filter applies
            // here whatever the pharmacy system setting is.
            List<SharedFinanceQueue> getSharedFinanceQueuesWaitApps = new List<SharedFinanceQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());

                // The same per-computer limit applies, with "30" as the fallback when LimitQueue
                // is empty.
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;

                // The room_code filter is added in every case; an empty roomCode matches only rows
                // stored with an empty room code, such as those from LoadInsertSharedFinanceQueue
                // and InsertQueueCyviNo.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color
                    FROM finance_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() 
                    AND q.status_open_vn='1' AND q.status_id!='3' 
                    AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                    ORDER BY q.status_id DESC, q.time,q.qnumber LIMIT " + limitQueue + ";");
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(rowSql["vn"].ToString(), rowSql["category_name"].ToString(),
                    rowSql["qnumber"].ToString());

                    getSharedFinanceQueuesWaitApps.Add(new SharedFinanceQueue()
                    {
                        Vn = rowSql["vn"].ToString(),
                        Hn = rowSql["hn"].ToString(),
                        CategoryName = rowSql["category_name"].ToString(),
                        Qnumber = rowSql["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = rowSql["pname"].ToString() + rowSql["fname"].ToString() + " " + rowSql["lname"].ToString(),
                        StatusId = rowSql["status_id"].ToString(),
                        StatusName = rowSql["status_name"].ToString(),
                        CssColor = rowSql["css_color"].ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return getSharedFinanceQueuesWaitApps;
        }

        /// <summary>
        ///  GetFinanceQueueByVn
        /// </summary>
        public SharedFinanceQueue GetFinanceQueueByVn(string vn)
        {
            // When no row matches, this new object is returned with every property null, so a null
            // or empty Vn tells the caller nothing was found.
            SharedFinanceQueue getFinanceQueue = new SharedFinanceQueue();
            try
            {
                // _time and _visit_time come back as 'HH:MM:SS' text, for example "09:05:07", and
                // are passed on to CountQueueWaitByVn.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM finance_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.vn='" + conn.ReplaceStringToSql(vn) + "';");
                // If several of today's open rows share this vn, each pass overwrites the same
                // object, so the last row read wins.
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    // The wait count is computed only for status "1"; rows with any other status
                    // report "0". CssColor is not selected here and stays null.
                    string countQueueWait = "0";
                    if (rowSql["status_id"].ToString() == "1")
                    {
                        countQueueWait = CountQueueWaitByVn(rowSql["_time"].ToString(), rowSql["qnumber"].ToString(), rowSql["_visit_time"].ToString());
                    }
                    getFinanceQueue.Vn = rowSql["vn"].ToString();
                    getFinanceQueue.Hn = rowSql["hn"].ToString();
                    getFinanceQueue.CategoryName = rowSql["category_name"].ToString();
                    getFinanceQueue.Qnumber = rowSql["qnumber"].ToString();
                    getFinanceQueue.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(rowSql["vn"].ToString(), rowSql["category_name"].ToString(),
                    rowSql["qnumber"].ToString());
                    getFinanceQueue.Fullname = rowSql["pname"].ToString() + rowSql["fname"].ToString() + " " + rowSql["lname"].ToString();
                    getFinanceQueue.StatusId = rowSql["status_id"].ToString();
                    getFinanceQueue.StatusName = rowSql["status_name"].ToString();
                    getFinanceQueue.CountQueueWait = countQueueWait;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return getFinanceQueue;
        }

        /// <summary>
        ///  GetFinanceQueueByHnOrQueue
        /// </summary>
        public SharedFinanceQueue GetFinanceQueueByHnOrQueue(string search, bool useHn)
        {
            // Empty object when nothing matches; only Vn, Hn, CategoryName, Qnumber, Fullname and
            // StatusId are filled.
            SharedFinanceQueue getFinanceQueue = new SharedFinanceQueue();
            try
            {
                string whereSql = "";
                // useHn true matches hn exactly. false matches category_name joined with qnumber,
                // so search "B7" finds category "B" with number "7".
                if (useHn)
                {
                    whereSql = " q.hn='" + conn.ReplaceStringToSql(search) + "' ";
                }
                else
                {
                    whereSql = " CONCAT(q.category_name,q.qnumber)='" + conn.ReplaceStringToSql(search) + "' ";
                }
                // No date filter and no ORDER BY, so rows left from earlier days can match too,
                // and when several match, the last one returned by the database fills the object.
                // DeleteQueueOld removes such older rows.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM finance_queue q 
                    WHERE " + whereSql + @" ;");
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    getFinanceQueue.Vn = rowSql["vn"].ToString();
                    getFinanceQueue.Hn = rowSql["hn"].ToString();
                    getFinanceQueue.CategoryName = rowSql["category_name"].ToString();
                    getFinanceQueue.Qnumber = rowSql["qnumber"].ToString();
                    getFinanceQueue.Fullname = rowSql["pname"].ToString() + rowSql["fname"].ToString() + " " + rowSql["lname"].ToString();
                    getFinanceQueue.StatusId = rowSql["status_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return getFinanceQueue;
        }

        /// <summary>
        ///  GetSharedFinanceQueuesWait
        /// </summary>
        public List<SharedFinanceQueue> GetSharedFinanceQueuesWait()
        {
            List<SharedFinanceQueue> getSharedFinanceQueues = new List<SharedFinanceQueue>();
            try
            {
                // Up to 10 waiting queues by default, and 4 when conn.HospitalCode is "10876".
                string limitSql = "LIMIT 10";
                if (conn.HospitalCode == "10876")
                {
                    limitSql = "LIMIT 4";
                }

                // Only status "1" rows from today that are open, oldest time first, then qnumber
                // and visit_time; this is the same order CountQueueWaitByVn uses to count queues
                // ahead.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM finance_queue q 
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                    ORDER BY q.time,q.qnumber,q.visit_time " + limitSql + @"; 
                ");
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(rowSql["vn"].ToString(), rowSql["category_name"].ToString(),
                    rowSql["qnumber"].ToString());

                    // Name parts are kept separately as well as in Fullname; status fields and
                    // CssColor are not filled on these items.
                    getSharedFinanceQueues.Add(new SharedFinanceQueue()
                    {
                        Vn = rowSql["vn"].ToString(),
                        Hn = rowSql["hn"].ToString(),
                        Pname = rowSql["pname"].ToString(),
                        Fname = rowSql["fname"].ToString(),
                        Lname = rowSql["lname"].ToString(),
                        Fullname = rowSql["pname"].ToString() + rowSql["fname"].ToString() + " " + rowSql["lname"].ToString(),
                        CategoryName = rowSql["category_name"].ToString(),
                        Qnumber = rowSql["qnumber"].ToString(),
                        QueueType = queueType
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return getSharedFinanceQueues;
        }

        /// <summary>
        ///  GetSharedFinanceQueuesWait2
        /// </summary>
        public List<SharedFinanceQueue> GetSharedFinanceQueuesWait2(string roomCode)
        {
            List<SharedFinanceQueue> getSharedFinanceQueues = new List<SharedFinanceQueue>();
            try
            {
                // Same size rule as GetSharedFinanceQueuesWait: 10 rows, or 4 for hospital code
                // "10876".
                string limitSql = "LIMIT 10";
                if (conn.HospitalCode == "10876")
                {
                    limitSql = "LIMIT 4";
                }

                // Same waiting query restricted to one room_code; the room filter applies whatever
                // the pharmacy system id is.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM finance_queue q 
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.status_open_vn='1'
                    ORDER BY q.time,q.qnumber,q.visit_time " + limitSql + @"; 
                ");
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(rowSql["vn"].ToString(), rowSql["category_name"].ToString(),
                    rowSql["qnumber"].ToString());

                    getSharedFinanceQueues.Add(new SharedFinanceQueue()
                    {
                        Vn = rowSql["vn"].ToString(),
                        Hn = rowSql["hn"].ToString(),
                        Pname = rowSql["pname"].ToString(),
                        Fname = rowSql["fname"].ToString(),
                        Lname = rowSql["lname"].ToString(),
                        Fullname = rowSql["pname"].ToString() + rowSql["fname"].ToString() + " " + rowSql["lname"].ToString(),
                        CategoryName = rowSql["category_name"].ToString(),
                        Qnumber = rowSql["qnumber"].ToString(),
                        QueueType = queueType
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return getSharedFinanceQueues;
        }

        /// <summary>
        ///  CountQueueWaitByVn
        /// </summary>
        public string CountQueueWaitByVn(string time, string qnumber, string visitTime)
        {
            // Counts today's status "1" rows ahead of the given queue in time, qnumber, visit_time
            // order: rows with an earlier time, rows with the same time and a smaller qnumber, or
            // rows with the same time and qnumber and an earlier visit_time. For time 09:00:00 and
            // qnumber "5", a row at 08:59:00 counts, a 09:00:00 row with qnumber "4" counts, and a
            // 09:00:00 row with qnumber "5" counts only if its visit_time is earlier. Rooms and
            // status_open_vn are not considered, and the count comes back as the string in column
            // "cc".
            return conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM finance_queue q 
                    WHERE q.status_id='1' AND q.date=CURDATE()
                    AND (q.time < '" + conn.ReplaceStringToSql(time) + @"' 
                    OR (q.time='" + conn.ReplaceStringToSql(time) + "' AND q.qnumber < '" + conn.ReplaceStringToSql(qnumber) + @"')
                    OR (q.time='" + conn.ReplaceStringToSql(time) + "' AND q.qnumber = '" + conn.ReplaceStringToSql(qnumber) + "' AND q.visit_time<'" + conn.ReplaceStringToSql(visitTime) + @"')
                    );"
            , "cc");
        }

        /// <summary>
        ///  GetQueueLog
        /// </summary>
        public List<SharedFinanceQueue> GetQueueLog()
        {
            // Collects today's queue rows whose current state has not yet been written to today's
            // finance_queue_log.
            List<SharedFinanceQueue> getSharedFinanceQueues = new List<SharedFinanceQueue>();
            try
            {
                // A row is returned when its vn, status_id and status_open_vn joined as text are
                // missing from today's log. For example, vn "V1" at status 2, open 1 gives "V121";
                // if the log holds only "V111", the row is returned again. All dates and times
                // come back preformatted as text.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,DATE_FORMAT(q.date,'%Y-%m-%d') AS _date,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM finance_queue q 
                    WHERE q.date=CURDATE() AND CONCAT(q.vn,q.status_id,q.status_open_vn) 
                    NOT IN(SELECT CONCAT(l.vn,l.status_id,l.status_open_vn) FROM finance_queue_log l WHERE l.date=CURDATE()) 
                    ORDER BY q.time;
                ");
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    // Every stored column is copied over, including cid, sex and the formatted
                    // date and times, so the caller has a full row to log.
                    getSharedFinanceQueues.Add(new SharedFinanceQueue()
                    {
                        Vn = rowSql["vn"].ToString(),
                        Hn = rowSql["hn"].ToString(),
                        RoomCode = rowSql["room_code"].ToString(),
                        CategoryName = rowSql["category_name"].ToString(),
                        Qnumber = rowSql["qnumber"].ToString(),
                        Cid = rowSql["cid"].ToString(),
                        Pname = rowSql["pname"].ToString(),
                        Fname = rowSql["fname"].ToString(),
                        Lname = rowSql["lname"].ToString(),
                        Sex = rowSql["sex"].ToString(),
                        Date = rowSql["_date"].ToString(),
                        Time = rowSql["_time"].ToString(),
                        VisitTime = rowSql["_visit_time"].ToString(),
                        StatusId = rowSql["status_id"].ToString(),
                        StatusOpenVn = rowSql["status_open_vn"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return getSharedFinanceQueues;
        }

        /// <summary>
        ///  CountQueueAll
        /// </summary>
        public string CountQueueAll()
        {
            // Counts every row dated today, whatever its status or status_open_vn.
            return conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM finance_queue q WHERE q.date=CURDATE(); "
            , "cc");
        }

        /// <summary>
        ///  CountQueueSuccess
        /// </summary>
        public string CountQueueSuccess()
        {
            // Today's finished rows only; for rows with a non-null status_id, this plus
            // CountQueueWaitQty equals CountQueueAll.
            return conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM finance_queue q WHERE q.date=CURDATE() AND q.status_id='3'; "
            , "cc");
        }

        /// <summary>
        ///  CountQueueWaitQty
        /// </summary>
        public string CountQueueWaitQty()
        {
            // Today's rows in any status other than "3", which includes status "2" as well as
            // waiting status "1".
            return conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM finance_queue q WHERE q.date=CURDATE() AND q.status_id!='3'; "
            , "cc");
        }

        /// <summary>
        ///  LoadInsertSharedFinanceQueue
        /// </summary>
        public void LoadInsertSharedFinanceQueue(string financeSystemId)
        {
            // One exception stops the loop, so any OPD rows not yet processed wait until the next
            // call.
            try
            {
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
                // The OPD queue class chooses which visits go to finance for the given
                // financeSystemId; this method only copies them over.
                foreach (SharedOpdQueue data in sharedOpdQueue.GetSharedOpdQueuesInsertQueueFinance(financeSystemId))
                {
                    // Skips a vn already in finance_queue on any date; Insert repeats the same
                    // check, so the row is never added twice through this path. The room code is
                    // always passed as empty.
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT q.vn FROM finance_queue q WHERE q.vn='" + conn.ReplaceStringToSql(data.Vn) + "'; ", "vn")))
                    {
                        Insert(data.Vn, data.Hn, "", data.CategoryName, data.Qnumber,
                        data.Cid, data.Pname, data.Fname, data.Lname, data.Sex, data.VisitTime);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        ///  LoadInsertPharmacySystemId5
        /// </summary>
        public void LoadInsertPharmacySystemId5()
        {
            // There is no try block here, so an exception from the pharmacy query or from Insert
            // reaches the caller; duplicate vns are filtered only by Insert's own check.
            SharedPharmacyQueue sharedPharmacyQueue = new SharedPharmacyQueue();
            foreach (SharedPharmacyQueue data in sharedPharmacyQueue.GetQueueInsertFinance())
            {
                // Unlike the OPD and single-visit paths, this one carries the pharmacy row's
                // RoomCode into the finance queue.
                Insert(data.Vn, data.Hn, data.RoomCode, data.CategoryName, data.Qnumber,
                data.Cid, data.Pname, data.Fname, data.Lname, data.Sex, data.VisitTime);
            }
        }

        /// <summary>
        ///  InsertQueueCyviNo
        /// </summary>
        public void InsertQueueCyviNo(string vn)
        {
            SharedPharmacyQueue sharedPharmacyQueue = new SharedPharmacyQueue();
            // The pharmacy queue lookup decides whether the visit exists; an empty Vn means
            // nothing is inserted.
            sharedPharmacyQueue = sharedPharmacyQueue.GetSharedPharmacyQueueByVn(vn);
            if (!string.IsNullOrEmpty(sharedPharmacyQueue.Vn))
            {
                // The room code is stored as empty, so room-filtered lists only see this row when
                // they ask for an empty room.
                Insert(sharedPharmacyQueue.Vn, sharedPharmacyQueue.Hn, "", sharedPharmacyQueue.CategoryName, sharedPharmacyQueue.Qnumber,
                sharedPharmacyQueue.Cid, sharedPharmacyQueue.Pname, sharedPharmacyQueue.Fname, sharedPharmacyQueue.Lname, sharedPharmacyQueue.Sex,
                sharedPharmacyQueue.VisitTime);
            }
        }

        /// <summary>
        ///  Insert
        /// </summary>
        public void Insert(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid, string pname,
        string fname, string lname, string sex, string visitTime)
        {
            // Checks for the vn on any date, not just today, so a visit still left over from an
            // earlier day blocks a new insert until DeleteQueueOld has run.
            string vn2 = conn.PeldevioSelectField(@"SELECT f.vn 
                FROM finance_queue f 
                WHERE f.vn='" + conn.ReplaceStringToSql(vn) + @"'; ", "vn");
            if (string.IsNullOrEmpty(vn2))
            {
                // New rows take the database's CURDATE() and CURTIME() and start at status 1;
                // status_open_vn is not set here, so its value is the table default, and the list
                // queries only show the row when that value is '1'.
                conn.PeldevioSqlCommand(@"
                    INSERT INTO finance_queue(vn, hn, room_code,category_name, qnumber, cid, pname, fname, lname, sex, 
                    date, time, visit_time, status_id) VALUES(
                    '" + conn.ReplaceStringToSql(vn) + @"',
                    '" + conn.ReplaceStringToSql(hn) + @"',
                    '" + conn.ReplaceStringToSql(roomCode) + @"',
                    '" + conn.ReplaceStringToSql(categoryName) + @"',
                    '" + conn.ReplaceStringToSql(qnumber) + @"',
                    '" + conn.ReplaceStringToSql(cid) + @"',
                    '" + conn.ReplaceStringToSql(pname) + @"',
                    '" + conn.ReplaceStringToSql(fname) + @"',
                    '" + conn.ReplaceStringToSql(lname) + @"',
                    '" + conn.ReplaceStringToSql(sex) + @"',
                    CURDATE(),
                    CURTIME(),
                    '" + conn.ReplaceStringToSql(visitTime) + @"',
                    1);
                ");

                // The log's date and time are read in separate calls after the insert, so they can
                // differ from the stored row's time if the clock moves on between calls.
                string _date = conn.GetCurDatePeldevio(), _time = conn.GetCurTimePeldevio();

                // The log entry is written only when the queue row was newly inserted, which keeps
                // exactly one first-entry log row per vn.
                SharedFinanceQueueLog sharedFinanceQueueLog = new SharedFinanceQueueLog();
                sharedFinanceQueueLog.Insert(vn, hn, roomCode, categoryName, qnumber,
                cid, pname, fname, lname, sex, _date, _time, visitTime, "1", "1", "NULL", "NULL");
            }
        }

        /// <summary>
        ///  LoadUpdateSuccess
        /// </summary>
        public void LoadUpdateSuccess()
        {
            // Scans every open, unfinished queue for today and marks it finished (status "3") once
            // any one of up to three payment checks says "Y".
            try
            {
                SharedClass.His.SharedVnStat sharedVnStat = new SharedClass.His.SharedVnStat();
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM finance_queue q 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id!='3';
                    ");
                foreach (DataRow rowSql in conn.dataSql.Rows)
                {
                    // The payment status comes from the HIS visit statistics; only an exact "Y"
                    // counts.
                    string statusPay = sharedVnStat.CheckStatusPaymoneyByVn(rowSql["vn"].ToString());

                    // เช็ค EDC
                    string edcApproved = "N";
                    // The card terminal transaction check runs only when conn.StatusDbPostgreSql
                    // is false; otherwise it stays "N" and payment or the receipt check must
                    // decide.
                    if (!conn.StatusDbPostgreSql)
                    {
                        edcApproved = conn.HisSelectField("SELECT if(count(*) = 0,'N','Y') AS approval FROM ktb_edc_transaction k where k.vn = '" + conn.ReplaceStringToSql(rowSql["vn"].ToString()) + "' AND date(k.transaction_date) = curdate();", "approval");
                    }
                    else
                    {
                        edcApproved = "N";
                    }

                    // เช็ค SSS ใบเสร็จกรมบัญชี
                    string sssApproved = "N";
                    // The receipt approval check runs only when conn.HospitalCode is "11275", and
                    // looks for a non-null approval code on today's debt record for the vn.
                    if (conn.HospitalCode == "11275")
                    {
                        sssApproved = conn.HisSelectField("SELECT if(sss_approval_code is null,'N','Y') AS approval FROM rcpt_debt r where r.vn = '" + conn.ReplaceStringToSql(rowSql["vn"].ToString()) + "' AND date(r.debt_date) = curdate();", "approval");
                    }

                    // Any single "Y" is enough: for example, statusPay "N" with edcApproved "Y"
                    // still sets status "3", including the pharmacy sync and the log timestamp.
                    if (statusPay == "Y" || edcApproved == "Y" || sssApproved == "Y")
                    {
                        UpdateStatusId(rowSql["vn"].ToString(), "3");
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the rows already processed updated and the rest
                // unchanged until the next call.
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        ///  UpdateStatusId
        /// </summary>
        public void UpdateStatusId(string vn, string statusId)
        {
            // Updates every finance_queue row with this vn, not only today's, and writes statusId
            // as text.
            conn.PeldevioSqlCommand(@"UPDATE finance_queue SET status_id='" + conn.ReplaceStringToSql(statusId) + "' WHERE vn='" + conn.ReplaceStringToSql(vn) + @"'; ");

            // The pharmacy system id is read here through GetList("pharmacy_system_id") on a new
            // instance, not through the class field.
            SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
            // When that id is "14" and the visit is being finished, the same vn's pharmacy_queue
            // row is set to status_pharmacy 3, so both queues close together.
            if (sharedSystemSetting.GetList("pharmacy_system_id") == "14" && statusId == "3")
            {
                conn.PeldevioSqlCommand(@"UPDATE pharmacy_queue SET status_pharmacy=3 WHERE vn='" + conn.ReplaceStringToSql(vn) + @"'; ");
            }

            SharedFinanceQueueLog sharedFinanceQueueLog = new SharedFinanceQueueLog();
            // Status "2" stamps the call time in the log and "3" stamps the success time; any
            // other status changes only the queue row.
            switch (statusId)
            {
                case "2":
                    sharedFinanceQueueLog.UpdateTimeCall(vn);
                    break;
                case "3":
                    sharedFinanceQueueLog.UpdateTimeSuccess(vn);
                    break;
            }
        }
        /// <summary>
        ///  UpdateSuccess
        /// </summary>
        public void UpdateSuccess(string vn, string roomCode)
        {
            // Finishes the visit through UpdateStatusId, which also handles the pharmacy sync and
            // the success timestamp; the room code is not passed on.
            UpdateStatusId(vn, "3");
        }

        /// <summary>
        ///  LoadUpdateStatus
        /// </summary>
        private void LoadUpdateStatus()
        {

        }

        /// <summary>
        ///  DeleteQueueOld
        /// </summary>
        public void DeleteQueueOld()
        {
            // Deletes rows dated other than today from both finance_queue and finance_queue_call
            // in one command. Rows with vn '0' or queue_call_id '0' are kept, so yesterday's row
            // with vn '0' remains. Leftovers of old vns would otherwise block Insert and be found
            // by GetFinanceQueueByHnOrQueue.
            conn.PeldevioSqlCommand(@"
                DELETE FROM finance_queue WHERE date!=CURDATE() AND vn!='0';
                DELETE FROM finance_queue_call WHERE date!=CURDATE() AND queue_call_id<>'0'; 
            ");
        }
    }
}
