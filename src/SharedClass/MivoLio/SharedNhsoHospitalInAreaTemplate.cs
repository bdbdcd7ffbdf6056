/*
 * Manages the hospitals listed under each template in nhso_hospital_in_area_template. Two reads
 * return a template's hospitals, one of them also filtered by hospital set. InsertNhsoInArea adds
 * a hospital once per code, set and template. If the template already has rows in
 * nhso_insurance_in_area, it copies each insurance combination returned by
 * GetStatusinsuranceBytemplateId onto the new hospital code. DeleteNhsoHospitalInAreaTemplate
 * removes all of a template's hospital rows, and SharedNhsoNnsuranceTemplate calls it when a
 * template is deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedNhsoHospitalInAreaTemplate
    {
        SharedConnectData conn = new SharedConnectData();
        SharedNhsoInsuranceInArea sharedNhsoInsuranceInArea = new SharedNhsoInsuranceInArea();
        private string hospitalCode;
        private string hospitalName;
        private string template_id;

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

        public string Template_id
        {
            get
            {
                return template_id;
            }

            set
            {
                template_id = value;
            }
        }

        public List<SharedNhsoHospitalInAreaTemplate> GetNhsoHospitalInArea(string hospitalSet, string templateid)
        {
            List<SharedNhsoHospitalInAreaTemplate> sharedNhsoHospitalInArea = new List<SharedNhsoHospitalInAreaTemplate>();
            try
            {
                // Sorted by hospital name. Template_id is left null on the returned objects.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT h.hospital_code,h.hospital_name FROM nhso_hospital_in_area_template h WHERE h.hospital_set='" + SqlValue(hospitalSet) + "' AND h.template_id='" + SqlValue(templateid) + "' ORDER BY h.hospital_name; ");
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    sharedNhsoHospitalInArea.Add(new SharedNhsoHospitalInAreaTemplate
                    {
                        HospitalCode = data["hospital_code"].ToString(),
                        HospitalName = data["hospital_name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoHospitalInArea;
        }
        public List<SharedNhsoHospitalInAreaTemplate> GetNhsoHospitalInAreaTemplateAll(string templateId)
        {
            List<SharedNhsoHospitalInAreaTemplate> sharedNhsoHospitalInArea = new List<SharedNhsoHospitalInAreaTemplate>();
            try
            {
                // Sorted by hospital code. Setting the private hospitalName field has the same
                // effect as setting the property.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT s.*,s.hospital_code,s.hospital_name " + 
                                                  " FROM nhso_hospital_in_area_template s WHERE s.template_id='" + SqlValue(templateId) + "' ORDER BY s.hospital_code; ");              
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    sharedNhsoHospitalInArea.Add(new SharedNhsoHospitalInAreaTemplate
                    {
                        HospitalCode = data["hospital_code"].ToString(),
                        hospitalName = data["hospital_name"].ToString(),
                        Template_id = data["template_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoHospitalInArea;
        }


        /// <summary>
        /// add
        /// </summary>
        public string InsertNhsoInArea(string hospitalCode, string hospitalName,string hospitalSet, string hospitalProvince,string template_id)
        {
            // Returns "" when a row was added, and also when nothing was done because the code,
            // set or template was empty. It returns the fixed message only when the row already
            // exists.
            string state = "";
            // A duplicate means the same code, set and template together, so one code may appear
            // under other sets or templates.
            string select = conn.PeldevioSelectField("SELECT h.hospital_code FROM nhso_hospital_in_area_template h WHERE h.hospital_code='" + SqlValue(hospitalCode) + "' AND h.hospital_set='" + SqlValue(hospitalSet) + "' AND h.template_id ='"+ SqlValue(template_id) + "' ; ", "hospital_code");
            if (string.IsNullOrEmpty(select) && !string.IsNullOrEmpty(hospitalCode) && !string.IsNullOrEmpty(hospitalSet) && !string.IsNullOrEmpty(template_id))
            {
                conn.PeldevioSqlCommand("INSERT INTO nhso_hospital_in_area_template(hospital_code,hospital_set,hospital_name,hospital_province,template_id) VALUES('" + conn.ReplaceStringToSql(hospitalCode) +
                                   "','" + SqlValue(hospitalSet) + "','" + SqlValue(hospitalName) + "','" + SqlValue(hospitalProvince) + "','" + SqlValue(template_id) + "');");
                // Insurance rows are copied only when the template already has at least one row in
                // nhso_insurance_in_area.
                if (!String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT template_id FROM nhso_insurance_in_area WHERE template_id ='"+SqlValue(template_id)+"'", "template_id")))
                {
                    SharedNhsoInsuranceInArea sharedNhsoInsurance = new SharedNhsoInsuranceInArea();     
                    foreach(SharedNhsoInsuranceInArea item in sharedNhsoInsurance.GetStatusinsuranceBytemplateId(template_id))
                    {
                        // Each combination is inserted only if this hospital does not already have
                        // it. For example, if the template holds (A,a,1) and (B,b,2) for other
                        // hospitals, adding hospital H inserts both for H.
                        if (String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT n.id FROM nhso_insurance_in_area n " +
                                "WHERE n.template_id = '"+SqlValue(template_id)+"' AND hospital_code = '"+ conn.ReplaceStringToSql(hospitalCode) + "'" +
                                "AND main_inscl = '"+SqlValue(item.Main_inscl)+"' AND sub_inscl = '"+SqlValue(item.Sub_inscl)+"' AND insurance_code = '"+SqlValue(item.Insurance_code)+"'", "id")))
                        {
                            conn.PeldevioSqlCommand("INSERT INTO nhso_insurance_in_area(main_inscl,sub_inscl,insurance_code,hospital_code,template_id)" +
                            "VALUES ('" + SqlValue(item.Main_inscl) + "','" + SqlValue(item.Sub_inscl) + "','" + SqlValue(item.Insurance_code) + "','" + conn.ReplaceStringToSql(hospitalCode) + "','"+SqlValue(template_id)+"');");
                        }       
                    }
                }
            }
            else if (!string.IsNullOrEmpty(select))
            {
                state = "มีรหัสนี้อยู่แล้ว";
            }
            return state;
        }

        /// <summary>
        /// delete
        /// </summary>
        public void DeleteNhsoHospitalInAreaTemplate(string templateServiceId)
        {
            // Deletes every hospital row whose template_id equals the argument. Rows in
            // nhso_insurance_in_area are not touched.
            conn.PeldevioSqlCommand("DELETE FROM nhso_hospital_in_area_template WHERE template_id='" + SqlValue(templateServiceId) + "';");
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
