/*
 * Adds one hn_insert row holding the given hn, passing the computer name to the insert helper.
 */
namespace SharedClass.His
{
    public class SharedHnInsert
    {
        private SharedConnectData conn = new SharedConnectData();

        public void Insert(string computerName, string hn)
        {
            conn.InsertTableHis("INSERT INTO hn_insert(hn) VALUES(@p0);", computerName, hn);
        }
    }
}
