/*
 * Keeps xray_queue_log, looked up by vn, in step with the x-ray queue. InsertLog copies each entry
 * from SharedXrayQueue.GetQueueLog, inserting a row for a new vn and refreshing the status columns
 * of an existing one. UpdateTimeCall and UpdateTimeSuccess stamp the call and completion times
 * with CURTIME(). Insert adds a row from explicit values only when GetVn finds no row for the vn.
 */
using MySql.Data.MySqlClient;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedXrayQueueLog
    {
        private SharedConnectData conn = new SharedConnectData();

        private static string Escape(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// Turns a value into a SQL literal. Null, or the text NULL in any case with surrounding
        /// spaces, gives an unquoted NULL; any other value is escaped and quoted. Example: " null "
        /// gives NULL and "12" gives '12'.
        /// </summary>
        private static string QuoteOrNull(string value)
        {
            if (value == null || string.Equals(value.Trim(), "NULL", System.StringComparison.OrdinalIgnoreCase))
            {
                return "NULL";
            }
            return "'" + MySqlHelper.EscapeString(value) + "'";
        }

        public void InsertLog()
        {
            SharedXrayQueue xrayQueue = new SharedXrayQueue();
            foreach (SharedXrayQueue queue in xrayQueue.GetQueueLog())
            {
                // One lookup per queue entry decides between INSERT and UPDATE.
                if (string.IsNullOrEmpty(conn.PeldevioSelectField($@"SELECT q.vn FROM xray_queue_log q WHERE q.vn='{Escape(queue.Vn)}'; ", "vn")))
                {
                    string _time = "";
                    // Sets the first time_call and time_success from the status. Statuses '2' and
                    // '4' stamp time_call now, '3' stamps time_success now, and any other leaves
                    // both NULL. The text starts with a comma because it follows status_open_vn in
                    // the VALUES list.
                    switch (queue.StatusId)
                    {
                        case "2":
                            _time = ",CURTIME(),NULL";
                            break;
                        case "3":
                            _time = ",NULL,CURTIME()";
                            break;
                        case "4":
                            _time = ",CURTIME(),NULL";
                            break;
                        default:
                            _time = ",NULL,NULL";
                            break;
                    }
                    conn.PeldevioSqlCommand($@"
                        INSERT INTO xray_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                        visit_time, status_id, priority_opd_id, status_open_vn,time_call,time_success) VALUES(
                        '{Escape(queue.Vn)}',
                        '{Escape(queue.Hn)}',
                        {conn.ReplaceInsertStringNull(queue.RoomCode)},
                        {conn.ReplaceInsertStringNull(queue.CategoryName)},
                        {queue.Qnumber},
                        '{Escape(queue.Cid)}',
                        '{Escape(queue.Pname)}',
                        '{Escape(queue.Fname)}',
                        '{Escape(queue.Lname)}',
                        '{Escape(queue.Sex)}',
                        '{Escape(queue.Date)}',
                        '{Escape(queue.Time)}',
                        '{Escape(queue.VisitTime)}',
                        {queue.StatusId},
                        {queue.PriorityOpdId},
                        {queue.StatusOpenVn}
                        {_time});
                    ");
                }
                else
                {
                    // Only the status columns are refreshed here, so time_call and time_success
                    // keep their values and change in this class only through the UpdateTime
                    // methods.
                    conn.PeldevioSqlCommand($@"UPDATE xray_queue_log SET 
                        status_id={queue.StatusId},
                        priority_opd_id={queue.PriorityOpdId},
                        status_open_vn={queue.StatusOpenVn}
                        WHERE vn='{Escape(queue.Vn)}'; 
                    ");
                }
            }
        }
        public void UpdateTimeCall(string vn)
        {
            // Clears time_success together with the new call time, so a later call is not paired
            // with an earlier completion time.
            conn.PeldevioSqlCommand($@"UPDATE xray_queue_log SET 
                time_call=CURTIME(),
                time_success=NULL
                WHERE vn='{Escape(vn)}'; 
            ");
        }
        public void UpdateTimeSuccess(string vn)
        {
            conn.PeldevioSqlCommand($@"UPDATE xray_queue_log SET time_success=CURTIME() WHERE vn='{Escape(vn)}'; ");
        }
        public void Insert(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid, string pname, string fname, string lname, string sex, string date, string time, string visitTime, string statusId, string statusOpenVn, string timeCall, string timeSuccess)
        {
            // Does nothing when the vn already has a log row, so repeated calls neither duplicate
            // nor overwrite it.
            if (string.IsNullOrEmpty(GetVn(vn)))
            {
                conn.PeldevioSqlCommand($@"
                    INSERT INTO xray_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                    visit_time, status_id, status_open_vn,time_call,time_success) VALUES(
                    '{Escape(vn)}',
                    '{Escape(hn)}',
                    '{Escape(roomCode)}',
                    '{Escape(categoryName)}',
                    {QuoteOrNull(qnumber)},
                    '{Escape(cid)}',
                    '{Escape(pname)}',
                    '{Escape(fname)}',
                    '{Escape(lname)}',
                    '{Escape(sex)}',
                    '{Escape(date)}',
                    '{Escape(time)}',
                    '{Escape(visitTime)}',
                    {QuoteOrNull(statusId)},
                    {QuoteOrNull(statusOpenVn)},
                    {QuoteOrNull(timeCall)},
                    {QuoteOrNull(timeSuccess)});
                ");
            }
        }
        public string GetVn(string vn)
        {
            return conn.PeldevioSelectField($@"SELECT q.vn FROM xray_queue_log q WHERE q.vn='{Escape(vn)}'; ", "vn");
        }
    }
}
