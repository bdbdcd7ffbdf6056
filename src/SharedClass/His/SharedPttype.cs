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

        private string hipdataCode;

        public string HipdataCode
        {
            get { return this.hipdataCode; }
            set { this.hipdataCode = value; }
        }
        

        public string GetInsuranceNameByInsuranceCode(string insuranceCode)
        {
            string result = conn.HisSelectField("SELECT p.name FROM pttype p WHERE p.pttype='" + EscapeSqlValue(insuranceCode) + "';", "name");

            return result;
        }
        public SharedPttype GetPttypeByPttypeCode(string pttypeCode)
        {
            SharedPttype ls = new SharedPttype();

            try
            {
                conn.dataSql = conn.HisGetDataSql("SELECT p.* FROM pttype p WHERE p.isuse='Y' AND p.pttype='" + EscapeSqlValue(pttypeCode) + "';");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    ls.PttypeCode = row["pttype"].ToString();
                    ls.PttypeName = row["name"].ToString();
                    ls.Paidst = row["paidst"].ToString();
                    ls.FeeCode = row["fee_code"].ToString();
                    ls.FeeCode2 = row["fee_code2"].ToString();
                    ls.FeeCodePaidst = row["fee_code_paidst"].ToString();
                    ls.FeeCode2Paidst = row["fee_code2_paidst"].ToString();
                    ls.DoctorFee = row["doctor_fee"].ToString();
                    ls.PriceType = row["price_type"].ToString();
                    ls.Pcode = row["pcode"].ToString();
                    ls.ChargeDfPerday = row["charge_df_perday"].ToString();
                }


            }
            catch(Exception ex)
            {
                conn.WriteLog(ex.ToString() +" >>> "+ "GetPttypeByPttypeCode");
            }


            return ls;
        }

        public string GetHipdataCodeByPttypeCode(string pttypeCode)
        {
            string hipdataCode = conn.HisSelectField("SELECT p.hipdata_code FROM pttype p WHERE p.pttype='" + EscapeSqlValue(pttypeCode) + "';", "hipdata_code");

            return hipdataCode;
        }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

    }
}
