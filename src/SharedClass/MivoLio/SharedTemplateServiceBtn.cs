/*
 * Stores the queue-call buttons of a service template in template_service_btn, where each row
 * joins a template id, a button name and a room code. Listing returns one template's buttons
 * sorted by name without their rooms, and a second loader fetches one button together with its
 * room. Insert accepts a button only when the same template, name and room triple is absent.
 * Deletion works by template and name, or by whole template; SharedTemplateService.DeleteTemplate
 * uses the latter. Values are escaped by EscapeSql before concatenation.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedTemplateServiceBtn
    {
        SharedConnectData conn = new SharedConnectData();

        private string templateServiceId;
        private string serviceName;
        private string roomCode;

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
        /// ชื่อบริการ ปุ่มเรียกคิว จุดบริการ
        /// </summary>
        public string ServiceName
        {
            get
            {
                return serviceName;
            }

            set
            {
                serviceName = value;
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
        /// DDL ดึงรายการปุ่มเรียกคิว ตาม template 
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <returns></returns>
        public List<SharedTemplateServiceBtn> GetTemplateServiceBtnsByTemplateServiceId(string templateServiceId)
        {
            List<SharedTemplateServiceBtn> templateServiceBtns = new List<SharedTemplateServiceBtn>();

            try
            {
                // Sorted by service_name; RoomCode is not copied, so listed items carry only the
                // template id and the name.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* FROM template_service_btn t WHERE t.template_service_id='" + EscapeSql(templateServiceId) + "' ORDER BY t.service_name; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateServiceBtns.Add(new SharedTemplateServiceBtn
                    {
                        TemplateServiceId = row["template_service_id"].ToString(),
                        ServiceName = row["service_name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateServiceBtns;
        }

        /// <summary>
        /// ดึงรายการปุ่มเรียกคิว ตาม template และชื่อบริการ
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <param name="templateServiceName"></param>
        /// <returns></returns>
        public SharedTemplateServiceBtn GetTemplateServiceBtnsByTemplateServiceIdAndServiceName(string templateServiceId, string templateServiceName)
        {
            // Stays empty when nothing matches. Because the same name can be stored with different
            // room codes, several rows can match, and the last row read supplies RoomCode.
            SharedTemplateServiceBtn templateServiceBtn = new SharedTemplateServiceBtn();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.* FROM template_service_btn t WHERE t.template_service_id='" + EscapeSql(templateServiceId) + "' AND t.service_name='" + EscapeSql(templateServiceName) + "'ORDER BY t.service_name; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateServiceBtn.TemplateServiceId = row["template_service_id"].ToString();
                    templateServiceBtn.ServiceName = row["service_name"].ToString();
                    templateServiceBtn.RoomCode = row["room_code"].ToString();
                }


            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the caller gets the instance as filled before the
                // error.
                conn.WriteLog(ex.ToString());
            }

            return templateServiceBtn;
        }

        /// <summary>
        /// เพิ่ม รายการปุ่มเรียกคิว
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <param name="serviceName"></param>
        /// <param name="roomCode"></param>
        public string InsertTemplateServiceBtn(string templateServiceId, string serviceName, string roomCode)
        {
            // Empty means the button was inserted; otherwise the text names the first check that
            // failed. Database errors are logged in the catch and leave it unchanged.
            string msg = "";
            try
            {
                if (string.IsNullOrEmpty(templateServiceId))
                {
                    msg = ("กรุณาระบุ Template");
                }
                else if (string.IsNullOrEmpty(serviceName))
                {
                    msg = ("กรุณาระบุ ชื่อปุ่มเรียกคิว");
                }
                else if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT t.service_name FROM template_service_btn t WHERE t.template_service_id='" + EscapeSql(templateServiceId) + "' AND t.service_name='" + EscapeSql(serviceName) + "' AND t.room_code='" + EscapeSql(roomCode) + "'; ", "service_name")))
                {
                    // The duplicate test includes room_code, so one name may be added once per
                    // room: button X with room A and button X with room B are both stored.
                    // roomCode itself is not required, and a null value is stored as an empty
                    // string.
                    conn.PeldevioSqlCommand("INSERT INTO template_service_btn(template_service_id,service_name,room_code) " +
                        "VALUES('" + EscapeSql(templateServiceId) + "','" + EscapeSql(serviceName) + "','" + EscapeSql(roomCode) + "');");
                }
                else
                {
                    // Reached when this exact template, name and room triple already exists.
                    msg = ("มีชื่อนี้อยู่แล้ว");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return msg;
        }


        /// <summary>
        /// ลบ รายการปุ่มเรียกคิว
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <param name="serviceName"></param>
        public void DeleteTemplateServiceBtn(string templateServiceId, string serviceName)
        {
            // Deletes by template and name only, so every room entry stored under that name for
            // the template is removed together.
            conn.PeldevioSqlCommand(@"DELETE FROM template_service_btn WHERE template_service_id='" + EscapeSql(templateServiceId) + "' AND service_name='" + EscapeSql(serviceName) + @"'; ");
        }

        /// <summary>
        /// ลบ รายการปุ่มเรียกคิว ตาม template
        /// </summary>
        /// <param name="templateServiceId"></param>
        public void DeleteTemplateServiceBtnByTemplateServiceId(string templateServiceId)
        {
            // Clears every button of a template; SharedTemplateService.DeleteTemplate calls it
            // after removing the template row.
            conn.PeldevioSqlCommand(@"DELETE FROM template_service_btn WHERE template_service_id='" + EscapeSql(templateServiceId) + @"'; ");
        }

        private static string EscapeSql(string value)
        {
            // Same escaping as the other template classes: backslashes and single quotes are
            // doubled, and null is kept.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }


    }
}
