/*
 * Maintains the except_authen table of coverage codes. It reads them with display names, checks
 * one code, adds a code only if it is absent, and deletes by id. Name is filled not from the row
 * but by looking up the code through SharedPttype. Queries are built by string concatenation with
 * EscapeSql quoting.
 */
using SharedClass.His;
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedExceptAuthen
    {
        private string id;
        private string code;
        private string name;
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Used only in GetExceptAuthenAll, to turn each row's code into an insurance name.
        /// </summary>
        private SharedPttype sharedPttype = new SharedPttype();

        public string Id
        {
            get => id;
            set => id = value;
        }

        public string Code
        {
            get => code;
            set => code = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        private static string EscapeSql(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        public List<SharedExceptAuthen> GetExceptAuthenAll()
        {
            List<SharedExceptAuthen> classList = new List<SharedExceptAuthen>();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT * FROM except_authen;");
                foreach (System.Data.DataRow row in conn.dataSql.Rows)
                {
                    // Makes one GetInsuranceNameByInsuranceCode call per row.
                    classList.Add(new SharedExceptAuthen() { Id = row["id"].ToString(), Code = row["code"].ToString(), Name = sharedPttype.GetInsuranceNameByInsuranceCode(row["code"].ToString())});
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return classList;
        }

        /// <summary>
        /// Aliases the column to cc and reads that alias; InsertExceptAuthen runs its own separate
        /// existence query.
        /// </summary>
        public string GetCheckExceptAuthenByCode(string code)
        {
            return conn.PeldevioSelectField("SELECT code AS cc FROM except_authen WHERE code ='"+ EscapeSql(code) + "'", "cc");
        }

       

        /// <summary>
        /// Inserts only code. Returns an empty string on success and a message when code is empty
        /// or already present. Unlike InsertClaimNhsoCheck, an insert error is not caught here.
        /// </summary>
        public string InsertExceptAuthen(string code)
        {
            string result = "";

            if (string.IsNullOrEmpty(code))
            {
                result = "กรุณาเลือกสิทธิ";
            }
            else if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.code FROM except_authen t WHERE t.code='" + EscapeSql(code) + "'; ", "code")))
            {
                conn.PeldevioSqlCommand("INSERT INTO except_authen(code) VALUES('" + EscapeSql(code) + "');");

            }
            else
            {
                result = "มีสิทธินี้อยู่แล้ว";
            }

            return result;
        }

        /// <summary>
        /// Deletes by id, not by code, so callers pass the Id read from GetExceptAuthenAll.
        /// </summary>
        public void Delete(string id)
        {
            conn.PeldevioSqlCommand(
                    "DELETE FROM except_authen WHERE id='" + EscapeSql(id) + "'; ");
        }
    }
}
