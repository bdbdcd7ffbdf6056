/*
 * Keeps one patient_stat row per hospital number holding the patient's last visit number and
 * admission number. It gets both values from SharedOvst.GetLastVisitByHn. It then updates the row
 * for that number if one is found, or inserts a new one if not.
 */
namespace SharedClass.His
{
    public class SharedPatientStat
    {
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Converts any value to text, then doubles backslashes and single quotes. Convert.ToString
        /// turns null into an empty string, so a missing visit or admission number is stored as ''.
        /// </summary>
        private static string Quote(object value)
        {
            return System.Convert.ToString(value).Replace("\\", "\\\\").Replace("'", "''");
        }
        public void InsertPatientStat(string hn, string vn, string computerName)
        {
                SharedOvst sharedOvst = new SharedOvst();
                sharedOvst = sharedOvst.GetLastVisitByHn(hn, vn);

                string hnHaving = conn.HisSelectField("SELECT s.hn FROM patient_stat s WHERE s.hn='" + Quote(hn) + "'; ", "hn");
                if (string.IsNullOrEmpty(hnHaving))
                {
                    conn.InsertTableHis(@"
                  INSERT INTO patient_stat(hn,last_vn,last_an) VALUES(
                  '" + Quote(hn) + @"',
                  '" + Quote(sharedOvst.VnLast) + @"',
                  '" + Quote(sharedOvst.An) + @"');", computerName);
                }
                else
                {
                    conn.InsertTableHis(@"UPDATE patient_stat SET  
                    last_vn='" + Quote(sharedOvst.VnLast) + @"',
                    last_an='" + Quote(sharedOvst.An) + @"' 
                    WHERE hn='" + Quote(hn) + "'; "
                                , computerName);
                }
        }

    }
}
