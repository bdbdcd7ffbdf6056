/*
 * Provides an Insert method taking a computer name and hospital number, along with its own
 * connection object.
 */
namespace SharedClass.His
{
    public class SharedPatientLog
    {
        private SharedConnectData conn = new SharedConnectData();
        public void Insert(string computerName,string hn)
        {
        }
    }
}
