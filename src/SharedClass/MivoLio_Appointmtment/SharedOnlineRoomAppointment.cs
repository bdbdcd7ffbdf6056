/*
 * Keeps the mapping from menus to rooms used by online appointments, and reads menus together with
 * their room data. InserOnlineRoomAppointment adds or updates an online_room_appointment row keyed
 * by menu_id and stamps it with today's date. GetOnlineRoomAppointmentAll and
 * GetOnlineRoomAppointmentBymenuId read that table joined to room for the room name.
 * GetOnlineMenuByMenuId reads online_menu instead, joined to room for the name and category, and
 * InsertOnlineQueue uses it to get the category and room for numbering.
 */
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio_Appointmtment
{
    public class SharedOnlineRoomAppointment
    {
        private SharedConnectData conn = new SharedConnectData();
        private string menuId;
        private string menuName;
        private string roomCode;
        private string roomName;
        private string doctorName;
        private string date;
        private string number_queues;
        private string categoryName;
        private string message;

        public string Message { get => message; set => message = value; }
        public string MenuId { get => menuId; set => menuId = value; }
        public string MenuName { get => menuName; set => menuName = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string RoomName { get => roomName; set => roomName = value; }
        public string DoctorName { get => doctorName; set => doctorName = value; }
        public string Date { get => date; set => date = value; }
        public string Number_queues { get => number_queues; set => number_queues = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }

        /// <summary>
        /// Message is set to "success" in both branches without reading the row back. The update
        /// writes menu_id back to the value it matched, so this method never changes the key.
        /// </summary>
        public SharedOnlineRoomAppointment InserOnlineRoomAppointment(string menuId,string menuName,string roomCode)
        {
            SharedOnlineRoomAppointment  result = new SharedOnlineRoomAppointment();
            menuId = conn.ReplaceStringToSql(menuId);
            menuName = conn.ReplaceStringToSql(menuName);
            roomCode = conn.ReplaceStringToSql(roomCode);
            // A non-empty id means the menu already has a row, so the update branch is taken
            // instead of the insert.
            string id = conn.PeldevioSelectField(
                 "SELECT menu_id FROM online_room_appointment WHERE menu_id = '" + menuId + "'", "menu_id");
            if (string.IsNullOrEmpty(id))
            {
                
                conn.PeldevioSqlCommand("INSERT INTO online_room_appointment(menu_id, menu_name, room_code, date) " +
                    "VALUES('" + menuId + "','" + menuName + "','" + roomCode + "',CURDATE());");
                

                result.Message = "success";
            }
            else
            {
                conn.PeldevioSqlCommand(@"UPDATE online_room_appointment SET
                menu_id = '" + id + "', " +
                "menu_name = '" + menuName + "', " +
                "room_code = '" + roomCode + "', " +
                "date = CURDATE() " +
                "WHERE menu_id = '" + id + "';");

                result.Message = "success";
            }
            return result;
        }

        /// <summary>
        /// The LEFT JOIN keeps rows whose room_code has no room entry; for those rows RoomName is
        /// empty. Errors are logged and yield an empty or partial list.
        /// </summary>
        public List<SharedOnlineRoomAppointment> GetOnlineRoomAppointmentAll()
        {
            List<SharedOnlineRoomAppointment> list = new List<SharedOnlineRoomAppointment>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(

                @"SELECT da.*,r.room_name 
                    FROM online_room_appointment da
                    LEFT JOIN room r ON r.room_code = da.room_code
                    ORDER BY da.menu_id");
                foreach (DataRow item in conn.dataSql.Rows)
                {
                    list.Add(new SharedOnlineRoomAppointment() {
                        
                        MenuId = item["menu_id"].ToString(),
                        MenuName = item["menu_name"].ToString(),
                        RoomCode = item["room_code"].ToString(),
                        RoomName = item["room_name"].ToString(),
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Returns a blank object when no row matches or the query fails. The loop sets the private
        /// menuId field directly, which has the same effect as the MenuId setter.
        /// </summary>
        public SharedOnlineRoomAppointment GetOnlineRoomAppointmentBymenuId(string menuId)
        {
            SharedOnlineRoomAppointment roomAppointment = new SharedOnlineRoomAppointment();
            try
            {
                menuId = conn.ReplaceStringToSql(menuId);
                conn.dataSql = conn.PeldevioGetDataSql(
                   @"
                   SELECT da.*,r.room_name 
                    FROM online_room_appointment da
                    LEFT JOIN room r ON r.room_code = da.room_code
                    WHERE da.menu_id='" + menuId + "' ORDER BY da.menu_id\r\n                ");
                foreach (DataRow item in conn.dataSql.Rows)
                {
                    roomAppointment.menuId = item["menu_id"].ToString();
                    roomAppointment.MenuName = item["menu_name"].ToString();
                    roomAppointment.RoomCode = item["room_code"].ToString();
                    roomAppointment.RoomName = item["room_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return roomAppointment;
        }

        /// <summary>
        /// When the system_qn setting is '1', only rooms with a non-empty category_name can join. A
        /// menu whose room has no category is then not found, MenuId stays null, and
        /// InsertOnlineQueue reports its missing-menu message. With any other setting, CategoryName
        /// may come back empty.
        /// </summary>
        public SharedOnlineRoomAppointment GetOnlineMenuByMenuId(string menuId)
        {
            SharedOnlineRoomAppointment roomAppointment = new SharedOnlineRoomAppointment();
            try
            {
                SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
                String status_qn = sharedSystemSetting.GetStatus("system_qn");
                String sql = "";
                if (status_qn == "1")
                {

                    sql = " AND (r.category_name IS NOT NULL AND r.category_name !='') ";
                }
                menuId = conn.ReplaceStringToSql(menuId);
                conn.dataSql = conn.PeldevioGetDataSql(
                   @"
                    SELECT o.*,r.room_name,r.category_name 
                    FROM online_menu o 
                    INNER JOIN room r ON r.room_code=o.room_code " + sql + @" 
                    WHERE o.menu_id='" + menuId + @"'; 
                ");

                foreach (DataRow item in conn.dataSql.Rows)
                {
                    roomAppointment.MenuId = item["menu_id"].ToString();
                    roomAppointment.MenuName = item["menu_name"].ToString();
                    roomAppointment.RoomCode = item["room_code"].ToString();
                    roomAppointment.RoomName = item["room_name"].ToString();
                    roomAppointment.CategoryName = item["category_name"].ToString();
                }
                

            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return roomAppointment;
        }
    }
}
