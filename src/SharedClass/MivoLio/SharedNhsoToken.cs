/*
 * Keeps a cid and token pair in nhso_token. UpdateNhsoToken clears rows before inserting the new
 * pair. GetNhsoToken returns the last row read, or an instance with unset fields when the table is
 * empty or the query fails.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedNhsoToken
    {
        SharedConnectData conn = new SharedConnectData();
        private string cid;
        private string token;

        public string Cid { get => cid; set => cid = value; }
        public string Token { get => token; set => token = value; }

        private static string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : MySqlHelper.EscapeString(value);
        }

        public SharedNhsoToken GetNhsoToken()
        {
            SharedNhsoToken sharedNhsoToken = new SharedNhsoToken();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT n.cid,n.token FROM nhso_token n ;");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedNhsoToken.Cid = r["cid"].ToString();
                    sharedNhsoToken.Token = r["token"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoToken;
        }

        public void UpdateNhsoToken(string cid, string token)
        {
            // Rows whose cid is '0' survive the DELETE. After a call the table holds the new pair
            // plus any such rows, and GetNhsoToken may return either one, depending on row order.
            conn.PeldevioSqlCommand("DELETE FROM nhso_token WHERE cid <> '0';INSERT INTO nhso_token(cid,token) VALUES('" + EscapeSql(cid) + "','" + EscapeSql(token) + "');");
        }

    }
}
