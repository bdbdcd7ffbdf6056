/*
 * Keeps lab_queue_log in step with lab_queue entries, one log row per vn, including call and
 * completion times. InsertLog goes through the list from SharedLabQueue.GetQueueLog. If a vn has
 * no log row, it inserts a full row with time columns chosen by status; if the row exists, it
 * updates only the status fields. UpdateTimeCall and UpdateTimeSucess stamp the current time on an
 * existing row. Insert adds a row built from raw strings, but only if GetVn finds none. Each
 * existence check and its following write are separate statements.
 */
namespace SharedClass.MivoLio
{
    using System.Collections.Generic;

    public class SharedLabQueueLog
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertLog()
        {
            SharedLabQueue sharedLabQueue = new SharedLabQueue();
            List<SharedLabQueue> sharedLabQueues = sharedLabQueue.GetQueueLog();

            foreach (SharedLabQueue queue in sharedLabQueues)
            {

                // Existence check by vn, run as one query per queue entry.
                string labQueueVn = conn.PeldevioSelectField(@"SELECT q.vn 
                    FROM lab_queue_log q 
                    WHERE q.vn='" + queue.Vn + @"'; ", "vn");

                if (string.IsNullOrEmpty(labQueueVn))
                {
                    string timeCallString = "";
                    // Statuses '2' and '4' stamp time_call, '3' stamps time_success, and every
                    // other status leaves both NULL. Each value starts with a comma because it is
                    // added after status_open_vn in the VALUES list.
                    switch (queue.StatusId)
                    {
                        case "2":
                            timeCallString = ",CURTIME(),NULL";
                            break;
                        case "3":
                            timeCallString = ",NULL,CURTIME()";
                            break;
                        case "4":
                            timeCallString = ",CURTIME(),NULL";
                            break;
                        default:
                            timeCallString = ",NULL,NULL";
                            break;
                    }

                    // The three name fields are escaped inline, backslashes first and then quotes.
                    // RoomCode and CategoryName go through conn.ReplaceInsertStringNull with no
                    // quotes of their own. Qnumber, StatusId, PriorityOpdId and StatusOpenVn are
                    // unquoted, so they must be numeric text.
                    conn.PeldevioSqlCommand(@"
                        INSERT INTO lab_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                        visit_time, status_id, priority_opd_id, status_open_vn,time_call,time_success) VALUES(
                        '" + queue.Vn + @"',
                        '" + queue.Hn + @"',
                        " + conn.ReplaceInsertStringNull(queue.RoomCode) + @",
                        " + conn.ReplaceInsertStringNull(queue.CategoryName) + @",
                        " + queue.Qnumber + @",
                        '" + queue.Cid + @"',
                        '" + (queue.Pname ?? "").Replace("\\", "\\\\").Replace("'", "''") + @"',
                        '" + (queue.Fname ?? "").Replace("\\", "\\\\").Replace("'", "''") + @"',
                        '" + (queue.Lname ?? "").Replace("\\", "\\\\").Replace("'", "''") + @"',
                        '" + queue.Sex + @"',
                        '" + queue.Date + @"',
                        '" + queue.Time + @"',
                        '" + queue.VisitTime + @"',
                        " + queue.StatusId + @",
                        " + queue.PriorityOpdId + @",
                        " + queue.StatusOpenVn + @"
                        " + timeCallString + @");
                    ");

                }
                else
                {
                    // Existing rows keep their time_call and time_success; only the status fields
                    // follow lab_queue.
                    conn.PeldevioSqlCommand(@"UPDATE lab_queue_log SET 
                        status_id=" + queue.StatusId + @",
                        priority_opd_id=" + queue.PriorityOpdId + @",
                        status_open_vn=" + queue.StatusOpenVn + @"
                        WHERE vn='" + queue.Vn + @"';
                    ");
                }

            }


        }

        /// <summary>
        /// Clears time_success along with the new call time, so calling an entry again removes any
        /// earlier completion time.
        /// </summary>
        public void UpdateTimeCall(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE lab_queue_log SET 
                time_call=CURTIME(),
                time_success=NULL
                WHERE vn='" + vn + @"'; 
            ");
        }

        public void UpdateTimeSucess(string vn)
        {
            conn.PeldevioSqlCommand("UPDATE lab_queue_log SET time_success=CURTIME() WHERE vn='" + vn + @"'; ");
        }

        /// <summary>
        /// Writes nothing when GetVn already finds the vn. timeCall and timeSuccess are inserted
        /// verbatim without quotes, so callers pass SQL expressions such as CURTIME() or NULL.
        /// priority_opd_id is not in this column list.
        /// </summary>
        public void Insert(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid, string pname, string fname, string lname, string sex, string date, string time, string visitTime, string statusId, string statusOpenVn, string timeCall, string timeSuccess)
        {
            if (string.IsNullOrEmpty(GetVn(vn)))
            {
                conn.PeldevioSqlCommand(@"
                    INSERT INTO lab_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                    visit_time, status_id, status_open_vn,time_call,time_success) VALUES(
                    '" + vn + @"',
                    '" + hn + @"',
                    '" + roomCode + @"',
                    '" + categoryName + @"',
                    " + qnumber + @",
                    '" + cid + @"',
                    '" + (pname ?? "").Replace("\\", "\\\\").Replace("'", "''") + @"',
                    '" + (fname ?? "").Replace("\\", "\\\\").Replace("'", "''") + @"',
                    '" + (lname ?? "").Replace("\\", "\\\\").Replace("'", "''") + @"',
                    '" + sex + @"',
                    '" + date + @"',
                    '" + time + @"',
                    '" + visitTime + @"',
                    " + statusId + @",
                    " + statusOpenVn + @",
                    " + timeCall + @",
                    " + timeSuccess + @");
                ");
            }
        }

        /// <summary>
        /// Returns the vn when a log row exists. Insert uses it as an existence test.
        /// </summary>
        public string GetVn(string vn)
        {
            return conn.PeldevioSelectField("SELECT q.vn FROM lab_queue_log q WHERE q.vn='" + vn + @"'; ", "vn");
        }

    }
}
