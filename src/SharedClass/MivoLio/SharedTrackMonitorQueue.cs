/*
 * Reads and rewrites the number_value of the track_monitorqueue row named monitorqueue_id,
 * returning and storing it as text through a shared connection helper.
 */
using System;

namespace SharedClass.MivoLio
{
    class SharedTrackMonitorQueue
    {
        SharedConnectData conn = new SharedConnectData();
        public string GetMonitorQueueId()
        {

            return conn.PeldevioSelectField("SELECT t.number_value FROM track_monitorqueue t WHERE track_name='monitorqueue_id'; ", "number_value");
        }

        public void UpdateMonitorQueueId(string monitorQueueId)
        {
            // Quotes in the id are doubled; a null id turns into an empty quoted value because
            // concatenating null yields empty text.
            conn.PeldevioSqlCommand("UPDATE track_monitorqueue SET number_value='" + EscapeSql(monitorQueueId) + "' WHERE track_name='monitorqueue_id';");
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
