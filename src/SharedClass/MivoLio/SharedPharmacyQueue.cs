/*
 * Reads, creates and updates rows of a pharmacy waiting queue kept in the pharmacy_queue and
 * pharmacy_queue_genq tables, and returns them to callers as SharedPharmacyQueue objects, so the
 * class is both the row shape and the code that loads it. Every query goes through the
 * per-instance conn helper: a result table lands in conn.dataSql, and the method then walks its
 * rows. Which query text runs depends on sharedSystemSetting.PharmacySystem, the pharmacy system
 * id and conn.HospitalCode. New rows start with status_id 1, UpdateStatusId moves them on and
 * stamps call and success times in SharedPharmacyQueueLog, and status 3 is the value the success
 * paths set and the default list filters leave out. Most list and lookup methods catch exceptions,
 * write them to conn.WriteLog and return what they had built, so a failure shows up as a short or
 * empty result.
 */
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedPharmacyQueue
    {
        /// <summary>
        /// Per-instance database helper; each query method stores its result in conn.dataSql and
        /// then iterates it, replacing whatever an earlier call left there. Field initializers run
        /// for every instance, so each row object added to a result list through an object
        /// initializer also creates its own SharedConnectData, SharedSystemSetting and
        /// SharedPatientData.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Its PharmacySystem value picks the query branch in most methods below.
        /// GetPharmacyQueueByHnOrQueue, InsertGenQueue and InsertGenQueueGenq create a local
        /// SharedSystemSetting and use that instead of this field.
        /// </summary>
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        /// <summary>
        /// Used for QueueType: most loaders call GetQueueTypeFiRxByVn once per row with the visit
        /// number, category and queue number, which adds one call for every row returned.
        /// </summary>
        private SharedPatientData sharedPatientData = new SharedPatientData();
        /// <summary>
        /// Backing fields for the row values. Every value is a string taken from DataRow ToString,
        /// so times arrive already formatted by the query (TIME_FORMAT gives HH:MM:SS), and a
        /// database NULL becomes an empty string. A field that a given loader does not assign stays
        /// null.
        /// </summary>
        private string hn, vn, categoryName, qnumber, queueType, fullname, statusId, statusName, cssColor,
            orderTime, countQueueWait, roomCode, cid, sex, pname, fname, lname, date, time, visitTime, statusOpenVn, priorityRxId,
            priorityName, colorCode, statusRoomName, statusRoomCode, statusPharmacy, pharmacyConditionId, maxCondition,
            statusFi, conditionName, statusIdName, roomGenQFi, serviceName;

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

        /// <summary>
        /// Every loader builds this the same way: pname and fname joined with no space, then a
        /// space and lname. For pname "Mr.", fname "Aa" and lname "Bb" the result is "Mr.Aa Bb".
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

        /// <summary>
        /// Holds the service_status code. Inserted rows start at 1, UpdateStatusId writes any later
        /// value, and 3 is what UpdateSuccess and LoadUpdateSuccess set. It is also the value that
        /// the list filters without a search include only when asked for.
        /// </summary>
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
        /// Its source differs by loader. In GetSharedPharmacyQueuesAllTelbeTia and
        /// GetSharedPharmacyQueuesMivoLioDrugManager it is the status_pharmacy name. In the other
        /// loaders it is the service_status name, and the wait list for PharmacySystem 14 puts the
        /// status_pharmacy name here.
        /// </summary>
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

        /// <summary>
        /// Holds the queue row's time column formatted as HH:MM:SS. InsertGenQueue writes CURTIME
        /// into that column. InsertPharmacyQueue writes the order time it read from the
        /// doctor-order records.
        /// </summary>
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

        /// <summary>
        /// Set only by GetSharedPharmacyQueueByVn and GetSharedPharmacyQueueByVnGenq. It stays "0"
        /// unless the row has status 1. In that case it holds the count returned by
        /// CountQueueWaitByVn or CountQueueWaitPriorityByVn.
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

        /// <summary>
        /// Comes from priority_rx, joined on category_name. Where a list sorts by pr.priority_rx_id
        /// DESC, a higher id is served first, and CountQueueWaitPriorityByVn counts higher ids as
        /// ahead.
        /// </summary>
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

        /// <summary>
        /// Filled with SharedOvst.RoomName and, below, SharedOvst.CurDep for the visit. These show
        /// where the visit currently is, which can differ from the room_code held on the queue row.
        /// </summary>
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

        public string StatusRoomCode
        {
            get
            {
                return statusRoomCode;
            }

            set
            {
                statusRoomCode = value;
            }
        }

        /// <summary>
        /// Most loaders fill this from GetQueueTypeFiRxByVn. The wait lists for PharmacySystem 5
        /// and 14 set it to category plus number instead, so "A" and "12" give "A12".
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

        /// <summary>
        /// Holds the status_pharmacy name in the PharmacySystem 11 branch of
        /// GetSharedPharmacyQueuesAll. It holds the raw status_pharmacy code in
        /// GetSharedPharmacyQueuesAllTelbeTia and in the PharmacySystem 14 wait list, so a caller
        /// has to know which loader filled it.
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
        /// Filled only by GetQueueSwitchPharmacyQueue from priority_rx.pharmacy_condition_id. That
        /// method assigns the backing field directly inside its object initializer, which the class
        /// is allowed to do.
        /// </summary>
        public string PharmacyConditionId
        {
            get
            {
                return pharmacyConditionId;
            }

            set
            {
                pharmacyConditionId = value;
            }
        }

        /// <summary>
        /// Set only by GetQueueSwitchPharmacyQueue. It carries the same value on every row of one
        /// call: the condition that method chose to move to next.
        /// </summary>
        public string MaxCondition
        {
            get
            {
                return maxCondition;
            }

            set
            {
                maxCondition = value;
            }
        }

        /// <summary>
        /// Holds the finance_queue status_id for the visit when a finance row with a status other
        /// than 3 exists. Otherwise it holds whatever PeldevioSelectField returns when no row
        /// matches. Only the default branch of GetSharedPharmacyQueuesAll and
        /// GetSharedPharmacyQueuesNkAll fill it.
        /// </summary>
        public string StatusFi
        {
            get
            {
                return statusFi;
            }

            set
            {
                statusFi = value;
            }
        }

        public string ConditionName
        {
            get
            {
                return conditionName;
            }

            set
            {
                conditionName = value;
            }
        }

        public string StatusIdName
        {
            get
            {
                return statusIdName;
            }

            set
            {
                statusIdName = value;
            }
        }

        /// <summary>
        /// Comes from room.room_genq_fi for the queue row's room, joined in
        /// GetSharedPharmacyQueueByVn. UpdateCallFinanceQueueApi passes it as the room of the
        /// finance queue entry it creates.
        /// </summary>
        public string RoomGenQFi
        {
            get
            {
                return roomGenQFi;
            }

            set
            {
                roomGenQFi = value;
            }
        }

        /// <summary>
        /// Holds pharmacy_queue_call.service_name in the wait lists for categories A, B and C. It
        /// is empty when the visit has no call row, because the LEFT JOIN yields DBNull and DBNull
        /// ToString returns an empty string.
        /// </summary>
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
        /// Builds the main queue list for today's open visits (status_open_vn 1). The list is
        /// capped at the client's LimitQueue, or 30 rows when that setting is empty. PharmacySystem
        /// 3, 4 or 5 filter by room and sort by priority and colour. PharmacySystem 11 keeps
        /// status_pharmacy 1 or 2 and reads names from both status tables. Any other value reads
        /// service_status only and adds the finance status for each row.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesAll(string search, string statusId, string roomCode)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                // Finds the client service record by this machine's name. Its LimitQueue is pasted
                // into the LIMIT clause, so it has to hold a row count such as "30".
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string sql = "";
                string sqlNew = "";
                string sqlGroup = "";
                // When a search text is given, the status filter is dropped so finished rows can
                // be found as well. LIKE matches anywhere in hn, category, number and fname run
                // together: hn "5001", category "A", number 12 and fname "Xx" give "5001A12Xx",
                // which "A12" matches. GROUP BY then keeps one row per category and number.
                if (!string.IsNullOrEmpty(search))
                {
                    sql = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    sqlGroup = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    // Without a search, statusId "3" lists only finished rows. Any other value,
                    // including null or empty, lists every row not yet at status 3.
                    sql = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        sql = " AND q.status_id='3' ";
                    }
                }
                // Builds a room filter fragment only for systems 6 and 10. Only the PharmacySystem
                // 11 branch and the default branch append it. The 3/4/5 branch always filters by
                // room in its own WHERE clause.
                if (sharedSystemSetting.PharmacySystem == "6" || sharedSystemSetting.PharmacySystem == "10")
                {
                    sqlNew = " AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' ";
                }

                if (sharedSystemSetting.PharmacySystem == "3" || sharedSystemSetting.PharmacySystem == "4" || sharedSystemSetting.PharmacySystem == "5")
                {
                    SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                    // The fragment ends with a comma so it fits in front of pr.priority_rx_id in
                    // ORDER BY. For system id 9 this puts higher run_queue values ahead of the
                    // priority sort. For any other id it is empty.
                    string order = sharedSystemSetting.GetPharmacySystemId() == "9" ? "q.run_queue DESC ," : "";
                    // Inner joins to priority_rx and priority_color drop any row whose category
                    // has no priority or colour entry. The ordering is status_id descending, then
                    // the optional run_queue, then priority descending, then number, time and
                    // visit time. The search fragment is used here but sqlGroup is not, so a
                    // search in this branch is not grouped.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time,pr.priority_rx_id,pr.priority_name,pc.color_code
                        FROM pharmacy_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        INNER JOIN priority_rx pr ON pr.category_name=q.category_name 
                        INNER JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' " + sql + @"
                        ORDER BY q.status_id DESC," + order + @" pr.priority_rx_id DESC,q.qnumber,q.time,q.visit_time LIMIT " + limitQueue + ";");
                    foreach (System.Data.DataRow r in conn.dataSql.Rows)
                    {
                        // Looks up the visit once per row so the row can report its current room.
                        // The same sharedOvst variable is replaced on each pass.
                        sharedOvst = sharedOvst.GetSharedOvstByVn(r["vn"].ToString());
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType,
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            StatusId = r["status_id"].ToString(),
                            StatusName = r["status_name"].ToString(),
                            CssColor = r["css_color"].ToString(),
                            OrderTime = r["_time"].ToString(),
                            PriorityRxId = r["priority_rx_id"].ToString(),
                            PriorityName = r["priority_name"].ToString(),
                            ColorCode = r["color_code"].ToString(),
                            StatusRoomName = sharedOvst.RoomName,
                            StatusRoomCode = sharedOvst.CurDep
                        });
                    }
                }
                else if (sharedSystemSetting.PharmacySystem == "11")
                {
                    // In this query s is status_pharmacy and st is service_status. So "statusname"
                    // carries the service status name mapped to StatusName, and "status_name"
                    // carries the pharmacy status mapped to StatusPharmacy.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,st.status_name AS statusname,st.css_color 
                            FROM pharmacy_queue q 
                            INNER JOIN service_status st ON st.status_id=q.status_id 
                            INNER JOIN status_pharmacy s ON s.status_id=q.status_pharmacy 
                            WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_pharmacy in('1','2') " + sql + " " + sqlNew + " " + sqlGroup + @"
                            ORDER BY q.status_id DESC,q.status_pharmacy DESC, q.time,q.qnumber,q.visit_time LIMIT " + limitQueue + ";");
                    foreach (System.Data.DataRow r in conn.dataSql.Rows)
                    {
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType,
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            StatusId = r["status_id"].ToString(),
                            StatusName = r["statusname"].ToString(),
                            CssColor = r["css_color"].ToString(),
                            OrderTime = r["_time"].ToString(),
                            StatusPharmacy = r["status_name"].ToString()
                        });
                    }
                }
                else
                {
                    // The default shape has no priority joins and sorts status_id descending, then
                    // by time, number and visit time. Both the room fragment and the grouping
                    // fragment are appended.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM pharmacy_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1'" + sql + " " + sqlNew + " " + sqlGroup + @"
                        ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT " + limitQueue + ";");
                    foreach (System.Data.DataRow r in conn.dataSql.Rows)
                    {
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        // Runs one finance_queue query per row. The visit number is taken from the
                        // row just read.
                        string statusFi = conn.PeldevioSelectField("SELECT status_id AS cc FROM finance_queue WHERE vn ='" + r["vn"].ToString() + "' AND status_id !='3'", "cc");
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            StatusFi = statusFi,
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType,
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            StatusId = r["status_id"].ToString(),
                            StatusName = r["status_name"].ToString(),
                            CssColor = r["css_color"].ToString(),
                            OrderTime = r["_time"].ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and the rows added before it are still returned. A
                // failure part way through therefore gives a shorter list rather than an error.
                conn.WriteLog(ex.ToString());
            }
            return list;
        }


        /// <summary>
        /// Lists today's open rows for one room with status_pharmacy 1, 2 or 3, sorted by number
        /// and then time. pharmacy_condition is joined through run_queue, which InsertGenQueue
        /// fills with the priority's PharmacyConditionId. priority_rx rows for that condition in
        /// the same room supply priority name and colour. Because these are inner joins, a row
        /// without a matching condition or room-specific priority is left out. A row can repeat
        /// when several priority_rx rows match, unless a search adds the grouping.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesAllTelbeTia(string search, string statusId, string roomCode)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string sql = "";
                string sqlGroup = "";
                if (!string.IsNullOrEmpty(search))
                {
                    sql = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    sqlGroup = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    sql = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        sql = " AND q.status_id='3' ";
                    }
                }


                // Here s is status_pharmacy, so StatusName gets the pharmacy status name.
                // StatusIdName gets the service status name through "statusname", and
                // StatusPharmacy gets the raw status_pharmacy code. ColorCode comes from the alias
                // color_px.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.condition_name,p.priority_name,q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,st.status_name AS statusname,st.css_color,pc.color_code AS color_px  
                            FROM pharmacy_queue q 
                            INNER JOIN service_status st ON st.status_id=q.status_id 
                            INNER JOIN status_pharmacy s ON s.status_id=q.status_pharmacy 
                            INNER JOIN pharmacy_condition c ON c.pharmacy_condition_id=q.run_queue 
                            INNER JOIN priority_rx p ON p.pharmacy_condition_id=c.pharmacy_condition_id  AND p.room_code ='" + conn.ReplaceStringToSql(roomCode) + @"' 
                            INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                            WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_pharmacy in('1','2','3') " + sql + @" AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' " + sqlGroup + @"
                            ORDER BY q.qnumber,q.time LIMIT " + limitQueue + ";");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        CssColor = r["css_color"].ToString(),
                        OrderTime = r["_time"].ToString(),
                        StatusPharmacy = r["status_pharmacy"].ToString(),
                        StatusIdName = r["statusname"].ToString(),
                        ConditionName = r["condition_name"].ToString(),
                        PriorityName = r["priority_name"].ToString(),
                        ColorCode = r["color_px"].ToString()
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
        /// Search is an exact category match here, not a LIKE. "A" lists every row of category A,
        /// but "A1" finds nothing unless a category is literally named "A1". The room filter always
        /// applies, and each row also gets its finance status.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesNkAll(string search, string statusId, string roomCode)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string sql = "";
                string sqlGroup = "";
                if (!string.IsNullOrEmpty(search))
                {
                    sql = " AND q.category_name ='" + conn.ReplaceStringToSql(search) + "' ";
                    sqlGroup = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    sql = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        sql = " AND q.status_id='3' ";
                    }
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM pharmacy_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' " + sql + " AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' " + sqlGroup + @"
                        ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT " + limitQueue + ";");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    string statusFi = conn.PeldevioSelectField("SELECT status_id AS cc FROM finance_queue WHERE vn ='" + r["vn"].ToString() + "' AND status_id !='3'", "cc");
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        StatusFi = statusFi,
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        CssColor = r["css_color"].ToString(),
                        OrderTime = r["_time"].ToString()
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
        /// Reads the pharmacy_queue_genq table with the same filters and ordering as the default
        /// branch of GetSharedPharmacyQueuesAll, without finance status. The room filter is applied
        /// only when PharmacySystem is 6.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyGenQueuesAll(string search, string statusId, string roomCode)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string sql = "";
                string sqlNew = "";
                string sqlGroup = "";
                if (!string.IsNullOrEmpty(search))
                {
                    sql = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    sqlGroup = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    sql = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        sql = " AND q.status_id='3' ";
                    }
                }
                if (sharedSystemSetting.PharmacySystem == "6")
                {
                    sqlNew = " AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM pharmacy_queue_genq q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1'" + sql + " " + sqlNew + " " + sqlGroup + @"
                        ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT " + limitQueue + ";");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        CssColor = r["css_color"].ToString(),
                        OrderTime = r["_time"].ToString()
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
        /// Runs the same query and mapping as GetSharedPharmacyGenQueuesAll against
        /// pharmacy_queue_genq: room filter only for PharmacySystem 6, grouping only when a search
        /// is given.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesGenqAll(string search, string statusId, string roomCode)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string sql = "";
                string sqlNew = "";
                string sqlGroup = "";
                if (!string.IsNullOrEmpty(search))
                {
                    sql = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    sqlGroup = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    sql = " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        sql = " AND q.status_id='3' ";
                    }
                }
                if (sharedSystemSetting.PharmacySystem == "6")
                {
                    sqlNew = " AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM pharmacy_queue_genq q 
                        INNER JOIN service_status s ON s.status_id=q.status_id 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1'" + sql + " " + sqlNew + " " + sqlGroup + @"
                        ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT " + limitQueue + ";");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        CssColor = r["css_color"].ToString(),
                        OrderTime = r["_time"].ToString()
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
        /// Loads one visit's open queue row for today into a new object. When nothing matches, the
        /// object comes back with Vn null, and callers such as UpdateCallFinanceQueueApi test for
        /// that. If several rows come back, each one overwrites the same object, so the last row
        /// wins.
        /// </summary>
        public SharedPharmacyQueue GetSharedPharmacyQueueByVn(string vn)
        {
            SharedPharmacyQueue sharedPharmacyQueue = new SharedPharmacyQueue();
            try
            {
                // For the listed hospital codes the query is the same except that it has no GROUP
                // BY q.vn. A visit whose category matches several priority_rx rows can then return
                // several rows, and the last one read is kept.
                if (conn.HospitalCode == "11326" || conn.HospitalCode == "11086" || conn.HospitalCode == "41347")
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*, s.status_name,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,
                    pr.priority_rx_id,
                    r.room_genq_fi
                    FROM pharmacy_queue q
                    INNER JOIN service_status s ON s.status_id = q.status_id
                    LEFT JOIN priority_rx pr ON pr.category_name = q.category_name
                    LEFT JOIN room r ON r.room_code = q.room_code
                    WHERE q.date = CURDATE()
                    AND q.status_open_vn = '1'
                    AND q.vn = '" + conn.ReplaceStringToSql(vn) + @"';
                    ");
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,pr.priority_rx_id,r.room_genq_fi 
                    FROM pharmacy_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id
                    LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                    LEFT JOIN room r ON r.room_code=q.room_code 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.vn='" + conn.ReplaceStringToSql(vn) + @"' 
                    GROUP BY q.vn;");
                }
               
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    // The wait count is computed only for status 1 and stays "0" otherwise.
                    // PharmacySystem 5 counts by priority within the row's room. Every other
                    // system counts by time, number and visit time across today's queue.
                    string countQueueWait = "0";
                    if (r["status_id"].ToString() == "1")
                    {
                        if (sharedSystemSetting.PharmacySystem == "5")
                        {
                            countQueueWait = CountQueueWaitPriorityByVn(r["room_code"].ToString(), r["priority_rx_id"].ToString(), r["qnumber"].ToString());
                        }
                        else
                        {
                            countQueueWait = CountQueueWaitByVn(r["_time"].ToString(), r["qnumber"].ToString(), r["_visit_time"].ToString());
                        }
                    }
                    sharedPharmacyQueue.RoomGenQFi = r["room_genq_fi"].ToString();
                    sharedPharmacyQueue.Vn = r["vn"].ToString();
                    sharedPharmacyQueue.Hn = r["hn"].ToString();
                    sharedPharmacyQueue.CategoryName = r["category_name"].ToString();
                    sharedPharmacyQueue.Qnumber = r["qnumber"].ToString();
                    sharedPharmacyQueue.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    sharedPharmacyQueue.Pname = r["pname"].ToString();
                    sharedPharmacyQueue.Fname = r["fname"].ToString();
                    sharedPharmacyQueue.Lname = r["lname"].ToString();
                    sharedPharmacyQueue.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    sharedPharmacyQueue.Cid = r["cid"].ToString();
                    sharedPharmacyQueue.Sex = r["sex"].ToString();
                    sharedPharmacyQueue.VisitTime = r["_visit_time"].ToString();
                    sharedPharmacyQueue.StatusId = r["status_id"].ToString();
                    sharedPharmacyQueue.StatusName = r["status_name"].ToString();
                    sharedPharmacyQueue.CountQueueWait = countQueueWait;
                    // For PharmacySystem 5 the result also carries the visit's current department
                    // and room name from SharedOvst.
                    if (sharedSystemSetting.PharmacySystem == "5")
                    {
                        SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                        sharedOvst = sharedOvst.GetSharedOvstByVn(r["vn"].ToString());                       
                        sharedPharmacyQueue.StatusRoomCode = sharedOvst.CurDep;
                        sharedPharmacyQueue.StatusRoomName = sharedOvst.RoomName;
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedPharmacyQueue;
        }

        /// <summary>
        /// Finds a queue row by hn or by the displayed queue label. There is no date filter, so any
        /// row still in the table can match; DeleteQueueOld is what removes rows from other days.
        /// When several rows match, the last one read fills the result. Each match also loads the
        /// visit so the current room can be reported.
        /// </summary>
        public SharedPharmacyQueue GetPharmacyQueueByHnOrQueue(string search, bool useHn, string roomCode)
        {
            SharedPharmacyQueue sharedPharmacyQueue = new SharedPharmacyQueue();
            // A local SharedSystemSetting hides the field of the same name. Its PharmacySystemId
            // is loaded explicitly before the room-filter test below.
            SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
            sharedSystemSetting.PharmacySystemId = sharedSystemSetting.GetPharmacySystemId();
            try
            {
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                string sql = "";
                if (useHn)
                {
                    sql = " q.hn='" + conn.ReplaceStringToSql(search) + "' ";
                }
                else
                {
                    // Accepts the label with the number as stored or left-padded to 2, 3 or 4
                    // digits. Category "A" with number 7 matches "A7", "A07", "A007" and "A0007".
                    sql = @"
                    (
                        CONCAT(q.category_name, q.qnumber) = '" + conn.ReplaceStringToSql(search) + @"'
                        OR CONCAT(q.category_name, LPAD(q.qnumber,2,'0')) = '" + conn.ReplaceStringToSql(search) + @"'
                        OR CONCAT(q.category_name, LPAD(q.qnumber,3,'0')) = '" + conn.ReplaceStringToSql(search) + @"'
                        OR CONCAT(q.category_name, LPAD(q.qnumber,4,'0')) = '" + conn.ReplaceStringToSql(search) + @"'
                    )";
                }
                string newSql = "";
                // The room filter is added only when the system id is neither 1 nor 2 and a
                // roomCode was given. Otherwise rows from every room match.
                if (sharedSystemSetting.PharmacySystemId != "2" && sharedSystemSetting.PharmacySystemId != "1")
                {
                    newSql = !string.IsNullOrEmpty(roomCode) ? " AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' " : "";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM pharmacy_queue q 
                    WHERE " + sql + " " + newSql + ";");

                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    sharedOvst = sharedOvst.GetSharedOvstByVn(r["vn"].ToString());
                    sharedPharmacyQueue.Vn = r["vn"].ToString();
                    sharedPharmacyQueue.Hn = r["hn"].ToString();
                    sharedPharmacyQueue.CategoryName = r["category_name"].ToString();
                    sharedPharmacyQueue.Qnumber = r["qnumber"].ToString();
                    sharedPharmacyQueue.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    sharedPharmacyQueue.StatusId = r["status_id"].ToString();
                    sharedPharmacyQueue.StatusRoomCode = sharedOvst.CurDep;
                    sharedPharmacyQueue.StatusRoomName = sharedOvst.RoomName;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedPharmacyQueue;
        }

        /// <summary>
        /// The genq version matches the label exactly, with no padding and no room filter. "A7"
        /// finds category A number 7, but "A07" does not. Like the method above it has no date
        /// filter, and the last matching row wins.
        /// </summary>
        public SharedPharmacyQueue GetPharmacyGenQueueByHnOrQueue(string search, bool useHn)
        {
            SharedPharmacyQueue sharedPharmacyQueue = new SharedPharmacyQueue();
            try
            {
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                string sql = "";
                if (useHn)
                {
                    sql = " q.hn='" + conn.ReplaceStringToSql(search) + "' ";
                }
                else
                {
                    sql = " CONCAT(q.category_name,q.qnumber)='" + conn.ReplaceStringToSql(search) + "' ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM pharmacy_queue_genq q 
                    WHERE " + sql + ";");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    sharedOvst = sharedOvst.GetSharedOvstByVn(r["vn"].ToString());
                    sharedPharmacyQueue.Vn = r["vn"].ToString();
                    sharedPharmacyQueue.Hn = r["hn"].ToString();
                    sharedPharmacyQueue.CategoryName = r["category_name"].ToString();
                    sharedPharmacyQueue.Qnumber = r["qnumber"].ToString();
                    sharedPharmacyQueue.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    sharedPharmacyQueue.StatusId = r["status_id"].ToString();
                    sharedPharmacyQueue.StatusRoomCode = sharedOvst.CurDep;
                    sharedPharmacyQueue.StatusRoomName = sharedOvst.RoomName;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedPharmacyQueue;
        }

        /// <summary>
        /// Returns the waiting list (status 1, open visit, today) to show or call next. The row
        /// source depends on PharmacySystem: 5 filters by each visit's current department, 14 pages
        /// forward from QueueOld within a room, and the remaining systems use a per-system SQL with
        /// a fixed or hospital-dependent limit.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesWait(string roomCode, string QueueOld)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            string pharmacySystemId = sharedSystemSetting.GetPharmacySystemId();
            try
            {
                // Adds run_queue descending in front of the sort when the system id is 9. It is
                // used by cases 3 and 4 and by the default case below.
                string order = pharmacySystemId == "9" ? "q.run_queue DESC," : "";

                if (sharedSystemSetting.PharmacySystem == "5")
                {
                    SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                    int numberCount = 0;
                    // Reads every waiting row in all rooms, ordered by priority and then number.
                    // The room test happens in C# below because the room comes from each visit's
                    // current department, not from the queue row.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                         SELECT q.* ,pc.color_code
                         FROM pharmacy_queue q 
                         INNER JOIN priority_rx pr ON pr.category_name=q.category_name 
                         LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                         WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                         ORDER BY pr.priority_rx_id DESC, q.qnumber; 
                    ");
                    foreach (System.Data.DataRow r in conn.dataSql.Rows)
                    {
                        if (numberCount >= 10) //รอคิว 10 รายการแรก
                        {
                            break;
                        }
                        // Looks up the current department once per row until ten rows are kept.
                        // Rows for other departments are skipped and do not count toward the ten.
                        string curDep = sharedOvst.GetCurDepByVn(r["vn"].ToString());
                        if (roomCode == curDep)
                        {
                            list.Add(new SharedPharmacyQueue
                            {
                                Vn = r["vn"].ToString(),
                                Hn = r["hn"].ToString(),
                                Pname = r["pname"].ToString(),
                                Fname = r["fname"].ToString(),
                                Lname = r["lname"].ToString(),
                                Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                                CategoryName = r["category_name"].ToString(),
                                Qnumber = r["qnumber"].ToString(),
                                QueueType = r["category_name"].ToString() + r["qnumber"].ToString(),
                                ColorCode = r["color_code"].ToString()
                            });
                            numberCount++;
                        }
                    }
                }
                else if (sharedSystemSetting.PharmacySystem == "14")
                {
                    SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();

                    // For this hospital code, duplicates for a visit are removed with a correlated
                    // subquery that keeps the visit's lowest number for the same date, status,
                    // open flag and room. Other hospital codes use GROUP BY q.vn instead.
                    if (conn.HospitalCode == "41347")
                    {
                        conn.dataSql = conn.PeldevioGetDataSql(@"
                        SELECT q.*, pc.color_code, s.status_name AS statusname
                        FROM pharmacy_queue q
                        INNER JOIN priority_rx pr ON pr.category_name = q.category_name
                        INNER JOIN status_pharmacy s ON s.status_id = q.status_pharmacy
                        LEFT JOIN priority_color pc ON pc.priority_color_id = pr.priority_color_id
                        WHERE q.date = CURDATE() 
                          AND q.status_id = '1' 
                          AND q.status_open_vn = '1' 
                          AND q.qnumber > '" + conn.ReplaceStringToSql(QueueOld) + @"' 
                          AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                          AND q.qnumber = (
                                SELECT MIN(q2.qnumber) 
                                FROM pharmacy_queue q2 
                                WHERE q2.vn = q.vn
                                  AND q2.date = q.date
                                  AND q2.status_id = q.status_id
                                  AND q2.status_open_vn = q.status_open_vn
                                  AND q2.room_code = q.room_code
                            )
                        ORDER BY q.qnumber
                        LIMIT 7;
                         ");
                    }
                    else 
                    {
                        conn.dataSql = conn.PeldevioGetDataSql(@"
                         SELECT q.* ,pc.color_code,s.status_name AS statusname 
                         FROM pharmacy_queue q 
                         INNER JOIN priority_rx pr ON pr.category_name=q.category_name 
                         INNER JOIN status_pharmacy s ON s.status_id=q.status_pharmacy 
                         LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                         WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1' 
                         AND q.qnumber > '" + conn.ReplaceStringToSql(QueueOld) + "' AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                         GROUP BY q.vn
                         ORDER BY q.qnumber LIMIT 7; 
                        ");
                    }
                    foreach (System.Data.DataRow r in conn.dataSql.Rows)
                    {
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = r["category_name"].ToString() + r["qnumber"].ToString(),
                            ColorCode = r["color_code"].ToString(),
                            StatusName = r["statusname"].ToString(),
                            StatusPharmacy = r["status_pharmacy"].ToString()

                        });
                    }
                }
                else
                {
                    string sql = "";
                    // The hospital-dependent limit is used only by the default case: 4 rows for
                    // one code, 30 for another, and 10 for the rest. The numbered cases carry
                    // their own LIMIT.
                    string limit = "LIMIT 10";
                    if (conn.HospitalCode == "10876")
                    {
                        limit = "LIMIT 4";
                    }
                    else if (conn.HospitalCode == "11450")
                    {
                        limit = "LIMIT 30";
                    }
                    switch (sharedSystemSetting.PharmacySystem)
                    {
                        case "3":
                            // Case 3 keeps the room filter and sorts by priority. Case 4 below is
                            // the same query without the room filter. Both return up to 20 rows.
                            sql = @"SELECT q.* 
                            FROM pharmacy_queue q 
                            INNER JOIN priority_rx pr ON pr.category_name=q.category_name
                            WHERE q.date = CURDATE() AND q.status_id = '1' AND q.status_open_vn = '1' 
                            AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"' ORDER BY " + order + @" pr.priority_rx_id DESC,q.qnumber LIMIT 20; 
                            ";
                            break;
                        case "4":
                            sql = @"SELECT q.* 
                             FROM pharmacy_queue q 
                             INNER JOIN priority_rx pr ON pr.category_name=q.category_name 
                             WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1' 
                             ORDER BY " + order + @" pr.priority_rx_id DESC,q.qnumber LIMIT 20; 
                             ";
                            break;
                        case "6": //ห้องยาใหม่
                            // Cases 6 and 10 both filter by room. Case 6 sorts by number and
                            // returns 10 rows; case 10 sorts by time, number and visit time and
                            // returns 30.
                            sql = @"SELECT q.* 
                             FROM pharmacy_queue q 
                             WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1' 
                             AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                             ORDER BY q.qnumber LIMIT 10; 
                             ";
                            break;
                        case "10": //ห้องยาใหม่
                            sql = @"SELECT q.* 
                             FROM pharmacy_queue q 
                             WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1' 
                             AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                             ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT 30; 
                             ";
                            break;
                        default:
                            // Any other system lists waiting rows from every room by time, number
                            // and visit time, using the limit chosen above.
                            sql = @"SELECT q.* 
                            FROM pharmacy_queue q
                            WHERE q.date = CURDATE() AND q.status_id = '1' AND q.status_open_vn = '1' 
                            ORDER BY " + order + @" q.time,q.qnumber,q.visit_time " + limit + @"; 
                            ";
                            break;
                    }

                    conn.dataSql = conn.PeldevioGetDataSql(sql);
                    foreach (System.Data.DataRow r in conn.dataSql.Rows)
                    {
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType
                        });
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
        /// Lists up to ten rows of category A in one room that are waiting or have status 2,
        /// ordered by number. The LEFT JOIN to pharmacy_queue_call supplies service_name. A visit
        /// with several call rows appears once for each of them.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesWaitTypeA(string roomCode, string QueueOld)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            string pharmacySystemId = sharedSystemSetting.GetPharmacySystemId();
            try
            {
                string sql = "";
                sql = @"SELECT q.*,service_name 
                        FROM pharmacy_queue q 
                        INNER JOIN priority_rx pr ON pr.category_name=q.category_name 
                        LEFT JOIN pharmacy_queue_call pc ON pc.vn=q.vn 
                        WHERE q.date = CURDATE() AND q.status_id in('1','2')
                        AND q.category_name = 'A'
                        AND q.status_open_vn = '1' 
                        AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                        ORDER BY q.qnumber LIMIT 10;";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        ServiceName = r["service_name"].ToString()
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
        /// Same query and mapping as GetSharedPharmacyQueuesWaitTypeA, restricted to category B.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesWaitTypeB(string roomCode, string QueueOld)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            string pharmacySystemId = sharedSystemSetting.GetPharmacySystemId();
            try
            {
                string sql = "";
                sql = @"SELECT q.*,service_name 
                        FROM pharmacy_queue q 
                        INNER JOIN priority_rx pr ON pr.category_name=q.category_name 
                        LEFT JOIN pharmacy_queue_call pc ON pc.vn=q.vn 
                        WHERE q.date = CURDATE() AND q.status_id in('1','2')
                        AND q.category_name = 'B'
                        AND q.status_open_vn = '1' 
                        AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                        ORDER BY q.qnumber LIMIT 10;";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        ServiceName = r["service_name"].ToString()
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
        /// Same query and mapping as GetSharedPharmacyQueuesWaitTypeA, restricted to category C.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesWaitTypeC(string roomCode, string QueueOld)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            string pharmacySystemId = sharedSystemSetting.GetPharmacySystemId();
            try
            {
                string sql = "";
                sql = @"SELECT q.*,service_name 
                        FROM pharmacy_queue q 
                        INNER JOIN priority_rx pr ON pr.category_name=q.category_name 
                        LEFT JOIN pharmacy_queue_call pc ON pc.vn=q.vn 
                        WHERE q.date = CURDATE() AND q.status_id in('1','2')
                        AND q.category_name = 'C'
                        AND q.status_open_vn = '1' 
                        AND q.room_code = '" + conn.ReplaceStringToSql(roomCode) + @"'
                        ORDER BY q.qnumber LIMIT 10;";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        ServiceName = r["service_name"].ToString()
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
        /// Returns the first ten waiting genq rows for today from every room, ordered by time,
        /// number and visit time.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesWait_Genq(string roomCode)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*
                            FROM pharmacy_queue_genq q
                            WHERE q.date = CURDATE() AND q.status_id = '1' AND q.status_open_vn = '1'
                            ORDER BY q.time, q.qnumber, q.visit_time LIMIT 10;");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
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
            return list;
        }

        /// <summary>
        /// Lists the waiting rows for one pharmacy condition in a room and tells the caller which
        /// condition to serve next through MaxCondition. Conditions rotate 1, 2, 3, 4 and back to
        /// 1.
        /// </summary>
        public List<SharedPharmacyQueue> GetQueueSwitchPharmacyQueue(string roomCode, string pharmacyConditionId)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                // An empty condition id is treated as condition 1, both for choosing the next
                // condition and in the query below.
                if (string.IsNullOrEmpty(pharmacyConditionId))
                {
                    pharmacyConditionId = "1";
                }
                string maxCondition = "";
                // Picks the next condition in the rotation if it has a waiting row, otherwise the
                // one after it. For current "2": if condition 3 has a waiting row MaxCondition is
                // "3", else "4". An id outside 1 to 4 leaves MaxCondition empty.
                switch (pharmacyConditionId)
                {
                    case "1":
                        if (!string.IsNullOrEmpty(GetWaitingCategoryByCondition(roomCode, "2")))
                        {
                            maxCondition = "2";
                        }
                        else
                        {
                            maxCondition = "3";
                        }
                        break;
                    case "2":
                        if (!string.IsNullOrEmpty(GetWaitingCategoryByCondition(roomCode, "3")))
                        {
                            maxCondition = "3";
                        }
                        else
                        {
                            maxCondition = "4";
                        }
                        break;
                    case "3":
                        if (!string.IsNullOrEmpty(GetWaitingCategoryByCondition(roomCode, "4")))
                        {
                            maxCondition = "4";
                        }
                        else
                        {
                            maxCondition = "1";
                        }
                        break;
                    case "4":
                        if (!string.IsNullOrEmpty(GetWaitingCategoryByCondition(roomCode, "1")))
                        {
                            maxCondition = "1";
                        }
                        else
                        {
                            maxCondition = "2";
                        }
                        break;
                }
                // The rows returned belong to the requested condition, not to MaxCondition. The
                // condition filter on the LEFT JOINed priority_rx discards rows with no priority
                // match, so in effect it behaves as an inner join.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                        pr.pharmacy_condition_id,
                        TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,pr.priority_rx_id,pc.color_code,pn.condition_name  
                        FROM pharmacy_queue q 
                        INNER JOIN service_status s ON s.status_id=q.status_id
                        LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                        LEFT JOIN priority_color pc ON pc.priority_color_id=pr.priority_color_id
                        LEFT JOIN pharmacy_condition pn ON pn.pharmacy_condition_id = pr.pharmacy_condition_id
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                        AND q.room_code ='" + conn.ReplaceStringToSql(roomCode) + "' AND pr.pharmacy_condition_id ='" + conn.ReplaceStringToSql(pharmacyConditionId) + "';");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    list.Add(new SharedPharmacyQueue
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        RoomCode = r["room_code"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        ColorCode = r["color_code"].ToString(),
                        pharmacyConditionId = r["pharmacy_condition_id"].ToString(),
                        ConditionName = r["condition_name"].ToString(),
                        MaxCondition = maxCondition,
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
        /// Probes for any waiting row of the given condition in the room today, with LIMIT 1. The
        /// caller checks only whether the result is empty.
        /// </summary>
        private string GetWaitingCategoryByCondition(string roomCode, string pharmacyConditionId)
        {
            return conn.PeldevioSelectField(@"SELECT pr.category_name AS cc FROM pharmacy_queue q LEFT JOIN priority_rx pr ON pr.category_name=q.category_name WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' AND q.room_code ='" + conn.ReplaceStringToSql(roomCode) + "' AND pr.pharmacy_condition_id ='" + conn.ReplaceStringToSql(pharmacyConditionId) + "' LIMIT 1;", "cc");
        }

        /// <summary>
        /// Walks all of today's waiting rows in time order and looks up each visit's medication
        /// count with GetCountMedByVn. It keeps only visits with 1 to 3 items and stops once nine
        /// are kept. A visit with 0 items is left out here and in GetQueueMedOver3.
        /// </summary>
        public List<SharedPharmacyQueue> GetQueueMed3()
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClass.His.SharedOpitemrece sharedOpitemrece = new SharedClass.His.SharedOpitemrece();
                int numberCount = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM pharmacy_queue q 
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                    ORDER BY q.time,q.qnumber,q.visit_time; 
                ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    // The cap is checked before the count lookup, so no further lookups run once
                    // nine rows are kept.
                    if (numberCount >= 9)
                    {
                        break;
                    }
                    int number = sharedOpitemrece.GetCountMedByVn(r["vn"].ToString());
                    if (number > 0 && number <= 3)
                    {
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType
                        });
                        numberCount++;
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
        /// Same walk as GetQueueMed3, keeping visits with more than three items, up to nine rows.
        /// </summary>
        public List<SharedPharmacyQueue> GetQueueMedOver3()
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClass.His.SharedOpitemrece sharedOpitemrece = new SharedClass.His.SharedOpitemrece();
                int numberCount = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM pharmacy_queue q 
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                    ORDER BY q.time,q.qnumber,q.visit_time; 
                ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    if (numberCount >= 9)
                    {
                        break;
                    }
                    int number = sharedOpitemrece.GetCountMedByVn(r["vn"].ToString());
                    if (number > 3)
                    {
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType
                        });
                        numberCount++;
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
        /// Counts today's status 1 rows that sort ahead of the given time, number and visit time,
        /// compared field by field, across every room. For (10:05:00, 12, 09:00:00), a row at
        /// 10:04:59 counts, as does a row at 10:05:00 with number 11, and a row at 10:05:00 with
        /// number 12 and visit time 08:59:00.
        /// </summary>
        public string CountQueueWaitByVn(string time, string qnumber, string visitTime)
        {
            return conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM pharmacy_queue q 
                    WHERE q.status_id='1' AND q.date=CURDATE()
                    AND (q.time < '" + conn.ReplaceStringToSql(time) + @"' 
                    OR (q.time='" + conn.ReplaceStringToSql(time) + @"' AND q.qnumber < '" + conn.ReplaceStringToSql(qnumber) + @"')
                    OR (q.time='" + conn.ReplaceStringToSql(time) + @"' AND q.qnumber = '" + conn.ReplaceStringToSql(qnumber) + "' AND q.visit_time<'" + conn.ReplaceStringToSql(visitTime) + @"')
                    );", "cc");
        }

        /// <summary>
        /// Counts today's waiting open rows in the room that sort ahead by priority: a higher
        /// priority_rx_id, or the same id with a lower number. This matches the
        /// priority-then-number order of the PharmacySystem 5 lists. For priority 3 and number 12,
        /// every priority 4 row counts, plus priority 3 rows numbered below 12.
        /// </summary>
        public string CountQueueWaitPriorityByVn(string roomCode, string priorityRxId, string qnumber)
        {
            return conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM pharmacy_queue q 
                    INNER JOIN priority_rx pr ON pr.category_name=q.category_name
                    WHERE q.status_id='1' AND q.date=CURDATE() AND q.status_open_vn='1' AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"'
                    AND (
                    pr.priority_rx_id > '" + conn.ReplaceStringToSql(priorityRxId) + @"' 
                    OR (pr.priority_rx_id='" + conn.ReplaceStringToSql(priorityRxId) + "' AND q.qnumber < '" + conn.ReplaceStringToSql(qnumber) + @"')
                    );", "cc");
        }

        /// <summary>
        /// Returns today's queue rows whose current combination of visit, status and open flag has
        /// no matching row in today's pharmacy_queue_log. It shows the state changes not yet
        /// written to the log, with date and times formatted for re-insertion.
        /// </summary>
        public List<SharedPharmacyQueue> GetQueueLog()
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,DATE_FORMAT(q.date,'%Y-%m-%d') AS _date,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time
                    FROM pharmacy_queue q 
                    WHERE q.date=CURDATE() AND CONCAT(q.vn,q.status_id,q.status_open_vn) 
                    NOT IN(SELECT CONCAT(l.vn,l.status_id,l.status_open_vn) 
                    FROM pharmacy_queue_log l WHERE l.date=CURDATE()) 
                    ORDER BY q.time;
                ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    list.Add(new SharedPharmacyQueue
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
                        StatusOpenVn = r["status_open_vn"].ToString()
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
        /// Returns the visit number if the visit has any pharmacy_queue row, whatever its date.
        /// InsertPharmacyQueue uses this to skip visits that are already queued.
        /// </summary>
        public string GetVn(string vn)
        {
            return conn.PeldevioSelectField("SELECT q.vn FROM pharmacy_queue q WHERE q.vn='" + conn.ReplaceStringToSql(vn) + @"'; ", "vn");
        }

        /// <summary>
        /// Same check as GetVn against pharmacy_queue_genq.
        /// </summary>
        public string GetVnGenq(string vn)
        {
            return conn.PeldevioSelectField("SELECT q.vn FROM pharmacy_queue_genq q WHERE q.vn='" + conn.ReplaceStringToSql(vn) + @"'; ", "vn");
        }

        public string CountQueueAll()
        {
            // CountQueueSuccess and CountQueueWaitQty split today's rows on status 3, so with
            // non-null statuses the two add up to this total.
            return conn.PeldevioSelectField("SELECT COUNT(*) cc FROM pharmacy_queue q WHERE q.date=CURDATE();", "cc");
        }

        public string CountQueueSuccess()
        {
            return conn.PeldevioSelectField("SELECT COUNT(*) cc FROM pharmacy_queue q WHERE q.date=CURDATE() AND q.status_id='3';", "cc");
        }

        public string CountQueueWaitQty()
        {
            return conn.PeldevioSelectField("SELECT COUNT(*) cc FROM pharmacy_queue q WHERE q.date=CURDATE() AND q.status_id!='3';", "cc");
        }

        /// <summary>
        /// Collects today's open queue rows whose visit is not in finance_queue and whose current
        /// department is flagged as a finance room by SharedRoom. RoomCode is set to that current
        /// department, not to the queue row's room. VisitTime is the raw visit_time value, without
        /// TIME_FORMAT. This method has no try/catch, so an exception reaches the caller.
        /// </summary>
        public List<SharedPharmacyQueue> GetQueueInsertFinance()
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
            SharedRoom sharedRoom = new SharedRoom();
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT q.* 
                FROM pharmacy_queue q 
                WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.vn NOT IN(SELECT f.vn FROM finance_queue f) 
                ORDER BY q.time;");
            foreach (System.Data.DataRow r in conn.dataSql.Rows)
            {
                // Two lookups per row: the visit's current department, then whether that room is a
                // finance room.
                string curDep = sharedOvst.GetCurDepByVn(r["vn"].ToString());
                bool statusRoomFinance = sharedRoom.GetStatusRoomFinance(curDep);
                if (statusRoomFinance)
                {
                    list.Add(new SharedPharmacyQueue
                    {
                        Hn = r["hn"].ToString(),
                        Vn = r["vn"].ToString(),
                        RoomCode = curDep,
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        Cid = r["cid"].ToString(),
                        Pname = r["pname"].ToString(),
                        Fname = r["fname"].ToString(),
                        Lname = r["lname"].ToString(),
                        Sex = r["sex"].ToString(),
                        VisitTime = r["visit_time"].ToString()
                    });
                }
            }
            // Runs after the list is built because it reloads conn.dataSql. It runs even when the
            // list is empty.
            UpdateStatusSendQueueFinance();
            return list;
        }

        /// <summary>
        /// Same walk as GetQueueMed3, keeping visits with 1 to 3 items, but up to eighteen rows.
        /// </summary>
        public List<SharedPharmacyQueue> GetQueueMedByNumber(int Number)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClass.His.SharedOpitemrece sharedOpitemrece = new SharedClass.His.SharedOpitemrece();
                int numberCount = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM pharmacy_queue q 
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                    ORDER BY q.time,q.qnumber,q.visit_time; 
                ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    if (numberCount >= 18)
                    {
                        break;
                    }
                    int number = sharedOpitemrece.GetCountMedByVn(r["vn"].ToString());
                    if (number > 0 && number <= 3)
                    {
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType
                        });
                        numberCount++;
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
        /// Same walk as GetQueueMedOver3, keeping visits with more than three items, up to eighteen
        /// rows.
        /// </summary>
        public List<SharedPharmacyQueue> GetQueueMedOverByNumber(int Number)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClass.His.SharedOpitemrece sharedOpitemrece = new SharedClass.His.SharedOpitemrece();
                int numberCount = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM pharmacy_queue q 
                    WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                    ORDER BY q.time,q.qnumber,q.visit_time; 
                ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    if (numberCount >= 18)
                    {
                        break;
                    }
                    int number = sharedOpitemrece.GetCountMedByVn(r["vn"].ToString());
                    if (number > 3)
                    {
                        string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                        list.Add(new SharedPharmacyQueue
                        {
                            Vn = r["vn"].ToString(),
                            Hn = r["hn"].ToString(),
                            Pname = r["pname"].ToString(),
                            Fname = r["fname"].ToString(),
                            Lname = r["lname"].ToString(),
                            Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                            CategoryName = r["category_name"].ToString(),
                            Qnumber = r["qnumber"].ToString(),
                            QueueType = queueType
                        });
                        numberCount++;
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
        /// Copies visits from the OPD queue's pending list for this system id into pharmacy_queue
        /// with status 1. A visit that already has a queue row on any date is skipped. The try
        /// wraps the whole loop, so an exception on one visit stops the rest until the next call.
        /// </summary>
        public void InsertPharmacyQueue(string pharmacySystemId)
        {
            try
            {
                SharedClass.His.SharedDoctorOrderPrintHead sharedDoctorOrderPrintHead = new SharedClass.His.SharedDoctorOrderPrintHead();
                SharedClass.His.SharedDoctorOrderPrint sharedDoctorOrderPrint = new SharedClass.His.SharedDoctorOrderPrint();
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
                foreach (SharedOpdQueue r in sharedOpdQueue.GetSharedOpdQueuesInsertQueuePharmacy(pharmacySystemId))
                {
                    string vn = GetVn(r.Vn);
                    string roomCode = "";
                    if (string.IsNullOrEmpty(vn))
                    {
                        string orderTime = "";
                        // Systems 6 and 10 take the room from the OPD row and the order time from
                        // the doctor-order print records. Any other system leaves room_code empty
                        // and reads the order time from the print head records.
                        switch (pharmacySystemId)
                        {
                            case "6":
                                roomCode = r.RoomCode;
                                orderTime = sharedDoctorOrderPrint.GetOrderTimeByVn(r.Vn);
                                break;
                            case "10":
                                roomCode = r.RoomCode;
                                orderTime = sharedDoctorOrderPrint.GetOrderTimeByVn(r.Vn);
                                break;
                            default:
                                orderTime = sharedDoctorOrderPrintHead.GetOrderTimeByVn(r.Vn);
                                break;
                        }
                        conn.PeldevioSqlCommand(@"INSERT INTO pharmacy_queue(vn, hn,room_code, category_name, qnumber, cid, pname, fname, lname, 
                                    sex, date, time, visit_time, status_id) VALUES(
                                    '" + conn.ReplaceStringToSql(r.Vn) + @"',
                                    '" + conn.ReplaceStringToSql(r.Hn) + @"',
                                    '" + conn.ReplaceStringToSql(roomCode) + @"',
                                    '" + conn.ReplaceStringToSql(r.CategoryName) + @"',
                                    " + r.Qnumber + @",
                                    '" + conn.ReplaceStringToSql(r.Cid) + @"',
                                    '" + conn.ReplaceStringToSql(r.Pname) + @"',
                                    '" + conn.ReplaceStringToSql(r.Fname) + @"',
                                    '" + conn.ReplaceStringToSql(r.Lname) + @"',
                                    '" + conn.ReplaceStringToSql(r.Sex) + @"',
                                    CURDATE(),
                                    '" + conn.ReplaceStringToSql(orderTime) + @"',
                                    '" + conn.ReplaceStringToSql(r.VisitTime) + @"',
                                    1);");
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Creates a pharmacy queue entry for a visit and returns an empty string on success or a
        /// message describing why nothing was inserted. Inputs are checked in order: visit, room,
        /// priority, then the no-medication marker.
        /// </summary>
        public string InsertGenQueue(string vn, string priorityRxId, string roomCode)
        {
            string msg = "";
            if (string.IsNullOrEmpty(vn))
            {
                msg = "กรุณาระบุ Vn";
            }
            else if (string.IsNullOrEmpty(roomCode))
            {
                msg = "กรุณาระบุ ห้อง";
            }
            else if (string.IsNullOrEmpty(priorityRxId))
            {
                msg = "กรุณาระบุ ประเภทคิว";
            }
            else if (priorityRxId == "ไม่พบรายการยา")
            {
                msg = "ไม่พบรายการยา";
            }
            else
            {
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                // Loads the visit. An empty Vn means it was not found, and the not-found message
                // is returned.
                sharedOvst = sharedOvst.GetSharedOvstByVn(vn);
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                string pharmacySystemId = sharedSystemSetting.GetPharmacySystemId();
                if (!string.IsNullOrEmpty(sharedOvst.Vn))
                {
                    // Refuses a visit that already has a pharmacy_queue row on any date, returning
                    // the duplicate message.
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT p.vn FROM pharmacy_queue p WHERE p.vn='" + sharedOvst.Vn + @"'; ", "vn")))
                    {
                        SharedPriorityRx sharedPriorityRx = new SharedPriorityRx();
                        // The priority is looked up by id and room for PharmacySystem 14, and for
                        // the listed hospitals when PharmacySystem is 3. Otherwise it is looked up
                        // by id alone.
                        if (sharedSystemSetting.PharmacySystem == "14")
                        {
                            sharedPriorityRx = sharedPriorityRx.GetPriorityRxByIdAndRoomCode(priorityRxId, roomCode);
                        }
                        else
                        {
                            if (conn.HospitalCode == "11025" || conn.HospitalCode == "11110" || conn.HospitalCode == "10897")
                            {
                                if (sharedSystemSetting.PharmacySystem == "3")
                                {
                                    sharedPriorityRx = sharedPriorityRx.GetPriorityRxByIdAndRoomCode(priorityRxId, roomCode);
                                }
                                else
                                {
                                    sharedPriorityRx = sharedPriorityRx.GetPriorityRxById(priorityRxId);
                                }
                            }
                            else
                            {
                                sharedPriorityRx = sharedPriorityRx.GetPriorityRxById(priorityRxId);
                            }
                        }
                        string qnumber = "";
                        // The next number is MAX(qnumber)+1 for today's rows, or 1 when there are
                        // none. It is counted per room and category for PharmacySystem 4, system
                        // id 13, and the listed hospitals on PharmacySystem 3; otherwise per room
                        // only. If room R1 has 1 to 5 today, the next is 6. Per category,
                        // categories A and B each keep their own sequence.
                        if (sharedSystemSetting.PharmacySystem == "4" || pharmacySystemId == "13")
                        {
                            qnumber = conn.PeldevioSelectField(@"
                                SELECT COALESCE(MAX(q.qnumber + 1),1) AS qnum 
                                FROM pharmacy_queue q 
                                WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' AND q.category_name='" + sharedPriorityRx.CategoryName + @"';", "qnum");
                        }
                        else
                        {
                            if(conn.HospitalCode == "11025" || conn.HospitalCode == "11110" || conn.HospitalCode == "10834" || conn.HospitalCode == "10897")
                            {
                                if (sharedSystemSetting.PharmacySystem == "3")
                                {
                                    qnumber = conn.PeldevioSelectField(@"
                                SELECT COALESCE(MAX(q.qnumber + 1),1) AS qnum 
                                FROM pharmacy_queue q 
                                WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + "' AND q.category_name='" + sharedPriorityRx.CategoryName + @"';", "qnum");
                                }
                                else
                                {
                                    qnumber = conn.PeldevioSelectField(@"
                                SELECT COALESCE(MAX(q.qnumber + 1),1) AS qnum 
                                FROM pharmacy_queue q 
                                WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"';", "qnum");
                                }
                            }
                            else
                            {
                                qnumber = conn.PeldevioSelectField(@"
                                SELECT COALESCE(MAX(q.qnumber + 1),1) AS qnum 
                                FROM pharmacy_queue q 
                                WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"';", "qnum");
                            }
                        }
                        string openSystemId = sharedSystemSetting.GetList("opd_system_id");
                        string categoryName = "";
                        categoryName = sharedPriorityRx.CategoryName;
                        
                        // run_queue gets the priority's PharmacyConditionId, the column
                        // GetSharedPharmacyQueuesAllTelbeTia joins to pharmacy_condition.
                        // status_pharmacy starts at '1', which the status_pharmacy-filtered lists
                        // include.
                        conn.PeldevioSqlCommand(@"INSERT INTO pharmacy_queue(vn, hn, room_code,category_name, qnumber, cid, pname, fname, lname, 
                            sex, date, time, visit_time, status_id, run_queue,status_pharmacy) VALUES(
                            '" + conn.ReplaceStringToSql(sharedOvst.Vn) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Hn) + @"',
                            '" + conn.ReplaceStringToSql(roomCode) + @"',
                            '" + conn.ReplaceStringToSql(categoryName) + @"',
                            " + qnumber + @",
                            '" + conn.ReplaceStringToSql(sharedOvst.Cid) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Pname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Fname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Lname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Sex) + @"',
                            CURDATE(),
                            CURTIME(),
                            '" + conn.ReplaceStringToSql(sharedOvst.VstTime) + @"',
                            1,
                            '" + conn.ReplaceStringToSql(sharedPriorityRx.PharmacyConditionId) + "','1');"
                        );
                        // The log row's date and time come from the database clock, so they line
                        // up with the CURDATE and CURTIME stored in the queue row.
                        string insertDate = conn.GetCurDatePeldevio();
                        string insertTime = conn.GetCurTimePeldevio();
                        SharedPharmacyQueueLog sharedPharmacyQueueLog = new SharedPharmacyQueueLog();
                        sharedPharmacyQueueLog.Insert(sharedOvst.Vn, sharedOvst.Hn, roomCode, categoryName, qnumber, sharedOvst.Cid,
                            sharedOvst.Pname, sharedOvst.Fname, sharedOvst.Lname, sharedOvst.Sex, insertDate, insertTime,
                            sharedOvst.VstTime, "1", "1", "NULL", "NULL");//timeSuccess = NULL เพราะ เป็นการเพิ่มคิวครั้งเเรก ต้อสถา NULL
                    }
                    else
                    {
                        msg = "Vn นี้มีคิวเดิมอยู่แล้ว";
                    }
                }
                else
                {
                    msg = "ไม่พบ Vn";
                }
            }
            return msg;
        }

        /// <summary>
        /// Checks payment for every unfinished row today, one GetStatusRxPay call per visit. Only
        /// the value "Y" triggers the move to status 3, so that UpdateStatusId also stamps the
        /// success time.
        /// </summary>
        public void LoadUpdateSuccess()
        {
            try //เช็คการ ขึ้นเงิน ถ้าขึ้นเงิน และเพื่อ update status เป็น 'จ่ายเงินเสร็จ'
            {
                SharedClass.His.SharedRxOperator sharedRxOperator = new SharedClass.His.SharedRxOperator();
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.vn 
                    FROM pharmacy_queue q 
                    WHERE q.date=CURDATE() AND q.status_id!='3'; ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string statusPayment = sharedRxOperator.GetStatusRxPay(r["vn"].ToString());
                    if (statusPayment == "Y")
                    {
                        UpdateStatusId(r["vn"].ToString(), "3");
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Updates every pharmacy_queue row for the visit, on any date. The log hook runs only
        /// after that update: status 2 stamps the call time and status 3 the success time. Any
        /// other status changes the queue row without touching the log.
        /// </summary>
        public void UpdateStatusId(string vn, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE pharmacy_queue SET status_id='" + conn.ReplaceStringToSql(statusId) + "' WHERE vn='" + conn.ReplaceStringToSql(vn) + @"'; ");
            SharedPharmacyQueueLog sharedPharmacyQueueLog = new SharedPharmacyQueueLog();
            switch (statusId)
            {
                case "2":
                    sharedPharmacyQueueLog.UpdateTimeCall(vn);
                    break;
                case "3":
                    sharedPharmacyQueueLog.UpdateTimeSuccess(vn);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Changes only the status_pharmacy column, which is separate from status_id, and writes
        /// nothing to the log.
        /// </summary>
        public void UpdateStatusPharmacy(string vn, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE pharmacy_queue SET status_pharmacy='" + conn.ReplaceStringToSql(statusId) + "' WHERE vn='" + conn.ReplaceStringToSql(vn) + @"'; ");
        }

        /// <summary>
        /// Genq version of UpdateStatusId: it updates pharmacy_queue_genq and stamps the genq call
        /// or success time for statuses 2 and 3.
        /// </summary>
        public void UpdateStatusIdGenq(string vn, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE pharmacy_queue_genq SET status_id='" + conn.ReplaceStringToSql(statusId) + "' WHERE vn='" + conn.ReplaceStringToSql(vn) + @"'; ");
            SharedPharmacyQueueLog sharedPharmacyQueueLog = new SharedPharmacyQueueLog();
            switch (statusId)
            {
                case "2":
                    sharedPharmacyQueueLog.UpdateTimeCallGenq(vn);
                    break;
                case "3":
                    sharedPharmacyQueueLog.UpdateTimeSuccessGenq(vn);
                    break;
                default:
                    break;
            }
        }

        public void UpdateSuccess(string vn) //กดจ่ายเงินเสร็จ เพื่อ update status เป็น 'จ่ายเงินเสร็จ'
        {
            // Goes through UpdateStatusId so the success time is also written to the log.
            UpdateStatusId(vn, "3");
        }

        /// <summary>
        /// Today's open rows that are in progress (status neither 1 nor 3) go back to status 1 when
        /// the visit's current department no longer matches the queue room. This uses a direct
        /// UPDATE, not UpdateStatusId, so no call or success time is logged.
        /// </summary>
        public void UpdateStatusSendQueueFinance()
        {
            SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT q.vn ,q.room_code
                FROM pharmacy_queue q 
                WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id NOT IN('1','3');
            ");
            foreach (System.Data.DataRow r in conn.dataSql.Rows)
            {
                string curDep = sharedOvst.GetCurDepByVn(r["vn"].ToString());
                string roomCode = r["room_code"].ToString();
                if (roomCode != curDep)
                {
                    conn.PeldevioSqlCommand("UPDATE pharmacy_queue SET status_id='1' WHERE vn='" + r["vn"].ToString() + "' AND status_id!='3'; ");
                }
            }
        }

        public void DeleteQueueOld()
        {
            // Removes every row not dated today from pharmacy_queue and pharmacy_queue_call in a
            // single command. pharmacy_queue_genq and the log table are not touched here.
            conn.PeldevioSqlCommand(@"
                    DELETE FROM pharmacy_queue WHERE date!=CURDATE() AND vn<>'0'; 
                    DELETE FROM pharmacy_queue_call WHERE date!=CURDATE() AND queue_call_id<>'0'; 
                    ");
        }

        /// <summary>
        /// Genq version of GetSharedPharmacyQueueByVn. It returns an object with Vn null when there
        /// is no match, gives a wait count only for status 1, and keeps the last row when several
        /// match.
        /// </summary>
        public SharedPharmacyQueue GetSharedPharmacyQueueByVnGenq(string vn)
        {
            SharedPharmacyQueue sharedPharmacyQueue = new SharedPharmacyQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,s.status_name,TIME_FORMAT(q.time,'%H:%i:%s') AS _time,
                    TIME_FORMAT(q.visit_time,'%H:%i:%s') AS _visit_time,pr.priority_rx_id
                    FROM pharmacy_queue_genq q 
                    INNER JOIN service_status s ON s.status_id=q.status_id
                    LEFT JOIN priority_rx pr ON pr.category_name=q.category_name
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.vn='" + conn.ReplaceStringToSql(vn) + @"';
                ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string countQueueWait = "0";
                    if (r["status_id"].ToString() == "1")
                    {
                        countQueueWait = CountQueueWaitByVn(r["_time"].ToString(), r["qnumber"].ToString(), r["_visit_time"].ToString());
                    }
                    sharedPharmacyQueue.Vn = r["vn"].ToString();
                    sharedPharmacyQueue.Hn = r["hn"].ToString();
                    sharedPharmacyQueue.CategoryName = r["category_name"].ToString();
                    sharedPharmacyQueue.Qnumber = r["qnumber"].ToString();
                    sharedPharmacyQueue.QueueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    sharedPharmacyQueue.Pname = r["pname"].ToString();
                    sharedPharmacyQueue.Fname = r["fname"].ToString();
                    sharedPharmacyQueue.Lname = r["lname"].ToString();
                    sharedPharmacyQueue.Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString();
                    sharedPharmacyQueue.Cid = r["cid"].ToString();
                    sharedPharmacyQueue.Sex = r["sex"].ToString();
                    sharedPharmacyQueue.VisitTime = r["_visit_time"].ToString();
                    sharedPharmacyQueue.StatusId = r["status_id"].ToString();
                    sharedPharmacyQueue.StatusName = r["status_name"].ToString();
                    sharedPharmacyQueue.CountQueueWait = countQueueWait;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedPharmacyQueue;
        }

        /// <summary>
        /// Creates a pharmacy_queue_genq entry for a visit and returns an empty string on success
        /// or a message. It checks visit, priority and room in that order and has no no-medication
        /// marker check. A visit with a genq row on any date is refused.
        /// </summary>
        public string InsertGenQueueGenq(string vn, string priorityRxId, string roomCode)
        {
            string msg = "";
            if (string.IsNullOrEmpty(vn))
            {
                msg = "กรุณาระบุ Vn";
            }
            else if (string.IsNullOrEmpty(priorityRxId))
            {
                msg = "กรุณาระบุ ประเภทคิว";
            }
            else if (string.IsNullOrEmpty(roomCode))
            {
                msg = "กรุณาระบุ ห้อง";
            }
            else
            {
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst();
                sharedOvst = sharedOvst.GetSharedOvstByVn(vn);
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                if (!string.IsNullOrEmpty(sharedOvst.Vn))
                {
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT p.vn FROM pharmacy_queue_genq p WHERE p.vn='" + sharedOvst.Vn + @"'; ", "vn")))
                    {
                        SharedPriorityRx sharedPriorityRx = new SharedPriorityRx();
                        sharedPriorityRx = sharedPriorityRx.GetPriorityRxById(priorityRxId);
                        string qnumber = "";
                        // Numbers run per room in the genq table only, as MAX+1 for today or 1
                        // when the room has none yet.
                        qnumber = conn.PeldevioSelectField(@"
                                SELECT COALESCE(MAX(q.qnumber + 1),1) AS qnum 
                                FROM pharmacy_queue_genq q 
                                WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"';", "qnum");
                        SharedClass.His.SharedPatient sharedPatient = new SharedClass.His.SharedPatient();
                        sharedPatient = sharedPatient.GetSharedPatientByHn(sharedOvst.Hn);
                        string openSystem = "";
                        string categoryName = "";
                        string runQueue = "1";
                        // openSystem is empty, so the stored category is the priority's category
                        // name unchanged. run_queue is always "1" for genq rows.
                        categoryName = openSystem + sharedPriorityRx.CategoryName;
                        conn.PeldevioSqlCommand(@"INSERT INTO pharmacy_queue_genq(vn, hn, room_code,category_name, qnumber, cid, pname, fname, lname, 
                            sex, date, time, visit_time, status_id , run_queue) VALUES(
                            '" + conn.ReplaceStringToSql(sharedOvst.Vn) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Hn) + @"',
                            '" + conn.ReplaceStringToSql(roomCode) + @"',
                            '" + conn.ReplaceStringToSql(categoryName) + @"',
                            " + qnumber + @",
                            '" + conn.ReplaceStringToSql(sharedOvst.Cid) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Pname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Fname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Lname) + @"',
                            '" + conn.ReplaceStringToSql(sharedOvst.Sex) + @"',
                            CURDATE(),
                            CURTIME(),
                            '" + conn.ReplaceStringToSql(sharedOvst.VstTime) + @"',
                            1,
                            '" + runQueue + @"');"
                        );
                        string insertDate = conn.GetCurDatePeldevio();
                        string insertTime = conn.GetCurTimePeldevio();
                        //เพิ่ม log
                        SharedPharmacyQueueLog sharedPharmacyQueueLog = new SharedPharmacyQueueLog();
                        // Logs through InsertGenQueue with the same arguments as the queue insert
                        // and the database clock for the log date and time.
                        sharedPharmacyQueueLog.InsertGenQueue(sharedOvst.Vn, sharedOvst.Hn, roomCode, categoryName, qnumber, sharedOvst.Cid,
                            sharedOvst.Pname, sharedOvst.Fname, sharedOvst.Lname, sharedOvst.Sex, insertDate, insertTime,
                            sharedOvst.VstTime, "1", "1", "NULL", "NULL");//timeSuccess = NULL เพราะ เป็นการเพิ่มคิวครั้งเเรก ต้อสถา NULL
                    }
                    else
                    {
                        msg = "Vn นี้มีคิวเดิมอยู่แล้ว";
                    }
                }
                else
                {
                    msg = "ไม่พบ Vn";
                }
            }
            return msg;
        }

        public void UpdateSuccessGenq(string vn) //กดจ่ายเงินเสร็จ เพื่อ update status เป็น 'จ่ายเงินเสร็จ'
        {
            // Goes through UpdateStatusIdGenq so the genq success time is also logged.
            UpdateStatusIdGenq(vn, "3");
        }

        /// <summary>
        /// Lists today's open rows whose status_pharmacy is 1 or 2, with no status_id filter and no
        /// room filter, up to the client's LimitQueue or 30. StatusName here is the status_pharmacy
        /// name. A search uses the same LIKE and grouping as GetSharedPharmacyQueuesAll.
        /// </summary>
        public List<SharedPharmacyQueue> GetSharedPharmacyQueuesMivoLioDrugManager(string search, string statusId, string roomCode)
        {
            List<SharedPharmacyQueue> list = new List<SharedPharmacyQueue>();
            try
            {
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string sql = "";
                string sqlNew = "";
                string sqlGroup = "";
                if (!string.IsNullOrEmpty(search))
                {
                    sql = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    sqlGroup = " group by q.category_name, q.qnumber ";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,
                        TIME_FORMAT(q.time,'%H:%i:%s') AS _time
                        FROM pharmacy_queue q 
                        INNER JOIN status_pharmacy s ON s.status_id=q.status_pharmacy 
                        WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_pharmacy in('1','2')  " + sql + " " + sqlNew + " " + sqlGroup + @"
                        ORDER BY q.status_id DESC, q.time,q.qnumber,q.visit_time LIMIT " + limitQueue + ";");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeFiRxByVn(r["vn"].ToString(), r["category_name"].ToString(), r["qnumber"].ToString());
                    list.Add(new SharedPharmacyQueue
                    {
                        Vn = r["vn"].ToString(),
                        Hn = r["hn"].ToString(),
                        CategoryName = r["category_name"].ToString(),
                        Qnumber = r["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = r["pname"].ToString() + r["fname"].ToString() + " " + r["lname"].ToString(),
                        StatusId = r["status_id"].ToString(),
                        StatusName = r["status_name"].ToString(),
                        OrderTime = r["_time"].ToString()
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
        /// Moves a visit's pharmacy status to the one named by statusPharmacy. The first time, it
        /// also puts the visit into finance_queue unless the new status is 3. Exceptions are logged
        /// and not rethrown.
        /// </summary>
        public void UpdateCallFinanceQueueApi( string vn, string statusPharmacy )
        {
            try
            {
                // Maps the status name to its status_pharmacy id by exact name. An unknown name
                // gives whatever PeldevioSelectField returns for no row, and that value is still
                // written below.
                string statusIdPharmacy = conn.PeldevioSelectField( "SELECT status_id FROM status_pharmacy WHERE status_name = '" + conn.ReplaceStringToSql(statusPharmacy) + "'", "status_id" );

                SharedFinanceQueue sharedFinanceQueue = new SharedFinanceQueue();

                SharedClass.MivoLio.SharedPharmacyQueue sharedPharmacyQueue = new SharedClass.MivoLio.SharedPharmacyQueue();
                // A separate instance loads today's open queue row, with its own connection
                // helper. This fills RoomGenQFi, Cid, Sex and VisitTime, which the finance insert
                // needs. A visit with no such row is left unchanged.
                sharedPharmacyQueue = sharedPharmacyQueue.GetSharedPharmacyQueueByVn( vn );

                if ( !string.IsNullOrEmpty( sharedPharmacyQueue.Vn ) )
                {

                    if ( string.IsNullOrEmpty( conn.PeldevioSelectField( "SELECT q.vn FROM finance_queue q WHERE q.vn='" + conn.ReplaceStringToSql(sharedPharmacyQueue.Vn) + @"'; ", "vn" ) ) )
                    {
                        
                        // The finance entry is created only when the visit has no finance_queue
                        // row yet and the new status is not 3. Its room is the room's room_genq_fi
                        // value.
                        if(statusIdPharmacy != "3")
                        {
                            sharedFinanceQueue.Insert( sharedPharmacyQueue.Vn, sharedPharmacyQueue.Hn, sharedPharmacyQueue.roomGenQFi, sharedPharmacyQueue.CategoryName, sharedPharmacyQueue.Qnumber,
                                sharedPharmacyQueue.Cid, sharedPharmacyQueue.Pname, sharedPharmacyQueue.Fname, sharedPharmacyQueue.Lname, sharedPharmacyQueue.Sex,
                                sharedPharmacyQueue.VisitTime );
                        }

                        
                    }

                    

                    // The status is written whenever a queue row was found, whether or not a
                    // finance entry was created.
                    sharedPharmacyQueue.UpdateStatusPharmacy( sharedPharmacyQueue.Vn, statusIdPharmacy );

                }

            }
            catch (Exception ex)
            {

                conn.WriteLog( ex.ToString() );
            }
        }
    }
}
