/*
 * Adds one inc_opd_stat row for a visit, storing the insurance code argument in the pttype column.
 */
namespace SharedClass.His
{
    public class SharedIncOpdStat
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertIncOpdStat(string vn, string hn, string vDate, string insuranceCode, string computerName)
        {
            conn.InsertTableHis("INSERT INTO inc_opd_stat(vn,hn,vstdate,pttype) VALUES(@p0,@p1,@p2,@p3);", computerName, vn, hn, vDate, insuranceCode);
        }
    }
}
