/*
 * Keeps two pharmacy queue log tables, pharmacy_queue_log and pharmacy_queue_log_genq, in step
 * with queue data. It builds every SQL statement as a string and sends it through one
 * SharedConnectData instance. InsertLog reads the current rows from SharedPharmacyQueue and, keyed
 * on vn, either inserts a new log row or updates the status columns of the existing one. The
 * inserts first look the vn up with GetVn or GetVnGen, so inserting a vn that is already logged
 * does nothing. The UpdateTime methods stamp call and success times with the database's CURTIME(),
 * and a call stamp also clears any success time.
 */
using System.Globalization;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedPharmacyQueueLog
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Doubles each backslash and single quote so the value stays text inside a '...' literal.
        /// Null passes through, and concatenating it between quotes yields an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Renders a value for a numeric column. Text that parses as a plain decimal (invariant
        /// culture, optional sign, decimal point and surrounding spaces, but no thousands
        /// separators or exponent) is written unquoted: " 12 " becomes 12 and "-3.50" stays -3.50.
        /// Anything else, such as "1,000", becomes a quoted, escaped literal, and null or empty
        /// becomes ''.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "'" + EscapeSql(value) + "'";
        }

        /// <summary>
        /// Returns the vn when a log row exists for it; callers treat a null or empty result as
        /// absent.
        /// </summary>
        public string GetVn(string vn)
        {
            return conn.PeldevioSelectField(@"SELECT q.vn FROM pharmacy_queue_log q WHERE q.vn='" + EscapeSql(vn) + @"'; ", "vn");
        }

        public string GetVnGen(string vn)
        {
            return conn.PeldevioSelectField(@"SELECT q.vn FROM pharmacy_queue_log_genq q WHERE q.vn='" + EscapeSql(vn) + @"'; ", "vn");
        }

        public void InsertLog()
        {
            SharedPharmacyQueue sharedPharmacyQueue = new SharedPharmacyQueue();
            foreach (SharedPharmacyQueue pharmacyQueue in sharedPharmacyQueue.GetQueueLog())
            {
                // A vn with no log row yet gets a full insert. An existing one only has its status
                // columns refreshed, so its time columns keep their values.
                if (string.IsNullOrEmpty(GetVn(pharmacyQueue.Vn)))
                {
                    string callTime = "";
                    string successTimae = "";
                    // Maps the queue status to raw SQL expressions for the two time columns.
                    // Statuses "2" and "4" stamp the call time, "3" stamps the success time, and
                    // any other value leaves both NULL. These strings are spliced unquoted into
                    // the INSERT.
                    switch (pharmacyQueue.StatusId)
                    {
                        case "2":
                            callTime = "CURTIME()";
                            successTimae = "NULL";
                            break;

                        case "3":
                            callTime = "NULL";
                            successTimae = "CURTIME()";
                            break;

                        case "4":
                            callTime = "CURTIME()";
                            successTimae = "NULL";
                            break;

                        default:
                            callTime = "NULL";
                            successTimae = "NULL";
                            break;
                    }
                    Insert(pharmacyQueue.Vn, pharmacyQueue.Hn, pharmacyQueue.RoomCode, pharmacyQueue.CategoryName, pharmacyQueue.Qnumber,
                           pharmacyQueue.Cid, pharmacyQueue.Pname, pharmacyQueue.Fname, pharmacyQueue.Lname, pharmacyQueue.Sex,
                           pharmacyQueue.Date, pharmacyQueue.Time, pharmacyQueue.VisitTime, pharmacyQueue.StatusId, pharmacyQueue.StatusOpenVn,
                           callTime, successTimae);
                }
                else
                {
                    conn.PeldevioSqlCommand(@"UPDATE pharmacy_queue_log SET 
                        status_id=" + SqlNumber(pharmacyQueue.StatusId) + @",
                        status_open_vn=" + SqlNumber(pharmacyQueue.StatusOpenVn) + @"
                        WHERE vn='" + EscapeSql(pharmacyQueue.Vn) + @"'; 
                    ");
                }
            }
        }

        /// <summary>
        /// timeCall and timeSuccess are inserted verbatim as SQL, so callers pass expressions such
        /// as CURTIME() or NULL, not quoted values. The vn check is repeated here, so a direct call
        /// for a logged vn adds no row.
        /// </summary>
        public void Insert(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid,
            string pname, string fname, string lname, string sex, string date, string time, string visitTime,
            string statusId, string statusOpenVn, string timeCall, string timeSuccess)
        {
            if (string.IsNullOrEmpty(GetVn(vn)))
            {
                conn.PeldevioSqlCommand(@"
                    INSERT INTO pharmacy_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                    visit_time, status_id, status_open_vn,time_call,time_success) VALUES(
                    '" + EscapeSql(vn) + @"',
                    '" + EscapeSql(hn) + @"',
                    '" + EscapeSql(roomCode) + @"',
                    '" + EscapeSql(categoryName) + @"',
                    " + SqlNumber(qnumber) + @",
                    '" + EscapeSql(cid) + @"',
                    '" + EscapeSql(pname) + @"',
                    '" + EscapeSql(fname) + @"',
                    '" + EscapeSql(lname) + @"',
                    '" + EscapeSql(sex) + @"',
                    '" + EscapeSql(date) + @"',
                    '" + EscapeSql(time) + @"',
                    '" + EscapeSql(visitTime) + @"',
                    " + SqlNumber(statusId) + @",
                    " + SqlNumber(statusOpenVn) + @",
                    " + timeCall + @",
                    " + timeSuccess + @");
                ");
            }
        }

        /// <summary>
        /// Same insert as Insert but against pharmacy_queue_log_genq, with its own existence check
        /// through GetVnGen.
        /// </summary>
        public void InsertGenQueue(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid,
            string pname, string fname, string lname, string sex, string date, string time, string visitTime,
            string statusId, string statusOpenVn, string timeCall, string timeSuccess)
        {
            if (string.IsNullOrEmpty(GetVnGen(vn)))
            {
                conn.PeldevioSqlCommand(@"
                    INSERT INTO pharmacy_queue_log_genq(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                    visit_time, status_id, status_open_vn,time_call,time_success) VALUES(
                    '" + EscapeSql(vn) + @"',
                    '" + EscapeSql(hn) + @"',
                    '" + EscapeSql(roomCode) + @"',
                    '" + EscapeSql(categoryName) + @"',
                    " + SqlNumber(qnumber) + @",
                    '" + EscapeSql(cid) + @"',
                    '" + EscapeSql(pname) + @"',
                    '" + EscapeSql(fname) + @"',
                    '" + EscapeSql(lname) + @"',
                    '" + EscapeSql(sex) + @"',
                    '" + EscapeSql(date) + @"',
                    '" + EscapeSql(time) + @"',
                    '" + EscapeSql(visitTime) + @"',
                    " + SqlNumber(statusId) + @",
                    " + SqlNumber(statusOpenVn) + @",
                    " + timeCall + @",
                    " + timeSuccess + @");
                ");
            }
        }

        public void UpdateTimeCall(string vn)
        {
            // Clears time_success along with setting time_call, so calling a vn again discards an
            // earlier success time.
            conn.PeldevioSqlCommand(@"UPDATE pharmacy_queue_log SET 
                time_call=CURTIME(),
                time_success=NULL
                WHERE vn='" + EscapeSql(vn) + @"'; 
            ");
        }

        public void UpdateTimeSuccess(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE pharmacy_queue_log SET time_success=CURTIME() WHERE vn='" + EscapeSql(vn) + @"'; ");
        }

        public void UpdateTimeCallGenq(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE pharmacy_queue_log_genq SET 
                time_call=CURTIME(),
                time_success=NULL
                WHERE vn='" + EscapeSql(vn) + @"'; 
            ");
        }

        public void UpdateTimeSuccessGenq(string vn)
        {
            conn.PeldevioSqlCommand(@"UPDATE pharmacy_queue_log_genq SET time_success=CURTIME() WHERE vn='" + EscapeSql(vn) + @"'; ");
        }
    }
}
