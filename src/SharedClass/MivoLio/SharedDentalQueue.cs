/*
 * Keeps the dental queue for today in the dental_queue table, and the same class serves as the row
 * object returned by its own queries. The listing methods read only rows dated today with
 * status_open_vn 1 and build new instances from each DataRow, adding extra lookups for lab, x-ray,
 * appointment and queue type. Insert copies a visit's OPD queue entry into a dental room, mirrors
 * it into the log through SharedDentalQueueLog, and then sets the OPD queue status to "3". Status
 * changes are written to both the queue table and the log. Every query assigns conn.dataSql, and
 * each method reads those rows straight after.
 */
using MySql.Data.MySqlClient;
using SharedClass.His;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// Each instance builds its own connection, log and patient-data helpers from the field
    /// initializers, including every instance created as a result row.
    /// </summary>
    public class SharedDentalQueue
    {
        private string vn;
        private string hn;
        private string roomCode;
        private string categoryName;
        private string qnumber;
        private string queueType;
        private string fullname;
        private string statusId;
        private string priorityOpdId;
        private string priorityName;
        private string statusName;
        private string colorCode;
        private string cssColor;
        private string statusLabIcon;
        private string statusXrayIcon;
        private string menuName;
        private string oappId;
        private string roomDentalName;
        private string roomDentalId;
        private string pname;
        private string fname;
        private string lname;

        public string Vn { get => vn; set => vn = value; }
        public string Hn { get => hn; set => hn = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string Qnumber { get => qnumber; set => qnumber = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string StatusId { get => statusId; set => statusId = value; }
        public string PriorityOpdId { get => priorityOpdId; set => priorityOpdId = value; }
        public string PriorityName { get => priorityName; set => priorityName = value; }
        public string StatusName { get => statusName; set => statusName = value; }
        public string ColorCode { get => colorCode; set => colorCode = value; }
        public string CssColor { get => cssColor; set => cssColor = value; }
        public string StatusLabIcon { get => statusLabIcon; set => statusLabIcon = value; }
        public string StatusXrayIcon { get => statusXrayIcon; set => statusXrayIcon = value; }
        public string MenuName { get => menuName; set => menuName = value; }
        public string OappId { get => oappId; set => oappId = value; }
        public string RoomDentalName { get => roomDentalName; set => roomDentalName = value; }
        public string RoomDentalId { get => roomDentalId; set => roomDentalId = value; }
        public string QueueType { get => queueType; set => queueType = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }

        /// <summary>
        /// Shared by all methods here; each query result lands in conn.dataSql and is read right
        /// after the call that fills it.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private SharedDentalQueueLog sharedDentalQueueLog = new SharedDentalQueueLog();
        private SharedPatientData sharedPatientData = new SharedPatientData();
        /// <summary>
        /// Returns today's queue for one dental room, capped by a per-computer limit. Any exception
        /// is written to the log and the list is returned as filled so far, so a failure mid-loop
        /// gives a partial list rather than an error.
        /// </summary>
        public List<SharedDentalQueue> GetQueueDental(string roomDentalId, string search, string statusId)
        {
            List<SharedDentalQueue> list = new List<SharedDentalQueue>();
            try
            {
                SharedOapp sharedOapp = new SharedOapp();
                SharedLabHead sharedLabHead = new SharedLabHead();
                SharedXrayHead sharedXrayHead = new SharedXrayHead();
                SharedClientService sharedClientService = new SharedClientService();
                sharedClientService = sharedClientService.GetSharedClientServiceByComputerName(conn.ComputerName());
                // The limit comes from the client service record matched on this computer's name.
                // An empty value falls back to 30, which gives "LIMIT 30".
                string limitQueue = string.IsNullOrEmpty(sharedClientService.LimitQueue) ? "30" : sharedClientService.LimitQueue;
                string whereSql = "";
                string groupBy = "";
                // The search matches anywhere in hn + category + qnumber + fname. For example, hn
                // "123", category "A", qnumber "12" and fname "Som" give "123A12Som", so "A12"
                // matches. No status filter applies in search mode, and the group by collapses
                // repeated rows per queue number that the kiosk_log_patient join can produce.
                if (!string.IsNullOrEmpty(search))
                {
                    whereSql = " AND CONCAT(q.hn,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    groupBy = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    // Without a search, rows with status 3 are hidden by default. Passing statusId
                    // "3" replaces the clause instead of appending, so only status 3 rows show.
                    whereSql += " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        whereSql = " AND q.status_id='3' ";
                    }
                }
                // The inner joins drop queue rows whose room, status or priority has no match.
                // Sort order is status descending, then priority descending, then arrival time,
                // queue number and visit time. A null room id becomes '' and matches no room.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,s.status_name,p.priority_name,pc.color_code,s.css_color ,m.menu_name,
                    rd.room_name AS room_dental_name
                    FROM dental_queue q
                    INNER JOIN room_dental rd ON rd.room_dental_id=q.room_dental_id
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    LEFT JOIN kiosk_log_patient l ON l.vn=q.vn 
                    LEFT JOIN kiosk_menu m ON m.kiosk_menu_id=l.kiosk_menu_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_dental_id='" + MySqlHelper.EscapeString(roomDentalId ?? "") + @"' " + whereSql + @" " + groupBy + @"
                    ORDER BY q.status_id DESC,q.priority_opd_id DESC,q.time,q.qnumber,q.visit_time LIMIT " + limitQueue + @";
                ");
                // Each row triggers a lab, x-ray, appointment and queue-type lookup. The helper
                // variables are reassigned each pass, so the icons and OappId come from the
                // current row's lookups.
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    sharedLabHead = sharedLabHead.GetStatusLabSuccessByVn(dr["vn"].ToString());
                    sharedXrayHead = sharedXrayHead.GetStatusXraySuccessByVn(dr["vn"].ToString());
                    sharedOapp = sharedOapp.GetOappByVn(dr["vn"].ToString());
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    list.Add(new SharedDentalQueue
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        PriorityOpdId = dr["priority_opd_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        StatusLabIcon = sharedLabHead.StatusLabIcon,
                        StatusXrayIcon = sharedXrayHead.StatusXrayIcon,
                        MenuName = dr["menu_name"].ToString(),
                        OappId = sharedOapp.OappId,
                        RoomDentalName = dr["room_dental_name"].ToString()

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
        /// Looks up the row for one visit on any date. If several rows match, the last one read
        /// wins. With no match, an empty instance with null properties is returned. No try/catch
        /// here, so errors surface to the caller.
        /// </summary>
        public SharedDentalQueue GetDentalQueueByVn(string vn)
        {
            SharedDentalQueue sharedDentalQueue = new SharedDentalQueue();
            conn.dataSql = conn.PeldevioGetDataSql("SELECT q.* FROM dental_queue q WHERE q.vn='" + MySqlHelper.EscapeString(vn ?? "") + @"'; ");
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                sharedDentalQueue.Vn = dr["vn"].ToString();
                sharedDentalQueue.Hn = dr["hn"].ToString();
                sharedDentalQueue.CategoryName = dr["category_name"].ToString();
                sharedDentalQueue.Qnumber = dr["qnumber"].ToString();
                sharedDentalQueue.RoomDentalId = dr["room_dental_id"].ToString();
                sharedDentalQueue.StatusId = dr["status_id"].ToString();
            }
            return sharedDentalQueue;
        }
        /// <summary>
        /// Returns up to 10 waiting (status 1) rows for today across the rooms linked to a dental
        /// template. The optional room filter is placed in the inner join's ON clause, which
        /// narrows the result just as a WHERE would.
        /// </summary>
        public List<SharedDentalQueue> GetDentalQueuesWait(string dentalTemplateId, string roomDentalId)
        {
            List<SharedDentalQueue> list = new List<SharedDentalQueue>();
            string whereSql = "";
            if (!string.IsNullOrEmpty(roomDentalId))
            {
                whereSql = " AND q.room_dental_id='" + MySqlHelper.EscapeString(roomDentalId ?? "") + "'";
            }
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT q.* ,pc.color_code
                FROM dental_queue q 
                INNER JOIN  dental_template_room dt ON dt.room_dental_id=q.room_dental_id AND dt.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'" + whereSql + @"
                LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                ORDER BY q.priority_opd_id DESC,q.time ,q.qnumber,q.visit_time LIMIT 10;
            ");
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                list.Add(new SharedDentalQueue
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
                    ColorCode = dr["color_code"].ToString()
                });
            }
            return list;
        }
        /// <summary>
        /// Finds today's open row in a room either by exact hn or by category + queue number. For
        /// example, the search "A12" matches category "A" with qnumber "12". There is no status
        /// filter, and the last matching row wins. An empty instance comes back when nothing
        /// matches.
        /// </summary>
        public SharedDentalQueue GetVnByHnOrQnumber(string search, string roomDentalId, bool useHn)
        {
            SharedDentalQueue sharedDentalQueue = new SharedDentalQueue();
            string whereSql = "";
            if (useHn)
            {
                whereSql = " AND q.hn='" + MySqlHelper.EscapeString(search ?? "") + "' ";
            }
            else
            {
                whereSql = " AND CONCAT(q.category_name,q.qnumber)='" + MySqlHelper.EscapeString(search ?? "") + "' ";
            }
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT q.* 
                FROM dental_queue q 
                WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.room_dental_id='" + MySqlHelper.EscapeString(roomDentalId ?? "") + @"' " + whereSql + @" ; ");
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                sharedDentalQueue.Vn = dr["vn"].ToString();
                sharedDentalQueue.Hn = dr["hn"].ToString();
                sharedDentalQueue.CategoryName = dr["category_name"].ToString();
                sharedDentalQueue.Qnumber = dr["qnumber"].ToString();
            }
            return sharedDentalQueue;
        }

        /// <summary>
        /// Moves a visit into a dental room in three steps: it loads the visit's OPD queue entry,
        /// replaces any dental_queue row for that vn, and writes the log. Only then does it set the
        /// OPD status to "3". roomDentalId, Qnumber and PriorityOpdId are placed unquoted in the
        /// SQL, so they must be numeric text.
        /// </summary>
        public void Insert(string vn,string roomDentalId,string roomCode)
        {
            SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
            sharedOpdQueue = sharedOpdQueue.GetSharedOpdQueueByVn(vn);
            // The DELETE and INSERT go in one command, so sending the same visit again replaces
            // its row instead of duplicating it. The new row starts with status 1, today's date,
            // the current time and status_open_vn 1.
            conn.PeldevioSqlCommand(@"
                DELETE FROM dental_queue WHERE vn='" + MySqlHelper.EscapeString(vn ?? "") + @"';
                INSERT INTO dental_queue(vn, hn, room_dental_id, category_name, qnumber, cid, pname, fname, lname, sex, 
                date, time, visit_time, status_id, priority_opd_id, status_open_vn) VALUES(
                '" + sharedOpdQueue.Vn + @"',
                '" + sharedOpdQueue.Hn + @"',
                " + roomDentalId + @",
                " + conn.ReplaceInsertStringNull(sharedOpdQueue.CategoryName) + @",
                " + sharedOpdQueue.Qnumber + @",
                '" + sharedOpdQueue.Cid + @"',
                '" + MySqlHelper.EscapeString(sharedOpdQueue.Pname ?? "") + @"',
                '" + MySqlHelper.EscapeString(sharedOpdQueue.Fname ?? "") + @"',
                '" + MySqlHelper.EscapeString(sharedOpdQueue.Lname ?? "") + @"',
                '" + sharedOpdQueue.Sex + @"',
                CURDATE(),
                CURTIME(),
                '" + sharedOpdQueue.VisitTime + @"',
                1, 
                " + sharedOpdQueue.PriorityOpdId + @",
                1);
                ");
            //เพิ่มคิว log
            SharedRoomDental sharedRoomDental = new SharedRoomDental();
            // The room name is looked up so the log keeps the name as it stands when the row is
            // inserted.
            sharedRoomDental = sharedRoomDental.GetRoomDentalId(roomDentalId);
            sharedDentalQueueLog.Insert(sharedOpdQueue.Vn, sharedOpdQueue.Hn, roomDentalId, sharedRoomDental.RoomName, sharedOpdQueue.CategoryName,
                sharedOpdQueue.Qnumber, sharedOpdQueue.Cid, sharedOpdQueue.Pname, sharedOpdQueue.Fname, sharedOpdQueue.Lname, sharedOpdQueue.Sex,
                sharedOpdQueue.VisitTime, "1", sharedOpdQueue.PriorityOpdId);

            // Runs last, after the dental rows are written, and uses the OPD room code rather than
            // the dental room id.
            sharedOpdQueue.UpdateStatusId(vn, roomCode, "3");
        }
        /// <summary>
        /// statusId goes into the SQL unquoted and must be numeric text. The log update also stamps
        /// the call time for "2" and the finish time for "3".
        /// </summary>
        public void UpdateStatusId(string vn, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE dental_queue SET status_id=" + statusId + " WHERE vn='" + MySqlHelper.EscapeString(vn ?? "") + @"'; ");
            //อัพเดท log
            sharedDentalQueueLog.UpdateStatusId(vn, statusId);
        }
        /// <summary>
        /// Changes only dental_queue, not the log. The new priority changes the listing order in
        /// GetQueueDental and GetDentalQueuesWait. Note the argument order: priority first, then
        /// vn.
        /// </summary>
        public void UpdatePriority(string priorityOpdId,string vn)
        {
            conn.PeldevioSqlCommand("UPDATE dental_queue SET priority_opd_id=" + priorityOpdId + " WHERE vn='" + MySqlHelper.EscapeString(vn ?? "") + @"'; ");
        }
    }
}
