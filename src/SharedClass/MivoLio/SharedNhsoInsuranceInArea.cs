/*
 * Handles nhso_insurance_in_area rows, each linking a main_inscl/sub_inscl pair to a hospital
 * code, an insurance code and a template id, and reads hospital lists from nhso_hospital_in_area.
 * The class doubles as a row carrier: each reader fills only the properties it needs, such as
 * HospitalCode and HospitalName for hospital lists or the inscl fields and id for template
 * queries. InsertInsuranceInArea validates input and refuses a second row for the same pair and
 * hospital, and Import feeds kiosk rows through it. SQL is built by concatenation with every value
 * escaped by SqlValue.
 */
using MySqlConnector;
using SharedClass.His;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedNhsoInsuranceInArea
    {
        private string id;
        private string hospitalName;
        private string insuranceName;
        private string hospitalCode;
        private string main_inscl;
        private string sub_inscl;
        private string insurance_code;

        public string Id { get => id; set => id = value; }
        public string HospitalName { get => hospitalName; set => hospitalName = value; }
        public string InsuranceName { get => insuranceName; set => insuranceName = value; }
        public string HospitalCode { get => hospitalCode; set => hospitalCode = value; }
        public string Main_inscl { get => main_inscl; set => main_inscl = value; }
        public string Sub_inscl { get => sub_inscl; set => sub_inscl = value; }
        public string Insurance_code { get => insurance_code; set => insurance_code = value; }

        /// <summary>
        /// Each instance owns its own connection helper; readers keep their result table in
        /// conn.dataSql, so each query replaces the previous one.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Same escaping as in SharedNhsoInsuranceAddress: backslashes and single quotes are
        /// doubled and null stays null.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Lists the hospitals and insurance names set for one main_inscl/sub_inscl pair, in id
        /// order. Only Id, HospitalName and InsuranceName are filled. An exception is logged and
        /// the rows added so far are returned.
        /// </summary>
        public List<SharedNhsoInsuranceInArea> GetNhsoInsuranceInAreasByMainInsclAndSubInscl(string mainInscl, string subInscl)
        {
            List<SharedNhsoInsuranceInArea> sharedNhsoInsuranceInAreas = new List<SharedNhsoInsuranceInArea>();
            try
            {
                SharedHospCode sharedHospCode = new SharedHospCode();
                SharedPttype sharedPttype = new SharedPttype();
                conn.dataSql = conn.PeldevioGetDataSql("SELECT a.* FROM nhso_insurance_in_area a WHERE a.main_inscl='" + SqlValue(mainInscl) + "' AND a.sub_inscl='" + SqlValue(subInscl) + "' ORDER BY a.id; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // The hospital helper is replaced by the instance the lookup returns, and that
                    // instance makes the next row's lookup.
                    sharedHospCode = sharedHospCode.GetHospitalByHospitalCode(r["hospital_code"].ToString());
                    sharedNhsoInsuranceInAreas.Add(new SharedNhsoInsuranceInArea
                    {
                        Id = r["id"].ToString(),
                        HospitalName = sharedHospCode.HospitalFullname,
                        InsuranceName = sharedPttype.GetInsuranceNameByInsuranceCode(r["insurance_code"].ToString())
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoInsuranceInAreas;
        }

        public void DeleteInsurance(string id)
        {
            conn.PeldevioSqlCommand("DELETE FROM nhso_insurance_in_area WHERE id='" + SqlValue(id) + "'; ");
        }

        public void DeleteInsuranceByMainInsclAndSubInscl(string mainInscl, string subInscl)
        {
            // Removes every row for the pair whose id is not '0'.
            conn.PeldevioSqlCommand("DELETE FROM nhso_insurance_in_area WHERE main_inscl='" + SqlValue(mainInscl) + "' AND sub_inscl='" + SqlValue(subInscl) + "' AND id <> '0'; ");
        }

        /// <summary>
        /// Reads the hospitals of one hospital set sorted by name, filling only HospitalCode and
        /// HospitalName; failures are logged.
        /// </summary>
        public List<SharedNhsoInsuranceInArea> GetNhsoHospitalInArea(string hospitalSet)
        {
            List<SharedNhsoInsuranceInArea> sharedNhsoInsuranceInAreas = new List<SharedNhsoInsuranceInArea>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT h.hospital_code,h.hospital_name FROM nhso_hospital_in_area h WHERE h.hospital_set='" + SqlValue(hospitalSet) + "' ORDER BY h.hospital_name; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedNhsoInsuranceInAreas.Add(new SharedNhsoInsuranceInArea
                    {
                        HospitalCode = r["hospital_code"].ToString(),
                        HospitalName = r["hospital_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoInsuranceInAreas;
        }

        /// <summary>
        /// Returns an empty string when the row is inserted. Otherwise it returns 'Failed !!!' when
        /// either inscl code is null or empty, a Thai prompt for a missing insurance code or
        /// hospital, or a Thai notice that the hospital is already present.
        /// </summary>
        public string InsertInsuranceInArea(string mainInscl, string subInscl, string insuranceCode, string hospitalCode, string template)
        {
            string result = "";
            if (string.IsNullOrEmpty(mainInscl) || string.IsNullOrEmpty(subInscl))
            {
                result = "Failed !!!";
            }
            else if (string.IsNullOrEmpty(insuranceCode))
            {
                result = "กรุณาเลือก สิทธิการรักษา";
            }
            else if (string.IsNullOrEmpty(hospitalCode))
            {
                result = "กรุณาเลือก โรงพยาบาล";
            }
            else
            {
                // Duplicates are judged on main_inscl, sub_inscl and hospital_code only, so a
                // second insurance code for the same hospital and pair is refused, not added.
                if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT a.id FROM nhso_insurance_in_area a WHERE a.main_inscl='" + SqlValue(mainInscl) + "' AND a.sub_inscl='" + SqlValue(subInscl) + "' AND a.hospital_code='" + SqlValue(hospitalCode) + "'; ", "id")))
                {
                    // template goes into template_id, and a null or empty template is written as
                    // ''.
                    conn.PeldevioSqlCommand("INSERT INTO nhso_insurance_in_area(main_inscl, sub_inscl, insurance_code, hospital_code,template_id) VALUES('" + SqlValue(mainInscl) + "','" + SqlValue(subInscl) + "','" + SqlValue(insuranceCode) + "','" + SqlValue(hospitalCode) + "','" + SqlValue(template) + "');");
                }
                else
                {
                    result = "มีโรงพยาบาลนี้อยู่แล้ว";
                }
            }
            return result;
        }

        /// <summary>
        /// Copies kiosk in-area settings read with conString. The pre-check keys on the inscl
        /// values returned by GetNhsoByMainInsclAndSubInscl, while the insert passes the kiosk
        /// row's own codes and Pttype with an empty template. InsertInsuranceInArea then checks
        /// again on those codes, and its returned message is discarded.
        /// </summary>
        public void Import(string conString)
        {
            SharedNhsoInsurance sharedNhsoInsurance = new SharedNhsoInsurance();
            SharedKioskPttypeInside sharedKioskPttypeInside = new SharedKioskPttypeInside();
            List<SharedKioskPttypeInside> sharedKioskPttypeInsides = sharedKioskPttypeInside.GetKioskPttypeInsidesAll(conString);
            foreach (SharedKioskPttypeInside r in sharedKioskPttypeInsides)
            {
                sharedNhsoInsurance = sharedNhsoInsurance.GetNhsoByMainInsclAndSubInscl(r.MainInscl, r.SubInscl);
                if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT a.id FROM nhso_insurance_in_area a WHERE a.main_inscl='" + SqlValue(sharedNhsoInsurance.MainInscl) + "' AND a.sub_inscl='" + SqlValue(sharedNhsoInsurance.SubInscl) + "' AND a.hospital_code='" + SqlValue(r.HospitalCode) + "'; ", "id")))
                {
                    InsertInsuranceInArea(r.MainInscl, r.SubInscl, r.Pttype, r.HospitalCode, "");
                }
            }
        }

        /// <summary>
        /// Returns one row per insurance code of a template. The subquery takes the smallest id per
        /// insurance_code among the template's rows, and the outer query reads that row; e.g. rows
        /// 4 and 9 with code A and row 6 with code B give rows 4 and 6. The INNER JOIN yields
        /// nothing if the template has no row in nhso_hospital_in_area_template. There is no catch
        /// here, so an exception from the query reaches the caller.
        /// </summary>
        public List<SharedNhsoInsuranceInArea> GetStatusinsuranceBytemplateId(string templateId)
        {
            List<SharedNhsoInsuranceInArea> sharedNhsoInsuranceInAreas = new List<SharedNhsoInsuranceInArea>();

            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT n.main_inscl, n.sub_inscl, n.insurance_code FROM nhso_insurance_in_area n
                WHERE n.id IN (SELECT MIN(x.id) FROM nhso_insurance_in_area x
                INNER JOIN nhso_hospital_in_area_template nh ON nh.template_id = x.template_id
                WHERE x.template_id ='" + SqlValue(templateId) + @"' GROUP BY x.insurance_code)
            ");
            foreach (DataRow r in conn.dataSql.Rows)
            {
                sharedNhsoInsuranceInAreas.Add(
                    new SharedNhsoInsuranceInArea
                    {
                        Main_inscl = r["main_inscl"].ToString(),
                        sub_inscl = r["sub_inscl"].ToString(),
                        Insurance_code = r["insurance_code"].ToString()
                    });
            }
            return sharedNhsoInsuranceInAreas;
        }

        /// <summary>
        /// Returns the rows of one hospital within one template with only the id set, so an empty
        /// list means the hospital has no row in that template. Exceptions are not caught.
        /// </summary>
        public List<SharedNhsoInsuranceInArea> GetStatusinsuranceByhospitalCodeTemplateId(string hospitalCode, string templateId)
        {
            List<SharedNhsoInsuranceInArea> sharedNhsoInsuranceInAreas = new List<SharedNhsoInsuranceInArea>();

            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT * FROM nhso_insurance_in_area WHERE hospital_code ='" + SqlValue(hospitalCode) + @"' AND template_id ='" + SqlValue(templateId) + @"'
            ");
            foreach (DataRow r in conn.dataSql.Rows)
            {
                sharedNhsoInsuranceInAreas.Add(
                    new SharedNhsoInsuranceInArea
                    {
                        id = r["id"].ToString()
                    });
            }
            return sharedNhsoInsuranceInAreas;
        }

    }
}
