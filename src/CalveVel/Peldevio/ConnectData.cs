/*
 * Checks the database connection with a trivial query and passes log text on to SharedConnectData.
 */
using SharedClass;
using System;

namespace CalveVel.Peldevio
{
    class ConnectData
    {
        private SharedConnectData conn = new SharedConnectData();

        public bool CheckDBPeldevioConn()
        {
            try
            {
                // Returns true only when the query's cc field reads "1"; any exception is logged
                // and gives false.
                return conn.PeldevioSelectField("SELECT 1 AS cc;", "cc") == "1";
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                return false;
            }
        }

        public void WriteLog(string text)
        {
            conn.WriteLog(text);
        }
    }
}
