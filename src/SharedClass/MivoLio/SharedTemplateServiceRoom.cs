/*
 * Keeps the rooms assigned to a service template in template_service_room and reads them back in
 * three shapes: code and name sorted by name, category names only, and code and name unsorted.
 * Insert returns a message string instead of throwing, and it adds a pair only when the template
 * does not already hold that room. Room names and categories come from joins against room, so
 * which rows are listed depends on the join type each query uses. SqlText escapes every value
 * before it is concatenated into SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedTemplateServiceRoom
    {
        SharedConnectData conn = new SharedConnectData();

        private string templateServiceId;
        private string roomCode;
        private string roomName;
        private string categoryName;

        /// <summary>
        /// Doubles backslashes and single quotes, so it's becomes it''s; null is returned as null
        /// and concatenates as an empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// ไอดี template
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
        /// Filled only by the category loader; the other loaders leave it null.
        /// </summary>
        public string CategoryName
        {
            get
            {
                return categoryName;
            }

            set
            {
                categoryName = value;
            }
        }

        /// <summary>
        /// เพิ่ม รายการ ห้องใน template
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <param name="roomCode"></param>
        public string InsertTemplateServiceRoom(string templateServiceId, string roomCode)
        {
            // Empty means the room was added. roomCode is checked before templateServiceId, so
            // when both are missing the room message is returned.
            string msg = "";
            if (string.IsNullOrEmpty(roomCode))
                msg = ("กรุณาเลือกห้อง");

            else if (string.IsNullOrEmpty(templateServiceId))
                msg = ("กรุณาระบุ Template");
            else if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT t.room_code FROM template_service_room t WHERE t.template_service_id='" + SqlText(templateServiceId) + "' AND t.room_code='" + SqlText(roomCode) + "'; ", "room_code")))
            {
                // Runs only after the lookup found no row for this template and room, so this
                // method stores each pair at most once.
                conn.PeldevioSqlCommand("INSERT INTO template_service_room(template_service_id,room_code) " +
                    "VALUES('" + SqlText(templateServiceId) + "','" + SqlText(roomCode) + "');");
            }
            else
            {
                msg = ("มีห้องนี้อยู่แล้ว");
            }
            return msg;
        }



        /// <summary>
        /// ลบรายการ ห้อง ตาม templateServiceId
        /// </summary>
        /// <param name="templateServiceId"></param>
        public void DeleteRoomByTemplateServiceId(string templateServiceId)
        {
            // Removes every room of a template; SharedTemplateService.DeleteTemplate calls this
            // after deleting the template row.
            conn.PeldevioSqlCommand("DELETE FROM template_service_room WHERE template_service_id='" + SqlText(templateServiceId) + "'; ");
        }

        /// <summary>
        /// ลบ รายการ ห้องใน template
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <param name="roomCode"></param>
        public void DeleteRoom(string templateServiceId, string roomCode)
        {
            // Removes a single template and room pair; other templates holding the same room keep
            // it.
            conn.PeldevioSqlCommand("DELETE FROM template_service_room WHERE template_service_id='" + SqlText(templateServiceId) + "' AND room_code='" + SqlText(roomCode) + @"'; ");
        }

        /// <summary>
        /// ดึงรายการห้อง ใน template
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <returns></returns>
        public List<SharedTemplateServiceRoom> GetRoomByTemplateServiceId(string templateServiceId)
        {
            List<SharedTemplateServiceRoom> templateServiceRooms = new List<SharedTemplateServiceRoom>();

            try
            {
                // This is an INNER JOIN with room, so assigned codes that have no room row are
                // left out; the rest are ordered by room name.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.*,r.room_name FROM template_service_room t " +
                    "INNER JOIN room r ON r.room_code=t.room_code " +
                    "WHERE t.template_service_id='" + SqlText(templateServiceId) + "' ORDER BY r.room_name;"
                    );

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateServiceRooms.Add(new SharedTemplateServiceRoom
                    {
                        TemplateServiceId = row["template_service_id"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        RoomName = row["room_name"].ToString(),
                    });


                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; the returned list holds whatever rows were
                // copied before the failure.
                conn.WriteLog(ex.ToString());
            }

            return templateServiceRooms;
        }

        /// <summary>
        /// ดึง Category ของห้องใน template
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <returns></returns>
        public List<SharedTemplateServiceRoom> GetTemplateServiceRoomGetCategoryNameByTemplateServiceId(string templateServiceId)
        {
            List<SharedTemplateServiceRoom> templateServiceRoomsCategoryName = new List<SharedTemplateServiceRoom>();

            try
            {
                // The LEFT JOIN keeps every assigned room, so one item is returned per assignment.
                // Repeated categories are not merged, and a code with no room row gives an empty
                // CategoryName, because DBNull converts to an empty string.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT r.category_name 
                    FROM template_service_room tsr
                    LEFT JOIN room r ON r.room_code = tsr.room_code
                    WHERE tsr.template_service_id = '" + SqlText(templateServiceId) + "'");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateServiceRoomsCategoryName.Add(new SharedTemplateServiceRoom
                    {
                        CategoryName = row["category_name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateServiceRoomsCategoryName;
        }

        /// <summary>
        /// ดึง Room_code กับ Room_name
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <returns></returns>
        public List<SharedTemplateServiceRoom> GetTemplateServiceRoomGetRoomCodeByTemplateServiceId(string templateServiceId)
        {
            List<SharedTemplateServiceRoom> templateServiceRoomsRoomCode = new List<SharedTemplateServiceRoom>();

            try
            {
                // room_code is read from room, not from the assignment, so under this LEFT JOIN an
                // assignment with no room row gives an item with empty RoomCode and RoomName.
                // Unlike GetRoomByTemplateServiceId, these rows are not sorted.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT r.room_code,r.room_name 
                    FROM template_service_room tsr
                    LEFT JOIN room r ON r.room_code = tsr.room_code
                    WHERE tsr.template_service_id = '" + SqlText(templateServiceId) + "'");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateServiceRoomsRoomCode.Add(new SharedTemplateServiceRoom
                    {
                        RoomCode = row["room_code"].ToString(),
                        RoomName = row["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Logged, not rethrown.
                conn.WriteLog(ex.ToString());
            }

            return templateServiceRoomsRoomCode;
        }
    }
}
