/*
 * Maintains the claim_nhso_check table of pttype codes with names. It reads all rows, looks up one
 * code, adds a code only if it is absent, and deletes by code. Every query is built by
 * concatenating values passed through EscapeSql and runs through the SharedConnectData helper.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedClaimNhsoCheck
    {
        private string pttype;
        private string name;
        private SharedConnectData conn = new SharedConnectData();

        public string Pttype
        {
            get => pttype;
            set => pttype = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value stays inside its quoted literal; for
        /// example, a'b becomes a''b. Null stays null and concatenates as an empty literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        public List<SharedClaimNhsoCheck> GetClaimNhsoCheck()
        {
            List<SharedClaimNhsoCheck> classList = new List<SharedClaimNhsoCheck>();

            try
            {
                // Rows pass through conn.dataSql, which belongs to this instance. Any exception is
                // logged, and the items added so far are returned.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT o.pttype,o.name FROM claim_nhso_check o");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    classList.Add(new SharedClaimNhsoCheck() { Pttype = row["pttype"].ToString(), Name = row["name"].ToString() });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return classList;
        }

        /// <summary>
        /// Returns the stored pttype when the code exists; InsertClaimNhsoCheck treats an empty
        /// lookup result as absent.
        /// </summary>
        public string GetPttype(string pttype)
        {
            return conn.PeldevioSelectField("SELECT pttype FROM claim_nhso_check WHERE pttype ='" + EscapeSql(pttype) + "'; ", "pttype");
        }

        /// <summary>
        /// Returns an empty string on success, and a message when pttype is empty or already
        /// present. An insert exception is logged and also returns the empty string. name has no
        /// emptiness check.
        /// </summary>
        public string InsertClaimNhsoCheck(string pttype, string name)
        {
            string result = "";

            if (string.IsNullOrEmpty(pttype))
            {
                result = "กรุณาเลือก สิทธิการรักษา";
            }

            else if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT a.pttype FROM claim_nhso_check a WHERE a.pttype='" + EscapeSql(pttype) + "';", "pttype")))
            {
                try
                {
                    conn.PeldevioSqlCommand("INSERT INTO claim_nhso_check(pttype,name) VALUES('" + EscapeSql(pttype) + "','" + EscapeSql(name) + "');");
                }
                catch (Exception ex)
                {
                    conn.WriteLog(ex.ToString());
                }
            }
            else
            {
                result = "มีสิทธิการรักษานี้อยู่แล้ว";
            }

            return result;
        }

        /// <summary>
        /// There is no try block here, so whatever PeldevioSqlCommand throws reaches the caller.
        /// </summary>
        public void DeleteNhsoById(string pttype)
        {
            conn.PeldevioSqlCommand(
                    "DELETE FROM claim_nhso_check WHERE pttype='" + EscapeSql(pttype) + "';");
        }
    }
}
