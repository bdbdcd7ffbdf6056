/*
 * Keeps the latest smartcard read for each computer name in kiosk_log_smartcard: the card's cid,
 * the hn and whether the read succeeded. InsertKioskLogSmartcard replaces the machine's row.
 * GetKioskLogSmartcardByComputerName reads it into an object and then deletes it, so each read is
 * taken once.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedKioskLogSmartcard
    {
        private SharedConnectData conn = new SharedConnectData();

        private string computerName;

        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }

        private string cid;

        public string Cid
        {
            get { return cid; }
            set { cid = value; }
        }

        private string hn;

        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }

        private bool status;

        public bool Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// When no row exists, the strings stay null and Status stays false. The delete after the
        /// read is skipped only when the query throws.
        /// </summary>
        public SharedKioskLogSmartcard GetKioskLogSmartcardByComputerName(string computerName)
        {
            SharedKioskLogSmartcard sks = new SharedKioskLogSmartcard();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.* FROM kiosk_log_smartcard k WHERE k.computer_name='" + EscapeSqlText(computerName) + "';");
                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sks.ComputerName = row["computer_name"].ToString();
                    sks.Hn = row["hn"].ToString();
                    sks.Cid = row["cid"].ToString();
                    // Only the text "1" means true. Any other value, including empty, gives false.
                    if (row["status"].ToString() == "1")
                    {
                        sks.Status = true;
                    }
                    else
                    {
                        sks.Status = false;
                    }
                }

                DeleteKioskLogSmartcard(computerName);
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());

            }
            return sks;
        }

        public void InsertKioskLogSmartcard(string computerName,
            string cid,
            string hn,
            bool statusRead)
        {
            // Placeholders {0} and {1} both take the computer name, one for the delete and one for
            // the insert. statusRead is written through string.Format as the bool's text, True or
            // False, unquoted.
            conn.PeldevioSqlCommand(string.Format(@"DELETE FROM kiosk_log_smartcard WHERE computer_name='{0}'; 
                INSERT INTO kiosk_log_smartcard(computer_name, cid,hn, date, time, status) VALUES(
                '{1}',
                '{2}',
                '{3}',
                CURDATE(),
                CURTIME(),
                {4});
                ",
                EscapeSqlText(computerName),
                EscapeSqlText(computerName),
                EscapeSqlText(cid),
                EscapeSqlText(hn),
                statusRead));
        }

        public void DeleteKioskLogSmartcard(string computerName)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM kiosk_log_smartcard WHERE computer_name='" + EscapeSqlText(computerName) + "';");
        }

        /// <summary>
        /// Doubles backslashes and then single quotes. Null comes back as null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

    }
}
