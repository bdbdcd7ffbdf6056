namespace SharedClass.His
{
    public class SharedPttypeHistory
    {
        private SharedConnectData conn = new SharedConnectData();
        public void InsertPttypeHistory(string hn,string expireDate,string hospitalMain,string hospitalSub
            ,string pttype,string pttypeNo,string beginDate,string computerName)
        {
            if (string.IsNullOrEmpty(expireDate))
            {
                expireDate = "2056-12-31";
            }

            string beginDateRes = "NULL";
            if (!string.IsNullOrEmpty(beginDate))
            {
                beginDateRes = "'" + beginDate + "'";
            }

            string hnHaving = conn.HisSelectField(@"
                SELECT p.hn 
                FROM pttypehistory p 
                WHERE p.hn='" + hn + @"' AND p.pttype='"+pttype+"' AND p.pttypeno='"+pttypeNo+ @"'; 
            ", "hn");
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
