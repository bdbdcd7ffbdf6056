/*
 * Looks up the person_id of the person record linked to a hospital number. A null number is
 * treated as empty, and quotes and backslashes are escaped.
 */
namespace SharedClass.His
{
    public class SharedPerson
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetPersonIdByHn(string hn)
        {
            return conn.HisSelectField("SELECT person_id FROM person WHERE patient_link = 'Y' AND patient_hn='" + (hn ?? "").Replace("\\", "\\\\").Replace("'", "''") + "';", "person_id");
        }

    }
}
