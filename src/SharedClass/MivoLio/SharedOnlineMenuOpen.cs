/*
 * Keeps the online_menu_open rows, each pairing a menu id with a day code for a day the menu is
 * open. Rows are added one at a time, listed per menu, and removed all together for a menu with a
 * real DELETE, since this table has no soft-delete flag. SharedOnlineMenu uses the
 * delete-then-insert pair to replace a menu's days.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOnlineMenuOpen
    {
        SharedConnectData conn = new SharedConnectData();
        private String menuId;
        private String dayCode;

        public String MenuId
        {
            get { return menuId; }
            set { menuId = value; }
        }

        public String DayCode
        {
            get { return dayCode; }
            set { dayCode = value; }
        }

        /// <summary>
        /// Adds one day without checking for an existing row, so calling it twice for the same day
        /// stores two rows; SharedOnlineMenu.InsertTableOnlineMenu clears the menu's days before
        /// adding.
        /// </summary>
        public void InsertTableOnlineMenuOpen(String menuId, String dayCode)
        {
            conn.PeldevioSqlCommand("INSERT INTO online_menu_open(menu_id, day_code) "
                + "VALUES('" + conn.ReplaceStringToSql(menuId) + "','" + conn.ReplaceStringToSql(dayCode) + "');");
        }

        /// <summary>
        /// Returns the menu's day rows in database order; an exception is logged and leaves the
        /// list empty or partly filled.
        /// </summary>
        public List<SharedOnlineMenuOpen> GetOnlineMenuOpens(String menu_id)
        {
            List<SharedOnlineMenuOpen> list = new List<SharedOnlineMenuOpen>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT o.* FROM online_menu_open o "
                + "WHERE o.menu_id='" + conn.ReplaceStringToSql(menu_id) + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOnlineMenuOpen
                    {
                        MenuId = row["menu_id"].ToString(),
                        DayCode = row["day_code"].ToString()
                    });
                }
            }
            catch (Exception er)
            {
                conn.WriteLog(er.ToString());
            }
            return list;
        }

        public void DeleteOnlineMenuOpen(String menuId)
        {
            conn.PeldevioSqlCommand("DELETE FROM online_menu_open WHERE menu_id='" + conn.ReplaceStringToSql(menuId) + "';  ");
        }
    }
}
