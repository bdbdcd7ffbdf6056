/*
 * Keeps the set of day codes on which an online menu time slot is open, as menu_time_id and
 * day_code rows in online_menu_time_open. InsertTableOnlineMenuTime replaces a slot's whole set:
 * it deletes the slot's rows and then inserts one row per non-empty day code through
 * InsertTableOnlineMenuOpen. GetOnlineMenuOpens reads the set back, and DeleteOnlineMenuOpen
 * clears it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using SharedClass;
namespace SharedClass.MivoLio
{
    public class SharedOnlineMenuTimeOpen
    {
        SharedConnectData conn = new SharedConnectData();
        private string menuTimeId;
        private string dayCode;

        public string MenuTimeId
        {
            get
            {
                return menuTimeId;
            }

            set
            {
                menuTimeId = value;
            }
        }

        public string DayCode
        {
            get
            {
                return dayCode;
            }

            set
            {
                dayCode = value;
            }
        }

        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty string on success and a non-empty message, without touching the table,
        /// when menuTimeId is missing. Nothing is caught, so a failure midway leaves only the days
        /// inserted so far. Example: openDay {"1", "", "3"} leaves two rows, for codes 1 and 3.
        /// </summary>
        public string InsertTableOnlineMenuTime(string menuTimeId,string[] openDay)
        {
            string message = "";
            if (string.IsNullOrEmpty(menuTimeId))
            {
                message="ไม่พบ ID Time";
                return message;
            }

            // Deleting first makes the call replace rather than add; a null openDay throws in the
            // loop after this delete has already run.
            conn.PeldevioSqlCommand("DELETE FROM online_menu_time_open WHERE menu_time_id='" + EscapeSql(menuTimeId) + "'; ");
            /*Insert table online_menu_time_open*/
            SharedOnlineMenuTimeOpen sharedOnlineMenuTimeOpen = new SharedOnlineMenuTimeOpen();
            // The loop does not remove repeated codes from openDay.
            foreach (string dayCode in openDay)
            {
                if (!string.IsNullOrEmpty(dayCode))
                {
                    sharedOnlineMenuTimeOpen.InsertTableOnlineMenuOpen(menuTimeId, dayCode);
                }
            }
            return message;
        }

        public void InsertTableOnlineMenuOpen(string menuTimeId, string dayCode)
        {
            conn.PeldevioSqlCommand("INSERT INTO online_menu_time_open(menu_time_id, day_code) VALUES('" + EscapeSql(menuTimeId) + "','" + EscapeSql(dayCode) + "');");
        }
        /// <summary>
        /// Returns rows in the order the query yields them; a failed query is logged and yields the
        /// rows added so far.
        /// </summary>
        public List<SharedOnlineMenuTimeOpen> GetOnlineMenuOpens(string menuTimeId)
        {
            var SharedOnlineMenuTimeOpens = new List<SharedOnlineMenuTimeOpen>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT o.* FROM online_menu_time_open o WHERE o.menu_time_id='" + EscapeSql(menuTimeId) + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    SharedOnlineMenuTimeOpens.Add(new SharedOnlineMenuTimeOpen
                    {
                        MenuTimeId = row["menu_time_id"].ToString(),
                        DayCode = row["day_code"].ToString()
                    });
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return SharedOnlineMenuTimeOpens;
        }
        public void DeleteOnlineMenuOpen(string menuTimeId)
        {
            conn.PeldevioSqlCommand("DELETE FROM online_menu_time_open WHERE menu_time_id='" + EscapeSql(menuTimeId) + "';  ");
        }

    }
}
