/*
 * Describes an insurance type row from pttype and loads it by code. GetPttypeByPttypeCode fills
 * most properties from one row, restricted to types marked isuse='Y'. The two string lookups fetch
 * only the name or the hipdata_code and apply no isuse filter. Every lookup escapes the code
 * through EscapeSqlValue before building the SQL.
 */
using System;
using System.Data;

namespace SharedClass.His
{
    public class SharedPttype
    {
        private SharedConnectData conn = new SharedConnectData();

        private string pttypeCode;

        public string PttypeCode
        {
            get { return this.pttypeCode; }
            set { this.pttypeCode = value; }
        }

        private string pttypeName;

        public string PttypeName
        {
            get { return this.pttypeName; }
            set { this.pttypeName = value; }
        }

        private string paidst;

        public string Paidst
        {
            get { return this.paidst; }
            set { this.paidst = value; }
        }

        private string feeCode;

        public string FeeCode
        {
            get { return this.feeCode; }
            set { this.feeCode = value; }
        }
        private string feeCode2;

        public string FeeCode2
        {
            get { return this.feeCode2; }
            set { this.feeCode2 = value; }
        }

        private string feeCodePaidst;

        public string FeeCodePaidst
        {
            get { return this.feeCodePaidst; }
            set { this.feeCodePaidst = value; }
        }

        private string feeCode2Paidst;
        public string FeeCode2Paidst
        {
            get { return this.feeCode2Paidst; }
            set { this.feeCode2Paidst = value; }
        }
        private string doctorFee;
        public string DoctorFee
        {
            get { return this.doctorFee; }
            set { this.doctorFee = value; }
        }
        private string priceType;

        public string PriceType
        {
            get { return this.priceType; }
            set { this.priceType = value; }
        }

        private string pcode;

        public string Pcode
        {
            get { return this.pcode; }
            set { this.pcode = value; }
        }

        private string chargeDfPerday;

        public string ChargeDfPerday
        {
            get { return this.chargeDfPerday; }
            set { this.chargeDfPerday = value; }
        }

        /// <summary>
        /// Not filled by GetPttypeByPttypeCode; GetHipdataCodeByPttypeCode returns this value as a
        /// plain string instead.
        /// </summary>
        private string hipdataCode;

        public string HipdataCode
        {
            get { return this.hipdataCode; }
            set { this.hipdataCode = value; }
        }
        

        /// <summary>
        /// Returns the name even for a type no longer in use, since no isuse filter is applied.
        /// </summary>
        public string GetInsuranceNameByInsuranceCode(string insuranceCode)
        {
            return conn.HisSelectField("SELECT p.name FROM pttype p WHERE p.pttype='" + EscapeSqlValue(insuranceCode) + "';", "name");
        }
        public SharedPttype GetPttypeByPttypeCode(string pttypeCode)
        {
            SharedPttype pttype = new SharedPttype();

            // If no row matches or the query fails, every property stays null. The error is logged
            // with the method name appended.
            try
            {
                conn.dataSql = conn.HisGetDataSql("SELECT p.* FROM pttype p WHERE p.isuse='Y' AND p.pttype='" + EscapeSqlValue(pttypeCode) + "';");

                // If several rows match, the last one overwrites the earlier values.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Every column is read as text, so numeric and flag columns keep the
                    // database's string form, and a NULL column becomes an empty string.
                    pttype.PttypeCode = row["pttype"].ToString();
                    pttype.PttypeName = row["name"].ToString();
                    pttype.Paidst = row["paidst"].ToString();
                    pttype.FeeCode = row["fee_code"].ToString();
                    pttype.FeeCode2 = row["fee_code2"].ToString();
                    pttype.FeeCodePaidst = row["fee_code_paidst"].ToString();
                    pttype.FeeCode2Paidst = row["fee_code2_paidst"].ToString();
                    pttype.DoctorFee = row["doctor_fee"].ToString();
                    pttype.PriceType = row["price_type"].ToString();
                    pttype.Pcode = row["pcode"].ToString();
                    pttype.ChargeDfPerday = row["charge_df_perday"].ToString();
                }


            }
            catch(Exception ex)
            {
                conn.WriteLog(ex.ToString() +" >>> "+ "GetPttypeByPttypeCode");
            }


            return pttype;
        }

        public string GetHipdataCodeByPttypeCode(string pttypeCode)
        {
            return conn.HisSelectField("SELECT p.hipdata_code FROM pttype p WHERE p.pttype='" + EscapeSqlValue(pttypeCode) + "';", "hipdata_code");
        }

        /// <summary>
        /// Null stays null. Otherwise backslashes and single quotes are doubled, so a'b becomes
        /// a''b.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

    }
}
