/*
 * Adds an opd_system row only when its id is absent, so the system_name of an existing row is
 * never changed. Errors are logged rather than thrown, and since the class has no access modifier
 * it is internal to its assembly.
 */
using System;

namespace SharedClass.MivoLio
{
    class SharedOpdSystem
    {
        private SharedConnectData conn = new SharedConnectData();

        private string Escape(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }


        public void Insert(string opdSystemId, string systemName)
        {
            try
            {
                if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT o.opd_system_id FROM opd_system o WHERE o.opd_system_id='" + Escape(opdSystemId) + "';", "opd_system_id")))
                {
                    conn.PeldevioSqlCommand("INSERT INTO opd_system(opd_system_id, system_name) VALUES('" + Escape(opdSystemId) + "','" + Escape(systemName) + "');");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

    }
}
