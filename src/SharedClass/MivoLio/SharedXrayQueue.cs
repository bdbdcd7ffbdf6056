/*
 * Keeps the day's X-ray queues in the Peldevio database and reads them back for screens and
 * counters. One instance holds one queue row's values in its properties, and also carries the
 * methods that build lists of new instances, one per returned row. LoadInsertXrayQueue copies
 * pending X-ray orders, joined to their OPD queue data, into xray_queue, and LoadUpdateSuccess
 * later sets finished orders to status 3. InsertXrayGenQueue puts a patient who is already in
 * xray_queue into a per-room queue (xray_gen_queue), numbered per type and ordered by the type's
 * priority. The Update methods move rows through status 1 (waiting), 2 (called) and 3 (done) and
 * stamp the matching times in the queue log. Most read methods log an exception and return an
 * empty list or a blank object, so a failure looks the same to a caller as finding no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SharedClass.MivoLio
{
    public class SharedXrayQueue
    {
        /// <summary>
        /// Each instance gets its own connection helper and patient helper, including every row
        /// object that a list method creates. Methods assign query results to conn.dataSql and then
        /// loop over its rows.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        SharedPatientData sharedPatientData = new SharedPatientData();

        /// <summary>
        /// Every value is kept as a string, counts and times included, exactly as ToString() gives
        /// it from the DataRow. A property that a query does not fill stays null.
        /// </summary>
        private string vn;
        private string hn;
        private string roomCode;
        private string categoryName;
        private string qnumber;
        private string queueType;
        private string cid;
        private string pname;
        private string fname;
        private string lname;
        private string fullname;
        private string sex;
        private string priorityOpdId;
        private string priorityName;
        private string statusId;
        private string statusName;
        private string statusLabSuccess;
        private string statusLab;
        private string colorCode;
        private string cssColor;
        private string time;
        private string countQueueWait;
        private string date;
        private string visitTime;
        private string statusOpenVn;
        private string orderTime;
        private string coler;
        private string name;
        private string statusRoomName;
        private string counter_id;
        private string counter1;
        private string counter2;
        private string counter3;
        private string counter4;
        private string counter5;
        private string rx_user;
        private string type;
        private string priority;
        private string priorityRxId;
        private string id;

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

        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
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

        public string Cid
        {
            get { return cid; }
            set { cid = value; }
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

        /// <summary>
        /// Built by the read methods as pname + fname, then a space, then lname, with no space
        /// after pname.
        /// </summary>
        public string Fullname
        {
            get { return fullname; }
            set { fullname = value; }
        }

        public string Sex
        {
            get { return sex; }
            set { sex = value; }
        }

        public string PriorityOpdId
        {
            get { return priorityOpdId; }
            set { priorityOpdId = value; }
        }

        public string PriorityName
        {
            get { return priorityName; }
            set { priorityName = value; }
        }

        public string StatusId
        {
            get { return statusId; }
            set { statusId = value; }
        }

        public string StatusName
        {
            get { return statusName; }
            set { statusName = value; }
        }

        public string StatusLabSuccess
        {
            get { return statusLabSuccess; }
            set { statusLabSuccess = value; }
        }

        public string StatusLab
        {
            get { return statusLab; }
            set { statusLab = value; }
        }

        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
        }

        public string CssColor
        {
            get { return cssColor; }
            set { cssColor = value; }
        }

        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Filled only by the single-row lookups. It holds the count from CountQueueWaitByVn or
        /// CountGenQueueWaitByVn when the row's status is 1, and "0" in every other case.
        /// </summary>
        public string CountQueueWait
        {
            get { return countQueueWait; }
            set { countQueueWait = value; }
        }

        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        public string VisitTime
        {
            get { return visitTime; }
            set { visitTime = value; }
        }

        public string StatusOpenVn
        {
            get { return statusOpenVn; }
            set { statusOpenVn = value; }
        }

        public string QueueType
        {
            get { return queueType; }
            set { queueType = value; }
        }

        public string OrderTime
        {
            get { return orderTime; }
            set { orderTime = value; }
        }

        /// <summary>
        /// Coler and Name come from the xray_type row whose priority matches. They are filled by
        /// GetSharedXrayQueuesByRoom and GetGenQueueXrayTypy.
        /// </summary>
        public string Coler
        {
            get { return coler; }
            set { coler = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string StatusRoomName
        {
            get { return statusRoomName; }
            set { statusRoomName = value; }
        }

        /// <summary>
        /// Counter_id holds the xray_room column, not a counter value. Counter1 to Counter5 are the
        /// five counter columns of one xray_room_counter row.
        /// </summary>
        public string Counter_id
        {
            get { return counter_id; }
            set { counter_id = value; }
        }

        public string Counter1
        {
            get { return counter1; }
            set { counter1 = value; }
        }

        public string Counter2
        {
            get { return counter2; }
            set { counter2 = value; }
        }

        public string Counter3
        {
            get { return counter3; }
            set { counter3 = value; }
        }

        public string Counter4
        {
            get { return counter4; }
            set { counter4 = value; }
        }

        public string Counter5
        {
            get { return counter5; }
            set { counter5 = value; }
        }

        public string Rx_user
        {
            get { return rx_user; }
            set { rx_user = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public string PriorityRxId
        {
            get { return priorityRxId; }
            set { priorityRxId = value; }
        }

        /// <summary>
        /// Holds the xray_gen_queue id, which UpdateStatusGenqueueId and UpdateStatusIdByGenQ need.
        /// GetSharedXrayGenStatusByRoom puts an xray_type id here instead.
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        //XrayQueueAll
        public List<SharedXrayQueue> GetSharedXrayQueuesAll(string statusId, string searchPt)
        {
            // Returns today's open xray_queue rows, joined to their status, priority and colour,
            // capped at 60.
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {
                string sqlWhere = "";
                string groupBy = "";

                // A search text takes the place of the status filter, so a search also finds
                // finished rows. The search matches hn, category, qnumber and fname joined into
                // one string, so "A12" matches category A with qnumber 12. Searched results are
                // grouped by category and qnumber, which leaves one row per queue number.
                if (!string.IsNullOrEmpty(searchPt))
                {
                    sqlWhere = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(searchPt) + "%' ";
                    groupBy = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    // With no search, finished rows (status 3) are hidden. Passing "3" shows only
                    // the finished rows, and any other statusId value gives the default.
                    sqlWhere = " AND q.status_id !='3' ";
                    if (statusId == "3")
                    {
                        sqlWhere = " AND q.status_id='3' ";
                    }
                }

                // The inner joins drop any row that lacks a status, a priority or a priority
                // colour. Rows sort by status descending, so called rows (2) come before waiting
                // rows (1). Within that, a higher priority_opd_id comes first, then earlier time,
                // then qnumber, then visit time.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,p.priority_name,pc.color_code,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM xray_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                        INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' " + sqlWhere + " " + groupBy + @"
                        ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 60;");

                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // Looks up the queue type once for each row, so one list costs one extra
                    // lookup per row.
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    list.Add(new SharedXrayQueue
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
                        StatusId = dr["status_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        PriorityOpdId = dr["priority_opd_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        Time = dr["_time"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                // On any failure the rows added so far are returned, which may be none.
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        //XrayQueueWaitApp
        public List<SharedXrayQueue> GetSharedXrayQueuesWaitApp()
        {
            // Returns the unfinished open rows shown by the waiting display. The sort matches
            // GetSharedXrayQueuesAll except that visit_time is not used to break ties.
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                // Reads this computer's client-service settings by machine name, so each display
                // can have its own row limit.
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());

                // An empty LimitQueue falls back to 30. The value is placed into the LIMIT clause
                // as it is, so it must be an integer.
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,s.css_color,p.priority_name,pc.color_code,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                    FROM xray_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id!='3'
                    ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber LIMIT " + limitQueue + @";
                    ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    list.Add(new SharedXrayQueue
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
                        StatusId = dr["status_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        PriorityOpdId = dr["priority_opd_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        Time = dr["_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        //XrayQueueByVn
        public SharedXrayQueue GetSharedXrayQueueByVn(string vn)
        {
            // Looks up one open xray_queue row by vn. If no row matches, the returned object has
            // null fields, which InsertXrayGenQueue checks through Vn. If several rows match, the
            // last one overwrites the earlier ones.
            SharedXrayQueue sharedXrayQueue = new SharedXrayQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM xray_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + vn + "' AND q.status_open_vn='1';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // Only waiting rows (status 1) get a count of the patients ahead of them. Rows
                    // that are called or done report "0".
                    string countQueueWait = "0";
                    if (dr["status_id"].ToString() == "1")
                    {
                        countQueueWait = CountQueueWaitByVn(dr["priority_opd_id"].ToString(), dr["_time"].ToString(), dr["qnumber"].ToString(), dr["_visit_time"].ToString());
                    }

                    sharedXrayQueue.Hn = dr["hn"].ToString();
                    sharedXrayQueue.Vn = dr["vn"].ToString();
                    sharedXrayQueue.CategoryName = dr["category_name"].ToString();
                    sharedXrayQueue.Qnumber = dr["qnumber"].ToString();
                    sharedXrayQueue.QueueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    sharedXrayQueue.Pname = dr["pname"].ToString();
                    sharedXrayQueue.Fname = dr["fname"].ToString();
                    sharedXrayQueue.Lname = dr["lname"].ToString();
                    sharedXrayQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedXrayQueue.StatusId = dr["status_id"].ToString();
                    sharedXrayQueue.StatusName = dr["status_name"].ToString();
                    sharedXrayQueue.Sex = dr["sex"].ToString();
                    sharedXrayQueue.VisitTime = dr["_visit_time"].ToString();
                    sharedXrayQueue.Cid = dr["cid"].ToString();
                    sharedXrayQueue.CountQueueWait = countQueueWait;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedXrayQueue;
        }

        //XrayGenQueueByVnDesc
        public SharedXrayQueue GetSharedXrayGenQueueByVnDesc(string vn)
        {
            // Same as GetSharedXrayQueueByVn, but it reads xray_gen_queue. Because a vn can have
            // several rows there, it takes the newest row by id. QueueType comes from the stored
            // queue_type column and not from a patient lookup.
            SharedXrayQueue sharedXrayQueue = new SharedXrayQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM xray_gen_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + vn + "' AND q.status_open_vn='1' ORDER BY q.id DESC LIMIT 1;");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    string countQueueWait = "0";
                    if (dr["status_id"].ToString() == "1")
                    {
                        // The count ahead is worked out inside the row's own room, using the
                        // gen-queue order (see CountGenQueueWaitByVn).
                        countQueueWait = CountGenQueueWaitByVn(dr["room_code"].ToString(), dr["priority"].ToString(), dr["_time"].ToString(), dr["qnumber"].ToString(), dr["_visit_time"].ToString());
                    }

                    sharedXrayQueue.Hn = dr["hn"].ToString();
                    sharedXrayQueue.Vn = dr["vn"].ToString();
                    sharedXrayQueue.CategoryName = dr["category_name"].ToString();
                    sharedXrayQueue.Qnumber = dr["qnumber"].ToString();
                    sharedXrayQueue.QueueType = dr["queue_type"].ToString();
                    sharedXrayQueue.Pname = dr["pname"].ToString();
                    sharedXrayQueue.Fname = dr["fname"].ToString();
                    sharedXrayQueue.Lname = dr["lname"].ToString();
                    sharedXrayQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedXrayQueue.StatusId = dr["status_id"].ToString();
                    sharedXrayQueue.StatusName = dr["status_name"].ToString();
                    sharedXrayQueue.Sex = dr["sex"].ToString();
                    sharedXrayQueue.VisitTime = dr["_visit_time"].ToString();
                    sharedXrayQueue.Cid = dr["cid"].ToString();
                    sharedXrayQueue.CountQueueWait = countQueueWait;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedXrayQueue;
        }

        //XrayQueueByHnOrQueue
        public SharedXrayQueue GetXrayQueueByHnOrQueue(string search, bool useHn)
        {
            // Finds an xray_queue row by exact hn, or by category_name and qnumber joined together
            // (for example "B" and 7 give "B7"). There is no date or open-visit filter, so rows
            // from earlier days count as well; the last row read wins.
            SharedXrayQueue sharedXrayQueue = new SharedXrayQueue();
            try
            {
                string sqlWhere = "";
                if (useHn)
                {
                    sqlWhere = " q.hn='" + conn.ReplaceStringToSql(search) + "' ";
                }
                else
                {
                    sqlWhere = " CONCAT(q.category_name,q.qnumber)='" + conn.ReplaceStringToSql(search) + "' ";
                }
                // Only these six fields are copied. All other properties stay null.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM xray_queue q 
                    WHERE " + sqlWhere + ";");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    sharedXrayQueue.Hn = dr["hn"].ToString();
                    sharedXrayQueue.Vn = dr["vn"].ToString();
                    sharedXrayQueue.CategoryName = dr["category_name"].ToString();
                    sharedXrayQueue.Qnumber = dr["qnumber"].ToString();
                    sharedXrayQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedXrayQueue.StatusId = dr["status_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedXrayQueue;
        }

        //XrayQueueQueueWait
        public List<SharedXrayQueue> GetSharedXrayQueuesQueueWait()
        {
            // Returns the next ten waiting open rows for today, in the same priority order as the
            // main list.
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {
                // The colour is a LEFT JOIN, so a priority with no colour still shows, with an
                // empty ColorCode. The priority join is an inner join, so a row with an unknown
                // priority_opd_id is dropped.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*,pc.color_code 
                    FROM xray_queue q 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                    ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 10; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    list.Add(new SharedXrayQueue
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
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        //XrayGenQueueQueueWait
        public List<SharedXrayQueue> GetSharedXrayQueuesGenQueueWait(string roomCode)
        {
            // Returns the next ten waiting rows for one room from xray_gen_queue. Here a lower
            // priority value is served first, which is the reverse of xray_queue.
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*
                    FROM xray_gen_queue q 
                    WHERE q.date=CURDATE() AND q.room_code='" + roomCode + @"'
                    AND q.status_id='1' 
                    AND q.status_open_vn='1'
                    ORDER BY q.priority ASC,q.time,q.qnumber,q.visit_time LIMIT 10; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // QueueType puts the category before the formatted number saved by
                    // InsertXrayGenQueue, giving a label such as the category letter followed by
                    // that number.
                    list.Add(new SharedXrayQueue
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

        //XrayQueue_CountQueueWait
        public string CountQueueWaitByVn(string priorityOpdId, string time, string qnumber, string visitTime)
        {
            // Returns the count as a string from the single field cc. Errors are not caught here.
            return conn.PeldevioSelectField(@"
                SELECT COUNT(*) AS cc
                FROM xray_queue q 
                WHERE q.status_id='1' AND q.date=CURDATE()
                AND (q.priority_opd_id > '" + priorityOpdId + @"' 
                OR (q.time < '" + time + "' AND q.priority_opd_id='" + priorityOpdId + @"')
                OR (q.time='" + time + "' AND q.priority_opd_id='" + priorityOpdId + "' AND q.qnumber<'" + qnumber + @"')
                OR (q.time='" + time + "' AND q.priority_opd_id='" + priorityOpdId + "' AND q.qnumber='" + qnumber + "' AND q.visit_time<'" + visitTime + @"')
                );", "cc");
        }

        // XrayQueueLog
        public List<SharedXrayQueue> GetQueueLog()
        {
            // Returns today's xray_queue rows whose vn, status, priority and open flag, joined
            // together, are not yet in today's xray_queue_log. Each new status or priority
            // therefore shows up again, so the caller can log it.
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {
                // Date and times are formatted on the server so that the strings have a fixed
                // yyyy-MM-dd and HH:mm:ss shape.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,DATE_FORMAT(q.date,'%Y-%m-%d') AS _date,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM xray_queue q 
                    WHERE q.date=CURDATE() AND CONCAT(q.vn,q.status_id,q.priority_opd_id,q.status_open_vn) 
                    NOT IN(SELECT CONCAT(l.vn,l.status_id,l.priority_opd_id,l.status_open_vn) 
                    FROM xray_queue_log l WHERE l.date=CURDATE()) 
                    ORDER BY q.time;
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayQueue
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
                        PriorityOpdId = dr["priority_opd_id"].ToString(),
                        StatusOpenVn = dr["status_open_vn"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        //CountQueueXrayAll
        public string CountQueueXrayAll()
        {
            return conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM xray_queue q WHERE q.date=CURDATE(); ", "cc");
        }

        //CountQueueXraySuccess
        public string CountQueueXraySuccess()
        {
            return conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM xray_queue q WHERE q.date=CURDATE() AND q.status_id='3'; ", "cc");
        }

        //CountQueueXrayWait
        public string CountQueueXrayWait()
        {
            return conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM xray_queue q WHERE q.date=CURDATE() AND q.status_id!='3'; ", "cc");
        }

        #region update
        /// <summary>
        /// Copies new X-ray orders from the HIS into xray_queue. It inserts one row per vn that is
        /// not there yet, using the patient's OPD queue data.
        /// </summary>
        public void LoadInsertXrayQueue()
        {
            try
            {
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
                SharedClass.His.SharedXrayHead sharedXrayHead = new SharedClass.His.SharedXrayHead();
                List<SharedClass.His.SharedXrayHead> ListXrayHead = sharedXrayHead.GetSharedXrayHeadsAll();
                foreach (var sXrayHead in ListXrayHead)
                {
                    // Skips any vn that already has a row. The check has no date, so it relies on
                    // DeleteQueueOld clearing earlier days.
                    string checkInsertQueue = conn.PeldevioSelectField("SELECT x.vn FROM xray_queue x WHERE x.vn='" + sXrayHead.Vn + "';", "vn");
                    if (string.IsNullOrEmpty(checkInsertQueue))
                    {
                        // An order whose visit has no OPD queue entry gets no row. It is checked
                        // again on the next call.
                        sharedOpdQueue = sharedOpdQueue.GetSharedOpdQueueByVn(sXrayHead.Vn);
                        if (!string.IsNullOrEmpty(sharedOpdQueue.Vn))
                        {
                            // New rows start at status 1 with the order date and time from the
                            // HIS. Qnumber and PriorityOpdId are written without quotes, so they
                            // must be numeric and not empty, or the insert fails and the exception
                            // is logged.
                            conn.PeldevioSqlCommand(@"INSERT INTO xray_queue(vn, hn, category_name, qnumber, cid, pname, fname, 
                                lname, sex, date, time, visit_time, status_id, priority_opd_id) VALUES(
                                '" + sXrayHead.Vn + @"',
                                '" + sXrayHead.Hn + @"',
                                '" + sharedOpdQueue.CategoryName + @"',
                                " + sharedOpdQueue.Qnumber + @",
                                '" + sharedOpdQueue.Cid + @"',
                                '" + conn.ReplaceStringToSql(sharedOpdQueue.Pname) + @"',
                                '" + conn.ReplaceStringToSql(sharedOpdQueue.Fname) + @"',
                                '" + conn.ReplaceStringToSql(sharedOpdQueue.Lname) + @"',
                                '" + sharedOpdQueue.Sex + @"',
                                '" + sXrayHead.OrderDate + @"',
                                '" + sXrayHead.OrderTime + @"',
                                '" + sharedOpdQueue.VisitTime + @"',
                                1,
                                " + sharedOpdQueue.PriorityOpdId + @"
                                );");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop at that order. Orders before it remain inserted.
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Sets today's unfinished open rows to status 3 once the HIS reports their X-ray as
        /// finished ("Y").
        /// </summary>
        public void LoadUpdateSuccess()
        {
            try
            {
                SharedClass.His.SharedXrayHead sXrayHead = new SharedClass.His.SharedXrayHead();
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM xray_queue q 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' 
                    AND q.status_id!='3';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // Makes one HIS lookup per unfinished row.
                    sXrayHead = sXrayHead.GetStatusXraySuccessByVn(dr["vn"].ToString());
                    if (sXrayHead.StatusXraySuccess == "Y")
                    {
                        // Going through UpdateStatusId also stamps the success time in the queue
                        // log.
                        UpdateStatusId(dr["vn"].ToString(), "3");
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        #endregion

        #region update status id
        /// <summary>
        /// Sets the status of every xray_queue row with this vn. statusId goes into the SQL without
        /// quotes, so it must be a number. Moving to 2 also stamps the call time in the log, and
        /// moving to 3 stamps the success time. Other values change only the table.
        /// </summary>
        public void UpdateStatusId(string vn, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE xray_queue SET status_id=" + statusId + " WHERE vn='" + vn + "'; ");
            SharedXrayQueueLog sharedXrayQueueLog = new SharedXrayQueueLog();
            if (statusId == "2")
            {
                sharedXrayQueueLog.UpdateTimeCall(vn);
            }
            else if (statusId == "3")
            {
                sharedXrayQueueLog.UpdateTimeSuccess(vn);
            }
        }

        /// <summary>
        /// Works like UpdateStatusId on xray_gen_queue, but it updates the one row chosen by id.
        /// The log is still stamped by vn.
        /// </summary>
        public void UpdateStatusGenqueueId(string vn, string statusId, string id)
        {
            conn.PeldevioSqlCommand("UPDATE xray_gen_queue SET status_id=" + statusId + " WHERE id='" + id + "'; ");
            SharedXrayQueueLog sharedXrayQueueLog = new SharedXrayQueueLog();
            if (statusId == "2")
            {
                sharedXrayQueueLog.UpdateTimeCall(vn);
            }
            else if (statusId == "3")
            {
                sharedXrayQueueLog.UpdateTimeSuccess(vn);
            }
        }

        /// <summary>
        /// Marks one gen-queue row as done (status 3) and stamps its success time.
        /// </summary>
        public void UpdateGenSuccess(string vn, string id)
        {
            UpdateStatusGenqueueId(vn, "3", id);
        }

        /// <summary>
        /// Marks every xray_queue row for the vn as done and stamps the success time. roomCode is
        /// not used in the update.
        /// </summary>
        public void UpdateSuccess(string vn, string roomCode)
        {
            UpdateStatusId(vn, "3");
        }

        /// <summary>
        /// Changes the priority of the vn's rows. The new priority changes the order of the lists
        /// and the waiting counts, and it gives a new log key for GetQueueLog. The value is written
        /// without quotes, so it must be numeric.
        /// </summary>
        public void UpdatePriority(string vn, string priorityOpdId)
        {
            conn.PeldevioSqlCommand("UPDATE xray_queue SET priority_opd_id=" + priorityOpdId + " WHERE vn='" + vn + "'; ");
        }
        #endregion

        /// <summary>
        /// Deletes rows not dated today from xray_queue and xray_queue_call in one command. Rows
        /// with vn '0' or queue_call_id '0' are kept.
        /// </summary>
        public void DeleteQueueOld()
        {
            conn.PeldevioSqlCommand(@"
                    DELETE FROM xray_queue WHERE date!=CURDATE() AND vn!='0';
                    DELETE FROM xray_queue_call WHERE date!=CURDATE() AND queue_call_id<>'0'; ");
        }

        /// <summary>
        /// Returns up to 60 of today's open gen-queue rows for one room. It filters and sorts like
        /// GetSharedXrayQueuesAll, but it serves a lower priority first.
        /// </summary>
        public List<SharedXrayQueue> GetSharedXrayQueuesByRoom(string search, string statusId, string roomCode, string typeQueue)
        {
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {

                string sqlWhere = "";
                if (!string.IsNullOrEmpty(search))
                {
                    sqlWhere = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                }
                else
                {
                    // As in GetSharedXrayQueuesAll, a search text replaces the status filter.
                    // Without one, "3" shows only finished rows and any other value hides them.
                    sqlWhere = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        sqlWhere = " AND q.status_id='3' ";
                    }
                }

                string sqlType = "";
                if (!string.IsNullOrEmpty(typeQueue))
                {
                    // typeQueue limits the rows to one category, which is the xray_type type that
                    // InsertXrayGenQueue writes as category_name.
                    sqlType = "  AND q.category_name='" + typeQueue + "' ";
                }

                // xray_type is joined on priority alone, so a row appears once for each xray_type
                // row with the same priority, whatever the room. A row with no match does not
                // appear at all.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time,pt.coler,pt.name
                        FROM xray_gen_queue q   
                        INNER JOIN xray_type pt ON pt.priority = q.priority
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.room_code ='" + roomCode + @"'
                        AND q.status_open_vn='1' " + sqlWhere + " " + sqlType + @"
                        ORDER BY q.status_id DESC,q.priority ASC, q.time,q.qnumber,q.visit_time LIMIT 60;");

                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayQueue
                    {
                        Id = dr["id"].ToString(),
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = dr["queue_type"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        OrderTime = dr["_time"].ToString(),
                        Coler = dr["coler"].ToString(),
                        Name = dr["name"].ToString(),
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
        /// Returns the counter settings saved for one user and X-ray room, one object per matching
        /// row. The given user is copied into Rx_user.
        /// </summary>
        public List<SharedXrayQueue> GetSharedXrayRoomCounter(string user, string xrayRoom)
        {
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {

                conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT wt.xray_room,wt.counter1,wt.counter2,wt.counter3,wt.counter4,wt.counter5  
                        FROM xray_room_counter wt  
                        WHERE wt.user_id='" + user + @"'  
                        AND wt.xray_room='" + xrayRoom + "';");


                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayQueue
                    {
                        Counter_id = dr["xray_room"].ToString(),
                        Counter1 = dr["counter1"].ToString(),
                        Counter2 = dr["counter2"].ToString(),
                        Counter3 = dr["counter3"].ToString(),
                        Counter4 = dr["counter4"].ToString(),
                        Counter5 = dr["counter5"].ToString(),
                        Rx_user = user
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
        /// Despite its name, this searches xray_queue, not xray_gen_queue. It finds today's first
        /// row for the hn and fills only Vn, Hn and Fullname.
        /// </summary>
        public SharedXrayQueue GetSharedXrayGenQueueByHnOrQueue(string hn)
        {
            SharedXrayQueue sharedXrayQueue = new SharedXrayQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT opd.* FROM xray_queue opd WHERE opd.hn='" + conn.ReplaceStringToSql(hn) + "' AND opd.date=curdate() LIMIT 1");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    sharedXrayQueue.Vn = dr["vn"].ToString();
                    sharedXrayQueue.Hn = dr["hn"].ToString();
                    sharedXrayQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedXrayQueue;
        }

        /// <summary>
        /// Reads one open gen-queue row by both vn and id, with the room-scoped waiting count for a
        /// row at status 1. If nothing matches it returns an object with null fields.
        /// </summary>
        public SharedXrayQueue GetSharedXrayGenQueueByVn(string vn, string id)
        {
            SharedXrayQueue sharedXrayQueue = new SharedXrayQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM xray_gen_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + vn + "' AND q.id='" + id + "' AND q.status_open_vn='1';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    string countQueueWait = "0";
                    if (dr["status_id"].ToString() == "1")
                    {
                        countQueueWait = CountGenQueueWaitByVn(dr["room_code"].ToString(), dr["priority"].ToString(), dr["_time"].ToString(), dr["qnumber"].ToString(), dr["_visit_time"].ToString());
                    }

                    sharedXrayQueue.Id = dr["id"].ToString();
                    sharedXrayQueue.Hn = dr["hn"].ToString();
                    sharedXrayQueue.Vn = dr["vn"].ToString();
                    sharedXrayQueue.CategoryName = dr["category_name"].ToString();
                    sharedXrayQueue.Qnumber = dr["qnumber"].ToString();
                    sharedXrayQueue.QueueType = dr["queue_type"].ToString();
                    sharedXrayQueue.Pname = dr["pname"].ToString();
                    sharedXrayQueue.Fname = dr["fname"].ToString();
                    sharedXrayQueue.Lname = dr["lname"].ToString();
                    sharedXrayQueue.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedXrayQueue.StatusId = dr["status_id"].ToString();
                    sharedXrayQueue.StatusName = dr["status_name"].ToString();
                    sharedXrayQueue.Sex = dr["sex"].ToString();
                    sharedXrayQueue.VisitTime = dr["_visit_time"].ToString();
                    sharedXrayQueue.Cid = dr["cid"].ToString();
                    sharedXrayQueue.CountQueueWait = countQueueWait;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedXrayQueue;
        }

        /// <summary>
        /// Counts today's waiting gen-queue rows in the same room that are served before the given
        /// row. A row comes first if it has a lower priority, or the same priority and an earlier
        /// time, or then a lower qnumber, or then an earlier visit_time. For example, a row at
        /// priority 1 is ahead of any row at priority 2, whatever their times. Only roomCode is
        /// escaped.
        /// </summary>
        public string CountGenQueueWaitByVn(string roomCode, string priority, string time, string qnumber, string visitTime)
        {
            return conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM xray_gen_queue q 
                    WHERE q.status_id='1' AND q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"'
                    AND (q.priority < '" + priority + @"' 
                    OR (q.priority='" + priority + "' AND q.time < '" + time + @"')
                    OR (q.priority='" + priority + "' AND q.time='" + time + "' AND q.qnumber < '" + qnumber + @"')
                    OR (q.priority='" + priority + "' AND q.time='" + time + "' AND q.qnumber = '" + qnumber + "' AND q.visit_time<'" + visitTime + @"')
                    );", "cc");
        }

        /// <summary>
        /// Lists the queue types set up for a room, lowest priority value first. Type becomes the
        /// category and qnumber series in InsertXrayGenQueue.
        /// </summary>
        public List<SharedXrayQueue> GetGenQueueXrayTypy(string roomCode)
        {
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.* FROM xray_type p WHERE p.room ='" + roomCode + "' ORDER BY p.priority ASC");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayQueue
                    {
                        Type = dr["type"].ToString(),
                        Priority = dr["priority"].ToString(),
                        Coler = dr["coler"].ToString(),
                        Name = dr["name"].ToString()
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
        /// Adds a patient who already has an open xray_queue row to a room's gen queue and writes a
        /// matching log entry. It returns an empty string on success, and a message when an
        /// argument is empty or the vn is not found.
        /// </summary>
        public string InsertXrayGenQueue(string vn, string xrayTypePriority, string roomCode)
        {
            string resultMessage = "";
            if (string.IsNullOrEmpty(vn))
            {
                resultMessage = "กรุณาระบุ Vn";
            }
            else if (string.IsNullOrEmpty(xrayTypePriority))
            {
                resultMessage = "กรุณาระบุ ประเภทคิว";
            }
            else if (string.IsNullOrEmpty(roomCode))
            {
                resultMessage = "กรุณาระบุ ห้อง";
            }
            else
            {
                SharedXrayQueue sharedXrayQueue = new SharedXrayQueue();
                // The lookup has no date filter, so any open xray_queue row for the vn is enough.
                sharedXrayQueue = sharedXrayQueue.GetSharedXrayQueueByVn(vn);
                if (!string.IsNullOrEmpty(sharedXrayQueue.Vn))
                {
                    SharedXrayQueueType sharedXrayQueueType = new SharedXrayQueueType();
                    // Finds the room's queue type by its priority value. Its Type sets the
                    // category and the numbering series, and its Priority sets the serving order.
                    sharedXrayQueueType = sharedXrayQueueType.GetXrayTypeById(xrayTypePriority, roomCode);

                    // Numbers run separately for each type and each day, for example the fifth B
                    // entry today gets 5. The displayed form is made by conn's formatter.
                    string qnumber = GenQnumber(sharedXrayQueueType.Type);
                    string fqnumber = conn.GetFormatQnumber(qnumber);

                    // The row starts waiting (status 1), stamped with the server's current date
                    // and time. qnumber and Priority go in without quotes, so both must be
                    // numeric.
                    conn.PeldevioSqlCommand(@"INSERT INTO xray_gen_queue(vn, hn, room_code,category_name, qnumber, cid, pname, fname, lname, 
                            sex, date, time, visit_time, status_id,priority,queue_type) VALUES(
                            '" + sharedXrayQueue.Vn + @"',
                            '" + sharedXrayQueue.Hn + @"',
                            '" + roomCode + @"',
                            '" + sharedXrayQueueType.Type + @"',
                            " + qnumber + @",
                            '" + sharedXrayQueue.Cid + @"',
                            '" + conn.ReplaceStringToSql(sharedXrayQueue.Pname) + @"',
                            '" + conn.ReplaceStringToSql(sharedXrayQueue.Fname) + @"',
                            '" + conn.ReplaceStringToSql(sharedXrayQueue.Lname) + @"',
                            '" + sharedXrayQueue.Sex + @"',
                            CURDATE(),
                            CURTIME(),
                            '" + sharedXrayQueue.VisitTime + @"',
                            1,
                            " + sharedXrayQueueType.Priority + @",
                            '" + fqnumber + @"');
                        ");

                    // The log entry gets its date and time from a second server read, so they can
                    // differ slightly from the CURDATE()/CURTIME() values in the queue row.
                    string date = conn.GetCurDatePeldevio();
                    string time = conn.GetCurTimePeldevio();
                    SharedXrayQueueLog sXrayQueueLog = new SharedXrayQueueLog();
                    sXrayQueueLog.Insert(sharedXrayQueue.Vn, sharedXrayQueue.Hn, roomCode, sharedXrayQueueType.Type, qnumber,
                        sharedXrayQueue.Cid, sharedXrayQueue.Pname, sharedXrayQueue.Fname, sharedXrayQueue.Lname, sharedXrayQueue.Sex,
                        date, time, sharedXrayQueue.VisitTime, "1", "1", "NULL", "NULL");
                }
                else
                {
                    resultMessage = "ไม่พบ Vn";
                }
            }
            return resultMessage;
        }

        /// <summary>
        /// Returns the next number for a type today: one more than the highest qnumber so far, or 1
        /// when there is none. For example, if numbers 1 to 4 exist, it returns "5".
        /// </summary>
        protected string GenQnumber(string type)
        {
            string qnumber = conn.PeldevioSelectField("SELECT COALESCE(MAX(r.qnumber + 1),1) AS _qnumber FROM xray_gen_queue r WHERE r.category_name='" + type + "' AND r.date=curdate();", "_qnumber");
            if (qnumber == "" || qnumber == null)
            {
                qnumber = "0";
            }
            // Formats the value as a whole number with no decimals, so a result such as "5.0"
            // becomes "5". Text that is not a number throws here, and the exception goes to the
            // caller.
            qnumber = String.Format("{0:0}", Convert.ToDouble(qnumber));
            return qnumber;
        }

        /// <summary>
        /// Pads a queue number with leading zeros to four characters, for example "7" to "0007" and
        /// "123" to "0123". Numbers of four or more characters, and null or empty input, are
        /// returned unchanged.
        /// </summary>
        public string GetFormatQnumber(string qnumber)
        {
            try
            {
                if (!string.IsNullOrEmpty(qnumber))
                {
                    // The number of zeros needed is four minus the current length. Since the input
                    // is not empty, only the cases for 1 to 3 zeros can match.
                    int index = Int32.Parse("4") - qnumber.Length;
                    switch (index)
                    {
                        case 1:
                            qnumber = "0" + qnumber;
                            break;
                        case 2:
                            qnumber = "00" + qnumber;
                            break;
                        case 3:
                            qnumber = "000" + qnumber;
                            break;
                        case 4:
                            qnumber = "0000" + qnumber;
                            break;
                        case 5:
                            qnumber = "00000" + qnumber;
                            break;
                        case 6:
                            qnumber = "000000" + qnumber;
                            break;
                        case 7:
                            qnumber = "0000000" + qnumber;
                            break;
                        case 8:
                            qnumber = "00000000" + qnumber;
                            break;
                        case 9:
                            qnumber = "000000000" + qnumber;
                            break;
                        case 10:
                            qnumber = "0000000000" + qnumber;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return qnumber;
        }

        /// <summary>
        /// Returns up to 60 unfinished open gen-queue rows for one room. Unlike
        /// GetSharedXrayQueuesByRoom, the status filter stays on when searching, and rows sort by
        /// status, time, qnumber and visit time with no priority.
        /// </summary>
        public List<SharedXrayQueue> GetSharedXrayQueueWaitByRoomAndType(string roomCode, string type, string search)
        {
            List<SharedXrayQueue> list = new List<SharedXrayQueue>();
            try
            {
                string sqlType = "";
                // This literal is treated like an empty type, so it adds no category filter.
                if (type == "กรุณาเลือก")
                {
                    sqlType = "";
                }
                else if (string.IsNullOrEmpty(type))
                {
                    sqlType = "";
                }
                else
                {
                    sqlType = "AND q.category_name='" + type + "' ";
                }
                string sqlWhere = "";

                if (!string.IsNullOrEmpty(search))
                {
                    // The search looks at hn, category, the formatted queue_type and fname, so the
                    // displayed label of category plus formatted number can be matched.
                    sqlWhere = " AND CONCAT(q.hn,q.category_name,q.queue_type,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM xray_gen_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.room_code ='" + roomCode + @"'
                        AND q.status_open_vn='1' AND q.status_id!='3' " + sqlType + " " + sqlWhere + @"
                        ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT 60;");

                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayQueue
                    {
                        Id = dr["id"].ToString(),
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = dr["category_name"].ToString() + dr["queue_type"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        OrderTime = dr["_time"].ToString(),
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
        /// Looks up the xray_type id for a room and a priority value, which arrives in the
        /// parameter named id. The result goes into Id; when there is no match, Id stays null.
        /// </summary>
        public SharedXrayQueue GetSharedXrayGenStatusByRoom(string roomCode, string id)
        {
            SharedXrayQueue sharedXrayQueue = new SharedXrayQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT id FROM xray_type WHERE room='" + roomCode + "' AND priority = '" + id + "';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    sharedXrayQueue.Id = dr["id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedXrayQueue;
        }

        /// <summary>
        /// Does the same steps as UpdateStatusGenqueueId: it updates one gen-queue row by id, then
        /// stamps the call time for status 2 or the success time for status 3 in the log, by vn.
        /// </summary>
        public void UpdateStatusIdByGenQ(string vn, string statusId, string id)
        {
            conn.PeldevioSqlCommand("UPDATE xray_gen_queue SET status_id=" + statusId + " WHERE id='" + id + "'; ");
            SharedXrayQueueLog sharedXrayQueueLog = new SharedXrayQueueLog();
            if (statusId == "2")
            {
                sharedXrayQueueLog.UpdateTimeCall(vn);
            }
            else if (statusId == "3")
            {
                sharedXrayQueueLog.UpdateTimeSuccess(vn);
            }
        }

        #region xray queue ipd

        /// <summary>
        /// Copies inpatient X-ray orders from the HIS into xray_queue_ipd. The order's Vn is stored
        /// as an. Unlike the OPD load, there is no queue lookup and no date in the existence check.
        /// </summary>
        public void LoadInsertXrayQueueIpd()
        {
            try
            {
                SharedClass.His.SharedXrayHead sharedXrayHead = new SharedClass.His.SharedXrayHead();
                List<SharedClass.His.SharedXrayHead> listXrayIpd = sharedXrayHead.GetSharedXrayHeadsIpdAll();

                foreach (var ipd in listXrayIpd)
                {

                    // Writes a log line for every order read, whether or not it gets inserted.
                    conn.WriteLog("IpdAll");
                    string checkInsertQueue = conn.PeldevioSelectField("SELECT x.an FROM xray_queue_ipd x WHERE x.an='" + ipd.Vn + "';", "an");
                    if (string.IsNullOrEmpty(checkInsertQueue))
                    {
                        conn.WriteLog("checkInsert INSERT");
                        // New rows start at status 1. The order time goes into request_time, while
                        // time gets the server's current time. Xn is written without quotes, so it
                        // must be numeric.
                        conn.PeldevioSqlCommand(@"INSERT INTO xray_queue_ipd(an, hn, ward, xn, cid, pname, fname, 
                                lname, sex, date, time, request_time, status_id) VALUES(
                                '" + ipd.Vn + @"',
                                '" + ipd.Hn + @"',
                                '" + ipd.DepartmentCode + @"',
                                " + ipd.Xn + @",
                                '" + ipd.Cid + @"',
                                '" + conn.ReplaceStringToSql(ipd.Pname) + @"',
                                '" + conn.ReplaceStringToSql(ipd.Fname) + @"',
                                '" + conn.ReplaceStringToSql(ipd.Lname) + @"',
                                '" + ipd.Sex + @"',
                                '" + ipd.OrderDate + @"',
                                 CURTIME(),
                                '" + ipd.OrderTime + @"',
                                1);");
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
            
        #endregion

    }
}
