/*
 * Links doctors to online menus in online_menu_docter, where status_delete_menu acts as a
 * soft-delete flag: '0' means live and '1' means deleted. InserOnlineMenuDocter adds or refreshes
 * a link and confirms it by reading it back. GetOnlineMenuDocterByMenuId lists live links, joined
 * to online_docter for names. The two delete methods only set the flag. DeleteOnlineMenuByMenuId
 * also calls DeleteOnlineMenuDocterAllByMenuId and DeleteDocterOnlineMenuTimeAllByMenuId for the
 * same menu and link.
 */
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio_Appointmtment
{
    public class SharedOnlineMenuDocter
    {
        private SharedConnectData conn = new SharedConnectData();
        private string menuDocterId;
        private string doctor_code;
        private string fullname;
        private string menuId;
        private string message;

        public string DocterCode { get => doctor_code; set => doctor_code = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string MenuDocterId { get => menuDocterId; set => menuDocterId = value; }
        public string MenuId { get => menuId; set => menuId = value; }
        public string Message { get => message; set => message = value; }

        /// <summary>
        /// Returns "success" or an error message rather than throwing. If a live link for this menu
        /// and doctor already exists, it is updated with the same values, so repeating the call
        /// does not add a second live link.
        /// </summary>
        public string InserOnlineMenuDocter(string menuId,string docterCode)
        {
            string message = "";
            menuId = conn.ReplaceStringToSql(menuId);
            docterCode = conn.ReplaceStringToSql(docterCode);
            string id_m = conn.PeldevioSelectField(
                 "SELECT menu_docter_id FROM online_menu_docter WHERE menu_id = '" + menuId + "' AND docter_code ='" + docterCode + "' AND status_delete_menu='0';",
                 "menu_docter_id");
            if (string.IsNullOrEmpty(id_m))
            {
                // The insert sets only menu_id and docter_code. Success is reported only if the
                // new row reads back with status_delete_menu '0', a value this statement does not
                // set itself.
                conn.PeldevioSqlCommand("INSERT INTO online_menu_docter(menu_id, docter_code) " +
                    "VALUES('" + menuId + "','" + docterCode + "' );");
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField(
                    @"SELECT menu_docter_id FROM online_menu_docter 
                    WHERE menu_id = '" + menuId + "' AND docter_code ='" + docterCode + "' AND status_delete_menu='0' LIMIT 1;",
                    "menu_docter_id")))
                {
                    message = "success";

                }
                else
                {
                    message = "บันทึกไม่สำเร็จ";
                }
            }
            else
            {
                conn.PeldevioSqlCommand(@"UPDATE online_menu_docter SET
                menu_id = '" + menuId + "', " +
                "docter_code = '" + docterCode + "' " +
                "WHERE menu_docter_id = '" + id_m + "';");
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField(
                    @"SELECT menu_docter_id FROM online_menu_docter 
                    WHERE menu_docter_id = '" + id_m + "' AND docter_code ='" + docterCode + "' AND status_delete_menu='0' LIMIT 1; ",
                    "menu_docter_id")))
                {
                    message = "success";
                }
                else
                {
                    message = "อัพเดตไม่สำเร็จ";
                }
            }
            return message;
        }
        /// <summary>
        /// Because of the LEFT JOIN, a link whose docter_code has no online_docter row still
        /// appears. In that case DocterCode and Fullname are empty, since code and name come from
        /// the joined table rather than from the link. Errors are logged and yield an empty or
        /// partial list.
        /// </summary>
        public List<SharedOnlineMenuDocter> GetOnlineMenuDocterByMenuId(string menuId)
        {
            List<SharedOnlineMenuDocter> list = new List<SharedOnlineMenuDocter>();
            try
            {
                menuId = conn.ReplaceStringToSql(menuId);
                conn.dataSql = conn.PeldevioGetDataSql(
                @"SELECT menu_docter_id,menu_id,code,name 
                        FROM online_menu_docter md
                        LEFT JOIN online_docter od ON od.code = md.docter_code
                        WHERE md.menu_id ='" + menuId + "' AND md.status_delete_menu='0';");
                foreach (DataRow item in conn.dataSql.Rows)
                {
                    list.Add(new SharedOnlineMenuDocter()
                    {
                        MenuDocterId = item["menu_docter_id"].ToString(),
                        MenuId = item["menu_id"].ToString(),
                        DocterCode = item["code"].ToString(),
                        Fullname = item["name"].ToString()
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
        /// Soft-deletes every doctor link of the menu at once. Unlike DeleteOnlineMenuByMenuId, it
        /// makes no calls for appointment or time rows.
        /// </summary>
        public void DeleteDocterOnlineMenuByMenuId(string menuId)
        {
            menuId = conn.ReplaceStringToSql(menuId);
            conn.PeldevioSqlCommand("UPDATE online_menu_docter SET status_delete_menu='1' WHERE menu_id='" + menuId + "'; ");
        }
        /// <summary>
        /// The soft delete runs first, then the two dependent calls, then the check. Message is set
        /// to "success" only if the flag reads back as '1'; otherwise it stays null.
        /// </summary>
        public SharedOnlineMenuDocter DeleteOnlineMenuByMenuId(string menuId,string menuDocterId)
        {
            SharedOnlineMenuDocter result = new SharedOnlineMenuDocter();
            menuId = conn.ReplaceStringToSql(menuId);
            menuDocterId = conn.ReplaceStringToSql(menuDocterId);
            conn.PeldevioSqlCommand("UPDATE online_menu_docter SET status_delete_menu='1' WHERE menu_id='" + menuId + "' AND menu_docter_id='"+ menuDocterId+ "'; ");
           
            SharedClassOnlineAddAppointment c = new SharedClassOnlineAddAppointment();
            c.DeleteOnlineMenuDocterAllByMenuId(menuId, menuDocterId);

            SharedOnlineMenuTime t = new SharedOnlineMenuTime();
            t.DeleteDocterOnlineMenuTimeAllByMenuId(menuId, menuDocterId);
            if (conn.PeldevioSelectField("SELECT status_delete_menu AS cc FROM online_menu_docter WHERE menu_id = '" + menuId + "' AND menu_docter_id='"+ menuDocterId + "'", "cc") == "1")
            {
                result.Message = "success";
            }
            return result;
        }
    }
}
