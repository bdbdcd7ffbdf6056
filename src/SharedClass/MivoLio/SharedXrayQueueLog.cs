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
            SharedXrayQueue sgq = new SharedXrayQueue();
            foreach (SharedXrayQueue bb in sgq.GetQueueLog())
            {
                if (string.IsNullOrEmpty(conn.PeldevioSelectField($@"SELECT q.vn FROM xray_queue_log q WHERE q.vn='{Escape(bb.Vn)}'; ", "vn")))
                {
                    string _time = "";
                    switch (bb.StatusId)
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
                        '{Escape(bb.Vn)}',
                        '{Escape(bb.Hn)}',
                        {conn.ReplaceInsertStringNull(bb.RoomCode)},
                        {conn.ReplaceInsertStringNull(bb.CategoryName)},
                        {bb.Qnumber},
                        '{Escape(bb.Cid)}',
                        '{Escape(bb.Pname)}',
                        '{Escape(bb.Fname)}',
                        '{Escape(bb.Lname)}',
                        '{Escape(bb.Sex)}',
                        '{Escape(bb.Date)}',
                        '{Escape(bb.Time)}',
                        '{Escape(bb.VisitTime)}',
                        {bb.StatusId},
                        {bb.PriorityOpdId},
                        {bb.StatusOpenVn}
                        {_time});
                    ");
                }
                else
                {
                    conn.PeldevioSqlCommand($@"UPDATE xray_queue_log SET 
                        status_id={bb.StatusId},
                        priority_opd_id={bb.PriorityOpdId},
                        status_open_vn={bb.StatusOpenVn}
                        WHERE vn='{Escape(bb.Vn)}'; 
                    ");
                }
            }
        }
        public void UpdateTimeCall(string vn)
        {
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
