/*
 * Records and reads calls made for opd_queue_diag rows, keeping one row per vn in
 * opd_queue_diag_call. Insert replaces a vn's call row and sets its opd_queue_diag row to status
 * 2; InsertCallQueueNext gives it the next waiting patient from SharedOpdQueueDiag.GetQueueNext.
 * The read methods only look at today's calls in rooms of one template_service_id.
 * GetQueueDiagCalls and GetSound step forward by call id: given the last id the caller saw, they
 * look up the next higher one, so passing the returned id back moves one call at a time. Read
 * failures are logged, and an empty or partial result is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOpdQueueDiagCall
    {
        private SharedConnectData conn = new SharedConnectData();

        private string Escape(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

		private string opdQueueDiagCallId;
		private string vn;
		private string hn;
		private string fullname;
		private string queueType;
		private string roomName;
		private string pname;
		private string fname;
		private string lname;
		private string soundDiag;
		/// <summary>
		/// Filled only by GetQueueOver. It holds the count of today's call rows in the template
		/// whose queue row has status '4', and every returned item carries the same value.
		/// </summary>
		private int countQueueOver;
		private string roomDiagId;


		public string OpdQueueDiagCallId
		{
			get { return opdQueueDiagCallId; }
			set { opdQueueDiagCallId = value; }
		}

		public string Vn
		{
			get { return vn; }
			set { vn = value; }
		}

		public string Hn
		{
			get { return hn; }
			set { hn = value; }
		}

		public string Fullname
		{
			get { return fullname; }
			set { fullname = value; }
		}

		public string QueueType
		{
			get { return queueType; }
			set { queueType = value; }
		}

		public string RoomName
		{
			get { return roomName; }
			set { roomName = value; }
		}

		public string Pname
		{
			get { return pname; }
			set { pname = value; }
		}

		public string Fname
		{
			get { return fname; }
			set { fname = value; }
		}

		public string Lname
		{
			get { return lname; }
			set { lname = value; }
		}

		public string SoundDiag
		{
			get { return soundDiag; }
			set { soundDiag = value; }
		}

		public int CountQueueOver
		{
			get { return countQueueOver; }
			set { countQueueOver = value; }
		}

		public string RoomDiagId
		{
			get { return roomDiagId; }
			set { roomDiagId = value; }
		}
        


        /// <summary>
        /// รายการ เรียก 5 คิว
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="callId"></param>
        /// <returns></returns>
        public List<SharedOpdQueueDiagCall> GetQueueDiagCalls(string templateId, string callId)
        {
            List<SharedOpdQueueDiagCall> list = new List<SharedOpdQueueDiagCall>();
            try
            {
                templateId = Escape(templateId);
                callId = Escape(callId);
                string _sql = "";
				// With a callId, the upper bound moves to the next call id above it among today's
				// status '2' calls in the template. For example, with ids 7, 9 and 12, callId 9
				// gives 12, so the list ends at 12. With no callId, or no higher id, no bound
				// applies and the latest calls are listed.
				if (!string.IsNullOrEmpty(callId))
				{
					callId = conn.PeldevioSelectField(@"SELECT c.opd_queue_diag_call_id
                        FROM opd_queue_diag_call c 
                        INNER JOIN opd_queue_diag q ON q.vn=c.vn AND q.status_id='2'
                        INNER JOIN room_diag d ON d.room_diag_id=c.room_diag_id AND d.template_service_id='" + templateId + @"'
                        WHERE c.date=CURDATE() AND c.opd_queue_diag_call_id >'" + callId + @"'
                        ORDER BY c.opd_queue_diag_call_id LIMIT 1;", "opd_queue_diag_call_id");
					if (!string.IsNullOrEmpty(callId))
					{
						_sql = " AND c.opd_queue_diag_call_id <='" + Escape(callId) + "' ";
					}
				}


				// Lists the newest five calls at or below the bound, newest first. Only calls
				// whose queue row still has status '2' appear.
				string sql = @"SELECT c.* ,r.room_name,q.pname,q.fname,q.lname
                    FROM opd_queue_diag_call c 
                    INNER JOIN opd_queue_diag q ON q.vn=c.vn AND q.status_id='2'
                    INNER JOIN room_diag r ON r.room_diag_id=c.room_diag_id AND r.template_service_id='" + templateId + @"'
                    WHERE c.date=CURDATE() " + _sql + @"
                    ORDER BY c.opd_queue_diag_call_id DESC LIMIT 5;
                ";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedOpdQueueDiagCall
                    {
                        OpdQueueDiagCallId = dr["opd_queue_diag_call_id"].ToString(),
                        Hn = dr["hn"].ToString(),
						Vn = dr["vn"].ToString(),
                        Fullname = dr["pname"].ToString()+ dr["fname"].ToString()+ " "+ dr["lname"].ToString(),
                        QueueType = dr["queue_type"].ToString(),
						RoomName = dr["room_name"].ToString(),
                        Pname = dr["pname"].ToString(),
						Fname = dr["fname"].ToString(),
						Lname = dr["lname"].ToString()
					});
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }


        /// <summary>
        /// รายการ เสียง
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="_callId"></param>
        /// <returns></returns>
        public SharedOpdQueueDiagCall GetSound(string templateId, string _callId)
        {

            SharedOpdQueueDiagCall shared = new SharedOpdQueueDiagCall();
            try
            {
                templateId = Escape(templateId);
                _callId = Escape(_callId);
                string _sql = "";
                // Steps like GetQueueDiagCalls but without the status '2' filter, and narrows the
                // result to exactly the next call; for example, ids 7, 9 and 12 with _callId 9
                // give call 12. If no newer call exists, the query falls back to the newest call
                // of the day, which may be the one already returned.
                if (!string.IsNullOrEmpty(_callId))
                {
                    string callId = conn.PeldevioSelectField(@"SELECT c.opd_queue_diag_call_id 
                        FROM opd_queue_diag_call c 
                        INNER JOIN opd_queue_diag q ON q.vn=c.vn 
                        INNER JOIN room_diag r ON r.room_diag_id=c.room_diag_id AND r.template_service_id='" + templateId + @"'
                        WHERE c.date=CURDATE() AND c.opd_queue_diag_call_id >'" + _callId + @"'
                        ORDER BY c.opd_queue_diag_call_id LIMIT 1;", "opd_queue_diag_call_id");
                    if (!string.IsNullOrEmpty(callId))
                    {
                        _sql = " AND c.opd_queue_diag_call_id='" + Escape(callId) + @"' ";
                    }
                }


                // Also reads the template's sound_diag. If nothing matches, the returned object
                // has all fields null.
                string sql = @"SELECT c.* ,q.pname,q.fname,q.lname,r.room_name,s.sound_diag
                    FROM opd_queue_diag_call c 
                    INNER JOIN opd_queue_diag q ON q.vn=c.vn 
                    INNER JOIN room_diag r ON r.room_diag_id=c.room_diag_id AND r.template_service_id='" + templateId + @"'
                    INNER JOIN template_service s ON s.template_service_id=r.template_service_id
                    WHERE c.date=CURDATE() " + _sql + @"
                    ORDER BY c.opd_queue_diag_call_id DESC LIMIT 1;";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    shared.OpdQueueDiagCallId = dr["opd_queue_diag_call_id"].ToString();
                    shared.Hn = dr["hn"].ToString();
                    shared.Vn = dr["vn"].ToString();
                    shared.QueueType = dr["queue_type"].ToString();
                    shared.Pname = dr["pname"].ToString();
                    shared.Fname = dr["fname"].ToString();
                    shared.Lname = dr["lname"].ToString();
                    shared.Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString();
                    shared.RoomName = dr["room_name"].ToString();
                    shared.SoundDiag = dr["sound_diag"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }


        public List<SharedOpdQueueDiagCall> GetQueueOver(string templateId, string _callId)
        {
            List<SharedOpdQueueDiagCall> list = new List<SharedOpdQueueDiagCall>();
            try
            {
                templateId = Escape(templateId);
                // The count covers all of today's status '4' calls in the template, whatever
                // _callId is.
                string countOver = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc
                        FROM opd_queue_diag_call c
                        INNER JOIN opd_queue_diag q ON q.vn=c.vn AND q.status_id='4' 
                        INNER JOIN room_diag r ON r.room_diag_id=c.room_diag_id AND r.template_service_id='" + templateId + @"'
                        WHERE c.date=CURDATE() ;", "cc");
                // An empty count becomes "0", so the int.Parse below gets a number.
                if (string.IsNullOrEmpty(countOver))
                {
                    countOver = "0";
                }
                // With no _callId, the list starts from the lowest call ids of the day.
                if (string.IsNullOrEmpty(_callId))
                {
                    _callId = "0";
                }


                // Returns up to three status '4' calls from _callId upward, oldest first. The
                // bound is inclusive, unlike the other methods, so the call whose id is passed is
                // returned again.
                string sql = @"SELECT c.* ,q.pname,q.fname,q.lname
                    FROM opd_queue_diag_call c
                    INNER JOIN opd_queue_diag q ON q.vn=c.vn AND q.status_id='4' 
                    INNER JOIN room_diag r ON r.room_diag_id=c.room_diag_id AND r.template_service_id='" + templateId + @"'
                    WHERE c.date=CURDATE() AND c.opd_queue_diag_call_id>='" + Escape(_callId) + @"'
                    ORDER BY c.opd_queue_diag_call_id LIMIT 3;";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedOpdQueueDiagCall
                    {
                        OpdQueueDiagCallId = dr["opd_queue_diag_call_id"].ToString(),
                        Hn = dr["hn"].ToString(),
                        Vn = dr["vn"].ToString(),
                        QueueType = dr["queue_type"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        CountQueueOver = int.Parse(countOver),
                        Fullname = dr["pname"].ToString()+ dr["fname"].ToString()+ " "+ dr["lname"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }


        



		/// <summary>
		/// บันทึกเรียกคิว
		/// </summary>
		/// <param name="vn"></param>
		public void Insert(string vn)
        {
			// An empty vn does nothing. There is no try/catch here, so database errors reach the
			// caller; InsertCallQueueNext logs them.
			if (!string.IsNullOrEmpty(vn))
			{
				SharedOpdQueueDiag shared = new SharedOpdQueueDiag();
				// The call row copies hn, room and queue type from the stored opd_queue_diag row.
				// If there is no such row, these values are null and are written as empty strings.
				shared = shared.GetQueueDiagByVn(vn);

				// Deleting and then inserting in one command keeps a single call row per vn,
				// stamped with the current date and time.
				conn.PeldevioSqlCommand(@"DELETE FROM opd_queue_diag_call WHERE vn='" + Escape(vn) + @"' AND opd_queue_diag_call_id<>'0';
                    INSERT INTO opd_queue_diag_call(hn, vn, room_diag_id, queue_type, date, time) VALUES(
                    '" + Escape(shared.Hn) + @"',
                    '" + Escape(shared.Vn) + @"',
                    '" + Escape(shared.RoomDiagId) + @"',
                    '" + Escape(shared.QueueType) + @"',
                    CURDATE(),
                    CURTIME());
                ");
				//อัพเดท queue diag ให้ตรงกับ queue
				shared.UpdateStatus(vn, "2");
			}
		}


        /// <summary>
        /// คิวต่อไป
        /// </summary>
        /// <param name="roomDiagId"></param>
        public void InsertCallQueueNext(string roomDiagId)
        {
            // Nothing is written when the room has no status '1' row today, because GetQueueNext
            // then leaves Vn empty.
            try
            {
                SharedOpdQueueDiag shared = new SharedOpdQueueDiag();
                shared = shared.GetQueueNext(roomDiagId);
                if (!string.IsNullOrEmpty(shared.Vn))
                {
                    Insert(shared.Vn);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

    }
}
