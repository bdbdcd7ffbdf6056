/*
 * Reads priority entries from pt_priority. It either returns all of them as a list of id and name
 * pairs, or checks whether a single id exists.
 */
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedPtPriority
    {
        private SharedConnectData conn = new SharedConnectData();

        private string priorityOpdId;

        public string PriorityOpdId
        {
            get { return this.priorityOpdId; }
            set { this.priorityOpdId = value; }
        }
        private string priorityOpdName;

        public string PriorityOpdName
        {
            get { return this.priorityOpdName; }
            set { this.priorityOpdName = value; }
        }
        /// <summary>
        /// Rows come back in database order, and an empty table gives an empty list. Unlike most
        /// lookups here, a query error is not caught and reaches the caller.
        /// </summary>
        public List<SharedPtPriority> GetPtPrioritiesAll()
        {
            List<SharedPtPriority> ls = new List<SharedPtPriority>();

            conn.dataSql = conn.HisGetDataSql("SELECT p.* FROM pt_priority p;");

            foreach(DataRow row in conn.dataSql.Rows)
            {
                ls.Add(new SharedPtPriority
                {
                    PriorityOpdId = row["id"].ToString(),
                    PriorityOpdName = row["name"].ToString()
                });
            }

            return ls;
        }

        /// <summary>
        /// Returns the id itself when a matching row exists, so a non-empty result confirms that
        /// the id is present in pt_priority.
        /// </summary>
        public string GetPriorityId(string priorityId)
        {
            return conn.HisSelectField("SELECT p.id FROM pt_priority p WHERE p.id='"+ priorityId + "'; ", "id");
        }
    }
}
