/*
 * Reads and writes rows of the xray_template_ipd_service table, one row per named service template
 * with optional sound and message text plus separate diagnostic sound and message text. Each query
 * is built as a SQL string, sent through the instance's SharedConnectData, and its rows are read
 * back from conn.dataSql into new instances of this same class. The read methods log exceptions
 * and return whatever was filled so far, while UpdateSoundMessageDiag passes its errors to the
 * caller. Deleting a template also asks the room and button classes to remove rows tied to the
 * same template_service_id.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedXrayTemplateIpdService
    {
        /// <summary>
        /// Private backing values for the public properties below, which read and write them
        /// unchanged.
        /// </summary>
        private string templateServiceId { set; get; }
        private string templateName { set; get; }
        private string sound { set; get; }
        private string message { set; get; }
        private string soundDiag { set; get; }
        private string messageDiag { set; get; }

        public string TemplateServiceId { get => templateServiceId; set => templateServiceId = value; }
        public string TemplateName { get => templateName; set => templateName = value; }
        public string Sound { get => sound; set => sound = value; }
        public string Message { get => message; set => message = value; }
        public string SoundDiag { get => soundDiag; set => soundDiag = value; }
        public string MessageDiag { get => messageDiag; set => messageDiag = value; }

        /// <summary>
        /// Each instance owns its own connection helper, and every read stores its result table in
        /// conn.dataSql before the rows are copied out.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Fills only TemplateServiceId and TemplateName, ordered by template_service_id; on an
        /// exception the error is logged and the rows copied so far are returned.
        /// </summary>
        public List<SharedXrayTemplateIpdService> GetTemplateServicesAll()
        {
            List<SharedXrayTemplateIpdService> templateItem = new List<SharedXrayTemplateIpdService>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.* FROM xray_template_ipd_service t ORDER BY t.template_service_id ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    templateItem.Add(new SharedXrayTemplateIpdService
                    {
                        TemplateServiceId = dr["template_service_id"].ToString(),
                        TemplateName = dr["template_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return templateItem;
        }

        /// <summary>
        /// Every column is copied into one object, so if several rows match, the last row's values
        /// win; with no match, the returned object has all properties null.
        /// </summary>
        public SharedXrayTemplateIpdService GetTemplateServiceByTemplateServiceId(string templateServiceId)
        {
            SharedXrayTemplateIpdService templateItem = new SharedXrayTemplateIpdService();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.* FROM xray_template_ipd_service t WHERE t.template_service_id='" + EscapeSql(templateServiceId) + "';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    templateItem.TemplateServiceId = dr["template_service_id"].ToString();
                    templateItem.TemplateName = dr["template_name"].ToString();
                    templateItem.Sound = dr["sound"].ToString();
                    templateItem.Message = dr["message"].ToString();
                    templateItem.SoundDiag = dr["sound_diag"].ToString();
                    templateItem.MessageDiag = dr["message_diag"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateItem;
        }

        /// <summary>
        /// Same lookup by template_name, but only four columns are read, so SoundDiag and
        /// MessageDiag stay null on the result.
        /// </summary>
        public SharedXrayTemplateIpdService GetTemplateServiceByTemplateName(string templateName)
        {
            SharedXrayTemplateIpdService templateItem = new SharedXrayTemplateIpdService();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.* FROM xray_template_ipd_service t WHERE t.template_name='" + EscapeSql(templateName) + "';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    templateItem.TemplateServiceId = dr["template_service_id"].ToString();
                    templateItem.TemplateName = dr["template_name"].ToString();
                    templateItem.Sound = dr["sound"].ToString();
                    templateItem.Message = dr["message"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateItem;
        }

        /// <summary>
        /// Returns an empty string on success, or a validation message when the name is empty or
        /// already used by a different template; an empty templateId inserts a new row, otherwise
        /// the row with that id is renamed.
        /// </summary>
        public string InsertTemplateService(string templateName,string templateId)
        {
            string message = "";
            if (string.IsNullOrEmpty(templateName))
            {
                message = "กรุณาระบุชื่อจุดบริการรวม";
            }else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                SELECT t.template_service_id FROM xray_template_ipd_service t WHERE t.template_name='" + conn.ReplaceStringToSql(templateName) + @"'
                AND t.template_service_id!='" + EscapeSql(templateId) + @"'; ", "template_service_id")))
            {
                message = "มีชื่อจุดบริการนี้อยู่แล้ว";
            }
            else
            {
                if (string.IsNullOrEmpty(templateId))
                {
                    conn.PeldevioSqlCommand("INSERT INTO xray_template_ipd_service(template_name) VALUES('"+ conn.ReplaceStringToSql(templateName) + "');");
                }
                else
                {
                    conn.PeldevioSqlCommand(@"UPDATE xray_template_ipd_service SET template_name='"+ conn.ReplaceStringToSql(templateName) + "' WHERE template_service_id='"+ EscapeSql(templateId) + @"'; ");
                }
            }
            return message;
        }

        /// <summary>
        /// The template row is removed first, then its rooms and buttons through their own classes;
        /// none of the three steps is wrapped in a try, so an exception stops the later deletes.
        /// </summary>
        public void DeleteTemplate(string templateServiceId)
        {
            conn.PeldevioSqlCommand("DELETE FROM xray_template_ipd_service WHERE template_service_id='" + EscapeSql(templateServiceId) + "'; ");

            SharedXrayTemplateIpdServiceRoom rm = new SharedXrayTemplateIpdServiceRoom();
            rm.DeleteRoomByTemplateServiceId(templateServiceId);
            SharedXrayTemplateIpdServiceBtn sharedXrayTemplateIpdServiceBtn = new SharedXrayTemplateIpdServiceBtn();
            sharedXrayTemplateIpdServiceBtn.DeleteTemplateServiceBtnByTemplateServiceId(templateServiceId);
        }

        /// <summary>
        /// Removes a single room link, matched on both the template id and the room code.
        /// </summary>
        public void DeleteRoom(string templateServiceId, string roomCode)
        {
            conn.PeldevioSqlCommand("DELETE FROM xray_template_ipd_service_room WHERE template_service_id='" + EscapeSql(templateServiceId) + @"' AND room_code='" + EscapeSql(roomCode) + @"'; ");
        }

        public void UpdateSound(string templateServiceId, string sound)
        {
            // Null or empty input skips ReplaceStringToSql; a null sound concatenates as nothing,
            // so the column is set to ''.
            sound = string.IsNullOrEmpty(sound) ? sound : conn.ReplaceStringToSql(sound);
            conn.PeldevioSqlCommand("UPDATE xray_template_ipd_service SET sound='" + sound + "' WHERE template_service_id='" + EscapeSql(templateServiceId) + @"'; ");
        }

        public void UpdateMessage(string templateServiceId, string message)
        {
            message = string.IsNullOrEmpty(message) ? message : conn.ReplaceStringToSql(message);
            conn.PeldevioSqlCommand("UPDATE xray_template_ipd_service SET message='" + message + "' WHERE template_service_id='" + EscapeSql(templateServiceId) + @"'; ");
        }

        /// <summary>
        /// Returns null or empty input unchanged and passes any other value through
        /// conn.ReplaceStringToSql before it is placed inside quotes.
        /// </summary>
        private string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
        /// <summary>
        /// Unlike the other updates, this one refuses an empty templateId by throwing instead of
        /// running the statement.
        /// </summary>
        public void UpdateSoundMessageDiag(string templateId, string sound, string message)
        {
            try
            {
                if (!string.IsNullOrEmpty(templateId))
                {
                    sound = conn.ReplaceStringToSql(sound);
                    message = conn.ReplaceStringToSql(message);

                    conn.PeldevioSqlCommand(@"UPDATE xray_template_ipd_service SET 
                        sound_diag='" + sound + @"',
                        message_diag='" + message + @"' 
                        WHERE template_service_id='" + EscapeSql(templateId) + @"';");
                }
                else
                {
                    throw new Exception("กรุณาระบุ Template");
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message text, so callers see
                // neither the original exception type nor its stack trace.
                throw new Exception(ex.Message);
            }
        }
    }
}
