/*
 * Manages service-point templates in template_service. It lists them, loads one by id or by name,
 * inserts or renames one after a duplicate-name check, updates the announcement sound and message
 * columns, and deletes a template. Loaders fill conn.dataSql and copy rows into instances of this
 * class, and the list and by-name loaders leave some announcement properties unset. Deleting a
 * template also clears its rows in template_service_room and template_service_btn through
 * SharedTemplateServiceRoom and SharedTemplateServiceBtn. Text values pass through
 * conn.ReplaceStringToSql before they are concatenated into SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedTemplateService
    {
        SharedConnectData conn = new SharedConnectData();

        private string templateServiceId;
        private string templateName;
        private string sound;
        private string message;
        private string soundDiag;
        private string messageDiag;

        /// <summary>
        /// ไอดีจุดบริการ
        /// </summary>
        public string TemplateServiceId
        {
            get
            {
                return templateServiceId;
            }

            set
            {
                templateServiceId = value;
            }
        }

        /// <summary>
        /// ชื่อจุดบริการ
        /// </summary>
        public string TemplateName
        {
            get
            {
                return templateName;
            }

            set
            {
                templateName = value;
            }
        }

        /// <summary>
        /// เสียงประกาศ
        /// </summary>
        public string Sound
        {
            get
            {
                return sound;
            }

            set
            {
                sound = value;
            }
        }

        /// <summary>
        /// ข้อความประกาศ
        /// </summary>
        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }

        /// <summary>
        /// เสียงประกาศที่เรียกด้วย บริการจุดเดียว
        /// เสียงซ้ำอ่าน 1 ครั้ง
        /// </summary>
        public string SoundDiag
        {
            get
            {
                return soundDiag;
            }

            set
            {
                soundDiag = value;
            }
        }

        /// <summary>
        /// ข้อความประกาศวินิจฉัย
        /// </summary>
        public string MessageDiag
        {
            get
            {
                return messageDiag;
            }

            set
            {
                messageDiag = value;
            }
        }

        /// <summary>
        /// ดึง template ทั้งหมด
        /// </summary>
        /// <returns></returns>
        public List<SharedTemplateService> GetTemplateServicesAll()
        {
            List<SharedTemplateService> templateService = new List<SharedTemplateService>();

            try
            {
                // Only the id and name are copied, so Sound, Message, SoundDiag and MessageDiag
                // stay null on listed items; load a template by id to get the full record.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* FROM template_service t ORDER BY t.template_service_id ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateService.Add(new SharedTemplateService
                    {
                        TemplateServiceId = row["template_service_id"].ToString(),
                        TemplateName = row["template_name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateService;
        }

        /// <summary>
        /// ดึง template ตาม template_service_id
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <returns></returns>     
        public SharedTemplateService GetTemplateServiceByTemplateServiceId(string templateServiceId)
        {
            // Starts as an empty instance and stays that way when no row matches or the query
            // fails, so callers get an object with null properties rather than null; if several
            // rows match, the last row's values win.
            SharedTemplateService templateService = new SharedTemplateService();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* FROM template_service t WHERE t.template_service_id='" + templateServiceId + "';");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateService.TemplateServiceId = row["template_service_id"].ToString();
                    templateService.TemplateName = row["template_name"].ToString();
                    templateService.Sound = row["sound"].ToString();
                    templateService.Message = row["message"].ToString();

                    templateService.SoundDiag = row["sound_diag"].ToString();
                    templateService.MessageDiag = row["message_diag"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, which leaves the instance as filled up to that point.
                conn.WriteLog(ex.ToString());
            }

            return templateService;
        }

        /// <summary>
        /// ดึง template ตาม template_name
        /// </summary>
        /// <param name="templateName"></param>
        /// <returns></returns>        
        public SharedTemplateService GetTemplateServiceByTemplateName(string templateName)
        {
            SharedTemplateService templateService = new SharedTemplateService();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* FROM template_service t WHERE t.template_name='" + conn.ReplaceStringToSql(templateName) + "';");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Unlike the by-id loader, this one does not copy SoundDiag and MessageDiag,
                    // so they stay null.
                    templateService.TemplateServiceId = row["template_service_id"].ToString();
                    templateService.TemplateName = row["template_name"].ToString();
                    templateService.Sound = row["sound"].ToString();
                    templateService.Message = row["message"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateService;
        }

        /// <summary>
        /// เพิ่ม หรือ แก้ไข รายการ Template
        /// </summary>
        /// <param name="templateName"></param>
        public string InsertTemplateService(string templateName, string templateId)
        {
            // An empty return means success; otherwise it holds the Thai message for the first
            // check that failed.
            string msg = "";

            if (string.IsNullOrEmpty(templateName))
            {
                msg = "กรุณาระบุชื่อจุดบริการรวม";
            }
            else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT t.template_service_id FROM template_service t WHERE t.template_name='" + conn.ReplaceStringToSql(templateName) + "' AND t.template_service_id!='" + templateId + @"'; ", "template_service_id")))
            {
                // The lookup excludes the row being edited. Renaming template 5 to its own current
                // name finds only id 5 and passes, while a name held by any other id lands here.
                // With an empty templateId every stored id differs from the empty literal, so any
                // existing use of the name counts.
                msg = "มีชื่อจุดบริการนี้อยู่แล้ว";
            }
            else
            {
                // An empty templateId means a new template; any other value renames the row with
                // that id, whether or not such a row exists.
                if (string.IsNullOrEmpty(templateId))
                {
                    // Insert
                    conn.PeldevioSqlCommand(@"INSERT INTO template_service(template_name) VALUES('" + conn.ReplaceStringToSql(templateName) + @"');");
                }
                else
                {
                    // Update
                    conn.PeldevioSqlCommand(@"UPDATE template_service SET template_name='" + conn.ReplaceStringToSql(templateName) + @"' WHERE template_service_id='" + templateId + @"'; ");
                }
            }
            return msg;
        }


        /// <summary>
        /// Delete template
        /// </summary>
        /// <param name="templateServiceId"></param>
        public void DeleteTemplate(string templateServiceId)
        {
            // delete template

            conn.PeldevioSqlCommand("DELETE FROM template_service WHERE template_service_id='" + templateServiceId + @"'; ");

            // delete room in template
            SharedTemplateServiceRoom sharedRoom = new SharedTemplateServiceRoom();
            // Room and button rows are cleared after the template row, each through its own class
            // and that class's own connection helper, keyed by the same id.
            sharedRoom.DeleteRoomByTemplateServiceId(templateServiceId);

            // delete btn in template
            SharedTemplateServiceBtn sharedBtn = new SharedTemplateServiceBtn();
            sharedBtn.DeleteTemplateServiceBtnByTemplateServiceId(templateServiceId);
        }

        /// <summary>
        /// Delete room in Template
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <param name="roomCode"></param>
        public void DeleteRoom(string templateServiceId, string roomCode)
        {


            // Removes one room from a template, in the same way as
            // SharedTemplateServiceRoom.DeleteRoom; rows of other templates with that room code
            // stay.
            conn.PeldevioSqlCommand("DELETE FROM template_service_room WHERE template_service_id='" + templateServiceId + @"' AND room_code='" + conn.ReplaceStringToSql(roomCode) + @"'; ");
        }

        // update 

        public void UpdateSound(string templateServiceId, string sound)
        {
            // Changes only the sound column; the separate sound_diag column is set by
            // UpdateSoundMessageDiag.
            conn.PeldevioSqlCommand("UPDATE template_service SET sound='" + conn.ReplaceStringToSql(sound) + @"' WHERE template_service_id='" + templateServiceId + @"'; ");
        }

        public void UpdateMessage(string templateServiceId, string message)
        {
            // Sets only the message column and leaves message_diag unchanged.
            conn.PeldevioSqlCommand("UPDATE template_service SET message='" + conn.ReplaceStringToSql(message) + @"' WHERE template_service_id='" + templateServiceId + @"'; ");
        }

        /// <summary>
        /// update เสียงข้อความประกาศ กรณีบริการจุดเดียว
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="sound"></param>
        /// <param name="message"></param>
        public void UpdateSoundMessageDiag(string templateId, string sound, string message)
        {
            try
            {
                // A null or empty id is rejected before any SQL is built.
                if (!string.IsNullOrEmpty(templateId))
                {
                    sound = conn.ReplaceStringToSql(sound);
                    message = conn.ReplaceStringToSql(message);

                    // Both diagnosis columns are written in one statement, so a caller changing
                    // only one of them must pass the current value of the other.
                    conn.PeldevioSqlCommand(@"UPDATE template_service SET 
                        sound_diag='" + sound + @"',
                        message_diag='" + message + @"' 
                        WHERE template_service_id='" + templateId + @"';");

                }
                else
                {
                    throw new Exception("กรุณาระบุ Template");
                }
            }
            catch (Exception ex)
            {
                // The guard's message and any database failure both reach the caller as a plain
                // Exception that carries only the message.
                throw new Exception(ex.Message);
            }
        }
    }
}
