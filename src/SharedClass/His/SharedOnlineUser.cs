/*
 * Looks up the login name or cid that the `onlineuser` table holds for the row whose `servername`
 * equals the given computer name.
 */
namespace SharedClass.His
{
    public class SharedOnlineUser
    {
        private SharedConnectData conn = new SharedConnectData();
        public string GetKskLoginNameByComputerName(string computerName)
        {
            return conn.HisSelectField("SELECT o.kskloginname FROM onlineuser o WHERE o.servername='" + computerName + "';", "kskloginname");
        }

        public string GetCidByComputerName(string computerName)
        {
            return conn.HisSelectField("SELECT o.cid FROM onlineuser o WHERE o.servername='" + computerName + "';", "cid");
        }
    }
}
