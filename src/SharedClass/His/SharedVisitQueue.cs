/*
 * Holds one visit_queue row (id, hn, vn and queue_no) and loads it by visit number through the
 * shared connection. GetVisitQueueByVn escapes the visit number inline, runs the query, and copies
 * the columns into a fresh object. The query result is stored in conn.dataSql, so that field is
 * overwritten on every call.
 */
using System;
using System.Data;
using System.Windows;

namespace SharedClass.His
{
    internal class SharedVisitQueue
    {
        private SharedConnectData conn = new SharedConnectData();

        private string id;
        private string hn;
        private string vn;
        private string queueNo;

        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public string Hn
        {
            get
            {
                return this.hn;
            }

            set
            {
                this.hn = value;
            }
        }

        public string Vn
        {
            get
            {
                return this.vn;
            }

            set
            {
                this.vn = value;
            }
        }

        public string QueueNo
        {
            get
            {
                return this.queueNo;
            }

            set
            {
                this.queueNo = value;
            }
        }

        public SharedVisitQueue GetVisitQueueByVn(string vn)
        {
            SharedVisitQueue data = new SharedVisitQueue();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"SELECT q.* 
                    FROM visit_queue q 
                    WHERE q.vn='" + (vn == null ? vn : vn.Replace("\\", "\\\\").Replace("'", "''")) + @"';
                ");

                // With several matching rows the last one wins. With no rows, or on any exception
                // (which is logged and not rethrown), the returned object keeps all its properties
                // null.
                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.Id = row["id"].ToString();
                    data.Hn = row["hn"].ToString();
                    data.Vn = row["vn"].ToString();
                    data.QueueNo = row["queue_no"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }
    }
}
