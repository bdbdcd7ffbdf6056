/*
 * Copies the queue rows returned by SharedOpdQueue.GetQueueLog into opd_queue_log, keyed by the
 * pair vn and room_code, and keeps call and completion times there. InsertLog inserts pairs not
 * seen before, with times set from their status. For pairs already present it refreshes only
 * status, priority and status_open_vn. The UpdateTime methods stamp times afterwards. No method
 * catches exceptions, so failures reach the caller.
 */
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
	public class SharedOpdQueueLog
	{
		private SharedConnectData conn = new SharedConnectData();

		private string Escape(string value)
		{
			return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
		}


		public void InsertLog()
		{
			SharedOpdQueue shared = new SharedOpdQueue();
			List<SharedOpdQueue> list = shared.GetQueueLog();
			foreach (SharedOpdQueue row in list)
			{
				// For an existing pair, only status, priority and status_open_vn are refreshed;
				// the times stay as they were first set.
				if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                    SELECT q.vn 
                    FROM opd_queue_log q 
                    WHERE q.vn='" + Escape(row.Vn) + @"' AND q.room_code='" + Escape(row.RoomCode) + @"';", "vn")))
				{
					//status
					string timeCall = "NULL";
					string timeSuccess = "NULL";
					// Status "2" or "4" stamps the call time now, "3" stamps the completion time,
					// and any other status leaves both NULL. These strings are SQL expressions,
					// not values, and Insert passes them to ReplaceInsertIntNull.
					switch (row.StatusId)
					{
						case "2":
							timeCall = "CURTIME()";
							timeSuccess = "NULL";
							break;
						case "3":
							timeCall = "NULL";
							timeSuccess = "CURTIME()";
							break;
						case "4":
							timeCall = "CURTIME()";
							timeSuccess = "NULL";
							break;
						default:
							timeCall = "NULL";
							timeSuccess = "NULL";
							break;
					}
					//insert
					Insert(row.Vn, row.Hn, row.RoomCode, row.CategoryName, row.Qnumber, row.Cid, row.Pname, row.Fname, row.Lname, row.Sex, row.Date, row.Time, row.VisitTime, row.StatusId, row.PriorityOpdId, row.StatusOpenVn, timeCall, timeSuccess);
				}
				else
				{
					conn.PeldevioSqlCommand(@"
                        UPDATE opd_queue_log SET 
                        status_id='" + Escape(row.StatusId) + @"',
                        priority_opd_id='" + Escape(row.PriorityOpdId) + @"',
                        status_open_vn='" + Escape(row.StatusOpenVn) + @"'
                        WHERE vn='" + Escape(row.Vn) + @"' AND room_code='" + Escape(row.RoomCode) + @"'; 
                    ");
				}
			}
		}


        /// <summary>
        /// เพิ่มรายการ
        /// </summary>
        /// <param name="vn"></param>
        /// <param name="hn"></param>
        /// <param name="roomCode"></param>
        /// <param name="categoryName"></param>
        /// <param name="qnumber"></param>
        /// <param name="cid"></param>
        /// <param name="pname"></param>
        /// <param name="fname"></param>
        /// <param name="lname"></param>
        /// <param name="sex"></param>
        /// <param name="date"></param>
        /// <param name="time"></param>
        /// <param name="visitTime"></param>
        /// <param name="statusId"></param>
        /// <param name="priorityOpdId"></param>
        /// <param name="statusOpenVn"></param>
        /// <param name="timeCall"></param>
        /// <param name="timeSuccess"></param>
        public void Insert(string vn, string hn, string roomCode, string categoryName, string qnumber, string cid, string pname, string fname, string lname, string sex
            , string date, string time, string visitTime, string statusId, string priorityOpdId, string statusOpenVn, string timeCall, string timeSuccess)
		{
			// The pair check is repeated here, so calling Insert directly also never adds a second
			// row for the same vn and room_code; an existing pair makes the call do nothing.
			if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT l.vn FROM opd_queue_log l WHERE l.vn='" + Escape(vn) + "' AND l.room_code='" + Escape(roomCode) + "'; ", "vn")))
			{
                // categoryName and the two time expressions go through the connection's
                // Replace...Null helpers and are written unquoted; every other value is written as
                // a quoted literal.
                conn.PeldevioSqlCommand(@"
                    INSERT INTO opd_queue_log(vn, hn, room_code, category_name, qnumber, cid, pname, fname, lname, sex, date, time, 
                    visit_time, status_id, priority_opd_id, status_open_vn,time_call,time_success) VALUES(
                    '" + Escape(vn) + @"',
                    '" + Escape(hn) + @"',
                    '" + Escape(roomCode) + @"',
                    " + conn.ReplaceInsertStringNull(categoryName) + @",
                    '" + Escape(qnumber) + @"',
                    '" + Escape(cid) + @"',
                    '" + Escape(pname) + @"',
                    '" + Escape(fname) + @"',
                    '" + Escape(lname) + @"',
                    '" + Escape(sex) + @"',
                    '" + Escape(date) + @"',
                    '" + Escape(time) + @"',
                    '" + Escape(visitTime) + @"',
                    '" + Escape(statusId) + @"',
                    '" + Escape(priorityOpdId) + @"',
                    '" + Escape(statusOpenVn) + @"',
                    " + conn.ReplaceInsertIntNull(timeCall) + @",
                    " + conn.ReplaceInsertIntNull(timeSuccess) + @");
                ");
			}
		}


		/// <summary>
		/// อัพเดทเวลา
		/// </summary>
		/// <param name="vn"></param>
		/// <param name="roomCode"></param>
		public void UpdateTimeCall(string vn, string roomCode)
        {
            // time_success is reset to NULL while time_call is set, so afterwards the pair has a
            // call time and no completion time.
            conn.PeldevioSqlCommand(@"UPDATE opd_queue_log SET 
                time_call=CURTIME(),
                time_success=NULL
                WHERE vn='" + Escape(vn) + @"' AND room_code='" + Escape(roomCode) + @"'; 
            ");
        }


        public void UpdateTimeSuccess(string vn, string roomCode)
        {
            conn.PeldevioSqlCommand(@"UPDATE opd_queue_log SET time_success=CURTIME() WHERE vn='" + Escape(vn) + @"' AND room_code='" + Escape(roomCode) + @"'; ");
        }


		/// <summary>
		/// Stamps completion on every log row of the vn whose status is not '3', across all room
		/// codes; rows with status '3' keep their time.
		/// </summary>
		public void UpdateTimeSuccess(string vn)
		{
			conn.PeldevioSqlCommand(@"UPDATE opd_queue_log SET time_success=CURTIME() WHERE vn='" + Escape(vn) + @"' AND status_id!='3'; ");
		}


	}
}
