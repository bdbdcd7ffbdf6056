/*
 * Looks up the display name of a main insurance scheme code in nhso_main_inscl and returns it as a
 * new instance of this class. Both properties stay empty when nothing matches. Query errors go to
 * conn.WriteLog and do not reach the caller.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedNhsoMainInscl
    {
        SharedConnectData conn = new SharedConnectData();

        private string mainInscl;
        private string mainInsclName;
        public string MainInscl { get => mainInscl; set => mainInscl = value; }
        public string MainInsclName { get => mainInsclName; set => mainInsclName = value; }

        /// <summary>
        /// Null and empty values pass through unchanged, and they reach the query as ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// If several rows share the code, the last row read supplies the result.
        /// </summary>
        public SharedNhsoMainInscl GetSharedNhsoMainInsclByMainInscl(string mainInscl)
        {
            SharedNhsoMainInscl sharedNhsoMainInscl = new SharedNhsoMainInscl();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT m.* FROM nhso_main_inscl m WHERE m.main_inscl='" + EscapeSql(mainInscl) + "'; ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedNhsoMainInscl.MainInscl = r["main_inscl"].ToString();
                    sharedNhsoMainInscl.MainInsclName = r["main_inscl_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedNhsoMainInscl;
        }

    }



}
