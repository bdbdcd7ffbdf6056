/*
 * Reads drug-allergy records from `opd_allergy` for a patient found by cid, either as a full list
 * or as a single record. It also answers a yes/no check by hn. Patient and allergy rows are linked
 * through hn.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedOpdAllergy
    {
        private SharedConnectData conn = new SharedConnectData();

        private string hn;
        private string reportDate;
        private string agent;
        private string symptom;

        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }

        public string ReportDate
        {
            get { return reportDate; }
            set { reportDate = value; }
        }

        public string Agent
        {
            get { return agent; }
            set { agent = value; }
        }

        public string Symptom
        {
            get { return symptom; }
            set { symptom = value; }
        }

        /// <summary>
        /// Returns every allergy row for every hn whose patient row has this cid. `report_date` is
        /// formatted as year-month-day text.
        /// </summary>
        public List<SharedOpdAllergy> GetOpdAllergiesByCid(string cid)
        {
            List<SharedOpdAllergy> items = new List<SharedOpdAllergy>();
            try
            {
                // The cid condition sits in the INNER JOIN's ON clause, which filters the same way
                // a WHERE clause would here.
                conn.dataSql = conn.HisGetDataSql(@"
                        SELECT a.*,DATE_FORMAT(a.report_date,'%Y-%m-%d') AS _report_date
                        FROM opd_allergy a
                        INNER JOIN patient p ON p.hn=a.hn AND p.cid='" + EscapeSql(cid) + @"';
                        ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    items.Add(new SharedOpdAllergy()
                    {
                        Hn = row["hn"].ToString(),
                        ReportDate = row["_report_date"].ToString(),
                        Agent = row["agent"].ToString(),
                        Symptom = row["symptom"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return items;
        }

        /// <summary>
        /// Returns only the first row of the same query. With no ORDER BY, which allergy that is is
        /// not fixed; with no rows every property stays null.
        /// </summary>
        public SharedOpdAllergy GetOpdAllergiesByCid2(string cid)
        {
            SharedOpdAllergy item = new SharedOpdAllergy();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT a.*, DATE_FORMAT(a.report_date, '%Y-%m-%d') AS _report_date
                    FROM opd_allergy a
                    INNER JOIN patient p ON p.hn = a.hn AND p.cid = '" + EscapeSql(cid) + @"';
                    ");
                if (conn.dataSql.Rows.Count > 0)
                {
                    DataRow row = conn.dataSql.Rows[0];
                    item = new SharedOpdAllergy()
                    {
                        Hn = row["hn"].ToString(),
                        ReportDate = row["_report_date"].ToString(),
                        Agent = row["agent"].ToString(),
                        Symptom = row["symptom"].ToString()
                    };
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        /// <summary>
        /// Returns "Y" when the lookup yields a non-empty hn and "N" otherwise, including when it
        /// yields null.
        /// </summary>
        public string GetStatusDrugAllergyByHn(string hn)
        {
            if (!String.IsNullOrEmpty(conn.HisSelectField("SELECT o.hn FROM opd_allergy o WHERE o.hn='" + EscapeSql(hn) + "'; ", "hn")))
                return "Y";
            else
                return "N";
        }

        /// <summary>
        /// Doubles backslashes and single quotes; null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
