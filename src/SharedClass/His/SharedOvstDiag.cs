/*
 * Fetches the principal diagnosis of a visit, meaning rows of ovstdiag with diagtype '1', and
 * returns its ICD-10 names taken from icd101. The names come back on a fresh SharedOvstDiag rather
 * than on this instance. The query runs through SharedConnectData.HisGetDataSql, and its table is
 * kept on conn.dataSql.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;

namespace SharedClass.His
{
    public class SharedOvstDiag
    {
        SharedConnectData conn = new SharedConnectData();

        String icd10Tname;
        String icd10Name;

        public String Icd10Tname
        {
            get
            {
                return this.icd10Tname;
            }
            set
            {
                this.icd10Tname = value;
            }
        }

        public String Icd10Name
        {
            get
            {
                return this.icd10Name;
            }
            set
            {
                this.icd10Name = value;
            }
        }

        /// <summary>
        /// The object comes back even on error or when nothing matches, so callers should expect
        /// null names rather than an exception.
        /// </summary>
        public SharedOvstDiag GetOvstDiagByVn(String vn)
        {
            SharedOvstDiag result = new SharedOvstDiag();

            try
            {
                // A null vn becomes an empty string, and backslashes and single quotes are doubled
                // before the value goes into the literal, so O'B becomes O''B.
                conn.dataSql = conn.HisGetDataSql(@"SELECT i.tname,i.name 
                    FROM ovstdiag o 
                    INNER JOIN icd101 i ON i.code=o.icd10 
                    WHERE o.vn='" + (vn ?? String.Empty).Replace("\\", "\\\\").Replace("'", "''") + @"' AND o.diagtype='1';
                ");

                // Each row overwrites the previous values, so the last of several matching rows
                // wins.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    result.Icd10Name = row["name"].ToString();
                    result.icd10Tname = row["tname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return result;
        }
    }
}
