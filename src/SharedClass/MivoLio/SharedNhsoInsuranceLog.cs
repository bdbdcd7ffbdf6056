/*
 * Reads and writes the single log row that holds a patient's insurance check, keyed by HN in
 * nhso_insurance_log, and answers whether an insurance code is a civil-servant type. Each instance
 * owns its own SharedConnectData, and every query goes through it with values passed through
 * EscapeSql before being concatenated into SQL. InsertNhsoInsuranceLog first adjusts the passed
 * SharedNhso according to conn.HospitalCode and the insurance code, then deletes the HN's existing
 * row and inserts a new one. The read methods loop over every returned row and overwrite one
 * result object, so the last row wins. Exceptions in the read methods are written to
 * conn.WriteLog, and an empty or partly filled object is returned.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// The properties mirror columns of nhso_insurance_log plus looked-up names (InsuranceName,
    /// HospitalMainName, HospitalSubName). The same class serves both as the data row and as the
    /// service whose methods return new instances of it.
    /// </summary>
    public class SharedNhsoInsuranceLog
    {
        /// <summary>
        /// Every read method overwrites conn.dataSql, so rows must be consumed before the next
        /// query on the same instance.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        private string hn;
        private string mainInscl;
        private string subInscl;
        private string hospitalMain;
        private string hospitalSub;
        private string hospitalMainOp;
        private string startDate;
        private string expireDate;
        private string cardId;
        private string province;
        private string aumphurName;
        private string tumbonName;
        private string moo;
        private string insuranceCode;
        private string insuranceName;
        private string messageLog;
        private string hospitalMainName;
        private string hospitalSubName;
        private string insuranceInProvince;
        private string insuranceCodeChange;
        private string insuranceCodeCheck;

        public string Hn { get => hn; set => hn = value; }
        public string MainInscl { get => mainInscl; set => mainInscl = value; }
        public string SubInscl { get => subInscl; set => subInscl = value; }
        public string HospitalMain { get => hospitalMain; set => hospitalMain = value; }
        public string HospitalSub { get => hospitalSub; set => hospitalSub = value; }
        public string HospitalMainOp { get => hospitalMainOp; set => hospitalMainOp = value; }
        public string StartDate { get => startDate; set => startDate = value; }
        public string ExpireDate { get => expireDate; set => expireDate = value; }
        public string CardId { get => cardId; set => cardId = value; }
        public string Province { get => province; set => province = value; }
        public string AumphurName { get => aumphurName; set => aumphurName = value; }
        public string TumbonName { get => tumbonName; set => tumbonName = value; }
        public string Moo { get => moo; set => moo = value; }
        public string InsuranceCode { get => insuranceCode; set => insuranceCode = value; }
        public string MessageLog { get => messageLog; set => messageLog = value; }
        public string HospitalMainName { get => hospitalMainName; set => hospitalMainName = value; }
        public string HospitalSubName { get => hospitalSubName; set => hospitalSubName = value; }
        public string InsuranceName { get => insuranceName; set => insuranceName = value; }
        public string InsuranceInProvince { get => insuranceInProvince; set => insuranceInProvince = value; }
        public string InsuranceCodeChange { get => insuranceCodeChange; set => insuranceCodeChange = value; }
        public string InsuranceCodeCheck { get => insuranceCodeCheck; set => insuranceCodeCheck = value; }

        /// <summary>
        /// Null and empty values pass through unchanged, and C# concatenation turns null into
        /// nothing, so such values reach the query as ''. Other values are escaped by
        /// MySqlHelper.EscapeString.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// Builds the insurance summary for one HN. A row whose insurance_code equals the
        /// configured insurance-payment code fills only a reduced set of fields. Any other row
        /// fills every column plus hospital names looked up by code. With no rows, an empty
        /// instance is returned.
        /// </summary>
        public SharedNhsoInsuranceLog GetNhsoInsuranceLogByHn(string hn)
        {
            SharedNhsoInsuranceLog sharedNhsoInsuranceLog = new SharedNhsoInsuranceLog();
            SharedPttype sharedPttype = new SharedPttype();
            SharedOpdConfig sharedOpdConfig = new SharedOpdConfig();
            SharedPatient sharedPatient = new SharedPatient();
            try
            {
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();

                // The value is read once before the loop. A value of "1" makes payment-code rows
                // also copy hospital_main_op and take CardId from the patient table.
                string status = sharedSystemSetting.GetStatus("insurance_payment");


                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT n.* FROM nhso_insurance_log n WHERE n.hn='" + EscapeSql(hn) + "'; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // This is a plain string comparison, so the configured code must match the
                    // column exactly, including any leading zero.
                    if (sharedSystemSetting.GetInsurancePayment() == r["insurance_code"].ToString())
                    {
                        sharedNhsoInsuranceLog.Hn = r["hn"].ToString();

                        sharedNhsoInsuranceLog.InsuranceCode = r["insurance_code"].ToString();
                        sharedNhsoInsuranceLog.InsuranceName = sharedPttype.GetInsuranceNameByInsuranceCode(r["insurance_code"].ToString());
                        sharedNhsoInsuranceLog.MessageLog = r["message_log"].ToString();
                        // Payment-code rows get the fixed value "N" instead of the stored
                        // insurance_in_province column.
                        sharedNhsoInsuranceLog.InsuranceInProvince = "N";
                        sharedNhsoInsuranceLog.InsuranceCodeChange = r["insurance_code_change"].ToString();
                        sharedNhsoInsuranceLog.HospitalMain = r["hospital_main"].ToString();
                        sharedNhsoInsuranceLog.HospitalSub = r["hospital_sub"].ToString();
                        sharedNhsoInsuranceLog.CardId = r["card_id"].ToString();
                        sharedNhsoInsuranceLog.StartDate = r["start_date"].ToString();
                        sharedNhsoInsuranceLog.ExpireDate = r["expire_date"].ToString();
                        if (status == "1")
                        {
                            sharedNhsoInsuranceLog.HospitalMain = r["hospital_main"].ToString();
                            sharedNhsoInsuranceLog.HospitalSub = r["hospital_sub"].ToString();
                            sharedNhsoInsuranceLog.HospitalMainOp = r["hospital_main_op"].ToString();
                            // Overrides the card_id assigned above with the CID from the patient
                            // record for this HN.
                            sharedNhsoInsuranceLog.CardId = sharedPatient.GetCidByHn(hn);
                        }
                    }
                    else
                    {

                        // HospitalMain depends on conn.HospitalCode. For 11261 it uses
                        // hospital_main_op when that is non-empty. For 10702 it uses hospital_main
                        // for codes 34, 40 and 89 and hospital_main_op otherwise. For 27980 it
                        // uses hospital_main_op for every code except 09. Anything else uses
                        // hospital_main. For example, at 10702 with code 12, HospitalMain is
                        // hospital_main_op even when that column is empty.
                        if (conn.HospitalCode == "11261" && !string.IsNullOrEmpty(r["hospital_main_op"].ToString()))
                        {
                            sharedNhsoInsuranceLog.HospitalMain = r["hospital_main_op"].ToString();
                        }
                        else if (conn.HospitalCode == "10702")
                        {
                            if (r["insurance_code"].ToString() == "34" || r["insurance_code"].ToString() == "40" || r["insurance_code"].ToString() == "89")
                            {
                                sharedNhsoInsuranceLog.HospitalMain = r["hospital_main"].ToString();
                            }
                            else
                            {
                                sharedNhsoInsuranceLog.HospitalMain = r["hospital_main_op"].ToString();
                            }
                        }
                        else if (conn.HospitalCode == "27980" && r["insurance_code"].ToString() != "09")
                        {
                            sharedNhsoInsuranceLog.HospitalMain = r["hospital_main_op"].ToString();
                        }
                        else
                        {
                            sharedNhsoInsuranceLog.HospitalMain = r["hospital_main"].ToString();
                        }

                        sharedNhsoInsuranceLog.Hn = r["hn"].ToString();
                        sharedNhsoInsuranceLog.MainInscl = r["main_inscl"].ToString();
                        sharedNhsoInsuranceLog.SubInscl = r["sub_inscl"].ToString();
                        sharedNhsoInsuranceLog.HospitalSub = r["hospital_sub"].ToString();
                        sharedNhsoInsuranceLog.HospitalMainOp = r["hospital_main_op"].ToString();
                        sharedNhsoInsuranceLog.StartDate = r["start_date"].ToString();
                        sharedNhsoInsuranceLog.ExpireDate = r["expire_date"].ToString();
                        sharedNhsoInsuranceLog.CardId = r["card_id"].ToString();
                        sharedNhsoInsuranceLog.Province = r["province"].ToString();
                        sharedNhsoInsuranceLog.AumphurName = r["aumphur_name"].ToString();
                        sharedNhsoInsuranceLog.TumbonName = r["tumbon_name"].ToString();
                        // Assigns the backing field directly, which has the same effect as setting
                        // Moo.
                        sharedNhsoInsuranceLog.moo = r["moo"].ToString();
                        sharedNhsoInsuranceLog.InsuranceCode = r["insurance_code"].ToString();
                        sharedNhsoInsuranceLog.InsuranceName = sharedPttype.GetInsuranceNameByInsuranceCode(r["insurance_code"].ToString());
                        sharedNhsoInsuranceLog.MessageLog = r["message_log"].ToString();
                        SharedHospCode sharedHospCode = new SharedHospCode();

                        // The name lookups use the raw hospital_main and hospital_sub columns,
                        // even when HospitalMain was taken from hospital_main_op above. Each
                        // lookup result replaces sharedHospCode, and the next call is made on that
                        // returned instance.
                        sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(r["hospital_main"].ToString());
                        sharedNhsoInsuranceLog.HospitalMainName = sharedHospCode.HospitalFullname;

                        sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(r["hospital_sub"].ToString());
                        sharedNhsoInsuranceLog.HospitalSubName = sharedHospCode.HospitalFullname;
                        // Only non-payment rows carry the stored insurance_in_province and
                        // insurance_code_check.
                        sharedNhsoInsuranceLog.InsuranceInProvince = r["insurance_in_province"].ToString();
                        sharedNhsoInsuranceLog.InsuranceCodeChange = r["insurance_code_change"].ToString();
                        sharedNhsoInsuranceLog.InsuranceCodeCheck = r["insurance_code_check"].ToString();
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller gets whatever fields were
                // set before the failure.
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoInsuranceLog;
        }

        /// <summary>
        /// Looks up sub_inscl for the code in nhso_insurance and returns true only on an exact,
        /// case-sensitive match with the list below. An unknown code, an empty sub_inscl or a query
        /// error gives false. This list is wider than the one in CivilServantRights: sub_inscl "71"
        /// gives true here but false there.
        /// </summary>
        public bool GetCivilServantRights(string pttypeCode)
        {
            bool boolCivil = false;
            try
            {
                string subInscl = conn.PeldevioSelectField("SELECT n.sub_inscl FROM nhso_insurance n where n.insurance_code = '" + EscapeSql(pttypeCode) + "';", "sub_inscl");

                string[] subInsclTmp = new string[] {"B1","B2","B3","B4","B5","B6",
                                                    "C1","C2","C3","C4","C5","C6",
                                                    "O1","O2","O3","O4","O5","71",
                                                    "72","73","74","75","76","77",
                                                    "81","82","83","84","85","86",
                                                    "87","88","89","90","91","94",
                                                    "95","96","L1","L2","L3","L4",
                                                    "L5","L6","S1","S2","S3","P1",
                                                    "P2","P3"};
                if (!String.IsNullOrEmpty(subInscl))
                {
                    foreach (string s in subInsclTmp)
                    {
                        if (subInscl == s)
                        {
                            boolCivil = true;
                            break;
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return boolCivil;
        }

        /// <summary>
        /// A lighter lookup that fills only InsuranceCode, InsuranceName, HospitalMainName and
        /// HospitalSubName. Hn and the hospital codes themselves stay unset on the result.
        /// </summary>
        public SharedNhsoInsuranceLog GetNhsoInsuranceLogHospitalByHn(string hn)
        {
            SharedNhsoInsuranceLog sharedNhsoInsuranceLog = new SharedNhsoInsuranceLog();
            SharedHospCode sharedHospCode = new SharedHospCode();
            SharedPttype sharedPttype = new SharedPttype();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT n.* FROM nhso_insurance_log n WHERE n.hn='" + EscapeSql(hn) + "'; ");


                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedNhsoInsuranceLog.InsuranceCode = r["insurance_code"].ToString();
                    sharedNhsoInsuranceLog.InsuranceName = sharedPttype.GetInsuranceNameByInsuranceCode(r["insurance_code"].ToString());

                    // sharedHospCode is replaced by each lookup result and reused to make the next
                    // lookup.
                    sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(r["hospital_main"].ToString());
                    sharedNhsoInsuranceLog.HospitalMainName = sharedHospCode.HospitalFullname;

                    sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(r["hospital_sub"].ToString());
                    sharedNhsoInsuranceLog.HospitalSubName = sharedHospCode.HospitalFullname;
                }



            }
            catch (Exception ex)
            { conn.WriteLog(ex.ToString()); }

            return sharedNhsoInsuranceLog;

        }

        /// <summary>
        /// The SQL yields "N" when expire_date is after today. It yields "Y" when expire_date is
        /// today, earlier or NULL, because a NULL comparison makes the IF take its else branch. On
        /// "Y", the method returns whatever SharedPttypeNo.GetExpireDateByHn gives for the HN. With
        /// no log row, it returns what PeldevioSelectField gives for no match.
        /// </summary>
        public string GetStatusExpireDate(string hn)
        {
            SharedPttypeNo sharedPttypeNo = new SharedPttypeNo();
            string statusExpireDate = "";
            try
            {
                statusExpireDate = conn.PeldevioSelectField("SELECT if(n.expire_date > curdate(),'N','Y') AS expiredate FROM nhso_insurance_log n where n.hn = '" + EscapeSql(hn) + "';", "expiredate");
                if (statusExpireDate == "Y")
                {
                    statusExpireDate = sharedPttypeNo.GetExpireDateByHn(hn);

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return statusExpireDate;
        }

        /// <summary>
        /// Uses the same lookup and exact match as GetCivilServantRights, but with a shorter list
        /// that also holds O7 and L9. InsertNhsoInsuranceLog uses this one for conn.HospitalCode
        /// 11188.
        /// </summary>
        public bool CivilServantRights(string pttypeCode)
        {
            bool boolCivil = false;
            try
            {
                string subInscl = conn.PeldevioSelectField("SELECT n.sub_inscl FROM nhso_insurance n where n.insurance_code = '" + EscapeSql(pttypeCode) + "';", "sub_inscl");

                string[] civilServantSubInscls = new string[] {"B1","B2","B3","B4","B5","B6",
                    "C1","C2","C3","C4","C5","C6",
                    "O1","O2","O3","O4","O5","O7",
                    "L1","L2","L3","L4","L5","L6","L9"};
                if (!String.IsNullOrEmpty(subInscl))
                {
                    foreach (string s in civilServantSubInscls)
                    {
                        if (subInscl == s)
                        {
                            boolCivil = true;
                            break;
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return boolCivil;
        }

        /// <summary>
        /// Replaces the HN's log row with data from a SharedNhso, and does nothing when hn is null
        /// or empty. It mutates the passed sharedNhso (Cardid, Hmain, Hsub), so the caller sees the
        /// adjusted values afterwards. The site rules run first, and the fallback to the configured
        /// hospital code then fills only what is still empty.
        /// </summary>
        public void InsertNhsoInsuranceLog(string hn, SharedNhso sharedNhso, string insuranceCode, string messageLog
            , string insuranceInProvince, string Hmain, string Hsub)
        {
            if (!string.IsNullOrEmpty(hn))
            {
                SharedClassTod sharedClassTod = new SharedClassTod();
                SharedPatient sharedPatient = new SharedPatient();
                // The patient's CID is read once here, then reused as the default card id and by
                // the 10826 rule.
                string pCid = sharedPatient.GetCidByHn(hn);
                if (string.IsNullOrEmpty(sharedNhso.Cardid))
                {
                    sharedNhso.Cardid = pCid;
                }
                string startDate = sharedNhso.StartDate;
                // An 8-character value is treated as yyyyMMdd and rewritten as yyyy-MM-dd, with
                // 543 subtracted from a year above 2100. For example, year part 2600 is written as
                // 2057. Any other length is stored unchanged. A non-numeric year part makes
                // int.Parse throw, and nothing here catches it.
                if (!string.IsNullOrEmpty(sharedNhso.StartDate) && sharedNhso.StartDate.Length == 8)
                {
                    int year = int.Parse(sharedNhso.StartDate.Substring(0, 4));
                    if (year > 2100)
                    {
                        year = year - 543;
                    }
                    startDate = string.Format("{0}-{1}-{2}", year, sharedNhso.StartDate.Substring(4, 2), sharedNhso.StartDate.Substring(6, 2));

                }
                SharedOpdConfig sharedOpdConfig;
                SharedOvst sharedOvst = new SharedOvst();
                string pttype = sharedOvst.GetPttypeLatestByHn(hn);

                // Each of the following blocks tests a different conn.HospitalCode, so at most one
                // of them changes sharedNhso on a given installation.
                if (conn.HospitalCode == "11188" && CivilServantRights(insuranceCode))
                {
                    sharedNhso.Hmain = "11188";
                    sharedNhso.Hsub = "11188";
                }

                if (conn.HospitalCode == "10821")
                {
                    // For these codes, Hsub copies Hmain and Cardid is re-read from the patient
                    // record, replacing any card id that came in sharedNhso.
                    if (insuranceCode == "09" || insuranceCode == "10" || insuranceCode == "A1")
                    {
                        sharedNhso.Hsub = sharedNhso.Hmain;
                        sharedNhso.Cardid = sharedPatient.GetCidByHn(hn);
                    }

                }

                if (conn.HospitalCode == "27979" || conn.HospitalCode == "28843" || conn.HospitalCode == "25017")
                {
                    if (sharedNhso.MainInscl == "UCS" || sharedNhso.MainInscl == "WEL")
                    {
                        // HmainOp replaces Hmain even when HmainOp is empty; if Hsub is also
                        // empty, the fallback below then applies.
                        sharedNhso.Hmain = sharedNhso.HmainOp;
                    }
                }
                if (conn.HospitalCode == "10987")
                {
                    if (sharedNhso.MainInscl == "LGO")
                    {
                        // Clearing both here makes the fallback below set them to the configured
                        // hospital code.
                        sharedNhso.Hmain = "";
                        sharedNhso.Hsub = "";
                    }
                }
                if (conn.HospitalCode == "28017")
                {
                    if (sharedNhso.MainInscl == "SLG" || sharedNhso.MainInscl == "SOF" || sharedNhso.MainInscl == "SSI" ||
                        sharedNhso.MainInscl == "SSS" || sharedNhso.MainInscl == "STP" || sharedNhso.MainInscl == "VSS")
                    {
                        sharedNhso.Hsub = sharedNhso.Hmain;
                    }
                }
                if (conn.HospitalCode == "13816")
                {
                    if (insuranceCode == "30" || insuranceCode == "35")
                    {
                        sharedNhso.Hsub = sharedNhso.Hmain;
                    }
                }
                if (conn.HospitalCode == "10826" && (sharedNhso.MainInscl == "SSI" || sharedNhso.MainInscl == "SSS"))
                {
                    sharedNhso.Cardid = pCid;
                }

                if (conn.HospitalCode == "11282")
                {
                    if (insuranceCode == "99" && string.IsNullOrEmpty(sharedNhso.Hmain))
                    {
                        // Here HmainOp fills Hmain only when Hmain is empty and the code is 99.
                        sharedNhso.Hmain = sharedNhso.HmainOp;
                    }
                }
                if (conn.HospitalCode == "10806" || conn.HospitalCode == "11129" || conn.HospitalCode == "10819" || conn.HospitalCode == "27978")
                {
                    if (!string.IsNullOrEmpty(sharedNhso.HmainOp))
                    {
                        // Here HmainOp replaces Hmain only when HmainOp is non-empty.
                        sharedNhso.Hmain = sharedNhso.HmainOp;
                    }
                }


                sharedOpdConfig = new SharedOpdConfig();
                sharedOpdConfig = sharedOpdConfig.GetHospiatal();
                // If both are empty, both become the code from SharedOpdConfig.GetHospiatal. If
                // only Hsub is empty, it copies Hmain. An empty Hmain with a non-empty Hsub is
                // left as it is.
                if (string.IsNullOrEmpty(sharedNhso.Hmain) && string.IsNullOrEmpty(sharedNhso.Hsub))
                {
                    sharedNhso.Hmain = sharedOpdConfig.HospitalCode;
                    sharedNhso.Hsub = sharedOpdConfig.HospitalCode;

                }
                else if (!string.IsNullOrEmpty(sharedNhso.Hmain) && string.IsNullOrEmpty(sharedNhso.Hsub))
                {
                    sharedNhso.Hsub = sharedNhso.Hmain;
                }


                // DELETE and INSERT go in one command string, so the HN's earlier row is replaced
                // rather than duplicated. insurance_code and insurance_code_check both receive
                // insuranceCode, and date and time come from the database server's clock. The
                // expire date is formatted by SharedClassTod, while the start date uses the
                // conversion above.
                conn.PeldevioSqlCommand(@"DELETE FROM nhso_insurance_log WHERE hn='" + EscapeSql(hn) + "';" +
                    "INSERT INTO nhso_insurance_log(hn, main_inscl, sub_inscl, hospital_main, hospital_sub, hospital_main_op, start_date, expire_date, card_id, province, aumphur_name, tumbon_name, moo, insurance_code, insurance_code_check,date, time,message_log,main_inscl_name,sub_inscl_name,insurance_in_province,hosmain_name) "
                    + "VALUES('" + EscapeSql(hn) + "','" + EscapeSql(sharedNhso.MainInscl) + "','" + EscapeSql(sharedNhso.SubInscl) + "','" + EscapeSql(sharedNhso.Hmain) + "','" + EscapeSql(sharedNhso.Hsub) + "','" + EscapeSql(sharedNhso.HmainOp) + "','" + EscapeSql(startDate) + "','" + EscapeSql(sharedClassTod.GetFormatDateStartAndExpireInsurance(sharedNhso.ExpDate)) + "','" + EscapeSql(sharedNhso.Cardid) + "','" + EscapeSql(sharedNhso.PrimaryProvince) + "','" + EscapeSql(sharedNhso.PrimaryAmphurName) + "','" + EscapeSql(sharedNhso.PrimaryTumbonName) + "','" + EscapeSql(sharedNhso.PrimaryMoo) + "','" + EscapeSql(insuranceCode) + "','" + EscapeSql(insuranceCode) + "',CURDATE(),CURTIME(),'" + EscapeSql(messageLog) + "','" + EscapeSql(sharedNhso.MainInsclName) + "','" + EscapeSql(sharedNhso.SubInsclName) + "','" + EscapeSql(insuranceInProvince) + "','" + EscapeSql(sharedNhso.HmainName) + "');");




            }
        }

        /// <summary>
        /// Sets insurance_code and insurance_code_change to the same new code. When the HN has no
        /// row, nothing is changed.
        /// </summary>
        public void UpdateInsuranceCodeByInsuranceCode(string hn, string insuranceCode)
        {
            conn.PeldevioSqlCommand("UPDATE nhso_insurance_log SET insurance_code='" + EscapeSql(insuranceCode) + "',insurance_code_change='" + EscapeSql(insuranceCode) + "' WHERE hn='" + EscapeSql(hn) + "'; ");
        }

        /// <summary>
        /// Runs a SELECT for the HN first and issues the UPDATE only when it returns a non-empty
        /// hn.
        /// </summary>
        public void UpdateInsuranceCodeReferByInsuranceCode(string hn, string insuranceCode)
        {
            string checkHn = conn.PeldevioSelectField(@"SELECT n.hn FROM nhso_insurance_log n WHERE n.hn='" + EscapeSql(hn) + "'; ", "hn");
            if (!string.IsNullOrEmpty(checkHn))
            {
                conn.PeldevioSqlCommand("UPDATE nhso_insurance_log SET insurance_code='" + EscapeSql(insuranceCode) + "',insurance_code_change='" + EscapeSql(insuranceCode) + "' WHERE hn='" + EscapeSql(hn) + "'; ");
            }
        }

    }
}
