/*
 * Reads and writes today's Pridafen pharmacy queue in two tables through conn's Peldevio methods.
 * Every list and single read goes through GetQueues, which puts a table name and an optional WHERE
 * fragment into one SELECT limited to today's rows and binds the search value as @p0; GetQueue
 * then takes the first row. InsertPharmacyQueueYomarch validates a visit, numbers it within its
 * room for the day, inserts it and writes a log row. UpdateStatusId keeps the status of a vn in
 * step across both tables.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio.Pridafen
{
    /// <summary>
    /// Pridafen* methods read pharmacy_pridafen_queue; PharmacyQueuePridafen*, PharmacyPridafenQueue* and
    /// Yomarch use pharmacy_queue_pridafen.
    /// </summary>
    public class SharedPharmacyPridafenQueue
    {
        private SharedConnectData conn = new SharedConnectData();

        #region Get Set
        private string vn;
        public string Vn
        {
            get { return vn; }
            set { vn = value; }
        }

        private string hn;
        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }

        private string roomCode;
        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        private string categoryName;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        private string qnumber;
        public string Qnumber
        {
            get { return qnumber; }
            set { qnumber = value; }
        }
        #endregion

        #region GetData

        public List<SharedPharmacyPridafenQueue> GetPridafenQueues()
        {
            return GetQueues("pharmacy_pridafen_queue", "");
        }

        public SharedPharmacyPridafenQueue GetPridafenQueueByVn(string vn)
        {
            return GetQueue("pharmacy_pridafen_queue", " AND q.vn=@p0", vn);
        }

        public SharedPharmacyPridafenQueue GetPridafenQueueByHnOrQueue(string search, bool useHn)
        {
            return GetQueue("pharmacy_pridafen_queue", SqlHnOrQueue(useHn), search);
        }

        public string GetPridafenByVn(string vn)
        {
            // Unlike the other reads, this has no date filter, so a vn queued on an earlier day is
            // still found.
            return conn.PeldevioSelectField("SELECT q.vn FROM pharmacy_pridafen_queue q WHERE q.vn=@p0;", "vn", vn);
        }

        public SharedPharmacyPridafenQueue GetPharmacyQueuePridafenByVn(string vn)
        {
            return GetQueue("pharmacy_queue_pridafen", " AND q.vn=@p0", vn);
        }

        public SharedPharmacyPridafenQueue GetPharmacyPridafenQueueByHnOrQueue(string search, bool useHn)
        {
            return GetQueue("pharmacy_queue_pridafen", SqlHnOrQueue(useHn), search);
        }

        private string SqlHnOrQueue(bool useHn)
        {
            // A queue search matches the category name joined to the number, either as stored or
            // left-padded with zeros to 2, 3 or 4 digits. For example, category "A" with number 7
            // matches "A7", "A07", "A007" and "A0007".
            return useHn ? " AND q.hn=@p0" : " AND @p0 IN(CONCAT(q.category_name,q.qnumber),CONCAT(q.category_name,LPAD(q.qnumber,2,'0')),CONCAT(q.category_name,LPAD(q.qnumber,3,'0')),CONCAT(q.category_name,LPAD(q.qnumber,4,'0')))";
        }

        private SharedPharmacyPridafenQueue GetQueue(string table, string where, string value)
        {
            List<SharedPharmacyPridafenQueue> list = GetQueues(table, where, value);
            // Never returns null: with no match the caller gets a new instance whose properties
            // are all null, so callers should check Vn.
            return list.Count > 0 ? list[0] : new SharedPharmacyPridafenQueue();
        }

        private List<SharedPharmacyPridafenQueue> GetQueues(string table, string where, params object[] values)
        {
            List<SharedPharmacyPridafenQueue> list = new List<SharedPharmacyPridafenQueue>();
            try
            {
                // The table name and fragment are spliced in as text, and only the two fixed table
                // names and the fragments built in this class reach here. The date filter always
                // comes before the fragment.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT q.vn,q.hn,q.room_code,q.category_name,q.qnumber FROM " + table + " q WHERE q.date=CURDATE()" + where + " ORDER BY q.qnumber;", values);
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedPharmacyPridafenQueue
                    {
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and the rows copied so far are returned; if none were
                // copied, GetQueue reports no match.
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        #endregion

        #region Insert / Update / Delete

        /// <summary>
        /// Queues the visit at the pharmacy room when its main department is one of the Pridafen visit
        /// rooms. Returns "" when queued, otherwise the reason.
        /// </summary>
        public string InsertPharmacyQueueYomarch(string vn, string roomMainDep, string roomCode)
        {
            string msg = "";
            // The checks run in order and the first failure sets the message, so nothing is
            // written unless every check passes.
            if (string.IsNullOrEmpty(vn))
            {
                msg = "กรุณาระบุ Vn";
            }
            else if (string.IsNullOrEmpty(roomCode))
            {
                msg = "กรุณาระบุ ห้อง";
            }
            else if (string.IsNullOrEmpty(new SharedPharmacyPridafenRoom().GetRoomCodeVisitByRoomMainDep(roomMainDep)))
            {
                msg = "ห้องตรวจนี้ไม่ได้ใช้ห้องยา Pridafen";
            }
            else if (!string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT q.vn FROM pharmacy_queue_pridafen q WHERE q.vn=@p0;", "vn", vn)))
            {
                msg = "Vn นี้มีคิวเดิมอยู่แล้ว";
            }
            else
            {
                SharedClass.His.SharedOvst sharedOvst = new SharedClass.His.SharedOvst().GetSharedOvstByVn(vn);
                if (string.IsNullOrEmpty(sharedOvst.Vn))
                {
                    msg = "ไม่พบ Vn";
                }
                else
                {
                    // Numbers run per room per day: the next number is one above today's highest
                    // for the room. A room whose top number is 14 gets 15, and the first entry of
                    // the day gets 1 through COALESCE.
                    string categoryName = new SharedRoom().GetRoomByRoomCode(roomCode).CategoryName;
                    string qnumber = conn.PeldevioSelectField("SELECT COALESCE(MAX(q.qnumber + 1),1) AS qnum FROM pharmacy_queue_pridafen q WHERE q.date=CURDATE() AND q.room_code=@p0;", "qnum", roomCode);
                    // Date and time come from the database clock, status_id and status_open_vn
                    // both start at 1, and the patient details are copied from the ovst record.
                    conn.PeldevioSqlCommand(@"INSERT INTO pharmacy_queue_pridafen(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname,
                        sex, date, time, visit_time, status_id, status_open_vn) VALUES(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,CURDATE(),CURTIME(),@p10,1,1);",
                        sharedOvst.Vn, sharedOvst.Hn, roomCode, categoryName, qnumber, sharedOvst.Cid, sharedOvst.Pname, sharedOvst.Fname, sharedOvst.Lname,
                        sharedOvst.Sex, sharedOvst.VstTime);
                    // The log row repeats the queue values, but its date and time come from
                    // separate calls rather than from the insert.
                    new SharedPharmacyPridafenLog().Insert(sharedOvst.Vn, sharedOvst.Hn, roomCode, categoryName, qnumber, sharedOvst.Cid,
                        sharedOvst.Pname, sharedOvst.Fname, sharedOvst.Lname, sharedOvst.Sex, conn.GetCurDatePeldevio(), conn.GetCurTimePeldevio(),
                        sharedOvst.VstTime, "1", "1", "NULL", "NULL");
                }
            }
            return msg;
        }

        /// <summary>
        /// A vn is called from either queue table, so both are set.
        /// </summary>
        public void UpdateStatusId(string vn, string statusId)
        {
            // Both statements share @p0 for the vn and @p1 for the status; a table without that vn
            // simply updates no rows.
            conn.PeldevioSqlCommand(@"UPDATE pharmacy_pridafen_queue SET status_id=@p1 WHERE vn=@p0;
                UPDATE pharmacy_queue_pridafen SET status_id=@p1 WHERE vn=@p0;", vn, statusId);
        }

        #endregion
    }
}
