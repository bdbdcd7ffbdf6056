/*
 * Manages which rooms belong to a board template, stored as template id and room_code pairs in
 * template_board_all_room. The read method fills conn.dataSql with a join against room and copies
 * each row into a new instance of this class, so the class is both the data access object and its
 * row type. Insert adds a pair only after a lookup shows it is absent. Every value passes through
 * EscapeSql before it is concatenated into SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedTemplateBoardAllRoom
    {
        SharedConnectData conn = new SharedConnectData();

        private string templateBoardAllId;
        private string roomCode;
        private string roomName;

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

        /// <summary>
        /// ดึงรายการห้องใช้งาน ของ template
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public List<SharedTemplateBoardAllRoom> GetTemplateBoardAllRoomsByTemplateId(string templateId)
        {
            List<SharedTemplateBoardAllRoom> templateBoardAllRooms = new List<SharedTemplateBoardAllRoom>();
            try
            {
                // The INNER JOIN drops any pair whose room_code has no row in room, so such a pair
                // stays stored but is never listed.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* ,r.room_name
                    FROM template_board_all_room t 
                    INNER JOIN room r ON r.room_code=t.room_code
                    WHERE t.template_board_all_id='" + EscapeSql(templateId) + @"'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateBoardAllRooms.Add(new SharedTemplateBoardAllRoom
                    {
                        TemplateBoardAllId = row["template_board_all_id"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        RoomName = row["room_name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // The failure is logged in full, then rethrown as a new Exception that carries
                // only the message text.
                throw new Exception(ex.Message);
            }

            return templateBoardAllRooms;
        }

        /// <summary>
        /// เพิ่มรายการห้องใช้งาน กรณีไม่มีซ้ำ
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="roomCode"></param>
        public void Insert(string templateId, string roomCode)
        {
            try
            {
                // Checks run in order: a missing template id is reported before a missing room,
                // and both are reported before any database access.
                if (string.IsNullOrEmpty(templateId))
                {
                    throw new Exception("templateId null");
                }
                if (string.IsNullOrEmpty(roomCode))
                {
                    throw new Exception("กรุณาเลือกห้อง");
                }

                // ตรวจสอบด้วยว่ามีห้องนี้อยู่ใน template นี้หรือยัง


                if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT r.template_board_all_id FROM template_board_all_room r WHERE r.room_code='" + EscapeSql(roomCode) + "' AND r.template_board_all_id='" + EscapeSql(templateId) + "'; ", "template_board_all_id")))
                {
                    // Reached only when the lookup came back empty, meaning this template does not
                    // yet hold this room; a second call with the same pair throws the duplicate
                    // message instead.
                    conn.PeldevioSqlCommand("INSERT INTO template_board_all_room(template_board_all_id,room_code) " +
                        "VALUES('" + EscapeSql(templateId) + "','" + EscapeSql(roomCode) + "')");

                }
                else
                {
                    throw new Exception("มีรายการนี้อยู่แล้ว");
                }

            }
            catch (Exception ex)
            {
                // Validation and duplicate exceptions also land here, so callers receive the same
                // Thai message text in a plain Exception.
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// ลบรายการห้องใช้งาน
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="roomCode"></param>
        public void Delete(string templateId, string roomCode)
        {
            // There is no validation here: a null argument becomes an empty literal, because
            // EscapeSql returns null and C# string concatenation treats null as empty.
            conn.PeldevioSqlCommand(@"DELETE FROM template_board_all_room WHERE template_board_all_id='" + EscapeSql(templateId) + "' AND room_code='" + EscapeSql(roomCode) + @"'; ");
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted SQL literal, so A'B\C
        /// becomes A''B\\C; null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

    }
}
