/*
 * Records a patient's hn and cid with the current date and time in create_patient, doubling
 * backslashes and single quotes in both values first.
 */
namespace SharedClass.MivoLio
{
    public class SharedCreatePatient
    {
        SharedConnectData conn = new SharedConnectData();
        public void Insert(string hn, string cid)
        {
            conn.PeldevioSqlCommand("INSERT INTO create_patient(hn,cid,date,time) VALUES('" + Esc(hn) + "','"+Esc(cid)+"',CURDATE(),CURTIME());");
        }
        private static string Esc(string s)
        {
            return s == null ? s : s.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
