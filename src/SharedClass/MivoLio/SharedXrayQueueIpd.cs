/*
 * Keeps the per-ward X-ray queue for inpatients in the table xray_queue_ipd and reads it back for
 * display, lookup and logging. GetQueueXrayQueueIpd builds a filtered list of today's queue for a
 * screen, and GetSharedXrayQueueIpdByAnAndWardCode fetches a single row. UpdateStatusId changes a
 * row's status and then stamps call or finish times through SharedXrayQueueIpdLog. GetQueueLog
 * finds today's rows whose current status is not yet logged, and SharedXrayQueueIpdLog.InsertLog
 * uses that to write the log. Every query runs through one SharedConnectData instance, and each
 * caller reads the result table from conn.dataSql right after the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SharedClass.His.IPD;

namespace SharedClass.MivoLio
{
    public class SharedXrayQueueIpd
    {
        /// <summary>
        /// Each private auto-property only backs the public property of the same name below, so a
        /// value set through either one is the same value.
        /// </summary>
        private string hn { set; get; }
        private string an { set; get; }
        private string wardCode { set; get; }
        private string wardName { set; get; }
        private string xn { set; get; }
        private string fullname { set; get; }
        private string statusId { set; get; }
        private string statusName { set; get; }
        private string cid { set; get; }
        private string pname { set; get; }
        private string fname { set; get; }
        private string lname { set; get; }
        private string sex { set; get; }
        private string request_time { set; get; }
        private string time { set; get; }
        private string wardXrayName { set; get; }
        private string ward_id { set; get; }
        private string cssColor { set; get; }
        private string date { set; get; }
        private string priorityOpdId { set; get; }
        private string timeCall { set; get; }
        private string timeSuccess { set; get; }
        private string statusOpenVn { set; get; }

        public string Hn { get => hn; set => hn = value; }
        public string An { get => an; set => an = value; }
        public string WardCode { get => wardCode; set => wardCode = value; }
        public string WardName { get => wardName; set => wardName = value; }
        public string Xn { get => xn; set => xn = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string StatusId { get => statusId; set => statusId = value; }
        public string StatusName { get => statusName; set => statusName = value; }
        public string Cid { get => cid; set => cid = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }
        public string Sex { get => sex; set => sex = value; }
        public string Request_time { get => request_time; set => request_time = value; }
        public string Time { get => time; set => time = value; }
        public string WardXrayName { get => wardXrayName; set => wardXrayName = value; }
        public string WardId { get => ward_id; set => ward_id = value; }
        public string CssColor { get => cssColor; set => cssColor = value; }
        public string Date { get => date; set => date = value; }
        public string PriorityOpdId { get => priorityOpdId; set => priorityOpdId = value; }
        public string TimeCall { get => timeCall; set => timeCall = value; }
        public string TimeSuccess { get => timeSuccess; set => timeSuccess = value; }
        public string StatusOpenVn { get => statusOpenVn; set => statusOpenVn = value; }

        /// <summary>
        /// Every query stores its result table in conn.dataSql, and the next query on this instance
        /// replaces it. Each method reads the rows straight after its own query, before any other
        /// call on this instance.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Resolves ward codes to display names for the single-row lookup.
        /// </summary>
        private SharedClass.His.IPD.SharedWard sharedWard = new SharedClass.His.IPD.SharedWard();

        /// <summary>
        /// Returns at most 60 of today's queue rows, filtered by ward, search text and status. On
        /// any exception the error is logged and whatever list was built so far is returned, which
        /// may be empty. Time, Request_time and Date are not filled here.
        /// </summary>
        public List<SharedXrayQueueIpd> GetQueueXrayQueueIpd(string wardCode, string search, string statusId)
        {
            List<SharedXrayQueueIpd> xrayQueueIpdItem = new List<SharedXrayQueueIpd>();
            try
            {
                string _whereQueueOld = "";
                string _groupBy = "";
                string _whereWard = "";
                // A search matches the text anywhere in hn, xn and fname joined together and
                // groups by xn. No status filter applies in this case, so finished rows (status 3)
                // are found too.
                if (!string.IsNullOrEmpty(search))
                {
                    _whereQueueOld = " AND CONCAT(q.hn,q.xn,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    _groupBy = " group by q.xn";
                }
                else
                {
                    // Without a search, finished rows are hidden by default. Only statusId "3"
                    // flips this to show finished rows alone. For example, "1" yields " AND
                    // q.status_id!='3' " and "3" yields " AND q.status_id='3' "; any other value
                    // behaves like "1".
                    _whereQueueOld += " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        _whereQueueOld = " AND q.status_id='3' ";
                    }
                }

                SharedPeldevioWard sharedPeldevioWard = new SharedPeldevioWard();
                string wardGroupConcat = sharedPeldevioWard.GetPeldevioWardGroupConcat();
                // A given ward code limits the list to that one ward. An empty code falls back to
                // every ward in the list from GetPeldevioWardGroupConcat, which is pasted unquoted
                // into IN(...).
                if (!string.IsNullOrEmpty(wardCode))
                {
                    _whereWard = "AND q.ward = '" + EscapeSql(wardCode) + "' ";
                }
                else
                {
                    _whereWard = "AND q.ward IN(" + wardGroupConcat + ") ";
                }

                // Inner joins drop queue rows whose status or ward has no match in service_status
                // or ward. Rows are sorted with the highest status_id first, then by queue time.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.*,s.status_name,s.css_color,r.name AS ward_name 
                    FROM xray_queue_ipd q 
                    INNER JOIN service_status s ON s.status_id=q.status_id
                    INNER JOIN ward r ON r.ward=q.ward
                    WHERE q.date=CURDATE() " + _whereWard + " " + _whereQueueOld + " " + _groupBy + @"
                    ORDER BY q.status_id DESC,q.time,q.xn,q.request_time LIMIT 60;"
                );
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // WardName and WardXrayName both take ward_name, and WardCode and WardId both
                    // take ward. Fullname is pname and fname joined without a space, then a space
                    // and lname.
                    xrayQueueIpdItem.Add(new SharedXrayQueueIpd
                    {
                        An = dr["an"].ToString(),
                        Hn = dr["hn"].ToString(),
                        WardCode = dr["ward"].ToString(),
                        WardName = dr["ward_name"].ToString(),
                        Xn = dr["xn"].ToString(),
                        Cid = dr["cid"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        Sex = dr["sex"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        WardXrayName = dr["ward_name"].ToString(),
                        WardId = dr["ward"].ToString(),
                        CssColor = dr["css_color"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged and never rethrown, so callers cannot tell a failure from
                // an empty queue.
                conn.WriteLog(ex.ToString());
            }

            return xrayQueueIpdItem;
        }

        /// <summary>
        /// Looks up the row for one an in one ward, with no date filter. If nothing matches, it
        /// returns a fresh object with every property null. If several rows match, each overwrites
        /// the previous one, so the last row returned wins.
        /// </summary>
        public SharedXrayQueueIpd GetSharedXrayQueueIpdByAnAndWardCode(string an, string wardCode)
        {
            SharedXrayQueueIpd xrayQueueIpd = new SharedXrayQueueIpd();
            try
            {

                // The time and date columns are formatted in SQL into 'HH:MM:SS' and 'YYYY-MM-DD'
                // strings. SharedXrayQueueIpdConsult.Insert uses the date string to build its
                // queue-number key.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.request_time,'%H:%i:%s') AS _request_time,
                    DATE_FORMAT(q.date,'%Y-%m-%d') AS _vstdate 
                    FROM xray_queue_ipd q 
                    INNER JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.an='" + EscapeSql(an) + "' AND q.ward='" + EscapeSql(wardCode) + @"'; 
                    ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // The ward name comes from a separate lookup for each row, not from a join.
                    string wardName = sharedWard.GetLoadWardNameDdl(dr["ward"].ToString());
                    xrayQueueIpd.Hn = dr["hn"].ToString();
                    xrayQueueIpd.An = dr["an"].ToString();
                    xrayQueueIpd.WardCode = dr["ward"].ToString();
                    xrayQueueIpd.WardName = wardName;
                    xrayQueueIpd.Xn = dr["xn"].ToString();
                    xrayQueueIpd.Cid = dr["cid"].ToString();
                    xrayQueueIpd.Pname = dr["pname"].ToString();
                    xrayQueueIpd.Fname = dr["fname"].ToString();
                    xrayQueueIpd.Lname = dr["lname"].ToString();
                    xrayQueueIpd.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    // These read the formatted aliases, not the raw columns.
                    xrayQueueIpd.Request_time = dr["_request_time"].ToString();
                    xrayQueueIpd.Date = dr["_vstdate"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return xrayQueueIpd;
        }

        /// <summary>
        /// Sets the status of every row for this an and ward, whatever its date. Status "2" then
        /// stamps time_call, and "3" stamps time_success, in xray_queue_ipd_log, keyed by an alone.
        /// Other statuses touch only the queue row.
        /// </summary>
        public void UpdateStatusId(string an, string wardCode, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE xray_queue_ipd SET status_id='" + EscapeSql(statusId) + "' WHERE an='" + EscapeSql(an) + "' AND ward='" + EscapeSql(wardCode) + "'; ");
            SharedXrayQueueIpdLog sharedXrayQueueIpdLog = new SharedXrayQueueIpdLog();
            if (statusId == "2")
            {
                sharedXrayQueueIpdLog.UpdateTimeCall(an);
            }
            else if (statusId == "3")
            {
                sharedXrayQueueIpdLog.UpdateTimeSuccess(an);
            }
        }

        /// <summary>
        /// Returns today's queue rows whose pair of an and current status has no matching pair in
        /// today's log, ordered by queue time. The pair is compared as one joined string, so an
        /// "A1" with status "2" is looked up as "A12". Errors are logged and yield the partial
        /// list.
        /// </summary>
        public List<SharedXrayQueueIpd> GetQueueLog()
        {
            List<SharedXrayQueueIpd> _xrayQueueIpd = new List<SharedXrayQueueIpd>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* ,DATE_FORMAT(q.date,'%Y-%m-%d') AS _date,
                    TIME_FORMAT(q.time,'%H:%i:%s') AS _time,TIME_FORMAT(q.time,'%H:%i:%s') AS _visit_time
                    FROM xray_queue_ipd q 
                    WHERE q.date=CURDATE() AND CONCAT(q.an,q.status_id) 
                    NOT IN(SELECT CONCAT(l.an,l.status_id) 
                    FROM xray_queue_ipd_log l WHERE l.date=CURDATE()) 
                    ORDER BY q.time;
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    _xrayQueueIpd.Add(new SharedXrayQueueIpd
                    {
                        An = dr["an"].ToString(),
                        Hn = dr["hn"].ToString(),
                        WardCode = dr["ward"].ToString(),
                        Xn = dr["xn"].ToString(),
                        Cid = dr["cid"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Sex = dr["sex"].ToString(),
                        Date = dr["_date"].ToString(),
                        Time = dr["_time"].ToString(),
                        StatusId = dr["status_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return _xrayQueueIpd;
        }

        /// <summary>
        /// Null or empty values are returned unchanged and never reach ReplaceStringToSql.
        /// Concatenating null into the SQL text gives an empty quoted literal ''.
        /// </summary>
        private string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
