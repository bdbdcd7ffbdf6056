/*
 * Manages which departments a kiosk shows, with department names joined from the department table.
 * kiosk_department holds the list without a template, along with open_menu and menucolor, and
 * kiosk_template_department holds the per-template entries. The readers use the template tables
 * when a template id is given and kiosk_department otherwise. Both insert methods check for an
 * existing row first. They return a warning text instead of inserting a duplicate, and an empty
 * string when they insert. Read errors are logged, and an empty list or empty object is returned.
 */
using System.Collections.Generic;
using System.Data;
using System;

namespace SharedClass.MivoLio
{
    public class SharedKioskDepartment
    {
        private SharedConnectData conn = new SharedConnectData();
        private string departmentCode;

        public string DepartmentCode
        {
            get { return departmentCode; }
            set { departmentCode = value; }
        }

        private string departmentName;

        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }

        private string openMenu;

        public string OpenMenu
        {
            get { return openMenu; }
            set { openMenu = value; }
        }

        /// <summary>
        /// Read from the menucolor column. GetSharedKioskDepartmentAll leaves it unset.
        /// </summary>
        private string dpmColor;
        public string DpmColor
        {
            get { return dpmColor; }
            set { dpmColor = value; }
        }

        /// <summary>
        /// Doubles backslashes and then single quotes. Null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns all kiosk departments, open or not, sorted by name. The inner join leaves out
        /// codes that have no department row.
        /// </summary>
        public List<SharedKioskDepartment> GetSharedKioskDepartmentAll()
        {
            List<SharedKioskDepartment> list = new List<SharedKioskDepartment>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,d.department_name FROM kiosk_department k INNER JOIN department d ON d.department_code=k.department_code ORDER BY d.department_name;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedKioskDepartment
                    {
                        DepartmentCode = row["department_code"].ToString(),
                        DepartmentName = row["department_name"].ToString(),
                        OpenMenu = row["open_menu"].ToString()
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
        /// With a template id, lists the departments on that template's kiosk menu, one per
        /// department through GROUP BY, and each also needs a kiosk_template_department row.
        /// Without a template id, it lists only kiosk_department rows with open_menu '1'.
        /// </summary>
        public List<SharedKioskDepartment> GetSharedKioskDepartmentAllAndOpen(string templatekiosk)
        {
            List<SharedKioskDepartment> list = new List<SharedKioskDepartment>();
            try
            {
                if (!string.IsNullOrEmpty(templatekiosk))
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,d.department_name,kd.*
                        FROM kiosk_menu k  
                        INNER JOIN department d ON d.department_code=k.department_code
                        INNER JOIN kiosk_template_department kd ON kd.department_code = d.department_code
                        WHERE k.kiosk_template_id='" + EscapeSql(templatekiosk) + "' group by k.department_code;");
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,d.department_name FROM kiosk_department k INNER JOIN department d ON d.department_code=k.department_code WHERE k.open_menu='1'ORDER BY d.department_name;");
                }
                // Each row reads open_menu and menucolor, so both queries must supply those
                // columns.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedKioskDepartment
                    {
                        DepartmentCode = row["department_code"].ToString(),
                        DepartmentName = row["department_name"].ToString(),
                        OpenMenu = row["open_menu"].ToString(),
                        DpmColor = row["menucolor"].ToString()                     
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
        /// Adds a department to kiosk_department under the template id, which is '0' when none is
        /// given. The duplicate check filters by template only when one is given. So with no
        /// template, a row for the department under any template blocks the insert.
        /// </summary>
        public string InsertKioskDepartment(string departmentCode, string templatekioskid)
        {
            string textWarning = "";
            string templateFilter = "";
            if (!string.IsNullOrEmpty(templatekioskid))
            {
                templateFilter = "AND k.kiosk_template_id = '" + EscapeSql(templatekioskid) + "'";
            }
            // Applied after the filter is built, so the '0' default affects only the inserted
            // value.
            templatekioskid = string.IsNullOrEmpty(templatekioskid) ? "0" : templatekioskid;
            string _department_code = conn.PeldevioSelectField("SELECT k.department_code FROM kiosk_department k WHERE k.department_code='" + EscapeSql(departmentCode) + "' " + templateFilter + " ; ", "department_code");
            if (string.IsNullOrEmpty(_department_code))
            {
                conn.PeldevioSqlCommand("INSERT INTO kiosk_department(kiosk_template_id,department_code) VALUES('" + EscapeSql(templatekioskid) + "','" + EscapeSql(departmentCode) + "');");
            }
            else
            {
                textWarning = "มีแผนกนี้อยู่แล้ว";
            }

            return textWarning;
        }

        /// <summary>
        /// Check-then-insert for kiosk_template_department, matching both department and template.
        /// An empty template id is compared and stored as it is.
        /// </summary>
        public string InsertKioskTemplateDepartment(string departmentCode, string templatekioskid)
        {
            string textWarning = "";
            string existingTemplateId = conn.PeldevioSelectField("SELECT k.kiosk_template_id FROM kiosk_template_department k WHERE k.department_code='" + EscapeSql(departmentCode) + "' AND k.kiosk_template_id = '" + EscapeSql(templatekioskid) + "'; ", "kiosk_template_id");
            if (string.IsNullOrEmpty(existingTemplateId))
            {
                conn.PeldevioSqlCommand("INSERT INTO kiosk_template_department(kiosk_template_id,department_code) VALUES('" + EscapeSql(templatekioskid) + "','" + EscapeSql(departmentCode) + "');");
            }
            else
            {
                textWarning = "Tempalte นี้มีแผนกนี้อยู่แล้ว";
            }

            return textWarning;
        }


        /// <summary>
        /// Removes the department from kiosk_department under every template id.
        /// </summary>
        public void DeleteKioskDepartment(string departmentCode)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM kiosk_department WHERE department_code='" + EscapeSql(departmentCode) + @"'; ");
        }

        /// <summary>
        /// Returns the department's row from kiosk_template_department when a template id is given,
        /// else from kiosk_department. If several rows match, the last one read wins. If none
        /// match, every field stays null.
        /// </summary>
        public SharedKioskDepartment GetSharedKioskDepartmentByDepartmentCode(string departmentCode, string templatekiosk)
        {
            SharedKioskDepartment skd = new SharedKioskDepartment();
            try
            {
                if (!string.IsNullOrEmpty(templatekiosk))
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,d.department_name FROM kiosk_template_department k INNER JOIN department d ON d.department_code=k.department_code WHERE k.kiosk_template_id='" + EscapeSql(templatekiosk) + "' AND k.department_code ='" + EscapeSql(departmentCode) + "';");
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,d.department_name FROM kiosk_department k INNER JOIN department d ON d.department_code=k.department_code WHERE k.department_code='" + EscapeSql(departmentCode) + "';");
                }

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    skd.DepartmentCode = row["department_code"].ToString();
                    skd.DepartmentName = row["department_name"].ToString();
                    skd.DpmColor = row["menucolor"].ToString();

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());

            }
            return skd;
        }

        /// <summary>
        /// Sets menucolor on every kiosk_department row for the department code, through a
        /// schema-qualified table name. It always returns an empty string, and failures are only
        /// logged.
        /// </summary>
        public string updateKioskDepartment(string id, string color)
        {
            string result = "";
            try
            {
                conn.PeldevioSqlCommand(@"UPDATE `mivolio_xp`.`kiosk_department`
                SET`menucolor` = '" + EscapeSql(color) + @"'
                WHERE `department_code` = '" + EscapeSql(id) + "';");

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return result;
        }
    }
}
