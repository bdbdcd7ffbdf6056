/*
 * Reads and writes today's dental queue call rows in MySQL for display and sound playback. Each
 * query result is stored in the shared conn.dataSql, so every method reads its rows before the
 * next query replaces them. GetDentalQueueCalls and the two sound methods take the last shown
 * queue_call_id as a cursor: if a later call exists, the query limits its rows relative to that
 * next call; otherwise it falls back to the newest calls. Insert records a call for a visit and
 * sets that visit's queue status to 2, which is the status GetDentalQueueCalls filters on.
 * GetDentalQueueCalls sets status 4 on calls beyond the newest four, which is the status
 * GetQueueOver reads back.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// One type serves both as the row model for a call and as the service that loads and stores
    /// these rows.
    /// </summary>
    public class SharedDentalQueueCall
    {
        private string queueCallId;
        private string hn;
        private string vn;
        private string categoryName;
        private string pname;
        private string fname;
        private string lname;
        private string qnumber;
        private string queueType;
        private string fullname;
        private string serviceName;
        private string colorCode;
        private string sound;
        private int countQueue;
        private string roomDentalId;
        /// <summary>
        /// Each instance, including each one built for a result row, creates its own connection
        /// helper and patient-data helper.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private SharedPatientData sharedPatientData = new SharedPatientData();
        public string QueueCallId { get => queueCallId; set => queueCallId = value; }
        public string Hn { get => hn; set => hn = value; }
        public string Vn { get => vn; set => vn = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string Qnumber { get => qnumber; set => qnumber = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string ServiceName { get => serviceName; set => serviceName = value; }
        public string ColorCode { get => colorCode; set => colorCode = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }
        public string Sound { get => sound; set => sound = value; }
        public int CountQueue { get => countQueue; set => countQueue = value; }
        public string RoomDentalId { get => roomDentalId; set => roomDentalId = value; }
        public string QueueType { get => queueType; set => queueType = value; }

        /// <summary>
        /// Builds the call board for a template: up to four of today's status 2 calls, newest
        /// first. Older status 2 calls returned by the same query have their visits moved to status
        /// 4. Example: cursor 10 and matching calls 5, 7, 9, 11, 12, 14. The next call after 10 is
        /// 11, so the bound is 11 and the rows are 11, 9, 7, 5. The list holds those four, and
        /// nothing is updated.
        /// </summary>
        public List<SharedDentalQueueCall> GetDentalQueueCalls(string dentalTemplateId, string _queueCallId,string roomDentalId)
        {
            List<SharedDentalQueueCall> list = new List<SharedDentalQueueCall>();
            SharedDentalQueue sharedDentalQueue = new SharedDentalQueue();
            string whereSql = "";
            // Without a cursor there is no upper bound, so the query covers all of today's
            // matching calls.
            if (!string.IsNullOrEmpty(_queueCallId))
            {
                // Finds the smallest matching call id greater than the cursor. The joins and
                // status filters match the main query, so the bound points at a call the board can
                // actually show.
                string nextQueueCallId = conn.PeldevioSelectField(@"
                        SELECT c.queue_call_id 
                        FROM dental_queue_call c 
                        INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"' 
                        INNER JOIN dental_queue q ON q.vn=c.vn AND q.room_dental_id=c.room_dental_id
                        WHERE c.date=CURDATE() AND q.status_id='2' AND q.status_open_vn='1' AND c.queue_call_id > '" + MySqlHelper.EscapeString(_queueCallId ?? "") + @"' 
                        ORDER BY c.queue_call_id LIMIT 1; 
                    ", "queue_call_id");

                // If nothing later exists, whereSql stays empty and the board shows the newest
                // calls.
                if (!string.IsNullOrEmpty(nextQueueCallId))
                {
                    // Using <= includes the next call and every earlier one, so the board moves
                    // forward by one call per poll.
                    whereSql = " AND c.queue_call_id <= '" + nextQueueCallId + "' ";
                }
            }
            int countQueue = 0;
            string roomFilterSql = " ";
            // Null or empty roomDentalId leaves the filter out, so every room linked to the
            // template is included. Otherwise the filter joins the template-room condition.
            if (!string.IsNullOrEmpty(roomDentalId))
            {
                roomFilterSql = " AND c.room_dental_id='" + MySqlHelper.EscapeString(roomDentalId ?? "") + @"'";
            }
            conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname ,pc.color_code
                    FROM dental_queue_call c 
                    INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'" + roomFilterSql + @" 
                    INNER JOIN dental_queue q ON q.vn=c.vn AND q.room_dental_id=c.room_dental_id
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    WHERE c.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='2' " + whereSql + @" 
                    ORDER BY c.queue_call_id DESC; 
                 ");
            // Rows arrive in descending queue_call_id order, so the first rows are the most recent
            // calls.
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                // Only the first four rows are returned. Every row after them triggers
                // UpdateStatusId(vn, "4") while the loop runs, so the call has a side effect and
                // is not a pure read.
                if (countQueue < 4)
                {
                    // QueueType comes from a separate SharedPatientData lookup for each kept row.
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    list.Add(new SharedDentalQueueCall
                    {
                        QueueCallId = dr["queue_call_id"].ToString(),
                        Hn = dr["hn"].ToString(),
                        Vn = dr["vn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        ServiceName = dr["service_name"].ToString(),
                        ColorCode = dr["color_code"].ToString()

                    });
                }
                else
                {
                    //อัพเดท สถานานเป็น เรียบร้แย
                    sharedDentalQueue.UpdateStatusId(dr["vn"].ToString(), "4");
                }
                // Counts every row, including updated ones, so once four rows are kept every later
                // row takes the else branch.
                countQueue++;
            }
            return list;
        }
        /// <summary>
        /// Returns one call plus the template's sound value for audio playback. Unlike the board
        /// query, it has no status filter and joins dental_queue on vn alone. If no row matches, or
        /// an exception is logged, an empty object with null fields is returned.
        /// </summary>
        public SharedDentalQueueCall GetSoundDental(string dentalTemplateId,string _queueCallId)
        {
            SharedDentalQueueCall sharedDentalQueueCall = new SharedDentalQueueCall();
            try
            {
                string whereSql = "";
                // With a cursor, the query targets exactly the next call after it. Example: cursor
                // 10 and calls 8, 10, 13, 15 today give 13.
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string nextQueueCallId = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                         FROM dental_queue_call c 
                         INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'
                         INNER JOIN dental_queue q ON q.vn=c.vn 
                         WHERE c.date=CURDATE() AND c.queue_call_id>'" + MySqlHelper.EscapeString(_queueCallId ?? "") + @"' 
                         ORDER BY c.queue_call_id LIMIT 1; ", "queue_call_id");
                    // If nothing follows the cursor, whereSql stays empty and the DESC LIMIT 1
                    // query returns today's newest call. That is the cursor's own call when the
                    // cursor is already the newest.
                    if (!string.IsNullOrEmpty(nextQueueCallId))
                    {
                        whereSql = " AND c.queue_call_id = '" + nextQueueCallId + "' ";
                    }
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname ,dt.sound
                    FROM dental_queue_call c 
                    INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'
                    INNER JOIN dental_queue q ON q.vn=c.vn 
                    INNER JOIN dental_template dt ON dt.dental_template_id=dr.dental_template_id
                    WHERE c.date=CURDATE() " + whereSql + @" 
                    ORDER BY c.queue_call_id DESC LIMIT 1; 
                ");
                 // LIMIT 1 gives at most one row, so this loop fills the single result object at
                 // most once.
                 foreach (DataRow dr in conn.dataSql.Rows)
                 {
                    sharedDentalQueueCall.QueueCallId = dr["queue_call_id"].ToString();
                    sharedDentalQueueCall.Hn = dr["hn"].ToString();
                    sharedDentalQueueCall.CategoryName = dr["category_name"].ToString();
                    sharedDentalQueueCall.Qnumber = dr["qnumber"].ToString();
                    sharedDentalQueueCall.QueueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    sharedDentalQueueCall.Pname = dr["pname"].ToString();
                    sharedDentalQueueCall.Fname = dr["fname"].ToString();
                    sharedDentalQueueCall.Lname = dr["lname"].ToString();
                    sharedDentalQueueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedDentalQueueCall.Sound = dr["sound"].ToString();
                    sharedDentalQueueCall.ServiceName = dr["service_name"].ToString();
                  
                 }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedDentalQueueCall;
        }

        /// <summary>
        /// Same as GetSoundDental, but both queries also filter on room. The room filter is always
        /// applied, so a null or empty roomDentalId is matched as the room id ''.
        /// </summary>
        public SharedDentalQueueCall GetSoundDentalByRoomDentalId(string dentalTemplateId, string _queueCallId,string roomDentalId)
        {
            SharedDentalQueueCall sharedDentalQueueCall = new SharedDentalQueueCall();
            try
            {
                string whereSql = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // The room condition is added here as well, so the next call is searched
                    // within the given room only.
                    string nextQueueCallId = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                         FROM dental_queue_call c 
                         INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'  AND c.room_dental_id='" + MySqlHelper.EscapeString(roomDentalId ?? "") + @"'
                         INNER JOIN dental_queue q ON q.vn=c.vn 
                         WHERE c.date=CURDATE() AND c.queue_call_id>'" + MySqlHelper.EscapeString(_queueCallId ?? "") + @"' 
                         ORDER BY c.queue_call_id LIMIT 1; ", "queue_call_id");
                    if (!string.IsNullOrEmpty(nextQueueCallId))
                    {
                        whereSql = " AND c.queue_call_id = '" + nextQueueCallId + "' ";
                    }
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname ,dt.sound
                    FROM dental_queue_call c 
                    INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'  AND c.room_dental_id='"+MySqlHelper.EscapeString(roomDentalId ?? "")+@"'
                    INNER JOIN dental_queue q ON q.vn=c.vn 
                    INNER JOIN dental_template dt ON dt.dental_template_id=dr.dental_template_id
                    WHERE c.date=CURDATE() " + whereSql + @" 
                    ORDER BY c.queue_call_id DESC LIMIT 1; 
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    sharedDentalQueueCall.QueueCallId = dr["queue_call_id"].ToString();
                    sharedDentalQueueCall.Hn = dr["hn"].ToString();
                    sharedDentalQueueCall.CategoryName = dr["category_name"].ToString();
                    sharedDentalQueueCall.Qnumber = dr["qnumber"].ToString();
                    sharedDentalQueueCall.QueueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    sharedDentalQueueCall.Pname = dr["pname"].ToString();
                    sharedDentalQueueCall.Fname = dr["fname"].ToString();
                    sharedDentalQueueCall.Lname = dr["lname"].ToString();
                    sharedDentalQueueCall.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    sharedDentalQueueCall.Sound = dr["sound"].ToString();
                    sharedDentalQueueCall.ServiceName = dr["service_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedDentalQueueCall;
        }

        /// <summary>
        /// Lists up to three of today's status 4 calls for the template, in ascending id order from
        /// queueCallId2nd. Each item carries the total status 4 count in CountQueue. Filters use
        /// q.date (the queue row's date), not c.date as in the other methods.
        /// </summary>
        public List<SharedDentalQueueCall> GetQueueOver(string dentalTemplateId, string queueCallId2nd, string roomDentalId)
        {
            List<SharedDentalQueueCall> list = new List<SharedDentalQueueCall>();
            try
            {
                // Used by both the count query and the list query, so the count and the listed
                // rows cover the same rooms.
                string whereSql = "";
                if (!string.IsNullOrEmpty(roomDentalId))
                {
                    whereSql = " AND c.room_dental_id='" + MySqlHelper.EscapeString(roomDentalId ?? "") + @"'";
                }
                string overCountText = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                    FROM dental_queue_call c
                    INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'" + whereSql + @"
                    INNER JOIN dental_queue q ON q.vn=c.vn AND q.room_dental_id=c.room_dental_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4';", "cc");
                // An empty count result is treated as 0. A non-numeric value would make int.Parse
                // throw, which the catch logs before returning the list built so far.
                if (string.IsNullOrEmpty(overCountText))
                {
                    overCountText = "0";
                }
                int queueCount = int.Parse(overCountText);
                // Without a starting id, '0' makes the >= filter begin from the lowest call id.
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM dental_queue_call c
                    INNER JOIN dental_template_room dr ON dr.room_dental_id=c.room_dental_id AND dr.dental_template_id='" + MySqlHelper.EscapeString(dentalTemplateId ?? "") + @"'" + whereSql + @" 
                    INNER JOIN dental_queue q ON q.vn=c.vn AND q.room_dental_id=c.room_dental_id
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4'  AND c.queue_call_id >= '" + MySqlHelper.EscapeString(queueCallId2nd ?? "") + @"'  
                    ORDER BY c.queue_call_id LIMIT 3;");
                // Every item gets the same queueCount. Example: 7 status 4 calls and a start at
                // the second of them give three items, each with CountQueue 7.
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(dr["vn"].ToString(), dr["category_name"].ToString(), dr["qnumber"].ToString());
                    list.Add(new SharedDentalQueueCall
                    {
                        QueueCallId = dr["queue_call_id"].ToString(),
                        Hn = dr["hn"].ToString(),
                        Vn = dr["vn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        CountQueue = queueCount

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
        /// Records a new call for a visit. The visit's queue row supplies hn, vn, category and
        /// qnumber. Any earlier call rows for the visit are removed, except one with id '0'.
        /// Today's date and time are stored, and then the visit is set to status 2.
        /// </summary>
        public void Insert(string vn,string romDentalId,string serviceName)
        {
            SharedDentalQueue sharedDentalQueue = new SharedDentalQueue();
            // The queue row is loaded first because the inserted values are taken from it, not
            // from the arguments. Only vn is used for the delete.
            sharedDentalQueue = sharedDentalQueue.GetDentalQueueByVn(vn);
            // The delete and insert are sent as one command text, with the delete first, so a
            // repeat call for the same visit replaces its row rather than adding another.
            // romDentalId and qnumber are placed without quotes, so they go in as numeric
            // literals.
            conn.PeldevioSqlCommand(@"
                DELETE FROM dental_queue_call WHERE vn='" + MySqlHelper.EscapeString(vn ?? "") + @"' AND queue_call_id<>'0';
                INSERT INTO dental_queue_call(hn, vn, room_dental_id, service_name, category_name, 
                qnumber, date, time) VALUES(
                '" + sharedDentalQueue.Hn + @"',
                '" + sharedDentalQueue.Vn + @"',
                " + romDentalId + @",
                '" + MySqlHelper.EscapeString(serviceName ?? "") + @"',
                '" + sharedDentalQueue.CategoryName + @"',
                " + sharedDentalQueue.Qnumber + @",
                CURDATE(),
                CURTIME());
                ");
            // Status 2 is what GetDentalQueueCalls filters on, so the visit becomes eligible for
            // the board only after this update.
            sharedDentalQueue.UpdateStatusId(vn, "2");
        }
    }
}
