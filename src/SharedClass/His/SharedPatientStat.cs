namespace SharedClass.His
{
    public class SharedPatientStat
    {
        private SharedConnectData conn = new SharedConnectData();
        public void InsertPatientStat(string hn, string vn, string computerName)
        {
                SharedOvst sharedOvst = new SharedOvst();
                sharedOvst = sharedOvst.GetLastVisitByHn(hn, vn);

                string hnHaving = conn.HisSelectField("SELECT s.hn FROM patient_stat s WHERE s.hn='" + hn + "'; ", "hn");
                if (string.IsNullOrEmpty(hnHaving))
                {
                    conn.InsertTableHis(@"
                  INSERT INTO patient_stat(hn,last_vn,last_an) VALUES(
                  '" + hn + @"',
                  '" + sharedOvst.VnLast + @"',
                  '" + sharedOvst.An + @"');", computerName);
                }
                else
                {
                    conn.InsertTableHis(@"UPDATE patient_stat SET  
                    last_vn='" + sharedOvst.VnLast + @"',
                    last_an='" + sharedOvst.An + @"' 
                    WHERE hn='" + hn + "'; "
                                , computerName);
                }
        }

    }
}
