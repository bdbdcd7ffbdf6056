/*
 * Looks up one X-ray queue type in xray_type by matching the priority column against the given id
 * together with the room. The result comes back as an instance of this class that holds the type
 * and priority as strings.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedXrayQueueType
    {
        SharedConnectData conn = new SharedConnectData();
        private string type;
        private string priority;
        public string Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }
        public string Priority
        {
            get
            {
                return priority;
            }

            set
            {
                priority = value;
            }
        }

        public SharedXrayQueueType GetXrayTypeById(string id, string room)
        {
            SharedXrayQueueType sXrayType = new SharedXrayQueueType();


            try
            {
                // LIMIT 1 keeps at most one row. When no row matches or the query fails, the fresh
                // instance is returned with null Type and Priority, and the error is only logged.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT t.priority,t.type FROM xray_type t WHERE t.priority='" + conn.ReplaceStringToSql(id) + "' AND t.room='" + conn.ReplaceStringToSql(room) + "' LIMIT 1;");

                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    sXrayType.Type = row["type"].ToString();
                    sXrayType.Priority = row["priority"].ToString();

                }


            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sXrayType;

        }
    }
}
