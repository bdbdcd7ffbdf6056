/*
 * Represents one row of template_board_all and also reads and writes that table through the
 * SharedConnectData instance in its conn field. Reads run a query, leave the result table on
 * conn.dataSql, and copy columns into new instances as strings. Writes build SQL text from values
 * first passed through ReplaceStringToSql. GetTemplateBoardAllById is the exception: it sends the
 * id as parameter @p0. Read failures are logged and rethrown as a new Exception that keeps only
 * the message text.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedTemplateBoardAll
    {
        /// <summary>
        /// Each instance, including every instance built for a list result, creates its own helper;
        /// every read replaces conn.dataSql with its own result table.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        private string templateBoardAllId;
        private string templateName;
        private string message;
        private string readSound;
        private string board_Style_Id;

        /// <summary>
        /// ไอดี template
        /// </summary>
        public string TemplateBoardAllId
        {
            get
            {
                return templateBoardAllId;
            }

            set
            {
                templateBoardAllId = value;
            }
        }

        /// <summary>
        /// ชื่อ template 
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

        public string ReadSound
        {
            get
            {
                return readSound;
            }

            set
            {
                readSound = value;
            }
        }
        public string Board_Style_Id
        {
            get
            {
                return board_Style_Id;
            }

            set
            {
                board_Style_Id = value;
            }
        }

        /// <summary>
        /// ดึง template ทั้งหมด
        /// </summary>
        /// <returns></returns>        
        public List<SharedTemplateBoardAll> GetTemplateBoardAlls()
        {
            // The list stays empty when the table has no rows; the rows come back ordered by
            // template_board_all_id.
            List<SharedTemplateBoardAll> templateBoardAlls = new List<SharedTemplateBoardAll>();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* 
                    FROM template_board_all t 
                    ORDER BY t.template_board_all_id;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Only id, name and message are copied here, so ReadSound and Board_Style_Id
                    // stay null on list items.
                    templateBoardAlls.Add(new SharedTemplateBoardAll
                    {
                        TemplateBoardAllId = row["template_board_all_id"].ToString(),
                        TemplateName = row["template_name"].ToString(),
                        Message = row["message"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // The full exception text goes only to the log; callers receive just ex.Message,
                // without the stack trace or inner exception.
                throw new Exception(ex.Message);
            }

            return templateBoardAlls;
        }

        public SharedTemplateBoardAll GetTemplateBoardAllById(string templateBoardAllId)
        {
            // When no row matches, this empty instance is returned with every property null, never
            // a null reference.
            SharedTemplateBoardAll templateBoardAll = new SharedTemplateBoardAll();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* 
                    FROM template_board_all t 
                    WHERE t.template_board_all_id=@p0;", templateBoardAllId);

                // Each matching row overwrites the same object, so if several rows matched, the
                // last one's values would be returned.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateBoardAll.TemplateBoardAllId = row["template_board_all_id"].ToString();
                    templateBoardAll.TemplateName = row["template_name"].ToString();
                    templateBoardAll.Message = row["message"].ToString();
                    templateBoardAll.ReadSound = row["read_sound"].ToString();
                    templateBoardAll.Board_Style_Id = row["board_style_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                throw new Exception(ex.Message);
            }

            return templateBoardAll;
        }

        public SharedTemplateBoardAll GetBoardAllById(string templateId)
        {
            SharedTemplateBoardAll templateBoardAll = new SharedTemplateBoardAll();

            try
            {
                // The same lookup as GetTemplateBoardAllById, except that the id is escaped and
                // embedded in a quoted SQL literal rather than passed as a parameter.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* 
                    FROM template_board_all t 
                    WHERE t.template_board_all_id = '" + conn.ReplaceStringToSql(templateId) + "';");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateBoardAll.TemplateBoardAllId = row["template_board_all_id"].ToString();
                    templateBoardAll.TemplateName = row["template_name"].ToString();
                    templateBoardAll.Message = row["message"].ToString();
                    templateBoardAll.ReadSound = row["read_sound"].ToString();
                    templateBoardAll.Board_Style_Id = row["board_style_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                throw new Exception(ex.Message);
            }

            return templateBoardAll;
        }

        /// <summary>
        /// เพิ่ม หรือ แก้ไข รายการ Template
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="message"></param>
        public void Insert(string templateName, string message, string templateBoardAllId, string boardstyle)
        {
            try
            {
                // Values are escaped before validation, so the empty-name check and the duplicate
                // check both see the escaped text.
                templateName = conn.ReplaceStringToSql(templateName);
                message = conn.ReplaceStringToSql(message);
                templateBoardAllId = conn.ReplaceStringToSql(templateBoardAllId);
                boardstyle = conn.ReplaceStringToSql(boardstyle);

                if (string.IsNullOrEmpty(templateName))
                {
                    throw new Exception("กรุณาระบุ Template");
                }

                // Finds another row with the same name but a different id. For example, saving
                // "Morning" with id "5" while row 7 is named "Morning" returns "7", and the save
                // is refused. For a new template the id is empty, so any existing row with that
                // name counts as a duplicate.
                string duplicateTemplateId = conn.PeldevioSelectField(@"SELECT t.template_board_all_id 
                        FROM template_board_all t 
                        WHERE t.template_name='" + templateName + @"' AND t.template_board_all_id!='" + templateBoardAllId + "'; ", "template_board_all_id");

                if (string.IsNullOrEmpty(duplicateTemplateId))
                {
                    // An empty id selects INSERT. The column list omits template_board_all_id and
                    // read_sound.
                    if (string.IsNullOrEmpty(templateBoardAllId))
                    {
                        conn.PeldevioSqlCommand(@"INSERT INTO template_board_all(template_name, message,board_style_id) VALUES(
                            '" + templateName + @"',
                            '" + message + @"',
                            '" + boardstyle + @"');");
                    }
                    else
                    {
                        // UPDATE leaves read_sound untouched; that column is changed only through
                        // UpdateTemplateBoardAll.
                        conn.PeldevioSqlCommand(@"UPDATE template_board_all SET 
                            template_name='" + templateName + @"',
                            message='" + message + @"' ,
                            board_style_id='" + boardstyle + @"'
                            WHERE template_board_all_id='" + templateBoardAllId + "'; ");
                    }
                }
                else
                {
                    throw new Exception("มีชื่อนี้อยู่แล้ว");
                }
            }
            catch (Exception ex)
            {
                // Unlike the reads, this path writes no log. The validation messages thrown above
                // reach the caller unchanged, wrapped in a new Exception.
                throw new Exception(ex.Message);
            }

        }


        /// <summary>
        /// อัพเดทเสียงอ่าน ของ template
        /// </summary>
        /// <param name="TemplateId"></param>
        /// <param name="sound"></param>
        public void UpdateTemplateBoardAll(string TemplateId, string sound)
        {
            // There is no try/catch here, so errors from PeldevioSqlCommand reach the caller as
            // thrown. Only read_sound changes, and an id that matches no row updates nothing.
            conn.PeldevioSqlCommand(@"UPDATE template_board_all SET 
                read_sound='" + conn.ReplaceStringToSql(sound) + @"'
                WHERE template_board_all_id='" + conn.ReplaceStringToSql(TemplateId) + "'; ");
        }

        /// <summary>
        /// ลบแม่แบบการประกาศ Board all
        /// </summary>
        /// <param name="templateId"></param>
        public void Delete(string templateId)
        {
            templateId = conn.ReplaceStringToSql(templateId);
            // One command text carries two DELETE statements: one removes the template row, and
            // the other removes the template_board_all_room rows that share the same id.
            conn.PeldevioSqlCommand(@"DELETE FROM template_board_all WHERE template_board_all_id='" + templateId + @"';
                DELETE FROM template_board_all_room WHERE template_board_all_id='" + templateId + @"'; ");
        }
    }
}
