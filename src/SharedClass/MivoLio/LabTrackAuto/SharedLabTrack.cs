/*
 * Logs one lab_track row for a lab order number, visit, patient, computer and staff, stamped with
 * the database's current date and time through the Peldevio command path.
 */
namespace SharedClass.MivoLio.LabTrackAuto
{
    public class SharedLabTrack
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertLabTrack(string labNumber, string vn, string hn, string computerName, string staff)
        {
            conn.PeldevioSqlCommand(@"INSERT INTO lab_track(lab_order_number, vn, hn, computer_name, staff, date, time) VALUES(@p0,@p1,@p2,@p3,@p4,CURDATE(),CURTIME());",
                labNumber, vn, hn, computerName, staff);
        }
    }
}
