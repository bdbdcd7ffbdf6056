/*
 * Loads one hospital's code, full name and province from hospcode into a new instance. If no row
 * matches, or the query throws, the returned object keeps null properties. If several rows match,
 * the last one read wins, because each row overwrites the same fields.
 */
using System;
using System.Data;

namespace SharedClass.His
{
    public class SharedHospCode
    {
        private SharedConnectData conn = new SharedConnectData();
        private string hospitalCode;
        private string hospitalFullname;
        private string province;

        public string HospitalCode { get => hospitalCode; set => hospitalCode = value; }
        public string HospitalFullname { get => hospitalFullname; set => hospitalFullname = value; }
        public string Province { get => province; set => province = value; }

        public SharedHospCode GetHospitalByHospitalCode(string hospitalCode)
        {
            SharedHospCode sharedHospCode = new SharedHospCode();
            try
            {
                // COALESCE turns a NULL hosptype into an empty string so that CONCAT still yields
                // the name. For example, with hosptype NULL and name "Central" the fullname is
                // "Central".
                conn.dataSql = conn.HisGetDataSql("SELECT h.hospcode,CONCAT(COALESCE(h.hosptype,''),h.name) AS fullname,h.chwpart FROM hospcode h WHERE h.hospcode=@p0;", hospitalCode);
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedHospCode.HospitalCode = row["hospcode"].ToString();
                    sharedHospCode.HospitalFullname = row["fullname"].ToString();
                    sharedHospCode.Province = row["chwpart"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedHospCode;
        }
    }
}
