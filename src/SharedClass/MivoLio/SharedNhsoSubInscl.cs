/*
 * Resolves a sub insurance scheme code, optionally limited to its main scheme, into codes and
 * names from nhso_sub_inscl joined to nhso_main_inscl. The WHERE clause is built from the
 * arguments, and LIMIT 1 keeps at most one row. A new instance is returned, empty when nothing
 * matches or when the query fails and the error is logged.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedNhsoSubInscl
    {
        SharedConnectData conn = new SharedConnectData();
        private string subInscl;
        private string subInsclName;
        private string mainInscl;
        private string mainInsclName;

        public string SubInscl { get => subInscl; set => subInscl = value; }
        public string SubInsclName { get => subInsclName; set => subInsclName = value; }
        public string MainInscl { get => mainInscl; set => mainInscl = value; }
        public string MainInsclName { get => mainInsclName; set => mainInsclName = value; }

        private static string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : MySqlHelper.EscapeString(value);
        }

        public SharedNhsoSubInscl GetSharedNhsoSubInsclBySubInscl(string mainInscl, string subInscl)
        {
            SharedNhsoSubInscl sharedNhsoSubInscl = new SharedNhsoSubInscl();
            string sql = "";
            try
            {
                // With an empty mainInscl only sub_inscl is matched. If that sub code exists under
                // several main schemes, the single row MySQL returns decides which main scheme
                // comes back.
                if (!string.IsNullOrEmpty(mainInscl))
                {
                    sql = " s.main_inscl='" + EscapeSql(mainInscl) + "' AND s.sub_inscl='" + EscapeSql(subInscl) + "' ";
                }
                else
                {
                    sql = " s.sub_inscl='" + EscapeSql(subInscl) + "' ";
                }
                // The INNER JOIN drops sub codes whose main_inscl has no row in nhso_main_inscl,
                // so those lookups return an empty instance.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT s.*,m.* FROM nhso_sub_inscl s INNER JOIN nhso_main_inscl m ON m.main_inscl=s.main_inscl WHERE " + sql + " LIMIT 1;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedNhsoSubInscl.SubInscl = r["sub_inscl"].ToString();
                    sharedNhsoSubInscl.SubInsclName = r["sub_inscl_name"].ToString();
                    sharedNhsoSubInscl.MainInscl = r["main_inscl"].ToString();
                    sharedNhsoSubInscl.MainInsclName = r["main_inscl_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedNhsoSubInscl;
        }

    }



}
