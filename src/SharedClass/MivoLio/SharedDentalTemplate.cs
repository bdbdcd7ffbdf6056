/*
 * Reads and writes rows of the dental_template table through a SharedConnectData helper, building
 * SQL text from values that are first passed through ReplaceStringToSql. Each instance serves both
 * as a record (id, name, sound, message) and as the object that loads such records, so the list
 * method creates a fresh instance for every row. Each read stores its result in conn.dataSql, and
 * the rows are copied out from there. Insert validates a name and then inserts or renames. Sound
 * and message are written by their own methods, and Delete removes a template and then its room
 * links through SharedDentalTemplateRoom.
 */
using MySql.Data.MySqlClient;
using SharedClass.His;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace SharedClass.MivoLio
{
    public class SharedDentalTemplate
    {
        private string dentalTemplateId;
        private string templateName;
        private string sound;
        private string message;
        /// <summary>
        /// Each instance owns its own helper, including every instance built per row by the read
        /// methods. Its dataSql property is overwritten by each read, so rows must be copied out
        /// before the next query on the same instance.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        public string DentalTemplateId { get => dentalTemplateId; set => dentalTemplateId = value; }
        public string TemplateName { get => templateName; set => templateName = value; }
        public string Sound { get => sound; set => sound = value; }
        public string Message { get => message; set => message = value; }

        public List<SharedDentalTemplate> GetDentalTemplatesAll()
        {
            List<SharedDentalTemplate> lists = new List<SharedDentalTemplate>();
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT d.* 
                FROM dental_template d
                ORDER BY d.dental_template_id; 
            ");
            // Each column is read with ToString, so a database NULL becomes an empty string rather
            // than null.
            foreach (DataRow row in conn.dataSql.Rows)
            {
                lists.Add(new SharedDentalTemplate
                {
                    DentalTemplateId = row["dental_template_id"].ToString(),
                    TemplateName = row["template_name"].ToString(),
                    Sound = row["sound"].ToString(),
                    Message = row["message"].ToString(),
                });
            }

            return lists;
        }

        public SharedDentalTemplate GetDentalTemplate(string dentalTemplateId)
        {
            SharedDentalTemplate row = new SharedDentalTemplate();
            dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId ?? "");
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT d.* 
                FROM dental_template d
                WHERE d.dental_template_id='"+ dentalTemplateId + @"'; 
            ");
            // If no row matches, the returned object keeps all its fields null. If several rows
            // match, the values of the last one remain.
            foreach (DataRow r in conn.dataSql.Rows)
            {
                row.DentalTemplateId = r["dental_template_id"].ToString();
                row.TemplateName = r["template_name"].ToString();
                row.Sound = r["sound"].ToString();
                row.Message = r["message"].ToString();
            }

            return row;
        }

        /// <summary>
        /// An empty or null dentalTemplateId adds a new template named templateName; otherwise the
        /// row with that id is renamed. Returns an empty string on success, or a non-empty message
        /// when the name is empty or already in use.
        /// </summary>
        public string Insert(string templateName, string dentalTemplateId)
        {
            string ret = "";
            templateName = conn.ReplaceStringToSql(templateName);
            dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId ?? "");

            if (string.IsNullOrEmpty(templateName)){
                ret = "กรุณาระบุ ชื่อบอร์ด";
            }
            else if (!string.IsNullOrEmpty( conn.PeldevioSelectField(@"SELECT d.dental_template_id 
                    FROM dental_template d 
                    WHERE d.dental_template_id!='" + dentalTemplateId + "' AND d.template_name='"+ templateName + "'; ", "dental_template_id")))
            {
                // Reached when a row whose id differs from dentalTemplateId already carries this
                // name. Excluding the template's own id lets it be saved under its current name:
                // renaming template 3 to its own name passes, while taking the name of template 5
                // fails.
                ret = "มีชื่อนี้อยู่แล้ว";
            }
            else if (string.IsNullOrEmpty(dentalTemplateId))
            {
                // Only template_name is set here; sound and message are left for UpdateSound and
                // UpdateMessage.
                conn.PeldevioSqlCommand("INSERT INTO dental_template(template_name) VALUES('" +templateName +"');"); 
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE dental_template SET template_name='" + templateName + "' WHERE dental_template_id='" + dentalTemplateId + "';");
            }
            return ret;
        }

        /// <summary>
        /// Overwrites only the message column of one template. Nothing is reported back, including
        /// when the id matches no row.
        /// </summary>
        public void UpdateMessage(string message, string dentalTemplateId)
        {
            dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId ?? "");
            conn.PeldevioSqlCommand(@"UPDATE dental_template SET message='" + conn.ReplaceStringToSql(message)  + "' WHERE dental_template_id='" + dentalTemplateId + "'; ");
        }

        /// <summary>
        /// Same pattern as UpdateMessage, but for the sound column only.
        /// </summary>
        public void UpdateSound(string sound, string dentalTemplateId)
        {
            dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId ?? "");
            conn.PeldevioSqlCommand(@"UPDATE dental_template SET sound='"+ conn.ReplaceStringToSql(sound) + "' WHERE dental_template_id='"+ dentalTemplateId + "'; ");
        }

        public void Delete(string dentalTemplateId) 
        {

            // The template row is deleted first, then its room links. DeleteAll receives the
            // unescaped id and escapes it itself.
            conn.PeldevioSqlCommand(@"DELETE FROM dental_template WHERE dental_template_id='" + conn.ReplaceStringToSql(dentalTemplateId ?? "") + "'; ");

            SharedDentalTemplateRoom roomObj = new SharedDentalTemplateRoom();
            roomObj.DeleteAll(dentalTemplateId);
        }
    }
}
