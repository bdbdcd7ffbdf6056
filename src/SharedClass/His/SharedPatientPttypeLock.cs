/*
 * Adds a patient_pttype_lock row for a hospital number only when none exists, so repeat calls
 * leave the one row alone. The new row gets lock_pttype 'N' and a NULL lock_opdcard.
 */
namespace SharedClass.His
{
    public class SharedPatientPttypeLock
    {
        private SharedConnectData conn = new SharedConnectData();
        public void Insert(string computerName,string hn)
        {
            string hnHaving = conn.HisSelectField("SELECT l.hn FROM patient_pttype_lock l WHERE l.hn='" + conn.ReplaceStringToSql(hn) + "';", "hn");
            if (string.IsNullOrEmpty(hnHaving))
            {
                conn.InsertTableHis("INSERT INTO patient_pttype_lock (hn,lock_pttype,lock_opdcard) VALUES ('" + conn.ReplaceStringToSql(hn) + "','N',NULL)",computerName);
            }
        }

    }
}
