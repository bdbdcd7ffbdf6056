/*
 * Builds a key by passing the vn joined with conn.GetUuId() through conn.GetMD5.
 */
namespace SharedClass.His
{
    public class SharedGenOvstKey
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GenKey(string vn, string computerName)
        {
            return conn.GetMD5(vn + conn.GetUuId());
        }
    }
}
