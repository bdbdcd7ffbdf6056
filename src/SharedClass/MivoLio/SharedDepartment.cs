/*
 * Keeps a local department table and searches it. The search method matches a substring against
 * code and name joined together. UpdateDepartment copies department codes and names from
 * SharedSpclty records into the table, inserting unknown codes and renaming existing ones. Both
 * methods catch any exception, write it to the log through SharedConnectData and return normally.
 */
using SharedClass.His;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedDepartment
    {
        private string departmentCode;
        private string departmentName;
        SharedConnectData conn = new SharedConnectData();
        public string DepartmentCode { get => departmentCode; set => departmentCode = value; }
        public string DepartmentName { get => departmentName; set => departmentName = value; }

        /// <summary>
        /// A null or empty search returns all departments ordered by code. On an exception, the
        /// departments added before the failure are returned instead of an error.
        /// </summary>
        public List<SharedDepartment> GetSharedDepartmentsAllBySearch(string search) 
        {
            List<SharedDepartment> lists = new List<SharedDepartment>();
            try
            {
                string src = "";
                if (!string.IsNullOrEmpty(search))
                {
                    search = conn.ReplaceStringToSql(search);
                    // Code and name are joined without a separator, so code "A01" with name
                    // "Cardio" becomes "A01Cardio". A search for "1Ca" therefore matches, even
                    // though it spans both fields.
                    src = " WHERE CONCAT(d.department_code,d.department_name) LIKE '%" + search + "%' ";
                }

                conn.dataSql = conn.PeldevioGetDataSql("SELECT d.* FROM department d " + src + " ORDER BY d.department_code;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    lists.Add(new SharedDepartment
                    { 
                        DepartmentCode = row["department_code"].ToString(),
                        DepartmentName = row["department_name"].ToString()
                    });
                }
               

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                
            }
            return lists;
        }

        /// <summary>
        /// Upserts one department row per specialty that has a department code, using the code as
        /// the key.
        /// </summary>
        public void UpdateDepartment()
        {
            try
            {
                SharedSpclty sp = new SharedSpclty();
                foreach(SharedSpclty row in sp.GetSharedSpcltiesAll())
                {
                    // Specialties without a department code are skipped. A null name is stored as
                    // an empty string.
                    if (!string.IsNullOrEmpty(row.DepartmentCode))
                    {
                        string code = conn.ReplaceStringToSql(row.DepartmentCode);
                        string name = conn.ReplaceStringToSql(row.DepartmentName ?? "");
                        // When several specialties share a code, each pass renames the same row,
                        // so the name of the last one stays.
                        if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT d.department_code FROM department d WHERE d.department_code='" + code + "'; ", "department_code")))
                        {
                            conn.PeldevioSqlCommand("INSERT INTO department(department_code,department_name) VALUES('" + code + "','" + name + "');");
                        }
                        else
                        {
                            conn.PeldevioSqlCommand("UPDATE department SET department_name='" + name + "' WHERE department_code='" + code + "'; ");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure stops the loop. Rows already inserted or updated before it remain.
                conn.WriteLog(ex.ToString());

            }
        }
    }
}
