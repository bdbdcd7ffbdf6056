/*
 * Lists and registers the queue systems stored in system_queue. The list depends on two settings
 * read through SharedSystemSetting, which decide which queue ids are left out. Insert adds an id
 * only when GetSystemQueueId finds no existing row for it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedSystemQueue
    {
        private SharedConnectData conn = new SharedConnectData();
        private string systemQueueId;
        private string systemName;

        public string SystemQueueId { get => systemQueueId; set => systemQueueId = value; }
        public string SystemName { get => systemName; set => systemName = value; }

        /// <summary>
        /// By default the list leaves out id '9', and also id '14' unless pharmacy_system_id is
        /// "10"; when open_queue_other is "1" both filters are dropped and every row is returned.
        /// For example, with pharmacy "10" and open_queue_other "0", only '9' is removed.
        /// </summary>
        public List<SharedSystemQueue> GetSharedSystemQueuesAll()
        {
            List<SharedSystemQueue> arraySystemQueue = new List<SharedSystemQueue>();
            try
            {
                SharedSystemSetting systemSetting = new SharedSystemSetting();
                string open_queue_other = systemSetting.GetStatus("open_queue_other");
                string pharmacy_system_id = systemSetting.GetList("pharmacy_system_id");
                string where = "";
                // where starts and ends with a space, so when it is spliced between the '9' test
                // and ORDER BY the SQL stays well formed; when it is empty the existing space
                // keeps them apart.
                if (pharmacy_system_id != "10")
                {
                    where = " AND s.system_queue_id != '14' ";
                }
                string sql = "SELECT s.* FROM system_queue s WHERE s.system_queue_id !='9' " + where + "ORDER BY s.system_queue_id;";
                if (open_queue_other == "1")
                {
                    sql = "SELECT s.* FROM system_queue s ORDER BY s.system_queue_id;";
                }
                conn.dataSql = conn.PeldevioGetDataSql(sql);

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    arraySystemQueue.Add(new SharedSystemQueue { 
                        SystemQueueId = row["system_queue_id"].ToString(),
                        SystemName = row["system_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty or partial list is returned rather
                // than thrown.
                conn.WriteLog(ex.ToString());
            }
            return arraySystemQueue;
        }

        public string GetSystemQueueId(string systemQueueId)
        {
            return conn.PeldevioSelectField("SELECT s.system_queue_id FROM system_queue s WHERE s.system_queue_id='" + SharedSqlText.Escape(systemQueueId) + "'; ", "system_queue_id");
        }

        /// <summary>
        /// When the id already exists nothing happens, so the stored name is not updated and the
        /// caller gets no signal.
        /// </summary>
        public void Insert(string systemQueueId,string systemName)
        {
            if(string.IsNullOrEmpty(GetSystemQueueId(systemQueueId)))
            {
                conn.PeldevioSqlCommand("INSERT INTO system_queue(system_queue_id,system_name) VALUES('" + SharedSqlText.Escape(systemQueueId) + "','" + SharedSqlText.Escape(systemName) + "');");
            }
        }
    }
}
