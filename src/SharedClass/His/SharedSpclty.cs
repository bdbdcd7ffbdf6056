/*
 * Reads department specialties from spclty, either as a full list ordered by code or as a single
 * spname looked up by code.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedSpclty
    {
        private SharedConnectData conn = new SharedConnectData();

        private string departmentCode;

        public string DepartmentCode
        {
            get { return this.departmentCode; }
            set { this.departmentCode = value; }
        }

        private string departmentName;

        public string DepartmentName
        {
            get { return this.departmentName; }
            set { this.departmentName = value; }
        }
        /// <summary>
        /// No method here sets SpName; the two lookup methods return spname as a plain string
        /// instead.
        /// </summary>
        private string spName;

        public string SpName
        {
            get { return this.spName; }
            set { this.spName = value; }
        }


        /// <summary>
        /// Only DepartmentCode and DepartmentName are filled, so SpName stays null in every item. A
        /// query error is logged, and the rows read so far are returned.
        /// </summary>
        public List<SharedSpclty> GetSharedSpcltiesAll()
        {
            List<SharedSpclty> ls = new List<SharedSpclty>();
            try
            {

                conn.dataSql = conn.HisGetDataSql("SELECT s.*,s.name AS department_name FROM spclty s ORDER BY s.spclty; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    ls.Add(new SharedSpclty
                    {
                        DepartmentCode = row["spclty"].ToString(),
                        DepartmentName = row["department_name"].ToString()
                    });
                }
            }
            catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return ls;
        }

        /// <summary>
        /// This method and GetSpclty read the same column. This one turns a null code into an empty
        /// one and escapes it itself, while GetSpclty relies on ReplaceStringToSql.
        /// </summary>
        public string GetSpNameByDpmCode(string dpmCode)
        {

            return conn.HisSelectField("SELECT s.spname FROM spclty s where s.spclty = '" + (dpmCode ?? "").Replace("\\", "\\\\").Replace("'", "''") + "';","spname");
        }

        public string GetSpclty(string spclty)
        {
            return conn.HisSelectField("SELECT spname FROM spclty WHERE spclty ='" + conn.ReplaceStringToSql(spclty) + "'","spname");
        }
    }
}
