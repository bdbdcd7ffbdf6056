/*
 * Manages sound templates, which are named rows with ids in template_sound, and their room lists
 * in template_sound_detail, which pairs a template id with a room code. Names and room pairs are
 * added only after a lookup shows no duplicate, and those two insert methods report every failure
 * as an exception carrying its message. Reads fill conn.dataSql and copy rows into instances of
 * this class. TemplatesoundId holds a template id or a detail row id, depending on the loader.
 * Deleting a template also removes its detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedTemplateSound
    {
        SharedConnectData conn = new SharedConnectData();

        private string templatesoundName;
        private string templatesoundId;
        private string roomCode;
        private string roomName;

        public string TemplatesoundName
        {
            get
            {
                return templatesoundName;
            }

            set
            {
                templatesoundName = value;
            }
        }
        public string TemplatesoundId
        {
            get
            {
                return templatesoundId;
            }

            set
            {
                templatesoundId = value;
            }
        }

        /// <summary>
        /// รหัสห้อง
        /// </summary>
        public string RoomCode
        {
            get
            {
                return roomCode;
            }

            set
            {
                roomCode = value;
            }
        }

        /// <summary>
        /// ชื่อห้อง
        /// </summary>
        public string RoomName
        {
            get
            {
                return roomName;
            }

            set
            {
                roomName = value;
            }
        }

        public List<SharedTemplateSound> GetSharedTemplateSoundAll()
        {
            List<SharedTemplateSound> templatesound = new List<SharedTemplateSound>();

            try
            {

                // Only the name and id are copied; RoomCode and RoomName stay null on these items.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT ts.* FROM template_sound ts ORDER BY ts.id; ");

                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    templatesound.Add(new SharedTemplateSound()
                    {
                        TemplatesoundName = row["template"].ToString(),
                        TemplatesoundId = row["id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so a failed read returns a short or empty list.
                conn.WriteLog(ex.ToString());
            }

            return templatesound;

        }


        /// <summary>
        /// เพิ่ม หรือ แก้ไข รายการ Template
        /// </summary>
        /// <param name="templateSoundName"></param>
        /// <param name="templateSoundOld"></param>
        public void InsertTemplateSound(string templateSoundName, string templateSoundOld)
        {
            try
            {
                // A null or empty name throws before any SQL runs, and the message reaches the
                // caller through the catch below.
                if (!string.IsNullOrEmpty(templateSoundName))
                {
                    templateSoundName = conn.ReplaceStringToSql(templateSoundName);
                    // templateSoundOld is converted only when it holds text; a null old name then
                    // concatenates as an empty literal in the queries below.
                    if (!string.IsNullOrEmpty(templateSoundOld))
                        templateSoundOld = conn.ReplaceStringToSql(templateSoundOld);

                    if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT ts.template FROM template_sound ts WHERE ts.template='" + templateSoundName + "' AND ts.template!='" + templateSoundOld + @"'; ", "template")))
                    {
                        // The duplicate lookup skips the old name, so renaming Main to Main
                        // passes, while renaming it to a name another row already has throws. An
                        // empty old name inserts a new template; otherwise the row whose name
                        // equals the old name is renamed.
                        if (string.IsNullOrEmpty(templateSoundOld))
                        {
                            // Insert
                            conn.PeldevioSqlCommand(@"INSERT INTO template_sound(template) VALUES('" + templateSoundName + @"');");

                        }
                        else
                        {
                            // Update
                            conn.PeldevioSqlCommand(@"UPDATE template_sound SET 
                                template='" + templateSoundName + @"' 
                                WHERE template='" + templateSoundOld + @"';
                            ");
                        }
                    }
                    else
                    {
                        // Reached when another row already uses the new name.
                        throw new Exception("มีรายการนี้อยู่แล้ว");
                    }
                }
                else
                {
                    throw new Exception("กรุณาระบุชื่อ Template");
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether validation or database, is rethrown as a plain Exception
                // that carries only its message.
                throw new Exception(ex.Message);
            }

        }


        /// <summary>
        /// เพิ่ม รายชื่อห้อง template
        /// </summary>
        /// <param name="roomCode"></param>
        /// <param name="templateSoundId"></param>
        public void InsertTemplateSoundName(string roomCode, string templateSoundId)
        {
            try
            {
                // Only the template id is required here; roomCode is not checked for emptiness.
                if (!string.IsNullOrEmpty(templateSoundId))
                {
                    templateSoundId = conn.ReplaceStringToSql(templateSoundId);
                    roomCode = conn.ReplaceStringToSql(roomCode);

                    // Each template and room pair is stored at most once through this method; a
                    // repeat throws the duplicate message.
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT tsd.template_id FROM template_sound_detail tsd  WHERE tsd.template_id='" + templateSoundId + "' AND tsd.room_code ='" + roomCode + @"'; ", "template_id")))
                    {
                        conn.PeldevioSqlCommand(@"INSERT INTO template_sound_detail(template_id,room_code) VALUES('" + templateSoundId + "','" + roomCode + @"');");

                    }
                    else
                    {

                        throw new Exception("มีรายการนี้อยู่แล้ว");
                    }
                }
                else
                {
                    throw new Exception("กรุณาเลือก");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// ดึงข้อมูลห้อง ตาม Template
        /// </summary>
        /// <param name="templateSoundId"></param>
        /// <returns></returns>
        public List<SharedTemplateSound> GetSharedRoomsByTemplateSoundName(string templateSoundId)
        {
            List<SharedTemplateSound> templateroomsName = new List<SharedTemplateSound>();

            try
            {
                templateSoundId = conn.ReplaceStringToSql(templateSoundId);
                // Although the query is written as a LEFT JOIN, the WHERE on tsd.template_id drops
                // rooms that have no matching detail row, so only rooms assigned to this template
                // are returned. TemplatesoundId on each item is the detail row's id, not the
                // template id.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                   SELECT r.*,tsd.id FROM room r
                   LEFT JOIN template_sound_detail tsd ON tsd.room_code = r.room_code
                   WHERE tsd.template_id = '" + templateSoundId + "'");

                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    templateroomsName.Add(new SharedTemplateSound()
                    {
                        TemplatesoundId = row["id"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        RoomName = row["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateroomsName;
        }

        /// <summary>
        /// Removes the template row by id and then all of its room pairs in template_sound_detail,
        /// which refer to the template through template_id.
        /// </summary>
        public void DeleteTemplateSoundName(string templateSoundId)
        {
            templateSoundId = conn.ReplaceStringToSql(templateSoundId);
            conn.PeldevioSqlCommand("DELETE FROM template_sound WHERE id='" + templateSoundId + @"';");
            conn.PeldevioSqlCommand("DELETE FROM template_sound_detail WHERE template_id='" + templateSoundId + @"';");

        }

        /// <summary>
        /// Removes one room from one sound template; the template itself and its other rooms stay.
        /// </summary>
        public void DeleteTemplateSoundDetail(string room, string templateSoundID)
        {
            templateSoundID = conn.ReplaceStringToSql(templateSoundID);
            room = conn.ReplaceStringToSql(room);
            conn.PeldevioSqlCommand("DELETE FROM template_sound_detail WHERE template_id='" + templateSoundID + @"' AND room_code ='" + room + @"';");
        }
    }
}
