/*
 * Manages hn_lock rows for a patient number: a lookup, a lock insert stamped with database time
 * and the computer name, and a delete.
 */
namespace SharedClass.His
{
    public class SharedHnLock
    {
        private SharedConnectData conn = new SharedConnectData();
        private string hn;

        public string Hn { get => hn; set => hn = value; }

        public SharedHnLock GetHn(string hn)
        {
            return new SharedHnLock { Hn = conn.HisSelectField("SELECT h.hn FROM hn_lock h WHERE h.hn=@p0;", "hn", hn) };
        }

        public void Insert(string hn, string computerName)
        {
            conn.InsertTableHis("INSERT INTO hn_lock(hn,lock_date_time,lock_computer) VALUES(@p0,NOW(),@p1);", computerName, hn, computerName);
        }

        public void Delete(string hn)
        {
            // The delete goes through the insert helper, using the machine name from
            // conn.ComputerName() rather than one supplied by the caller.
            conn.InsertTableHis("DELETE FROM hn_lock WHERE hn=@p0;", conn.ComputerName(), hn);
        }
    }
}
