/*
 * Copies a queue visit into pharmacy_pridafen_log at most once per vn, using GetVn to test whether
 * the vn is already logged before Insert writes the row. Only the three name fields go through
 * ReplaceStringToSql; every other value is placed into the SQL text as given.
 */
namespace SharedClass.MivoLio.Pridafen
{
    public class SharedPharmacyPridafenLog
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetVn(string vn)
        {
            // Returns the vn when a log row exists; Insert treats an empty result as meaning that
            // the vn has not been logged yet.
            return conn.PeldevioSelectField(@"SELECT q.vn FROM pharmacy_pridafen_log q WHERE q.vn='" + vn + @"'; ", "vn");
        }


        public void Insert(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid,
            string pname, string fname, string lname, string sex, string date, string time, string visitTime, string statusId,string statusOpenVn,string timeCall,string timeSuccess)
        {
            if (string.IsNullOrEmpty(GetVn(vn)))
            {
                // qnumber, statusId, statusOpenVn, timeCall and timeSuccess are placed without
                // quotes, so each must already be valid SQL, such as a number or NULL. An empty
                // string would leave a gap and make the statement fail.
                conn.PeldevioSqlCommand(@"
                    INSERT INTO pharmacy_pridafen_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                    visit_time, status_id, status_open_vn,time_call,time_success) VALUES(
                    '" + vn + @"',
                    '" + hn + @"',
                    '" + roomCode + @"',
                    '" + categoryName + @"',
                    " + qnumber + @",
                    '" + cid + @"',
                    '" + conn.ReplaceStringToSql(pname) + @"',
                    '" + conn.ReplaceStringToSql(fname) + @"',
                    '" + conn.ReplaceStringToSql(lname) + @"',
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
    }
}
