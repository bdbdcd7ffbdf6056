/*
 * Records a visit's vn, citizen id and visit date as one new data_synchronize row, passing the
 * computer name to the insert helper first.
 */
namespace SharedClass.His
{
    public class SharedDataSynchronize
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertDataSynchronize(string vn, string cid, string vDate, string computerName)
        {
            conn.InsertTableHis("INSERT INTO data_synchronize(vn,cid,vstdate) VALUES(@p0,@p1,@p2);", computerName, vn, cid, vDate);
        }
    }
}
