/*
 * Reads, checks, adds, renames and deletes rows of the category_xray table, whose only column used
 * here is category_name. Each call builds SQL text and runs it through a SharedConnectData helper
 * that the object owns. The read methods turn rows into new SharedCategoryXray objects.
 * InsertCategory handles both adding and renaming, and picks between them by whether an old name
 * is passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedCategoryXray
    {
        /// <summary>
        /// Each instance creates its own helper. GetSharedCategoriesAll leaves its result table in
        /// conn.dataSql, so that field keeps the last read for as long as the object lives.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        private string categoryName;

        public string CategoryName { get => categoryName; set => categoryName = value; }

        /// <summary>
        /// Any error is logged and swallowed, so a failing query returns an empty or partial list
        /// rather than throwing.
        /// </summary>
        public List<SharedCategoryXray> GetSharedCategoriesAll()
        {
            List<SharedCategoryXray> list = new List<SharedCategoryXray>();
            try
            {
               conn.dataSql = conn.PeldevioGetDataSql("SELECT c.* FROM category_xray c ORDER BY c.category_name; ");
                foreach (DataRow item in conn.dataSql.Rows)
                {
                    list.Add(new SharedCategoryXray()
                    {
                        CategoryName = item["category_name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// The query returns the matched name itself, so a non-empty result means the category
        /// exists and an empty one means it does not.
        /// </summary>
        public string GetCategoryByCategory(string category)
        {
            category = this.conn.ReplaceStringToSql(category);
            return this.conn.PeldevioSelectField("SELECT c.category_name FROM category_xray c WHERE c.category_name='" + category + "';", "category_name");
        }

        /// <summary>
        /// Example: ("X", "") inserts X when no row named X exists. ("Y", "X") renames X to Y
        /// unless another row already holds Y. Because the duplicate check excludes the old name,
        /// renaming a row to its own name passes.
        /// </summary>
        public void InsertCategory(string categoryName, string categoryOld)
        {
            try
            {
                if (!string.IsNullOrEmpty(categoryName))
                {
                    categoryName = conn.ReplaceStringToSql(categoryName);
                    categoryOld = conn.ReplaceStringToSql(categoryOld);
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField(
                        "SELECT c.category_name FROM category_xray c WHERE c.category_name='" + categoryName + "' AND c.category_name!='" + categoryOld + "'; ",
                        "category_name")))
                    {
                        if (string.IsNullOrEmpty(categoryOld))
                        {
                            conn.PeldevioSqlCommand("INSERT INTO category_xray(category_name) VALUES('" + categoryName + "');");
                        }
                        else
                        {
                            conn.PeldevioSqlCommand(@"UPDATE category_xray SET 
                                category_name='" + categoryName + @"' 
                                WHERE category_name='" + categoryOld + @"';
                            ");

                        }

                    }
                    else
                    {
                        throw new Exception("มีรายการนี้อยู่แล้ว");
                    }
                }
                else
                {
                    throw new Exception("กรุณาระบุประเเภทคิว");
                }
            }
            catch (Exception ex)
            {
                // The caller gets a plain Exception that carries only the message of whatever was
                // caught, including the two validation messages above.
                throw new Exception(ex.Message);
            }

        }
        public void DeleteCategoryByCategoryName(string categoryName)
        {
            categoryName = this.conn.ReplaceStringToSql(categoryName);
            this.conn.PeldevioSqlCommand("DELETE FROM category_xray WHERE category_name='" + categoryName + "';");
        }
    }
}
