/*
 * Reads and writes today's rows of the opd_queue_diag table. Each instance is both a data holder
 * and a data-access object. Each method builds SQL text by concatenation, passes caller values
 * through Escape, and runs the text through the SharedConnectData held in conn. Read methods copy
 * DataRow values into new SharedOpdQueueDiag objects; on any exception they log it and return
 * whatever was gathered, while Insert rethrows instead. Insert takes patient details from
 * SharedOpdQueue and SharedPatientData before writing, and afterwards sets the source queue row's
 * status to "3".
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOpdQueueDiag
    {
        /// <summary>
        /// Each instance has its own connection helper, and every read overwrites its dataSql, so
        /// rows must be consumed before the next query on the same object.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Null or empty input is returned unchanged, so ReplaceStringToSql only sees text with
        /// content; the result is always placed inside quotes in the SQL.
        /// </summary>
        private string Escape(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

		private string hn;
		private string vn;
		private string queueType;
		private string pname;
		private string fname;
		private string lname;
		private string fullname;
		private string priorityPeldevioId;
		private string priorityName;
		private string colorCode;
		private string roomDiagId;
		private string statusName;
		private string cssColor;
		private string statusId;
        private string roomName;
        private string maxRoomId;


		public string Hn
		{
			get { return hn; }
			set { hn = value; }
		}

		public string Vn
		{
			get { return vn; }
			set { vn = value; }
		}

		public string QueueType
		{
			get { return queueType; }
			set { queueType = value; }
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

		/// <summary>
		/// Filled by the list methods as pname + fname + a space + lname; for example pname "A",
		/// fname "B" and lname "C" give "AB C". GetQueueDiagByVn and GetQueueNext leave it null.
		/// </summary>
		public string Fullname
		{
			get { return fullname; }
			set { fullname = value; }
		}

		public string PriorityPeldevioId
		{
			get { return priorityPeldevioId; }
			set { priorityPeldevioId = value; }
		}

		public string PriorityName
		{
			get { return priorityName; }
			set { priorityName = value; }
		}
		
		public string ColorCode
		{
			get { return colorCode; }
			set { colorCode = value; }
		}

		public string RoomDiagId
		{
			get { return roomDiagId; }
			set { roomDiagId = value; }
		}
		
		public string CssColor
		{
			get { return cssColor; }
			set { cssColor = value; }
		}

		public string StatusName
		{
			get { return statusName; }
			set { statusName = value; }
		}

		public string StatusId
		{
			get { return statusId; }
			set { statusId = value; }
		}
        
        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }
        
        /// <summary>
        /// Set only by GetOpdQueueDiagsWait, where every returned row carries the same value.
        /// </summary>
        public string MaxRoomId
        {
            get { return maxRoomId; }
            set { maxRoomId = value; }
        }



        /// <summary>
        /// รายการ แพทย์ คิว 
        /// </summary>
        /// <param name="roomDiagId"></param>
        /// <param name="search"></param>
        /// <param name="statusId"></param>
        /// <returns></returns>
        public List<SharedOpdQueueDiag> GetOpdQueueDiags(string roomDiagId, string search, string statusId)
        {
            List<SharedOpdQueueDiag> list = new List<SharedOpdQueueDiag>();
            try
            {
                // By default rows with status '3' are hidden. A search text replaces this filter
                // entirely, so a search matches rows of every status, '3' included.
                string _sql = " AND q.status_id!='3' ";
                if (!string.IsNullOrEmpty(search))
                {
                    search = conn.ReplaceStringToSql(search);
					// The text is matched anywhere in hn, queue_type, fname and lname joined with
					// no separator, so a match can span the end of one field and the start of the
					// next.
					_sql = " AND CONCAT(q.hn,q.queue_type,q.fname,q.lname) LIKE '%" + search + "%' ";
				}
				else
				{
					// statusId only matters when there is no search text, and only the value "3"
					// changes anything: it switches to rows with status '3' only. Any other value
					// keeps the default filter.
					if (statusId == "3")
					{
						_sql = " AND q.status_id='3' ";
					}
				}

				// Only today's rows for the given room are returned. The inner joins drop queue
				// rows with no matching priority_opd or service_status row, while a missing colour
				// only leaves color_code empty. Rows are ordered by highest priority_peldevio_id
				// first, then by queue_type.
				string sql = @"SELECT q.* ,p.priority_name,c.color_code,s.status_name,s.css_color
                    FROM opd_queue_diag q 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_peldevio_id
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id
                    INNER JOIN service_status s ON s.status_id=q.status_id
                    WHERE q.date=CURDATE() AND q.room_diag_id='" + Escape(roomDiagId) + @"' " + _sql + @"
                    ORDER BY q.priority_peldevio_id DESC,q.queue_type;
                ";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedOpdQueueDiag
                    {
                        Hn = dr["hn"].ToString(),
                        Vn = dr["vn"].ToString(),
                        QueueType = dr["queue_type"].ToString(),
                        Pname = dr["pname"].ToString(),
                        Fname = dr["fname"].ToString(),
                        Lname = dr["lname"].ToString(),
                        Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
                        PriorityPeldevioId = dr["priority_peldevio_id"].ToString(),
						PriorityName = dr["priority_name"].ToString(),
						ColorCode = dr["color_code"].ToString(),
						RoomDiagId = dr["room_diag_id"].ToString(),
						StatusName = dr["status_name"].ToString(),
						StatusId = dr["status_id"].ToString(),
						CssColor = dr["css_color"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, so the caller cannot tell an empty result from a
                // failed query.
                conn.WriteLog(ex.ToString());
            }
            return list;
        }


        /// <summary>
        /// Loads a row by vn with no date or status filter. If several rows match, the last one
        /// read wins; if none match, every field of the result stays null.
        /// </summary>
        public SharedOpdQueueDiag GetQueueDiagByVn(string vn)
        {
            SharedOpdQueueDiag shared = new SharedOpdQueueDiag();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM opd_queue_diag q 
                    WHERE q.vn='" + Escape(vn) + @"'; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    shared.Vn = dr["vn"].ToString();
					shared.Hn = dr["hn"].ToString();
					shared.QueueType = dr["queue_type"].ToString();
					shared.RoomDiagId = dr["room_diag_id"].ToString();
					shared.Pname = dr["pname"].ToString();
					shared.Fname = dr["fname"].ToString();
					shared.Lname = dr["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }


        /// <summary>
        /// รายการ แพทย์  คิว รอกตรวจ
        /// </summary>
        /// <param name="templateServiceId"></param>
        /// <param name="roomDiagId"></param>
        /// <returns></returns>
        public List<SharedOpdQueueDiag> GetOpdQueueDiagsWait(string templateServiceId, string roomDiagId)
        {
            List<SharedOpdQueueDiag> list = new List<SharedOpdQueueDiag>();
            try
            {
                templateServiceId = Escape(templateServiceId);
                roomDiagId = Escape(roomDiagId);
                // Chooses which room to show. Given a current room, it picks the next higher
                // room_diag_id in the template that has status '1' rows today. For example, with
                // waiting rows in rooms 1, 3 and 5, current room 3 gives 5; current room 5 finds
                // none higher and stays on 5.
                string _roomDiagId = roomDiagId;
				if (!string.IsNullOrEmpty(roomDiagId))
				{
					_roomDiagId = conn.PeldevioSelectField(@"SELECT q.room_diag_id 
                        FROM opd_queue_diag q 
                        INNER JOIN room_diag r ON r.room_diag_id=q.room_diag_id AND r.template_service_id='" + templateServiceId + @"'
                        WHERE q.date=CURDATE() AND q.status_id='1' AND q.room_diag_id >'" + roomDiagId + @"'
                        ORDER BY q.room_diag_id LIMIT 1;", "room_diag_id");
					if (string.IsNullOrEmpty(_roomDiagId))
					{
						_roomDiagId = roomDiagId;
					}
				}
				else
				{
					// Without a current room, it starts at the lowest room_diag_id in the template
					// that has status '1' rows today.
					_roomDiagId = conn.PeldevioSelectField(@"SELECT q.room_diag_id 
                        FROM opd_queue_diag q 
                        INNER JOIN room_diag r ON r.room_diag_id=q.room_diag_id AND r.template_service_id='" + templateServiceId + @"'
                        WHERE q.date=CURDATE() AND q.status_id='1' 
                        ORDER BY q.room_diag_id LIMIT 1;", "room_diag_id");
				}

				// This is the highest room id in the template with status '1' rows today. It is
				// copied into MaxRoomId of every returned row, so comparing it with RoomDiagId
				// shows whether the room shown is the last one.
				string _maxRoomId = conn.PeldevioSelectField(@"SELECT MAX(q.room_diag_id) AS cc 
                        FROM opd_queue_diag q 
                        INNER JOIN room_diag r ON r.room_diag_id=q.room_diag_id AND r.template_service_id='" + templateServiceId + @"'
                        WHERE q.date=CURDATE() AND q.status_id='1';", "cc");


				// Returns at most 10 status '1' rows of the chosen room, using the same priority
				// and queue_type order as GetOpdQueueDiags.
				string sql = @"SELECT q.* ,r.room_name,c.color_code
                    FROM opd_queue_diag q 
                    INNER JOIN room_diag r ON r.room_diag_id=q.room_diag_id AND r.template_service_id='" + templateServiceId + @"'
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_peldevio_id
                    LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id
                    WHERE q.date=CURDATE() AND r.room_diag_id='" + Escape(_roomDiagId) + @"' AND q.status_id='1'
                    ORDER BY q.priority_peldevio_id DESC,q.queue_type LIMIT 10;";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedOpdQueueDiag
                    {
                        Vn = dr["vn"].ToString(),
                        Hn = dr["hn"].ToString(),
                        RoomName = dr["room_name"].ToString(),
                        RoomDiagId = dr["room_diag_id"].ToString(),
						QueueType = dr["queue_type"].ToString(),
						Pname = dr["pname"].ToString(),
						Fname = dr["fname"].ToString(),
						Lname = dr["lname"].ToString(),
						Fullname = dr["pname"].ToString() + dr["fname"].ToString() + " " + dr["lname"].ToString(),
						MaxRoomId = _maxRoomId,
						ColorCode = dr["color_code"].ToString()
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
        /// Returns today's first status '1' row for the room, in priority then queue_type order.
        /// When there is none, Vn stays null, and InsertCallQueueNext relies on that.
        /// </summary>
        public SharedOpdQueueDiag GetQueueNext(string roomDiagId)
        {
            SharedOpdQueueDiag shared = new SharedOpdQueueDiag();
            try
            {
                string sql = @"SELECT q.* 
                    FROM opd_queue_diag q 
                    WHERE q.date=CURDATE() AND q.room_diag_id='" + Escape(roomDiagId) + @"' AND q.status_id='1' 
                    ORDER BY q.priority_peldevio_id DESC,q.queue_type LIMIT 1;";
                conn.dataSql = conn.PeldevioGetDataSql(sql);
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    shared.Vn = dr["vn"].ToString();
                    shared.Hn = dr["hn"].ToString();
                    shared.QueueType = dr["queue_type"].ToString();
                    shared.RoomDiagId = dr["room_diag_id"].ToString();
                    shared.Pname = dr["pname"].ToString();
                    shared.Fname = dr["fname"].ToString();
                    shared.Lname = dr["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }

        


		/// <summary>
		/// บันทึก
		/// </summary>
		/// <param name="vn"></param>
		/// <param name="roomDiagId"></param>
		/// <param name="roomCode"></param>
		public void Insert(string vn, string roomDiagId, string roomCode)
        {
			try
			{
				// Does nothing unless both vn and roomDiagId have text.
				if (!string.IsNullOrEmpty(vn) && !string.IsNullOrEmpty(roomDiagId))
				{
					// Existence is checked by vn alone with no date filter, so a vn already
					// stored, even from another day, takes the update branch and keeps its old
					// date.
					if(string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT d.vn FROM opd_queue_diag d WHERE d.vn='" + Escape(vn) + "'; ", "vn")))
					{
						//insert
						SharedOpdQueue shared = new SharedOpdQueue();
						// hn and the name parts come from the SharedOpdQueue row for this vn and
						// roomCode. The queue type is derived from that row's category name and
						// queue number.
						shared = shared.GetSharedOpdQueueByVnAndRoomCode(vn, roomCode);
						SharedPatientData pData = new SharedPatientData();
						string queueType = pData.GetQueueTypeByVn(vn, shared.CategoryName, shared.Qnumber);
						// New rows start with status 1 and priority 0, stamped with the database's
						// current date and time.
						conn.PeldevioSqlCommand(@"INSERT INTO opd_queue_diag(vn, hn, room_diag_id, queue_type, pname, fname, lname, date, time, status_id, priority_peldevio_id) 
                            VALUES(
                            '" + Escape(vn) + @"',
                            '" + Escape(shared.Hn) + @"',
                            '" + Escape(roomDiagId) + @"',
                            '" + Escape(queueType) + @"',
                            '" + Escape(shared.Pname) + @"',
                            '" + Escape(shared.Fname) + @"',
                            '" + Escape(shared.Lname) + @"',
                            CURDATE(),
                            CURTIME(),
                            1,
                            0);
                        ");
						//update status in queue
						shared.UpdateStatusId(vn, roomCode, "3");
					}
					else
					{
						//update
						conn.PeldevioSqlCommand(@"UPDATE opd_queue_diag SET 
                            room_diag_id='" + Escape(roomDiagId) + @"',
                            status_id=1 
                            WHERE vn='" + Escape(vn) + @"'; ");
					}
				}
			}
			catch (Exception ex)
			{
				// Unlike the read methods, failures reach the caller, but the new exception
				// carries only the message text.
				throw new Exception(ex.Message);
			}
		}


        /// <summary>
        /// ปรับความสำคัญ
        /// </summary>
        /// <param name="vn"></param>
        /// <param name="priorityPeldevioId"></param>
        public void UpdatePriority(string vn, string priorityPeldevioId)
        {
            // Changes every row with this vn, whatever its date.
            conn.PeldevioSqlCommand(@"UPDATE opd_queue_diag SET priority_peldevio_id='" + Escape(priorityPeldevioId) + @"' WHERE vn='" + Escape(vn) + @"'; ");
        }


		/// <summary>
		/// อัพเดท สถานะเวชระเบียน
		/// </summary>
		/// <param name="vn"></param>
		/// <param name="statusId"></param>
		public void UpdateStatus(string vn, string statusId)
        {
            // Sets the status by vn alone. SharedOpdQueueDiagCall.Insert calls it with "2" after
            // writing a call row.
            conn.PeldevioSqlCommand(@"UPDATE opd_queue_diag SET status_id='" + Escape(statusId) + @"' WHERE vn='" + Escape(vn) + @"'; ");
        }


    }
}
