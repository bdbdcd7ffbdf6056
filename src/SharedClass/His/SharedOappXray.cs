/*
 * Reads and confirms X-ray requests attached to an appointment in the `oapp_xray` table. Listing
 * joins each request to its appointment's doctor and user and to the item's name, price and icode.
 * `UpdateOappXray` marks a request as confirmed with an order number, which removes it from later
 * listings. The name summary works on either PostgreSQL or the default database, switching SQL and
 * escaping on `conn.StatusDbPostgreSql`.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedOappXray
    {
        private SharedConnectData conn = new SharedConnectData();
        private string oappXrayId { get; set; }
        private string xrayRoomId { get; set; }
        private string xrayPtStatus { get; set; }
        private string xrayItemsCode { get; set; }
        private string doctor { get; set; }
        private string appUser { get; set; }
        private string xraySide { get; set; }
        private string xrayType { get; set; }
        private string xrayItemsName { get; set; }
        private string servicePrice { get; set; }

        private string icode { get; set; }

        public string OappXrayId
        {
            get { return oappXrayId; }
            set { oappXrayId = value; }
        }

        public string XrayRoomId
        {
            get { return xrayRoomId; }
            set { xrayRoomId = value; }
        }

        public string XrayPtStatus
        {
            get { return xrayPtStatus; }
            set { xrayPtStatus = value; }
        }

        public string XrayItemsCode
        {
            get { return xrayItemsCode; }
            set { xrayItemsCode = value; }
        }

        public string Doctor
        {
            get { return doctor; }
            set { doctor = value; }
        }

        public string AppUser
        {
            get { return appUser; }
            set { appUser = value; }
        }

        public string XraySide
        {
            get { return xraySide; }
            set { xraySide = value; }
        }

        public string XrayType
        {
            get { return xrayType; }
            set { xrayType = value; }
        }

        public string XrayItemsName
        {
            get { return xrayItemsName; }
            set { xrayItemsName = value; }
        }

        public string ServicePrice
        {
            get { return servicePrice; }
            set { servicePrice = value; }
        }

        public string Icode
        {
            get { return icode; }
            set { icode = value; }
        }


        /// <summary>
        /// Lists the requests still awaiting confirmation. The LEFT JOINs keep a request even when
        /// its appointment or item row is missing; those fields then read as empty strings.
        /// </summary>
        public List<SharedOappXray> GetOappXraysByOappId(string oappId)
        {
            List<SharedOappXray> items = new List<SharedOappXray>();
            try
            {
                // `<> 'Y'` alone is not true for NULL in SQL, so the explicit `IS NULL` is what
                // keeps requests that were never confirmed.
                conn.dataSql = conn.HisGetDataSql(@"SELECT ox.*,oa.doctor,oa.app_user,xi.xray_items_name,xi.service_price,xi.icode FROM oapp_xray ox LEFT JOIN oapp oa on ox.oapp_id = oa.oapp_id LEFT JOIN xray_items xi ON xi.xray_items_code = ox.xray_items_code WHERE ox.oapp_id='" + EscapeSqlLiteral(oappId) + "' AND (ox.confirm_request <> 'Y' OR ox.confirm_request IS NULL);");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    items.Add(new SharedOappXray()
                    {
                        OappXrayId = row["oapp_xray_id"].ToString(),
                        XrayRoomId = row["xray_room_id"].ToString(),
                        XrayPtStatus = row["xray_pt_status"].ToString(),
                        XrayItemsCode = row["xray_items_code"].ToString(),
                        Doctor = row["doctor"].ToString(),
                        AppUser = row["app_user"].ToString(),
                        XraySide = row["xray_side"].ToString(),
                        XrayType = row["xray_type"].ToString(),
                        XrayItemsName = row["xray_items_name"].ToString(),
                        ServicePrice = row["service_price"].ToString(),
                        Icode = row["icode"].ToString()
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
        /// Returns all item names for the appointment as one comma-separated string. Unlike the
        /// listing, it has no `confirm_request` filter, so confirmed items are included too.
        /// </summary>
        public string GetGroupConcatXrayItemsNameByOappId(string oappId)
        {
            // PostgreSQL has no `GROUP_CONCAT`, so it uses `STRING_AGG` with an explicit comma;
            // `GROUP_CONCAT` uses a comma by default.
            if (conn.StatusDbPostgreSql)
            {
                return conn.PostHisSelectField("SELECT STRING_AGG(i.xray_items_name,',') AS cc FROM oapp_xray x INNER JOIN xray_items i ON i.xray_items_code=x.xray_items_code WHERE x.oapp_id='" + EscapeSqlLiteral(oappId) + "'; ", "cc");
            }
            else
            {
                return conn.HisSelectField("SELECT GROUP_CONCAT(i.xray_items_name) AS cc FROM oapp_xray x INNER JOIN xray_items i ON i.xray_items_code=x.xray_items_code WHERE x.oapp_id='" + EscapeSqlLiteral(oappId) + "'; ", "cc");
            }
        }

         /// <summary>
         /// After this runs the request no longer appears in `GetOappXraysByOappId`, because that
         /// query excludes `confirm_request`='Y'.
         /// </summary>
         public void UpdateOappXray(string xn,string oappXrayId, string computerName)
        {
            string Sql = "UPDATE oapp_xray SET confirm_request='Y', order_xn='" + EscapeSqlLiteral(xn) + @"' WHERE oapp_xray_id='" + EscapeSqlLiteral(oappXrayId) + @"';";
            conn.InsertTableHis(Sql, computerName);
        }

        /// <summary>
        /// An instance method because it reads the database type. Backslashes are doubled only on
        /// the non-PostgreSQL path, where they act as escape characters in literals, while quotes
        /// are doubled on both. For example a\'b becomes a\\''b there and a\''b on PostgreSQL.
        /// </summary>
        private string EscapeSqlLiteral(string value)
        {
            if (value == null) return value;
            if (!conn.StatusDbPostgreSql) value = value.Replace("\\", "\\\\");
            return value.Replace("'", "''");
        }
    }
}
