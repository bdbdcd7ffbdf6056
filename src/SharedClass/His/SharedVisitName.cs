/*
 * Writes one visit_name row that links a visit number and patient number to the patient's full
 * name. Each value is escaped through the shared connection, and the insert is tagged with the
 * computer name.
 */
namespace SharedClass.His
{
    public class SharedVisitName
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertVisitName(string vn, string hn, string fullname, string computerName)
        {
            string sql = @"INSERT INTO visit_name(vn, hn, patient_name) VALUES(
                 '" + this.conn.ReplaceStringToSql(vn) + @"',
                 '" + this.conn.ReplaceStringToSql(hn) + @"',
                 '" + this.conn.ReplaceStringToSql(fullname) + "');";

            this.conn.InsertTableHis(sql, computerName);
        }
    }
}
