/*
 * Lists the service lines stored in lab_app_order_service for one lab_app_order_number and returns
 * each row as an object of this class. It follows the same steps as the lab head and order
 * classes: escape the argument, run the query through the per-instance SharedConnectData, copy
 * each column as text, and log errors instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedLabAppOrderService
    {
        private SharedConnectData conn = new SharedConnectData();
        private String labOrderType;
        private String labCode;
        private String labName;
        private String price;
        private String icode;
        private String department;

        public string LabOrderType
        {
            get
            {
                return labOrderType;
            }

            set
            {
                labOrderType = value;
            }
        }

        public string LabCode
        {
            get
            {
                return labCode;
            }

            set
            {
                labCode = value;
            }
        }

        public string LabName
        {
            get
            {
                return labName;
            }

            set
            {
                labName = value;
            }
        }

        /// <summary>
        /// Price is kept as the column's text, so any arithmetic needs the caller to parse it
        /// first.
        /// </summary>
        public string Price
        {
            get
            {
                return price;
            }

            set
            {
                price = value;
            }
        }

        public string Icode
        {
            get
            {
                return icode;
            }

            set
            {
                icode = value;
            }
        }

        public string Department
        {
            get
            {
                return department;
            }

            set
            {
                department = value;
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes before the value is placed between quotes in the
        /// query; null gives empty text.
        /// </summary>
        private static String EscapeSql(String value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty list if nothing matches or if the query throws before the first row. A
        /// later failure returns the rows read so far.
        /// </summary>
        public List<SharedLabAppOrderService> GetSharedLabAppOrderServicesAllByLabAppOrderNumber(String labAppOrderNumber)
        {
            List<SharedLabAppOrderService> labAppOrderServices = new List<SharedLabAppOrderService>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT ls.* 
                    FROM lab_app_order_service ls 
                    WHERE ls.lab_app_order_number='" + EscapeSql(labAppOrderNumber) + @"';
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // A NULL column becomes an empty string, since DBNull.ToString returns empty
                    // text.
                    labAppOrderServices.Add(new SharedLabAppOrderService
                    {
                        LabOrderType = dr["lab_order_type"].ToString(),
                        LabCode = dr["lab_code"].ToString(),
                        LabName = dr["lab_name"].ToString(),
                        Price = dr["price"].ToString(),
                        Icode = dr["icode"].ToString(),
                        Department = dr["department"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog("" + ex);
            }
            return labAppOrderServices;
        }
    }
}
