/*
 * Inserts a patient_regiment row for a hospital number with empty main, sub and officer fields and
 * a NULL regiment type, without checking for an existing row.
 */
namespace SharedClass.His
{
    public class SharedPatientRegiment
    {
        private SharedConnectData conn = new SharedConnectData();

        public void Insert(string computerName,string hn)
        {
            conn.InsertTableHis(@"INSERT INTO patient_regiment (hn,main_regiment,sub_regiment,officer_id,regiment_type) VALUES 
                ('" + hn + @"','','','',NULL)
                ", computerName);
        }

    }
}
