/*
 * Appends a SQL statement to replicate_log with the computer name and the current timestamp. It
 * does this only for a non-empty command, when the connection is not PostgreSQL and HosxpVersion
 * is not "4". Single quotes in the command are backslash-escaped before it is stored.
 */
using System;

namespace SharedClass.His
{
    public class SharedReplicateLog
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertReplicatelog(string sqlCommand,string computerName)
        {
            if (!string.IsNullOrEmpty(sqlCommand) && conn.StatusDbPostgreSql == false && SharedConnectData.HosxpVersion != "4")
            {
                sqlCommand = sqlCommand.Replace("'", "\\'");
                conn.HisSqlCommand("INSERT INTO replicate_log(event_time, client,`sql`) VALUES(current_timestamp, '" + computerName + "','" + sqlCommand + "');");
            }

        }

    }
}
