/*
 * Carries claim values for nhso_claim_log and reads and writes that table. Callers fill an
 * instance before passing it to InsertClaim, while the query methods return new instances or
 * lists. GetSharedNhsoClaim filters the log by date, hn and cancel state and adds patient names
 * from SharedPatient and recorder and canceler names from SharedDoctor. UpdateCancelClaim marks a
 * claim cancelled and then passes the cancellation to SharedNhsoConfirmPrivilege. Each query or
 * command method catches exceptions, logs them through the connection and returns what it had
 * built so far.
 */
using System;
using System.Data;
using System.Collections.Generic;
using SharedClass;
namespace SharedClass.MivoLio
{
    public class SharedNhsoClaim
    {
        /// <summary>
        /// Connection helper shared by all methods of this instance; every query stores its table
        /// in dataSql, replacing the previous one.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Reassigned for every row in GetSharedNhsoClaim, so after a listing it holds the patient
        /// of the last row.
        /// </summary>
        SharedClass.His.SharedPatient sharedPatient = new SharedClass.His.SharedPatient();
        /// <summary>
        /// Used to look up names by cid for both the recorder and the canceler of a claim.
        /// </summary>
        SharedClass.His.SharedDoctor sharedDoctor = new SharedClass.His.SharedDoctor();
        public class Department
        {
            public string code { get; set; }
            public string name { get; set; }
        }
        public string hcode { get; set; }
        public Department department { get; set; }
        public string mainInsclCode { get; set; }
        /// <summary>
        /// Numeric timestamp; InsertClaim converts it with conn.GetConvertTimestampToDateUsDb
        /// before storing it as service_date.
        /// </summary>
        public long serviceDateTime { get; set; }
        public long invoiceDateTime { get; set; }
        public string transactionId { get; set; }
        public double totalAmount { get; set; }
        public double paidAmount { get; set; }
        public double privilegeAmount { get; set; }
        public string claimServiceCode { get; set; }
        public string pid { get; set; }
        public string sourceId { get; set; }
        public string visitNumber { get; set; }
        public string recorderPid { get; set; }
        public string hn { get; set; }
        public string vn { get; set; }
        public long seq { get; set; }
        public string authenCode { get; set; }
        public string authenType { get; set; }
        public string authenName { get; set; }
        public string correlationId { get; set; }
        /// <summary>
        /// serviceDate, invoiceDate and cancelDate are filled by GetSharedNhsoClaim as yyyy-MM-dd
        /// HH:mm:ss text produced by DATE_FORMAT.
        /// </summary>
        public string serviceDate { get; set; }
        public string invoiceDate { get; set; }
        public string statusCancel { get; set; }
        public string pname { get; set; }
        public string fname { get; set; }
        public string lname { get; set; }
        public string fullname { get; set; }
        public string cancelDate { get; set; }
        public string cancelTime { get; set; }
        public string recorderName { get; set; }
        public string recorderCancelCid { get; set; }
        public string recorderCancelName { get; set; }
        /// <summary>
        /// HTML icon fragment chosen in GetSharedNhsoClaim: a green check for an active claim, a
        /// red close mark otherwise.
        /// </summary>
        public string statusCancelIcon { get; set; }
        public string mobile { get; set; }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted SQL literal; null passes
        /// through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// startDate is required: when null or empty the method returns an empty list without
        /// querying. Dates arrive as dd/MM/yyyy and are rewritten to yyyy-MM-dd; input not matching
        /// that pattern makes ParseExact throw, which is logged and yields an empty list. With only
        /// startDate the filter is one day, with endDate an inclusive range; hn and statusCalim
        /// each add an equality filter when non-empty.
        /// </summary>
        public List<SharedNhsoClaim> GetSharedNhsoClaim(string startDate, string endDate, string hn, string statusCalim)
        {
            List<SharedNhsoClaim> SharedNhsoClaimList = new List<SharedNhsoClaim>();
            try
            {
                if (!string.IsNullOrEmpty(startDate))
                {
                    // A null format provider means the current culture is used, so that culture's
                    // calendar decides how the year is read.
                    DateTime startDateValue = DateTime.ParseExact(startDate, "dd/MM/yyyy", null);
                    startDate = startDateValue.ToString("yyyy-MM-dd");
                    string condition = "n.date = '" + startDate + "' ";
                    if (!string.IsNullOrEmpty(endDate))
                    {
                        DateTime endDateValue = DateTime.ParseExact(endDate, "dd/MM/yyyy", null);
                        endDate = endDateValue.ToString("yyyy-MM-dd");
                        // BETWEEN includes both ends, so an endDate equal to startDate selects the
                        // same single day as leaving endDate empty.
                        condition = "n.date between '" + startDate + "' AND '" + endDate + "' ";
                    }
                    if (!string.IsNullOrEmpty(hn))
                    {
                        condition = condition + " " + "AND n.hn='" + EscapeSql(hn) + "'";
                    }
                    string sqlCondition = "";
                    if (!string.IsNullOrEmpty(statusCalim))
                    {
                        // statusCalim is compared with the cancel column exactly as given.
                        sqlCondition = "AND n.cancel = '" + EscapeSql(statusCalim) + "'";
                    }
                    // _invoiceDate joins the date and time columns into one timestamp text, and
                    // _serviceDate and _cancelDate format stored datetimes the same way; a null
                    // column stays null and ToString later turns it into an empty string.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT n.*, 
                        DATE_FORMAT(concat(n.date,' ', n.time),'%Y-%m-%d %H:%i:%s') AS _invoiceDate,
                        DATE_FORMAT(n.service_date,'%Y-%m-%d %H:%i:%s') AS _serviceDate,
                        DATE_FORMAT(n.cancel_date,'%Y-%m-%d %H:%i:%s') AS _cancelDate
                        FROM nhso_claim_log n where " + condition + " " + sqlCondition + ";");
                    foreach (DataRow row in conn.dataSql.Rows)
                    {
                        // Each row costs one patient lookup here and two doctor-name lookups in
                        // the initializer below.
                        sharedPatient = sharedPatient.GetSharedPatientByHn(row["hn"].ToString());
                        string statusCancelIconHtml = "";
                        // Only the text "False" counts as active; "True", an empty value from
                        // DBNull or anything else shows the red mark.
                        if (row["cancel"].ToString() == "False")
                        {
                            statusCancelIconHtml = "<i class='fa fa-check' style='color:green;'></i>";
                        }
                        else
                        {
                            statusCancelIconHtml = "<i class='fa fa-close' style='color:red;'></i>";
                        }
                        // The claim_seq cast needs the column to arrive as a boxed long; any other
                        // type throws, the exception is logged and the list keeps only rows added
                        // before it.
                        SharedNhsoClaimList.Add(new SharedNhsoClaim
                        {
                            seq = (long)row["claim_seq"],
                            authenCode = row["authencode"].ToString(),
                            transactionId = row["transaction_id"].ToString(),
                            hn = row["hn"].ToString(),
                            vn = row["vn"].ToString(),
                            pid = row["cid"].ToString(),
                            recorderPid = row["recorder_pid"].ToString(),
                            serviceDate = row["_serviceDate"].ToString(),
                            invoiceDate = row["_invoiceDate"].ToString(),
                            statusCancel = row["cancel"].ToString(),
                            pname = sharedPatient.Pname,
                            fname = sharedPatient.Fname,
                            lname = sharedPatient.Lname,
                            fullname = sharedPatient.Fullname,
                            cancelDate = row["_cancelDate"].ToString(),
                            recorderName = sharedDoctor.GetDoctorNameByCid(row["recorder_pid"].ToString()),
                            statusCancelIcon = statusCancelIconHtml,
                            recorderCancelCid = row["canceler_cid"].ToString(),
                            recorderCancelName = sharedDoctor.GetDoctorNameByCid(row["canceler_cid"].ToString()),
                        });
                    }
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return SharedNhsoClaimList;
        }
        /// <summary>
        /// Fills authenCode, seq, transactionId and statusCancel from the matching row; with no
        /// match seq stays 0 and the strings null, and with several matches the last row read wins.
        /// </summary>
        public SharedNhsoClaim GetNhsoClaimByVn(string vn)
        {
            SharedNhsoClaim sharedNhsoClaim = new SharedNhsoClaim();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT * FROM nhso_claim_log WHERE vn ='" + EscapeSql(vn) + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedNhsoClaim.authenCode = row["authencode"].ToString();
                    sharedNhsoClaim.seq = (long)row["claim_seq"];
                    sharedNhsoClaim.transactionId = row["transaction_id"].ToString();
                    sharedNhsoClaim.statusCancel = row["cancel"].ToString();
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return sharedNhsoClaim;
        }

        /// <summary>
        /// Runs the same query as GetNhsoClaimByVn and fills the same four fields, so both give the
        /// same result for a given vn.
        /// </summary>
        public SharedNhsoClaim GetNhsoClaimByVnCancel(string vn)
        {
            SharedNhsoClaim sharedNhsoClaim = new SharedNhsoClaim();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT * FROM nhso_claim_log WHERE vn ='" + EscapeSql(vn) + "'");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedNhsoClaim.authenCode = row["authencode"].ToString();
                    sharedNhsoClaim.seq = (long)row["claim_seq"];
                    sharedNhsoClaim.transactionId = row["transaction_id"].ToString();
                    sharedNhsoClaim.statusCancel = row["cancel"].ToString();
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return sharedNhsoClaim;
        }
        /// <summary>
        /// Claim values come from the passed instance, while seq, authenCode, dataError and hn come
        /// from separate parameters. A seq of 0 skips the insert and returns an empty string;
        /// otherwise the result is what PeldevioSqlCommand returns, or empty if something throws.
        /// </summary>
        public string InsertClaim(SharedNhsoClaim sharedNhsoClaim, long seq, string authenCode, string dataError, string hn)
        {
            string result = "";
            try 
            {
                string serviceDate = "";
                // A long's ToString is never empty, so this test always passes and the conversion
                // runs even when serviceDateTime is 0.
                if (!string.IsNullOrEmpty(sharedNhsoClaim.serviceDateTime.ToString())) 
                {
                    serviceDate = conn.GetConvertTimestampToDateUsDb(sharedNhsoClaim.serviceDateTime);
                }
                if (seq != 0)
                {
                    // visitNumber goes into the vn column and pid into cid; seq is written as an
                    // unquoted number, and date and time come from the database clock.
                    result = conn.PeldevioSqlCommand($@"
                    INSERT INTO nhso_claim_log (claim_seq,authencode,transaction_id,vn,cid,recorder_pid,date,time,dataerror,hn,service_date)
                        VALUES(
                        {seq},
                        '{EscapeSql(authenCode)}',
                        '{EscapeSql(sharedNhsoClaim.transactionId)}',
                        '{EscapeSql(sharedNhsoClaim.visitNumber)}',
                        '{EscapeSql(sharedNhsoClaim.pid)}',
                        '{EscapeSql(sharedNhsoClaim.recorderPid)}',
                        curdate(),
                        curtime(),
                        '{EscapeSql(dataError)}',
                        '{EscapeSql(hn)}',
                        '{EscapeSql(serviceDate)}');");
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return result;
        }
        /// <summary>
        /// Marks the log row for seq cancelled with the canceler and the database time, then
        /// records the cancellation with reponseJson on the confirm-privilege side. A seq of 0 does
        /// nothing and returns an empty string.
        /// </summary>
        public string UpdateCancelClaim(long seq,string cancelerCid,string reponseJson)
        {
            string result = "";
            try
            {
                SharedClass.His.SharedOpdUser sharedOpdUser = new SharedClass.His.SharedOpdUser();
                // The officer doctor code is resolved first because the privilege update needs it;
                // when none is found the fixed code "mivolio" is used.
                sharedOpdUser = sharedOpdUser.GetOfficerDoctorCode(cancelerCid);
                if (string.IsNullOrEmpty(sharedOpdUser.OfficerDoctorCode))
                {
                    sharedOpdUser.OfficerDoctorCode = "mivolio";
                }
                if (seq != 0)
                {
                    // Every row with this claim_seq and a positive nhso_claim_log_id is marked
                    // cancelled.
                    result = conn.PeldevioSqlCommand(string.Format("UPDATE nhso_claim_log SET cancel = true,cancel_date = now(),canceler_cid = '{0}' WHERE claim_seq = '{1}' AND nhso_claim_log_id > 0;", EscapeSql(cancelerCid), seq));
                    SharedClass.His.SharedNhsoConfirmPrivilege sharedNhsoConfirmPrivilege = new SharedClass.His.SharedNhsoConfirmPrivilege();
                    // Runs after the log update, so if this call throws, the log row stays
                    // cancelled, the exception is logged and the log update's result is still
                    // returned.
                    sharedNhsoConfirmPrivilege.UpdateNhsoConfirmPrivilegeCancel(seq, reponseJson, sharedOpdUser.OfficerDoctorCode);
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return result;
        }


    }
}
