/*
 * Reads and writes rows of the booking_queue table, and each object serves both as a row holder
 * and as the service that loads or stores such rows. Queries are built as SQL text with caller
 * values passed through SqlText and run through the shared conn object. Each result row is copied
 * into a new instance for list lookups, or into one reused instance for single lookups. An insert
 * first loads the patient, room and duration, then derives a running queue number and a category
 * label, writes the row and notifies the booking-date helper. Most readers log errors and return
 * an empty or zero result, while the insert logs and rethrows.
 */
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedBookingQueue
    {
        /// <summary>
        /// sharedPatient, sharedRoom and sharedDuration are overwritten with the objects returned
        /// by their own lookup methods, so after a call they hold the last record loaded;
        /// sharedBookingDate is only called, never replaced.
        /// </summary>
        private SharedClass.His.SharedPatient sharedPatient = new His.SharedPatient();
        private SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
        private SharedRoom sharedRoom = new SharedRoom();
        private SharedDuration sharedDuration = new SharedDuration();
        private SharedBookingDate sharedBookingDate = new SharedBookingDate();

        /// <summary>
        /// Every query method stores its result in conn.dataSql before reading rows, so the field
        /// holds only the most recent result set.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a single-quoted SQL
        /// literal; for example it's becomes it''s and a\b becomes a\\b. A null input returns null,
        /// which string concatenation then writes as nothing between the quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Row fields mirror booking_queue columns and are all kept as strings, including dates,
        /// times and numbers, exactly as ToString renders them from the DataRow.
        /// </summary>
        private string bookingId;
        private string hn;
        private string vn;
        private String roomCode;
        private String pname;
        private String fname;
        private String lname;
        /// <summary>
        /// FullName is not a column; the list readers build it as pname, fname and lname joined by
        /// single spaces, so "Mr", "A" and "B" give "Mr A B", and an empty part leaves a doubled
        /// space.
        /// </summary>
        private String fullName;
        private String dpmCode;
        private String apmDate;
        private String apmTime;
        private String oappId;
        private string durationId;
        private string date;
        private string time;
        private string queueType;
        private string qnumber;
        private string cid;
        private string apm_Time_Start;
        private string apm_Time_End;
        /// <summary>
        /// Filled by the single-row readers from the room record's CategoryName, the same value the
        /// insert uses as the prefix of queue_type.
        /// </summary>
        private string categoryName;
        private string appUser;
        private string apmDateOld;

        public string Hn { get => hn; set => hn = value; }
        public string Vn { get => vn; set => vn = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }
        public string DpmCode { get => dpmCode; set => dpmCode = value; }
        public string ApmDate { get => apmDate; set => apmDate = value; }
        public string ApmTime { get => apmTime; set => apmTime = value; }
        public string DurationId { get => durationId; set => durationId = value; }
        public string Date { get => date; set => date = value; }
        public string Time { get => time; set => time = value; }
        public string QueueType { get => queueType; set => queueType = value; }
        public string Qnumber { get => qnumber; set => qnumber = value; }
        public string Cid { get => cid; set => cid = value; }
        public string OappId { get => oappId; set => oappId = value; }
        public string FullName { get => fullName; set => fullName = value; }
        public string Apm_Time_Start { get => apm_Time_Start; set => apm_Time_Start = value; }
        public string Apm_Time_End { get => apm_Time_End; set => apm_Time_End = value; }
        public string BookingId { get => bookingId; set => bookingId = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string AppUser { get => appUser; set => appUser = value; }
        public string ApmDateOld { get => apmDateOld; set => apmDateOld = value; }

        

        /// <summary>
        /// Returns every booking for one HN, newest appointment date first. The query reformats
        /// apm_date as apmdate_ in year-month-day text, so ApmDate gets that form. An unknown HN or
        /// a failed query yields an empty list, with failures only logged. OappId is not read here.
        /// </summary>
        public List<SharedBookingQueue> GetSharedBookingQueueByHn(string hn)
        {
            List<SharedBookingQueue> lists = new List<SharedBookingQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT bq.*,DATE_FORMAT(bq.apm_date,'%Y-%m-%d') AS apmdate_ FROM booking_queue bq WHERE bq.hn = '" + SqlText(hn) + "' order by bq.apm_date DESC;");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    // The private fields pname, fname and lname are set directly because the
                    // initializer runs inside the same class; the other values go through
                    // properties.
                    lists.Add(new SharedBookingQueue()
                    {
                        BookingId = v["booking_queue_id"].ToString(),
                        Hn = v["hn"].ToString(),
                        Vn = v["vn"].ToString(),
                        pname = v["pname"].ToString(),
                        fname = v["fname"].ToString(),
                        lname = v["lname"].ToString(),
                        FullName = v["pname"].ToString()+" "+v["fname"].ToString()+ " " + v["lname"].ToString(),
                        ApmDate = v["apmdate_"].ToString(),
                        Apm_Time_Start = v["apm_time_start"].ToString(),
                        Apm_Time_End = v["apm_time_end"].ToString(),
                        DpmCode = v["department_code"].ToString(),
                        RoomCode = v["room_code"].ToString(),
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
        /// Bookings for one appointment date and room, with the same mapping as the HN lookup plus
        /// OappId. The date is compared as text against apm_date, so it needs a form the database
        /// accepts for that column, such as the year-month-day text these readers return.
        /// </summary>
        public List<SharedBookingQueue> GetSharedBookingQueueByDateAndRoomCode(string date,string roomcode)
        {
            List<SharedBookingQueue> lists = new List<SharedBookingQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT bq.*,DATE_FORMAT(bq.apm_date,'%Y-%m-%d') AS apmdate_ FROM booking_queue bq WHERE bq.apm_date = '" + SqlText(date) + "' AND bq.room_code='"+ SqlText(roomcode) + "' order by bq.apm_date DESC;");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    lists.Add(new SharedBookingQueue()
                    {
                        BookingId = v["booking_queue_id"].ToString(),
                        Hn = v["hn"].ToString(),
                        Vn = v["vn"].ToString(),
                        pname = v["pname"].ToString(),
                        fname = v["fname"].ToString(),
                        lname = v["lname"].ToString(),
                        FullName = v["pname"].ToString() + " " + v["fname"].ToString() + " " + v["lname"].ToString(),
                        ApmDate = v["apmdate_"].ToString(),
                        Apm_Time_Start = v["apm_time_start"].ToString(),
                        Apm_Time_End = v["apm_time_end"].ToString(),
                        DpmCode = v["department_code"].ToString(),
                        RoomCode = v["room_code"].ToString(),
                        OappId = v["oapp_id"].ToString()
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
        /// Narrows the date-and-room lookup to one duration slot, with the same mapping and the
        /// same empty list on error.
        /// </summary>
        public List<SharedBookingQueue> GetSharedBookingQueueByDateAndRoomCodeAndDurationId(string date, string roomcode,string durationId)
        {
            List<SharedBookingQueue> lists = new List<SharedBookingQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT bq.*,DATE_FORMAT(bq.apm_date,'%Y-%m-%d') AS apmdate_ FROM booking_queue bq WHERE bq.apm_date = '" + SqlText(date) + "' AND bq.room_code='" + SqlText(roomcode) + "' AND bq.duration_id='"+ SqlText(durationId) + "' order by bq.apm_date DESC;");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    lists.Add(new SharedBookingQueue()
                    {
                        BookingId = v["booking_queue_id"].ToString(),
                        Hn = v["hn"].ToString(),
                        Vn = v["vn"].ToString(),
                        pname = v["pname"].ToString(),
                        fname = v["fname"].ToString(),
                        lname = v["lname"].ToString(),
                        FullName = v["pname"].ToString() + " " + v["fname"].ToString() + " " + v["lname"].ToString(),
                        ApmDate = v["apmdate_"].ToString(),
                        Apm_Time_Start = v["apm_time_start"].ToString(),
                        Apm_Time_End = v["apm_time_end"].ToString(),
                        DpmCode = v["department_code"].ToString(),
                        RoomCode = v["room_code"].ToString(),
                        OappId = v["oapp_id"].ToString()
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
        /// Returns at most the ten most recently created bookings for a date, across all rooms,
        /// ordered by booking_queue_id descending rather than by appointment time.
        /// </summary>
        public List<SharedBookingQueue> GetSharedBookingQueueByDate(string date)
        {
            List<SharedBookingQueue> lists = new List<SharedBookingQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT bq.*,DATE_FORMAT(bq.apm_date,'%Y-%m-%d') AS apmdate_ FROM booking_queue bq WHERE bq.apm_date = '" + SqlText(date) + "' order by bq.booking_queue_id DESC limit 10;");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    lists.Add(new SharedBookingQueue()
                    {
                        BookingId = v["booking_queue_id"].ToString(),
                        Hn = v["hn"].ToString(),
                        Vn = v["vn"].ToString(),
                        pname = v["pname"].ToString(),
                        fname = v["fname"].ToString(),
                        lname = v["lname"].ToString(),
                        FullName = v["pname"].ToString() + " " + v["fname"].ToString() + " " + v["lname"].ToString(),
                        ApmDate = v["apmdate_"].ToString(),
                        Apm_Time_Start = v["apm_time_start"].ToString(),
                        Apm_Time_End = v["apm_time_end"].ToString(),
                        DpmCode = v["department_code"].ToString(),
                        RoomCode = v["room_code"].ToString(),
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
        /// Loads one booking by VN into a new object. If several rows match, each overwrites the
        /// previous one, so the last row returned wins. If none match, the object comes back with
        /// all fields null, which UpdateTime detects through an empty BookingId.
        /// </summary>
        public SharedBookingQueue GetSharedBookingQueueByVn(string vn)
        { SharedBookingQueue bookingQueue = new SharedBookingQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT bq.*,bq.vn,DATE_FORMAT(bq.apm_date,'%Y-%m-%d') AS apmdate_ FROM booking_queue bq WHERE bq.vn = '" + SqlText(vn) + "';");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    bookingQueue.BookingId = v["booking_queue_id"].ToString();
                    bookingQueue.Vn = v["vn"].ToString();
                    bookingQueue.ApmDate = v["apmdate_"].ToString();
                    bookingQueue.QueueType = v["queue_type"].ToString();
                    bookingQueue.Qnumber = v["qnumber"].ToString();
                    // The room lookup replaces the sharedRoom field, and its CategoryName is
                    // copied onto the result, so callers get the queue label prefix without a
                    // second lookup.
                    sharedRoom = sharedRoom.GetRoomByRoomCode(v["room_code"].ToString());
                    bookingQueue.CategoryName = sharedRoom.CategoryName;
                    bookingQueue.RoomCode = v["room_code"].ToString();
                    bookingQueue.DurationId = v["duration_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return bookingQueue;
        }
        /// <summary>
        /// Same as the VN lookup but keyed by oapp_id, and DurationId is not filled.
        /// </summary>
        public SharedBookingQueue GetSharedBookingQueueByOappId(string oappId)
        {
            SharedBookingQueue bookingQueue = new SharedBookingQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT bq.*,bq.vn,DATE_FORMAT(bq.apm_date,'%Y-%m-%d') AS apmdate_ FROM booking_queue bq WHERE bq.oapp_id = '" + SqlText(oappId) + "';");
                foreach (System.Data.DataRow v in conn.dataSql.Rows)
                {
                    bookingQueue.BookingId = v["booking_queue_id"].ToString();
                    bookingQueue.Vn = v["vn"].ToString();
                    bookingQueue.ApmDate = v["apmdate_"].ToString();
                    bookingQueue.QueueType = v["queue_type"].ToString();
                    bookingQueue.Qnumber = v["qnumber"].ToString();
                    sharedRoom = sharedRoom.GetRoomByRoomCode(v["room_code"].ToString());
                    bookingQueue.CategoryName = sharedRoom.CategoryName;
                    bookingQueue.RoomCode = v["room_code"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return bookingQueue;
        }
        /// <summary>
        /// Counts bookings for a room, date and duration. An empty result yields 0, and so does any
        /// failure, including a non-numeric value that makes int.Parse throw, which is logged.
        /// </summary>
        public int CountRunQueue(string roomCode,string apm_Date,string durationId)
        {
            int count = 0;
            try
            {
                string cc = conn.PeldevioSelectField("SELECT count(bq.duration_id) AS cc FROM booking_queue bq WHERE bq.room_code = '" + SqlText(roomCode) + "' AND bq.apm_date = '" + SqlText(apm_Date) + "' AND bq.duration_id='" + SqlText(durationId) + "';","cc");
                if (!String.IsNullOrEmpty(cc))
                {
                    count = int.Parse(cc);
                }
            }
            catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            
            return count; 
        }
        /// <summary>
        /// Returns the vn column of the matching booking; nothing is caught here, so errors from
        /// the query reach the caller.
        /// </summary>
        public string GetVnByOappId(string oappId)
        {
            return conn.PeldevioSelectField("SELECT bq.vn FROM booking_queue bq WHERE bq.oapp_id = '"+ SqlText(oappId) + "';","vn");
        }
        /// <summary>
        /// Computes the next queue number for a duration slot on a date and returns it as text.
        /// When the slot has no bookings yet, numbering continues after the queues reserved by
        /// durations of the same room with a lower duration_id. With earlier limits of 10 and 15,
        /// the first booking gets 26. With no earlier duration, the sum is NULL and ifnull gives 1.
        /// Otherwise the number is the slot's existing booking count plus one, so four bookings
        /// give 5.
        /// </summary>
        public string CountQueueNumber(string roomCode,string apm_date,string duration_id)
        {
            string cc = "";


            // The database answers Y when the slot has no rows for that date, and this string
            // comparison picks the branch.
            if (conn.PeldevioSelectField("SELECT if(count(*) = '0','Y','N') AS cc FROM booking_queue b where b.duration_id = '" + SqlText(duration_id) + "' AND b.apm_date = '"+ SqlText(apm_date) + "';","cc") == "Y")
            {
                cc = conn.PeldevioSelectField("SELECT ifnull(sum(d.limitqueue) +1,'1') AS cc FROM duration d where d.duration_id < '" + SqlText(duration_id) + "' AND d.room_code = '"+ SqlText(roomCode) + "';", "cc");
            }
            else
            {
                cc = conn.PeldevioSelectField("SELECT count(*) +1 AS cc FROM booking_queue where duration_id = '" + SqlText(duration_id) + "' AND apm_date = '"+ SqlText(apm_date) + "';", "cc");
            }

            return cc;
        }

        /// <summary>
        /// Moves the booking with this VN to another duration slot. It reloads the booking and,
        /// only if one exists, rewrites duration_id and both times from the new duration, then
        /// calls UpdateCancelRunQueue with the room and the old date. Errors are logged and
        /// swallowed, so a caller cannot tell a failed move from a missing booking.
        /// </summary>
        public void UpdateTime(string vn,string durationId,string apmDate,string roomCode,string apmDateOld)
        {
            try
            {
                SharedBookingQueue bq = new SharedBookingQueue();
                // A fresh instance is used for the lookup, so this object's own row fields are
                // left untouched.
                bq = bq.GetSharedBookingQueueByVn(vn);

                sharedDuration = sharedDuration.GetSharedDurationById(durationId);
                SharedBookingDate bookingDate = new SharedBookingDate();
                if (!String.IsNullOrEmpty(bq.BookingId))
                {
                    conn.PeldevioSqlCommand(@"
                    UPDATE booking_queue SET 
                    duration_id='"+SqlText(durationId)+ @"',
                    apm_time_start = '" + sharedDuration.Time_Start + @"',
                    apm_time_end='" + sharedDuration.Time_End + @"' 
                    WHERE vn = '" + SqlText(vn) + "';");

                    // Runs only after the UPDATE and only for an existing booking; queue_type and
                    // qnumber keep their earlier values.
                    bookingDate.UpdateCancelRunQueue(roomCode,apmDateOld);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Creates a booking row. Patient, room and duration are looked up first, and their Cid,
        /// name parts, category and slot times are copied into the row as a snapshot. Any failure
        /// is logged and rethrown, unlike the readers.
        /// </summary>
        public void InsertBookingQueue(
           string hn,
           string vn, 
           string roomCode, 
           string dpmCode, 
           string Apm_date, 
           string duration_id,
           string oappid,
           string appUser)
        {
            try
            {
                
                sharedPatient = sharedPatient.GetSharedPatientByHn(hn);
                sharedRoom = sharedRoom.GetRoomByRoomCode(roomCode);
                sharedDuration = sharedDuration.GetSharedDurationById(duration_id);


                // The number is derived before the INSERT, so the new row is not part of its own
                // count. The result is stored both as qnumber and as the numeric part of
                // queue_type.
                string count = CountQueueNumber(roomCode, Apm_date, duration_id);
                string categoryPrefix = sharedRoom.CategoryName;
                // queue_type joins the room category and the number, so category A with number 5
                // gives A5.
                string newQueueType = categoryPrefix + count;

                // The date and time columns come from the database clock through curdate() and
                // curtime(), not from the application.
                conn.PeldevioSqlCommand(@"INSERT INTO booking_queue(duration_id,room_code,department_code,oapp_id,hn,vn,cid,date,time,
                    apm_date,apm_time_start,apm_time_end,pname,fname,lname,queue_type,qnumber,app_user) 
                    VALUE ('" + SqlText(duration_id) + @"',
                        '" + SqlText(roomCode) + @"',
                        '" + SqlText(dpmCode) + @"',
                        '" + SqlText(oappid) + @"',
                        '" + SqlText(hn) + @"',
                        '" + SqlText(vn) + @"',
                        '" + SqlText(sharedPatient.Cid) + @"',
                        curdate(),
                        curtime(),
                        '" + SqlText(Apm_date) + @"',
                        '" + SqlText(sharedDuration.Time_Start) + @"',
                        '" + SqlText(sharedDuration.Time_End) + @"',
                        '" + SqlText(sharedPatient.Pname) + @"',
                        '" + SqlText(sharedPatient.Fname) + @"',
                        '" + SqlText(sharedPatient.Lname) + @"',
                        '" + SqlText(newQueueType) + @"',
                        '" + SqlText(count) + @"',
                        '" + SqlText(appUser) + "');");

                
                // Reached only when the INSERT did not throw. It receives the same room, date and
                // duration that were used for the row.
                sharedBookingDate.UpdateRunQueue(roomCode,Apm_date,duration_id);
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // A bare throw keeps the original stack trace while still letting the caller see
                // the failure.
                throw;
            }
        }
    }
}
