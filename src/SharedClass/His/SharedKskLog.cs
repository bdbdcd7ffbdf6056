/*
 * Writes ksklog rows recording a patient's hn, a caller-supplied timestamp string, the staff id
 * and the computer; the second method also stores the vn.
 */
namespace SharedClass.His
{
    public class SharedKskLog
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertHn(string computerName, string hn, string dateTimeNow, string registUser)
        {
            // computerName is passed twice: first to the insert helper, then as the value for the
            // computer column.
            conn.InsertTableHis("INSERT INTO ksklog(hn,log_datetime,staff,computer) VALUES(@p0,@p1,@p2,@p3);", computerName, hn, dateTimeNow, registUser, computerName);
        }

        public void InsertKskLog(string hn, string vn, string vDateUs, string uId, string computerName)
        {
            conn.InsertTableHis("INSERT INTO ksklog(hn,vn,log_datetime,staff,computer) VALUES(@p0,@p1,@p2,@p3,@p4);", computerName, hn, vn, vDateUs, uId, computerName);
        }
    }
}
