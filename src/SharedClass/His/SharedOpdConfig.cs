/*
 * Reads the hospital's code, name, hn style and province code (`hospcode.chwpart`) from
 * `opdconfig`. Both methods run nearly the same join.
 */
using System;
using System.Data;

namespace SharedClass.His
{
    public class SharedOpdConfig
    {
        private SharedConnectData conn = new SharedConnectData();
        private string hospitalCode { get; set; }
        private string hospitalName { get; set; }
        private string provinceCode { get; set; }
        private string hnStyle { get; set; }

        public string HospitalCode
        {
            get { return hospitalCode; }
            set { hospitalCode = value; }
        }

        public string HospitalName
        {
            get { return hospitalName; }
            set { hospitalName = value; }
        }

        public string ProvinceCode
        {
            get { return provinceCode; }
            set { provinceCode = value; }
        }

        public string HnStyle
        {
            get { return hnStyle; }
            set { hnStyle = value; }
        }

        /// <summary>
        /// Same as `GetOpdConfig` minus `HnStyle`.
        /// </summary>
        public SharedOpdConfig GetHospiatal()
        {
            SharedOpdConfig item = new SharedOpdConfig();
            try
            {
                // The INNER JOIN returns nothing if the configured hospital code has no `hospcode`
                // row, leaving all properties null. With several config rows the last one wins.
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.hospitalcode,o.hospitalname,h.chwpart FROM opdconfig o INNER JOIN hospcode h ON h.hospcode=o.hospitalcode;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.HospitalCode = row["hospitalcode"].ToString();
                    item.HospitalName = row["hospitalname"].ToString();
                    item.ProvinceCode = row["chwpart"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        public SharedOpdConfig GetOpdConfig()
        {
            SharedOpdConfig item = new SharedOpdConfig();
            try
            {
                // Same join as `GetHospiatal` plus `hn_style`, so the same empty result applies
                // when `hospcode` has no match.
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.hospitalcode,o.hospitalname,o.hn_style,h.chwpart FROM opdconfig o INNER JOIN hospcode h ON h.hospcode=o.hospitalcode ;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.HospitalCode = row["hospitalcode"].ToString();
                    item.HospitalName = row["hospitalname"].ToString();
                    item.ProvinceCode = row["chwpart"].ToString();
                    item.HnStyle = row["hn_style"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }
    }
}
