/*
 * Manages the finance_system_nhso table of code and name pairs: it lists every row, tests whether
 * a code is present, inserts or updates a code's name, and deletes a code. Each method builds its
 * SQL from values passed through SqlValue and runs it through the instance's own
 * SharedConnectData.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedFinanceSystemNhso
    {
        SharedConnectData conn = new SharedConnectData();
        private string systemNhsoName;
        private string systemNhsoId;

        public string SystemNhsoName
        {
            get
            {
                return systemNhsoName;
            }

            set
            {
                systemNhsoName = value;
            }
        }

        public string SystemNhsoId
        {
            get
            {
                return systemNhsoId;
            }

            set
            {
                systemNhsoId = value;
            }
        }

        /// <summary>
        /// The nhso_code column goes into SystemNhsoId and nhso_name into SystemNhsoName. Errors
        /// are logged, and the list built so far is returned.
        /// </summary>
        public List<SharedFinanceSystemNhso> GetFinanceSystemNhso()
        {
            List<SharedFinanceSystemNhso> sharedFinanceSystemNhsos = new List<SharedFinanceSystemNhso>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT f.* FROM finance_system_nhso f;");
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    sharedFinanceSystemNhsos.Add(new SharedFinanceSystemNhso
                    {
                        SystemNhsoId = data["nhso_code"].ToString(),
                        SystemNhsoName = data["nhso_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedFinanceSystemNhsos;
        }
        /// <summary>
        /// Returns "Y" on a match, "N" when rows exist but none matches, and "" when the table is
        /// empty. For example, with codes "10" and "20" and pttype "20", the first row sets "N" and
        /// the second sets "Y" and stops the loop. The comparison is an exact, case-sensitive
        /// string match, and this method has no try block.
        /// </summary>
        public string CheckFinanceSystemNhso(string pttype)
        {
            string checkNhso = "";
            conn.dataSql = conn.PeldevioGetDataSql("SELECT f.* FROM finance_system_nhso f;");
            foreach (DataRow items in conn.dataSql.Rows)
            {
                if (pttype == items["nhso_code"].ToString())
                {
                    checkNhso = "Y";
                    break;
                }
                else
                {
                    checkNhso = "N";
                } 
            }
            return checkNhso;
        }
        public void InsertFinanceSystemNhso(string code, string nameNhso)
        {
            try
            {
                // A code that already exists gets its name updated, and a new code is inserted.
                string checkDuplications = conn.PeldevioSelectField("SELECT f.nhso_code FROM finance_system_nhso f WHERE nhso_code = '" + SqlValue(code) + "';", "nhso_code");
                if (!string.IsNullOrEmpty(checkDuplications))
                {
                    conn.PeldevioSqlCommand("UPDATE finance_system_nhso " +
                       "SET nhso_code='" + SqlValue(code) + "', nhso_name='" + SqlValue(nameNhso) + "' WHERE nhso_code = '" + SqlValue(code) + "';");
                }
                else
                {
                    conn.PeldevioSqlCommand("INSERT INTO finance_system_nhso (nhso_code,nhso_name)" +
                        "VALUES('" + SqlValue(code) + "','" + SqlValue(nameNhso) + "');"); 
                }
                
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller cannot tell whether the write succeeded.
                conn.WriteLog(ex.ToString());
            }
        }

        public void DeleteFinanceSystemNhso(string nhsoCode)
        {
            conn.PeldevioSqlCommand("DELETE FROM finance_system_nhso WHERE nhso_code='" + SqlValue(nhsoCode) + "'; ");
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
