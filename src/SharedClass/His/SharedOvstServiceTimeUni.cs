/*
 * Adds one OPD-NEW-VISIT row to ovst_service_time_uni, with its id drawn from the
 * ovst_service_time_uni_id serial. visitDate serves as both start and finish, and doctor and both
 * totals are left NULL.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

namespace SharedClass.His
{
    public class SharedOvstServiceTimeUni
    {
        SharedConnectData conn = new SharedConnectData();

        public void InsertOvstServiceTimeUni(String computerName, String vn, String visitDate)
        {
            SharedSerial serial = new SharedSerial();
            String ovst_service_time_uni_id = serial.GetSerialNumber("ovst_service_time_uni_id", computerName);

            String sql = @"INSERT INTO ovst_service_time_uni (ovst_service_time_uni_id, vn, doctor, ovst_service_time_type_code,start_datetime, finish_datetime, total_second, total_time) VALUES(" +
ovst_service_time_uni_id + ",'" + vn + @"',NULL,'OPD-NEW-VISIT','" + visitDate + @"','" + visitDate + @"',NULL,NULL);";

            conn.InsertTableHis(sql, computerName);
        }
    }
}
