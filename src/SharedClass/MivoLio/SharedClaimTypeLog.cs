/*
 * Keeps a dated history of claim records in claim_type_log. Save copies today's SharedClaimType
 * row for a cid into a new log row. Lookups return today's newest row by cid, visit number or
 * hospital number. GetClaimByVn falls back to the visit_pttype table, read through HisGetDataSql,
 * when no log row exists. The class inherits SharedConnectData, calling its PeldevioSelectField
 * and PeldevioSqlCommand directly, and also holds a separate conn instance for dataset queries and
 * logging.
 */
using System;

namespace SharedClass.MivoLio
{
    class SharedClaimTypeLog : SharedConnectData
    {
        private SharedConnectData conn = new SharedConnectData();

        public string Cid { get; set; }
        public string ClaimType { get; set; }
        public string ClaimCode { get; set; }
        public string CorrelationId { get; set; }
        public string ClaimName { get; set; }
        
        /// <summary>
        /// The date condition in WHERE drops rows where the join found no log entry, and without
        /// ORDER BY the row LIMIT 1 picks among several matches is not defined.
        /// </summary>
        public string GetClaimCodeByHn(string hn)
        {
            return PeldevioSelectField("SELECT c.claim_code AS cc FROM opd_queue o LEFT JOIN claim_type_log c ON c.cid = o.cid where o.hn = '" + EscapeSqlValue(hn) + "' AND c.date = curdate() limit 1;", "cc");
        }
        /// <summary>
        /// Does nothing when no claim_type row exists for the cid today. Only the INSERT sits
        /// inside the try, so an error from the claim_type lookup reaches the caller.
        /// </summary>
        public void Save(string cid)
        {
            SharedClaimType ct = new SharedClaimType();
            ct = ct.GetByCid(cid);

            if (!string.IsNullOrEmpty(ct.Cid))
            {
                try
                {
                    PeldevioSqlCommand("INSERT INTO claim_type_log(cid, claim_type,claim_code, claim_name, correlation_id, date, time,vn,default_message,hcode) " +
                    "VALUES('" + cid + "','" + ct.ClaimType + "','" + ct.ClaimCode + "','" + EscapeSqlValue(ct.ClaimName) + "'," +
                    "'" + ct.CorrelationId + "',CURDATE(),CURTIME(),'"+ct.Vn+"','"+EscapeSqlValue(ct.DefaultMessage)+ "','" + ct.Hcode + "');");
                }
                catch (Exception ex)
                {
                    conn.WriteLog(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Rows are ordered by time descending and the loop breaks after the first, giving today's
        /// newest entry; with no row, or after a logged error, the returned object has null fields.
        /// </summary>
        public SharedClaimTypeLog GetByCid(string cid)
        {
            SharedClaimTypeLog obj = new SharedClaimTypeLog();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT c.* FROM claim_type_log c WHERE c.cid='" + EscapeSqlValue(cid) + "' AND c.date = curdate() ORDER BY c.time DESC;");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    obj.Cid = v["cid"].ToString();
                    obj.ClaimType = v["claim_type"].ToString();
                    obj.ClaimCode = v["claim_code"].ToString();
                    obj.CorrelationId = v["correlation_id"].ToString();
                    obj.ClaimName = v["claim_name"].ToString();
                    break;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return obj;
        }
        /// <summary>
        /// Picks the newest of today's rows by id rather than by time.
        /// </summary>
        public string GetId(string cid)
        {
            return PeldevioSelectField(@"SELECT l.claim_type_log_id FROM claim_type_log l 
                WHERE l.cid='" + EscapeSqlValue(cid) + "' AND l.date=CURDATE() ORDER BY l.claim_type_log_id DESC LIMIT 1;", "claim_type_log_id");
        }
        /// <summary>
        /// Only Cid, ClaimType and ClaimCode are filled. An empty Cid after the log lookup triggers
        /// the fallback, which leaves Cid empty and fills the other two from the last visit_pttype
        /// row read.
        /// </summary>
        public SharedClaimTypeLog GetClaimByVn(string vn)
        {
            SharedClaimTypeLog obj = new SharedClaimTypeLog();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT c.* FROM claim_type_log c WHERE c.vn='" + EscapeSqlValue(vn) + "' AND c.date = curdate() ORDER BY c.time DESC;");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    obj.Cid = v["cid"].ToString();
                    obj.ClaimType = v["claim_type"].ToString();
                    obj.ClaimCode = v["claim_code"].ToString();
                    break;
                }

                if (string.IsNullOrEmpty(obj.Cid))
                {

                    conn.dataSql = conn.HisGetDataSql("SELECT v.auth_code,v.claim_code,v.pttype_note FROM visit_pttype v where v.vn = '" + EscapeSqlValue(vn) + "';");
                    foreach (System.Data.DataRow v in conn.dataSql.Rows)
                    {
                        string ct = "";
                        // The enabled claimServiceCode setting names the column to use instead of
                        // claim_code; a name outside the three selected columns makes the DataRow
                        // indexer throw, and the outer catch logs it.
                        string set = conn.PeldevioSelectField("SELECT description FROM system_setting WHERE status = '1' AND setting_name = 'claimServiceCode'", "description");

                        if (string.IsNullOrEmpty(set))
                        {
                            ct = v["claim_code"]?.ToString() ?? string.Empty;
                        }
                        else
                        {
                            ct = v[set]?.ToString() ?? string.Empty;
                        }

                        // An empty chosen column falls back to pttype_note; for example claim_code
                        // '' with pttype_note A gives ClaimType A.
                        obj.ClaimType = string.IsNullOrEmpty(ct)? v["pttype_note"]?.ToString() ?? string.Empty :ct;
                        obj.ClaimCode = v["auth_code"]?.ToString() ?? string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return obj;
        }
        /// <summary>
        /// Targets only the newest of today's rows for the cid whose vn is still null or empty, so
        /// older unfilled rows keep no vn. Errors are logged, not thrown.
        /// </summary>
        public void UpdateVn(string cid,string vn)
        {
            try
            {
                string id = PeldevioSelectField(@"SELECT l.claim_type_log_id FROM claim_type_log l 
                WHERE l.cid='" + EscapeSqlValue(cid) + "' AND l.date=CURDATE() AND (l.vn IS NULL OR l.vn='') " +
                @"ORDER BY l.claim_type_log_id DESC LIMIT 1;","claim_type_log_id");
                

                PeldevioSqlCommand("UPDATE claim_type_log SET vn='"+EscapeSqlValue(vn)+"' WHERE claim_type_log_id='"+id+"';");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Selects the row the same way as UpdateVn, but errors here are not caught.
        /// </summary>
        public void UpdateMessageVnNull(string cid,string ms)
        {
            string id = PeldevioSelectField(@"SELECT l.claim_type_log_id FROM claim_type_log l 
                WHERE l.cid='" + EscapeSqlValue(cid) + "' AND l.date=CURDATE() AND (l.vn IS NULL OR l.vn='') " +
                @"ORDER BY l.claim_type_log_id DESC LIMIT 1;", "claim_type_log_id");

            PeldevioSqlCommand("UPDATE claim_type_log SET default_message='"+EscapeSqlValue(ms)+"' WHERE claim_type_log_id='"+id+"';");
        }
        /// <summary>
        /// Null in gives null out; otherwise backslashes and single quotes are doubled.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
