/*
 * Loads every row of the HIS `occupation` table as code and name pairs, ordered by code, for use
 * as a pick list. On a query error the error is logged and the list holds whatever was read before
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedOccupation
    {
        private SharedConnectData conn = new SharedConnectData();

        private string name;
        /// <summary>
        /// Backs the `OccupationId` property.
        /// </summary>
        private string occupation;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string OccupationId
        {
            get { return occupation; }
            set { occupation = value; }
        }

        public List<SharedOccupation> GetOccupationAll()
        {
            List<SharedOccupation> items = new List<SharedOccupation>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                     SELECT occupation,name FROM occupation ORDER BY occupation ASC;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    items.Add(new SharedOccupation
                    {
                        Name = row["name"].ToString(),
                        OccupationId = row["occupation"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return items;
        }
    }
}
