/*
 * Keeps one log row per visit in dental_queue_log, mirroring the dental queue entry together with
 * the room name and call and finish times. Insert deletes and then re-inserts the row by vn.
 * UpdateStatusId sets the status and stamps time_call for "2" or time_success for "3". Text values
 * pass through Esc before being placed in the SQL.
 */
using MySql.Data.MySqlClient;

namespace SharedClass.MivoLio
{
    public class SharedDentalQueueLog
    {
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// roomDentalId, qnumber, statusId and priorityOpdId are placed unquoted and must be
        /// numeric text. The delete-then-insert keeps at most one log row per vn.
        /// </summary>
        public void Insert(string vn,string hn, string roomDentalId, string roomName, string categoryName,
                    string qnumber, string cid, string pname, string fname, string lname, string sex, 
                    string visitTime, string statusId, string priorityOpdId)
        {
            conn.PeldevioSqlCommand(@"
                DELETE FROM dental_queue_log WHERE vn='" + Esc(vn) + @"';
                INSERT INTO dental_queue_log(vn, hn, room_dental_id, room_name, category_name, qnumber, cid,
                  pname, fname, lname, sex, date, time, visit_time, status_id, priority_opd_id) 
                VALUES(
                '" + Esc(vn) + @"',
                '" + Esc(hn) + @"',
                "+roomDentalId+@",
                '" + Esc(roomName) + @"',
                " + conn.ReplaceInsertStringNull(categoryName) + @",
                " + qnumber + @",
                '" + Esc(cid) + @"',
                '" + Esc(pname) + @"',
                '" + Esc(fname) + @"',
                '" + Esc(lname) + @"',
                '" + Esc(sex) + @"',
                CURDATE(),
                CURTIME(),
                '" + Esc(visitTime) + @"',
                " + statusId + @",
                " + priorityOpdId + @"
                );
                ");
        }
        /// <summary>
        /// A null input stays null, and concatenating null into the SQL string adds nothing, so a
        /// null name is written as ''.
        /// </summary>
        private static string Esc(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }
        /// <summary>
        /// Any other status value changes only status_id and leaves both timestamps as they were.
        /// </summary>
        public void UpdateStatusId(string vn,string statusId)
        {
            conn.PeldevioSqlCommand(@"UPDATE dental_queue_log SET status_id=" + statusId + " WHERE vn='" + Esc(vn) + @"';");
            if (statusId == "2")
            {
                UpdateTimeCall(vn);
            }
            else if (statusId=="3")
            {
                UpdateTimeSuccess(vn);
            }

        }

        public void UpdateTimeCall(string vn)
        {
           
            // time_success is cleared along with setting time_call, so a visit called again after
            // finishing loses its earlier finish time.
            conn.PeldevioSqlCommand(@"UPDATE dental_queue_log SET time_call=CURTIME(),time_success=NULL WHERE vn='" + Esc(vn) + @"'; ");
        }
        public void UpdateTimeSuccess(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE dental_queue_log SET time_success=CURTIME() WHERE vn='" + Esc(vn) + @"'; ");
        }
    }
}
