/*
 * Looks up one lab_type row by its priority value and room, and returns it as a
 * SharedLabQueueType; if nothing matches or the query fails, the object's properties are null.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedLabQueueType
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

        public SharedLabQueueType GetLabTypeById(string id,string room)
        {
            SharedLabQueueType sharedLabQueueType = new SharedLabQueueType();
            try
            {
                // The id argument is compared with the priority column. LIMIT 1 picks a single row
                // when several share the same priority and room.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.priority,t.type FROM lab_type t WHERE t.priority='" + SqlValue(id) + "' AND t.room='"+ SqlValue(room) + "' LIMIT 1;");
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    sharedLabQueueType.Type = data["type"].ToString();
                    sharedLabQueueType.Priority = data["priority"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedLabQueueType;
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
