/*
 * Returns the xray_status text for a status id from the xray_status table, escaping the id before
 * it is placed in the query text.
 */
using MySql.Data.MySqlClient;

namespace SharedClass.MivoLio
{
    public class SharedXrayStatus
    {
        private SharedConnectData conn = new SharedConnectData();

        private static string Escape(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }
        public string GetSharedXrayStatusById(string xrayStatusId)
        {
            return conn.PeldevioSelectField($@"SELECT x.xray_status FROM xray_status x WHERE x.xray_status_id='{Escape(xrayStatusId)}'; ", "xray_status");
        }
    }
}
