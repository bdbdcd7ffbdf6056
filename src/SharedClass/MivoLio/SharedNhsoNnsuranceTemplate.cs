/*
 * Maintains the nhso_insurance_template table of named templates. InsertNhsoNnsuranceTemplate
 * creates a template or renames one, and refuses a name that another template already uses.
 * GetSharedNhsoNnsuranceTemplateAll lists the templates by name. DeleteNhsoTemplateService deletes
 * a template by id along with its hospital rows, through SharedNhsoHospitalInAreaTemplate.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedNhsoNnsuranceTemplate
    {
        SharedConnectData conn = new SharedConnectData();
        string id;
        string templateName;

        public string Id { get => id; set => id = value; }
        public string TemplateName { get => templateName; set => templateName = value; }

        /// <summary>
        /// An empty old name inserts a template; otherwise every row named with the old name is
        /// renamed. All failures come back to the caller as an Exception carrying only the message.
        /// </summary>
        public void InsertNhsoNnsuranceTemplate(string NhsoNnsuranceTemplate, string NnsuranceTemplateOld)
        {
            try
            {
                if (!string.IsNullOrEmpty(NhsoNnsuranceTemplate))
                {
                    NhsoNnsuranceTemplate = conn.ReplaceStringToSql(NhsoNnsuranceTemplate);
                    NnsuranceTemplateOld = SqlValue(NnsuranceTemplateOld);
                    // Rows carrying the old name are excluded from the duplicate check. For
                    // example, with templates X and Y, renaming X to Y finds Y and throws, while
                    // renaming X to X finds nothing and runs a no-op update.
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.id FROM nhso_insurance_template t WHERE t.template_name='" + NhsoNnsuranceTemplate +
                       "' AND t.template_name!='" + NnsuranceTemplateOld + "'; ", "id")))
                    {
                        // SqlValue returns null or empty unchanged, so an old name of either kind
                        // leads to an insert.
                        if (string.IsNullOrEmpty(NnsuranceTemplateOld))
                        {
                            conn.PeldevioSqlCommand("INSERT INTO nhso_insurance_template(template_name) VALUES('" + NhsoNnsuranceTemplate + "');");
                        }   
                        else
                        {
                            conn.PeldevioSqlCommand("UPDATE nhso_insurance_template SET " +
                                "template_name='" + NhsoNnsuranceTemplate + "' " +
                                "WHERE template_name='" + NnsuranceTemplateOld + "';"
                            );
                        }
                    }
                    else
                    {
                        throw new Exception("มีรายการนี้อยู่แล้ว");
                    }
                }
                else
                {
                    throw new Exception("กรุณาระบุประเเภทคิว");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public List<SharedNhsoNnsuranceTemplate> GetSharedNhsoNnsuranceTemplateAll()
        {
            List<SharedNhsoNnsuranceTemplate> sharedNhsoNnsuranceTemplates = new List<SharedNhsoNnsuranceTemplate>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT c.* FROM nhso_insurance_template c ORDER BY c.template_name; ");
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    // Sets the private fields directly, which has the same effect as the
                    // properties.
                    sharedNhsoNnsuranceTemplates.Add(new SharedNhsoNnsuranceTemplate
                    {
                        id = data["id"].ToString(),
                        templateName = data["template_name"].ToString(),
                    }); ;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoNnsuranceTemplates;
        }

        public void DeleteNhsoTemplateService(string templateServiceId)
        {
            // The template row is deleted first, then the same value is passed on as template_id
            // for the hospital rows. There is no try block, so if the second delete throws, the
            // first has already run.
            conn.PeldevioSqlCommand("DELETE FROM nhso_insurance_template WHERE id='" + SqlValue(templateServiceId) + "';");
            SharedNhsoHospitalInAreaTemplate sharedNhso = new SharedNhsoHospitalInAreaTemplate();
            sharedNhso.DeleteNhsoHospitalInAreaTemplate(templateServiceId);
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

    }
}
