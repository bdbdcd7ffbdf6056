/*
 * Reads and writes lab_head rows in the hospital information system, looked up by vn, hn, cid or
 * lab order number. Each method builds SQL text with values passed through EscapeSql, runs it
 * through the instance's own connection helper, and copies the columns it needs into fresh
 * SharedLabHead objects that act as plain records. Errors are logged and never rethrown, so
 * callers get an empty or partly filled result instead of an exception. Several methods change
 * their queries or rules based on conn.HospitalCode or on whether the database is PostgreSQL.
 * InsertLab is the write path: for each lab appointment head it creates a lab_head row, then the
 * order-service, order and track rows, marks the appointment head confirmed, and finally writes
 * one status-history row for the visit.
 */
using SharedClass.MivoLio.LabTrackAuto;
using System;
using System.Collections.Generic;
using System.Data;
namespace SharedClass.His
{
    /// <summary>
    /// Objects of this class play two roles: a service whose methods run queries, and a record that
    /// those methods fill and return. Building a record also runs the conn initializer, so every
    /// returned item carries its own connection helper.
    /// </summary>
    public class SharedLabHead
    {
        /// <summary>
        /// Each instance owns a separate connection helper. Queries leave their result table in
        /// conn.dataSql, and the loops below read that table straight after each call.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        private string vn;
        private string hn;
        private string statusLabSuccess;
        private string statusLab;
        private string statusLabIcon;
        private string orderDate;
        private string orderTime;
        private string labOrderNumber; 
        private string formName;
        private string doctorName;
        private string departmentName;
        private string diagType;
        private string labDiag;

        /// <summary>
        /// Counts are held as text and are copied unchanged from SharedLabOrder in
        /// GetLabHeadStatusByCid.
        /// </summary>
        private string countLabOrder;
        private string countLabNoConfirm;
        private string countLabConfirm;

        /// <summary>
        /// HowToBehave carries note1 from a matching appointment row. Within this class
        /// ConfirmReport is only ever set to "N", by GetLabConfirmReport.
        /// </summary>
        private string howToBehave;
        private string confirmReport;

        /// <summary>
        /// StatusLabSuccess is set to "Y" or "N" by GetStatusLabSuccessByVn when the visit has a
        /// lab head, and stays null when it has none. GetLabHeadStatusByCid copies the value from
        /// SharedLabOrder instead.
        /// </summary>
        public string StatusLabSuccess { get => statusLabSuccess; set => statusLabSuccess = value; }
        public string StatusLab { get => statusLab; set => statusLab = value; }
        public string Vn { get => vn; set => vn = value; }
        public string Hn { get => hn; set => hn = value; }
        public string OrderTime { get => orderTime; set => orderTime = value; }
        public string OrderDate { get => orderDate; set => orderDate = value; }
        public string LabOrderNumber { get => labOrderNumber; set => labOrderNumber = value; }
        /// <summary>
        /// StatusLabIcon holds a ready-to-render HTML icon tag: a green check when the visit is
        /// complete and a red cross when it is pending.
        /// </summary>
        public string StatusLabIcon { get => statusLabIcon; set => statusLabIcon = value; }
        public string FormName { get => formName; set => formName = value; }
        public string DoctorName { get => doctorName; set => doctorName = value; }
        public string DepartmentName { get => departmentName; set => departmentName = value; }
        public string DiagType { get => diagType; set => diagType = value; }
        public string LabDiag { get => labDiag; set => labDiag = value; }
        public string CountLabOrder { get => countLabOrder; set => countLabOrder = value; }
        public string CountLabNoConfirm { get => countLabNoConfirm; set => countLabNoConfirm = value; }
        public string CountLabConfirm { get => countLabConfirm; set => countLabConfirm = value; }
        public string HowToBehave { get => howToBehave; set => howToBehave = value; }
        public string ConfirmReport { get => confirmReport; set => confirmReport = value; }

        /// <summary>
        /// Escapes a value for embedding inside a single-quoted SQL literal. Single quotes are
        /// always doubled, and on non-PostgreSQL databases backslashes are doubled first. For
        /// example, O'Neil becomes O''Neil, and on MySQL a\b becomes a\\b.
        /// </summary>
        private string EscapeSql(string value)
        {
            if (value == null)
            {
                // Null is returned as is. When a null is concatenated into the query, C# treats it
                // as empty text, so the literal becomes ''.
                return value;
            }
            // MySQL string literals treat backslash as an escape character by default, so it must
            // be doubled. PostgreSQL standard-conforming strings take it literally, and doubling
            // it there would store two backslashes.
            string escaped = conn.StatusDbPostgreSql ? value : value.Replace("\\", "\\\\");
            return escaped.Replace("'", "''");
        }

        /// <summary>
        /// Decides whether all lab work for a visit is finished. It first checks that the visit has
        /// any lab head, then asks a hospital-specific question: "is there at least one pending
        /// head?" If no pending head is found, the result is "Y" with a green icon; otherwise it is
        /// "N" with a red icon. The returned object is always new. When the visit has no lab head,
        /// all its status fields stay null rather than "N".
        /// </summary>
        public SharedLabHead GetStatusLabSuccessByVn(string vn)
        {
            SharedLabHead shared = new SharedLabHead();
            try
            {
                // This query only acts as a gate. A visit with no lab_head rows skips every status
                // query and leaves the result unset.
                string labOrderNumber = conn.HisSelectField(@"SELECT h.lab_order_number FROM lab_head h WHERE h.vn='" + EscapeSql(vn) + "';", "lab_order_number");
                if (!String.IsNullOrEmpty(labOrderNumber))
                {
                    // For hospital code 11179, a visit stays pending while any of its heads still
                    // has lab_perform_status_id '1'. InsertLabHead writes exactly that value into
                    // every new head, so a freshly ordered head counts as pending here.
                    if(conn.HospitalCode == "11179")
                    {
                        SharedClass.MivoLio.SharedLabStatus sharedLabStatus = new SharedClass.MivoLio.SharedLabStatus();
                        string pendingHead = conn.HisSelectField(@"SELECT h.lab_order_number 
                                FROM lab_head h 
                                WHERE h.vn='" + EscapeSql(vn) + "' AND h.lab_perform_status_id='1' LIMIT 1;", "lab_order_number");
                        if (String.IsNullOrEmpty(pendingHead))
                        {
                            shared.StatusLabSuccess = "Y";
                            shared.StatusLab = sharedLabStatus.GetStatusLabById("2");
                            shared.statusLabIcon = "<i class='fa fa-check' style='color:green;'></i>";
                        }
                        else
                        {
                            shared.StatusLabSuccess = "N";
                            shared.StatusLab = sharedLabStatus.GetStatusLabById("1");
                            shared.statusLabIcon = "<i class='fa fa-close' style='color:red;'></i>";
                        }
                    }else if(conn.HospitalCode == "11219" ||
                         conn.HospitalCode == "11206" || 
                         conn.HospitalCode == "10833" ||
                         conn.HospitalCode == "11318" ||
                         conn.HospitalCode == "41347")
                    {
                        // Hospital codes 11219, 11206, 10833, 11318 and 41347 judge completeness
                        // from the head-level confirm_report column, not from the individual item
                        // rows.
                        SharedClass.MivoLio.SharedLabStatus sharedLabStatus = new SharedClass.MivoLio.SharedLabStatus();
                        // In this branch the visit is pending as long as any head's confirm_report
                        // is other than exactly "Y", including null or empty.
                        string pendingHead = conn.HisSelectField(@"SELECT h.lab_order_number  
                                FROM lab_head h 
                                WHERE h.vn='" + EscapeSql(vn) + "' AND (h.confirm_report IS NULL OR h.confirm_report<>'Y') LIMIT 1;", "lab_order_number");
                        if (String.IsNullOrEmpty(pendingHead))
                        {
                            shared.StatusLabSuccess = "Y";
                            shared.StatusLab = sharedLabStatus.GetStatusLabById("2");
                            shared.statusLabIcon = "<i class='fa fa-check' style='color:green;'></i>";
                        }
                        else
                        {
                            shared.StatusLabSuccess = "N";
                            shared.StatusLab = sharedLabStatus.GetStatusLabById("1");
                            shared.statusLabIcon = "<i class='fa fa-close' style='color:red;'></i>";
                        }
                    }
                    else
                    {
                        SharedClass.MivoLio.SharedLabStatus sharedLabStatus = new SharedClass.MivoLio.SharedLabStatus();
                        // By default, a visit is pending when any lab_order row under its heads
                        // has confirm 'N'. A head with no lab_order rows never matches the inner
                        // join, so on its own it counts as complete.
                        string pendingHead = conn.HisSelectField(@"SELECT h.lab_order_number 
                        FROM lab_head h 
                        INNER JOIN lab_order o ON o.lab_order_number=h.lab_order_number 
                        WHERE h.vn='" + EscapeSql(vn) + "' AND o.confirm='N' LIMIT 1;", "lab_order_number");
                        if (String.IsNullOrEmpty(pendingHead))
                        {
                            shared.StatusLabSuccess = "Y";
                            shared.StatusLab = sharedLabStatus.GetStatusLabById("2");
                            shared.statusLabIcon = "<i class='fa fa-check' style='color:green;'></i>";
                        }
                        else
                        {
                            shared.StatusLabSuccess = "N";
                            shared.StatusLab = sharedLabStatus.GetStatusLabById("1");
                            shared.statusLabIcon = "<i class='fa fa-close' style='color:red;'></i>";
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // On a failure, the partly filled object is still returned. Callers cannot tell an
                // error apart from a visit with no lab head.
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }

        /// <summary>
        /// Builds a change-detection fingerprint over all lab_head rows of a visit. It works only
        /// on non-PostgreSQL databases and returns an empty string otherwise, when there are no
        /// rows, or on error.
        /// </summary>
        public string GetLabHeadSignature(string vn)
        {
            string signature = "";
            if (!conn.StatusDbPostgreSql)
            {
                SharedOvst sharedOvst = new SharedOvst();
                // The column list comes back as text and is placed directly inside concat_ws. Its
                // first entry therefore acts as the separator, and the remaining entries are
                // joined per row.
                string columnName = sharedOvst.GetColumnsAllByTable("lab_head");
                try
                {
                    
                    // Each row's md5 is a 32-digit hex string, split into four 8-digit slices.
                    // CONV turns each slice from base 16 into base 10; for example, slice 0000001f
                    // becomes 31. Each slice position is summed over all rows of the visit, and
                    // the four sums are concatenated into one value. If any column of any row
                    // changes, its hash and so the signature change. Reordering the rows does not
                    // change it.
                    conn.dataSql = conn.HisGetDataSql("SELECT concat(sum(CONV(SUBSTRING(md5(concat_ws(" + columnName + ")), 1,8),16,10)) ," +
                        "  sum(CONV(SUBSTRING(md5(concat_ws(" + columnName + ")), 9,8),16,10))," +
                        "  sum(CONV(SUBSTRING(md5(concat_ws(" + columnName + ")), 17,8),16,10))," +
                        "  sum(CONV(SUBSTRING(md5(concat_ws(" + columnName + ")), 25,8),16,10))) as sig FROM lab_head WHERE vn='" + EscapeSql(vn) + "';");
                    foreach (DataRow dr in conn.dataSql.Rows)
                    {
                        // With no matching rows, the sums are NULL and so is concat. The DBNull
                        // then renders as an empty string and the row is skipped, leaving the
                        // signature empty.
                        if (dr["sig"] != null && dr["sig"].ToString() != "")
                        {
                            // The concatenated result arrives as a byte array, so it is cast and
                            // decoded as UTF-8 rather than read with ToString.
                            byte[] byteIn = (byte[])dr["sig"];
                            signature = System.Text.Encoding.UTF8.GetString(byteIn).ToString().Trim();
                        }
                    }
                }
                catch (Exception ex)
                {
                    conn.WriteLog(ex.ToString());
                }
            }
            return signature;
        }

        /// <summary>
        /// Lists today's lab heads that still have unconfirmed work, ordered by lab order number.
        /// Each item carries only vn, hn, formatted date and time, and the order number. It is an
        /// empty list on error or when nothing is pending.
        /// </summary>
        public List<SharedLabHead> GetSharedLabHeadsInsertQueueAll()
        {
            List<SharedLabHead> listHead = new List<SharedLabHead>();
            try
            {
                // For hospital code 11448, every one of today's heads is loaded and the status is
                // checked per head through SharedLabOrder. For N heads this makes N extra lookups,
                // and only heads whose status is exactly "N" are kept.
                if(conn.HospitalCode == "11448")
                {
                    SharedLabOrder sharedLabOrder = new SharedLabOrder();
                    conn.dataSql = conn.HisGetDataSql(@"
                        SELECT l.*,DATE_FORMAT(l.order_date,'%Y-%m-%d') AS _order_date,
                        TIME_FORMAT(l.order_time,'%H:%i:%s') AS _order_time
                        FROM lab_head l 
                        WHERE l.order_date=CURDATE() 
                        ORDER BY l.lab_order_number;
                    ");
                    foreach (DataRow dr in conn.dataSql.Rows)
                    {
                        string statusLabSuccess = sharedLabOrder.GetStatusLabSuccessByLabOrderNumber(dr["lab_order_number"].ToString());
                        if(statusLabSuccess == "N")
                        {
                            listHead.Add(new SharedLabHead
                            {
                                Vn = dr["vn"].ToString(),
                                Hn = dr["hn"].ToString(),
                                OrderDate = dr["_order_date"].ToString(),
                                OrderTime = dr["_order_time"].ToString(),
                                LabOrderNumber = dr["lab_order_number"].ToString()
                            });
                        }
                    }
                }
                else
                {
                    // Everywhere else, the filtering is done in SQL: a head is included when at
                    // least one of its lab_order rows has confirm 'N'.
                    conn.dataSql = conn.HisGetDataSql(@"
                        SELECT l.*,DATE_FORMAT(l.order_date,'%Y-%m-%d') AS _order_date,
                        TIME_FORMAT(l.order_time,'%H:%i:%s') AS _order_time
                        FROM lab_head l 
                        WHERE l.order_date=CURDATE() 
                        AND l.lab_order_number IN(SELECT lab_order_number FROM lab_order WHERE confirm='N')
                        ORDER BY l.lab_order_number;
                    ");
                    foreach (DataRow dr in conn.dataSql.Rows)
                    {
                        listHead.Add(new SharedLabHead
                        {
                            Vn = dr["vn"].ToString(),
                            Hn = dr["hn"].ToString(),
                            OrderDate = dr["_order_date"].ToString(),
                            OrderTime = dr["_order_time"].ToString(),
                            LabOrderNumber = dr["lab_order_number"].ToString()
                        });
                    }
                }
               
            }

            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listHead;
        }

        /// <summary>
        /// Returns one entry per visit of the patient with the given cid that has lab heads, newest
        /// order date first. Each entry is filled with hn, vn and order date through
        /// GetOrderDateByVn. A non-empty searchDate narrows the visits by partial text match on
        /// order_date.
        /// </summary>
        public List<SharedLabHead> GetLabDatesByCid(string cid,string searchDate = "")
        {
            List<SharedLabHead> listLabHead = new List<SharedLabHead>();
            try
            {
                string dateSearch = "";
                if (!String.IsNullOrEmpty(searchDate))
                {
                    // This is a LIKE with wildcards on both sides, so any fragment of the stored
                    // date text matches. For example, a fragment holding only the year keeps every
                    // visit ordered in that year.
                    dateSearch = " AND h.order_date LIKE '%" + EscapeSql(searchDate) + "%' ";
                }
                List<SharedLabHead> list = new List<SharedLabHead>();
                conn.HisGetDataSql(@"
                    SELECT h.vn
                    FROM lab_head h 
                    INNER JOIN patient p ON p.hn=h.hn 
                    WHERE p.cid='" + EscapeSql(cid) + @"' " + dateSearch + @" 
                    GROUP BY h.vn
                    ORDER BY h.order_date DESC;
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedLabHead
                    {
                        Vn = dr["vn"].ToString(),
                    });
                }
                // The visit numbers are gathered first, and then each one is resolved with a
                // second query per visit. A visit list of N entries therefore costs N + 1 queries.
                SharedLabHead head = new SharedLabHead();
                foreach (SharedLabHead item in list)
                {
                    // The returned object is copied into a new record, so every list entry is
                    // independent of the reused head variable.
                    head = head.GetOrderDateByVn(item.Vn);
                    listLabHead.Add(new SharedLabHead
                    {
                        Hn = head.Hn,
                        Vn = head.Vn,
                        OrderDate = head.OrderDate
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listLabHead;
        }
        /// <summary>
        /// Loads hn, vn and the order date as yyyy-mm-dd for a visit. When the visit has several
        /// heads, the loop overwrites the fields, so the last row returned wins. With no rows,
        /// every field stays null.
        /// </summary>
        public SharedLabHead GetOrderDateByVn(string vn)
        {
            SharedLabHead head = new SharedLabHead();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT l.*,DATE_FORMAT(l.order_date ,'%Y-%m-%d') AS _order_date  
                    FROM lab_head l 
                    WHERE l.vn='" + EscapeSql(vn) + "';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    head.Hn = dr["hn"].ToString();
                    head.Vn = dr["vn"].ToString();
                    head.OrderDate = dr["_order_date"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return head;
        }

        /// <summary>
        /// Fills only LabOrderNumber and Vn. The order number is expected to match at most one row;
        /// if several match, the last one wins. With no match, both fields stay null.
        /// </summary>
        public SharedLabHead GetLabHeadByLabOrderNumber(string labOrderNumber)
        {
            SharedLabHead head = new SharedLabHead();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT h.* 
                    FROM lab_head h 
                    WHERE h.lab_order_number='" + EscapeSql(labOrderNumber) + @"';
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    head.LabOrderNumber = dr["lab_order_number"].ToString();
                    head.Vn = dr["vn"].ToString();
                }
            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return head;
        }

        /// <summary>
        /// Same as the lookup by order number but keyed by visit. A visit with several heads yields
        /// only the last row's order number, so use this only where one head per visit is enough.
        /// </summary>
        public SharedLabHead GetLabHeadByVn(string vn)
        {
            SharedLabHead head = new SharedLabHead();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT h.* 
                    FROM lab_head h 
                    WHERE h.vn='" + EscapeSql(vn) + @"';
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    head.LabOrderNumber = dr["lab_order_number"].ToString();
                    head.Vn = dr["vn"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return head;
        }

        /// <summary>
        /// Lists the lab heads of the patient with the given cid on one exact order date, newest
        /// order number first. Doctor and department names come through left joins, so a head
        /// without a matching doctor or specialty still appears, with an empty name.
        /// </summary>
        public List<SharedLabHead> GetLabHeadByCidAndOrderDate(string cid,string orderDate)
        {
                
            List<SharedLabHead> list = new List<SharedLabHead>();
            try
            {
                conn.HisGetDataSql(@"
                    SELECT h.*,DATE_FORMAT(h.order_date ,'%Y-%m-%d') AS _order_date,
                    d.name AS doctor_name,s.name AS department  
                    FROM lab_head h 
                    INNER JOIN patient p ON p.hn=h.hn  
                    LEFT JOIN doctor d ON d.code=h.doctor_code 
                    LEFT JOIN spclty s ON s.spclty=h.spclty 
                    WHERE p.cid='" + EscapeSql(cid) + @"' AND h.order_date='" + EscapeSql(orderDate) + @"' 
                    ORDER BY h.lab_order_number DESC;
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedLabHead
                    {
                        Hn = dr["hn"].ToString(),
                        LabOrderNumber = dr["lab_order_number"].ToString(),
                        FormName = dr["form_name"].ToString(),
                        OrderDate = dr["_order_date"].ToString(),
                        DoctorName = dr["doctor_name"].ToString(),
                        DepartmentName = dr["department"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Builds a per-form summary of lab progress for the patient's visit found by GetOvstByCid.
        /// An empty cid, or no visit found, gives an empty list.
        /// </summary>
        public List<SharedLabHead> GetLabHeadStatusByCid(string cid)
        {
            List<SharedLabHead> listHead = new List<SharedLabHead>();
            try
            {
                if(!String.IsNullOrEmpty(cid))
                {
                    SharedLabOrder sharedLabOrder = new SharedLabOrder();
                    SharedOvst sharedOvst = new SharedOvst();
                    sharedOvst = sharedOvst.GetOvstByCid(cid);
                    if(!String.IsNullOrEmpty(sharedOvst.Vn))
                    {
                        // The appointment join matches on hn and on an appointment date equal to
                        // the head's order date. A head with no such appointment gets an empty
                        // HowToBehave. A head with two such appointments appears twice, once per
                        // note.
                        conn.dataSql = conn.HisGetDataSql(@"
                            SELECT h.*,o.note1 
                            FROM lab_head h 
                            LEFT JOIN oapp o ON o.hn=h.hn AND o.nextdate=h.order_date 
                            WHERE h.vn='" + EscapeSql(sharedOvst.Vn) + @"' 
                            ORDER BY h.form_name ; 
                        ");
                        foreach (DataRow dr in conn.dataSql.Rows)
                        {
                            // The variable is replaced by the returned object on every row, so
                            // each entry's counts and status come only from its own lab order
                            // number.
                            sharedLabOrder = sharedLabOrder.GetStatusLabDetailByLabOrderNumber(dr["lab_order_number"].ToString());
                            listHead.Add(new SharedLabHead
                            {
                                FormName = dr["form_name"].ToString(),
                                CountLabOrder = sharedLabOrder.CountLabOrder,
                                CountLabNoConfirm = sharedLabOrder.CountLabNoConfirm,
                                CountLabConfirm = sharedLabOrder.CountLabConfirm,
                                StatusLabSuccess = sharedLabOrder.StatusLabSuccess,
                                HowToBehave = dr["note1"].ToString()
                            });
                            
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listHead;
        }

        /// <summary>
        /// Reports whether any lab head of the visit still has confirm_report 'N'. If so,
        /// ConfirmReport is "N"; otherwise it stays null and is never set to "Y". Heads with a null
        /// confirm_report do not count.
        /// </summary>
        public SharedLabHead GetLabConfirmReport(string vn)
        {
            SharedLabHead shared = new SharedLabHead();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT h.confirm_report 
                        FROM lab_head h 
                        WHERE h.vn='" + EscapeSql(vn) + @"' AND h.confirm_report='N';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    if (!String.IsNullOrEmpty(dr["confirm_report"].ToString()))
                    {
                        shared.ConfirmReport = "N";
                        break;
                    }
                }
            }catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }

        /// <summary>
        /// Returns the names of all lab items ordered today for the visit as a single comma-joined
        /// string. It gives whatever HisSelectField yields when nothing was ordered, or an empty
        /// string on error.
        /// </summary>
        public string GetLabOrderNameAll(string vn)
        {
            string name = "";
            bool isPostgres = conn.StatusDbPostgreSql;
            try
            {
                // PostgreSQL joins names with a comma and a space. The MySQL group_concat default
                // separator is a bare comma, so the two databases format the list differently.
                if(isPostgres)
                {
                    name = conn.HisSelectField(@"
                    SELECT 
                        string_agg(li.lab_items_name, ', ') AS labAll
                    FROM lab_head lh
                    LEFT JOIN lab_order lo ON lo.lab_order_number = lh.lab_order_number
                    LEFT JOIN lab_items li ON li.lab_items_code = lo.lab_items_code
                    WHERE order_date = CURRENT_DATE
                      AND vn = '" + EscapeSql(vn) + @"';", "labAll");
                }
                else
                {
                    name = conn.HisSelectField(@"
                    SELECT 
                     group_concat(li.lab_items_name) AS labAll 
                    FROM
                        lab_head lh 
                        LEFT JOIN lab_order lo ON lo.lab_order_number = lh.lab_order_number
                        LEFT JOIN lab_items li ON li.lab_items_code = lo.lab_items_code
                    WHERE
                        order_date = CURDATE()
                            AND vn = '" + EscapeSql(vn) + @"';", "labAll");
                }
               
            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return name;
        }

        /// <summary>
        /// Turns every pending lab appointment head of a patient into real lab orders for the
        /// visit. It returns "1" when at least one appointment head was processed, and "0" when
        /// none were found or the first one failed.
        /// </summary>
        public string InsertLab(string hn, string vn, string computerName, string visitDate, string visitTime,string roomCode,string departmentCode,
            string pttypeCode,string hospitalCode,string staff,string oappId)
        {
            string status = "0";
            try
            {
                SharedLabOrderService sharedLabOrderService = new SharedLabOrderService();
                SharedLabOrder sharedLabOrder = new SharedLabOrder();
                SharedLabAppHead sharedLabAppHead = new SharedLabAppHead();
                // Each appointment head yields one lab_head row. Its items are copied by the three
                // calls below, which all take the appointment order number together with the new
                // lab number.
                List<SharedLabAppHead> list = sharedLabAppHead.GetLabAppHeadModelAllByHn(hn,oappId);
                foreach (SharedLabAppHead item in list)
                {
                    string labNumber = InsertLabHead(computerName,
                        item.DoctorCode,
                        item.LabItemsGroupCode,
                        vn,
                        item.LabHeadRemark,
                        hn,
                        visitDate,
                        item.ReporterName,
                        item.ReportTime,
                        item.ConfirmSpecimen,
                        item.ConfirmReport,
                        item.FormName,item.SubGroupList,visitTime,roomCode,departmentCode,item.Department,oappId);
                    // The child rows are written only when InsertLabHead returned a serial. For
                    // hospital code 11383 an empty serial means every attempt failed, so no
                    // orders, services or track row are created for that appointment head.
                    if (!String.IsNullOrEmpty(labNumber))
                    {
                        sharedLabOrderService.InsertLabOrderService(item.LabAppOrderNumber,
                            labNumber,
                            vn,
                            hn,
                            computerName,
                            pttypeCode,
                            hospitalCode,roomCode,
                            staff,
                            visitDate,
                            visitTime);

                        sharedLabOrder.InsertLabOrder(item.LabAppOrderNumber,
                            labNumber,
                            computerName,
                            pttypeCode,
                            vn,
                            hn,
                            roomCode,
                            hospitalCode,
                            staff,
                            visitDate,
                            visitTime);

                        //บันทึก lab track
                        SharedLabTrack sharedLabTrack = new SharedLabTrack();
                        sharedLabTrack.InsertLabTrack(labNumber,
                            vn,
                            hn, computerName, staff);
                       
                    }
                    // The appointment head is marked confirmed even when no lab number was
                    // obtained. A repeated call will then not pick it up again.
                    sharedLabAppHead.UpdateConfirmOrderByLabAppOrderNumber(item.LabAppOrderNumber, computerName);
                    // Status is set per appointment head. If an exception happens after the first
                    // one completes, the method still returns "1" but skips the status-history
                    // insert below.
                    status = "1";
                }
                // The status-history row is written once per call, not once per head.
                if(status == "1")
                {
                    SharedLabStatusHis labStatusHis = new SharedLabStatusHis();
                    labStatusHis.InsertLabStatusHis(vn, computerName, hospitalCode);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return status;
        }

        /// <summary>
        /// Inserts one lab_head row and returns the serial used. Outside hospital 11383 the serial
        /// is returned whether or not the insert succeeded, so a non-empty result does not prove
        /// the row exists; for 11383 an insert that fails on every attempt returns an empty string.
        /// The serial is written unquoted, so it has to be numeric text.
        /// </summary>
        public string InsertLabHead(string computerName,string doctorCode,string labItemsGroupCode,
            string vn,string labHeadRemark,string hn,string visitDate,string reporterName,
            string reportTime,string confirmSpecimen,string confirmReport,string formName,
            string subGroupList,string visitTime,string roomCode,string departmentCode,string department,string oappId)
        {
            SharedSerial serial = new SharedSerial();
            bool checkStatus = false;
            int countSerial = 0;
            // Allows up to three insert attempts, used only in the hospital 11383 branch.
            int maxSerial = 3;
            string getSerial = "";
            if (conn.HospitalCode == "11383")
            {
                // For hospital code 11383, the department argument is replaced by the value stored
                // on the lab appointment head for this oappId.
                department = conn.HisSelectField(@"SELECT l.department FROM lab_app_head l where l.oapp_id = '"+EscapeSql(oappId)+@"';", "department");
                while (!checkStatus && countSerial < maxSerial)
                {
                    // Each attempt takes a new serial from the locking variant, so a retry after a
                    // failed insert does not reuse the same number.
                    getSerial = serial.GetSerialNumberLock("lab_order_number", computerName);
                    // Values are positional and must line up with the 28 listed columns. Adding or
                    // moving a column means editing both lists in all three insert statements of
                    // this class. Fixed values include lab_perform_status_id 1, lab_room_id 0,
                    // lab_priority_id 0, anonymous_request 'N' and batch_number 0.
                    // order_department and spclty receive roomCode and departmentCode.
                    string insertError = conn.InsertTableHis(@"INSERT INTO lab_head(lab_order_number,doctor_code,lab_items_group_code,vn,lab_head_remark,hn,order_date,report_date,reporter_name,report_time,confirm_specimen,confirm_report,department,form_name,sub_group_list,order_time,confirm_charge_money,finance_lab_confirm,lab_perform_status_id,lab_room_id,notify_depcode,lab_priority_id,anonymous_request,clinic,order_department,spclty,batch_number,order_computer_name) VALUES(" +
                        "" + getSerial + "," +
                        "'" + EscapeSql(doctorCode) + "'," +
                        "" + conn.ReplaceInsertIntNull(labItemsGroupCode) + "," +
                        "'" + EscapeSql(vn) + "'," +
                        "'" + EscapeSql(labHeadRemark) + "'," +
                        "'" + EscapeSql(hn) + "'," +
                        "'" + EscapeSql(visitDate) + "'," +
                        "NULL," +
                        "'" + EscapeSql(reporterName) + "'," +
                        "" + conn.ReplaceInsertStringNull(reportTime) + "," +
                        "'" + EscapeSql(confirmSpecimen) + "'," +
                        "'" + EscapeSql(confirmReport) + "'," +
                        "'" + EscapeSql(department) + "'," +
                        "'" + EscapeSql(formName) + "'," +
                        "'" + EscapeSql(subGroupList) + "'," +
                        "'" + EscapeSql(visitTime) + "'," +
                        "''," +
                        "''," +
                        "1," +
                        "0,NULL,0,'N'," +
                        "''," +
                        "'" + EscapeSql(roomCode) + "'," +
                        "'" + EscapeSql(departmentCode) + "'," +
                        "0," +
                        "'" + EscapeSql(computerName) + "');", computerName);
                    // checkStatus is set only when the insert returned no error text.
                    checkStatus = String.IsNullOrEmpty(insertError);
                    // A one-second pause follows every failed attempt, including the last one.
                    // Three failures therefore cost about three seconds before the method gives
                    // up.
                    if (!String.IsNullOrEmpty(insertError))
                    {
                        countSerial = countSerial + 1;
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                // After all three attempts fail, the serial is cleared. InsertLab uses this to
                // skip creating child rows.
                if (!checkStatus)
                {
                    getSerial = "";
                }
            }
            else
            {
                // Other hospitals get a single attempt with the non-locking serial call. The
                // insert's returned error text is not inspected here.
                getSerial = serial.GetSerialNumber("lab_order_number", computerName);
                conn.InsertTableHis(@"INSERT INTO lab_head(lab_order_number,doctor_code,lab_items_group_code,vn,lab_head_remark,hn,order_date,report_date,reporter_name,report_time,confirm_specimen,confirm_report,department,form_name,sub_group_list,order_time,confirm_charge_money,finance_lab_confirm,lab_perform_status_id,lab_room_id,notify_depcode,lab_priority_id,anonymous_request,clinic,order_department,spclty,batch_number,order_computer_name) VALUES(" +
                    "" + getSerial + "," +
                    "'" + EscapeSql(doctorCode) + "'," +
                    "" + conn.ReplaceInsertIntNull(labItemsGroupCode) + "," +
                    "'" + EscapeSql(vn) + "'," +
                    "'" + EscapeSql(labHeadRemark) + "'," +
                    "'" + EscapeSql(hn) + "'," +
                    "'" + EscapeSql(visitDate) + "'," +
                    "NULL," +
                    "'" + EscapeSql(reporterName) + "'," +
                    "" + conn.ReplaceInsertStringNull(reportTime) + "," +
                    "'" + EscapeSql(confirmSpecimen) + "'," +
                    "'" + EscapeSql(confirmReport) + "'," +
                    "'" + EscapeSql(department) + "'," +
                    "'" + EscapeSql(formName) + "'," +
                    "'" + EscapeSql(subGroupList) + "'," +
                    "'" + EscapeSql(visitTime) + "'," +
                    "''," +
                    "''," +
                    "1," +
                    "0,NULL,0,'N'," +
                    "''," +
                    "'" + EscapeSql(roomCode) + "'," +
                    "'" + EscapeSql(departmentCode) + "'," +
                    "0," +
                    "'" + EscapeSql(computerName) + "');",computerName);
            }

            return getSerial;
        }

        /// <summary>
        /// Same row layout as InsertLabHead, but the insert runs only when the proposed serial is
        /// not already present in lab_head. If it is present, nothing is written and an empty
        /// string is returned.
        /// </summary>
        public string InsertSweeLabHead(string computerName, string doctorCode, string labItemsGroupCode,
            string vn, string labHeadRemark, string hn, string visitDate, string reporterName,
            string reportTime, string confirmSpecimen, string confirmReport, string formName,
            string subGroupList, string visitTime, string roomCode, string departmentCode, string department,string oappId)
        {
            SharedSerial serial = new SharedSerial();
            // Hospital code 11383 takes the department from the lab appointment head, as
            // InsertLabHead does. Every other caller's department is kept.
            department = conn.HospitalCode == "11383" ? conn.HisSelectField(@"SELECT l.department FROM lab_app_head l where l.oapp_id = '" + EscapeSql(oappId) + @"';", "department") : department;
            string possibleLabId = "";
            string insertError = "";
            int count1 = 0;
            // The serial comes from the non-locking call and is checked against lab_head before
            // use.
            possibleLabId = serial.GetSerialNumber("lab_order_number", computerName);

            // A serial is treated as free when looking it up in lab_head gives back empty text.
            bool labNumberFree = String.IsNullOrEmpty(GetLabOrderNumber(possibleLabId));
            if (labNumberFree)
            {
                insertError = conn.InsertTableHis(@"INSERT INTO lab_head(lab_order_number,doctor_code,lab_items_group_code,vn,lab_head_remark,hn,order_date,report_date,reporter_name,report_time,confirm_specimen,confirm_report,department,form_name,sub_group_list,order_time,confirm_charge_money,finance_lab_confirm,lab_perform_status_id,lab_room_id,notify_depcode,lab_priority_id,anonymous_request,clinic,order_department,spclty,batch_number,order_computer_name) VALUES(" +
                        "" + possibleLabId + "," +
                        "'" + EscapeSql(doctorCode) + "'," +
                        "" + conn.ReplaceInsertIntNull(labItemsGroupCode) + "," +
                        "'" + EscapeSql(vn) + "'," +
                        "'" + EscapeSql(labHeadRemark) + "'," +
                        "'" + EscapeSql(hn) + "'," +
                        "'" + EscapeSql(visitDate) + "'," +
                        "NULL," +
                        "'" + EscapeSql(reporterName) + "'," +
                        "" + conn.ReplaceInsertStringNull(reportTime) + "," +
                        "'" + EscapeSql(confirmSpecimen) + "'," +
                        "'" + EscapeSql(confirmReport) + "'," +
                        "'" + EscapeSql(department) + "'," +
                        "'" + EscapeSql(formName) + "'," +
                        "'" + EscapeSql(subGroupList) + "'," +
                        "'" + EscapeSql(visitTime) + "'," +
                        "''," +
                        "''," +
                        "1," +
                        "0,NULL,0,'N'," +
                        "''," +
                        "'" + EscapeSql(roomCode) + "'," +
                        "'" + EscapeSql(departmentCode) + "'," +
                        "0," +
                        "'" + EscapeSql(computerName) + "');", computerName);
            }
            else
            {
                // When the serial already exists, it is discarded without trying a new one. The
                // caller sees an empty result and has to call again.
                possibleLabId = "";
            }
            count1 = count1 + 1;
            if (count1 > 5)
            {
                possibleLabId = "";
            }

            return possibleLabId;
        }

        /// <summary>
        /// Reads from the queue system's own database through PeldevioGetDataSql, not the HIS database.
        /// Returns an empty list on error.
        /// </summary>
        public List<string> GetNoShowLab()
        {
            List<string> list = new List<string>();
            try
            {
                // Names are returned sorted alphabetically and in the same text form stored in the
                // table.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT lab_head_name FROM mobile_lab_head_no_show ORDER BY lab_head_name; ");
                foreach(DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(dr["lab_head_name"].ToString());
                }
                
            }catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// A slimmer form of GetLabHeadByCidAndOrderDate. It returns only order number and form
        /// name for one patient and exact order date, newest order number first. It is an empty
        /// list on error.
        /// </summary>
        public List<SharedLabHead> GetLabHeadFromCbo(string cid,string orderDate)
        {
            List<SharedLabHead> list = new List<SharedLabHead>();
            try
            {
                conn.HisGetDataSql(@"
                    SELECT h.lab_order_number,form_name
                    FROM lab_head h 
                    INNER JOIN patient p ON p.hn=h.hn  
                    LEFT JOIN doctor d ON d.code=h.doctor_code 
                    LEFT JOIN spclty s ON s.spclty=h.spclty 
                    WHERE p.cid='" + EscapeSql(cid) + @"' AND h.order_date='" + EscapeSql(orderDate) + @"' 
                    ORDER BY h.lab_order_number DESC;
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedLabHead
                    {
                        LabOrderNumber = dr["lab_order_number"].ToString(),
                        FormName = dr["form_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Returns the order number when a lab_head row with exactly that number exists. The table
        /// is qualified with the hos schema, unlike the other queries here. InsertSweeLabHead
        /// treats an empty result as "number not yet used".
        /// </summary>
        public string GetLabOrderNumber(string labOrderNumber)
        {
            return conn.HisSelectField(@"SELECT l.lab_order_number as number FROM hos.lab_head l where l.lab_order_number ='"+ EscapeSql(labOrderNumber) + @"';", "number");
        }
    }
}
