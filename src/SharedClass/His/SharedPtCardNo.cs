/*
 * Formats a 13-character ID into dashed 1-4-5-2-1 groups and inserts it as a card row of type '01'
 * for a patient HN, with the expiry date passed as @p0.
 */
namespace SharedClass.His
{
    public class SharedPtCardNo
    {
        private SharedConnectData conn = new SharedConnectData();
        public void Insert(string computerName,string hn, string cid, string expireDate)
        {
            // For example, "1234567890123" becomes "1-2345-67890-12-3"; a cid shorter than 13
            // characters makes Substring throw.
            string convCardNoFormat = cid.Substring(0,1)+"-"+cid.Substring(1,4)+"-"+ cid.Substring(5, 5) + "-" + cid.Substring(10, 2) + "-"+cid.Substring(12,1);
            // An empty or null expireDate is passed as null for @p0.
            conn.InsertTableHis(@"INSERT INTO ptcardno (hn,cardtype,cardno,expiredate,hos_guid) VALUES 
                ('" + hn + @"','01','" + convCardNoFormat + @"',@p0,NULL)", computerName, string.IsNullOrEmpty(expireDate) ? null : expireDate);
        }

    }
}
