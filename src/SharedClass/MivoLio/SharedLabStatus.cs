/*
 * Looks up the lab_status text for a lab_status_id through the connection helper's single-field
 * select.
 */
namespace SharedClass.MivoLio
{
    public class SharedLabStatus
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetStatusLabById(string labStatusId)
        {
            return conn.PeldevioSelectField(@"SELECT s.lab_status FROM lab_status s WHERE s.lab_status_id='" + labStatusId + @"';"
            , "lab_status");
        }
    }
}
