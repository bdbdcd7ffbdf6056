/*
 * Writes one `opdrent` row for a patient's visit, with checkin 'N' and the comment 'Auto
 * checkout', linked to the visit through `link_vn`. The row id comes from a serial counter whose
 * name depends on the hospital code.
 */
namespace SharedClass.His
{
    public class SharedOpdRent
    {
        private SharedConnectData conn = new SharedConnectData();
        public void InsertOpdRent(
            string hn,
            string vn,
            string curDate,
            string curTime,
            string roomCode,
            string staff,
            string computerName)
        {
            SharedSerial sharedSerial = new SharedSerial();
            string opdRentId = "";
            // For hospital codes 11631, 11104, 11103 and 27979 the id comes from the serial
            // counter named `opd_rent_id`; for all others it comes from `rent_id`.
            if (conn.HospitalCode == "11631" || conn.HospitalCode == "11104" || conn.HospitalCode == "11103" || conn.HospitalCode == "27979")
                opdRentId = sharedSerial.GetSerialNumber("opd_rent_id", computerName);
            else
                opdRentId = sharedSerial.GetSerialNumber("rent_id", computerName);

            // `rent_id` is inserted as a quoted value, unlike the numeric id in the send-list
            // insert.
            conn.InsertTableHis(@"INSERT INTO opdrent(rent_id,hn,rent_date,rent_time,rent_depcode,rent_user,checkin,comment,link_vn) VALUES(
                '" + opdRentId + @"',
                '" + EscapeSqlValue(hn) + @"',
                '" + curDate + @"',
                '" + curTime + @"',
                '" + roomCode + @"',
                '" + EscapeSqlValue(staff) + @"',
                'N',
                'Auto checkout',
                '" + EscapeSqlValue(vn) + @"');", computerName);
        }

        /// <summary>
        /// Doubles backslashes and single quotes; null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
