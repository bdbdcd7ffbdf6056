/*
 * Reads rx_operator rows in two ways. One reports whether any paid row exists for a visit. The
 * other finds which of today's visits has a pending pay call for the user logged in on a given
 * computer.
 */
using System;
using System.Data;

namespace SharedClass.His
{
    public class SharedRxOperator
    {
        private SharedConnectData conn = new SharedConnectData();
        private string rxOperatorId;

        public string RxOperatorId
        {
            get { return this.rxOperatorId; }
            set { this.rxOperatorId = value; }
        }
        private string vn;

        public string Vn
        {
            get { return this.vn; }
            set { this.vn = value; }
        }
        /// <summary>
        /// Returns 'Y' when at least one row for the visit has pay='Y', and 'N' otherwise. The
        /// ORDER BY and LIMIT only choose which matching row is read.
        /// </summary>
        public string GetStatusRxPay(string vn)
        {
            if (!string.IsNullOrEmpty(conn.HisSelectField(@"
                SELECT r.vn 
                FROM rx_operator r 
                WHERE r.vn='" + vn + @"' AND r.pay='Y' 
                ORDER BY r.rx_operator_id DESC LIMIT 1; ", "vn")))
            {
                return "Y";
            }
            return "N";
        }

        /// <summary>
        /// Finds the newest row with call_pay='Y' whose id is at or above rxOperatorId, among
        /// today's visits for the login on computerName. It then sets that row's call_pay to 'N',
        /// so a later call does not return it again. An empty start id becomes 0.
        /// </summary>
        public SharedRxOperator GetVnCallQueueByComputerName(string computerName,string rxOperatorId)
        {
            SharedRxOperator sharedRxOperator = new SharedRxOperator();
            try
            {

                if (string.IsNullOrEmpty(rxOperatorId))
                {
                    rxOperatorId = "0";
                }

                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT r.rx_operator_id,r.vn
                    FROM rx_operator r 
                    INNER JOIN onlineuser o ON o.kskloginname=r.login AND o.servername='"+computerName+@"'
                    INNER JOIN ovst v ON v.vn=r.vn AND v.vstdate=CURDATE()
                    WHERE r.call_pay='Y' AND r.rx_operator_id >='" + rxOperatorId + @"'
                    ORDER BY rx_operator_id DESC LIMIT 1;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // LIMIT 1 means this loop runs at most once. Without a match, RxOperatorId and
                    // Vn stay null.
                    sharedRxOperator.RxOperatorId = row["rx_operator_id"].ToString();
                    sharedRxOperator.Vn = row["vn"].ToString();
                    conn.HisSqlCommand("UPDATE rx_operator SET call_pay='N' WHERE rx_operator_id='" + row["rx_operator_id"].ToString() + "'; ");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedRxOperator;
        }

    }
}
