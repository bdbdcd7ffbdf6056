/*
 * Reads and writes rows of the authen_list table through a SharedConnectData instance. Every
 * object of this class creates one, including each row object that the list method returns. All
 * values are placed in quoted SQL literals through SqlText.Escape.
 */
using MySqlConnector;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Documents;

namespace SharedClass.MivoLio
{
    public class SharedAuthenList
    {
        private string id;
        private string authenList;

        public string Id { get => id; set => id = value; }
        public string AuthenList { get => authenList; set => authenList = value; }

        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Maps every row, ordered by id, to an object holding id and listname. A query error is
        /// logged, and whatever was collected before it, usually nothing, is returned.
        /// </summary>
        public List<SharedAuthenList> GetSharedAuthenListAll()
        {

            List<SharedAuthenList> authenLists = new List<SharedAuthenList>();
            try
            {

                conn.dataSql = conn.PeldevioGetDataSql("SELECT a.* FROM authen_list a ORDER BY a.id;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    authenLists.Add(new SharedAuthenList
                    {
                        Id = row["id"].ToString(),
                        AuthenList = row["listname"].ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return authenLists;
        }

        /// <summary>
        /// Rejects an empty name, then inserts only when no row already has that listname.
        /// Validation failures and database errors both reach the caller as a plain Exception
        /// carrying only the message.
        /// </summary>
        public void InsertAuthenList(string id ,string authenListName) 
        {
            try
            {
                if (!string.IsNullOrEmpty(authenListName))
                {
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT c.listname FROM authen_list c WHERE c.listname='" + SqlText.Escape(authenListName) + "'", "listname")))
                    {
                        conn.PeldevioSqlCommand("INSERT INTO authen_list(id,listname) VALUES('" + SqlText.Escape(id) + "','" + SqlText.Escape(authenListName) + "');");
                    }
                    else
                    {
                        throw new Exception("มีรายการนี้อยู่แล้ว");
                    }
                }
                else
                {
                    throw new Exception("กรุณาระบุชื่อ");
                } 
            }catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Keyed by claim_type rather than by name: a row is inserted only when no row has that
        /// claim type. An existing row keeps its listname, and no id value is supplied in the
        /// insert.
        /// </summary>
        public void InsertAuthen(string claimType,string claimName)
        {
            try
            {

                if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT a.id FROM authen_list a where a.claim_type = '"+ SqlText.Escape(claimType) + "';", "id")))
                {
                    conn.PeldevioSqlCommand("INSERT INTO authen_list(listname,claim_type)VALUES('" + SqlText.Escape(claimName) + "','"+ SqlText.Escape(claimType) + "');");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes by id alone, and exceptions from PeldevioSqlCommand are not caught here.
        /// </summary>
        public void DeleteAuthenListById(string id)
        {
            conn.PeldevioSqlCommand("DELETE FROM authen_list WHERE id = '" + SqlText.Escape(id) + "';");
        }
    }
}
