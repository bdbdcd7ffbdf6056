/*
 * Accumulates a received amount in incoth for each combination of visit, income group and paid
 * status.
 */
namespace SharedClass.His
{
    public class SharedInCoth
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertInCoth(string vn, string income, string paidst, string visitDate, string visitTime, string hn, string pttype, string price, string computerName)
        {
            // The first amount for a (vn, income, paidst) key inserts a row, and later amounts add
            // to its rcptamt, so 100 followed by 50 leaves 150 in one row.
            if (string.IsNullOrEmpty(conn.HisSelectField("SELECT i.vn FROM incoth i WHERE i.vn=@p0 AND i.income=@p1 AND i.paidst=@p2;", "vn", vn, income, paidst)))
            {
                conn.InsertTableHis("INSERT INTO incoth(vn,income,paidst,vstdate,vsttime,hn,pttype,rcptamt) VALUES(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7);", computerName,
                    vn, income, paidst, visitDate, visitTime, hn, pttype, price);
            }
            else
            {
                conn.InsertTableHis("UPDATE incoth SET rcptamt=rcptamt+@p0 WHERE vn=@p1 AND income=@p2 AND paidst=@p3;", computerName, price, vn, income, paidst);
            }
        }
    }
}
