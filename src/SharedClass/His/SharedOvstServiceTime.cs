/*
 * Records the start of service for a new OPD visit in ovst_service_time. The id comes from the
 * ovst_service_time_id serial and depcode from roomCode. Begin, end and update times all take
 * visitNow, so the recorded span is zero. Doctor and service_time_second are NULL.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

namespace SharedClass.His
{
    public class SharedOvstServiceTime
    {
        SharedConnectData conn = new SharedConnectData();

        public void InsertOvstServiceTime(
            String computerName,
            String vn,
            String roomCode,
            String visitDate,
            String visitNow)
        {
            SharedSerial serial = new SharedSerial();
            // The serial is fetched first because it becomes the unquoted first value of the
            // INSERT.
            String ovst_service_time_id = serial.GetSerialNumber("ovst_service_time_id", computerName);

            String sql = @"INSERT INTO ovst_service_time (ovst_service_time_id, vn, depcode, doctor, service_date, service_begin_datetime, service_end_datetime, staff,update_datetime, service_time_second, ovst_service_time_type_code, computer_name) VALUES(" +
ovst_service_time_id + ",'" + vn + @"','" + roomCode + @"',NULL,'" + visitDate + @"'," + conn.ReplaceInsertStringNull(visitNow) + @"," + conn.ReplaceInsertStringNull(visitNow) + @",'kiosk'," + conn.ReplaceInsertStringNull(visitNow) + @",NULL,'OPD-NEW-VISIT','" + computerName + @"');";

            conn.InsertTableHis(sql, computerName);
        }
    }
}
