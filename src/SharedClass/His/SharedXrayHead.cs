/*
 * Holds x-ray order rows for display and writes new orders from an appointment. The two list
 * methods share one SELECT prefix and one row-copy routine, and differ only in the department
 * column and joins. A status method reports whether every x-ray for a visit is confirmed.
 * InsertXrayHead turns each x-ray item of an appointment into a numbered xray_head row, links the
 * number back to the item, and charges the item when it carries an icode. Errors are logged rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedXrayHead
    {
        private SharedConnectData conn = new SharedConnectData();
        private string vn;
        private string hn;
        private string xn;
        private string cid;
        private string pname;
        private string fname;
        private string lname;
        private string sex;
        private string departmentCode;
        private string orderDate;
        private string orderTime;
        private string statusXrayIcon;
        private string statusXraySuccess;

        public string Vn { get => vn; set => vn = value; }
        public string Hn { get => hn; set => hn = value; }
        public string Xn { get => xn; set => xn = value; }
        public string Cid { get => cid; set => cid = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }
        public string Sex { get => sex; set => sex = value; }
        public string DepartmentCode { get => departmentCode; set => departmentCode = value; }
        public string OrderDate { get => orderDate; set => orderDate = value; }
        public string OrderTime { get => orderTime; set => orderTime = value; }
        public string StatusXrayIcon { get => statusXrayIcon; set => statusXrayIcon = value; }
        public string StatusXraySuccess { get => statusXraySuccess; set => statusXraySuccess = value; }

        /// <summary>
        /// The prefix ends with a comma, so each caller must append the department_code column and
        /// the FROM, WHERE and ORDER BY clauses.
        /// </summary>
        private const string SelectXrayHead = @"SELECT h.xn,h.vn,h.hn,p.cid,p.pname,p.fname,p.lname,p.sex,
            DATE_FORMAT(h.order_date,'%Y-%m-%d') AS _order_date,TIME_FORMAT(h.order_time,'%H:%i:%s') AS _order_time,";

        public List<SharedXrayHead> GetSharedXrayHeadsAll()
        {
            // In the outpatient form, department_code is the ordering department, and only orders
            // dated today by the database clock are returned, earliest first.
            return GetXrayHeads(SelectXrayHead + @"h.order_department AS department_code
                FROM xray_head h INNER JOIN patient p ON p.hn=h.hn
                WHERE h.order_date=CURDATE() ORDER BY h.order_time;");
        }

        public List<SharedXrayHead> GetSharedXrayHeadsIpdAll()
        {
            // In the inpatient form, xray_head.vn is joined to ipt.an, so only orders whose vn
            // holds an admission number match, and the ward becomes department_code.
            return GetXrayHeads(SelectXrayHead + @"i.ward AS department_code
                FROM xray_head h INNER JOIN patient p ON p.hn=h.hn INNER JOIN ipt i ON i.an=h.vn
                WHERE h.order_date=CURDATE() ORDER BY h.order_time;");
        }

        /// <summary>
        /// Copies each result row into a new instance; on an exception it logs and returns the rows
        /// copied so far.
        /// </summary>
        private List<SharedXrayHead> GetXrayHeads(string sql)
        {
            List<SharedXrayHead> list = new List<SharedXrayHead>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(sql);
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedXrayHead
                    {
                        Xn = row["xn"].ToString(),
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        Cid = row["cid"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Sex = row["sex"].ToString(),
                        DepartmentCode = row["department_code"].ToString(),
                        OrderDate = row["_order_date"].ToString(),
                        OrderTime = row["_order_time"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        public SharedXrayHead GetStatusXraySuccessByVn(string vn)
        {
            SharedXrayHead shared = new SharedXrayHead();
            try
            {
                // SUM(confirm='Y') counts the confirmed rows: with three orders and two confirmed,
                // the sum is 2 against a count of 3, giving "N". HAVING drops the result when the
                // vn has no orders, and both status properties then stay null.
                string success = conn.HisSelectField("SELECT IF(SUM(h.confirm='Y')=COUNT(*),'Y','N') AS success FROM xray_head h WHERE h.vn=@p0 HAVING COUNT(*)>0;", "success", vn);
                if (!string.IsNullOrEmpty(success))
                {
                    shared.StatusXraySuccess = success;
                    // The icon is an HTML fragment using Font Awesome classes: a green check for
                    // "Y" and a red close mark for "N".
                    shared.StatusXrayIcon = success == "Y" ? "<i class='fa fa-check' style='color:green;'></i>" : "<i class='fa fa-close' style='color:red;'></i>";
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }

        public string InsertXrayHead(string computerName, string oappId, string vn, string hn, string vstDate, string vstTime, string pttype,
            string departmentCode, string departmentName, string curDep, string hospitalCode, string staff)
        {
            // "0" means no appointment item was processed. It becomes "1" once the first item
            // completes and stays "1" even if a later item fails.
            string status = "0";
            try
            {
                SharedPttype sharedPttype = new SharedPttype().GetPttypeByPttypeCode(pttype);
                SharedNonDrugItems sharedNonDrugItems = new SharedNonDrugItems();
                SharedOpitemrece sharedOpitemrece = new SharedOpitemrece();
                SharedSerial serial = new SharedSerial();
                SharedOappXray sharedOappXray = new SharedOappXray();
                foreach (SharedOappXray item in sharedOappXray.GetOappXraysByOappId(oappId))
                {
                    string xn = serial.GetSerialNumber("xn", computerName);
                    // Each row starts with confirm 'N'. departmentName goes to department, curDep
                    // to order_department, and departmentCode to spclty.
                    conn.InsertTableHis(@"INSERT INTO xray_head(xn,vn,hn,xray_items_code,doctor,xray_room_id,xray_pt_status,xray_side,xray_type,
                        order_date,order_time,department,order_department,spclty,staff,confirm) VALUES(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,'N');", computerName,
                        xn, vn, hn, item.XrayItemsCode, item.Doctor, item.XrayRoomId, item.XrayPtStatus, item.XraySide, item.XrayType,
                        vstDate, vstTime, departmentName, curDep, departmentCode, staff);
                    sharedOappXray.UpdateOappXray(xn, item.OappXrayId, computerName);
                    if (!string.IsNullOrEmpty(item.Icode))
                    {
                        // Only items with an icode are charged. The income group comes from the
                        // non-drug item priced under the pttype's price type, while the amount
                        // charged is the item's ServicePrice.
                        sharedNonDrugItems = sharedNonDrugItems.GetPriceByIcode(item.Icode, sharedPttype.PriceType);
                        sharedOpitemrece.InsertOpitemrece(item.Icode, pttype, vn, hn, hospitalCode, "", curDep, staff, vstDate, vstTime, computerName, "",
                            item.ServicePrice, sharedNonDrugItems.InCome, sharedPttype.Paidst);
                    }
                    status = "1";
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop, but rows written for earlier items stay in place. For
                // example, with three items and an error on the second, the first is kept and "1"
                // is returned.
                conn.WriteLog(ex.ToString());
            }
            return status;
        }
    }
}
