using MySql.Data.MySqlClient;

namespace SharedClass.MivoLio
{
    public class SharedDentalQueueLog
    {
        private SharedConnectData conn = new SharedConnectData();
        public void Insert(string vn,string hn, string roomDentalId, string roomName, string categoryName,
                    string qnumber, string cid, string pname, string fname, string lname, string sex, 
                    string visitTime, string statusId, string priorityOpdId)
        {
            conn.PeldevioSqlCommand(@"
                DELETE FROM dental_queue_log WHERE vn='" + vn + @"';
                INSERT INTO dental_queue_log(vn, hn, room_dental_id, room_name, category_name, qnumber, cid,
                  pname, fname, lname, sex, date, time, visit_time, status_id, priority_opd_id) 
                VALUES(
                '" + vn + @"',
                '" + hn + @"',
                "+roomDentalId+@",
                '" + roomName + @"',
                " + conn.ReplaceInsertStringNull(categoryName) + @",
                " + qnumber + @",
                '" + cid + @"',
                '" + pname + @"',
                '" + fname + @"',
                '" + lname + @"',
                '" + sex + @"',
                CURDATE(),
                CURTIME(),
                '" + visitTime + @"',
                " + statusId + @",
                " + priorityOpdId + @"
                );
                ");
        }
        public void UpdateStatusId(string vn,string statusId)
        {
            conn.PeldevioSqlCommand(@"UPDATE dental_queue_log SET status_id=" + statusId + " WHERE vn='" + vn + @"';");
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
           
            conn.PeldevioSqlCommand(@"UPDATE dental_queue_log SET time_call=CURTIME(),time_success=NULL WHERE vn='" + vn + @"'; ");
        }
        public void UpdateTimeSuccess(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE dental_queue_log SET time_success=CURTIME() WHERE vn='" + vn + @"'; ");
        }
    }
}
