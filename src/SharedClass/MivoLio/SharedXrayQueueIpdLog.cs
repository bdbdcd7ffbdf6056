/*
 * Writes the inpatient X-ray log tables, xray_queue_ipd_log for the ward queue and
 * xray_queue_ipd_consult_log for the consult queue. InsertLog syncs the ward log from
 * SharedXrayQueueIpd.GetQueueLog by adding new rows or updating their status. UpdateTimeCall and
 * UpdateTimeSuccess stamp the call and finish times, which SharedXrayQueueIpd.UpdateStatusId
 * triggers. Every lookup and update here is keyed by an alone, with no date or ward.
 */
namespace SharedClass.MivoLio
{
    public class SharedXrayQueueIpdLog
    {
        /// <summary>
        /// Shared by all methods, each of which runs its own query or command.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// For each of today's queue rows whose current status is not yet logged, inserts a log row
        /// if none exists for that an on any date, and otherwise updates the existing row's status.
        /// </summary>
        public void InsertLog()
        {
            SharedXrayQueueIpd sharedXray = new SharedXrayQueueIpd();
            foreach (SharedXrayQueueIpd queueIpd in sharedXray.GetQueueLog())
            {
                string _result = conn.PeldevioSelectField("SELECT q.an FROM xray_queue_ipd_log q WHERE q.an='" + EscapeSql(queueIpd.An) + "'; ", "an");
                if (string.IsNullOrEmpty(_result))
                {
                    string _updateTime = "";
                    // Picks the values for time_call and time_success from the status. "2" and "4"
                    // stamp time_call now, "3" stamps time_success now, and any other status
                    // leaves both NULL. For status "3", the insert ends with ", NULL, CURTIME()".
                    switch (queueIpd.StatusId)
                    {
                        case "2"://เริ่มดำเนินการ
                            _updateTime = ",CURTIME(),NULL";
                            break;
                        case "3"://ดำเนินการเสร็จ
                            _updateTime = ",NULL,CURTIME()";
                            break;
                        case "4"://ยกเลิกรายการ
                            _updateTime = ",CURTIME(),NULL";
                            break;
                        default://เรียกคิว
                            _updateTime = ",NULL,NULL";
                            break;
                    }
                    conn.PeldevioSqlCommand(@"
                        INSERT INTO xray_queue_ipd_log(an, hn, ward, xn, cid, pname, fname, lname, sex, date, time, 
                        status_id, status_open_vn,time_call,time_success) VALUES(
                        '" + EscapeSql(queueIpd.An) + @"',
                        '" + EscapeSql(queueIpd.Hn) + @"',
                        '" + EscapeSql(queueIpd.WardCode) + @"',
                        '" + EscapeSql(queueIpd.Xn) + @"',
                        '" + EscapeSql(queueIpd.Cid) + @"',
                        '" + EscapeSql(queueIpd.Pname) + @"',
                        '" + EscapeSql(queueIpd.Fname) + @"',
                        '" + EscapeSql(queueIpd.Lname) + @"',
                        '" + EscapeSql(queueIpd.Sex) + @"',
                        '" + EscapeSql(queueIpd.Date) + @"',
                        '" + EscapeSql(queueIpd.Time) + @"',
                        '" + EscapeSql(queueIpd.StatusId) + @"',
                        '" + EscapeSql(queueIpd.StatusOpenVn) + @"'
                        " + _updateTime + @");
                    ");
                }
                else
                {
                    // An existing row gets only its status changed, and its times stay as they
                    // were.
                    conn.PeldevioSqlCommand(@"UPDATE xray_queue_ipd_log SET 
                        status_id='" + EscapeSql(queueIpd.StatusId) + @"' 
                        WHERE an='" + EscapeSql(queueIpd.An) + @"'; 
                    ");
                }
            }
        }

        /// <summary>
        /// Adds a consult log row stamped with the current date and time, unless a row for an
        /// already exists. In that case nothing is written, even if the status differs. Times are
        /// chosen from statusId the same way InsertLog chooses them.
        /// </summary>
        public void Insert(string an,string hn,string ward,string xn,string category_name,string qnumber,string cid,string pname,
            string fname,string lname,string sex,string statusId,string statusOpenVn)
        {
            if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT q.an FROM xray_queue_ipd_consult_log q WHERE q.an='" + EscapeSql(an) + "'; ", "an")))
            {
                string _updateTime = "";
                switch (statusId)
                {
                    case "2"://เริ่มดำเนินการ
                        _updateTime = ",CURTIME(),NULL";
                        break;
                    case "3"://ดำเนินการเสร็จ
                        _updateTime = ",NULL,CURTIME()";
                        break;
                    case "4"://ยกเลิกรายการ
                        _updateTime = ",CURTIME(),NULL";
                        break;
                    default://เรียกคิว
                        _updateTime = ",NULL,NULL";
                        break;
                }
                conn.PeldevioSqlCommand(@"
                        INSERT INTO xray_queue_ipd_consult_log(an, hn, ward, xn,category_name,qnumber, cid, pname, fname, lname, sex, date, time, 
                        status_id, status_open_vn,time_call,time_success) VALUES(
                        '" + EscapeSql(an) + @"',
                        '" + EscapeSql(hn) + @"',
                        '" + EscapeSql(ward) + @"',
                        '" + EscapeSql(xn) + @"',
                        '" + EscapeSql(category_name) + @"',
                        '" + EscapeSql(qnumber) + @"',
                        '" + EscapeSql(cid) + @"',
                        '" + EscapeSql(pname) + @"',
                        '" + EscapeSql(fname) + @"',
                        '" + EscapeSql(lname) + @"',
                        '" + EscapeSql(sex) + @"',
                        CURDATE(),
                        CURTIME(),
                        '" + EscapeSql(statusId) + @"',
                        '" + EscapeSql(statusOpenVn) + @"'
                        " + _updateTime + @");
                    ");
            }
        }

        /// <summary>
        /// Stamps the call time and clears the finish time, so calling a row again resets any
        /// earlier finish.
        /// </summary>
        public void UpdateTimeCall(string an)
        {
            conn.PeldevioSqlCommand(@"UPDATE xray_queue_ipd_log SET 
                time_call=CURTIME(),
                time_success=NULL
                WHERE an='" + EscapeSql(an) + @"'; 
            ");
        }

        /// <summary>
        /// Stamps only the finish time and leaves time_call as it was.
        /// </summary>
        public void UpdateTimeSuccess(string an)
        {
            conn.PeldevioSqlCommand(@"UPDATE xray_queue_ipd_log SET time_success=CURTIME() WHERE an='" + EscapeSql(an) + @"'; ");
        }

        /// <summary>
        /// Reads back the an column of the log row for an, so a non-empty result means the log
        /// holds a row for it.
        /// </summary>
        public string GetVn(string an)
        {
            return conn.PeldevioSelectField("SELECT q.an FROM xray_queue_ipd_log q WHERE q.an='"+ EscapeSql(an) + "'; ","an");
        }

        /// <summary>
        /// Null or empty values pass through untouched, and any other value goes through
        /// ReplaceStringToSql.
        /// </summary>
        private string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
