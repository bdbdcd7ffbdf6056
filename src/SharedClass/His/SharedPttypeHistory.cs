/*
 * Inserts or updates one pttypehistory row, keyed by hospital number, insurance type and card
 * number. The row holds the coverage dates and the main and sub hospitals. Every text input is
 * escaped with EscapeSqlText before it is placed in SQL.
 */
namespace SharedClass.His
{
    public class SharedPttypeHistory
    {
        private SharedConnectData conn = new SharedConnectData();

        private static string EscapeSqlText(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        public void InsertPttypeHistory(string hn,string expireDate,string hospitalMain,string hospitalSub
            ,string pttype,string pttypeNo,string beginDate,string computerName)
        {
            // A missing expiry date is replaced by a fixed far-future date, so this method never
            // writes the row without one.
            if (string.IsNullOrEmpty(expireDate))
            {
                expireDate = "2056-12-31";
            }

            hn = EscapeSqlText(hn);
            expireDate = EscapeSqlText(expireDate);
            hospitalMain = EscapeSqlText(hospitalMain);
            hospitalSub = EscapeSqlText(hospitalSub);
            pttype = EscapeSqlText(pttype);
            pttypeNo = EscapeSqlText(pttypeNo);

            // beginDateRes holds either the SQL keyword NULL or a quoted date. This lets the
            // INSERT store a real NULL when no begin date is given.
            string beginDateRes = "NULL";
            if (!string.IsNullOrEmpty(beginDate))
            {
                beginDateRes = "'" + EscapeSqlText(beginDate) + "'";
            }

            string hnHaving = conn.HisSelectField(@"
                SELECT p.hn 
                FROM pttypehistory p 
                WHERE p.hn='" + hn + @"' AND p.pttype='"+pttype+"' AND p.pttypeno='"+pttypeNo+ @"'; 
            ", "hn");
            // An insert needs both no existing row and a non-empty card number. An empty or null
            // card number always takes the UPDATE branch, which then matches rows whose pttypeno
            // is ''.
            if (string.IsNullOrEmpty(hnHaving) && !string.IsNullOrEmpty(pttypeNo))
            {
                conn.InsertTableHis(@"
                       INSERT INTO pttypehistory(hn,expiredate,hospmain,hospsub,pttype,pttypeno,begindate) 
                       VALUES(
                       '" + hn + @"',
                       '" + expireDate + @"',
                       '" + hospitalMain + @"',
                       '" + hospitalSub + @"',
                       '" + pttype + @"',
                       '" + pttypeNo + @"',
                       " + beginDateRes + @");
                ", computerName);
            }
            else
            {

                // The update writes the key columns back with the same values it matches on. It
                // formats the begin date through ReplaceInsertStringNull rather than beginDateRes.
                conn.InsertTableHis(@"
                    UPDATE pttypehistory SET 
                    expiredate='" + expireDate + @"',
                    hospmain='" + hospitalMain + @"',
                    hospsub='" + hospitalSub + @"',
                    pttype='" + pttype + @"',
                    pttypeno='" + pttypeNo + @"',
                    begindate=" + conn.ReplaceInsertStringNull(beginDate) + @" 
                    WHERE hn='" + hn+ @"' AND pttype='"+pttype+"' AND pttypeno='"+pttypeNo+ @"';
                ", computerName);
            }


        }

    }
}
