/*
 * Maintains one claim record per citizen id in claim_type, stamped with the current date and time.
 * GetByCid reads only today's record. Save uses that record to choose between INSERT and UPDATE.
 * When no correlation id is supplied, Save also uses it, together with today's newest
 * SharedClaimTypeLog row, to back-fill the claim fields. UpdateVn writes the visit number to
 * claim_type first and then to the log, and every string value goes through Esc before it is
 * concatenated into SQL.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedClaimType
    {
        private SharedConnectData conn = new SharedConnectData();
        SharedClaimTypeLog sharedClaimTypeLog = new SharedClaimTypeLog();

        private string defaultMessage;

        public string Hcode { get; set; }
        public string Cid { get; set; }
        public string ClaimType { get; set; }
        public string ClaimCode { get; set; }
        public string ClaimName { get; set; }
        public string CorrelationId { get; set; }
        public string Vn { get; set; }
        public string DefaultMessage { get => defaultMessage; set => defaultMessage = value; }

        /// <summary>
        /// Filters to today's date; if several rows match, each overwrites the fields, so the last
        /// row read wins. With no row every property stays null, which Save relies on to detect a
        /// missing record. Query errors are not caught here.
        /// </summary>
        public SharedClaimType GetByCid(string cid)
        {
            SharedClaimType obj = new SharedClaimType();
            conn.dataSql = conn.PeldevioGetDataSql("SELECT c.* FROM claim_type c WHERE c.cid='"+Esc(cid)+"' AND c.date = curdate();");
           
            foreach (System.Data.DataRow v in conn.dataSql.Rows)
            {
                obj.Vn = v["vn"].ToString();
                obj.Cid = v["cid"].ToString();
                obj.ClaimType = v["claim_type"].ToString();
                obj.ClaimCode = v["claim_code"].ToString();
                obj.ClaimName = v["claim_name"].ToString();
                obj.CorrelationId = v["correlation_id"].ToString();
                obj.DefaultMessage = v["default_message"].ToString();
                obj.Hcode = v["hcode"].ToString();
            }
            return obj;
        }
        public void Save(string cid,string claimType,string claimCode,string claimName,string correlationId,string hcode)
        {
            try
            {
                if (string.IsNullOrEmpty(cid))
                {
                    return;
                }

                SharedClaimTypeLog log = new SharedClaimTypeLog();
                log = log.GetByCid(cid);
                SharedClaimType ss = new SharedClaimType();
                ss = ss.GetByCid(cid);



                // Fallback order when no correlation id is given is today's claim_type values
                // first, then today's newest log row; hcode always comes from the argument.
                // Example: empty claim arguments while today's row holds correlation X re-save
                // that row's type, code, name and X.
                if (string.IsNullOrEmpty(correlationId))
                {
                    if (!string.IsNullOrEmpty(ss.CorrelationId))
                    {
                        claimType = ss.ClaimType;
                        claimCode = ss.ClaimCode;
                        claimName = ss.ClaimName;
                        correlationId = ss.CorrelationId;
                    }
                    else if (string.IsNullOrEmpty(ss.CorrelationId) && !string.IsNullOrEmpty(log.CorrelationId))
                    {
                        claimType = log.ClaimType;
                        claimCode = log.ClaimCode;
                        claimName = log.ClaimName;
                        correlationId = log.CorrelationId;
                    }
                }

                // Escaping runs after the fallback so copied values are escaped too.
                cid = Esc(cid);
                claimType = Esc(claimType);
                claimCode = Esc(claimCode);
                claimName = Esc(claimName);
                correlationId = Esc(correlationId);
                hcode = Esc(hcode);
                // Only today's row counts as existing, while the UPDATE matches the cid on any
                // date; the UPDATE also clears default_message.
                if (string.IsNullOrEmpty(ss.Cid))
                {
                    conn.PeldevioSqlCommand(
                    @"INSERT INTO claim_type(cid, claim_type, claim_code, claim_name, correlation_id, date, time,hcode) 
                    VALUES('" + cid + @"','" + claimType + @"','" + claimCode + @"','" + claimName + @"','" + correlationId + @"',CURDATE(),CURTIME(),'"+ hcode + "');");
                }
                else
                {
                    conn.PeldevioSqlCommand(
                    @"UPDATE claim_type SET 
                    claim_type='" + claimType + @"',
                    claim_code='" + claimCode + @"', 
                    claim_name='" + claimName + @"', 
                    correlation_id='" + correlationId + @"',
                    date=CURDATE(),
                    time=CURTIME(),
                    default_message=null,
                    hcode='"+ hcode + @"' 
                    WHERE cid='" + cid + @"';");
                }
                

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers cannot tell that a save failed.
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Replaces every row for the cid with a bare row holding only cid, date and time, sending
        /// both statements in one command.
        /// </summary>
        public void Create(string cid)
        {
            if (string.IsNullOrEmpty(cid))
            {
                return;
            }
            cid = Esc(cid);
            conn.PeldevioSqlCommand(@"DELETE FROM claim_type WHERE cid='"+cid+ @"';
                INSERT INTO claim_type(cid,date,time) VALUES('" + cid + @"',CURDATE(),CURTIME());");
        }
        /// <summary>
        /// The log receives the unescaped values because SharedClaimTypeLog escapes them itself; it
        /// is not updated if the first statement throws.
        /// </summary>
        public void UpdateVn(string vn,string cid)
        {
            try
            {
                conn.PeldevioSqlCommand("UPDATE claim_type SET vn='"+Esc(vn)+"' WHERE cid='"+Esc(cid)+"';");
                SharedClaimTypeLog log = new SharedClaimTypeLog();
                log.UpdateVn(cid,vn);
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Refreshing date and time keeps the row visible to the today filter in GetByCid.
        /// </summary>
        public void UpdateMessage(string cid,string message)
        {
            conn.PeldevioSqlCommand("UPDATE claim_type SET default_message='"+Esc(message)+"',date=CURDATE(),time=CURTIME() WHERE cid='"+Esc(cid)+"'; ");
        }
        public void Delete(string cid)
        {
            conn.PeldevioSqlCommand("DELETE FROM claim_type WHERE cid='" + Esc(cid) + "'; ");
        }
        /// <summary>
        /// Doubles backslashes and single quotes, so O'Neil becomes O''Neil; null is returned
        /// unchanged.
        /// </summary>
        private static string Esc(string s)
        {
            return s == null ? s : s.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
