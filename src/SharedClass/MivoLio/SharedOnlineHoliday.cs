/*
 * Manages dates on which an online menu is closed, stored in online_holiday as menu_id and
 * holiday_date pairs. InsertTableOnlineHoliday adds a date only after checking that the same menu
 * does not already have it, GetOnlineHolidayByMenuId lists the menu's dates from today onward, and
 * Delete removes one entry by its id and menu.
 */
using System;
using System.Data;
using System.Collections.Generic;
using SharedClass;
namespace SharedClass.MivoLio
{
    public class SharedOnlineHoliday
    {
        /// <summary>
        /// Own connection helper per instance; its dataSql field holds the last query result.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        private string id;
        private string menuId;
        private string holidayDate;

        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string MenuId
        {
            get
            {
                return menuId;
            }

            set
            {
                menuId = value;
            }
        }

        public string HolidayDate
        {
            get
            {
                return holidayDate;
            }

            set
            {
                holidayDate = value;
            }
        }

        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty string when the row is inserted and a non-empty message when menuId is
        /// missing or the date already exists for that menu, so callers can treat any non-empty
        /// result as a refusal.
        /// </summary>
        public string InsertTableOnlineHoliday(string menuId, string holidayDate)
        {
            string message = "";
            // The menuId check comes first, so an empty menuId never reaches the database;
            // holidayDate is stored as given without parsing or checks.
            if (string.IsNullOrEmpty(menuId))
            {
                message = "กรุณาระบุ menuId";
            }
            else if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT o.id FROM online_holiday o WHERE o.holiday_date='" + EscapeSql(holidayDate) + "' AND o.menu_id='" + EscapeSql(menuId) + "' LIMIT 1;", "id")))
            {
                conn.PeldevioSqlCommand("INSERT INTO online_holiday(menu_id, holiday_date) VALUES('" + EscapeSql(menuId) + "','" + EscapeSql(holidayDate) + "');");
            }
            else
            {
                message = "มีวันที่เดิมอยู่แล้ว";
            }
            return message;
        }

        /// <summary>
        /// Past dates are left out by comparing with the database's current date; each HolidayDate
        /// is yyyy-MM-dd text from the dd alias.
        /// </summary>
        public List<SharedOnlineHoliday> GetOnlineHolidayByMenuId(string menuId)
        {
            List<SharedOnlineHoliday> SharedOnlineHolidayList = new List<SharedOnlineHoliday>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                   SELECT o.*,date_format(o.holiday_date,'%Y-%m-%d') AS dd
                   FROM online_holiday o 
                   WHERE o.menu_id='" + EscapeSql(menuId) + @"' AND o.holiday_date >= curdate();");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    SharedOnlineHolidayList.Add(new SharedOnlineHoliday
                    {
                        Id = row["id"].ToString(),
                        MenuId = row["menu_id"].ToString(),
                        HolidayDate = row["dd"].ToString(),
                    });
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return SharedOnlineHolidayList;
        }

        /// <summary>
        /// Both id and menu_id must match, so an id belonging to another menu deletes nothing.
        /// </summary>
        public void Delete(string holidayId, string MenuId)
        {
            conn.PeldevioSqlCommand("DELETE FROM online_holiday WHERE id='" + EscapeSql(holidayId) + "' AND menu_id='" + EscapeSql(MenuId) + "'; ");
        }
    }
}
