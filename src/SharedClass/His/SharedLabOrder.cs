/*
 * Reads and writes laboratory order rows in the HIS database through a per-instance
 * SharedConnectData, and builds each SQL statement by string concatenation.
 * GetStatusLabDetailByLabOrderNumber gathers three counts for an order number and reuses
 * GetStatusLabSuccessByLabOrderNumber for the completion flag. GetLabOrderByLabOrdernumber returns
 * the confirmed items of an order, each with the patient's previous confirmed result for the same
 * item, a diagnosis name and a link for viewing results. InsertLabOrder copies app-order items
 * into lab_order, and for items with no sub group code but with an icode it also records a priced
 * item through SharedOpitemrece. Query failures in the list and insert methods go to the log and
 * are not thrown.
 */
namespace SharedClass.His
{
    using System;
    using System.Collections.Generic;
    using SharedClass.MivoLio;

    public class SharedLabOrder
    {
        /// <summary>
        /// Each instance holds its own connection helper. GetLabOrderByLabOrdernumber stores its
        /// result table in the helper's dataSql field and reads rows from there while further
        /// HisSelectField calls run.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// These hold text values as returned by HisSelectField. Only
        /// GetStatusLabDetailByLabOrderNumber fills them.
        /// </summary>
        private string countLabOrder, countLabNoConfirm, countLabConfirm, statusLabSuccess;
        private string labOrderNumber;
        private string labItemsCode;
        private string labOrderResult;
        private string confirm;
        private string labItemsNameRef;
        private string labItemsNormalValueRef;
        private string labItemsUnit;
        private string labOrderResultOld;
        private string labResultUrl;

        public string CountLabOrder { get => countLabOrder; set => countLabOrder = value; }
        public string CountLabNoConfirm { get => countLabNoConfirm; set => countLabNoConfirm = value; }
        public string CountLabConfirm { get => countLabConfirm; set => countLabConfirm = value; }
        public string StatusLabSuccess { get => statusLabSuccess; set => statusLabSuccess = value; }
        public string LabOrderNumber { get => labOrderNumber; set => labOrderNumber = value; }
        public string LabItemsCode { get => labItemsCode; set => labItemsCode = value; }
        public string LabOrderResult { get => labOrderResult; set => labOrderResult = value; }
        public string Confirm { get => confirm; set => confirm = value; }
        public string LabItemsNameRef { get => labItemsNameRef; set => labItemsNameRef = value; }
        public string LabItemsNormalValueRef { get => labItemsNormalValueRef; set => labItemsNormalValueRef = value; }
        public string LabItemsUnit { get => labItemsUnit; set => labItemsUnit = value; }
        public string LabOrderResultOld { get => labOrderResultOld; set => labOrderResultOld = value; }
        public string LabResultUrl { get => labResultUrl; set => labResultUrl = value; }
        /// <summary>
        /// Backing field for LabDiag1. GetLabOrderByLabOrdernumber fills it with a diagnosis name.
        /// </summary>
        private string LabDiag;

        public string LabDiag1
        {
            get => LabDiag;
            set => LabDiag = value;
        }

        /// <summary>
        /// Returns "Y" when the lookup for an unconfirmed row (confirm='N') comes back null or
        /// empty, "N" when it finds one, and null for a null or empty order number. An order number
        /// with no rows at all therefore also yields "Y".
        /// </summary>
        public string GetStatusLabSuccessByLabOrderNumber(string labOrderNumber)
        {
            if (!string.IsNullOrEmpty(labOrderNumber))
            {
                if (string.IsNullOrEmpty(conn.HisSelectField(@"SELECT l.lab_order_number 
                    FROM lab_order l 
                    WHERE l.lab_order_number='" + labOrderNumber + @"' AND l.confirm='N';", "lab_order_number")))
                {
                    return "Y";
                }
                else
                {
                    return "N";
                }
            }
            return null;
        }

        /// <summary>
        /// Builds and returns a new object and leaves this one unchanged. For an empty order number
        /// all four fields stay null. Example: an order with 5 rows, 3 with confirm 'Y' and 2 with
        /// 'N', gives CountLabOrder "5", CountLabConfirm "3", CountLabNoConfirm "2" and
        /// StatusLabSuccess "N".
        /// </summary>
        public SharedLabOrder GetStatusLabDetailByLabOrderNumber(string labOrderNumber)
        {
            var result = new SharedLabOrder { };
            if (!string.IsNullOrEmpty(labOrderNumber))
            {
                result.CountLabOrder = conn.HisSelectField(@"SELECT COUNT(*) AS c FROM lab_order l WHERE l.lab_order_number='" + labOrderNumber + @"';", "c");
                result.CountLabNoConfirm = conn.HisSelectField(@"
                    SELECT COUNT(*) AS c 
                    FROM lab_order l 
                    WHERE l.lab_order_number='" + labOrderNumber + @"' AND l.confirm='N';", "c");
                result.CountLabConfirm = conn.HisSelectField(@"
                    SELECT COUNT(*) AS c 
                    FROM lab_order l 
                    WHERE l.lab_order_number='" + labOrderNumber + @"' AND l.confirm='Y';", "c");
                result.StatusLabSuccess = GetStatusLabSuccessByLabOrderNumber(labOrderNumber);
            }
            return result;
        }

        /// <summary>
        /// Only confirmed rows that have matching lab_items and lab_head rows are returned, because
        /// both joins are inner. The rows are sorted by lab_items_name_ref. If an error occurs, the
        /// items built so far are returned.
        /// </summary>
        public List<SharedLabOrder> GetLabOrderByLabOrdernumber(string labOrderNumber)
        {
            var result = new List<SharedLabOrder>();
            try
            {
                var shSt = new SharedSystemSetting { };
                // System settings are loaded once per call. Only IpPublic is used, as the prefix
                // of each item's LabResultUrl.
                shSt = shSt.GetSharedSystemSettingAll();
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.*,i.lab_items_unit,h.hn 
                    FROM lab_order o 
                    INNER JOIN lab_items i ON i.lab_items_code=o.lab_items_code 
                    INNER JOIN lab_head h ON h.lab_order_number=o.lab_order_number 
                    WHERE o.lab_order_number='" + labOrderNumber + @"' AND o.confirm='Y' 
                    ORDER BY o.confirm,o.lab_items_name_ref;
                ");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    // Previous result for the same patient (hn) and lab item: the confirmed result
                    // from another order number, taking the first row by descending
                    // lab_order_number. It is null or empty when the patient has no other
                    // confirmed result for that item.
                    var labOrderResultOld = conn.HisSelectField(@"
                        SELECT o.lab_order_result 
                        FROM lab_order o 
                        INNER JOIN lab_head h ON o.lab_order_number=h.lab_order_number 
                        WHERE h.hn='" + r["hn"].ToString() + @"' AND o.lab_items_code='" + r["lab_items_code"].ToString() + @"' 
                        AND o.confirm='Y' AND o.lab_order_number!='" + r["lab_order_number"].ToString() + @"'  
                        ORDER BY o.lab_order_number DESC LIMIT 1; 
                    ", @"lab_order_result");
                    // The lab head, its visit diagnosis and so LabDiag1 depend only on the order
                    // number, so every row gets the same value, although the lookups run once per
                    // row.
                    var labhead = new SharedLabHead { };
                    labhead = labhead.GetLabHeadByLabOrderNumber(labOrderNumber);
                    var ovstDiag = new SharedOvstDiag { };
                    ovstDiag = ovstDiag.GetOvstDiagByVn(labhead.Vn);
                    var shl = new SharedLabHead { };
                    // Icd10Tname is used first. Icd10Name is the fallback when it is null or
                    // empty.
                    shl.LabDiag = ovstDiag.Icd10Tname;
                    if (string.IsNullOrEmpty(shl.LabDiag))
                    {
                        shl.LabDiag = ovstDiag.Icd10Name;
                    }
                    result.Add(new SharedLabOrder()
                    {
                        LabOrderNumber = r["lab_order_number"].ToString(),
                        LabItemsCode = r["lab_items_code"].ToString(),
                        LabOrderResult = r["lab_order_result"].ToString(),
                        Confirm = r["confirm"].ToString(),
                        LabItemsNameRef = r["lab_items_name_ref"].ToString(),
                        LabItemsNormalValueRef = r["lab_items_normal_value_ref"].ToString(),
                        LabItemsUnit = r["lab_items_unit"].ToString(),
                        LabOrderResultOld = labOrderResultOld,
                        LabResultUrl = shSt.IpPublic + "/ViewLab/view_lab.aspx?lab_order_number=" + labOrderNumber,
                        LabDiag1 = shl.LabDiag
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers get a partial or empty
                // list.
                conn.WriteLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// labOrderNumber is placed unquoted in the INSERT, so it has to be numeric text.
        /// </summary>
        public void InsertLabOrder(
            string labAppOrderNumber,
            string labOrderNumber,
            string computerName,
            string pttypeCode,
            string vn,
            string hn,
            string roomCode,
            string hospitalCode,
            string staff,
            string visitDate,
            string visitTime
        )
        {
            try
            {
                var shp = new SharedPttype { };
                // The patient type gives PriceType, which picks the price column, and Paidst,
                // which is passed to the charge insert.
                shp = shp.GetPttypeByPttypeCode(pttypeCode);

                var sho = new SharedOpitemrece { };
                var shnd = new SharedNonDrugItems { };
                var splao = new SharedLabAppOrder { };
                var listSplao = splao.GetSharedLabAppOrdersAllByLabAppOrderNumber(labAppOrderNumber);
                foreach (var r in listSplao)
                {
                    // Writes one lab_order row per app-order item, with order_type fixed to 'A'.
                    // Text fields go through ReplaceStringToSql and code fields through
                    // ReplaceInsertIntNull, while Staff and Confirm are copied directly.
                    conn.InsertTableHis(
                    @"INSERT INTO lab_order(lab_order_number,lab_items_code,lab_order_result,lab_order_remark,staff,confirm,lab_items_name_ref,lab_items_normal_value_ref,specimen_code,lab_items_sub_group_code,order_type)VALUES (" + labOrderNumber + @"," + conn.ReplaceInsertIntNull(r.LabItemsCode) + @",'" + conn.ReplaceStringToSql(r.LabOrderResult) + @"','" + conn.ReplaceStringToSql(r.LabOrderRemark) + @"','" + r.Staff + @"','" + r.Confirm + @"','" + conn.ReplaceStringToSql(r.LabItemsName) + @"','" + conn.ReplaceStringToSql(r.LabItemsNormalValue) + @"'," + conn.ReplaceInsertIntNull(r.SpecimenCode) + @"," + conn.ReplaceInsertIntNull(r.LabItemsSubGroupCode) + @",'A');", computerName);
                    // A charge is recorded only for items that have no sub group code and do carry
                    // an icode. Other items get only the lab_order row.
                    if (string.IsNullOrEmpty(r.LabItemsSubGroupCode))
                    {
                        if (!string.IsNullOrEmpty(r.Icode))
                        {
                            // shnd is reassigned for each item, so each charge uses that item's
                            // own price and income.
                            shnd = shnd.GetPriceByIcode(r.Icode, shp.PriceType);
                            sho.InsertOpitemrece(
                                r.Icode, pttypeCode, vn, hn,
                                hospitalCode, "", roomCode, staff,
                                visitDate, visitTime, computerName, "",
                                shnd.Price, shnd.InCome, shp.Paidst
                            );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure ends the loop, and this method does not roll back rows or charges
                // already written for earlier items.
                conn.WriteLog(ex.ToString());
            }
        }
    }
}
