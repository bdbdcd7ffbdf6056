/*
 * Manages a list of token file paths in nhso_token_path: it lists them in id order, adds a path
 * only when the file exists on this machine, and deletes by id. A failed listing is logged and
 * returns the rows gathered before the error.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedNhsoTokenPath
    {
        SharedConnectData conn = new SharedConnectData();

        private string nhsoTokenPathId;
        private string pathToken;

        public string NhsoTokenPathId { get => nhsoTokenPathId; set => nhsoTokenPathId = value; }
        public string PathToken { get => pathToken; set => pathToken = value; }

        private static string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : MySqlHelper.EscapeString(value);
        }

        public string GetPath()
        {
            return @"";
        }

        public List<SharedNhsoTokenPath> GetNhsoTokenPathsAll()
        {
            List<SharedNhsoTokenPath> sharedNhsoTokenPaths = new List<SharedNhsoTokenPath>();
            
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.* FROM nhso_token_path p ORDER BY p.nhso_token_path_id ASC;");
                foreach (DataRow r1 in conn.dataSql.Rows)
                {
                    sharedNhsoTokenPaths.Add(new SharedNhsoTokenPath
                    {
                        NhsoTokenPathId = r1["nhso_token_path_id"].ToString(),
                        PathToken = r1["path_token"].ToString()

                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());

            }
                return sharedNhsoTokenPaths;
        }

        /// <summary>
        /// An empty path or a missing file raises an exception. Every exception, including SQL
        /// errors, is rethrown as a new Exception that carries only the message, so the caller
        /// loses the original type and stack trace.
        /// </summary>
        public void InsertNhsoTokenPath(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    if (File.Exists(path))
                    {
                        // Escaping happens after File.Exists, so the existence check uses the real
                        // path. The escaped text only protects the SQL literal, and MySQL stores
                        // the path as given.
                        path = EscapeSql(path);
                        conn.PeldevioSqlCommand(@"INSERT INTO nhso_token_path(path_token) VALUES('" + path + "');");
                    }
                    else throw new Exception("ไม่พบ File ที่ระบุ");
                }
                else throw new Exception("กรุณาระบุ Path");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// An id that matches no row deletes nothing.
        /// </summary>
        public void DeleteNhsoTokenPathById(string id)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM nhso_token_path WHERE nhso_token_path_id='" + EscapeSql(id) + "'; ");
        }

        /// <summary>
        /// Reads the stored token and continues only when both cid and token are non-empty.
        /// Exceptions are logged, and an empty string is returned on every path.
        /// </summary>
        public string InsertTokenPath()
        {
            try
            {
                SharedNhsoToken sharedNhsoToken = new SharedNhsoToken();
                sharedNhsoToken = sharedNhsoToken.GetNhsoToken();
                if (!string.IsNullOrEmpty(sharedNhsoToken.Cid) && !string.IsNullOrEmpty(sharedNhsoToken.Token))
                {
                    new SharedNhso();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return "";
        }

    }
}
