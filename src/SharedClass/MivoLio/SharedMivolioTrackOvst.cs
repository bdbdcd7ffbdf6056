/*
 * Keeps per-visit tracking rows in mivolio_track_ovst through SharedConnectData's His* helpers.
 * Each row is keyed by vn and holds a room code, a priority, a queue type, and the server date and
 * time it was written. The two insert methods choose their behaviour from the success_auto system
 * setting, which is read once and cached in a static field. With "1", each vn keeps a single row
 * that is inserted or overwritten; otherwise a row is added for each new vn and room_code pair.
 * The other methods change, list or delete rows by vn, by room, or by date. Instances also serve
 * as result items that carry only Vn.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedMivolioTrackOvst
    {
        /// <summary>
        /// Each instance has its own connection helper. The query methods store their result table
        /// in its dataSql field and then loop over that field, so the loop reads whatever the last
        /// query on this instance stored.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        string vn;
        /// <summary>
        /// Shared by every instance and stays null until SuccessAuto first reads it.
        /// </summary>
        static string _successAuto;

        public string Vn
        {
            get { return vn; }
            set { vn = value; }
        }

        /// <summary>
        /// The cache test is IsNullOrEmpty, so an empty setting is read again from
        /// SharedSystemSetting on every access. A non-empty value is never refreshed for the life
        /// of the process.
        /// </summary>
        protected static string SuccessAuto
        {
            get
            {
                if (string.IsNullOrEmpty(_successAuto))
                {
                    SharedSystemSetting systemSetting = new SharedSystemSetting();
                    _successAuto = systemSetting.GetStatus("success_auto");
                }

                return _successAuto;
            }
        }

        #region Function/Procedure
        /// <summary>
        /// Returns the vn values tracked today that have no ovst row with today's vstdate, each
        /// wrapped in an instance with only Vn set. On any failure the exception is logged and the
        /// items collected so far are returned, so an empty list can mean either no matches or an
        /// error.
        /// </summary>
        public List<SharedMivolioTrackOvst> GetVisitCancel()
        {
            List<SharedMivolioTrackOvst> lists = new List<SharedMivolioTrackOvst>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT t.vn 
                    FROM mivolio_track_ovst t 
                    WHERE t.date=CURDATE() AND t.vn NOT IN(SELECT o.vn FROM ovst o WHERE o.vstdate=CURDATE());");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    lists.Add(new SharedMivolioTrackOvst
                    {
                        Vn = row["vn"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return lists;
        }

        /// <summary>
        /// With success_auto "1" the existence check is by vn alone, so a second call for the same
        /// vn moves that row to the new room and priority and restamps its date and time. In any
        /// other mode the check is by vn and room_code, so a visit gains one row per room and a
        /// repeat for the same room changes nothing. ptPriority is placed unquoted, after passing
        /// through conn.ReplaceNullToZero.
        /// </summary>
        public void InsertMivolioTrackOvst(string vn, string roomCode, string ptPriority)
        {
            if (SuccessAuto == "1")
            {
                // HisSelectField returns the vn column, and an empty or null result is taken to
                // mean no row exists.
                if (string.IsNullOrEmpty(conn.HisSelectField("SELECT t.vn FROM mivolio_track_ovst t WHERE t.vn='" + vn + "';", "vn")))
                {
                    conn.HisSqlCommand(@"INSERT INTO mivolio_track_ovst(vn, room_code, pt_priority, date, time) VALUES(
                        '" + vn + @"',
                        '" + roomCode + @"',
                        " + conn.ReplaceNullToZero(ptPriority) + @",
                        CURDATE(),
                        CURTIME());");
                }
                else
                {
                    conn.HisSqlCommand(@"UPDATE mivolio_track_ovst SET 
                        room_code='" + roomCode + @"',
                        pt_priority=" + conn.ReplaceNullToZero(ptPriority) + @",
                        date=CURDATE(),
                        time=CURTIME()
                        WHERE vn='" + vn + @"';
                    ");
                }
            }
            else
            {
                // In this mode a row already present for this vn and room keeps its old priority,
                // date and time.
                if (string.IsNullOrEmpty(conn.HisSelectField("SELECT t.vn FROM mivolio_track_ovst t WHERE t.vn='" + vn + "' AND t.room_code='" + roomCode + "';", "vn")))
                {
                    conn.HisSqlCommand("INSERT INTO mivolio_track_ovst(vn, room_code, pt_priority, date, time) VALUES('" + vn + "','" + roomCode + "'," + conn.ReplaceNullToZero(ptPriority) + ",CURDATE(),CURTIME());");
                }
            }
        }

        /// <summary>
        /// Follows the same two paths as InsertMivolioTrackOvst but also writes queue_type. In the
        /// per-room mode, an existing vn and room row keeps its earlier queue_type.
        /// </summary>
        public void InsertMivolioTrackOvstQType(string vn, string roomCode, string ptPriority, string qType)
        {
            if (SuccessAuto == "1")
            {
                if (string.IsNullOrEmpty(conn.HisSelectField("SELECT t.vn FROM mivolio_track_ovst t WHERE t.vn='" + vn + "';", "vn")))
                {
                    conn.HisSqlCommand(@"INSERT INTO mivolio_track_ovst(vn, room_code, pt_priority, date, time, queue_type) VALUES(
                        '" + vn + @"',
                        '" + roomCode + @"',
                        " + conn.ReplaceNullToZero(ptPriority) + @",
                        CURDATE(),
                        CURTIME(),
                        '" + qType + @"');");
                }
                else
                {
                    conn.HisSqlCommand(@"UPDATE mivolio_track_ovst SET 
                        room_code='" + roomCode + @"',
                        pt_priority=" + conn.ReplaceNullToZero(ptPriority) + @",
                        date=CURDATE(),
                        time=CURTIME(),
                        queue_type='" + qType + @"'
                        WHERE vn='" + vn + @"'
                    ");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(conn.HisSelectField("SELECT t.vn FROM mivolio_track_ovst t WHERE t.vn='" + vn + "' AND t.room_code='" + roomCode + "';", "vn")))
                {
                    conn.HisSqlCommand("INSERT INTO mivolio_track_ovst(vn, room_code, pt_priority, date, time , queue_type) VALUES('" + vn + "','" + roomCode + "'," + conn.ReplaceNullToZero(ptPriority) + ",CURDATE(),CURTIME(),'" + qType + "'); ");
                }
            }
        }

        /// <summary>
        /// Changes the priority on every row with this vn, which in the per-room mode can be
        /// several rows.
        /// </summary>
        public void UpdatePriority(string vn, string ptPriority)
        {
            conn.HisSqlCommand("UPDATE mivolio_track_ovst SET pt_priority=" + conn.ReplaceNullToZero(ptPriority) + " WHERE vn='" + vn + "'; ");
        }

        /// <summary>
        /// Moves all of the vn's rows to roomCode and refreshes time but not date, so a row written
        /// on an earlier day keeps that date.
        /// </summary>
        public void UpdatePriorityAndRoomCode(string vn, string ptPriority, string roomCode)
        {
            conn.HisSqlCommand(@"UPDATE mivolio_track_ovst SET 
                room_code='" + roomCode + @"',
                pt_priority=" + conn.ReplaceNullToZero(ptPriority) + @",
                time=CURTIME()
                WHERE vn='" + vn + @"'; 
            ");
        }

        /// <summary>
        /// Sets queue_type and sets update_queue_his to 1 on every row for the vn.
        /// </summary>
        public void UpdateQueueHisStatus(string vn, string queueType)
        {
            conn.HisSqlCommand(@"UPDATE mivolio_track_ovst SET 
                queue_type='" + queueType + @"',
                update_queue_his=1 
                WHERE vn='" + vn + @"'; ");
        }

        public void DeleteMivolioTrackOvstByVnAndRoomCode(string vn, string roomCode)
        {
            conn.HisSqlCommand("DELETE FROM mivolio_track_ovst WHERE vn='" + vn + "' AND room_code='" + roomCode + "';");
        }

        /// <summary>
        /// Removes every row whose date is not today, except rows whose vn is '0'.
        /// </summary>
        public void DeleteAll()
        {
            conn.HisSqlCommand("DELETE FROM mivolio_track_ovst WHERE vn!='0' AND date!=CURDATE();");
        }

        /// <summary>
        /// Finds today's rows with a time before 00:05:00 and issues one DELETE per found row. The
        /// DELETE matches by vn alone, so it also removes any other rows with that vn, whatever
        /// their date or time. A failure is logged and ends the loop at that row.
        /// </summary>
        public void DeleteQueueByTime() 
        {
            try {
                conn.dataSql = conn.HisGetDataSql("SELECT wo.* FROM mivolio_track_ovst wo where wo.date = curdate() AND wo.time < '00:05:00';");
                foreach (DataRow row in conn.dataSql.Rows) {
                    conn.HisSqlCommand("DELETE FROM mivolio_track_ovst WHERE vn = '" + row["vn"].ToString() + "';");
                }
            }catch (Exception ex) {
                conn.WriteLog(ex.ToString());
            }            
        }

        #endregion
    }
}
