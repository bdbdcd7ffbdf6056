/*
 * Runs the consult X-ray queue for inpatients in xray_queue_ipd_consult, fed from the per-ward
 * queue. Insert copies a patient's ward queue row into this table with a fresh queue number from
 * GenQnumberByCategory. It then adds a consult log row and marks the ward row as finished (status
 * 3). The list methods read today's rows that are open (status_open_vn '1'), either for a template
 * service's rooms or for an X-ray template's wards. Callers can move a row on with UpdateStatusId.
 * Like the ward queue, every query goes through one SharedConnectData and its shared conn.dataSql
 * result table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SharedClass.His.IPD;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// Each private auto-property backs the public property of the same name.
    /// </summary>
    public class SharedXrayQueueIpdConsult
    {
        private string hn { set; get; }
        private string an { set; get; }
        private string wardId { set; get; }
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
        private string cssColor { set; get; }
        private string statusOpenVn { set; get; }
        private string categoryName { set; get; }
        private string qnumber { set; get; }
        private string wait_Time { set; get; }

        public string Hn { get => hn; set => hn = value; }
        public string An { get => an; set => an = value; }
        public string WardId { get => wardId; set => wardId = value; }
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
        public string CssColor { get => cssColor; set => cssColor = value; }
        public string StatusOpenVn { get => statusOpenVn; set => statusOpenVn = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string Qnumber { get => qnumber; set => qnumber = value; }
        public string Wait_Time { get => wait_Time; set => wait_Time = value; }

        /// <summary>
        /// Each query replaces conn.dataSql, and every method reads it straight after its own call.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Supplies the words stripped from names on the waiting display.
        /// </summary>
        private SharedSpecialWords sharedSpecialWords = new SharedSpecialWords();

        /// <summary>
        /// Returns up to 30 of today's open consult rows for rooms linked to templateServiceId,
        /// ordered by queue time and number. Exceptions are logged, and the list built so far is
        /// returned.
        /// </summary>
        public List<SharedXrayQueueIpdConsult> GetQueueXrayIpdConsult(string templateServiceId, string search, string statusId)
        {
            List<SharedXrayQueueIpdConsult> xrayQueueIpdItem = new List<SharedXrayQueueIpdConsult>();
            try
            {
                string _whereQueueOld = "";
                string _groupBy = "";
                string _whereWard = "";
                // A search matches hn, an, category name, queue number and fname joined together,
                // and groups by category and number. In this case no status filter applies.
                if (!string.IsNullOrEmpty(search))
                {
                    _whereQueueOld = " AND CONCAT(q.hn,q.an,q.category_name,q.qnumber,q.fname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    _groupBy = " group by q.category_name, q.qnumber ";
                }
                else
                {
                    // Without a search, finished rows are hidden unless statusId is "3", which
                    // shows only finished rows. Any other value acts as the default.
                    _whereQueueOld += " AND q.status_id!='3' ";
                    if (statusId == "3")
                    {
                        _whereQueueOld = " AND q.status_id='3' ";
                    }
                }

                // Rooms are tied to the service through xray_template_ipd_service_room.room_code
                // equal to the queue's ward_id. Inner joins drop rows with no matching ward,
                // status or room link.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,s.status_name,s.css_color ,
                    rd.name AS ward_xray_name
                    FROM xray_queue_ipd_consult q
                    INNER JOIN ward rd ON rd.ward=q.ward_id
                    INNER JOIN service_status s ON s.status_id=q.status_id
                    INNER JOIN xray_template_ipd_service_room t ON t.room_code=q.ward_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND t.template_service_id='" + EscapeSql(templateServiceId) + @"'
                    " + _whereQueueOld + " " + _whereWard + " " + _whereQueueOld + @"
                    " + _groupBy + @"
                    ORDER BY q.time,q.qnumber,q.request_time LIMIT 30;
                "
                );
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // The private field wardId is set directly here, so WardId reads it back.
                    xrayQueueIpdItem.Add(new SharedXrayQueueIpdConsult
                    {
                        An = dr["an"].ToString(),
                        Hn = dr["hn"].ToString(),
                        Xn = dr["xn"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        StatusId = dr["status_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        CssColor = dr["css_color"].ToString(),
                        wardId = dr["ward_id"].ToString(),
                        WardXrayName = dr["ward_xray_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return xrayQueueIpdItem;
        }

        /// <summary>
        /// Returns up to 10 of today's waiting (status 1) open rows for the wards linked to
        /// xrayTemplateId in xray_template_ipd_room, earliest first. Only identity and name fields
        /// are filled. There is no try/catch, so a query error reaches the caller.
        /// </summary>
        public List<SharedXrayQueueIpdConsult> GetXrayQueuesWait(string xrayTemplateId)
        {
            List<SharedXrayQueueIpdConsult> returnData = new List<SharedXrayQueueIpdConsult>();
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT q.* 
                FROM xray_queue_ipd_consult q 
                INNER JOIN xray_template_ipd_room dt ON dt.ward_id=q.ward_id AND dt.xray_template_id='" + EscapeSql(xrayTemplateId) + @"'
                WHERE q.date=CURDATE() AND q.status_id='1' AND q.status_open_vn='1'
                ORDER BY q.time,q.xn LIMIT 10;");
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                returnData.Add(new SharedXrayQueueIpdConsult
                {
                    Hn = dr["hn"].ToString(),
                    An = dr["an"].ToString(),
                    Xn = dr["xn"].ToString(),
                    Pname = dr["pname"].ToString(),
                    Fname = dr["fname"].ToString(),
                    Lname = dr["lname"].ToString(),
                    Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                });
            }
            return returnData;
        }

        /// <summary>
        /// Reads the consult row for an, with no date filter. If nothing matches, it returns an
        /// object with all fields null. If several rows match, the last one read wins. Errors reach
        /// the caller.
        /// </summary>
        public SharedXrayQueueIpdConsult GetXrayQueueIpdConsultByAn(string an)
        {
            SharedXrayQueueIpdConsult xrayConsult = new SharedXrayQueueIpdConsult();
            conn.dataSql = conn.PeldevioGetDataSql("SELECT q.* FROM xray_queue_ipd_consult q WHERE q.an='" + EscapeSql(an) + "'; ");
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                xrayConsult.An = dr["an"].ToString();
                xrayConsult.Hn = dr["hn"].ToString();
                xrayConsult.Xn = dr["xn"].ToString();
                xrayConsult.WardId = dr["ward_id"].ToString();
                xrayConsult.StatusId = dr["status_id"].ToString();
                xrayConsult.CategoryName = dr["category_name"].ToString();
                xrayConsult.Qnumber = dr["qnumber"].ToString();
            }
            return xrayConsult;
        }

        /// <summary>
        /// Changes the status of every consult row for this an. Unlike the ward queue's
        /// UpdateStatusId, it writes no log timestamps.
        /// </summary>
        public void UpdateStatusId(string an, string statusId)
        {
            conn.PeldevioSqlCommand("UPDATE xray_queue_ipd_consult SET status_id='" + EscapeSql(statusId) + "' WHERE an='" + EscapeSql(an) + "'; ");
        }

        /// <summary>
        /// Moves a patient from the ward queue into the consult queue. It reads the ward row for an
        /// and wardCode, then the ward's category. When the category is empty or missing, the
        /// method returns without touching any table.
        /// </summary>
        public void Insert(string an,string wardCode)
        {
            SharedXrayQueueIpd sharedXrayQueueIpd = new SharedXrayQueueIpd();
            sharedXrayQueueIpd = sharedXrayQueueIpd.GetSharedXrayQueueIpdByAnAndWardCode(an,wardCode);
            SharedPeldevioWard sharedPeldevioWard = new SharedPeldevioWard();
            sharedPeldevioWard = sharedPeldevioWard.GetCategoryNameByWard(wardCode);
            if(!string.IsNullOrEmpty(sharedPeldevioWard.CategoryName))
            {
                // The queue number is drawn using the ward row's date string. If no ward row was
                // found, that date is null, and the key for category "A" becomes "_XrayIpd_A".
                string _qnumber = GenQnumberByCategory(sharedPeldevioWard.CategoryName, sharedXrayQueueIpd.Date);
                // One command first deletes any existing consult row for an, then inserts the new
                // one. This keeps one consult row per an and gives a re-sent patient a new number.
                // The new row starts waiting (status 1) and open (status_open_vn 1), stamped with
                // the current date and time, and carries over the ward row's request_time.
                conn.PeldevioSqlCommand(@"
                DELETE FROM xray_queue_ipd_consult WHERE an='" + EscapeSql(an) + @"';
                INSERT INTO xray_queue_ipd_consult(an, hn, xn, ward_id,category_name,qnumber, cid, pname, fname, lname, sex, 
                date, time, request_time, status_id, status_open_vn) VALUES(
                '" + EscapeSql(sharedXrayQueueIpd.An) + @"',
                '" + EscapeSql(sharedXrayQueueIpd.Hn) + @"',
                '" + EscapeSql(sharedXrayQueueIpd.Xn) + @"',
                '" + EscapeSql(wardCode) + @"',
                '" + EscapeSql(sharedPeldevioWard.CategoryName) + @"',
                '" + EscapeSql(_qnumber) + @"',
                '" + EscapeSql(sharedXrayQueueIpd.Cid) + @"',
                '" + EscapeSql(sharedXrayQueueIpd.Pname) + @"',
                '" + EscapeSql(sharedXrayQueueIpd.Fname) + @"',
                '" + EscapeSql(sharedXrayQueueIpd.Lname) + @"',
                '" + EscapeSql(sharedXrayQueueIpd.Sex) + @"',
                CURDATE(),
                CURTIME(),
                '" + EscapeSql(sharedXrayQueueIpd.Request_time) + @"',
                1, 
                1);");

                // Adds the consult log row with status "1", which SharedXrayQueueIpdLog.Insert
                // skips if that an is already logged. Then the ward queue row is set to status
                // "3", which also stamps time_success in xray_queue_ipd_log.
                SharedXrayQueueIpdLog sharedXrayQueueIpdLog = new SharedXrayQueueIpdLog();
                sharedXrayQueueIpdLog.Insert(sharedXrayQueueIpd.An, sharedXrayQueueIpd.Hn, wardCode, sharedXrayQueueIpd.Xn, sharedPeldevioWard.CategoryName,
                    _qnumber, sharedXrayQueueIpd.Cid, sharedXrayQueueIpd.Pname, sharedXrayQueueIpd.Fname, sharedXrayQueueIpd.Lname, sharedXrayQueueIpd.Sex,"1","1");

                //xray_queue_ipd หน้าแม่
                sharedXrayQueueIpd.UpdateStatusId(an, wardCode, "3");
            }
        }

        /// <summary>
        /// Asks the database function GET_NUMBER for the value tied to a key of date, "_XrayIpd_"
        /// and category. Date "D" with category "A" gives the key "D_XrayIpd_A". The column aliased
        /// cc is returned as a string.
        /// </summary>
        public string GenQnumberByCategory(string categoryName,string date)
        {
            return conn.PeldevioSelectField("SELECT GET_NUMBER('" + EscapeSql(date) + "_XrayIpd_" + EscapeSql(categoryName) + "') AS cc;", "cc");
        }

        /// <summary>
        /// Returns up to 7 of today's waiting, open consult rows for the rooms of templateServiceId
        /// whose queue number is greater than QueueOld. The result includes how long each has
        /// waited and names with special words removed. The status join is a LEFT JOIN, so a row
        /// with an unknown status stays in the list with an empty StatusName. Errors are logged,
        /// and the partial list is returned.
        /// </summary>
        public List<SharedXrayQueueIpdConsult> GetQueueWaitByTemplateXrayServiceId(string templateServiceId,string QueueOld)
        {
            List<SharedXrayQueueIpdConsult> _xrayQueueIpd = new List<SharedXrayQueueIpdConsult>();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                // wait_time is the current time minus the queue time, cut to hours and minutes.
                // With the time now 10:15:30 and queue time 09:50:00, timediff gives 00:25:30,
                // shown as "00:25".
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.*,s.status_name,TIME_FORMAT(timediff(TIME_FORMAT(curtime(),'%H:%i:%s') ,q.time),'%H:%i') AS wait_time 
                    FROM xray_queue_ipd_consult q 
                    INNER JOIN xray_template_ipd_service_room sr ON sr.room_code=q.ward_id AND sr.template_service_id='" + EscapeSql(templateServiceId) + @"' 
                    LEFT JOIN service_status s ON s.status_id=q.status_id 
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='1' 
                    AND q.qnumber > '" + EscapeSql(QueueOld) + @"'
                    ORDER BY q.time,q.qnumber,q.request_time LIMIT 7;
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    string _fname = "";
                    string _lname = "";
                    _fname = dr["fname"].ToString();
                    _lname = dr["lname"].ToString();

                    // The special-word list is fetched again for every row, and each word is
                    // removed from fname and lname wherever it appears. String.Replace throws on a
                    // null or empty word, which would end the loop through the catch below.
                    // Fullname is built from the stripped names.
                    List<SharedSpecialWords> specialWords = sharedSpecialWords.GetSpecialWords();
                    foreach (SharedSpecialWords sp in specialWords)
                    {
                        _fname = _fname.Replace(sp.Word, "");
                        _lname = _lname.Replace(sp.Word, "");
                    }

                    _xrayQueueIpd.Add(new SharedXrayQueueIpdConsult
                    {
                        Hn = dr["hn"].ToString(),
                        An = dr["an"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        Qnumber = dr["qnumber"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = _fname,
                        Lname = _lname,
                        Fullname = dr["pname"].ToString() + _fname + " " + _lname,
                        WardId = dr["ward_id"].ToString(),
                        StatusName = dr["status_name"].ToString(),
                        Wait_Time = dr["wait_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failure looks like a shorter or empty list.
                conn.WriteLog(ex.ToString());
            }

            return _xrayQueueIpd;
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
