/*
 * Reads, adds and deletes kiosk templates in kiosk_template, where each row holds a name and
 * several check_ flag columns. GetSharedTemplateKioskAll copies every row, ordered by id, into an
 * instance of this class, keeping each flag as the string read from the database. Insert works by
 * name, adding a row when the name is new and otherwise rewriting the matching row.
 * DeleteTemplateById removes a template together with its kiosk_department and kiosk_menu rows.
 */
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedTemplateKiosk
    {
        SharedConnectData conn = new SharedConnectData();

        private string kiosktemplateid;
        private string kiosktemplatename;
        private string checklockhn;
        private string checklockOapp;
        private string checkDepartment;
        private string checkOffSend;
        /// <summary>
        /// Filled from the check_nsho_pay column.
        /// </summary>
        private string checkPay;
        private string checkOffOapp;
        public string Kiosktemplateid
        {
            get
            {
                return kiosktemplateid;
            }

            set
            {
                kiosktemplateid = value;
            }
        }
        public string Kiosktemplatename
        {
            get
            {
                return kiosktemplatename;
            }

            set
            {
                kiosktemplatename = value;
            }
        }

        public string Checklockhn
        {
            get
            {
                return checklockhn;
            }

            set
            {
                checklockhn = value;
            }
        }

        public string ChecklockOapp
        {
            get
            {
                return checklockOapp;
            }

            set
            {
                checklockOapp = value;
            }
        }

        public string CheckDepartment
        {
            get
            {
                return checkDepartment;
            }

            set
            {
                checkDepartment = value;
            }
        }

        public string CheckOffSend
        {
            get
            {
                return checkOffSend;
            }

            set
            {
                checkOffSend = value;
            }
        }

        public string CheckPay
        {
            get
            {
                return checkPay;
            }

            set
            {
                checkPay = value;
            }
        }

        public string CheckOffOapp
        {
            get
            {
                return checkOffOapp;
            }

            set
            {
                checkOffOapp = value;
            }
        }

        public List<SharedTemplateKiosk> GetSharedTemplateKioskAll()
        {
            List<SharedTemplateKiosk> templatekiosk = new List<SharedTemplateKiosk>();

            try
            {

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT kt.* FROM kiosk_template kt ORDER BY kt.id; ");

                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    templatekiosk.Add(new SharedTemplateKiosk()
                    {
                        Kiosktemplateid = row["id"].ToString(),
                        Kiosktemplatename = row["template"].ToString(),
                        Checklockhn = row["check_lock_hn"].ToString(),
                        ChecklockOapp = row["check_lock_appointment"].ToString(),
                        CheckDepartment = row["check_department"].ToString(),
                        CheckOffSend = row["check_off_send"].ToString(),
                        CheckPay = row["check_nsho_pay"].ToString(),
                        CheckOffOapp = row["check_off_oapp"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed read returns only the rows
                // copied before the failure, often an empty list.
                conn.WriteLog(ex.ToString());

            }

            return templatekiosk;

        }
        public string GetTemplateKioskNameById(string templateId)
        {
            // Looks the name up by id; whatever PeldevioSelectField yields for an unknown id is
            // passed straight back.
            string sql = @"SELECT k.template FROM kiosk_template k where k.id='" + EscapeSqlValue(templateId) + @"';";
            return conn.PeldevioSelectField(sql, "template");
        }

        /// <summary>
        /// เพิ่ม หรือ แก้ไข รายการ Template
        /// </summary>
        /// <param name="templateName"></param>
        public void Insert(string templateName)
        {
            try
            {
                // The lookup by name decides the branch: an empty result means the name is new,
                // and it is inserted with the current timestamp.
                string existingTemplateName = conn.PeldevioSelectField(@"SELECT kt.template FROM kiosk_template kt WHERE kt.template='" + EscapeSqlValue(templateName) + @"';", "template");
                if (string.IsNullOrEmpty(existingTemplateName))
                {
                    conn.PeldevioSqlCommand(@"INSERT INTO kiosk_template(template,date_time) VALUES('" + EscapeSqlValue(templateName) + "',current_timestamp());");
                }
                else
                {
                    // Sets template to the passed name on the row found by the stored name, and
                    // refreshes its date_time.
                    conn.PeldevioSqlCommand(@"UPDATE kiosk_template SET template='" + EscapeSqlValue(templateName) + @"',date_time=current_timestamp() WHERE template='" + EscapeSqlValue(existingTemplateName) + @"';");
                }

            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets no exception whether or
                // not the row was written.
                conn.WriteLog(ex.ToString());
            }
        }

        public void DeleteTemplateById(string templateKioskId)
        {
            // Deletes the template row first, then the department and menu rows that refer to it
            // through kiosk_template_id, each with its own command.
            conn.PeldevioSqlCommand("DELETE FROM kiosk_template WHERE id='" + EscapeSqlValue(templateKioskId) + @"';");
            conn.PeldevioSqlCommand("DELETE FROM kiosk_department WHERE kiosk_template_id='" + EscapeSqlValue(templateKioskId) + @"';");
            conn.PeldevioSqlCommand("DELETE FROM kiosk_menu WHERE kiosk_template_id='" + EscapeSqlValue(templateKioskId) + @"';");
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles backslashes and single quotes for a quoted SQL literal; null stays null and
            // concatenates as an empty literal.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
