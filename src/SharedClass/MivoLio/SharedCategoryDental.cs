/*
 * Manages dental category rows in category_dental, each a name plus a treatment text, through one
 * SharedConnectData per instance. Listing builds SharedCategoryDental objects from every row
 * sorted by name. InsertCategory both adds and renames, choosing by whether an old name is given,
 * and refuses a name already held by another row. Names and texts go through ReplaceStringToSql
 * before they are placed inside quoted SQL literals.
 */
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedCategoryDental
    {
        private SharedConnectData conn = new SharedConnectData();
        private string categoryName;
        private string treatMentName;

        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string TreatMentName { get => treatMentName; set => treatMentName = value; }

        /// <summary>
        /// Reads through conn.dataSql, which each query on this instance overwrites. Failures are
        /// logged and not thrown, so callers get the rows added so far, possibly none.
        /// </summary>
        public List<SharedCategoryDental> GetSharedCategoriesAll()
        {
            List<SharedCategoryDental> lists = new List<SharedCategoryDental>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.* FROM category_dental c ORDER BY c.categorydental_name; ");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    lists.Add(new SharedCategoryDental()
                    {
                        CategoryName = v["categorydental_name"].ToString(),
                        TreatMentName = v["category_treatment"].ToString()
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
       /// Returns the stored name when a row with exactly this name exists; InsertCategory treats a
       /// null or empty result from the same kind of lookup as not found.
       /// </summary>
       public string GetCategoryByCategory(string category)
        {
            return conn.PeldevioSelectField("SELECT c.categorydental_name FROM category_dental c WHERE c.categorydental_name='" + conn.ReplaceStringToSql(category) + "';","categorydental_name");
        }
        /// <summary>
        /// An empty categoryOld means insert; otherwise the row named categoryOld is updated. The
        /// duplicate check excludes categoryOld, so renaming Crown to Crown finds no other row and
        /// goes on to update, while renaming to a name another row holds throws. Every error,
        /// validation ones included, reaches the caller as a plain Exception carrying only the
        /// message.
        /// </summary>
        public void InsertCategory(string categoryName,string categoryOld,string treatMent)
        {
            try
            {
                if (!string.IsNullOrEmpty(categoryName))
                {
                    categoryName = conn.ReplaceStringToSql(categoryName);
                    // Null or empty old name and treatment are kept as they are; when concatenated
                    // into the SQL, a null becomes an empty literal ''.
                    categoryOld = string.IsNullOrEmpty(categoryOld) ? categoryOld : conn.ReplaceStringToSql(categoryOld);
                    treatMent = string.IsNullOrEmpty(treatMent) ? treatMent : conn.ReplaceStringToSql(treatMent);
                    if(String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT c.categorydental_name FROM category_dental c WHERE c.categorydental_name='"+categoryName+ "' AND c.categorydental_name!='" + categoryOld + "'; ", "categorydental_name")))
                    {
                        if (string.IsNullOrEmpty(categoryOld))
                        {
                            conn.PeldevioSqlCommand(@"INSERT INTO category_dental(categorydental_name,category_treatment) VALUES('" + categoryName + "','"+ treatMent +"');");
                        }
                        else
                        {
                            conn.PeldevioSqlCommand(@"UPDATE category_dental SET 
                                categorydental_name='" + categoryName + @"',
                                category_treatment='"+ treatMent + @"'
                                WHERE categorydental_name='" + categoryOld + @"';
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
                throw new Exception(ex.Message);
            }
        }
        public void DeleteCategoryByCategoryName(string categoryName)
        {
            conn.PeldevioSqlCommand("DELETE FROM category_dental WHERE categorydental_name='" + conn.ReplaceStringToSql(categoryName) + "';");
        }
    }
}
