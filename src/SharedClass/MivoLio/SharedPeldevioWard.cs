/*
 * Reads and updates ward rows grouped by a category_name column. Lookups return the wards of one
 * category ordered by name, a single ward with its category, or all categorized wards as a quoted,
 * comma-separated list. UpdateCategoryName sets a ward's category. Each query builds SQL by
 * concatenation with EscapeSql and reads rows through conn.dataSql.
 */
using SharedClass.His;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedPeldevioWard
    {
        private string ward;
        private string name;

        private string categoryName;
        private SharedConnectData conn = new SharedConnectData();
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();   
        public string Ward
        {
            get => ward;
            set => ward = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }
        
        public string CategoryName
        {
            get => categoryName;
            set => categoryName = value;
        }

        /// <summary>
        /// Same quoting rule as the other Shared classes: backslashes and single quotes are
        /// doubled.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Fills only Ward and Name, so CategoryName stays null on each item. Errors are logged and
        /// the rows read so far are returned.
        /// </summary>
        public List<SharedPeldevioWard> GetSharedPeldevioWardByCategoryName(string categoryName)
        {
            List<SharedPeldevioWard> classList = new List<SharedPeldevioWard>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT r.* FROM ward r WHERE r.category_name='"+ EscapeSql(categoryName) + "' ORDER BY r.name;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    classList.Add(new SharedPeldevioWard()
                    { Ward = row["ward"].ToString(),
                      Name = row["name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return classList;
        }

        /// <summary>
        /// Builds a list of SQL string literals; for example, wards A1 and B2 give 'A1','B2'. Only
        /// wards with a non-null, non-empty category are included. With no such wards, or if the
        /// query fails first, the result stays as one empty literal, '', rather than an empty
        /// string.
        /// </summary>
        public string GetPeldevioWardGroupConcat()
        {
            string result = "''";
            try
            {
                int r = 0;
                conn.dataSql = conn.PeldevioGetDataSql(
                    @"SELECT r.ward
                    FROM ward r 
                    WHERE r.category_name!='' AND r.category_name IS NOT NULL;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // r marks the first row, which starts the list without a leading comma.
                    if (r == 0)
                    {
                        result = "'" + EscapeSql(row["ward"].ToString()) + "'";
                    }
                    else
                    {
                        result = result + ",'" + EscapeSql(row["ward"].ToString()) + "'";
                    }
                    r = r + 1;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns a new instance even when no row matches, with all fields null. If several rows
        /// match, the last row's values are kept.
        /// </summary>
        public SharedPeldevioWard GetCategoryNameByWard(string ward)
        {
            SharedPeldevioWard eachClass = new SharedPeldevioWard();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(
                    @"
                    SELECT r.* 
                    FROM ward r  
                    WHERE r.ward='"+ EscapeSql(ward) + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    eachClass.Ward = row["ward"].ToString();
                    eachClass.Name = row["name"].ToString();
                    eachClass.CategoryName = row["category_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return eachClass;
        }

        /// <summary>
        /// Sets one ward's category with no error handling here. Setting an empty categoryName
        /// drops the ward from GetPeldevioWardGroupConcat, which skips empty categories.
        /// </summary>
        public void UpdateCategoryName(string ward, string categoryName)
        {
            conn.PeldevioSqlCommand(
                    "UPDATE ward SET category_name='" + EscapeSql(categoryName) + "' WHERE ward='" + EscapeSql(ward) + "'; ");
        }
    }
}
