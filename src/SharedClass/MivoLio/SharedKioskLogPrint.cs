/*
 * Keeps at most one pending hn and vn pair per computer name in kiosk_log_print.
 * InsertKioskLogPrint replaces the machine's row. GetKioskLogPrintByComputerName reads that row
 * and then deletes it, so a stored pair is returned once.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedKioskLogPrint
    {
        private SharedConnectData conn = new SharedConnectData();

        private string computerName;

        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }

        private string hn;

        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }

        private string vn;

        public string Vn
        {
            get { return vn; }
            set { vn = value; }
        }

        /// <summary>
        /// Returns the stored pair, with every field null when none exists. The delete runs after
        /// the read even when no row was found. It is skipped only when the read throws.
        /// </summary>
        public SharedKioskLogPrint GetKioskLogPrintByComputerName(string computerName)
        {
            SharedKioskLogPrint sklp = new SharedKioskLogPrint();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.* FROM kiosk_log_print p WHERE p.computer_name='" + EscapeSql(computerName) + "'; ");
                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sklp.ComputerName = row["computer_name"].ToString();
                    sklp.Hn = row["hn"].ToString();
                    sklp.Vn = row["vn"].ToString();
                }

                DeleteLogPrint(computerName);
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());

            }
            return sklp;
        }

        public void InsertKioskLogPrint(string computerName,
            string hn,
            string vn)
        {
            // Deleting before inserting keeps at most one row per computer name.
            conn.PeldevioSqlCommand(@"DELETE FROM kiosk_log_print WHERE computer_name='" + EscapeSql(computerName) + "';" +
            "INSERT INTO kiosk_log_print(computer_name, hn, vn, date, time) VALUES('" +
            EscapeSql(computerName) + "','" +
            EscapeSql(hn) + "','" +
            EscapeSql(vn) + "',CURDATE(),CURTIME());");
        }

        public void DeleteLogPrint(string computerName)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM kiosk_log_print WHERE computer_name='" + EscapeSql(computerName) + "'; ");
        }

        /// <summary>
        /// Doubles backslashes and then single quotes. Null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }


    }
}
