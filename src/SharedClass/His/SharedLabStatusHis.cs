/*
 * Maintains one lab_status row per visit. InsertLabStatusHis creates the row once, and
 * UpdateReportCount copies its lab_count into report_count.
 */
namespace SharedClass.His
{
    public class SharedLabStatusHis
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Inserts only when no row exists for the visit, starting at lab_count 1 and report_count
        /// 0, so repeat calls change nothing.
        /// </summary>
        public void InsertLabStatusHis(string vn, string computerName, string hospitalCode)
        {
            if (string.IsNullOrEmpty(conn.HisSelectField("SELECT vn FROM lab_status WHERE vn='" + vn + "';", "vn")))
            {
                conn.InsertTableHis("INSERT INTO lab_status(vn, lab_count, report_count, hos_guid) VALUES('" + vn + "','1','0',NULL);", computerName);
            }
        }

        /// <summary>
        /// Does nothing when the visit has no row or lab_count is empty. Otherwise report_count is
        /// set equal to lab_count.
        /// </summary>
        public void UpdateReportCount(string vn)
        {
            var labCount = conn.HisSelectField("SELECT lab_count FROM lab_status WHERE vn='" + vn + "';", "lab_count");
            if (!string.IsNullOrEmpty(labCount))
            {
                conn.HisSqlCommand("UPDATE lab_status SET report_count='" + labCount + "' WHERE vn='" + vn + "';");
            }
        }
    }
}
