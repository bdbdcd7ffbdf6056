/*
 * Maintains the nhso_insurance table, which maps a pair of main and sub rights codes to a local
 * insurance code, out-of-area codes, a check mode (nhso_check_id) and a hospital set. It lists,
 * validates, inserts or updates, reads, deletes and imports rows. CheckInsuranceInOrOut looks up
 * the row for an NHSO record's pair and turns the record's primary address names into codes. It
 * then picks the final code by check mode through three protected helpers, which compare the
 * record's hospitals with the local hospital from SharedOpdConfig and their provinces from
 * SharedHospCode. The result carries the chosen code and its name, a "Y"/"N" in-province flag, and
 * whether a setting was found.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedNhsoInsurance
    {
        /// <summary>
        /// Every query of an instance goes through this helper; read methods leave their last
        /// result in conn.dataSql.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        private string nhsoInsuranceId;
        private string mainInscl;
        private string subInscl;
        private string subInsclName;
        private string insuranceCode;
        private string insuranceName;
        private int nhsoCheckId;
        private string insuranceOutCode;
        private string insuranceOutProvince;
        private string insuranceSuccessCode;
        private string insuranceSuccessName;
        /// <summary>
        /// Set only by CheckInsuranceInOrOut: true when a row with a non-empty insurance_code was
        /// found for the pair, even if the check mode then falls to the default payment code.
        /// </summary>
        private bool statusSettingInsurance;
        /// <summary>
        /// Holds "Y" or "N" as set by CheckInsuranceInOrOut and its helpers.
        /// </summary>
        private string insuranceInProvince;
        /// <summary>
        /// Stored as text; InsertInsurance writes "0" for every mode except "3", which keeps its
        /// set or defaults to "1".
        /// </summary>
        private string hospitalSet;

        public string MainInscl
        {
            get
            {
                return mainInscl;
            }

            set
            {
                mainInscl = value;
            }
        }

        public string SubInscl
        {
            get
            {
                return subInscl;
            }

            set
            {
                subInscl = value;
            }
        }

        public string SubInsclName
        {
            get
            {
                return subInsclName;
            }

            set
            {
                subInsclName = value;
            }
        }

        public string InsuranceCode
        {
            get
            {
                return insuranceCode;
            }

            set
            {
                insuranceCode = value;
            }
        }

        public string InsuranceName
        {
            get
            {
                return insuranceName;
            }

            set
            {
                insuranceName = value;
            }
        }

        public int NhsoCheckId
        {
            get
            {
                return nhsoCheckId;
            }

            set
            {
                nhsoCheckId = value;
            }
        }

        public string InsuranceOutCode
        {
            get
            {
                return insuranceOutCode;
            }

            set
            {
                insuranceOutCode = value;
            }
        }

        public string InsuranceOutProvince
        {
            get
            {
                return insuranceOutProvince;
            }

            set
            {
                insuranceOutProvince = value;
            }
        }

        public string NhsoInsuranceId
        {
            get
            {
                return nhsoInsuranceId;
            }

            set
            {
                nhsoInsuranceId = value;
            }
        }

        public string InsuranceSuccessCode
        {
            get
            {
                return insuranceSuccessCode;
            }

            set
            {
                insuranceSuccessCode = value;
            }
        }

        public bool StatusSettingInsurance
        {
            get
            {
                return statusSettingInsurance;
            }

            set
            {
                statusSettingInsurance = value;
            }
        }

        public string InsuranceSuccessName
        {
            get
            {
                return insuranceSuccessName;
            }

            set
            {
                insuranceSuccessName = value;
            }
        }

        public string InsuranceInProvince
        {
            get
            {
                return insuranceInProvince;
            }

            set
            {
                insuranceInProvince = value;
            }
        }

        public string HospitalSet
        {
            get
            {
                return hospitalSet;
            }

            set
            {
                hospitalSet = value;
            }
        }

        /// <summary>
        /// Matches the search text anywhere in main_inscl, sub_inscl and insurance_name joined
        /// together. For example, main "UCS", sub "89" and name "X" give "UCS89X", so the search
        /// "S8" matches across the join. If nhso_check_id is not a whole number, int.Parse throws,
        /// the error is logged, and the rows after it are dropped.
        /// </summary>
        public List<SharedNhsoInsurance> GetNhsoInsurance(string search)
        {
            List<SharedNhsoInsurance> list = new List<SharedNhsoInsurance>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT n.* FROM nhso_insurance n WHERE CONCAT(n.main_inscl,n.sub_inscl,n.insurance_name) LIKE '%" + conn.ReplaceStringToSql(search) + "%' ORDER BY n.main_inscl,n.sub_inscl,n.insurance_name;");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedNhsoInsurance() {
                        NhsoInsuranceId = dr["nhso_insurance_id"].ToString(),
                        MainInscl = dr["main_inscl"].ToString(),
                        SubInscl = dr["sub_inscl"].ToString(),
                        SubInsclName = dr["sub_inscl_name"].ToString(),
                        InsuranceCode = dr["insurance_code"].ToString(),
                        InsuranceName = dr["insurance_name"].ToString(),
                        NhsoCheckId = int.Parse(dr["nhso_check_id"].ToString()),
                        InsuranceOutCode = dr["insurance_out_code"].ToString(),
                        InsuranceOutProvince = dr["insurance_out_province"].ToString()
                    });
                }
            }catch(Exception ex) {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Checks its inputs in order and returns the first failure's message without writing
        /// anything; an empty return means the row was saved. sub_inscl and insurance_name are not
        /// required. On an update, the duplicate test leaves out the row's own id so that saving it
        /// unchanged is not flagged.
        /// </summary>
        public string InsertInsurance(string mainInscl , string subInscl , string subInsclName , string insuranceCode , string insuranceName , string nhsoCheckId , string insuranceCodeOut , string insuranceOutProvince ,string hospitalSet ,string nhsoInsuranceId)
        {
            string alert = "";
            if (string.IsNullOrEmpty(mainInscl))
            {
                alert = "กรุณาระบุ รหัสสิทธิหลัก";
            }else if (string.IsNullOrEmpty(subInsclName)) {
                alert = "กรุณาระบุ ชื่อประเภทสิทธิย่อย";
            }else if (string.IsNullOrEmpty(insuranceCode)){
                alert = "กรุณาระบุ สิทธิในเขต";
            }else if (string.IsNullOrEmpty(nhsoCheckId))
            {
                alert = "กรุณาระบุ การเช็คสิทธิ";
            }
            else if(nhsoCheckId != "1" && string.IsNullOrEmpty(insuranceCodeOut))
            {
                alert = "กรุณาระบุ สิทธินอกเขต";
            }else if(!string.IsNullOrEmpty(conn.PeldevioSelectField("\r\n                    SELECT n.nhso_insurance_id \r\n                    FROM nhso_insurance n \r\n                    WHERE n.main_inscl='" + conn.ReplaceStringToSql(mainInscl) + "' AND n.sub_inscl='" + conn.ReplaceStringToSql(subInscl) + "' AND n.nhso_insurance_id!='" + conn.ReplaceStringToSql(nhsoInsuranceId) + "'; ", "nhso_insurance_id")))
            {
                alert = "มีรายการนี้อยู่แล้ว";
            }
            else
            {
                // Normalises the stored values by mode. Mode "1" clears both out-of-area codes and
                // sets the set to "0", and mode "3" keeps the given set or defaults it to "1". Any
                // other mode forces "0", so mode "2" with set "5" is stored with set "0".
                switch (nhsoCheckId)
                {
                    case "1":
                        insuranceCodeOut = "";
                        insuranceOutProvince = "";
                        hospitalSet = "0";
                        break;
                    case "3":
                        if (string.IsNullOrEmpty(hospitalSet))
                        {
                            hospitalSet = "1";
                        }
                        break;
                    default:
                        hospitalSet = "0";
                        break;
                }
                // An empty id means a new row; otherwise the row with that id is overwritten.
                if (string.IsNullOrEmpty(nhsoInsuranceId))
                {
                    conn.PeldevioSqlCommand("INSERT INTO nhso_insurance(main_inscl,sub_inscl,sub_inscl_name,insurance_code,insurance_name,nhso_check_id,insurance_out_code,insurance_out_province,hospital_set) VALUES('" + conn.ReplaceStringToSql(mainInscl) + "','" + conn.ReplaceStringToSql(subInscl) + "','" + conn.ReplaceStringToSql(subInsclName) + "','" + conn.ReplaceStringToSql(insuranceCode) + "','" + conn.ReplaceStringToSql(insuranceName) + "','" + conn.ReplaceStringToSql(nhsoCheckId) + "','" + conn.ReplaceStringToSql(insuranceCodeOut) + "','" + conn.ReplaceStringToSql(insuranceOutProvince) + "','" + conn.ReplaceStringToSql(hospitalSet) + "'); ");
                }
                else
                {
                    conn.PeldevioSqlCommand("UPDATE nhso_insurance SET main_inscl='" + conn.ReplaceStringToSql(mainInscl) + "',sub_inscl='" + conn.ReplaceStringToSql(subInscl) + "',sub_inscl_name='" + conn.ReplaceStringToSql(subInsclName) + "',insurance_code='" + conn.ReplaceStringToSql(insuranceCode) + "',insurance_name='" + conn.ReplaceStringToSql(insuranceName) + "',nhso_check_id='" + conn.ReplaceStringToSql(nhsoCheckId) + "',insurance_out_code='" + conn.ReplaceStringToSql(insuranceCodeOut) + "',insurance_out_province='" + conn.ReplaceStringToSql(insuranceOutProvince) + "',hospital_set='" + conn.ReplaceStringToSql(hospitalSet) + "' WHERE nhso_insurance_id='" + conn.ReplaceStringToSql(nhsoInsuranceId) + "'; ");
                    // Only mode "3" consults address rules (through
                    // GetSharedNhsoInsuranceAddressCheck in
                    // GetInsuranceInHospitalMainOrHospitalSub), so switching a row to another mode
                    // removes its address rows.
                    if (nhsoCheckId != "3")
                    {
                        SharedNhsoInsuranceAddress nhsoInsuranceAddress = new SharedNhsoInsuranceAddress();
                        nhsoInsuranceAddress.DeleteAddressByNhsoInsuranceId(nhsoInsuranceId);
                    }
                }
            }
            return alert;
        }
        /// <summary>
        /// If several rows match, each one overwrites the same object, so the last row wins. If
        /// none match, a blank instance comes back with null strings and NhsoCheckId 0. On an
        /// exception it is logged and the partly filled object is returned.
        /// </summary>
        public SharedNhsoInsurance GetNhsoByMainInsclAndSubInscl(string mainInscl , string subInscl)
        {
            SharedNhsoInsurance nhsoInsurance = new SharedNhsoInsurance();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT i.* FROM nhso_insurance i WHERE i.main_inscl='" + conn.ReplaceStringToSql(mainInscl) + "' AND sub_inscl='" + conn.ReplaceStringToSql(subInscl) + "'; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    nhsoInsurance.NhsoInsuranceId = dr["nhso_insurance_id"].ToString();
                    nhsoInsurance.MainInscl = dr["main_inscl"].ToString();
                    nhsoInsurance.SubInscl = dr["sub_inscl"].ToString();
                    nhsoInsurance.SubInsclName = dr["sub_inscl_name"].ToString();
                    nhsoInsurance.InsuranceCode = dr["insurance_code"].ToString();
                    nhsoInsurance.InsuranceName = dr["insurance_name"].ToString();
                    nhsoInsurance.NhsoCheckId = int.Parse(dr["nhso_check_id"].ToString());
                    nhsoInsurance.InsuranceOutCode = dr["insurance_out_code"].ToString();
                    nhsoInsurance.InsuranceOutProvince = dr["insurance_out_province"].ToString();
                    nhsoInsurance.HospitalSet = dr["hospital_set"].ToString();
                }
            }catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return nhsoInsurance;
        }
        /// <summary>
        /// Works like GetNhsoByMainInsclAndSubInscl but keyed on the id; an unknown id gives a
        /// blank instance.
        /// </summary>
        public SharedNhsoInsurance GetNhsoInsuranceByNhsoInsuranceId(string nhsoInsuranceId)
        {
            SharedNhsoInsurance nhsoInsurance = new SharedNhsoInsurance();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT i.* FROM nhso_insurance i WHERE i.nhso_insurance_id='" + conn.ReplaceStringToSql(nhsoInsuranceId) + "'; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    nhsoInsurance.NhsoInsuranceId = dr["nhso_insurance_id"].ToString();
                    nhsoInsurance.MainInscl = dr["main_inscl"].ToString();
                    nhsoInsurance.SubInscl = dr["sub_inscl"].ToString();
                    nhsoInsurance.SubInsclName = dr["sub_inscl_name"].ToString();
                    nhsoInsurance.InsuranceCode = dr["insurance_code"].ToString();
                    nhsoInsurance.InsuranceName = dr["insurance_name"].ToString();
                    nhsoInsurance.NhsoCheckId = int.Parse(dr["nhso_check_id"].ToString());
                    nhsoInsurance.InsuranceOutCode = dr["insurance_out_code"].ToString();
                    nhsoInsurance.InsuranceOutProvince = dr["insurance_out_province"].ToString();
                    nhsoInsurance.HospitalSet = dr["hospital_set"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return nhsoInsurance;
        }
        /// <summary>
        /// The row is read before it is deleted so that its main/sub pair is still known for
        /// removing the dependent nhso_insurance_in_area rows; for an unknown id that second call
        /// receives null codes.
        /// </summary>
        public void DeleteNhsoById(string nhsoInsuranceId)
        {
            SharedNhsoInsurance checkSharedNhso = new SharedNhsoInsurance();
            checkSharedNhso = checkSharedNhso.GetNhsoInsuranceByNhsoInsuranceId(nhsoInsuranceId);
            conn.PeldevioSqlCommand("DELETE FROM nhso_insurance WHERE nhso_insurance_id='" + conn.ReplaceStringToSql(nhsoInsuranceId) + "';");
            SharedNhsoInsuranceInArea nhsoInsuranceInArea = new SharedNhsoInsuranceInArea();
            nhsoInsuranceInArea.DeleteInsuranceByMainInsclAndSubInscl(checkSharedNhso.MainInscl, checkSharedNhso.SubInscl);
        }
        
        /// <summary>
        /// Never throws: any exception is logged and the partly filled result is returned. When no
        /// usable row exists, the result carries the system payment code with
        /// StatusSettingInsurance false.
        /// </summary>
        public SharedNhsoInsurance CheckInsuranceInOrOut(SharedNhso sharedNhso)
        {
            SharedNhsoInsurance outInsurance = new SharedNhsoInsurance();
            SharedClass.His.SharedPttype sharedPttype = new SharedClass.His.SharedPttype();
            SharedNhsoHospitalInArea sharedNhsoHospital = new SharedNhsoHospitalInArea();
            SharedSystemSetting sharedSystem = new SharedSystemSetting();
            try
            {
                // Everything starts empty, so a missing pair or a missing address leaves empty
                // codes that the later steps treat as not found.
                string nhsoInsuranceId = "" , nhsoCheckId = "" , insuranceCode = "" , insuranceOutCode = "" , outProvince = "" , hospitalSet = ""
                    , primaryProvince = "" , primaryAmphur = "" , primaryTambon = "" , primaryMoo = "" , primaryMainInscl = sharedNhso.MainInscl , primarySubInscl = sharedNhso.SubInscl;
                // Both rights codes are needed; without them insuranceCode stays empty and the
                // else branch below supplies the fallback.
                if (!string.IsNullOrEmpty(sharedNhso.MainInscl) && !string.IsNullOrEmpty(sharedNhso.SubInscl))
                {
                    conn.dataSql = conn.PeldevioGetDataSql("SELECT n.* FROM nhso_insurance n WHERE n.main_inscl='" + conn.ReplaceStringToSql(sharedNhso.MainInscl) + "' AND n.sub_inscl='" + conn.ReplaceStringToSql(sharedNhso.SubInscl) + "';");
                    foreach (DataRow dr in conn.dataSql.Rows)
                    {
                        nhsoInsuranceId = dr["nhso_insurance_id"].ToString();
                        nhsoCheckId = dr["nhso_check_id"].ToString();
                        insuranceCode = dr["insurance_code"].ToString();
                        insuranceOutCode = dr["insurance_out_code"].ToString();
                        outProvince = dr["insurance_out_province"].ToString();
                        hospitalSet = dr["hospital_set"].ToString();
                        // Address codes are resolved only when province, district and subdistrict
                        // names are all present. Only the first two characters of PrimaryProvince
                        // are used as the province code, so a shorter value makes Substring throw
                        // and the whole check ends in the catch. The district is looked up within
                        // the province, and the subdistrict within both.
                        if (!string.IsNullOrEmpty(sharedNhso.PrimaryProvince) && !string.IsNullOrEmpty(sharedNhso.PrimaryAmphurName) && !string.IsNullOrEmpty(sharedNhso.PrimaryTumbonName))
                        {
                            SharedClass.His.SharedThaiAddress sharedThaiAddress = new SharedClass.His.SharedThaiAddress();
                            SharedClass.His.SharedThaiAddress checkProvince = sharedThaiAddress.GetProvinceByCode(sharedNhso.PrimaryProvince.Substring(0, 2));
                            primaryProvince = checkProvince.ProvinceCode;
                            SharedClass.His.SharedThaiAddress checkAmphur = checkProvince.GetAumphurByAumphurName(primaryProvince, sharedNhso.PrimaryAmphurName);
                            primaryAmphur = checkAmphur.AumphurCode;
                            primaryTambon = checkAmphur.GetTambonByTambonName(primaryProvince, primaryAmphur, sharedNhso.PrimaryTumbonName).TambonCode;
                            primaryMoo = sharedNhso.PrimaryMoo;
                        }

                    }
                }
                // An empty insurance_code on the row is treated the same as having no row.
                if (!string.IsNullOrEmpty(insuranceCode))
                {
                    // Hmain takes priority; HmainOp is used only when Hmain is empty.
                    string hospitalMain = sharedNhso.Hmain;
                    if (string.IsNullOrEmpty(sharedNhso.Hmain))
                    {
                        hospitalMain = sharedNhso.HmainOp;
                    }
                    string inProvince = "N";
                    // Mode "1" always uses insurance_code as in-province, and mode "2" decides by
                    // the main hospital. Mode "3" runs the area, address and set cascade, and mode
                    // "4" decides by HmainOp alone. Any other value, including empty, uses the
                    // system payment code with "N".
                    switch (nhsoCheckId)
                    {
                        
                        case "1":
                            outInsurance.InsuranceSuccessCode = insuranceCode;
                            outInsurance.InsuranceInProvince = "Y";
                            break;
                        case "2":
                            outInsurance.InsuranceSuccessCode = GetInsuranceInHospitalMain(insuranceCode,insuranceOutCode,outProvince,hospitalMain, ref inProvince);
                            outInsurance.InsuranceInProvince = inProvince;
                            break;
                        case "3":
                                inProvince = "N";
                                outInsurance.InsuranceSuccessCode = GetInsuranceInHospitalMainOrHospitalSub(hospitalSet,insuranceCode,insuranceOutCode,outProvince,hospitalMain,sharedNhso.Hsub,nhsoInsuranceId,primaryProvince,primaryAmphur,primaryTambon,primaryMoo,primaryMainInscl,primarySubInscl,ref inProvince);
                                outInsurance.InsuranceInProvince = inProvince;
                                
                            break;
                        case "4":
                            outInsurance.InsuranceSuccessCode = GetInsuranceInHospitalHmainPo(insuranceCode, insuranceOutCode, outProvince, sharedNhso.HmainOp, ref inProvince);
                            outInsurance.InsuranceInProvince = inProvince;
                            break;
                        default:
                            outInsurance.InsuranceSuccessCode = sharedSystem.GetInsurancePayment();
                            outInsurance.InsuranceInProvince = "N";
                            break;
                    }
                    outInsurance.StatusSettingInsurance = true;
                    // The display name is looked up from whichever code the mode produced, which
                    // may be an out-of-area code.
                    outInsurance.InsuranceSuccessName = sharedPttype.GetInsuranceNameByInsuranceCode(outInsurance.InsuranceSuccessCode);
                }
                else
                {
                    outInsurance.StatusSettingInsurance = false;
                    outInsurance.InsuranceSuccessCode = sharedSystem.GetInsurancePayment();
                    outInsurance.InsuranceSuccessName = sharedPttype.GetInsuranceNameByInsuranceCode(outInsurance.InsuranceSuccessCode);
                    outInsurance.InsuranceInProvince = "N";
                }
                
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return outInsurance;
        }
        /// <summary>
        /// If the local hospital is the main hospital, it returns insuranceCode with "Y". Otherwise
        /// it compares provinces: with local province "P1", main hospital province "P2" and a
        /// non-empty insuranceOutProvince, it returns that code with "N". In every other case it
        /// returns insuranceOutCode with "Y".
        /// </summary>
        protected string GetInsuranceInHospitalMain(string insuranceCode ,string insuranceOutCode , string insuranceOutProvince , string hospitalMain,ref string inProvince)
        {
            string pttype = "";
            SharedClass.His.SharedOpdConfig sharedOpd = new SharedClass.His.SharedOpdConfig();
            sharedOpd = sharedOpd.GetHospiatal();
            // The empty check keeps a blank local hospital code from matching a blank
            // hospitalMain.
            if(sharedOpd.HospitalCode == hospitalMain && !string.IsNullOrEmpty(hospitalMain))
            {
                pttype = insuranceCode;
                inProvince = "Y";
            }
            else
            {
                SharedClass.His.SharedHospCode sharedHospCode = new SharedClass.His.SharedHospCode();
                sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(hospitalMain);
                // With no out-of-province code configured, even a hospital in another province
                // falls to insuranceOutCode with "Y".
                if(sharedOpd.ProvinceCode != sharedHospCode.Province && !string.IsNullOrEmpty(insuranceOutProvince))
                {
                    pttype = insuranceOutProvince;
                    inProvince = "N";
                }
                else
                {
                    pttype = insuranceOutCode;
                    inProvince = "Y";
                }
            }
            return pttype;
        }
        /// <summary>
        /// Uses the same rules as GetInsuranceInHospitalMain, but keyed only on HmainOp, with no
        /// fallback to Hmain.
        /// </summary>
        protected string GetInsuranceInHospitalHmainPo(string insuranceCode, string insuranceOutCode, string insuranceOutProvince, string hospitalHmainOp, ref string inProvince)
        {
            string pttype = "";
            SharedClass.His.SharedOpdConfig sharedOpd = new SharedClass.His.SharedOpdConfig();
            sharedOpd = sharedOpd.GetHospiatal();
            if (sharedOpd.HospitalCode == hospitalHmainOp && !string.IsNullOrEmpty(hospitalHmainOp))
            {
                pttype = insuranceCode;
                inProvince = "Y";
            }
            else
            {
                SharedClass.His.SharedHospCode sharedHospCode = new SharedClass.His.SharedHospCode();
                sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(hospitalHmainOp);
                if (sharedOpd.ProvinceCode != sharedHospCode.Province && !string.IsNullOrEmpty(insuranceOutProvince))
                {
                    pttype = insuranceOutProvince;
                    inProvince = "N";
                }
                else
                {
                    pttype = insuranceOutCode;
                    inProvince = "Y";
                }
            }
            return pttype;
        }
        /// <summary>
        /// Works through five checks in order and stops at the first that succeeds. The first four
        /// give "Y", and only the last can give "N".
        /// </summary>
        protected string GetInsuranceInHospitalMainOrHospitalSub(string hospitalSet,string insuranceCode , string insuranceOutCode , string insuranceOutProvince , string hospitalMain , string hospitalSub,string nhsoInsuranceId, string provinceCode, string aumphurCode, string tambonCode, string moo,string mainInscl,string subInscl,ref string inProvince)
        {
            SharedNhsoHospitalInArea sharedHospitalArea = new SharedNhsoHospitalInArea();
            string result = "";
            // First, a code set in nhso_insurance_in_area for this pair and either hospital
            // overrides everything else.
            string insuranceCodeInArea = sharedHospitalArea.GetInsuranceCodeInArea(mainInscl, subInscl, hospitalMain, hospitalSub);
            if (!string.IsNullOrEmpty(insuranceCodeInArea))
            {
                result = insuranceCodeInArea;
                inProvince = "Y";
            }
            else
            {
                SharedNhsoInsuranceAddress nhsoInsuranceAddress = new SharedNhsoInsuranceAddress();
                // Second, an address rule for this insurance row and the patient's resolved
                // province, district, subdistrict and moo supplies its own code.
                nhsoInsuranceAddress = nhsoInsuranceAddress.GetSharedNhsoInsuranceAddressCheck(nhsoInsuranceId, provinceCode, aumphurCode, tambonCode, moo);
                if (!string.IsNullOrEmpty(nhsoInsuranceAddress.InsuranceCode))
                {
                    result = nhsoInsuranceAddress.InsuranceCode;
                    inProvince = "Y";
                }
                else
                {
                    SharedClass.His.SharedOpdConfig sharedOpd = new SharedClass.His.SharedOpdConfig();
                    sharedOpd = sharedOpd.GetHospiatal();
                    // Third, if the local hospital is either the main or the sub hospital,
                    // insuranceCode is used; unlike the other helpers, there is no empty check
                    // here.
                    if (sharedOpd.HospitalCode == hospitalMain || sharedOpd.HospitalCode == hospitalSub)
                    {
                        result = insuranceCode;
                        inProvince = "Y";
                    }
                    else
                    {
                        // Fourth, if either hospital is listed in nhso_hospital_in_area under this
                        // row's hospital set, insuranceCode is used.
                        if (!string.IsNullOrEmpty(sharedHospitalArea.CheckHospitalInSideByHospitalMainAndHospitalSub(hospitalSet, hospitalMain, hospitalSub)))
                        {
                            result = insuranceCode;
                            inProvince = "Y";
                        }
                        else
                        {
                            SharedClass.His.SharedHospCode sharedHospCodeMain = new SharedClass.His.SharedHospCode();
                            SharedClass.His.SharedHospCode resultMain = sharedHospCodeMain.GetHospitalByHospitalCode(hospitalMain);
                            string provinceMain = resultMain.Province;
                            string provinceSub = resultMain.GetHospitalByHospitalCode(hospitalSub).Province;
                            // Last, the out-of-province code is used only when neither hospital's
                            // province equals the local province and such a code is configured. If
                            // either province matches, insuranceOutCode is used with "Y".
                            if (sharedOpd.ProvinceCode != provinceMain && sharedOpd.ProvinceCode != provinceSub && !string.IsNullOrEmpty(insuranceOutProvince))
                            {
                                result = insuranceOutProvince;
                                inProvince = "N";
                            }
                            else
                            {
                                result = insuranceOutCode;
                                inProvince = "Y";
                            }
                        }
                    }
                }
            }
                
            return result;
        }
        /// <summary>
        /// Adds a row for each source entry whose main/sub pair is not yet in nhso_insurance;
        /// existing pairs are left unchanged. InsertInsurance's messages are discarded, so rejected
        /// entries are skipped silently.
        /// </summary>
        public void ImportInsurance(string conString)
        {
            
            SharedClass.His.SharedPttype sharedPttype = new SharedClass.His.SharedPttype();
            SharedKioskNhsoPttype sharedKiosk = new SharedKioskNhsoPttype();
            List<SharedKioskNhsoPttype> list = sharedKiosk.GetKioskNhsoPttypesAll(conString);
            foreach(SharedKioskNhsoPttype kioskPttype in list)
            {
                string checkMainAndSub = conn.PeldevioSelectField("\r\n                    SELECT n.nhso_insurance_id \r\n                    FROM nhso_insurance n \r\n                    WHERE n.main_inscl='" + conn.ReplaceStringToSql(kioskPttype.NhsoMainInscl) + "' AND n.sub_inscl='" + conn.ReplaceStringToSql(kioskPttype.NhsoSubInscl) + "'; ", "nhso_insurance_id");
                if (string.IsNullOrEmpty(checkMainAndSub))
                {
                    string nhsoCheckId = "";
                    // Region type "03" maps to mode "1", "04" maps to "2", and "01", "02", "05"
                    // and "06" map to "3". Any other value leaves the mode empty, which
                    // InsertInsurance rejects.
                    switch (kioskPttype.RegionType)
                    {
                        case "01":
                            nhsoCheckId = "3";
                            break;
                        case "02":
                            nhsoCheckId = "3";
                            break;
                        case "03":
                            nhsoCheckId = "1";
                            break;
                        case "04":
                            nhsoCheckId = "2";
                            break;
                        case "05":
                            nhsoCheckId = "3";
                            break;
                        case "06":
                            nhsoCheckId = "3";
                            break;
                    }
                    // The pttype object is replaced on each pass, and only its name is used as
                    // insurance_name.
                    sharedPttype = sharedPttype.GetPttypeByPttypeCode(kioskPttype.Pttype);
                    // The empty id makes InsertInsurance insert, and mode "3" entries with no
                    // SetHospital get set "1" there.
                    InsertInsurance(kioskPttype.NhsoMainInscl, kioskPttype.NhsoSubInscl, kioskPttype.NhsoName,kioskPttype.Pttype,sharedPttype.PttypeName,nhsoCheckId,kioskPttype.PttypeOutSide,kioskPttype.PttypeOutSideProvince, kioskPttype.SetHospital,"");

                }
            }
        }
    }
}
