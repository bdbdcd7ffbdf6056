/*
 * Copies finance queue records into finance_queue_log, one row per vn, and stamps their call and
 * finish times. InsertLog walks SharedFinanceQueue.GetQueueLog. A vn that is not yet logged is
 * inserted with time_call or time_success set according to its status. A vn that is already logged
 * only has its status fields refreshed. UpdateTimeCall and UpdateTimeSuccess restamp the two times
 * for one vn.
 */
namespace SharedClass.MivoLio
{
    public class SharedFinanceQueueLog
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertLog()
        {
            SharedFinanceQueue sfq = new SharedFinanceQueue();

            foreach (SharedFinanceQueue item in sfq.GetQueueLog())
            {
                // Checks whether this vn is already logged, to choose between insert and update.
                string _vn = conn.PeldevioSelectField(@"
                    SELECT q.vn 
                    FROM finance_queue_log q 
                    WHERE q.vn='" + EscapeSql(item.Vn) + "';", "vn");

                if (string.IsNullOrEmpty(_vn))
                {
                    string _timecall = "NULL";
                    string _timesuccess = "NULL";
                    // Status 2 or 4 stamps time_call now, and status 3 stamps time_success. Any
                    // other status leaves both NULL. These are SQL expressions and are placed in
                    // the insert unquoted.
                    switch (item.StatusId)
                    {
                        case "2":
                            _timecall = "CURTIME()";
                            _timesuccess = "NULL";
                            break;
                        case "3":
                            _timecall = "NULL";
                            _timesuccess = "CURTIME()";
                            break;
                        case "4":
                            _timecall = "CURTIME()";
                            _timesuccess = "NULL";
                            break;
                        default:
                            _timecall = "NULL";
                            _timesuccess = "NULL";
                            break;
                    }


                    Insert(item.Vn,
                    item.Hn,
                    item.RoomCode,
                    item.CategoryName,
                    item.Qnumber,
                    item.Cid,
                    item.Pname,
                    item.Fname,
                    item.Lname,
                    item.Sex,
                    item.Date,
                    item.Time,
                    item.VisitTime,
                    item.StatusId,
                    item.StatusOpenVn,
                    _timecall,
                    _timesuccess);
                }
                else
                {
                    // A logged row keeps its original times. Only status_id and status_open_vn
                    // change, and both are written unquoted.
                    conn.PeldevioSqlCommand(@"UPDATE finance_queue_log SET 
                        status_id=" + item.StatusId + @",
                        status_open_vn=" + item.StatusOpenVn + @"
                        WHERE vn='" + EscapeSql(item.Vn) + @"'; ");
                }

            }
        }

        /// <summary>
        /// Inserts one log row unless the vn already exists, so a second call for the same vn adds
        /// nothing. qnumber, statusId and statusOpenVn are written unquoted. timeCall and
        /// timeSuccess must be SQL expressions such as NULL or CURTIME().
        /// </summary>
        public void Insert(string vn,
            string hn,
            string roomCode,
            string categoryName,
            string qnumber,
            string cid,
            string pname,
            string fname,
            string lname,
            string sex,
            string date,
            string time,
            string visitTime,
            string statusId,
            string statusOpenVn,
            string timeCall,
            string timeSuccess)
        {
            // Repeats the existence check so that callers other than InsertLog also get one row
            // per vn.
            string _vn = conn.PeldevioSelectField("SELECT l.vn FROM finance_queue_log l WHERE l.vn='" + EscapeSql(vn) + "'; ", "vn");
            if (string.IsNullOrEmpty(_vn))
            {
                conn.PeldevioSqlCommand(@"
                    INSERT INTO finance_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                    visit_time, status_id, status_open_vn,time_call,time_success) VALUES(
                    '" + EscapeSql(vn) + @"',
                    '" + EscapeSql(hn) + @"',
                    '" + EscapeSql(roomCode) + @"',
                    '" + EscapeSql(categoryName) + @"',
                    " + qnumber + @",
                    '" + EscapeSql(cid) + @"',
                    '" + EscapeSql(pname) + @"',
                    '" + EscapeSql(fname) + @"',
                    '" + EscapeSql(lname) + @"',
                    '" + EscapeSql(sex) + @"',
                    '" + EscapeSql(date) + @"',
                    '" + EscapeSql(time) + @"',
                    '" + EscapeSql(visitTime) + @"',
                    " + statusId + @",
                    " + statusOpenVn + @",
                    " + timeCall + @",
                    " + timeSuccess + @");
                ");
            }
        }

        /// <summary>
        /// Doubles backslashes and then single quotes for use inside a quoted SQL string. Null
        /// comes back as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Restamps time_call and clears time_success, so the vn reads as called but not yet
        /// finished.
        /// </summary>
        public void UpdateTimeCall(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE finance_queue_log SET 
                time_call=CURTIME(),
                time_success=NULL
                WHERE vn='" + EscapeSql(vn) + @"'; 
            ");
        }

        /// <summary>
        /// Sets only time_success and leaves time_call unchanged.
        /// </summary>
        public void UpdateTimeSuccess(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE finance_queue_log SET time_success=CURTIME() WHERE vn='" + EscapeSql(vn) + @"'; ");
        }

    }
}
