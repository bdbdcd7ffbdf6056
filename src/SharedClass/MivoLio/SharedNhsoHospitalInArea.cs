/*
 * Manages the nhso_hospital_in_area table, which groups hospital codes under a hospital_set value.
 * It lists a set, adds a code with a duplicate check, deletes a code, and tests whether one or two
 * hospital codes belong to a set. Every query runs through this instance's own SharedConnectData,
 * and the list results are new instances that carry only a code and a name. Import pulls hospital
 * rows from a source reached through a connection string, looks up each missing code through
 * SharedHospCode, and adds it with InsertNhsoInArea. GetInsuranceCodeInArea reads
 * nhso_insurance_in_area instead.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedNhsoHospitalInArea
    {
        /// <summary>
        /// Each instance owns its own connection helper; GetNhsoHospitalInArea stores its query
        /// result in conn.dataSql before reading rows from it.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private string hospitalCode;
        private string hospitalName;

        public string HospitalCode
        {
            get
            {
                return hospitalCode;
            }

            set
            {
                hospitalCode = value;
            }
        }

        public string HospitalName
        {
            get
            {
                return hospitalName;
            }

            set
            {
                hospitalName = value;
            }
        }

        /// <summary>
        /// Returns the hospitals of one set ordered by hospital_name; any exception is logged and
        /// whatever rows were already added are returned, so a failure gives an empty or partial
        /// list rather than an error.
        /// </summary>
        public List<SharedNhsoHospitalInArea> GetNhsoHospitalInArea(string hospitalSet)
        {
            List<SharedNhsoHospitalInArea> list = new List<SharedNhsoHospitalInArea>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT h.hospital_code,h.hospital_name FROM nhso_hospital_in_area h WHERE h.hospital_set='" + conn.ReplaceStringToSql(hospitalSet) + "' ORDER BY h.hospital_name; ");
                foreach(DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedNhsoHospitalInArea {
                        HospitalCode = dr["hospital_code"].ToString(),
                        HospitalName = dr["hospital_name"].ToString()
                    });
                }
            }
            catch(Exception ex) {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Set "3" is kept in a separate template table. For it, the row is removed for that
        /// template, and then the linked nhso_insurance_in_area rows are removed one by one. For
        /// every other set, only the nhso_hospital_in_area row is deleted and templateid is
        /// ignored.
        /// </summary>
        public void DeleteHospital(string hospitalCode,string hospitalSet,string templateid)
        {
            if(hospitalSet == "3")
            {
                conn.PeldevioSqlCommand("DELETE FROM nhso_hospital_in_area_template WHERE hospital_code='" + conn.ReplaceStringToSql(hospitalCode) + "' AND hospital_set='" + conn.ReplaceStringToSql(hospitalSet) + "' AND template_id='" + conn.ReplaceStringToSql(templateid) + "';");
                SharedNhsoInsuranceInArea nhsoInsuranceInArea = new SharedNhsoInsuranceInArea();
                List<SharedNhsoInsuranceInArea> list = nhsoInsuranceInArea.GetStatusinsuranceByhospitalCodeTemplateId(hospitalCode, templateid);
                foreach (SharedNhsoInsuranceInArea sharedNhso in list)
                {
                    // Entries without an Id are skipped because the delete below is keyed on id.
                    if (!string.IsNullOrEmpty(sharedNhso.Id))
                    {
                        conn.PeldevioSqlCommand("DELETE FROM nhso_insurance_in_area WHERE hospital_code='" + conn.ReplaceStringToSql(hospitalCode) + "' AND template_id='" + conn.ReplaceStringToSql(templateid) + "' AND id='" + conn.ReplaceStringToSql(sharedNhso.Id) + "';");
                    }
                }
            }
            else
            {
                conn.PeldevioSqlCommand("DELETE FROM nhso_hospital_in_area WHERE hospital_code='" + conn.ReplaceStringToSql(hospitalCode) + "' AND hospital_set='" + conn.ReplaceStringToSql(hospitalSet) + "' ; ");
            }
            
        }
        /// <summary>
        /// Matches the rights pair against either hospital code; callers such as
        /// GetInsuranceInHospitalMainOrHospitalSub treat an empty result as no area-specific code.
        /// </summary>
        public string GetInsuranceCodeInArea(string mainInscl ,string subInscl ,string hospitalMainCode ,string hospitalSubCode)
        {
            return conn.PeldevioSelectField("SELECT a.insurance_code FROM nhso_insurance_in_area a WHERE a.main_inscl='" + conn.ReplaceStringToSql(mainInscl) + "' AND a.sub_inscl='" + conn.ReplaceStringToSql(subInscl) + "' AND (a.hospital_code='" + conn.ReplaceStringToSql(hospitalMainCode) + "' OR a.hospital_code='" + conn.ReplaceStringToSql(hospitalSubCode) + "');  ", "insurance_code");
        }
        /// <summary>
        /// Returns the hospital_code when the code is listed in the set; callers test the result
        /// for emptiness rather than using its value.
        /// </summary>
        public string CheckHospitalInSideByHospitalMain(string hospitalSet,string hospitalCode)
        {
            return conn.PeldevioSelectField("SELECT n.hospital_code FROM nhso_hospital_in_area n WHERE n.hospital_code='" + conn.ReplaceStringToSql(hospitalCode) + "' AND hospital_set='" + conn.ReplaceStringToSql(hospitalSet) + "'; ", "hospital_code");
        }
        /// <summary>
        /// Passes if either the main or the sub hospital is listed in the set, so main "A" with sub
        /// "B" matches when only "B" is in the set.
        /// </summary>
        public string CheckHospitalInSideByHospitalMainAndHospitalSub(string hospitalSet, string hospitalMainCode,string hospitalSubCode)
        {
            return conn.PeldevioSelectField("SELECT n.hospital_code FROM nhso_hospital_in_area n WHERE (n.hospital_code='" + conn.ReplaceStringToSql(hospitalMainCode) + "' OR n.hospital_code='" + conn.ReplaceStringToSql(hospitalSubCode) + "') AND hospital_set='" + conn.ReplaceStringToSql(hospitalSet) + "'; ", "hospital_code");
        }
        /// <summary>
        /// Returns an empty string both on success and when the code or set is blank (nothing is
        /// inserted in that case). A non-empty message comes back only when the code already exists
        /// in the set.
        /// </summary>
        public string InsertNhsoInArea(string hospitalCode ,string hospitalName ,string hospitalSet,string hospitalProvince)
        {
            string alert = "";
            string checkCode = conn.PeldevioSelectField("SELECT h.hospital_code FROM nhso_hospital_in_area h WHERE h.hospital_code='" + conn.ReplaceStringToSql(hospitalCode) + "' AND hospital_set='" + conn.ReplaceStringToSql(hospitalSet) + "' ; ", "hospital_code");
            // The existence check runs first, so a code can appear at most once per set through
            // this method; the same code may still exist under other sets.
            if (string.IsNullOrEmpty(checkCode) && !string.IsNullOrEmpty(hospitalCode) && !string.IsNullOrEmpty(hospitalSet))
            {
                conn.PeldevioSqlCommand("INSERT INTO nhso_hospital_in_area(hospital_code,hospital_set,hospital_name,hospital_province) VALUES('" + conn.ReplaceStringToSql(hospitalCode) + "','" + conn.ReplaceStringToSql(hospitalSet) + "','" + conn.ReplaceStringToSql(hospitalName) + "','" + conn.ReplaceStringToSql(hospitalProvince) + "');");
            }
            else
            {
                if (!string.IsNullOrEmpty(checkCode))
                {
                    alert = "มีรหัสนี้อยู่แล้ว";
                }
            }
            return alert;
        }
        /// <summary>
        /// The connection string is used only to read the source list; all checks and inserts go
        /// through this instance's conn.
        /// </summary>
        public void Import(string conString)
        {
            
            SharedClass.His.SharedHospCode sharedHospCode = new SharedClass.His.SharedHospCode();
            SharedKioskHospitalInside sharedKioskHospitalInside = new SharedKioskHospitalInside();
            List<SharedKioskHospitalInside> list = sharedKioskHospitalInside.GetKioskHospitalInsidesAll(conString);
            foreach(SharedKioskHospitalInside sharedKiosk in list)
            {
                // Checking here skips the hospital lookup for codes already in the set;
                // InsertNhsoInArea repeats the same check before inserting.
                string checkHospitalCode = conn.PeldevioSelectField("SELECT h.hospital_code FROM nhso_hospital_in_area h WHERE h.hospital_code='" + conn.ReplaceStringToSql(sharedKiosk.HospitalCode) + "' AND hospital_set='" + conn.ReplaceStringToSql(sharedKiosk.SetId) + "' ; ", "hospital_code");
                if (string.IsNullOrEmpty(checkHospitalCode))
                {
                    // The inserted code comes from the lookup result, not from sharedKiosk. If the
                    // lookup returns an empty code, InsertNhsoInArea inserts nothing and the empty
                    // alert is ignored.
                    sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(sharedKiosk.HospitalCode);
                    InsertNhsoInArea(sharedHospCode.HospitalCode, sharedHospCode.HospitalFullname,sharedKiosk.SetId, sharedHospCode.Province);
                }
            }
        }
    }
}
