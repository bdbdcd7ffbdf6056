/*
 * Stores and edits online menu records in online_menu and keeps their linked rows in step. Each
 * instance holds one menu's values in its properties and also serves as the gateway: its methods
 * build SQL text, run it through its own SharedConnectData, and map the returned rows into new
 * SharedOnlineMenu objects. Saving writes the online_menu row first, then looks its id up again by
 * name and rebuilds its open days through SharedOnlineMenuOpen. Deleting only sets
 * status_delete_menu to '1' and then clears time slots and other linked records. Listing and name
 * lookups skip deleted menus; the lookup by id does not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using RestSharp;

namespace SharedClass.MivoLio
{
    public class SharedOnlineMenu
    {
        /// <summary>
        /// Each instance creates its own SharedConnectData. The read methods store their result
        /// table in its dataSql field and loop over it from there.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        
        private String menuId;
        private String menuName;
        private String roomCode;
        private String roomName;
        private String statusOpen;
        private String categoryName;
        /// <summary>
        /// Message carries validation or status text back from the methods that return a
        /// SharedOnlineMenu; it stays null when those succeed.
        /// </summary>
        private String message;
        //wod
        private String wodId;
        /// <summary>
        /// DateEnd, TimeOpen and TimeClose are written by InsertTableOnlineMenu and read back by
        /// GetOnlineMenuByMenuId; the appointment save leaves them untouched.
        /// </summary>
        private String dateEnd;
        private String timeOpen;
        private String timeClose;

        public String MenuId
        {
            get { return menuId; }
            set { menuId = value; }
        }

        public String MenuName
        {
            get { return menuName; }
            set { menuName = value; }
        }

        public String RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        public String RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }

        public String StatusOpen
        {
            get { return statusOpen; }
            set { statusOpen = value; }
        }

        public String CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public String Message
        {
            get { return message; }
            set { message = value; }
        }

        public String WodId
        {
            get { return wodId; }
            set { wodId = value; }
        }

        public String DateEnd
        {
            get { return dateEnd; }
            set { dateEnd = value; }
        }

        public String TimeOpen
        {
            get { return timeOpen; }
            set { timeOpen = value; }
        }

        public String TimeClose
        {
            get { return timeClose; }
            set { timeClose = value; }
        }

        /// <summary>
        /// Lists every menu not marked deleted, joined to its room for the room name and sorted by
        /// menu name. On any exception the error is logged and whatever was mapped before the
        /// failure is returned, so callers get a list rather than an exception.
        /// </summary>
        public List<SharedOnlineMenu> GetOnlineMenusAll()
        {
            List<SharedOnlineMenu> list = new List<SharedOnlineMenu>();
            try
            {
                String condition = "";
                SharedSystemSetting systemSetting = new SharedSystemSetting();
                // When the opd_system_id setting is "3", only menus whose room_code also appears
                // in category_walk are listed; any other value leaves the extra condition empty.
                String system = systemSetting.GetList("opd_system_id");
                if (system == "3") { condition = " AND o.room_code IN(SELECT room_code FROM category_walk) "; }
                // The condition is spliced in before ORDER BY, so it has to begin with AND to
                // extend the WHERE clause.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT o.*,r.room_name FROM online_menu o "
                    + "INNER JOIN room r ON r.room_code=o.room_code "
                    + "WHERE o.status_delete_menu='0' " + condition + " "
                    + "ORDER BY o.menu_name;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Only the id, name, room fields and open flag are filled here; category, end
                    // date and times stay null.
                    list.Add(new SharedOnlineMenu
                    {
                        MenuId = row["menu_id"].ToString(),
                        MenuName = row["menu_name"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        RoomName = row["room_name"].ToString(),
                        StatusOpen = row["status_open"].ToString()
                    });
                }
            }
            catch (Exception er)
            {
                conn.WriteLog(er.ToString());
            }
            return list;
        }

        /// <summary>
        /// Returns an empty string on success, or one of three messages: missing name, missing
        /// room, or a name already used by another non-deleted menu. The checks run in that order,
        /// so a missing name hides the other two. After a successful write the menu's open days are
        /// replaced with the non-empty entries of openDay.
        /// </summary>
        public String InsertTableOnlineMenu(String menuName,String roomCode
            ,String[] openDay,String menuId,String dateEnd,String timeOpen,String timeClose)
        {
            //menuId=null is insert
            String allert = "";
            if (String.IsNullOrEmpty(menuName))
            {
                allert = "กรุณาระบุ ชื่อการรับบริการ";
            }
            else if (String.IsNullOrEmpty(roomCode))
            {
                allert = "กรุณาระบุ ห้องในการส่งตรวจ";
            }
            else if (String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT o.menu_id FROM online_menu o "
                + "WHERE o.menu_name='" + conn.ReplaceStringToSql(menuName) + "' AND o.menu_id!='" + conn.ReplaceStringToSql(menuId) + "'"
                + " AND o.status_delete_menu='0' ; ", "menu_id")))
            {
                if (String.IsNullOrEmpty(menuId))
                {
                    // A new menu starts with status_open 1; the update branch leaves status_open
                    // as it was.
                    conn.PeldevioSqlCommand("INSERT INTO online_menu"
                        + "(menu_name, room_code, status_open,date_end,time_open,time_close)"
                        + " VALUES"
                        + "('" + conn.ReplaceStringToSql(menuName) + "'"
                        + ",'" + conn.ReplaceStringToSql(roomCode) + "'"
                        + ",1,'" + conn.ReplaceStringToSql(dateEnd) + "','" + conn.ReplaceStringToSql(timeOpen) + "','" + conn.ReplaceStringToSql(timeClose) + "');");
                }
                else
                {
                    conn.PeldevioSqlCommand("UPDATE online_menu SET "
                        + "menu_name='" + conn.ReplaceStringToSql(menuName) + "',room_code='" + conn.ReplaceStringToSql(roomCode) + "', "
                        + "date_end='" + conn.ReplaceStringToSql(dateEnd) + "', time_open='" + conn.ReplaceStringToSql(timeOpen) + "', time_close='" + conn.ReplaceStringToSql(timeClose) + "' "
                        + "WHERE menu_id='" + conn.ReplaceStringToSql(menuId) + "'; ");
                }

                //get menu id
                String tempMenuId = conn.PeldevioSelectField("SELECT o.menu_id FROM online_menu o "
                    + "WHERE o.menu_name='" + conn.ReplaceStringToSql(menuName) + "'"
                    + " AND o.status_delete_menu='0'; ", "menu_id");

                //online menu open
                conn.PeldevioSqlCommand("DELETE FROM online_menu_open WHERE menu_id='" + tempMenuId + "'; ");
                SharedOnlineMenuOpen onlineMenuOpen = new SharedOnlineMenuOpen();
                // All earlier open-day rows were deleted first, so this is a replacement. With
                // openDay {"1", "", "3"} the menu ends with rows for "1" and "3" only. openDay
                // must not be null; no catch here would handle the exception foreach throws.
                foreach(String day in openDay)
                {
                    if (!String.IsNullOrEmpty(day))
                    {
                        onlineMenuOpen.InsertTableOnlineMenuOpen(tempMenuId, day);
                    }
                }
            }
            else
            {
                allert = "มีชื่อนี้อยู่แล้ว";
            }
            return allert;
        }

        /// <summary>
        /// Follows the same save flow as InsertTableOnlineMenu but writes only the name, the room
        /// and, on insert, status_open 1. The result comes back in the Message of a new
        /// SharedOnlineMenu: null on success, otherwise the validation or duplicate-name text.
        /// </summary>
        public SharedOnlineMenu InsertTableOnlineMenuAppointment(String menuName, String roomCode, String menuId)
        {
            SharedOnlineMenu online = new SharedOnlineMenu();
            if (String.IsNullOrEmpty(menuName))
            {
                online.Message = "กรุณาระบุ ชื่อการรับบริการ";
            }
            else if (String.IsNullOrEmpty(roomCode))
            {
                online.Message = "กรุณาระบุ ห้องในการส่งตรวจ";
            }
            else if (String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT o.menu_id FROM online_menu o "
                + "WHERE o.menu_name='" + conn.ReplaceStringToSql(menuName) + "' AND o.menu_id!='" + conn.ReplaceStringToSql(menuId) + "'"
                + " AND o.status_delete_menu='0' ; ", "menu_id")))
            {
                // Whichever branch runs, the menu's open-day rows are then all deleted and none
                // are added back, so a menu saved here ends with no online_menu_open rows.
                if (String.IsNullOrEmpty(menuId))
                {
                    conn.PeldevioSqlCommand("INSERT INTO online_menu"
                        + "(menu_name, room_code, status_open)"
                        + " VALUES"
                        + "('" + conn.ReplaceStringToSql(menuName) + "'"
                        + ",'" + conn.ReplaceStringToSql(roomCode) + "'"
                        + ",1);");
                }
                else
                {
                    conn.PeldevioSqlCommand("UPDATE online_menu SET "
                        + "menu_name='" + conn.ReplaceStringToSql(menuName) + "',room_code='" + conn.ReplaceStringToSql(roomCode) + "' "
                        + "WHERE menu_id='" + conn.ReplaceStringToSql(menuId) + "'; ");
                }

                //get menu id
                String tempMenuId = conn.PeldevioSelectField("SELECT o.menu_id FROM online_menu o "
                    + "WHERE o.menu_name='" + conn.ReplaceStringToSql(menuName) + "'"
                    + " AND o.status_delete_menu='0'; ", "menu_id");

                //online menu open
                conn.PeldevioSqlCommand("DELETE FROM online_menu_open WHERE menu_id='" + tempMenuId + "'; ");
            }
            else
            {
                online.Message = "มีชื่อนี้อยู่แล้ว";
            }
            return online;
        }

        /// <summary>
        /// Loads one menu by id with its room name and category, and does not filter out deleted
        /// menus. If no row matches, or an exception is logged, every property of the returned
        /// object stays null.
        /// </summary>
        public SharedOnlineMenu GetOnlineMenuByMenuId(String menuId)
        {
            SharedOnlineMenu onlineMenu = new SharedOnlineMenu();
            try
            {
                SharedSystemSetting systemSetting = new SharedSystemSetting();
                String statusSystemNameQueue = systemSetting.GetStatus("system_qn");
                String condistionSystem = "";
                // When the system_qn status is "1", the join only accepts rooms with a non-empty
                // category_name, so a menu whose room has no category comes back empty.
                if (statusSystemNameQueue == "1")
                {
                    condistionSystem = " AND (r.category_name IS NOT NULL AND r.category_name !='') ";
                }
                conn.dataSql = conn.PeldevioGetDataSql(""
                    +"\r\n                    SELECT o.*,r.room_name,r.category_name "
                    +"\r\n                    FROM online_menu o "
                    +"\r\n                    INNER JOIN room r ON r.room_code=o.room_code "+condistionSystem+" "
                    +"\r\n                    WHERE o.menu_id='"+conn.ReplaceStringToSql(menuId)+"'; "
                + "\r\n                ");
                // If several rows matched, the values of the last one would be the ones kept.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    onlineMenu.MenuId = row["menu_id"].ToString();
                    onlineMenu.MenuName = row["menu_name"].ToString();
                    onlineMenu.RoomCode = row["room_code"].ToString();
                    onlineMenu.RoomName = row["room_name"].ToString();
                    onlineMenu.StatusOpen = row["status_open"].ToString();
                    onlineMenu.CategoryName = row["category_name"].ToString();
                    onlineMenu.DateEnd = row["date_end"].ToString();
                    onlineMenu.TimeOpen = row["time_open"].ToString();
                    onlineMenu.TimeClose = row["time_close"].ToString();
                }
            }
            catch (Exception er)
            {
                 conn.WriteLog(er.ToString());
            }
            return onlineMenu;
        }

        /// <summary>
        /// Boolean formats as True or False, which MySQL reads as 1 or 0. This writes the same
        /// values the save methods use.
        /// </summary>
        public void UpdateStatusOpen(String menuId, Boolean statusOpen)
        {
            conn.PeldevioSqlCommand(String.Format("UPDATE online_menu SET status_open={0} WHERE menu_id='{1}'; "
                , statusOpen, conn.ReplaceStringToSql(menuId)));
        }

        /// <summary>
        /// Sets status_delete_menu to '1' on the menu and on all its time slots, and removes its
        /// open-day rows outright. Nothing is returned to confirm the result.
        /// </summary>
        public void DeleteOnlineMenuByMenuId(String menuId)
        {
            conn.PeldevioSqlCommand("UPDATE online_menu SET status_delete_menu='1' WHERE menu_id='"+conn.ReplaceStringToSql(menuId)+"'; ");
            SharedOnlineMenuTime onlineMenuTime = new SharedOnlineMenuTime();
            onlineMenuTime.DeleteOnlineMenuTimeAllByMenuId(menuId);
            SharedOnlineMenuOpen onlineMenuOpen = new SharedOnlineMenuOpen();
            onlineMenuOpen.DeleteOnlineMenuOpen(menuId);
        }

        /// <summary>
        /// Looks up the non-deleted menu with exactly this name and returns what
        /// PeldevioSelectField gives for its menu_id column.
        /// </summary>
        public String GetMenuIdByMenuName(String menuName)
        {
            return conn.PeldevioSelectField("SELECT m.menu_id FROM online_menu m "
                + "WHERE m.menu_name='" + conn.ReplaceStringToSql(menuName) + "' AND m.status_delete_menu='0' ; ", "menu_id");
        }

        //delete
        public SharedOnlineMenu DeleteOnlineMenuByMenuIdController(String menuId)
        {
            // Soft-deletes the menu, clears its doctor links and details through the appointment
            // classes, and soft-deletes its time slots. It then reads the flag back: Message is
            // "success" only when that read returns "1", and stays null otherwise.
            SharedOnlineMenu shared = new SharedOnlineMenu();
            conn.PeldevioSqlCommand("UPDATE online_menu SET status_delete_menu='1' WHERE menu_id='" + conn.ReplaceStringToSql(menuId) + "'; ");
            SharedClass.MivoLio_Appointmtment.SharedOnlineMenuDocter onlineMenuDocter = new SharedClass.MivoLio_Appointmtment.SharedOnlineMenuDocter();
            onlineMenuDocter.DeleteDocterOnlineMenuByMenuId(menuId);
            SharedClass.MivoLio_Appointmtment.SharedClassOnlineAddAppointment onlineMenuDetails = new SharedClass.MivoLio_Appointmtment.SharedClassOnlineAddAppointment();
            onlineMenuDetails.DeleteOnlineMenuDetailsAllByMenuId(menuId);
            SharedOnlineMenuTime onlineMenuTime = new SharedOnlineMenuTime();
            onlineMenuTime.DeleteOnlineMenuTimeAllByMenuId(menuId);
            String statusDeleteMenu;
            // This read has no status_delete_menu filter, so it sees the flag just written.
            statusDeleteMenu = conn.PeldevioSelectField("SELECT status_delete_menu AS cc FROM online_menu WHERE menu_id = '" + conn.ReplaceStringToSql(menuId) + "'", "cc");
            if (statusDeleteMenu == "1")
            {
                shared.Message = "success";
            }
            return shared;
        }
    }
}
