/*
 * Reads and writes ER queue rows in er_queue and the per-room service status list in
 * service_status_er. Each statement is built as a MySQL-style string and run through a
 * SharedConnectData instance. Queries put their result table in conn.dataSql and copy each DataRow
 * into a new SharedErQueue, so the class is both the data access object and the row type it
 * returns. Most reads keep to CURDATE() and leave out status_id '3', the status that
 * UpdateSuccessByVn sets and GetCountQueue counts as success. Batch methods (LoadInsertErQueue,
 * LoadUpdatePriorityEr, UpdateSuccessAuto) feed rows from other shared classes into the single-row
 * insert and update methods, and status changes are copied into SharedErQueueLog. Many methods
 * catch and log exceptions, but the one-statement inserts, updates, deletes and count helpers let
 * them reach the caller.
 */
namespace SharedClass.MivoLio
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using SharedClass.His;

    /// <summary>
    /// ShardErQueue
    /// </summary>
    public class SharedErQueue
    {
        /// <summary>
        /// Backing fields for the public properties. Every one except countQueue holds text, filled
        /// from DataRow values through ToString, so a database NULL arrives as an empty string
        /// rather than null.
        /// </summary>
        private string vn;
        private string hn;
        private string roomCode;
        private string roomName;
        private string categoryName;
        private string qnumber;
        private string queueType;
        private string cid;
        private string pname;
        private string fname;
        private string lname;
        private string fullname;
        private string sex;
        private string statusId;
        private string statusName;
        private string priorityErId;
        private string priorityName;
        private string colorCode;
        private string cssColor;
        private string statusLab;
        private string statusLabIcon;
        private string statusXray;
        private string statusXrayIcon;
        /// <summary>
        /// Set only by GetCallQueueErOver, where it holds the parsed count of the room's status '4'
        /// rows; every item in that result carries the same number.
        /// </summary>
        private int countQueue;
        private string countQueueWait;
        private string countQueueAll;
        private string countQueueSuccess;
        private string departmentCode;
        private string departmentName;
        private string visitTime;
        private string menuName;
        private string date;
        private string time;
        private string statusOpenVn;
        private string statusEr_Name;
        private string statusTime;
        private string status_Er_Time;
        private string statusTimeOut;
        private string status_Er_Id;
        private string checkOutId;

        /// <summary>
        /// Vn
        /// </summary>
        public string Vn
        {
            set
            {
                this.vn = value;
            }

            get
            {
                return this.vn;
            }
        }

        /// <summary>
        /// RoomCode
        /// </summary>
        public string RoomCode
        {
            set
            {
                this.roomCode = value;
            }

            get
            {
                return this.roomCode;
            }
        }

        /// <summary>
        /// CategoryName
        /// </summary>
        public string CategoryName
        {
            set
            {
                this.categoryName = value;
            }

            get
            {
                return this.categoryName;
            }
        }

        /// <summary>
        /// Qnumber
        /// </summary>
        public string Qnumber
        {
            set
            {
                this.qnumber = value;
            }

            get
            {
                return this.qnumber;
            }
        }

        /// <summary>
        /// Cid
        /// </summary>
        public string Cid
        {
            set
            {
                this.cid = value;
            }

            get
            {
                return this.cid;
            }
        }

        /// <summary>
        /// Pname
        /// </summary>
        public string Pname
        {
            set
            {
                this.pname = value;
            }

            get
            {
                return this.pname;
            }
        }

        /// <summary>
        /// Fname
        /// </summary>
        public string Fname
        {
            set
            {
                this.fname = value;
            }

            get
            {
                return this.fname;
            }
        }

        /// <summary>
        /// Lname
        /// </summary>
        public string Lname
        {
            set
            {
                this.lname = value;
            }

            get
            {
                return this.lname;
            }
        }

        /// <summary>
        /// Fullname
        /// </summary>
        public string Fullname
        {
            set
            {
                this.fullname = value;
            }

            get
            {
                return this.fullname;
            }
        }

        /// <summary>
        /// Sex
        /// </summary>
        public string Sex
        {
            set
            {
                this.sex = value;
            }

            get
            {
                return this.sex;
            }
        }

        /// <summary>
        /// StatusId
        /// </summary>
        public string StatusId
        {
            set
            {
                this.statusId = value;
            }

            get
            {
                return this.statusId;
            }
        }

        /// <summary>
        /// PriorityErId
        /// </summary>
        public string PriorityErId
        {
            set
            {
                this.priorityErId = value;
            }

            get
            {
                return this.priorityErId;
            }
        }

        /// <summary>
        /// Hn
        /// </summary>
        public string Hn
        {
            set
            {
                this.hn = value;
            }

            get
            {
                return this.hn;
            }
        }

        /// <summary>
        /// StatusName
        /// </summary>
        public string StatusName
        {
            set
            {
                this.statusName = value;
            }

            get
            {
                return this.statusName;
            }
        }

        /// <summary>
        /// ColorCode
        /// </summary>
        public string ColorCode
        {
            set
            {
                this.colorCode = value;
            }

            get
            {
                return this.colorCode;
            }
        }

        /// <summary>
        /// PriorityName
        /// </summary>
        public string PriorityName
        {
            set
            {
                this.priorityName = value;
            }

            get
            {
                return this.priorityName;
            }
        }

        /// <summary>
        /// CssColor
        /// </summary>
        public string CssColor
        {
            set
            {
                this.cssColor = value;
            }

            get
            {
                return this.cssColor;
            }
        }

        /// <summary>
        /// StatusLab
        /// </summary>
        public string StatusLab
        {
            set
            {
                this.statusLab = value;
            }

            get
            {
                return this.statusLab;
            }
        }

        /// <summary>
        /// StatusXray
        /// </summary>
        public string StatusXray
        {
            set
            {
                this.statusXray = value;
            }

            get
            {
                return this.statusXray;
            }
        }

        /// <summary>
        /// CountQueue
        /// </summary>
        public int CountQueue
        {
            set
            {
                this.countQueue = value;
            }

            get
            {
                return this.countQueue;
            }
        }

        /// <summary>
        /// StatusLabIcon
        /// </summary>
        public string StatusLabIcon
        {
            set
            {
                this.statusLabIcon = value;
            }

            get
            {
                return this.statusLabIcon;
            }
        }

        /// <summary>
        /// StatusXrayIcon
        /// </summary>
        public string StatusXrayIcon
        {
            set
            {
                this.statusXrayIcon = value;
            }

            get
            {
                return this.statusXrayIcon;
            }
        }

        /// <summary>
        /// CountQueueWait
        /// </summary>
        public string CountQueueWait
        {
            set
            {
                this.countQueueWait = value;
            }

            get
            {
                return this.countQueueWait;
            }
        }

        /// <summary>
        /// RoomName
        /// </summary>
        public string RoomName
        {
            set
            {
                this.roomName = value;
            }

            get
            {
                return this.roomName;
            }
        }

        /// <summary>
        /// DepartmentCode
        /// </summary>
        public string DepartmentCode
        {
            set
            {
                this.departmentCode = value;
            }

            get
            {
                return this.departmentCode;
            }
        }

        /// <summary>
        /// DepartmentName
        /// </summary>
        public string DepartmentName
        {
            set
            {
                this.departmentName = value;
            }

            get
            {
                return this.departmentName;
            }
        }

        /// <summary>
        /// VisitTime
        /// </summary>
        public string VisitTime
        {
            set
            {
                this.visitTime = value;
            }

            get
            {
                return this.visitTime;
            }
        }

        /// <summary>
        /// MenuName
        /// </summary>
        public string MenuName
        {
            set
            {
                this.menuName = value;
            }

            get
            {
                return this.menuName;
            }
        }

        /// <summary>
        /// Date
        /// </summary>
        public string Date
        {
            set
            {
                this.date = value;
            }

            get
            {
                return this.date;
            }
        }

        /// <summary>
        /// Time
        /// </summary>
        public string Time
        {
            set
            {
                this.time = value;
            }

            get
            {
                return this.time;
            }
        }

        /// <summary>
        /// StatusOpenVn
        /// </summary>
        public string StatusOpenVn
        {
            set
            {
                this.statusOpenVn = value;
            }

            get
            {
                return this.statusOpenVn;
            }
        }

        /// <summary>
        /// CountQueueAll
        /// </summary>
        public string CountQueueAll
        {
            set
            {
                this.countQueueAll = value;
            }

            get
            {
                return this.countQueueAll;
            }
        }

        /// <summary>
        /// CountQueueSuccess
        /// </summary>
        public string CountQueueSuccess
        {
            set
            {
                this.countQueueSuccess = value;
            }

            get
            {
                return this.countQueueSuccess;
            }
        }

        /// <summary>
        /// Field initializers run for every instance, including each one created as a result row,
        /// so every SharedErQueue builds its own connection, settings and patient-data helpers.
        /// Query methods store their table in conn.dataSql before reading it, so two queries on one
        /// instance must not overlap.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        SharedPatientData sharedPatientData = new SharedPatientData();

        /// <summary>
        /// Reads the 'er_emergency' setting on first access and keeps it in _erEmergency. The cache
        /// test is IsNullOrEmpty, so an empty setting is read again on every access.
        /// LoadUpdatePriorityEr compares this value with 'er_emergency_level'.
        /// </summary>
        private string ErEmergency
        {
            get
            {
                if (string.IsNullOrEmpty(this._erEmergency))
                {
                    var ss = new SharedSystemSetting();
                    this._erEmergency = ss.GetList("er_emergency");
                }
                return this._erEmergency;
            }
        }

        private string _erEmergency;

        /// <summary>
        /// Null or empty input is returned unchanged, and concatenating it gives an empty quoted
        /// literal ''. Any other value goes through conn.ReplaceStringToSql before it is placed
        /// between quotes.
        /// </summary>
        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : this.conn.ReplaceStringToSql(value);
        }

        /// <summary>
        /// QueueType
        /// </summary>
        public string QueueType
        {
            set
            {
                this.queueType = value;
            }

            get
            {
                return this.queueType;
            }
        }

        private string _opdSystemId;

        /// <summary>
        /// Holds a copy of sharedSystemSetting.StatusOpdSystemId, read on first use and read again
        /// while it stays empty. The room list builders compare it with '3' and '5' to choose where
        /// the display label comes from.
        /// </summary>
        private string OpdSystemId
        {
            get
            {
                if (string.IsNullOrEmpty(this._opdSystemId))
                {
                    this._opdSystemId = this.sharedSystemSetting.StatusOpdSystemId;
                }

                return this._opdSystemId;
            }
        }

        /// <summary>
        /// StatusTime
        /// </summary>
        public string StatusTime
        {
            set
            {
                this.statusTime = value;
            }

            get
            {
                return this.statusTime;
            }
        }

        /// <summary>
        /// StatusEr_Name
        /// </summary>
        public string StatusEr_Name
        {
            set
            {
                this.statusEr_Name = value;
            }

            get
            {
                return this.statusEr_Name;
            }
        }

        /// <summary>
        /// Status_Er_Time
        /// </summary>
        public string Status_Er_Time
        {
            set
            {
                this.status_Er_Time = value;
            }

            get
            {
                return this.status_Er_Time;
            }
        }

        /// <summary>
        /// StatusTimeOut
        /// </summary>
        public string StatusTimeOut
        {
            set
            {
                this.statusTimeOut = value;
            }

            get
            {
                return this.statusTimeOut;
            }
        }

        /// <summary>
        /// Status_Er_Id
        /// </summary>
        public string Status_Er_Id
        {
            set
            {
                this.status_Er_Id = value;
            }

            get
            {
                return this.status_Er_Id;
            }
        }

        /// <summary>
        /// CheckOutId
        /// </summary>
        public string CheckOutId
        {
            set
            {
                this.checkOutId = value;
            }

            get
            {
                return this.checkOutId;
            }
        }

        /// <summary>
        /// Get Service queue ER All By roomCode
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <param name="search">string</param>
        /// <param name="statusId">string</param>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetSharedErQueuesAllByRoomCode(string roomCode, string search, string statusId)
        {
            // The list is created before the try, so a failure at any point still returns a list:
            // empty or partly filled, never null.
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // Reused for every row below; each loop pass replaces them with the current
                // visit's lab and x-ray results.
                SharedLabHead slh = new SharedLabHead();
                SharedXrayHead sxh = new SharedXrayHead();
                string whereSql = "";
                string groupBy = "";
                // With a search term, rows of any status match if the term occurs in hn,
                // category_name, qnumber and fname joined with no separators. For example,
                // '12345', 'A', '007' and 'Som' give '12345A007Som', which the term 'A007'
                // matches. Grouping by category_name and qnumber returns one row per queue label.
                if (!string.IsNullOrEmpty(search))
                {
                    whereSql += " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + this.conn.ReplaceStringToSql(search) + "%' ";
                    groupBy = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    // With no search term, status '3' rows are hidden. When statusId is '3', the
                    // plain assignment (not +=) replaces that filter, so only status '3' rows are
                    // listed.
                    whereSql += " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        whereSql = " AND q.status_id='3' ";
                    }
                }
                // Reads today's rows in the room with status_open_vn '1'. They are ordered by
                // higher status_id first, then lower priority_er_id, earlier time, qnumber and
                // visit_time, and at most 60 come back. The LEFT JOINs keep rows whose priority
                // has no color or whose status_er_id has no service_status_er entry, leaving those
                // columns empty.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT q.*,s.status_name,p.priority_name,pc.color_code,s.css_color,
                    se.status_name AS status_er_name 
                    FROM er_queue q  
                    INNER JOIN service_status s ON s.status_id=q.status_id  
                    INNER JOIN priority_er p ON p.priority_er_id=q.priority_er_id  
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    LEFT JOIN service_status_er se ON se.status_id = q.status_er_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + this.SqlValue(roomCode) + "' " + whereSql + " " + groupBy + @"
                    ORDER BY q.status_id DESC,q.priority_er_id,q.time,q.qnumber,q.visit_time LIMIT 60;");
                // The Rows collection is taken once when the loop starts, so the lookups inside
                // the loop work on the rows already fetched.
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    // Only StatusLabIcon and StatusXrayIcon from these lookups reach the item.
                    slh = slh.GetStatusLabSuccessByVn(dr["vn"].ToString());
                    sxh = sxh.GetStatusXraySuccessByVn(dr["vn"].ToString());
                    // The default label is category_name followed by qnumber, so 'A' and '007'
                    // give 'A007'. When OpdSystemId is '3' or '5', it is replaced by the QueueType
                    // that SharedPatientData returns for the vn, which can differ from the joined
                    // text.
                    string queueType = dr["category_name"].ToString() + dr["qnumber"].ToString();
                    if (OpdSystemId == "3" || OpdSystemId == "5")
                    {
                        SharedPatientData spd = new SharedPatientData();
                        queueType = spd.GetPatientDataByVn(dr["vn"].ToString()).QueueType ;
                    }
                    // Fullname joins pname and fname with no space and puts one space before
                    // lname, so 'Mr.', 'Som' and 'Dee' give 'Mr.Som Dee'; every builder below uses
                    // the same pattern.
                    liErQueue.Add(new SharedErQueue()
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Cid = dr["cid"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        Sex = dr["sex"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        PriorityErId = dr["priority_er_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        StatusLabIcon = slh.StatusLabIcon,
                        StatusXrayIcon = sxh.StatusXrayIcon,
                        StatusEr_Name = dr["status_er_name"].ToString(),
                        Status_Er_Time = dr["status_er_time"].ToString(),
                        StatusTimeOut = dr["time_out"].ToString(),
                        Status_Er_Id = dr["status_er_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // After a logged failure the method still returns whatever rows were added before
                // it.
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// Get Service queue ER By vn  RoomCode
        /// </summary>
        /// <param name="vn">string</param>
        /// <param name="roomCode">string</param>
        /// <returns>SharedErQueue</returns>
        public SharedErQueue GetSharedErQueueByVnAndRoomCode(string vn, string roomCode)
        {
            // Starts as a fresh instance, so when no row matches, the caller gets an object with
            // every text property null.
            SharedErQueue erQueue = new SharedErQueue();
            try
            {
                // No date or status filter is used, so rows from earlier days for the same vn and
                // room also match.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT q.* FROM er_queue q WHERE q.vn='" + this.SqlValue(vn) + "' AND q.room_code='" + this.SqlValue(roomCode) + "';");
                // Each matching row overwrites the same object, so when several rows match, the
                // last one read is returned.
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    erQueue.Vn = dr["vn"].ToString();
                    erQueue.Hn = dr["hn"].ToString();
                    erQueue.RoomCode = dr["room_code"].ToString();
                    erQueue.CategoryName = dr["category_name"].ToString();
                    erQueue.Qnumber = dr["qnumber"].ToString();
                    erQueue.Cid = dr["cid"].ToString();
                    erQueue.Pname = dr["pname"].ToString();
                    erQueue.Fname = dr["fname"].ToString();
                    erQueue.Lname = dr["lname"].ToString();
                    erQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    erQueue.Sex = dr["sex"].ToString();
                    erQueue.StatusId = dr["status_id"].ToString();
                    erQueue.PriorityErId = dr["priority_er_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return erQueue;
        }

        /// <summary>
        /// Get Service queue ER By vn  RoomCode
        /// </summary>
        /// <param name="searchPt">string</param>
        /// <param name="roomCode">string</param>
        /// <param name="useHn">bool</param>
        /// <returns>SharedErQueue</returns>
        public SharedErQueue GetSharedErQueueByHnOrQueueAndRoomCode(string searchPt, string roomCode, bool useHn)
        {
            // Returns a blank instance when no row matches or the query fails.
            SharedErQueue erQueue = new SharedErQueue();
            try
            {
                string strSql = "";
                // When useHn is true the text must equal hn. Otherwise it is compared with
                // category_name and qnumber joined, so 'A007' finds category 'A' with qnumber
                // '007'.
                if (useHn == true)
                {
                    strSql = " q.hn='" + this.conn.ReplaceStringToSql(searchPt) + "' ";
                }
                else
                {
                    strSql = " CONCAT(q.category_name,q.qnumber)='" + this.conn.ReplaceStringToSql(searchPt) + "' ";

                }
                // Any date and any status in the room match, and the last row read fills erQueue,
                // as in GetSharedErQueueByVnAndRoomCode.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT q.* FROM er_queue q WHERE " + strSql + " AND q.room_code='" + this.SqlValue(roomCode) + "';");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    erQueue.Vn = dr["vn"].ToString();
                    erQueue.Hn = dr["hn"].ToString();
                    erQueue.RoomCode = dr["room_code"].ToString();
                    erQueue.CategoryName = dr["category_name"].ToString();
                    erQueue.Qnumber = dr["qnumber"].ToString();
                    erQueue.Cid = dr["cid"].ToString();
                    erQueue.Pname = dr["pname"].ToString();
                    erQueue.Fname = dr["fname"].ToString();
                    erQueue.Lname = dr["lname"].ToString();
                    erQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    erQueue.Sex = dr["sex"].ToString();
                    erQueue.StatusId = dr["status_id"].ToString();
                    erQueue.PriorityErId = dr["priority_er_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return erQueue;
        }

        /// <summary>
        /// Get Service queue ER Wait By roomCode
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetSharedErQueuesWaitByRoomCode(string roomCode)
        {
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                string opdSystemId = this.sharedSystemSetting.StatusOpdSystemId;

                // Lists up to 10 of today's open-vn rows in the room with status '1'. They are
                // ordered by priority_er_id, time, qnumber and visit_time, the same key
                // CountQueueWaitByVn uses to count who is ahead. The inner join to priority_er
                // drops rows whose priority id has no priority_er entry.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT q.*,pc.color_code FROM er_queue q INNER JOIN priority_er p ON p.priority_er_id=q.priority_er_id LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + this.SqlValue(roomCode) + "' AND q.status_id='1' ORDER BY q.priority_er_id,q.time,q.qnumber,q.visit_time LIMIT 10; ");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    // Unlike the room lists above, the label always comes from
                    // SharedPatientData.GetQueueTypeByVn, which receives the category and number
                    // as well as the vn.
                    string queueType = this.sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    liErQueue.Add(new SharedErQueue()
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        ColorCode = dr["color_code"].ToString()
                });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// Get Call Queue Er Over
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <param name="qnumber2nd">string</param>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetCallQueueErOver(string roomCode, string qnumber2nd)
        {
            // Items from this method carry only the identity, name, label, room and count fields;
            // statuses and colors stay null.
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // Counts today's open-vn rows in the room with status '4'. An empty answer becomes
                // '0' so the int.Parse in the loop always gets digits.
                string countQC = this.conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM er_queue q WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + this.SqlValue(roomCode) + "' AND q.status_id='4';", "cc");
                if (string.IsNullOrEmpty(countQC))
                {
                    countQC = "0";
                }
                // An empty qnumber2nd becomes '0', which makes the filter qnumber >= '0'.
                if (string.IsNullOrEmpty(qnumber2nd))
                {
                    qnumber2nd = "0";
                }
                // Returns at most three status '4' rows at or after qnumber2nd, lowest qnumber
                // first. CountQueue holds the room total, not the number returned: with five
                // status '4' rows, each of the three items reports 5.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT q.* FROM er_queue q WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + this.SqlValue(roomCode) + "' AND q.status_id='4' AND q.qnumber >='" + this.SqlValue(qnumber2nd) + "' ORDER BY q.qnumber,q.time LIMIT 3;");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    string queueType = this.sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    liErQueue.Add(new SharedErQueue()
                    {
                        Hn = dr["hn"].ToString(),
                        Vn = dr["vn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        CountQueue = int.Parse(countQC)
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// Get Service queue ER By vn 
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetErQueuesByRoomCode(string roomCode)
        {
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // The row limit comes from the SharedClientService record that matches this
                // computer's name, with 30 when LimitQueue is empty. Non-numeric text makes
                // int.Parse throw before the query runs, so the method logs and returns an empty
                // list.
                var cse = new SharedClientService();
                cse = cse.GetSharedClientServiceByComputerName(this.conn.ComputerName());
                var limitQueue = int.Parse(string.IsNullOrEmpty(cse.LimitQueue) ? "30" : cse.LimitQueue);

                // Today's open-vn, non-status-'3' rows for the room, in the order
                // GetSharedErQueuesAllByRoomCode uses minus the final visit_time tie-breaker. No
                // lab, x-ray or ER service-status details are added.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT q.*,s.status_name,p.priority_name,pc.color_code,s.css_color FROM er_queue q INNER JOIN service_status s ON s.status_id=q.status_id INNER JOIN priority_er p ON p.priority_er_id=q.priority_er_id LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + this.SqlValue(roomCode) + "' AND q.status_id!='3' ORDER BY q.status_id DESC,q.priority_er_id,q.time,q.qnumber LIMIT " + limitQueue + ";");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    // The label always comes from GetQueueTypeByVn here, whatever OpdSystemId
                    // holds.
                    string queueType = this.sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    liErQueue.Add(new SharedErQueue()
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Cid = dr["cid"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        Sex = dr["sex"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        PriorityErId = dr["priority_er_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        CssColor = dr["css_color"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// Get Service Queue Er All By vn
        /// </summary>
        /// <param name="vn">string</param>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetSharedErQueuesAllByVn(string vn)
        {
            // One item per non-status-'3' queue row of the vn, so a visit queued in two rooms
            // yields two items.
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // No date filter is applied, and each row gets its room name. TIME_FORMAT turns
                // time and visit_time into HH:mm:ss text so they can be passed back unchanged into
                // the CountQueueWaitByVn comparisons.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT q.*,r.room_name,s.status_name,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM er_queue q
                    INNER JOIN room r ON r.room_code=q.room_code 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + this.SqlValue(vn) + @"' AND q.status_id!='3'
                    ORDER BY q.time;
                    ");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    // Only status '1' rows, the ones GetSharedErQueuesWaitByRoomCode lists, get a
                    // computed position; any other status reports '0' ahead.
                    string countQueueWait = "0";
                    if (dr["status_id"].ToString() == "1")
                    {
                        // The count is scoped to the row's own room and priority, so the same vn
                        // can have different positions in different rooms.
                        countQueueWait = this.CountQueueWaitByVn(dr["room_code"].ToString(), dr["priority_er_id"].ToString(), dr["_time"].ToString(), dr["qnumber"].ToString(), dr["_visit_time"].ToString());
                    }
                    string queueType = this.sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    liErQueue.Add(new SharedErQueue()
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        RoomName = dr["room_name"].ToString(),
                        CountQueueWait = countQueueWait
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// GetStatusErQueuesByVn
        /// </summary>
        /// <param name="vn">string</param>
        /// <returns>SharedErQueue</returns>
        public SharedErQueue GetStatusErQueuesByVn(string vn)
        {
            // Left blank when the vn has no row outside status '3'.
            SharedErQueue erQueue = new SharedErQueue();
            try
            {
                // Uses the same source as GetSharedErQueuesAllByVn plus the room's department.
                // ORDER BY q.time with LIMIT 1 keeps only the earliest non-status-'3' row of the
                // vn, and the LEFT JOIN leaves the department fields empty when the room has none.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT q.*,r.room_name,s.status_name,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,d.*
                    FROM er_queue q
                    INNER JOIN room r ON r.room_code=q.room_code 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    LEFT JOIN department d ON d.department_code=r.department_code
                    WHERE q.vn='" + this.SqlValue(vn) + @"' AND q.status_id!='3'
                    ORDER BY q.time LIMIT 1;
                    ");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    string countQueueWait = "0";
                    // Rows in other statuses keep CountQueueWait at '0'.
                    if (dr["status_id"].ToString() == "1")
                    {
                        countQueueWait = this.CountQueueWaitByVn(dr["room_code"].ToString(), dr["priority_er_id"].ToString(), dr["_time"].ToString(), dr["qnumber"].ToString(), dr["_visit_time"].ToString());
                    }
                    erQueue.Vn = dr["vn"].ToString();
                    erQueue.Hn = dr["hn"].ToString();
                    erQueue.CategoryName = dr["category_name"].ToString();
                    erQueue.Qnumber = dr["qnumber"].ToString();
                    erQueue.QueueType = this.sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    erQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    erQueue.StatusId = dr["status_id"].ToString();
                    erQueue.StatusName = dr["status_name"].ToString();
                    erQueue.RoomName = dr["room_name"].ToString();
                    erQueue.CountQueueWait = countQueueWait;
                    erQueue.DepartmentCode = dr["department_code"].ToString();
                    erQueue.DepartmentName = dr["department_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return erQueue;
        }

        /// <summary>
        /// CountQueueWaitByVn
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <param name="priorityErId">string</param>
        /// <param name="time">string</param>
        /// <param name="qnumber">string</param>
        /// <param name="visitTime">string</param>
        /// <returns>string</returns>
        public string CountQueueWaitByVn(string roomCode, string priorityErId, string time, string qnumber, string visitTime)
        {
            // Counts today's status '1' rows in the room that sort before the given row by
            // priority_er_id, then time, then qnumber, then visit_time. For priority '2', time
            // '10:05:00' and qnumber '007': a priority '1' row counts at any time, and a priority
            // '2' row at '10:00:00' counts. A priority '2' row at '10:05:00' with qnumber '008'
            // does not. The row itself is never counted, because every branch needs a strict
            // inequality. Exceptions are not caught here.
            return this.conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM er_queue q 
                    WHERE q.status_id='1' AND q.room_code='" + this.SqlValue(roomCode) + @"' AND q.date=CURDATE()
                    AND (q.priority_er_id < '" + this.SqlValue(priorityErId) + @"' 
                    OR (q.time < '" + this.SqlValue(time) + @"' AND q.priority_er_id='" + this.SqlValue(priorityErId) + @"')
                    OR (q.time='" + this.SqlValue(time) + @"' AND q.priority_er_id='" + this.SqlValue(priorityErId) + @"' AND q.qnumber < '" + this.SqlValue(qnumber) + @"')
                    OR (q.time='" + this.SqlValue(time) + @"' AND q.priority_er_id='" + this.SqlValue(priorityErId) + @"' AND q.qnumber='" + this.SqlValue(qnumber) + @"' AND q.visit_time<'" + this.SqlValue(visitTime) + @"')
                    );", "cc");
        }

        /// <summary>
        /// GetErQueuesFirstByVn
        /// </summary>
        /// <param name="vn">string</param>
        /// <returns>SharedErQueue</returns>
        public SharedErQueue GetErQueuesFirstByVn(string vn)
        {
            // Returns a blank instance when the vn has no queue row at all.
            SharedErQueue erQueue = new SharedErQueue();
            try
            {
                // There is no status filter, so the earliest row of the vn is returned even when
                // its status is '3'. The kiosk joins add the kiosk menu name when
                // kiosk_log_patient has the same vn. If several kiosk rows match, LIMIT 1 keeps
                // only one joined row.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT q.*,r.room_name,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,d.*,p.priority_name,km.menu_name
                    FROM er_queue q
                    INNER JOIN room r ON r.room_code=q.room_code 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    LEFT JOIN department d ON d.department_code=r.department_code
                    LEFT JOIN priority_er p ON p.priority_er_id=q.priority_er_id
                    LEFT JOIN kiosk_log_patient k ON k.vn=q.vn
                    LEFT JOIN kiosk_menu km ON km.kiosk_menu_id=k.kiosk_menu_id 
                    WHERE q.vn='" + this.SqlValue(vn) + @"' 
                    ORDER BY q.time LIMIT 1;
                    ");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    string countQueueWait = "0";
                    // The queue position is only computed for status '1'; every other status
                    // reports '0'.
                    if (dr["status_id"].ToString() == "1")
                    {
                        countQueueWait = this.CountQueueWaitByVn(dr["room_code"].ToString(), dr["priority_er_id"].ToString(), dr["_time"].ToString(), dr["qnumber"].ToString(), dr["_visit_time"].ToString());
                    }
                    erQueue.Vn = dr["vn"].ToString();
                    erQueue.Hn = dr["hn"].ToString();
                    erQueue.CategoryName = dr["category_name"].ToString();
                    erQueue.Qnumber = dr["qnumber"].ToString();
                    erQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    erQueue.StatusId = dr["status_id"].ToString();
                    erQueue.StatusName = dr["status_name"].ToString();
                    erQueue.RoomName = dr["room_name"].ToString();
                    erQueue.CountQueueWait = countQueueWait;
                    erQueue.DepartmentCode = dr["department_code"].ToString();
                    erQueue.DepartmentName = dr["department_name"].ToString();
                    erQueue.PriorityName = dr["priority_name"].ToString();
                    erQueue.MenuName = dr["menu_name"].ToString();
                    // VisitTime receives _time, the formatted q.time column, rather than
                    // _visit_time.
                    erQueue.VisitTime = dr["_time"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return erQueue;
        }

        /// <summary>
        /// Get Queue Log
        /// </summary>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetQueueLog()
        {
            // Returns an empty list when every row of today already appears in today's log or the
            // query fails.
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // Selects today's rows whose vn, room_code, status_id, priority_er_id and
                // status_open_vn, joined, do not appear among today's er_queue_log rows joined the
                // same way. A row comes back the first time it appears and again after any of
                // those five fields changes. For example, a vn whose status goes from '1' to '2'
                // has a new key and is returned until the log holds it.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT q.* ,DATE_FORMAT(q.date,'%Y-%m-%d') AS _date,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM er_queue q 
                    WHERE q.date=CURDATE() AND CONCAT(q.vn,q.room_code,q.status_id,q.priority_er_id,q.status_open_vn) 
                    NOT IN(SELECT CONCAT(l.vn,l.room_code,l.status_id,l.priority_er_id,l.status_open_vn) 
                    FROM er_queue_log l WHERE l.date=CURDATE()) 
                    ORDER BY q.time;
                "
                );
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    // Date, Time and VisitTime hold the yyyy-MM-dd and HH:mm:ss text from _date,
                    // _time and _visit_time rather than raw column values.
                    liErQueue.Add(new SharedErQueue()
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        Cid = dr["cid"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Sex = dr["sex"].ToString(),
                        Date = dr["_date"].ToString(),
                        Time = dr["_time"].ToString(),
                        VisitTime = dr["_visit_time"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        PriorityErId = dr["priority_er_id"].ToString(),
                        StatusOpenVn = dr["status_open_vn"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// GetCountQueue
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <returns>SharedErQueue</returns>
        public SharedErQueue GetCountQueue(string roomCode)
        {
            // Runs three separate counts for today's rows in the room: all rows, rows with any
            // status except '3' (CountQueueWait) and rows with status '3' (CountQueueSuccess).
            // Each is a separate statement with no exception handling, so a status change between
            // them can make wait plus success differ from the total.
            return new SharedErQueue()
            {
                CountQueueAll = this.conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM er_queue q WHERE q.date=CURDATE() AND q.room_code='" + this.SqlValue(roomCode) + "';", "cc"),
                CountQueueWait = this.conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                FROM er_queue q 
                WHERE q.date=CURDATE() AND q.room_code='" + this.SqlValue(roomCode) + @"' AND q.status_id!='3';", "cc"),
                CountQueueSuccess = this.conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                FROM er_queue q 
                WHERE q.date=CURDATE() AND q.room_code='" + this.SqlValue(roomCode) + @"' AND q.status_id='3';", "cc")
            };
        }

        /// <summary>
        /// GetServiceStatusByRoomCodeAndServiceName
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <param name="serviceName">string</param>
        /// <param name="id">string</param>
        /// <returns>SharedErQueue</returns>
        public SharedErQueue GetServiceStatusByRoomCodeAndServiceName(string roomCode, string serviceName,string id)
        {
            // Blank when nothing matches; only StatusId, StatusName, StatusTime and RoomCode are
            // ever filled.
            SharedErQueue erQueue = new SharedErQueue();
            try
            {
                // Room, status name and status_id must all match. The name goes through
                // ReplaceStringToSql directly rather than through SqlValue.
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT s.* FROM service_status_er s WHERE s.room_code='" + this.SqlValue(roomCode) + "' AND s.status_name='" + this.conn.ReplaceStringToSql(serviceName) + "'AND s.status_id = '" + this.SqlValue(id) + "';");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    erQueue.StatusId = dr["status_id"].ToString();
                    // Writes the private statusName field of the new instance, which C# allows
                    // within the same class; it is the storage the StatusName property reads.
                    erQueue.statusName = dr["status_name"].ToString();
                    erQueue.StatusTime = dr["time"].ToString();
                    erQueue.RoomCode = dr["room_code"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return erQueue;
        }

        /// <summary>
        /// GetServieStatusByRoomCode
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetServieStatusByRoomCode(string roomCode)
        {
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // Lists every service_status_er entry for the room on any date, ordered by
                // status_id and then status_name.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT s.* 
                    FROM service_status_er s
                    WHERE s.room_code='" + this.SqlValue(roomCode) + @"' 
                    ORDER BY s.status_id, s.status_name;");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    liErQueue.Add(new SharedErQueue()
                    {
                        StatusId = dr["status_id"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        StatusTime = dr["time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// GetCheckTimeOut
        /// </summary>
        /// <param name="vn">string</param>
        /// <returns>SharedErQueue</returns>
        public List<SharedErQueue> GetCheckTimeOut(string vn)
        {
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // Rows of service_time_er for the vn whose checkout is anything other than '0'.
                // Each becomes an item whose only filled field is CheckOutId, taken from
                // status_er_id.
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT se.* FROM service_time_er se where se.vn = '" + this.SqlValue(vn) + "' AND se.checkout not in('0')");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    liErQueue.Add(new SharedErQueue()
                    {
                        CheckOutId = dr["status_er_id"].ToString()
                    });

                  
                }
            }
            catch (Exception ex) 
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// เปลี่ยนสถานะเป็นเสร็จสิ้นอัตโนมัติให้กับคิวที่ใน ER แต่ไม่อยู่ใน OPD แล้ว
        /// </summary>
        public void UpdateSuccessAuto()
        {
            try
            {
                SharedErQueueLog sharedErQueueLog = new SharedErQueueLog();
                SharedOvst sharedOvst = new SharedOvst();
                // Scans every row not in status '3', on any date, newest time first.
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT o.vn,o.room_code FROM er_queue o WHERE o.status_id!='3' ORDER BY o.time DESC;");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    // Asks SharedOvst for the room the vn currently points to in the OPD data.
                    string roomCode = sharedOvst.GetRoomCodeByVn(dr["vn"].ToString());
                    // A row is closed only when the lookup returns a room and that room differs
                    // from the queue row's room. For example, queue room '10' with current room
                    // '12' is closed, while current room '10' or an empty answer leaves it alone.
                    if (!string.IsNullOrEmpty(roomCode) && roomCode != dr["room_code"].ToString())
                    {
                        // The UPDATE filters by vn alone, so every er_queue row of that vn moves
                        // to '3'. The log call that follows uses only this row's room_code.
                        this.conn.PeldevioSqlCommand("UPDATE er_queue SET status_id=3 WHERE vn='" + this.SqlValue(dr["vn"].ToString()) + "';");

                        sharedErQueueLog.UpdateTimeSuccess(dr["vn"].ToString(), dr["room_code"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Get Shared Er Queues By Room Code
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <param name="limit">string</param>
        /// <param name="roomAll">string</param>
        /// <returns>List of SharedErQueue</returns>
        public List<SharedErQueue> GetSharedErQueuesByRoomCode(string roomCode, string limit, string roomAll)
        {
            List<SharedErQueue> liErQueue = new List<SharedErQueue>();
            try
            {
                // Passing limit through int.Parse turns it into plain digits, so ' 25' becomes
                // '25' before it follows LIMIT. Non-numeric text throws here, and the method logs
                // and returns an empty list.
                limit = int.Parse(limit).ToString();
                SharedLabHead slh = new SharedLabHead();
                SharedXrayHead sxh = new SharedXrayHead();
                string roomCodeSql = " AND q.room_code='" + this.SqlValue(roomCode) + "' ";
                // Any non-empty roomAll removes the room filter, and rows from every room are
                // listed.
                if (!string.IsNullOrEmpty(roomAll))
                {
                    roomCodeSql = "";
                }

                // Same joins, order and per-row lab, x-ray and label handling as
                // GetSharedErQueuesAllByRoomCode without a search term. The difference is that the
                // caller sets the row limit and status '3' rows are always left out.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT q.*,s.status_name,p.priority_name,pc.color_code,s.css_color,
                    se.status_name AS status_er_name 
                    FROM er_queue q  
                    INNER JOIN service_status s ON s.status_id=q.status_id  
                    INNER JOIN priority_er p ON p.priority_er_id=q.priority_er_id  
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    LEFT JOIN service_status_er se ON se.status_id = q.status_er_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' " + roomCodeSql + " AND q.status_id !='3' " + @"
                    ORDER BY q.status_id DESC,q.priority_er_id,q.time,q.qnumber,q.visit_time LIMIT " + limit + ";");
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    slh = slh.GetStatusLabSuccessByVn(dr["vn"].ToString());
                    sxh = sxh.GetStatusXraySuccessByVn(dr["vn"].ToString());
                    // Same label rule as the room list above: joined category and number, replaced
                    // by patient data when OpdSystemId is '3' or '5'.
                    string queueType = dr["category_name"].ToString() + dr["qnumber"].ToString();
                    if (OpdSystemId == "3" || OpdSystemId == "5")
                    {
                        SharedPatientData spd = new SharedPatientData();
                        queueType = spd.GetPatientDataByVn(dr["vn"].ToString()).QueueType;
                    }
                    liErQueue.Add(new SharedErQueue()
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Cid = dr["cid"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        Sex = dr["sex"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        PriorityErId = dr["priority_er_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        StatusLabIcon = slh.StatusLabIcon,
                        StatusXrayIcon = sxh.StatusXrayIcon,
                        StatusEr_Name = dr["status_er_name"].ToString(),
                        Status_Er_Time = dr["status_er_time"].ToString(),
                        StatusTimeOut = dr["time_out"].ToString(),
                        Status_Er_Id = dr["status_er_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return liErQueue;
        }

        /// <summary>
        /// GetCountErQueue
        /// </summary>
        /// <param name="priorityErId">string</param>
        /// <param name="roomCode">string</param>
        /// <param name="roomAll">string</param>
        /// <returns>string</returns>
        public string GetCountErQueue(string priorityErId, string roomCode, string roomAll)
        {
            // Starts empty, so an exception returns '' instead of a count.
            string queueCount = "";
            try
            {
                string roomCodeSql = " AND q.room_code='" + this.SqlValue(roomCode) + "' ";
                if (!string.IsNullOrEmpty(roomAll))
                {
                    roomCodeSql = "";
                }

                // Counts today's open-vn, non-status-'3' rows with the given priority, in one room
                // or, when roomAll is non-empty, in every room.
                queueCount = this.conn.PeldevioSelectField(@"SELECT count(*) AS cc 
                    FROM er_queue q  
                    INNER JOIN priority_er p ON p.priority_er_id=q.priority_er_id  
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id !='3' " + roomCodeSql + " AND p.priority_er_id='" + this.SqlValue(priorityErId) + "';", "cc");

            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return queueCount;
        }

        /// <summary>
        /// GetIdDescErQueueByRoomCode
        /// </summary>
        /// <returns>string</returns>
        public string GetIdDescErQueueByRoomCode()
        {
            
            return this.conn.PeldevioSelectField("","");
            
        }

        /// <summary>
        /// GetHnGroupConcatEr
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <returns>string</returns>
        public string GetHnGroupConcatEr(string roomCode)
        {
            // Starts as '' (two quote characters), which is returned when no row matches or the
            // query fails, so the result is never an empty string.
            string groupHn = "''";
            try
            {
                int i = 0;
                // Today's non-status-'3' rows for the room; no DISTINCT is used, so an hn with
                // several rows appears several times.
                this.conn.dataSql = this.conn.PeldevioGetDataSql(
                    @"SELECT *
                     FROM er_queue q 
                     WHERE q.date=CURDATE() 
                     AND q.room_code='" + this.SqlValue(roomCode) + @"' 
                     AND q.status_id != '3'"
                    );
                foreach (DataRow dr in this.conn.dataSql.Rows)
                {
                    // The first hn replaces the placeholder and later ones follow a comma, giving
                    // 'HN1','HN2','HN3', with each value passed through SqlValue.
                    if (i == 0)
                    {
                        groupHn = "'" + this.SqlValue(dr["hn"].ToString()) + "'";
                    }
                    else
                    {
                        groupHn += ",'" + this.SqlValue(dr["hn"].ToString()) + "'";
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return groupHn;
        }

        /// <summary>
        /// LoadInsertErQueue
        /// </summary>
        public void LoadInsertErQueue()
        {
            try
            {
                // Each ER-room OPD queue from SharedOpdQueue is offered to InsertSharedErQueue
                // with priority_er_id '5'. Rows already present for the same vn and room are
                // skipped there, so repeated runs add nothing new for them.
                SharedOpdQueue sh = new SharedOpdQueue();
                foreach (SharedOpdQueue sop in sh.GetSharedOpdQueuesErRoom())
                {
                    // An exception on one queue stops the loop, so queues after it wait for the
                    // next call.
                    this.InsertSharedErQueue(sop.Vn, sop.Hn, sop.RoomCode, sop.CategoryName, sop.Qnumber, sop.Cid, sop.Pname, sop.Fname, sop.Lname, sop.Sex, sop.VisitTime, "5");
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// InsertSharedErQueue
        /// </summary>
        /// <param name="vn">string</param>
        /// <param name="hn">string</param>
        /// <param name="roomCode">string</param>
        /// <param name="categoryName">string</param>
        /// <param name="qnumber">string</param>
        /// <param name="cid">string</param>
        /// <param name="pname">string</param>
        /// <param name="fname">string</param>
        /// <param name="lname">string</param>
        /// <param name="sex">string</param>
        /// <param name="visitTime">string</param>
        /// <param name="priorityErId">string</param>
        public void InsertSharedErQueue(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid, string pname, string fname, string lname, string sex, string visitTime, string priorityErId)
        {
            // Inserts only when no er_queue row has this vn and room_code, on any date. New rows
            // get today's date, the current time, status_id 1 and the given priority, and
            // status_open_vn is not in the column list. Exceptions are not caught here.
            if (string.IsNullOrEmpty(this.conn.PeldevioSelectField("SELECT q.vn FROM er_queue q WHERE q.vn='" + this.SqlValue(vn) + "' AND q.room_code='" + this.SqlValue(roomCode) + "';", "vn")))
            {
                this.conn.PeldevioSqlCommand("INSERT INTO er_queue(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time,visit_time, status_id, priority_er_id) VALUES('" + this.SqlValue(vn) + "','" + this.SqlValue(hn) + "','" + this.SqlValue(roomCode) + "','" + this.SqlValue(categoryName) + "','" + this.SqlValue(qnumber) + "','" + this.SqlValue(cid) + "','" + this.SqlValue(pname) + "','" + this.SqlValue(fname) + "','" + this.SqlValue(lname) + "','" + this.SqlValue(sex) + "',CURDATE(),CURTIME(),'" + this.SqlValue(visitTime) + "',1,'" + this.SqlValue(priorityErId) + "');");
            }
        }

        /// <summary>
        /// InsertServiceStatus
        /// </summary>
        /// <param name="roomCode">string</param>
        /// <param name="statusName">string</param>
        /// <param name="time">string</param>
        public void InsertServiceStatus(string roomCode, string statusName, string time)
        {
            // Adds a service status for the room stamped with today's date; status_id is not in
            // the column list.
            this.conn.PeldevioSqlCommand("INSERT INTO service_status_er(room_code,status_name,time,date) VALUES('" + this.SqlValue(roomCode) + "','" + this.conn.ReplaceStringToSql(statusName) + "','" + this.SqlValue(time) + "',curdate()); "); ;
        }

        /// <summary>
        /// Load UpdatePriorityEr
        /// </summary>
        public void LoadUpdatePriorityEr()
        {
            try
            {
                // Every registration from SharedErRegist.GetSharedErRegistsAll is pushed into
                // er_queue. When ErEmergency is 'er_emergency_level' the registration's
                // ErEmergencyLevelId becomes the priority; otherwise its ErEmergencyType does.
                SharedErRegist sh = new SharedErRegist();
                foreach (SharedErRegist ser in sh.GetSharedErRegistsAll())
                {
                    if (this.ErEmergency == "er_emergency_level")
                    {
                        this.UpdatePriorityEr(ser.Vn,  ser.ErEmergencyLevelId);
                    }
                    else
                    {
                        this.UpdatePriorityEr(ser.Vn, ser.ErEmergencyType);
                    }
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// UpdatePriorityEr
        /// </summary>
        /// <param name="vn">string</param>
        /// <param name="priorityErId">string</param>
        public void UpdatePriorityEr(string vn, string priorityErId)
        {
            // Writes only when vn and priority are both non-empty and no er_queue row of the vn
            // already has that priority; if any row already has it, none is changed. The UPDATE
            // matches on vn alone, so every row of the vn, in every room and on every date, gets
            // the new priority.
            if (!string.IsNullOrEmpty(vn) && !string.IsNullOrEmpty(priorityErId) && string.IsNullOrEmpty(this.conn.PeldevioSelectField("SELECT e.vn FROM er_queue e WHERE e.vn='" + this.SqlValue(vn) + "' AND e.priority_er_id='" + this.SqlValue(priorityErId) + "'; ", "vn")))
            {
                this.conn.PeldevioSqlCommand("UPDATE er_queue SET priority_er_id='" + this.SqlValue(priorityErId) + "' WHERE vn='" + this.SqlValue(vn) + "'; ");
            }
        }

        /// <summary>
        /// UpdatePriorityErPeldevioAndHis
        /// </summary>
        /// <param name="vn">string</param>
        /// <param name="priorityErId">string</param>
        public void UpdatePriorityErPeldevioAndHis(string vn, string priorityErId)
        {
            // Updates the local er_queue first, then the registration's priority code through
            // SharedErRegist.UpdatePriorityCode. The second call runs even when the first skipped
            // its write, but an exception in the first stops it.
            this.UpdatePriorityEr(vn, priorityErId);
            SharedErRegist sh = new SharedErRegist();
            sh.UpdatePriorityCode(vn, priorityErId);
        }

        /// <summary>
        /// UpdateStatusId
        /// </summary>
        /// <param name="vn">string</param>
        /// <param name="roomCode">string</param>
        /// <param name="statusId">string</param>
        public void UpdateStatusId(string vn, string roomCode, string statusId)
        {
            // Changes only the row for this vn and room. The queue log then records a call time
            // for '2' and a success time for '3'; any other status is written with no log entry.
            this.conn.PeldevioSqlCommand("UPDATE er_queue SET status_id='" + this.SqlValue(statusId) + "' WHERE vn='" + this.SqlValue(vn) + "' AND room_code='" + this.SqlValue(roomCode) + "';");
            SharedErQueueLog sharedErQueueLog = new SharedErQueueLog();
            if (statusId == "2")
            {
                sharedErQueueLog.UpdateTimeCall(vn, roomCode);
            }
            else if (statusId == "3")
            {
                sharedErQueueLog.UpdateTimeSuccess(vn, roomCode);
            }
        }

        /// <summary>
        /// UpdateServiceStatusByErQueue
        /// </summary>
        /// <param name="vn">string</param>
        /// <param name="statusId">string</param>
        /// <param name="roomCode">string</param>
        /// <param name="time">string</param>
        public void UpdateServiceStatusByErQueue(string vn, string statusId, string roomCode, string time)
        {
            try
            {
                // The current time is cut to HH:mm:ss and parsed back, which gives today's date at
                // that time. The time-out is that value plus time minutes, so at 10:50:30 with
                // '15' it is '11:05:30'. It wraps after midnight: 23:50:00 plus 15 gives
                // '00:05:00'.
                DateTime d;
                DateTime t = DateTime.Now;
                t = DateTime.Parse(t.ToString("HH:mm:ss"));
                d = t.AddMinutes(string.IsNullOrEmpty(time) ? 0 : Convert.ToDouble(time));
                this.conn.PeldevioSqlCommand(string.Format("UPDATE er_queue SET status_er_id='{0}',status_er_time='00:{1}:00',time_out='{2}' WHERE vn='{3}' AND room_code='{4}';", this.SqlValue(statusId), string.IsNullOrEmpty(time) ? 0 : int.Parse(time.Trim()), d.ToString("HH:mm:ss"), this.SqlValue(vn), this.SqlValue(roomCode)));
                // er_queue_call is touched only when minutes were given.
                if (!string.IsNullOrEmpty(time))
                {
                    // Reads the clock again, so this time-out can be a second later than the one
                    // just stored in er_queue.
                    t = DateTime.Now;
                    t = DateTime.Parse(t.ToString("HH:mm:ss"));
                    DateTime tm = t.AddMinutes(Convert.ToDouble(time));
                    this.conn.PeldevioSqlCommand("UPDATE er_queue_call SET time_out='" + tm.ToString("HH:mm:ss") + "',status_er_id='" + this.SqlValue(statusId) + "' WHERE vn='" + this.SqlValue(vn) + "' AND room_code='" + this.SqlValue(roomCode) + "';");
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// UpdateSuccessByVn
        /// </summary>
        /// <param name="vn">string</param>
        /// <param name="roomCode">string</param>
        public void UpdateSuccessByVn(string vn, string roomCode)
        {
            // Same as UpdateStatusId with '3', so the success time is logged as well.
            this.UpdateStatusId(vn, roomCode, "3");
        }

        /// <summary>
        /// UpdateServiceStatus
        /// </summary>
        /// <param name="Id">string</param>
        /// <param name="roomCode">string</param>
        /// <param name="statusName">string</param>
        /// <param name="time">string</param>
        public void UpdateServiceStatus(string Id, string roomCode, string statusName, string time)
        {
            // Renames and retimes the entry identified by status_id and room, and stamps it with
            // today's date.
            this.conn.PeldevioSqlCommand("UPDATE service_status_er SET time='" + this.SqlValue(time) + "',status_name = '" + this.conn.ReplaceStringToSql(statusName) + "',date = curdate() WHERE status_id='" + this.SqlValue(Id) + "' AND room_code='" + this.SqlValue(roomCode) + "';");
        }

        /// <summary>
        /// DeleteQueueOld
        /// </summary>
        public void DeleteQueueOld()
        {
            // Two statements in one command remove every er_queue row and every er_queue_call row
            // whose date is not today, subject also to the vn and queue_call_id conditions.
            this.conn.PeldevioSqlCommand("DELETE FROM er_queue WHERE date!=CURDATE() AND vn!='0';DELETE FROM er_queue_call WHERE date!=CURDATE() AND queue_call_id!='0';");
        }

        /// <summary>
        /// DeleteServiceName
        /// </summary>
        /// <param name="Id">string</param>
        /// <param name="roomCode">string</param>
        /// <param name="statusName">string</param>
        public void DeleteServiceName(string Id, string roomCode, string statusName)
        {
            // Deletes only when status_id, room_code and status_name all match, so a name that
            // differs from the stored one removes nothing.
            this.conn.PeldevioSqlCommand("DELETE FROM service_status_er WHERE status_id='" + this.SqlValue(Id) + "' AND room_code='" + this.SqlValue(roomCode) + "' AND status_name='" + this.conn.ReplaceStringToSql(statusName) + "'; ");
        }

   
    } // SharedErQueue
} // SharedClass.MivoLio
