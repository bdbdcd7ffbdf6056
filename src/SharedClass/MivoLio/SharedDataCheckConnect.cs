/*
 * Tests whether the queue database answers by running a trivial SELECT. Status is true only if the
 * query returns without throwing. Otherwise Message holds the error text.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedDataCheckConnect
    {
        private SharedConnectData conn = new SharedConnectData();

        private bool status;
        private string message;

        public bool Status { get => status; set => status = value; }
        public string Message { get => message; set => message = value; }

        public SharedDataCheckConnect GetSharedDataCheckConnect()
        {
            SharedDataCheckConnect data = new SharedDataCheckConnect();
            try
            {
                this.conn.PeldevioSelectField("SELECT 1 AS cc;", "cc");
                // Reached only when the query did not throw. The value it selects is not used.
                data.Status = true;
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
                // Status keeps its default of false here.
                data.Message = ex.Message;
            }
            return data;
        }
    }
}
