/*
 * Serves the call display for the pharmacy queue and records new calls. The read methods join
 * pharmacy_pridafen_call for the current date to pharmacy_pridafen_board, where the call's
 * service_name must equal the name of a child of the given board, and to pharmacy_pridafen_queue
 * for the patient's name. GetPharmacyPridafenCalls lists recent calls, GetSound steps forward one
 * call past the last id the caller has seen, and GetQueueOver pages through calls whose queue
 * status is '4'. Insert and UpdateCallQueue replace the vn's row in pharmacy_queue_call and then
 * set the queue status to "2" through SharedPharmacyPridafenQueue.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio.Pridafen
{
    public class SharedPharmacyPridafenCall
    {
        private SharedConnectData conn = new SharedConnectData();

        #region Get Set
        private string pharmacyPridafenCallId;
        public string PharmacyPridafenCallId
        {
            get { return pharmacyPridafenCallId; }
            set { pharmacyPridafenCallId = value; }
        }

        private string vn;
        public string Vn
        {
            get { return vn; }
            set { vn = value; }
        }
        private string monitorQueueNo;
        public string MonitorQueueNo
        {
            get { return monitorQueueNo; }
            set { monitorQueueNo = value; }
        }
        private string serviceName;
        public string ServiceName
        {
            get { return serviceName; }
            set { serviceName = value; }
        }

        private string pname;
        public string Pname
        {
            get { return pname; }
            set { pname = value; }
        }
        private string fname;
        public string Fname
        {
            get { return fname; }
            set { fname = value; }
        }

        private string lname;
        public string Lname
        {
            get { return lname; }
            set { lname = value; }
        }
        
        private string hn;
        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }
        private string sound;
        public string Sound
        {
            get { return sound; }
            set { sound = value; }
        }
        /// <summary>
        /// Filled only by GetQueueOver, where every item of one result carries the same total.
        /// </summary>
        private int countQueueOver;
        public int CountQueueOver
        {
            get { return countQueueOver; }
            set { countQueueOver = value; }
        }

        private string roomCode;
        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }
        #endregion

        #region GetData

        /// <summary>
        /// Returns at most five of today's calls for one service name under the board, newest id
        /// first. Only calls whose queue row has status_id '2' and a NULL monitorqueue_dispense are
        /// included. Errors are logged, and an empty or partial list is returned.
        /// </summary>
        public List<SharedPharmacyPridafenCall> GetPharmacyPridafenCalls(string boardId, string serviceName)
        {
            List<SharedPharmacyPridafenCall> listPharmacyPridafenCall = new List<SharedPharmacyPridafenCall>();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.pname,q.fname,q.lname
                    FROM pharmacy_pridafen_call c 
                    INNER JOIN pharmacy_pridafen_board b ON b.name=c.service_name AND b.parent_id='" + EscapeSql(boardId) + @"'
                    INNER JOIN pharmacy_pridafen_queue q ON q.vn=c.vn AND q.status_id='2' AND q.monitorqueue_dispense IS NULL 
                    WHERE c.date=CURDATE() AND c.service_name='" + EscapeSql(serviceName) + @"'
                    ORDER BY c.pharmacy_pridafen_call_id DESC LIMIT 5;
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listPharmacyPridafenCall.Add(new SharedPharmacyPridafenCall
                    {
                        PharmacyPridafenCallId = row["pharmacy_pridafen_call_id"].ToString(),
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        MonitorQueueNo = row["monitorqueue_no"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        ServiceName = row["service_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return listPharmacyPridafenCall;
        }

        /// <summary>
        /// Returns one call; when no row matches, the result is a new instance whose properties are
        /// all unset.
        /// </summary>
        public SharedPharmacyPridafenCall GetSound(string boardId, string _pharmacyPridafenCallId)
        {
            SharedPharmacyPridafenCall _sharedPharmacyPridafenCall = new SharedPharmacyPridafenCall();

            try
            {
                string textWhere = "";
                // With a last-seen id, this finds the smallest call id above it today under the
                // board. For example, if the caller last saw 10 and calls 11 and 12 exist, the
                // result is 11, so successive polls advance one call at a time.
                if (!string.IsNullOrEmpty(_pharmacyPridafenCallId))
                {
                    string pharmacyPridafenCallId = conn.PeldevioSelectField(@"SELECT c.pharmacy_pridafen_call_id 
                        FROM pharmacy_pridafen_call c 
                        INNER JOIN pharmacy_pridafen_board b ON b.name=c.service_name AND b.parent_id='" + EscapeSql(boardId) + @"'
                        WHERE c.date=CURDATE() AND c.pharmacy_pridafen_call_id >'" + EscapeSql(_pharmacyPridafenCallId) + @"'
                        ORDER BY c.pharmacy_pridafen_call_id LIMIT 1;", "pharmacy_pridafen_call_id");

                    // When no newer call exists, or no id was passed, textWhere stays empty. The
                    // query below then returns today's newest call, which may be the one the
                    // caller already has.
                    if (!string.IsNullOrEmpty(pharmacyPridafenCallId))
                    {
                        textWhere = " AND c.pharmacy_pridafen_call_id='" + pharmacyPridafenCallId + "' ";
                    }
                }

                // The sound comes from the sound_service row whose room_code is 'YOM'. Because
                // that join is a LEFT JOIN, the call is still returned with an empty Sound when no
                // such row exists.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* ,q.pname,q.fname,q.lname,s.sound
                    FROM pharmacy_pridafen_call c 
                    INNER JOIN pharmacy_pridafen_board b ON b.name=c.service_name AND b.parent_id='" + EscapeSql(boardId) + @"'
                    INNER JOIN pharmacy_pridafen_queue q ON q.vn=c.vn
                    LEFT JOIN sound_service s ON s.room_code='YOM'
                    WHERE c.date=CURDATE() " + textWhere + @"
                    ORDER BY c.pharmacy_pridafen_call_id DESC LIMIT 1;
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    _sharedPharmacyPridafenCall.PharmacyPridafenCallId = row["pharmacy_pridafen_call_id"].ToString();
                    _sharedPharmacyPridafenCall.MonitorQueueNo = row["monitorqueue_no"].ToString();
                    _sharedPharmacyPridafenCall.Vn = row["vn"].ToString();
                    _sharedPharmacyPridafenCall.Pname = row["pname"].ToString();
                    _sharedPharmacyPridafenCall.Fname = row["fname"].ToString();
                    _sharedPharmacyPridafenCall.Lname = row["lname"].ToString();
                    _sharedPharmacyPridafenCall.ServiceName = row["service_name"].ToString();
                    _sharedPharmacyPridafenCall.Sound = row["sound"].ToString();

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return _sharedPharmacyPridafenCall;
        }
        public List<SharedPharmacyPridafenCall> GetQueueOver(string boardId, string _pharmacyPridafenCallId)
        {
            List<SharedPharmacyPridafenCall> listSharedPharmacyPridafenCall = new List<SharedPharmacyPridafenCall>();

            try
            {
                // Counts every call today under the board whose queue row has status_id '4' and no
                // monitorqueue_dispense. An empty answer is turned into "0" so that the
                // Convert.ToInt32 call below cannot fail on it.
                string countQueueOver = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc
                    FROM pharmacy_pridafen_call c
                    INNER JOIN pharmacy_pridafen_board b ON b.name=c.service_name AND b.parent_id='" + EscapeSql(boardId) + @"'
                    INNER JOIN pharmacy_pridafen_queue q ON q.vn=c.vn AND q.status_id='4' AND q.monitorqueue_dispense IS NULL 
                    WHERE c.date=CURDATE();", "cc");

                if (string.IsNullOrEmpty(countQueueOver))
                {
                    countQueueOver = "0";
                }


                // Takes up to three such calls, starting at the given id inclusive and in
                // ascending order. For example, with 7 matching calls and an id of 20, it returns
                // the first three with id 20 or more, each with CountQueueOver set to 7.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.pname,q.fname,q.lname
                    FROM pharmacy_pridafen_call c
                    INNER JOIN pharmacy_pridafen_board b ON b.name=c.service_name AND b.parent_id='" + EscapeSql(boardId) + @"'
                    INNER JOIN pharmacy_pridafen_queue q ON q.vn=c.vn AND q.status_id='4' AND q.monitorqueue_dispense IS NULL 
                    WHERE c.date=CURDATE() AND c.pharmacy_pridafen_call_id >='" + EscapeSql(_pharmacyPridafenCallId) + @"'
                    ORDER BY c.pharmacy_pridafen_call_id LIMIT 3;
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listSharedPharmacyPridafenCall.Add(new SharedPharmacyPridafenCall
                    {
                        PharmacyPridafenCallId = row["pharmacy_pridafen_call_id"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        MonitorQueueNo = row["monitorqueue_no"].ToString(),
                        CountQueueOver = Convert.ToInt32(countQueueOver)
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listSharedPharmacyPridafenCall;
        }
        #endregion

        #region Insert / Update / Delete

        /// <summary>
        /// Does nothing when the queue lookup finds no vn. Unlike UpdateCallQueue it has no try
        /// block, so database errors reach the caller.
        /// </summary>
        public void Insert(string vn, string serviceName)
        {
            SharedPharmacyPridafenQueue _sharedPharmacyPridafenQueue = new SharedPharmacyPridafenQueue();
            _sharedPharmacyPridafenQueue = _sharedPharmacyPridafenQueue.GetPridafenQueueByVn(vn);

            if (!string.IsNullOrEmpty(_sharedPharmacyPridafenQueue.Vn))
            {
                // The DELETE runs first so that the vn keeps at most one row in
                // pharmacy_queue_call from this path. Qnumber is inserted unquoted and must
                // therefore be numeric, while room_code is copied from the queue record.
                conn.PeldevioSqlCommand(@"DELETE FROM pharmacy_queue_call WHERE vn='" + EscapeSql(vn) + @"' AND queue_call_id<>'0';
                    INSERT INTO pharmacy_queue_call(hn, vn,room_code, service_name, qnumber, date, time) VALUES(
                    '" + _sharedPharmacyPridafenQueue.Hn + @"',
                    '" + _sharedPharmacyPridafenQueue.Vn + @"',
                    '" + _sharedPharmacyPridafenQueue.RoomCode + @"',
                    '" + EscapeSql(serviceName) + @"',
                    " + _sharedPharmacyPridafenQueue.Qnumber + @",
                    CURDATE(),
                    CURTIME());
                ");

                // The status changes only after the call row has been written.
                _sharedPharmacyPridafenQueue.UpdateStatusId(vn, "2");
            }
        }

        /// <summary>
        /// Works like Insert, but it finds the queue through GetPharmacyQueuePridafenByVn, takes
        /// the room code from the caller, and also stores category_name. Any exception is logged
        /// instead of thrown.
        /// </summary>
        public void UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            try
            {
                SharedPharmacyPridafenQueue _sharedPharmacyPridafenQueue = new SharedPharmacyPridafenQueue();
                _sharedPharmacyPridafenQueue = _sharedPharmacyPridafenQueue.GetPharmacyQueuePridafenByVn(vn);

                if (!string.IsNullOrEmpty(_sharedPharmacyPridafenQueue.Vn))
                {
                    conn.PeldevioSqlCommand("DELETE FROM pharmacy_queue_call WHERE vn='" + EscapeSql(vn) + "' AND queue_call_id<>'0';" +
                        "INSERT INTO pharmacy_queue_call(hn, vn, room_code, service_name, category_name, qnumber, date, time) VALUES(" +
                        "'" + _sharedPharmacyPridafenQueue.Hn + "'," +
                        "'" + _sharedPharmacyPridafenQueue.Vn + "'," +
                        "'" + EscapeSql(roomCode) + "'," +
                        "'" + EscapeSql(serviceName) + "'," +
                        "'" + _sharedPharmacyPridafenQueue.CategoryName + "'," +
                        "" + _sharedPharmacyPridafenQueue.Qnumber + "," +
                        "CURDATE()," +
                        "CURTIME());");

                    _sharedPharmacyPridafenQueue.UpdateStatusId(_sharedPharmacyPridafenQueue.Vn, "2");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        #endregion

        private static string EscapeSql(string value)
        {
            // Null stays null; otherwise backslashes and single quotes are doubled, so that a'b
            // becomes a''b inside a quoted literal.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
