/*
 * Writes one opitemrece_summary row per visit and item, and skips the insert when that vn and
 * icode pair already exists. It is called from InsertOpitemrece after the detail row.
 */
using System;

namespace SharedClass.His
{
    public class SharedOpitemreceSummary
    {
        SharedConnectData conn = new SharedConnectData();

        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        public void InsertOpitemreceSummary(string vn,string icode,
                    string visitDate,string income,string price,
                    string computerName)
        {
            if (string.IsNullOrEmpty(conn.HisSelectField(@"SELECT ops.icode FROM opitemrece_summary ops WHERE ops.vn='"+SqlText(vn)+@"' AND ops.icode='"+SqlText(icode)+"';", "icode")))
            {
                SharedSerial ss = new SharedSerial();
                // The id comes from the opitemrece_id serial and is concatenated unquoted, so it
                // must be numeric text. A null or empty price is stored as zero, with qty 1 and
                // department 'OPD'.
                string opitemreceId = ss.GetSerialNumber("opitemrece_id", computerName);
                price = conn.ReplaceNullToZero(price);
                string hosGuid = conn.GetUuId();

                conn.InsertTableHis(@"INSERT INTO opitemrece_summary(vn, rxdate, icode, income, qty, sum_price, department, hos_guid, opitemrece_id, opitemrece_did, hos_guid_ext) 
                            VALUES('" + SqlText(vn) + @"','" + SqlText(visitDate) + "','" + SqlText(icode) + "','" + SqlText(income) + @"',1,'" + SqlText(price) + "','OPD','"+hosGuid+@"'," + opitemreceId + ",'',NULL);", computerName);
            }
        }

    }
}
