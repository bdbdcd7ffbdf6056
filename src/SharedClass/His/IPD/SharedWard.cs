/*
 * Looks up a ward's name in the ward table by its ward code and returns that single field.
 */
namespace SharedClass.His.IPD
{
    public class SharedWard
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetLoadWardNameDdl(string wardCode)
        {
            return conn.HisSelectField("SELECT w.name FROM ward w WHERE w.ward=@p0;", "name", wardCode);
        }
    }
}
