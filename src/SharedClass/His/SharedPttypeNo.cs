/*
 * Maintains a patient's insurance card rows in pttypeno, one per hospital number and insurance
 * type. Insert creates or updates that row, and an empty card number defaults to the value from
 * SharedPatient.GetCidByHn. Afterwards it may reset the patient's current insurance type through
 * SharedPatient.UpdatePttypeByHn, depending on the insurance payment setting.
 */
namespace SharedClass.His
{
    public class SharedPttypeNo
    {
        private SharedConnectData conn = new SharedConnectData();

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Looks at the card with the latest expiry date. It returns 'N' while that expiry is after
        /// today and 'Y' otherwise. A NULL expiry also yields 'Y', because the comparison is not
        /// true.
        /// </summary>
        public string GetExpireDateByHn(string hn)
        {

            return conn.HisSelectField(
                "SELECT if(p.expiredate > curdate(),'N','Y') AS expiredate FROM pttypeno p where p.hn = '" + EscapeSql(hn) + "' order by p.expiredate desc limit 1;"
                , "expiredate");
        }

        public void Insert(string computerName, string hn, string pttype, string expireDate,
             string pttypeNo, string beginDate, string hospMain, string hospSub, string insuranceCodeCheck)
        {

            // The existence check runs before pttypeNo is defaulted and matches only hospital
            // number and type, so an update can change the stored card number.
            string pttypeHaving = conn.HisSelectField(
               "SELECT p.pttype FROM pttypeno p WHERE p.hn='" + EscapeSql(hn) + "' AND p.pttype='" + EscapeSql(pttype) + "'; ", "pttype");

            SharedPatient sharedPatient = new SharedPatient();
            string cid = sharedPatient.GetCidByHn(hn);

            if (string.IsNullOrEmpty(pttypeNo))
            {
                pttypeNo = cid;
            }

            if (string.IsNullOrEmpty(pttypeHaving))
            {
                // A value from conn.GetUuId goes into hos_guid only when a row is inserted;
                // updates keep the existing one.
                string uuid = conn.GetUuId();
                conn.InsertTableHis(@"INSERT INTO pttypeno(hn, expiredate, pttype, pttypeno, begindate, hospmain, hospsub, hos_guid) VALUES(
                    '" + EscapeSql(hn) + @"',
                    " + conn.ReplaceInsertStringNull(expireDate) + @",
                    '" + EscapeSql(pttype) + @"',
                    '" + EscapeSql(pttypeNo) + @"',
                    " + conn.ReplaceInsertStringNull(beginDate) + @",
                    '" + EscapeSql(hospMain) + @"',
                    '" + EscapeSql(hospSub) + @"',
                    '" + uuid + @"');", computerName);
            }
            else
            {
                conn.InsertTableHis(@"UPDATE pttypeno SET 
                    expiredate=" + conn.ReplaceInsertStringNull(expireDate) + @",
                    pttypeno='" + EscapeSql(pttypeNo) + @"',
                    begindate=" + conn.ReplaceInsertStringNull(beginDate) + @",
                    hospmain='" + EscapeSql(hospMain) + @"',
                    hospsub='" + EscapeSql(hospSub) + @"'
                    WHERE hn='" + EscapeSql(hn) + "' AND pttype='" + EscapeSql(pttype) + @"'; 
                ", computerName);
            }


            SharedClass.MivoLio.SharedSystemSetting sharedSystemSetting2 = new MivoLio.SharedSystemSetting();
            // The stored insurance payment setting is compared with insuranceCodeCheck. When a
            // check code is given and differs from the setting, the patient's type is set to that
            // code: for example, setting 'A' with check 'B' updates the patient to 'B'.
            string insurancePayment = sharedSystemSetting2.GetInsurancePayment();

            //เปลี่ยนสิทธิ์รองแล้วให้กลับไปเป็นสิทธิ์หลักเพราะว่าการทำงานที่เราดึงสิทธิ์หลักเป็นหลัก
            if (!string.IsNullOrEmpty(insuranceCodeCheck) && insurancePayment != insuranceCodeCheck)
            {
                sharedPatient.UpdatePttypeByHn(hn, insuranceCodeCheck);
            }


        }


    }
}
