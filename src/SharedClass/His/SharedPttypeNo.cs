namespace SharedClass.His
{
    public class SharedPttypeNo
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetExpireDateByHn(string hn)
        {

            string expireDate = conn.HisSelectField(
                "SELECT if(p.expiredate > curdate(),'N','Y') AS expiredate FROM pttypeno p where p.hn = '" + hn + "' order by p.expiredate desc limit 1;"
                , "expiredate");

            return expireDate;
        }

        public void Insert(string computerName, string hn, string pttype, string expireDate,
             string pttypeNo, string beginDate, string hospMain, string hospSub, string insuranceCodeCheck)
        {

            string pttypeHaving = conn.HisSelectField(
               "SELECT p.pttype FROM pttypeno p WHERE p.hn='" + hn + "' AND p.pttype='" + pttype + "'; ", "pttype");

            SharedPatient sharedPatient = new SharedPatient();
            string cid = sharedPatient.GetCidByHn(hn);

            if (string.IsNullOrEmpty(pttypeNo))
            {
                pttypeNo = cid;
            }

            if (string.IsNullOrEmpty(pttypeHaving))
            {
                string uuid = conn.GetUuId();
                conn.InsertTableHis(@"INSERT INTO pttypeno(hn, expiredate, pttype, pttypeno, begindate, hospmain, hospsub, hos_guid) VALUES(
                    '" + hn + @"',
                    " + conn.ReplaceInsertStringNull(expireDate) + @",
                    '" + pttype + @"',
                    '" + pttypeNo + @"',
                    " + conn.ReplaceInsertStringNull(beginDate) + @",
                    '" + hospMain + @"',
                    '" + hospSub + @"',
                    '" + uuid + @"');", computerName);
            }
            else
            {
                conn.InsertTableHis(@"UPDATE pttypeno SET 
                    expiredate=" + conn.ReplaceInsertStringNull(expireDate) + @",
                    pttypeno='" + pttypeNo + @"',
                    begindate=" + conn.ReplaceInsertStringNull(beginDate) + @",
                    hospmain='" + hospMain + @"',
                    hospsub='" + hospSub + @"'
                    WHERE hn='" + hn + "' AND pttype='" + pttype + @"'; 
                ", computerName);
            }


            SharedClass.MivoLio.SharedSystemSetting sharedSystemSetting2 = new MivoLio.SharedSystemSetting();
            string insurancePayment = sharedSystemSetting2.GetInsurancePayment();

            //เปลี่ยนสิทธิ์รองแล้วให้กลับไปเป็นสิทธิ์หลักเพราะว่าการทำงานที่เราดึงสิทธิ์หลักเป็นหลัก
            if (!string.IsNullOrEmpty(insuranceCodeCheck) && insurancePayment != insuranceCodeCheck)
            {
                sharedPatient.UpdatePttypeByHn(hn, insuranceCodeCheck);
            }


        }


    }
}
