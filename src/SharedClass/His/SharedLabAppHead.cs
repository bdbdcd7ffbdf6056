/*
 * Reads and updates rows of the lab_app_head table through a SharedConnectData helper, and is also
 * the record type that those reads return. GetLabAppHeadModelAllByHn builds one object per row for
 * a given hn and oapp_id. GetCountLabAppHeadModelAllByHn counts the same kind of rows for the hn
 * alone, and UpdateConfirmOrderByLabAppOrderNumber marks one order confirmed. Both reads keep only
 * rows whose nextdate is the current database date and whose confirm_order is not Y, so the update
 * takes a row out of later reads. Each query is built by concatenating strings after its arguments
 * pass through EscapeSql.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedLabAppHead
    {
        /// <summary>
        /// Each instance makes its own helper, and so does each row object the list method creates.
        /// The list method stores its query result in this helper's dataSql, overwriting the
        /// previous one.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Each field holds the column's text as read, with no parsing of dates or flags.
        /// </summary>
        private String labAppOrderNumber;
        private String formName;
        private String doctorCode;
        private String labItemsGroupCode;
        private String labHeadRemark;
        private String orderDate;
        private String department;
        private String subGroupList;
        private String oappId;
        private String reportDate;
        private String reporterName;
        private String reportTime;
        private String confirmSpecimen;
        private String confirmReport;

        public string LabAppOrderNumber
        {
            get
            {
                return labAppOrderNumber;
            }

            set
            {
                labAppOrderNumber = value;
            }
        }

        public string FormName
        {
            get
            {
                return formName;
            }

            set
            {
                formName = value;
            }
        }

        public string DoctorCode
        {
            get
            {
                return doctorCode;
            }

            set
            {
                doctorCode = value;
            }
        }

        public string LabItemsGroupCode
        {
            get
            {
                return labItemsGroupCode;
            }

            set
            {
                labItemsGroupCode = value;
            }
        }

        public string LabHeadRemark
        {
            get
            {
                return labHeadRemark;
            }

            set
            {
                labHeadRemark = value;
            }
        }

        public string OrderDate
        {
            get
            {
                return orderDate;
            }

            set
            {
                orderDate = value;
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

        public string SubGroupList
        {
            get
            {
                return subGroupList;
            }

            set
            {
                subGroupList = value;
            }
        }

        public string OappId
        {
            get
            {
                return oappId;
            }

            set
            {
                oappId = value;
            }
        }

        public string ReportDate
        {
            get
            {
                return reportDate;
            }

            set
            {
                reportDate = value;
            }
        }

        public string ReporterName
        {
            get
            {
                return reporterName;
            }

            set
            {
                reporterName = value;
            }
        }

        public string ReportTime
        {
            get
            {
                return reportTime;
            }

            set
            {
                reportTime = value;
            }
        }

        public string ConfirmSpecimen
        {
            get
            {
                return confirmSpecimen;
            }

            set
            {
                confirmSpecimen = value;
            }
        }

        public string ConfirmReport
        {
            get
            {
                return confirmReport;
            }

            set
            {
                confirmReport = value;
            }
        }

        /// <summary>
        /// Doubles each backslash and each single quote so the value can sit inside a quoted SQL
        /// literal; for example a'b\c becomes a''b\\c. Null becomes empty text, so the literal
        /// stays well formed.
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
        /// Returns an empty list when no row matches or when the query throws. If a failure comes
        /// after some rows were added, those rows are returned. The error is only written to the
        /// log, so callers cannot tell a failure from no data.
        /// </summary>
        public List<SharedLabAppHead> GetLabAppHeadModelAllByHn(String hn, String oappId)
        {
            List<SharedLabAppHead> labAppHeads = new List<SharedLabAppHead>();
            try
            {
                // The IS NULL test is needed because confirm_order <> 'Y' is unknown, not true,
                // for a NULL column. Without it, rows that were never confirmed would be dropped.
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT lh.* 
                    FROM lab_app_head lh 
                    WHERE lh.hn='" + EscapeSql(hn) + @"' AND lh.nextdate=CURDATE() AND lh.oapp_id='" + EscapeSql(oappId) + @"' AND (lh.confirm_order <> 'Y' OR lh.confirm_order IS NULL);
                ");
                foreach(DataRow dr in conn.dataSql.Rows)
                {
                    // A DBNull column value becomes an empty string through ToString, so a NULL
                    // column gives "" rather than null.
                    labAppHeads.Add(new SharedLabAppHead
                    {
                        LabAppOrderNumber= dr["lab_app_order_number"].ToString(),
                        FormName = dr["form_name"].ToString(),
                        DoctorCode = dr["doctor_code"].ToString(),
                        LabItemsGroupCode = dr["lab_items_group_code"].ToString(),
                        LabHeadRemark = dr["lab_head_remark"].ToString(),
                        OrderDate = dr["order_date"].ToString(),
                        Department = dr["department"].ToString(),
                        SubGroupList = dr["sub_group_list"].ToString(),
                        OappId = dr["oapp_id"].ToString(),
                        ReportDate = dr["report_date"].ToString(),
                        ReporterName = dr["reporter_name"].ToString(),
                        ReportTime = dr["report_time"].ToString(),
                        ConfirmSpecimen = dr["confirm_specimen"].ToString(),
                        ConfirmReport = dr["confirm_report"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog("" + ex);
            }
            return labAppHeads;
        }
        /// <summary>
        /// Uses the same date and confirm_order rules as the list method but without the oapp_id
        /// filter, so the count can exceed that list's length for one oapp_id. The count comes back
        /// as the text of column cc, and there is no catch here, unlike the list method.
        /// </summary>
        public String GetCountLabAppHeadModelAllByHn(String hn)
        {
            return conn.HisSelectField(@"SELECT count(*) AS cc 
                    FROM lab_app_head lh 
                    WHERE lh.hn='" + EscapeSql(hn) + @"' AND lh.nextdate=CURDATE() AND (lh.confirm_order <> 'Y' OR lh.confirm_order IS NULL);",
            "cc");
        }
        /// <summary>
        /// Setting confirm_order to Y takes the row out of both reads above. computerName is passed
        /// to InsertTableHis unchanged.
        /// </summary>
        public void UpdateConfirmOrderByLabAppOrderNumber(String labAppOrderNumber, String computerName)
        {
            conn.InsertTableHis(@"UPDATE lab_app_head SET confirm_order='Y' WHERE lab_app_order_number='" + EscapeSql(labAppOrderNumber) + @"';",
            computerName);
        }
    }
}
