/*
 * Copies the current queue entries from SharedErQueue.GetQueueLog into er_queue_log, keeping one
 * row per vn and room_code. A missing row is inserted with call and completion times chosen by
 * status. An existing row has only its status fields refreshed. UpdateTimeCall and
 * UpdateTimeSuccess stamp those two times separately. None of the methods catch exceptions.
 */
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedErQueueLog
    {
        SharedConnectData conn = new SharedConnectData();

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        public void InsertLog()
        {
            SharedErQueue sharedErQueueDb = new SharedErQueue();
            List<SharedErQueue> ls = sharedErQueueDb.GetQueueLog();
            foreach (SharedErQueue sharedErQueue in ls)
            {
                // The existence check matches on vn and room_code together, so the same visit in
                // another room gets its own log row.
                if (String.IsNullOrEmpty(conn.PeldevioSelectField(@"
                    SELECT q.vn 
                    FROM er_queue_log q 
                    WHERE q.vn='" + SqlText(sharedErQueue.Vn) + "' AND q.room_code='" + SqlText(sharedErQueue.RoomCode) + @"'; ", "vn")))
                {
                    // Fills the last two insert values, time_call and time_success. Status "2" or
                    // "4" sets time_call to now, "3" sets time_success to now, and any other
                    // status leaves both NULL.
                    string timeCall = "";
                    switch (sharedErQueue.StatusId)// กดเรียก
                    {
                        case "2":
                            timeCall = ",CURTIME(),NULL";
                            break;
                        case "3":
                            timeCall = ",NULL,CURTIME()";
                            break;
                        case "4":
                            timeCall = ",CURTIME(),NULL";
                            break;
                        default:
                            timeCall = ",NULL,NULL";
                            break;
                    }
                    // Values are written in the column order listed above. CategoryName goes in
                    // without surrounding quotes, so ReplaceInsertStringNull's output stands as
                    // the whole SQL value. timeCall begins with its own comma.
                    conn.PeldevioSqlCommand(@"
                        INSERT INTO er_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                        visit_time, status_id, priority_er_id, status_open_vn,time_call,time_success) VALUES(
                        '" + SqlText(sharedErQueue.Vn) + @"',
                        '" + SqlText(sharedErQueue.Hn) + @"',
                        '" + SqlText(sharedErQueue.RoomCode) + @"',
                        " + conn.ReplaceInsertStringNull(sharedErQueue.CategoryName) + @",
                        '" + SqlText(Convert.ToString(sharedErQueue.Qnumber)) + @"',
                        '" + SqlText(sharedErQueue.Cid) + @"',
                        '" + SqlText(sharedErQueue.Pname) + @"',
                        '" + SqlText(sharedErQueue.Fname) + @"',
                        '" + SqlText(sharedErQueue.Lname) + @"',
                        '" + SqlText(sharedErQueue.Sex) + @"',
                        '" + SqlText(Convert.ToString(sharedErQueue.Date)) + @"',
                        '" + SqlText(Convert.ToString(sharedErQueue.Time)) + @"',
                        '" + SqlText(Convert.ToString(sharedErQueue.VisitTime)) + @"',
                        '" + SqlText(Convert.ToString(sharedErQueue.StatusId)) + @"',
                        '" + SqlText(Convert.ToString(sharedErQueue.PriorityErId)) + @"',
                        '" + SqlText(Convert.ToString(sharedErQueue.StatusOpenVn)) + @"'
                        " + timeCall + @");
                    ");
                }
                else
                {
                    // Leaves time_call and time_success alone, so times set at insert stay until
                    // the two methods below change them.
                    conn.PeldevioSqlCommand(@"UPDATE er_queue_log SET 
                        status_id='" + SqlText(Convert.ToString(sharedErQueue.StatusId)) + @"',
                        priority_er_id='" + SqlText(Convert.ToString(sharedErQueue.PriorityErId)) + @"',
                        status_open_vn='" + SqlText(Convert.ToString(sharedErQueue.StatusOpenVn)) + @"'
                        WHERE vn='" + SqlText(sharedErQueue.Vn) + "' AND room_code='" + SqlText(sharedErQueue.RoomCode) + @"'; 
                    ");
                }
            }
        }
        /// <summary>
        /// Clears time_success along with stamping time_call, so calling a queue again wipes an
        /// earlier completion time.
        /// </summary>
        public void UpdateTimeCall(string vn, string roomCode)
        {
            conn.PeldevioSqlCommand(@"UPDATE er_queue_log SET 
                time_call=CURTIME(),
                time_success=NULL 
                WHERE vn='" + SqlText(vn) + "' AND room_code='" + SqlText(roomCode) + @"'; 
            ");
        }
        /// <summary>
        /// Stamps only the completion time and leaves time_call as it was.
        /// </summary>
        public void UpdateTimeSuccess(string vn, string roomCode)
        {
            conn.PeldevioSqlCommand(@"UPDATE er_queue_log SET time_success=CURTIME() WHERE vn='" + SqlText(vn) + "' AND room_code='" + SqlText(roomCode) + @"'; ");
        }
    }
}
