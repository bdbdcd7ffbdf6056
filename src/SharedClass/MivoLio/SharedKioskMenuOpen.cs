/*
 * Reads, deletes and inserts the kiosk_menu_open rows that link a kiosk menu id to day codes. Each
 * statement is built as text, with every value passed through EscapeSql. The class is both the row
 * object (KioskMenuId, DayCode) and the accessor, and its methods use its own SharedConnectData
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedKioskMenuOpen
    {
        private string kioskMenuId;
        private string dayCode;

        public string KioskMenuId { get => kioskMenuId; set => kioskMenuId = value; }
        public string DayCode { get => dayCode; set => dayCode = value; }

        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Rows come back sorted by day_code. A failure is only logged, so the caller gets an empty
        /// or partly filled list instead of an exception.
        /// </summary>
        public List<SharedKioskMenuOpen> GetKioskMenuOpensByKioskMenuId(string kioskMenuId){
            List<SharedKioskMenuOpen> lst = new List<SharedKioskMenuOpen>();            
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT k.kiosk_menu_id,k.day_code FROM kiosk_menu_open k WHERE k.kiosk_menu_id='"+EscapeSql(kioskMenuId)+"' ORDER BY k.day_code; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    lst.Add(new SharedKioskMenuOpen() { KioskMenuId = dr["kiosk_menu_id"].ToString(), DayCode = dr["day_code"].ToString() });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return lst;

        }


        public void DeleteKioskMenuOpenBykioskMenuId(string kioskMenuId){
            conn.PeldevioSqlCommand("DELETE FROM kiosk_menu_open WHERE kiosk_menu_id='" + EscapeSql(kioskMenuId) + "'; ");
        }
        public void InsertKioskMenuOpen(string _kioskMenuId, string dayCode){
            conn.PeldevioSqlCommand("INSERT INTO kiosk_menu_open(kiosk_menu_id,day_code) VALUES('"+ EscapeSql(_kioskMenuId) + "','" + EscapeSql(dayCode) + "');");                
        }

        /// <summary>
        /// Doubles each backslash and single quote, so it's becomes it''s and stays inside its
        /// quotes. Null stays null, and concatenation then writes it as an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

    }
}
