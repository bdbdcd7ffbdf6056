/*
 * Keeps the list of categories in the category table, keyed by category_name, and keeps room
 * records in step through SharedRoom when a name changes or is deleted. InsertCategory both adds
 * and renames, depending on whether an old name is given, and throws on an empty or duplicate
 * name. All queries go through the instance's own SharedConnectData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
namespace SharedClass.MivoLio
{
    public class SharedCategory
    {
        SharedConnectData conn = new SharedConnectData();
        private string categoryName;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        /// <summary>
        /// Returns null or empty input unchanged and passes other text through
        /// conn.ReplaceStringToSql before it is quoted into SQL.
        /// </summary>
        private string SqlText(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

        /// <summary>
        /// เเสดงประเภทคิวทั้งหมด
        /// </summary>
        public List<SharedCategory> GetSharedCategoriesAll()
        {
            List<SharedCategory> categoryList = new List<SharedCategory>();
            try
            {
                // Sorted by name; on failure the error is logged and the list holds only the rows
                // mapped before it.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT c.* FROM category c "
                    + "ORDER BY c.category_name; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    SharedCategory category = new SharedCategory
                    {
                        CategoryName = row["category_name"].ToString()

                    };
                    categoryList.Add(category);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return categoryList;
        }

        public string GetCategoryByCategory(string category)
        {
            // Looks the name up by exact match, so the result is the stored name when that
            // category exists.
            return conn.PeldevioSelectField("SELECT c.category_name FROM category c WHERE c.category_name='" + SqlText(category) + "';", "category_name");
        }
        public void InsertCategory(string categoryName, string categoryOld)
        {
            try
            {
                // An empty new name throws with a message asking for the category; otherwise the
                // duplicate check follows.
                if (!string.IsNullOrEmpty(categoryName))
                {
                    // Converted once here, so the statements below use categoryName as it now
                    // stands.
                    categoryName = conn.ReplaceStringToSql(categoryName);
                    // The check ignores the row holding the old name, so renaming a category to
                    // its own name finds no clash and goes through.
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT c.category_name FROM category c WHERE c.category_name='" + categoryName + "' AND c.category_name!='" + SqlText(categoryOld) + "'; ", "category_name")))
                    {
                        if (string.IsNullOrEmpty(categoryOld))
                        {
                            conn.PeldevioSqlCommand("INSERT INTO category(category_name) VALUES('" + categoryName + "');");
                        }
                        else
                        {
                            conn.PeldevioSqlCommand(@"UPDATE category SET 
                                category_name='" + categoryName + @"' 
                                WHERE category_name='" + SqlText(categoryOld) + @"';
                            ");

                            // After a rename, rooms carrying the old name are moved to the new
                            // one; the category row is updated first.
                            SharedRoom room = new SharedRoom();
                            room.UpdateCategoryNameByCategoryNameOld(categoryOld, categoryName);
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
                // Rethrows as a plain Exception with only the message, so callers get the
                // validation text but not the original type or stack trace.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// ลบข้อมูลกลุ่มประเภทคิว
        /// </summary>
        public void DeleteCategoryByCategoryName(string categoryName)
        {
            // Not wrapped in a try, so an error here reaches the caller and the room update below
            // does not run.
            conn.PeldevioSqlCommand("DELETE FROM category WHERE category_name='" + SqlText(categoryName) + "';");

            SharedRoom room = new SharedRoom();
            room.DeleteCategoryName(categoryName);
        }
    }
}
