/*
 * Loads the whole marrystatus table as code and name pairs, ordered by code, through a
 * per-instance connection helper.
 */
namespace SharedClass.His
{
    using System;
    using System.Collections.Generic;

    public class SharedMarrystatus
    {
        private SharedConnectData conn = new SharedConnectData();
        private string code, name;
        public string Code { get => code; set => code = value; }
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Returns a new list on each call. On a query error the error is logged, and whatever rows
        /// were already read are returned, possibly none.
        /// </summary>
        public List<SharedMarrystatus> GetMarrystatusAll()
        {
            var result = new List<SharedMarrystatus>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT * FROM marrystatus ORDER BY code ASC;");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    result.Add(new SharedMarrystatus
                    {
                        Name = r["name"].ToString(),
                        Code = r["code"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
    }
}
