/*
 * Records that a registered visit was sent on to another department by inserting one
 * `opd_regist_sendlist` row. The row id comes from a different source depending on the database
 * type.
 */
namespace SharedClass.His
{
    public class SharedOpdRegistSendlist
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Note the argument order differs from the column order: `lastDep` fills
        /// `send_from_depcode`, `spclty` fills `send_to_spclty` and `curdate` fills
        /// `send_datetime`.
        /// </summary>
        public void InsertOpdRegistSendList(
            string computerName,
            string vn,
            string staff,
            string roomCode,
            string curdate,
            string spclty,
            string lastDep)
        {
            SharedSerial sharedSerial = new SharedSerial();
            string sendlistId = "";
            // On PostgreSQL the id is the table's highest id plus one, or 1 when the table is
            // empty; for example a maximum of 41 gives 42. Otherwise it comes from the serial
            // counter named `opd_regist_sendlist_id`.
            if (conn.StatusDbPostgreSql)
            {
                sendlistId = conn.PostHisSelectField("SELECT COALESCE(MAX(r.opd_regist_sendlist_id + 1),1) AS qnum FROM opd_regist_sendlist r;", "qnum");
            }
            else
            {
                sendlistId = sharedSerial.GetSerialNumber("opd_regist_sendlist_id", computerName);
            }
            // The id goes in unquoted, as a number, while every other value is escaped and quoted.
            string sql = @"INSERT INTO opd_regist_sendlist (opd_regist_sendlist_id,vn,staff,send_to_depcode,
                  send_datetime,send_from_depcode,send_to_spclty) VALUES (
                  " + sendlistId + @",
                  '" + EscapeSqlText(vn) + @"',
                  '" + EscapeSqlText(staff) + @"',
                  '" + EscapeSqlText(roomCode) + @"',
                  '" + EscapeSqlText(curdate) + @"',
                  '" + EscapeSqlText(lastDep) + @"',
                  '" + EscapeSqlText(spclty) + @"');";
            conn.InsertTableHis(sql, computerName);
        }

        /// <summary>
        /// Doubles backslashes and single quotes; null is returned as null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
