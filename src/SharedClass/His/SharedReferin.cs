/*
 * Fetches the most recent referral for a hospital number that has an expiry date. It also reads
 * the insurance type and its name through that visit's vn_stat and pttype rows. Dates are
 * formatted as yyyy-MM-dd text in SQL, and this includes today's date in Date, taken from the
 * database clock rather than the local one.
 */
using System;
using System.Data;

namespace SharedClass.His
{
    class SharedReferin
    {
        private SharedConnectData conn = new SharedConnectData();

        private string pttype;

        public string Pttype
        {
            get { return this.pttype; }
            set { this.pttype = value; }
        }
        private string pttypeName;

        public string PttypeName
        {
            get { return this.pttypeName; }
            set { this.pttypeName = value; }
        }
        private string expireDate;

        public string ExpireDate
        {
            get { return this.expireDate; }
            set { this.expireDate = value; }
        }

        private string hn;

        public string Hn
        {
            get { return this.hn; }
            set { this.hn = value; }
        }

        private string referDate;

        public string ReferDate
        {
            get { return this.referDate; }
            set { this.referDate = value; }
        }

        private string date;

        public string Date
        {
            get { return this.date; }
            set { this.date = value; }
        }

        /// <summary>
        /// The inner joins drop referrals whose visit has no vn_stat row or whose type has no
        /// pttype row. The expiry is not compared with today here, so a past expiry is still
        /// returned. With no match, or on an error, the object's properties stay null.
        /// </summary>
        public SharedReferin GetReferin(string hn)
        {
            SharedReferin sharedRefer = new SharedReferin();
            try
            {

                conn.dataSql = conn.HisGetDataSql(@"SELECT r.* ,v.pttype,p.name AS _pttype_name,
                    DATE_FORMAT(r.expire_date,'%Y-%m-%d') AS _expire_date,
                    DATE_FORMAT(r.refer_date,'%Y-%m-%d') AS _refer_date,
                    DATE_FORMAT(CURDATE(),'%Y-%m-%d') AS _date
                    FROM referin r 
                    INNER JOIN vn_stat v ON v.vn=r.vn
                    INNER JOIN pttype p ON p.pttype=v.pttype
                    WHERE r.hn='" + (hn ?? "").Replace("\\", "\\\\").Replace("'", "''") + @"' AND r.has_expire_date='Y' 
                    -- AND r.expire_date>=CURDATE()
                    ORDER BY r.vn DESC LIMIT 1;");

                // ORDER BY vn DESC LIMIT 1 leaves at most one row: the referral with the highest
                // visit number.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedRefer.Hn = row["hn"].ToString();
                    sharedRefer.Pttype = row["pttype"].ToString();
                    sharedRefer.PttypeName = row["_pttype_name"].ToString();
                    sharedRefer.ExpireDate = row["_expire_date"].ToString();
                    sharedRefer.ReferDate = row["_refer_date"].ToString();
                    sharedRefer.Date = row["_date"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedRefer;
        }
    }
}
