/*
 * Logs kiosk visits in kiosk_log_patient and tells whether a patient's last clean kiosk entry
 * today is old enough. GetTimeLastVisit picks a waiting interval from the helper's HospitalCode.
 * It then compares the newest entry that has an empty message_log and an open OPD visit against
 * the current time. InsertKioskLogPatient writes one entry stamped with the current date and time.
 * Text values are escaped through the helper's ReplaceStringToSql.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedKioskLogPatient
    {

        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Returns 'Y' once more than the interval has passed since the latest matching entry, and
        /// 'N' while it has not. It also returns 'N' for an empty hn or an error. When no entry
        /// matches, the result is whatever PeldevioSelectField gives for no row. Example with the
        /// 2-minute default: an entry at 09:00:00 gives 'N' at 09:02:00 and 'Y' at 09:02:01.
        /// </summary>
        public string GetTimeLastVisit(string hn)
        {
            try
            {
                if (!string.IsNullOrEmpty(hn)) {

                    // These three hospital codes wait 4 hours.
                    if (conn.HospitalCode == "10702" || conn.HospitalCode == "10812" || conn.HospitalCode == "11058")
                    {
                        return conn.PeldevioSelectField(@"
                                SELECT 
                                  CASE 
                                    WHEN curtime() > (k.time + INTERVAL 4 HOUR) THEN 'Y'
                                    ELSE 'N'
                                  END AS is_within_4_hours
                                FROM kiosk_log_patient k 
                                INNER JOIN opd_queue o On o.vn = k.vn AND o.status_open_vn = '1' 
                                WHERE k.hn = '" + conn.ReplaceStringToSql(hn) + @"' AND k.date = curdate() AND k.message_log ='' 
                                ORDER BY k.time DESC limit 1;

                            ",
                     "is_within_4_hours");  //time 4 hours
                    }
                    else if (conn.HospitalCode == "10721" || conn.HospitalCode == "11095")
                    {
                        return conn.PeldevioSelectField(@"
                             SELECT 
                               CASE 
                                 WHEN curtime() > (k.time + INTERVAL 1 MINUTE) THEN 'Y'
                                 ELSE 'N'
                               END AS is_within_1_minute
                             FROM kiosk_log_patient k 
                             INNER JOIN opd_queue o On o.vn = k.vn AND o.status_open_vn = '1' 
                             WHERE k.hn = '" + conn.ReplaceStringToSql(hn) + @"' AND k.date = curdate() AND k.message_log = '' 
                             ORDER BY k.time DESC limit 1;

                             ",
                    "is_within_1_minute");
                    }
                    else if (conn.HospitalCode == "11176" || conn.HospitalCode == "10852")
                    {
                        return conn.PeldevioSelectField(@"
                             SELECT 
                               CASE 
                                 WHEN curtime() > (k.time + INTERVAL 30 SECOND) THEN 'Y'
                                 ELSE 'N'
                               END AS is_within_30_second
                             FROM kiosk_log_patient k 
                             INNER JOIN opd_queue o On o.vn = k.vn AND o.status_open_vn = '1' 
                             WHERE k.hn = '" + conn.ReplaceStringToSql(hn) + @"' AND k.date = curdate() AND k.message_log = '' 
                             ORDER BY k.time DESC limit 1;

                             ",
                    "is_within_30_second");
                    }
                    else
                    {
                        return conn.PeldevioSelectField(@"
                             SELECT 
                               CASE 
                                 WHEN curtime() > (k.time+ INTERVAL 2 MINUTE) THEN 'Y'
                                 ELSE 'N'
                               END AS is_within_2_minutes
                             FROM kiosk_log_patient k 
                             INNER JOIN opd_queue o On o.vn = k.vn AND o.status_open_vn = '1' 
                             WHERE k.hn = '" + conn.ReplaceStringToSql(hn) + @"' AND k.date = curdate() AND k.message_log ='' 
                             ORDER BY k.time DESC limit 1;

                             ",
                    "is_within_2_minutes");  //2 minutes

                    }

                }


            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return "N";

        }

        /// <summary>
        /// An empty kioskMenuId is stored as '0'. statusLab and statusXray go through
        /// ReplaceNullToZero and are written unquoted. A non-empty message makes this entry one
        /// that GetTimeLastVisit skips.
        /// </summary>
        public void InsertKioskLogPatient(string hn,
            string vn,
            string roomCode,
            string kioskMenuId,
            string message,
            string statusLab,
            string statusXray,
            string computerName)
        {
            if (string.IsNullOrEmpty(kioskMenuId))
                kioskMenuId = "0";
            conn.PeldevioSqlCommand(@"INSERT INTO kiosk_log_patient(hn, vn, room_code, date, time,kiosk_menu_id,message_log,status_lab,status_xray,computer_name) VALUES('" +
            conn.ReplaceStringToSql(hn) + "','" +
            conn.ReplaceStringToSql(vn) + "','" +
            conn.ReplaceStringToSql(roomCode) + "',CURDATE(),CURTIME(),'" +
            conn.ReplaceStringToSql(kioskMenuId) + "','" +
            conn.ReplaceStringToSql(message) + "'," +
            conn.ReplaceNullToZero(statusLab) + "," +
            conn.ReplaceNullToZero(statusXray) + ",'" +
            conn.ReplaceStringToSql(computerName) + "');");

        }
    }
}
