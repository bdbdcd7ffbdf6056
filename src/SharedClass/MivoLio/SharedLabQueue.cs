/*
 * Reads and updates two daily lab queues in the database: a visit-level queue in lab_queue and
 * per-room numbered tickets in lab_gen_queue. Each query is built as a SQL string and run through
 * the shared conn helper, and each result row is copied into a new SharedLabQueue instance, so the
 * class is both the data row and the data access object. Background loaders copy new lab orders
 * into lab_queue, set status 3 on visits whose lab heads report success, and push report counts.
 * Status changes also stamp call or success times through SharedLabQueueLog. Every read limits
 * itself to rows dated today.
 */
using SharedClass.His;
using System;

using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedLabQueue
    {
        /// <summary>
        /// Every instance, including each row object built by the list methods, gets its own
        /// connection helper. The query methods keep their result table in conn.dataSql and then
        /// loop over it.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Used by the lab_queue readers to work out the displayed queue type from vn, category and
        /// queue number. The lab_gen_queue readers read queue_type from the row instead.
        /// </summary>
        SharedPatientData sharedPatientData = new SharedPatientData();

        private string vn;

        public string StatusLabSuccess
        {
            get
            {
                return statusLabSuccess;
            }

            set
            {
                statusLabSuccess = value;
            }
        }

        public string StatusLab
        {
            get
            {
                return statusLab;
            }

            set
            {
                statusLab = value;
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

        public string Cid
        {
            get
            {
                return cid;
            }

            set
            {
                cid = value;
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
        /// Built by the readers as pname + fname, then a space, then lname, with no space after the
        /// prefix; for example "Mr." + "Somchai" + " " + "Dee" gives "Mr.Somchai Dee".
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

        public string Sex
        {
            get
            {
                return sex;
            }

            set
            {
                sex = value;
            }
        }

        public string PriorityOpdId
        {
            get
            {
                return priorityOpdId;
            }

            set
            {
                priorityOpdId = value;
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

        public string PriorityName
        {
            get
            {
                return priorityName;
            }

            set
            {
                priorityName = value;
            }
        }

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

        public string CssColor
        {
            get
            {
                return cssColor;
            }

            set
            {
                cssColor = value;
            }
        }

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
        /// Holds a count as text. It is "0" unless the row is still waiting (status 1), in which
        /// case it is the number of waiting rows ordered ahead of it.
        /// </summary>
        public string CountQueueWait
        {
            get
            {
                return countQueueWait;
            }

            set
            {
                countQueueWait = value;
            }
        }

        public string Date
        {
            get
            {
                return date;
            }

            set
            {
                date = value;
            }
        }

        public string VisitTime
        {
            get
            {
                return visitTime;
            }

            set
            {
                visitTime = value;
            }
        }

        public string StatusOpenVn
        {
            get
            {
                return statusOpenVn;
            }

            set
            {
                statusOpenVn = value;
            }
        }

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

        public string OrderTime
        {
            get
            {
                return orderTime;
            }

            set
            {
                orderTime = value;
            }
        }

        public string Coler
        {
            get
            {
                return coler;
            }

            set
            {
                coler = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string StatusRoomName
        {
            get
            {
                return statusRoomName;
            }

            set
            {
                statusRoomName = value;
            }
        }

        public string Counter_id
        {
            get
            {
                return counter_id;
            }

            set
            {
                counter_id = value;
            }
        }

        /// <summary>
        /// Counter1 to Counter5 carry the five counter columns of a lab_room_counter row, filled
        /// only by GetSharedLabRoomCounter.
        /// </summary>
        public string Counter1
        {
            get
            {
                return counter1;
            }

            set
            {
                counter1 = value;
            }
        }

        public string Counter2
        {
            get
            {
                return counter2;
            }

            set
            {
                counter2 = value;
            }
        }

        public string Counter3
        {
            get
            {
                return counter3;
            }

            set
            {
                counter3 = value;
            }
        }

        public string Counter4
        {
            get
            {
                return counter4;
            }

            set
            {
                counter4 = value;
            }
        }

        public string Counter5
        {
            get
            {
                return counter5;
            }

            set
            {
                counter5 = value;
            }
        }

        public string Rx_user
        {
            get
            {
                return rx_user;
            }

            set
            {
                rx_user = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public string Priority
        {
            get
            {
                return priority;
            }

            set
            {
                priority = value;
            }
        }

        public string PriorityRxId
        {
            get
            {
                return priorityRxId;
            }

            set
            {
                priorityRxId = value;
            }
        }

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

        /// <summary>
        /// Returns up to 60 of today's open-visit lab_queue rows for a list screen. Any exception
        /// is logged, and the rows gathered before it are returned, so an empty list can mean no
        /// data or a failed query.
        /// </summary>
        public List<SharedLabQueue> GetLabQueuesAll(string statusId, string searchPt)
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                string sPt = "";
                string groupPt = "";
                // A non-empty search switches off the status filter, so finished (status 3) rows
                // also match. The text is matched against the joined hn, category, number and
                // first name, and rows are grouped by ticket.
                if (!string.IsNullOrEmpty(searchPt))
                {
                    sPt = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(searchPt) + "%' ";
                    groupPt = " group by q.category_name, q.qnumber ";

                }
                else
                {
                    // With no search, finished rows are hidden unless the caller asks for statusId
                    // "3". In that case only finished rows are shown, so the two views never mix.
                    sPt = " AND q.status_id !='3' ";
                    if (statusId == "3")
                    {
                        sPt = " AND q.status_id='3' ";
                    }
                }
                // Sorting status_id descending puts rows with higher status values above waiting
                // (status 1) rows. Within a status, higher priority_opd_id comes first, then
                // earlier time, then lower queue number, then earlier visit time.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,p.priority_name,pc.color_code,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM lab_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                        INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' " + sPt + " " + groupPt + @"
                        ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 60;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // The queue type is looked up by a separate call for each row, so a full page
                    // of 60 rows makes 60 extra lookups.
                    string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(),
                        row["category_name"].ToString(), row["qnumber"].ToString());
                    listData.Add(new SharedLabQueue()
                    {
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        StatusId = row["status_id"].ToString(),
                        StatusName = row["status_name"].ToString(),
                        PriorityOpdId = row["priority_opd_id"].ToString(),
                        PriorityName = row["priority_name"].ToString(),
                        ColorCode = row["color_code"].ToString(),
                        CssColor = row["css_color"].ToString(),
                        Time = row["_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// Same shape as the unfiltered GetLabQueuesAll view: it always hides finished rows. The
        /// row limit comes from the client service record registered for this machine's computer
        /// name.
        /// </summary>
        public List<SharedLabQueue> GetLabQueuesWait()
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                // When the machine has no LimitQueue setting, or no record at all, the list is
                // capped at 30 rows. The configured text is placed directly after LIMIT, so it has
                // to be a plain number.
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,p.priority_name,pc.color_code,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM lab_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                        INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id!='3'
                        ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber LIMIT " + limitQueue + ";");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(),
                        row["category_name"].ToString(), row["qnumber"].ToString());
                    listData.Add(new SharedLabQueue()
                    {
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        StatusId = row["status_id"].ToString(),
                        StatusName = row["status_name"].ToString(),
                        PriorityOpdId = row["priority_opd_id"].ToString(),
                        PriorityName = row["priority_name"].ToString(),
                        ColorCode = row["color_code"].ToString(),
                        CssColor = row["css_color"].ToString(),
                        Time = row["_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// Loads a single lab_queue visit by vn, with no date filter. If no row matches, an empty
        /// object whose Vn is null comes back, and callers such as InsertLabGenQueue test Vn for
        /// that. If several rows match, each one overwrites the fields, so the last row read wins.
        /// </summary>
        public SharedLabQueue GetSharedLabQueueByVn(string vn)
        {
            SharedLabQueue data = new SharedLabQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM lab_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + conn.ReplaceStringToSql(vn) + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // The wait count is only computed for waiting rows (status "1"). A called or
                    // finished visit reports "0" rather than its old position.
                    string countQueueWait = "0";
                    if (row["status_id"].ToString() == "1")
                    {
                        // Passes the row's own formatted time and visit time, so the count
                        // compares like with like against other rows' stored values.
                        countQueueWait = CountQueueWaitByVn(row["priority_opd_id"].ToString(), row["_time"].ToString(),
                            row["qnumber"].ToString(), row["_visit_time"].ToString());
                    }
                    data.Vn = row["vn"].ToString();
                    data.Hn = row["hn"].ToString();
                    data.CategoryName = row["category_name"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                    data.QueueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(),
                        row["category_name"].ToString(), row["qnumber"].ToString());
                    data.Pname = row["pname"].ToString();
                    data.Fname = row["fname"].ToString();
                    data.Lname = row["lname"].ToString();
                    data.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    data.StatusId = row["status_id"].ToString();
                    data.StatusName = row["status_name"].ToString();
                    data.CountQueueWait = countQueueWait;
                    data.Sex = row["sex"].ToString();
                    data.VisitTime = row["_visit_time"].ToString();
                    data.Cid = row["cid"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Loads the newest lab_gen_queue ticket for a visit. ORDER BY id DESC LIMIT 1 picks the
        /// most recently inserted row when a visit has several tickets across rooms or days.
        /// </summary>
        public SharedLabQueue GetSharedLabGenQueueByVnDesc(string vn)
        {
            SharedLabQueue data = new SharedLabQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM lab_gen_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + vn + "' ORDER BY q.id DESC LIMIT 1;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string countQueueWait = "0";
                    if (row["status_id"].ToString() == "1")
                    {
                        // Ranks the ticket only within its own room, using the lab_gen_queue
                        // ordering (priority ascending), not the lab_queue one.
                        countQueueWait = CountGenQueueWaitByVn(row["room_code"].ToString(), row["priority"].ToString(), row["_time"].ToString(),
                            row["qnumber"].ToString(), row["_visit_time"].ToString());
                    }
                    data.Id = row["id"].ToString();
                    data.Vn = row["vn"].ToString();
                    data.Hn = row["hn"].ToString();
                    data.CategoryName = row["category_name"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                    data.QueueType = row["queue_type"].ToString();
                    data.Pname = row["pname"].ToString();
                    data.Fname = row["fname"].ToString();
                    data.Lname = row["lname"].ToString();
                    data.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    data.StatusId = row["status_id"].ToString();
                    data.StatusName = row["status_name"].ToString();
                    data.CountQueueWait = countQueueWait;
                    data.Sex = row["sex"].ToString();
                    data.VisitTime = row["_visit_time"].ToString();
                    data.Cid = row["cid"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Finds a lab_queue row either by hn or by ticket text, with no date filter. The ticket
        /// form matches category_name directly followed by qnumber, so category "A" with number 12
        /// is found by the search "A12". If rows from several days match, the last one read fills
        /// the result.
        /// </summary>
        public SharedLabQueue GetLabQueueByHnOrQueue(string search, bool useHn)
        {
            SharedLabQueue data = new SharedLabQueue();
            try
            {
                string searchStr = "";
                if (useHn)
                {
                    searchStr = " q.hn='" + conn.ReplaceStringToSql(search) + "' ";
                }
                else //Queue
                {
                    searchStr = " CONCAT(q.category_name,q.qnumber)='" + conn.ReplaceStringToSql(search) + "' ";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM lab_queue q 
                    WHERE " + searchStr + " ;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.Vn = row["vn"].ToString();
                    data.Hn = row["hn"].ToString();
                    data.CategoryName = row["category_name"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                    data.Pname = row["pname"].ToString();
                    data.Fname = row["fname"].ToString();
                    data.Lname = row["lname"].ToString();
                    data.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    data.StatusId = row["status_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns the next ten waiting (status 1) open-visit lab_queue rows, in the same
        /// priority/time/number/visit order that CountQueueWaitByVn uses to rank a visit.
        /// </summary>
        public List<SharedLabQueue> GetSharedLabQueuesQueueWait()
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                // priority_color is a LEFT JOIN, so a priority with no colour row still lists; its
                // ColorCode then comes back as an empty string.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*,pc.color_code 
                    FROM lab_queue q 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                    ORDER BY q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT 10; ");


                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(),
                        row["category_name"].ToString(), row["qnumber"].ToString());
                    listData.Add(new SharedLabQueue()
                    {
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        ColorCode = row["color_code"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// Returns the next ten waiting tickets for one room from lab_gen_queue. Unlike lab_queue,
        /// a lower priority value is served first here.
        /// </summary>
        public List<SharedLabQueue> GetSharedLabQueuesGenQueueWait(string roomCode)
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*
                    FROM lab_gen_queue q 
                    WHERE q.date=CURDATE() AND q.room_code='" + roomCode + @"'
                    AND q.status_id='1' 
                    AND q.status_open_vn='1'
                    ORDER BY q.priority ASC,q.time,q.qnumber,q.visit_time LIMIT 10; ");


                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listData.Add(new SharedLabQueue()
                    {
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = row["category_name"].ToString() + row["queue_type"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// Counts today's waiting lab_queue rows that sort ahead of the given position under the
        /// list order. These are rows with a higher priority_opd_id, or the same priority and an
        /// earlier time, or the same priority and time and a lower qnumber, or all three equal and
        /// an earlier visit_time. Because every test is strict, the visit itself is never counted.
        /// Example: for priority 1, time 09:00:00, queue 5, a waiting priority-2 row counts, as do
        /// a priority-1 row at 08:50:00 and a priority-1 row at 09:00:00 with queue 3.
        /// </summary>
        public string CountQueueWaitByVn(string priorityOpdId, string time, string qnumber, string visitTime)
        {
            return conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM lab_queue q 
                    WHERE q.status_id='1' AND q.date=CURDATE()
                    AND (q.priority_opd_id > '" + priorityOpdId + @"' 
                    OR (q.time < '" + time + @"' AND q.priority_opd_id='" + priorityOpdId + @"')
                    OR (q.time='" + time + @"' AND q.priority_opd_id='" + priorityOpdId + @"' AND q.qnumber < '" + qnumber + @"')
                    OR (q.time='" + time + @"' AND q.priority_opd_id='" + priorityOpdId + @"' AND q.qnumber='" + qnumber + @"' AND q.visit_time<'" + visitTime + @"') 
                    );", "cc");
        }

        /// <summary>
        /// Room-scoped version of CountQueueWaitByVn for lab_gen_queue. Here a lower priority value
        /// ranks ahead, matching the priority ASC ordering of the room lists. Rows of other rooms
        /// are never counted.
        /// </summary>
        public string CountGenQueueWaitByVn(string roomCode, string priority, string time, string qnumber, string visitTime)
        {
            return conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM lab_gen_queue q 
                    WHERE q.status_id='1' AND q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"'
                    AND (q.priority < '" + priority + @"' 
                    OR (q.priority='" + priority + @"' AND q.time < '" + time + @"')
                    OR (q.priority='" + priority + @"' AND q.time='" + time + @"' AND q.qnumber < '" + qnumber + @"')
                    OR (q.priority='" + priority + @"' AND q.time='" + time + @"' AND q.qnumber = '" + qnumber + @"' AND q.visit_time<'" + visitTime + @"')
                    );", "cc");
        }

        /// <summary>
        /// Returns today's lab_queue rows whose current state has no matching entry in today's
        /// lab_queue_log. A row is matched on the joined vn, status_id, priority_opd_id and
        /// status_open_vn, so a visit reappears here each time its status, priority or open flag
        /// changes. For example, vn "V1" with status 2, priority 1 and open flag 1 is matched as
        /// "V1211".
        /// </summary>
        public List<SharedLabQueue> GetQueueLog()
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,DATE_FORMAT(q.date,'%Y-%m-%d') AS _date,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM lab_queue q 
                    WHERE q.date=CURDATE() AND CONCAT(q.vn,q.status_id,q.priority_opd_id,q.status_open_vn) 
                    NOT IN(SELECT CONCAT(l.vn,l.status_id,l.priority_opd_id,l.status_open_vn) 
                    FROM lab_queue_log l WHERE l.date=CURDATE()) 
                    ORDER BY q.time;
                ");


                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listData.Add(new SharedLabQueue()
                    {
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        Cid = row["cid"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Sex = row["sex"].ToString(),
                        Date = row["_date"].ToString(),
                        Time = row["_time"].ToString(),
                        VisitTime = row["_visit_time"].ToString(),
                        StatusId = row["status_id"].ToString(),
                        PriorityOpdId = row["priority_opd_id"].ToString(),
                        StatusOpenVn = row["status_open_vn"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// The three counters below return the COUNT result as text. Each covers only today's
        /// lab_queue rows and ignores the open-visit flag.
        /// </summary>
        public string CountQueueAll()
        {
            return conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM lab_queue q WHERE q.date=CURDATE(); ", "cc");
        }

        public string CountQueueSuccess()
        {
            return conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM lab_queue q WHERE q.date=CURDATE() AND q.status_id='3'; ", "cc");

        }

        public string CountQueueWaitQty()
        {
            // Counts every status other than 3, so called rows are counted as still waiting.
            return conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM lab_queue q WHERE q.date=CURDATE() AND q.status_id!='3'; ", "cc");
        }


        /// <summary>
        /// Copies each lab head returned by GetSharedLabHeadsInsertQueueAll into lab_queue with an
        /// empty room code. An exception while inserting one head is logged and ends the loop, so
        /// later heads wait for the next run.
        /// </summary>
        public void LoadInsertQueueLab()
        {
            try
            {
                SharedLabHead sharedLabHead = new SharedLabHead();
                foreach (SharedLabHead row in sharedLabHead.GetSharedLabHeadsInsertQueueAll())
                {

                    InsertSharedLabQueue(row.Vn, "", row.OrderDate, row.OrderTime);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Adds a visit to lab_queue once. If the vn already has a row on any date, nothing
        /// happens. The patient fields are taken from the OPD queue record, and if that record has
        /// no Vn nothing is written either.
        /// </summary>
        public void InsertSharedLabQueue(string vn, string roomCode, string orderDate, string orderTime)
        {
            string tmpVn = conn.PeldevioSelectField("SELECT q.vn FROM lab_queue q WHERE q.vn='" + vn + "';", "vn");
            if (string.IsNullOrEmpty(tmpVn))
            {
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
                sharedOpdQueue = sharedOpdQueue.GetSharedOpdQueueByVn(vn);
                if (!string.IsNullOrEmpty(sharedOpdQueue.Vn))
                {
                    // The row starts as waiting (status 1) and takes its date and time from the
                    // lab order, not the current clock, so queue order follows order time. Qnumber
                    // and PriorityOpdId are written unquoted and must be numeric text.
                    conn.PeldevioSqlCommand(@"INSERT INTO lab_queue(vn, hn,room_code, category_name, qnumber, cid, pname, fname, lname,
                            sex, date, time, visit_time, status_id, priority_opd_id) VALUES(
                            '" + sharedOpdQueue.Vn + @"',
                            '" + sharedOpdQueue.Hn + @"',
                            '" + roomCode + @"',
                            '" + sharedOpdQueue.CategoryName + @"',
                             " + sharedOpdQueue.Qnumber + @",
                            '" + sharedOpdQueue.Cid + @"',
                            '" + conn.ReplaceStringToSql(sharedOpdQueue.Pname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOpdQueue.Fname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOpdQueue.Lname) + @"',
                            '" + sharedOpdQueue.Sex + @"',
                            '" + orderDate + @"',
                            '" + orderTime + @"',
                            '" + sharedOpdQueue.VisitTime + @"',
                            1,
                            " + sharedOpdQueue.PriorityOpdId + @"
                            );");
                }
            }
        }

        /// <summary>
        /// Scans today's unfinished lab_queue rows and sets status 3 on each visit whose lab head
        /// reports StatusLabSuccess "Y". Any other value, including empty, leaves the row as it is.
        /// </summary>
        public void LoadUpdateLabSuccess()
        {
            try
            {
                SharedLabHead sharedLabHead = new SharedLabHead();
                conn.dataSql = conn.PeldevioGetDataSql("SELECT q.* FROM lab_queue q WHERE q.date=CURDATE() AND q.status_id!='3'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Reassigned with the object returned for each vn, so every check reads that
                    // visit's own result and never a previous row's.
                    sharedLabHead = sharedLabHead.GetStatusLabSuccessByVn(row["vn"].ToString());
                    if (sharedLabHead.StatusLabSuccess == "Y")
                    {
                        UpdateLabSuccess(row["vn"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Shortcut for UpdateStatusId with status "3", which also stamps the success time in the
        /// log.
        /// </summary>
        public void UpdateLabSuccess(string vn)
        {
            UpdateStatusId(vn, "3");
        }

        /// <summary>
        /// Sets the status on every lab_queue row for the vn, on any date, and then records the
        /// event time in the queue log. Status "2" stamps the call time and "3" stamps the success
        /// time. Any other status changes only the table, and statusId is written unquoted, so it
        /// must be numeric text.
        /// </summary>
        public void UpdateStatusId(string vn, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE lab_queue SET status_id=" + statusId + " WHERE vn='" + vn + "'; ");
            SharedLabQueueLog sharedLabQueueLog = new SharedLabQueueLog();
            if (statusId == "2") //Call
            {
                sharedLabQueueLog.UpdateTimeCall(vn);

            }
            else if (statusId == "3") //Success
            {
                sharedLabQueueLog.UpdateTimeSucess(vn);
            }
        }

        /// <summary>
        /// Ticket version of UpdateStatusId: only the lab_gen_queue row with this id changes, while
        /// the log time is still stamped by vn.
        /// </summary>
        public void UpdateStatusIdByGenQ(string vn, string statusId, string id)
        {
            conn.PeldevioSqlCommand("UPDATE lab_gen_queue SET status_id=" + statusId + " WHERE id='" + id + "'; ");
            SharedLabQueueLog sharedLabQueueLog = new SharedLabQueueLog();
            if (statusId == "2") //Call
            {
                sharedLabQueueLog.UpdateTimeCall(vn);
            }
            else if (statusId == "3") //Success
            {
                sharedLabQueueLog.UpdateTimeSucess(vn);
            }
        }

        /// <summary>
        /// Changes the priority of every lab_queue row for the vn, which moves it in the list order
        /// and in the results of CountQueueWaitByVn.
        /// </summary>
        public void UpdatePriority(string vn, string priorityOpdId)
        {
            conn.PeldevioSqlCommand("UPDATE lab_queue SET priority_opd_id=" + priorityOpdId + " WHERE vn='" + vn + "'; ");
        }

        /// <summary>
        /// For each of today's unfinished lab_queue rows, asks the lab head for its confirm-report
        /// state. Any value other than "N", including an empty one, triggers UpdateReportCount for
        /// that vn.
        /// </summary>
        public void LoadUpdateLabConfirmReport()
        {
            try
            {
                SharedLabHead sharedLabHead = new SharedLabHead();
                SharedLabStatusHis labStatusHis = new SharedLabStatusHis();
                conn.dataSql = conn.PeldevioGetDataSql("SELECT q.* FROM lab_queue q WHERE q.date=CURDATE() AND q.status_id!='3'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedLabHead = sharedLabHead.GetLabConfirmReport(row["vn"].ToString());
                    if (sharedLabHead.StatusLabSuccess != "N")
                    {
                        labStatusHis.UpdateReportCount(row["vn"].ToString());

                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Purges lab_queue and lab_queue_call rows not dated today in a single command holding two
        /// statements; lab_gen_queue rows are not removed here.
        /// </summary>
        public void DeleteQueueOld()
        {
            conn.PeldevioSqlCommand(@"
                DELETE FROM lab_queue WHERE date!=CURDATE() AND vn!='0';
                DELETE FROM lab_queue_call WHERE date!=CURDATE() AND queue_call_id!='0'; 
            ");
        }

        /// <summary>
        /// Lists up to 60 of today's open tickets for one room. The search and status rules are the
        /// same as in GetLabQueuesAll, and a non-empty typeQueue narrows the list to that category.
        /// The lab_type join supplies the colour and name for each ticket's priority.
        /// </summary>
        public List<SharedLabQueue> GetSharedLabQueuesByRoom(string search, string statusId, string roomCode, string typeQueue)
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                string searchStr = "";
                if (!string.IsNullOrEmpty(search))
                {
                    searchStr = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";

                }
                else
                {
                    searchStr = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        searchStr = " AND q.status_id='3' ";
                    }
                }
                string ls_typeQueue = "";
                if (!string.IsNullOrEmpty(typeQueue))
                {
                    ls_typeQueue = "  AND q.category_name='" + conn.ReplaceStringToSql(typeQueue) + "' ";
                }
                // GROUP BY q.vn keeps one ticket per visit, so a visit holding several tickets in
                // the room shows once. The lab_type join matches on priority only, not on room.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time,pt.coler,pt.name
                        FROM lab_gen_queue q   
                        INNER JOIN lab_type pt ON pt.priority = q.priority
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.room_code ='" + roomCode + @"'
                        AND q.status_open_vn='1' " + searchStr + " " + ls_typeQueue + @" 
                        GROUP BY q.vn
                        ORDER BY q.status_id DESC,q.priority ASC, q.time,q.qnumber,q.visit_time LIMIT 60;");
                foreach (DataRow row in conn.dataSql.Rows)
                {

                    // OrderTime carries the ticket's creation time (_time). The plain Pname, Fname
                    // and Lname fields are left null here; only Fullname is set.
                    listData.Add(new SharedLabQueue()
                    {
                        Id = row["id"].ToString(),
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = row["queue_type"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        StatusId = row["status_id"].ToString(),
                        StatusName = row["status_name"].ToString(),
                        CssColor = row["css_color"].ToString(),
                        OrderTime = row["_time"].ToString(),
                        Coler = row["coler"].ToString(),
                        Name = row["name"].ToString()

                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// Returns the counter settings stored for one user in one lab room. The lab_room value is
        /// placed in Counter_id, and Rx_user echoes the user argument rather than a database
        /// column.
        /// </summary>
        public List<SharedLabQueue> GetSharedLabRoomCounter(string user, string labRoom)
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT wt.lab_room,wt.counter1,wt.counter2,wt.counter3,wt.counter4,wt.counter5  
                        FROM lab_room_counter wt  
                        WHERE wt.user_id='" + user + @"'  
                        AND wt.lab_room='" + labRoom + @"';");
                foreach (DataRow row in conn.dataSql.Rows)
                {

                    listData.Add(new SharedLabQueue()
                    {
                        Counter_id = row["lab_room"].ToString(),
                        Counter1 = row["counter1"].ToString(),
                        Counter2 = row["counter2"].ToString(),
                        Counter3 = row["counter3"].ToString(),
                        Counter4 = row["counter4"].ToString(),
                        Counter5 = row["counter5"].ToString(),
                        Rx_user = user


                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// Shortcut that sets status 3 on one lab_gen_queue ticket and stamps the success time for
        /// its visit.
        /// </summary>
        public void UpdateSuccess(string vn, string id)
        {
            UpdateStatusGenqLabId(vn, "3", id);
        }

        /// <summary>
        /// Updates only the ticket with the given id, then stamps the log time by vn: "2" stamps
        /// the call time and "3" stamps the success time. It behaves the same as
        /// UpdateStatusIdByGenQ.
        /// </summary>
        public void UpdateStatusGenqLabId(string vn, string statusId, string id)
        {
            conn.PeldevioSqlCommand("UPDATE lab_gen_queue SET status_id=" + statusId + " WHERE id='" + id + "'; ");
            SharedLabQueueLog sharedLabQueueLog = new SharedLabQueueLog();
            if (statusId == "2") //Call
            {
                sharedLabQueueLog.UpdateTimeCall(vn);

            }
            else if (statusId == "3") //Success
            {
                sharedLabQueueLog.UpdateTimeSucess(vn);
            }
        }

        /// <summary>
        /// Reads lab_queue, not lab_gen_queue, and matches by hn only among today's rows. It
        /// returns just Vn, Hn and Fullname, with Vn left null when the patient has no lab visit
        /// today.
        /// </summary>
        public SharedLabQueue GetSharedLabGenQueueByHnOrQueue(string hn)
        {
            SharedLabQueue data = new SharedLabQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT lq.* FROM lab_queue lq WHERE lq.hn='" + conn.ReplaceStringToSql(hn) + "' AND lq.date=curdate() LIMIT 1");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.Vn = row["vn"].ToString();
                    data.Hn = row["hn"].ToString();
                    data.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }
        /// <summary>
        /// Loads one ticket identified by both vn and id. For a waiting ticket it adds the count of
        /// waiting tickets ahead of it in the same room.
        /// </summary>
        public SharedLabQueue GetSharedLabGenQueueByVn(string vn, string id)
        {
            SharedLabQueue data = new SharedLabQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM lab_gen_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.vn='" + vn + "' AND q.id='" + id + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string countQueueWait = "0";
                    if (row["status_id"].ToString() == "1")
                    {
                        countQueueWait = CountGenQueueWaitByVn(row["room_code"].ToString(), row["priority"].ToString(), row["_time"].ToString(),
                            row["qnumber"].ToString(), row["_visit_time"].ToString());
                    }
                    data.Id = row["id"].ToString();
                    data.Vn = row["vn"].ToString();
                    data.Hn = row["hn"].ToString();
                    data.CategoryName = row["category_name"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                    data.QueueType = row["queue_type"].ToString();
                    data.Pname = row["pname"].ToString();
                    data.Fname = row["fname"].ToString();
                    data.Lname = row["lname"].ToString();
                    data.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    data.StatusId = row["status_id"].ToString();
                    data.StatusName = row["status_name"].ToString();
                    data.Sex = row["sex"].ToString();
                    data.VisitTime = row["_visit_time"].ToString();
                    data.Cid = row["cid"].ToString();
                    data.CountQueueWait = countQueueWait;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Lists the ticket types set up for a room in lab_type, lowest priority value first. Its
        /// Priority values are the keys InsertLabGenQueue expects as labTypePriority.
        /// </summary>
        public List<SharedLabQueue> GetGenQueueLabTypy(string roomCode)
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.* FROM lab_type p WHERE p.room ='" + roomCode + @"' ORDER BY p.priority ASC");


                foreach (DataRow row in conn.dataSql.Rows)
                {

                    listData.Add(new SharedLabQueue()
                    {
                        Type = row["type"].ToString(),
                        Priority = row["priority"].ToString(),
                        Coler = row["coler"].ToString(),
                        Name = row["name"].ToString()

                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }


        /// <summary>
        /// Creates a room ticket for a visit that already has a lab_queue row. It returns an empty
        /// string on success, or a message for the first missing input (vn, then ticket type, then
        /// room) or when the visit is not found. The ticket takes the type's code as category_name,
        /// the next daily number for that code, CURDATE and CURTIME, status 1 and the type's
        /// priority. A matching entry is then written to the queue log.
        /// </summary>
        public string InsertLabGenQueue(string vn, string labTypePriority, string roomCode)
        {
            string ret = "";

            if (string.IsNullOrEmpty(vn))
            {
                ret = "กรุณาระบุ Vn";
            }
            else if (string.IsNullOrEmpty(labTypePriority))
            {
                ret = "กรุณาระบุ ประเภทคิว";
            }
            else if (string.IsNullOrEmpty(roomCode))
            {
                ret = "กรุณาระบุ ห้อง";
            }
            else
            {
                SharedLabQueue data = new SharedLabQueue();
                // GetSharedLabQueueByVn has no date filter, so a visit is accepted as long as it
                // has a lab_queue row on any day.
                data = data.GetSharedLabQueueByVn(vn);
                if (!string.IsNullOrEmpty(data.Vn))
                {
                    SharedLabQueueType sharedLabQueueType = new SharedLabQueueType();
                    sharedLabQueueType = sharedLabQueueType.GetLabTypeById(labTypePriority, roomCode);
                    // The number is counted per category code per day: with today's highest "B"
                    // ticket at 6, this yields "7". The same code used in another room shares that
                    // count.
                    string qnumStr = GenQnumber(sharedLabQueueType.Type);
                    // The padded text from conn.GetFormatQnumber is stored as queue_type, while
                    // the plain number goes into qnumber, so both forms are kept.
                    string strQnumber = conn.GetFormatQnumber(qnumStr);
                    conn.PeldevioSqlCommand(@"INSERT INTO lab_gen_queue(vn, hn, room_code,category_name, qnumber, cid, pname, fname, lname, 
                            sex, date, time, visit_time, status_id,priority,queue_type) VALUES(
                            '" + data.Vn + @"',
                            '" + data.Hn + @"',
                            '" + roomCode + @"',
                            '" + sharedLabQueueType.Type + @"',
                            " + qnumStr + @",
                            '" + data.Cid + @"',
                            '" + conn.ReplaceStringToSql(data.Pname) + @"',
                            '" + conn.ReplaceStringToSql(data.Fname) + @"',
                            '" + conn.ReplaceStringToSql(data.Lname) + @"',
                            '" + data.Sex + @"',
                            CURDATE(),
                            CURTIME(),
                            '" + data.VisitTime + @"',
                            1,
                            " + sharedLabQueueType.Priority + @",
                            '" + strQnumber + @"');
                        ");
                    //insert log
                    string logDate = conn.GetCurDatePeldevio();
                    // Log date and time are read from the database clock in two separate calls.
                    // They can differ from the CURDATE/CURTIME stored on the ticket if the calls
                    // straddle a second or midnight.
                    string logTime = conn.GetCurTimePeldevio();
                    SharedLabQueueLog queueLog = new SharedLabQueueLog();
                    queueLog.Insert(data.Vn, data.Hn, roomCode, sharedLabQueueType.Type, qnumStr,
                        data.Cid, data.Pname, data.Fname, data.Lname, data.Sex, logDate, logTime,
                        data.VisitTime, "1", "1", "NULL", "NULL");
                }
                else
                {
                    ret = "ไม่พบ Vn";
                }
            }

            return ret;
        }

        /// <summary>
        /// Next daily number for a category code. COALESCE returns 1 when the code has no ticket
        /// today, so numbering starts at 1 each day. An empty or null reply becomes "0". The
        /// "{0:0}" format drops any decimal part, so "7" and "7.0" both come back as "7".
        /// </summary>
        protected string GenQnumber(string type)
        {
            string qnumber = conn.PeldevioSelectField("SELECT COALESCE(MAX(r.qnumber + 1),1) AS _qnumber FROM lab_gen_queue r WHERE r.category_name='" + type + "' AND r.date=curdate();", "_qnumber");
            if (qnumber == "" || qnumber == null)
            {
                qnumber = "0";
            }

            qnumber = string.Format("{0:0}", Convert.ToDouble(qnumber));
            return qnumber;
        }

        /// <summary>
        /// Left-pads a number with zeros to four characters: "3" gives "0003" and "12" gives
        /// "0012". Text of four or more characters, such as "12345", matches no case and is
        /// returned unchanged, as is null or empty input.
        /// </summary>
        public string GetFormatQnumber(string qnumber)
        {
            try
            {
                if (!string.IsNullOrEmpty(qnumber))
                {
                    int size = Convert.ToInt32("4");
                    switch (size - qnumber.Length)
                    {
                        case 1: qnumber = "0" + qnumber; break;

                        case 2: qnumber = "00" + qnumber; break;

                        case 3: qnumber = "000" + qnumber; break;

                        case 4: qnumber = "0000" + qnumber; break;

                        case 5: qnumber = "00000" + qnumber; break;

                        case 6: qnumber = "000000" + qnumber; break;

                        case 7: qnumber = "0000000" + qnumber; break;

                        case 8: qnumber = "00000000" + qnumber; break;

                        case 9: qnumber = "000000000" + qnumber; break;

                        case 10: qnumber = "0000000000" + qnumber; break;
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
        /// Lists up to 60 of today's unfinished open tickets in a room. The list can be narrowed to
        /// one category, and the search matches joined hn, category, padded queue_type and first
        /// name.
        /// </summary>
        public List<SharedLabQueue> GetSharedLabQueueWaitByRoomAndType(string roomCode, string type, string search)
        {
            List<SharedLabQueue> listData = new List<SharedLabQueue>();
            try
            {
                string criteria = "";
                // The placeholder selection and an empty type both mean no category filter, so
                // every type in the room is listed.
                if (type == "กรุณาเลือก")
                {
                    criteria = "";
                }
                else if (string.IsNullOrEmpty(type))
                {
                    criteria = "";
                }
                else
                {
                    criteria = "AND q.category_name='" + conn.ReplaceStringToSql(type) + "' ";
                }

                string searchStr = "";
                if (!string.IsNullOrEmpty(search))
                {
                    searchStr = " AND CONCAT(q.hn,q.category_name,q.queue_type,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                }
                // This list sorts by status, time, number and visit time only, without the
                // priority column, so ticket priority does not affect its order.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM lab_gen_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.room_code ='" + roomCode + @"'
                        AND q.status_open_vn='1' AND q.status_id!='3' " + criteria + " " + searchStr + @"
                        ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT 60;");
                foreach (DataRow row in conn.dataSql.Rows)
                {

                    listData.Add(new SharedLabQueue()
                    {
                        Id = row["id"].ToString(),
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = row["category_name"].ToString() + row["queue_type"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        StatusId = row["status_id"].ToString(),
                        StatusName = row["status_name"].ToString(),
                        CssColor = row["css_color"].ToString(),
                        OrderTime = row["_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listData;
        }

        /// <summary>
        /// Looks up the lab_type id for a room and a priority value; the id parameter is compared
        /// with the priority column. If nothing matches, Id stays null, and if several rows match,
        /// the last one read is kept.
        /// </summary>
        public SharedLabQueue GetSharedLabGenStatusByRoom(string roomCode, string id)
        {
            SharedLabQueue data = new SharedLabQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT id FROM lab_type WHERE room='" + roomCode + @"' AND priority = '" + id + @"';");
                foreach (DataRow row in conn.dataSql.Rows)
                {

                    data.Id = row["id"].ToString();

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }
    }
}
