/*
 * Reads and writes outpatient visit rows in the ovst table, plus the related rows that a newly
 * opened visit needs. Each instance owns its own SharedConnectData. Query methods build SQL text,
 * leave the result in conn.dataSql and copy columns into new SharedOvst objects or strings. Most
 * of them log failures through conn.WriteLog and return empty results rather than throwing.
 * Opening a visit goes InsertOpenVisit → GetVisitNumber (GenVnTimeDb or the clock, plus a lock
 * table) → ovst insert → existence check with GetVnByVn → follow-up inserts and queue rows.
 * Behaviour branches on conn.HospitalCode and conn.StatusDbPostgreSql throughout, and several
 * methods change the current thread's culture as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using SharedClass.MivoLio;

namespace SharedClass.His
{
    /// <summary>
    /// Serves both as a data holder for one visit row and as the service that loads and saves such
    /// rows. Objects returned by the query methods are themselves SharedOvst instances, so each
    /// carries its own connection object as well.
    /// </summary>
    public class SharedOvst
    {
        /// <summary>
        /// Created per instance, including for every result object built in the list methods.
        /// Queries write their result table into conn.dataSql, and each method reads it back
        /// immediately after the call that filled it.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private string vn;
        private string hn;
        private string pname;
        private string fname;
        private string lname;
        private string cid;
        private string ptPriority;
        private string sex;
        private string curDep;
        private string roomName;
        private string vstDate;
        private string vstTime;
        private string vnLast;
        /// <summary>
        /// VnLast, VstDateLast and CountVstDateLast are filled only by GetLastVisitByHn;
        /// CountVstDateLast holds a whole number of days as text.
        /// </summary>
        private string vstDateLast;
        private string countVstDateLast;
        private string an;
        private string fullname;
        /// <summary>
        /// qn and oqueue are both copied from the ovst oqueue column, depending on which loader
        /// ran.
        /// </summary>
        private string qn;
        private string clinicName;
        private string mainDepQueue;
        private string pttype;
        private string mainDep;
        private string walkId;
        private string oappId;
        private string departmentName;
        private string departmentCode;
        private string visitVn;
        private string qNo;
        private string qDoctor;
        private string birdthDay;
        private string oqueue;
        private string staff;
        private string vaccine_Name;
        /// <summary>
        /// Filled only by GetStopVisitByHn with the latest cancel value from the claim log.
        /// </summary>
        private string status_stopvn;

        /// <summary>
        /// Plain pass-through properties. Which ones hold data depends on the loader that produced
        /// the object; any column a loader does not copy stays null.
        /// </summary>
        public string Vn { get => vn; set => vn = value; }
        public string Hn { get => hn; set => hn = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }
        public string Cid { get => cid; set => cid = value; }
        public string PtPriority { get => ptPriority; set => ptPriority = value; }
        public string Sex { get => sex; set => sex = value; }
        public string CurDep { get => curDep; set => curDep = value; }
        public string VstDate { get => vstDate; set => vstDate = value; }
        public string VstTime { get => vstTime; set => vstTime = value; }
        public string VnLast { get => vnLast; set => vnLast = value; }
        public string VstDateLast { get => vstDateLast; set => vstDateLast = value; }
        public string CountVstDateLast { get => countVstDateLast; set => countVstDateLast = value; }
        public string An { get => an; set => an = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string Qn { get => qn; set => qn = value; }
        public string ClinicName { get => clinicName; set => clinicName = value; }
        public string MainDepQueue { get => mainDepQueue; set => mainDepQueue = value; }
        public string Pttype { get => pttype; set => pttype = value; }
        public string MainDep { get => mainDep; set => mainDep = value; }
        public string RoomName { get => roomName; set => roomName = value; }
        public string WalkId { get => walkId; set => walkId = value; }
        public string OappId { get => oappId; set => oappId = value; }
        public string DepartmentName { get => departmentName; set => departmentName = value; }
        public string DepartmentCode { get => departmentCode; set => departmentCode = value; }
        public string VisitVn { get => visitVn; set => visitVn = value; }
        public string QNo { get => qNo; set => qNo = value; }
        public string QDoctor { get => qDoctor; set => qDoctor = value; }
        public string BirdthDay { get => birdthDay; set => birdthDay = value; }
        public string Oqueue { get => oqueue; set => oqueue = value; }
        public string Staff { get => staff; set => staff = value; }
        public string Vaccine_Name { get => vaccine_Name; set => vaccine_Name = value; }
        public string StatusStopvn { get => status_stopvn; set => status_stopvn = value; }

        /// <summary>
        /// Returns today's visits that still need a queue entry, oldest visit time first. Visits
        /// are excluded when a matching row already exists in mivolio_track_ovst.
        /// </summary>
        public List<SharedOvst> GetSharedOvstsOpdQueue(string opdSystemId, string visitBefore)
        {
            List<SharedOvst> shareOvstLst = new List<SharedOvst>();
            try
            {
                // When the OPD system id is "7" or visitBefore is "1", visits whose ovstist is
                // '02' are left out. InsertOpenVisit stores '02' for appointment and online-queue
                // visits at most hospitals.
                string ovstisCond = opdSystemId == "7" || visitBefore == "1" ? @" AND o.ovstist !='02' " : "";
                SharedRoom sharedRoom = new SharedRoom();
                string roomGroupConcat = sharedRoom.GetRoomGroupConcat();
                // With OPD system "2" every room is included. Otherwise cur_dep must be in the
                // list from GetRoomGroupConcat, which is pasted as given into IN(...), so it must
                // already be a ready SQL value list.
                string roomCodeCond = opdSystemId == "2" ? "" : " AND o.cur_dep IN(" + roomGroupConcat + ")";
                // The exclusion compares vn, room and priority as one concatenated string. For
                // example, vn 670305140709, room 001 and priority 0 give "6703051407090010". A
                // visit that moves room or changes priority therefore shows up again. A NULL
                // pt_priority makes CONCAT return NULL, so such visits never match and are always
                // listed; UpdatePtPriorityAll clears this.
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.vn,o.hn,o.pt_priority,o.cur_dep,o.oqueue,p.pname,p.fname,p.lname,p.cid,p.sex,s.walk_id,p.birthday,
                    DATE_FORMAT(o.vstdate,'%Y-%m-%d') AS _vstdate,
                    TIME_FORMAT(o.vsttime,'%H:%i:%s') AS _vsttime
                    FROM ovst o 
                    INNER JOIN patient p ON p.hn=o.hn 
                    LEFT JOIN opdscreen s ON s.vn=o.vn
                    WHERE o.vstdate=CURDATE() " + roomCodeCond + " " + ovstisCond + @"
                    AND NOT EXISTS(SELECT n.vn FROM mivolio_track_ovst n where CONCAT(n.vn, n.room_code, n.pt_priority) = CONCAT(o.vn, o.cur_dep, o.pt_priority))
                    ORDER BY o.vsttime;");
                // One new object per row, in the query's vsttime order. Qn takes the oqueue column
                // and WalkId may be empty, because opdscreen is a left join.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    shareOvstLst.Add(new SharedOvst
                    {
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Cid = row["cid"].ToString(),
                        Sex = row["sex"].ToString(),
                        PtPriority = row["pt_priority"].ToString(),
                        CurDep = row["cur_dep"].ToString(),
                        VstDate = row["_vstdate"].ToString(),
                        VstTime = row["_vsttime"].ToString(),
                        Qn = row["oqueue"].ToString(),
                        WalkId = row["walk_id"].ToString(),
                        BirdthDay = row["birthday"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure part-way through the loop is only logged, so callers may receive a
                // partial or empty list.
                conn.WriteLog(ex.ToString());
            }
            return shareOvstLst;
        }

        /// <summary>
        /// Returns the vn when an ovst row with that number exists, or an empty result otherwise.
        /// GetVisitNumber and InsertOpenVisit use it as an existence check.
        /// </summary>
        public string GetVnByVn(string vn)
        {
            return conn.HisSelectField(@"SELECT o.vn FROM ovst o WHERE o.vn='" + vn + @"'; ", "vn");
        }

        /// <summary>
        /// Loads one visit with patient, clinic, room and specialty names. If no row matches, a
        /// blank object with null fields is returned. The GROUP BY collapses duplicates from the
        /// oapp/clinic join; if several rows remain, the last one read wins.
        /// </summary>
        public SharedOvst GetSharedOvstByVn(string vn)
        {
            SharedOvst sharedOvst = new SharedOvst();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.* ,p.*,s.name AS department_name,s.spclty AS department_code,c.name AS clinic_name,DATE_FORMAT(o.vstdate,'%Y-%m-%d') AS _vstdate,
                    TIME_FORMAT(o.vsttime,'%H:%i:%s') AS _vsttime,k.department AS _room_name
                    FROM ovst o 
                    INNER JOIN patient p ON p.hn=o.hn 
                    LEFT JOIN oapp oa ON oa.visit_vn=o.vn     
                    LEFT JOIN clinic c ON c.clinic=oa.clinic
                    LEFT JOIN kskdepartment k ON k.depcode=o.cur_dep
                    LEFT JOIN spclty s ON s.spclty = o.spclty
                    WHERE o.vn='" + EscapeSql(vn) + @"' group by o.vn ,o.hos_guid,p.hos_guid,s.name,s.spclty,c.name,k.department;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedOvst.Vn = row["vn"].ToString();
                    sharedOvst.Hn = row["hn"].ToString();
                    sharedOvst.Pname = row["pname"].ToString();
                    sharedOvst.Fname = row["fname"].ToString();
                    sharedOvst.Lname = row["lname"].ToString();
                    sharedOvst.Sex = row["sex"].ToString();
                    sharedOvst.Cid = row["cid"].ToString();
                    // Title and first name are joined with no space, then a space before the
                    // surname: "Mr." + "A" + " " + "B" gives "Mr.A B".
                    sharedOvst.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    sharedOvst.CurDep = row["cur_dep"].ToString();
                    sharedOvst.Qn = row["oqueue"].ToString();
                    sharedOvst.ClinicName = row["clinic_name"].ToString();
                    sharedOvst.MainDepQueue = row["main_dep_queue"].ToString();
                    sharedOvst.VstTime = row["_vsttime"].ToString();
                    sharedOvst.RoomName = row["_room_name"].ToString();
                    sharedOvst.DepartmentName = row["department_name"].ToString();
                    sharedOvst.DepartmentCode = row["department_code"].ToString();
                    sharedOvst.MainDep = row["main_dep"].ToString();
                    sharedOvst.VstDate = row["_vstdate"].ToString();
                    sharedOvst.Oqueue = row["oqueue"].ToString();
                    sharedOvst.Pttype = row["pttype"].ToString();
                    sharedOvst.Staff = row["staff"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOvst;
        }

        /// <summary>
        /// Reads every visit of the patient with the given cid, in no set order. Each row
        /// overwrites the same fields, so the result reflects whichever row came last. An unknown
        /// cid gives a blank object.
        /// </summary>
        public SharedOvst GetOvstByCid(string cid)
        {
            SharedOvst sharedOvst = new SharedOvst();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.* ,p.*
                    FROM ovst o 
                    INNER JOIN patient p ON p.hn=o.hn 
                    WHERE p.cid='" + EscapeSql(cid) + @"';
                    ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedOvst.Vn = row["vn"].ToString();
                    sharedOvst.Hn = row["hn"].ToString();
                    sharedOvst.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    sharedOvst.CurDep = row["cur_dep"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOvst;
        }

        /// <summary>
        /// Produces a new 12-character visit number and reserves it in the lock table, retrying
        /// every two seconds until the number is free in both ovst and the lock table. Any
        /// exception falls back to GetVnTimeLocal, which takes no lock.
        /// </summary>
        public string GetVisitNumber(string computer, string hospCode, string logTime_Visit)
        {
            string output = "";
            try
            {
                // A logTime_Visit of exactly "N" ends the call with an empty string.
                // InsertOpenVisit treats that as "cannot issue a number"; it passes null for the
                // hospitals it exempts, so they never stop here.
                if (logTime_Visit == "N" && !string.IsNullOrEmpty(logTime_Visit))
                {
                    return output;
                }
                if (conn.StatusDbPostgreSql == true)
                {
                    // Gregorian years below 2100 are shifted by 543 to the Thai Buddhist year. The
                    // last two digits are then followed by MMddHHmmss, e.g. 2024-03-05 14:07:09
                    // becomes 2567 and "670305140709".
                    int intYear = int.Parse(DateTime.Now.ToString("yyyy", CultureInfo.InvariantCulture));
                    if (intYear < 2100) { intYear += 543; }
                    output = intYear.ToString().Substring(2, 2) + DateTime.Now.ToString("MMddHHmmss");
                }
                else
                {
                    output = GenVnTimeDb(hospCode);
                }
                SharedVnLock sharedVnLock = new SharedVnLock();
                string _vn = "";
                // Each pass checks the candidate against ovst (GetVnByVn) and the lock table. A
                // free number is accepted at once for hospital code 11102. Elsewhere it is
                // accepted only when sharedVnLock.Insert returns an empty string; any other result
                // discards the candidate.
                while (string.IsNullOrEmpty(_vn))
                {
                    var vnHis = GetVnByVn(output);
                    var vnPeldevio = sharedVnLock.GetVn(output);
                    if (string.IsNullOrEmpty(vnHis) && string.IsNullOrEmpty(vnPeldevio) == true)
                    {
                        _vn = output;
                        if (conn.HospitalCode == "11102") { break; }
                        else if (string.IsNullOrEmpty(sharedVnLock.Insert(output, computer))) { break; }
                    }
                    // Reaching this line means the candidate was taken or could not be locked. The
                    // two-second pause guarantees the seconds digits differ when the next number
                    // is generated.
                    _vn = "";
                    Thread.Sleep(2000);
                    if (conn.StatusDbPostgreSql == true)
                    {
                        int intYear = int.Parse(DateTime.Now.ToString("yyyy", CultureInfo.InvariantCulture));
                        if (intYear < 2100) { intYear += 543; }
                        output = intYear.ToString().Substring(2, 2) + DateTime.Now.ToString("MMddHHmmss");
                    }
                    else
                    {
                        output = GenVnTimeDb(hospCode);
                    }
                }
                // _vn is non-empty here because the loop only exits through a break after _vn was
                // set.
                output = _vn;
            }
            catch
            {
                output = GetVnTimeLocal();
            }
            return output;
        }

        /// <summary>
        /// Builds a visit number from the clock of the Peldevio database instead of the local
        /// machine. The format is two Buddhist-year digits + MMdd + a six-character time part.
        /// </summary>
        public string GenVnTimeDb(string hospCode)
        {
            string output = "";
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT DATE_FORMAT(NOW(),'%Y') AS y,
                    DATE_FORMAT(NOW(),'%m%d') AS m,
                    TIME_FORMAT(CURTIME(),'%H%i%s') AS t;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    if (!string.IsNullOrEmpty(row["y"].ToString()))
                    {
                        int _y = int.Parse(row["y"].ToString());
                        if (_y < 2100) { _y += 543; }
                        // The time part is the database's current time passed through ADDTIME with
                        // 120, formatted as HHmmss.
                        string time = conn.PeldevioSelectField("SELECT TIME_FORMAT(ADDTIME(CURTIME(),120),'%H%i%s') AS cc;", "cc");
                        // For hospital code 10706 the time part becomes "25" plus a per-day
                        // counter from GET_NUMBER, zero-padded to four digits. Counter 7 on
                        // 2024-03-05 gives "670305" + "25" + "0007" = "670305250007", still 12
                        // characters.
                        if (hospCode == "10706")
                        {
                            time = "25" + conn.PeldevioSelectField(@"SELECT LPAD(GET_NUMBER(concat(curdate(),'-visit')), 4, '0') AS cc;", "cc");
                        }
                        output = _y.ToString().Substring(2, 2) + row["m"].ToString() + time;
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            // Empty when the query fails or returns no year. GetVisitNumber will then check an
            // empty candidate.
            return output;
        }

        /// <summary>
        /// Changes the calling thread's culture and UI culture to th-TH for good. Under th-TH the
        /// default calendar is the Thai Buddhist one, so "yy" yields Buddhist-year digits, e.g.
        /// 2024-03-05 14:07:09 gives "670305140709".
        /// </summary>
        public string GetVnTimeLocal()
        {
            // yymmdd+hhmmss längd=12
            CultureInfo ci = new CultureInfo("th-TH", true)
            {
                DateTimeFormat = { ShortDatePattern = "yyyy-MM-dd h:mm tt" }
            };
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd h:mm tt"));
            return DateTime.Now.ToString("yyMMddHHmmss");
        }

        /// <summary>
        /// Returns a visit-number-shaped string one hour ahead, also setting the thread culture to
        /// th-TH. The round trip through "h:mm tt" drops the seconds, so the current seconds are
        /// appended separately: 14:07:09 becomes "6703051507" + "09".
        /// </summary>
        public string GetVnAddHour()
        {
            // yymmdd+hhmmss längd=12
            CultureInfo ci = new CultureInfo("th-TH", true)
            {
                DateTimeFormat = { ShortDatePattern = "yyyy-MM-dd h:mm tt" }
            };
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            DateTime curDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd h:mm tt"));
            curDateTime = curDateTime.AddHours(1);
            return curDateTime.ToString("yyMMddHHmm") + DateTime.Now.ToString("ss");
        }

        /// <summary>
        /// Counts the patient's visits from 1 January of the current Gregorian year. The upper
        /// bound CURDATE()-1 is numerically below today's date, so today's visits are never
        /// counted.
        /// </summary>
        public string CountInYearByHn(string hn)
        {
            string curDate = DateTime.Now.ToString("yyyy", CultureInfo.InvariantCulture);
            return conn.HisSelectField("SELECT COUNT(vn) AS count_vn FROM ovst WHERE vstdate BETWEEN '" + curDate + "-01-01' AND CURDATE()-1 AND hn='" + EscapeSql(hn) + "';", "count_vn");
        }

        /// <summary>
        /// Same as CountInYearByHn, but the range starts on the first day of the current month.
        /// </summary>
        public string CountInMonthByHn(string hn)
        {
            string curDate = DateTime.Now.ToString("yyyy-MM", CultureInfo.InvariantCulture);
            return conn.HisSelectField("SELECT COUNT(vn) AS count_vn FROM ovst WHERE vstdate BETWEEN '" + curDate + "-01' AND CURDATE()-1 AND hn='" + EscapeSql(hn) + "';", "count_vn");
        }

        /// <summary>
        /// Finds the patient's newest other visit, by highest vn and excluding the given vn. It
        /// fills VnLast, VstDateLast, An and the number of days since that visit. With no earlier
        /// visit these stay null.
        /// </summary>
        public SharedOvst GetLastVisitByHn(string hn, string vn)
        {
            SharedOvst sharedOvst = new SharedOvst();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.*,DATE_FORMAT(o.vstdate,'%Y-%m-%d') AS _vstdate FROM ovst o WHERE o.hn='" + EscapeSql(hn) + @"' AND o.vn!='" + EscapeSql(vn) + @"' ORDER BY o.vn DESC LIMIT 1;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedOvst.VnLast = row["vn"].ToString();
                    sharedOvst.VstDateLast = row["_vstdate"].ToString();
                    sharedOvst.An = row["an"].ToString();

                    // Switches the thread culture to en-US, which stays in effect after the method
                    // returns.
                    CultureInfo ci = new CultureInfo("en-US", true)
                    {
                        DateTimeFormat = { ShortDatePattern = "yyyy-MM-dd h:mm tt" }
                    };
                    Thread.CurrentThread.CurrentCulture = ci;
                    Thread.CurrentThread.CurrentUICulture = ci;
                    DateTime curDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd h:mm tt"));
                    DateTime dateTime = DateTime.Parse(row["_vstdate"].ToString(), CultureInfo.InvariantCulture);
                    // Now is truncated to the minute and the visit date to midnight, so the result
                    // is whole days. Last visit 2024-03-07 viewed on 2024-03-10 at 09:30 gives
                    // "3".
                    sharedOvst.CountVstDateLast = (curDateTime - dateTime.Date).Days.ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOvst;
        }

        /// <summary>
        /// Picks one of today's visits for the patient. For hospital code 10754 only visits with a
        /// sub_type 1 item of positive quantity qualify, and the paid status decides which one
        /// wins. Elsewhere the lowest vn of today is taken.
        /// </summary>
        public SharedOvst GetVnAscByHn(string hn)
        {
            SharedOvst sharedOvst = new SharedOvst();
            try
            {
                if (conn.HospitalCode == "10754")
                {
                    // The opitemrece join can return the same visit once per qualifying item, so
                    // rows may repeat a vn.
                    conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.* 
                    FROM ovst o 
                    LEFT JOIN opitemrece op ON op.vn= o.vn
                    WHERE o.hn='" + EscapeSql(hn) + @"' 
                    AND o.vstdate=CURDATE() 
                    AND op.sub_type='1' AND op.qty >'0' 
                    ORDER BY o.vn;");
                }
                else
                {
                    conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.* 
                    FROM ovst o 
                    WHERE o.hn='" + EscapeSql(hn) + @"' AND o.vstdate=CURDATE()
                    ORDER BY o.vn LIMIT 1;
                ");
                }
                int i = 0;
                string _vn = "";
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    if (conn.HospitalCode == "10754")
                    {
                        if (i == 0)
                        {
                            //ครั้งแรก เลือก visit รายการยาเป็น visit แรกของ visit อื่น ๆ ที่แปะไว้ในการมารับยาครั้งนี้
                            sharedOvst.Hn = row["hn"].ToString();
                            sharedOvst.Vn = row["vn"].ToString();
                            sharedOvst.CurDep = row["cur_dep"].ToString();
                            sharedOvst.Pttype = row["pttype"].ToString();
                            sharedOvst.MainDep = row["main_dep"].ToString();
                            _vn = row["vn"].ToString();
                        }
                        else
                        {
                            // Later rows replace the result only when the first visit's
                            // rx_operator row is marked pay='Y'. _vn is never updated after the
                            // first row, so once that holds, the last row read wins. Otherwise the
                            // first visit is kept.
                            var nxt = conn.HisSelectField(@"SELECT r.pay FROM rx_operator r where r.vn = '" + _vn + "' AND r.pay='Y';", "pay");
                            if (nxt == "Y")
                            {
                                sharedOvst.Hn = row["hn"].ToString();
                                sharedOvst.Vn = row["vn"].ToString();
                                sharedOvst.CurDep = row["cur_dep"].ToString();
                                sharedOvst.Pttype = row["pttype"].ToString();
                                sharedOvst.MainDep = row["main_dep"].ToString();
                            }
                        }
                        i++;
                    }
                    else
                    {
                        sharedOvst.Hn = row["hn"].ToString();
                        sharedOvst.Vn = row["vn"].ToString();
                        sharedOvst.CurDep = row["cur_dep"].ToString();
                        sharedOvst.Pttype = row["pttype"].ToString();
                        sharedOvst.MainDep = row["main_dep"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOvst;
        }

        /// <summary>
        /// Lists all of today's visits for the patient in vn order, with room name and visit time.
        /// The list is empty when there are none or on error.
        /// </summary>
        public List<SharedOvst> GetVnAllByHn(string hn)
        {
            List<SharedOvst> sharedOvstLst = new List<SharedOvst>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.*,TIME_FORMAT(o.vsttime,'%H:%i:%s') AS _vsttime ,k.department AS _room_name
                      FROM ovst o 
                      LEFT JOIN kskdepartment k ON k.depcode=o.cur_dep
                      WHERE o.hn='" + EscapeSql(hn) + @"' AND o.vstdate=CURDATE()
                      ORDER BY o.vn;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedOvstLst.Add(new SharedOvst
                    {
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        CurDep = row["cur_dep"].ToString(),
                        Pttype = row["pttype"].ToString(),
                        MainDep = row["main_dep"].ToString(),
                        RoomName = row["_room_name"].ToString(),
                        VstTime = row["_vsttime"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedOvstLst;
        }

        /// <summary>
        /// Same listing as GetVnAllByHn, plus each visit's latest claim-log cancel value read from
        /// the Peldevio database. That means one extra query per visit.
        /// </summary>
        public List<SharedOvst> GetStopVisitByHn(string hn)
        {
            List<SharedOvst> sharedOvstLst = new List<SharedOvst>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.*,TIME_FORMAT(o.vsttime,'%H:%i:%s') AS _vsttime ,k.department AS _room_name
                      FROM ovst o 
                      LEFT JOIN kskdepartment k ON k.depcode=o.cur_dep
                      WHERE o.hn='" + EscapeSql(hn) + @"' AND o.vstdate=CURDATE()
                      ORDER BY o.vn;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // ORDER BY time DESC places the newest log row first. The value is empty when
                    // the visit has no claim-log row.
                    string cancel = conn.PeldevioSelectField(@"SELECT cancel FROM nhso_claim_log WHERE vn = '" + row["vn"].ToString() + "' ORDER BY time DESC", "cancel");
                    sharedOvstLst.Add(new SharedOvst
                    {
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        CurDep = row["cur_dep"].ToString(),
                        Pttype = row["pttype"].ToString(),
                        MainDep = row["main_dep"].ToString(),
                        RoomName = row["_room_name"].ToString(),
                        VstTime = row["_vsttime"].ToString(),
                        StatusStopvn = cancel,
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOvstLst;
        }

        /// <summary>
        /// Returns the hours, as text, between now and the patient's previous visit (excluding vn).
        /// The default is "0" on PostgreSQL, with no earlier visit, on an empty result or on any
        /// error.
        /// </summary>
        public string GetLastVisitHouse(string hn, string vn)
        {
            string totalHour = "0";
            try
            {
                if (conn.StatusDbPostgreSql == false)
                {
                    conn.dataSql = conn.HisGetDataSql(@"SELECT DATE_FORMAT(o.vstdate,'%Y-%m-%d') AS _vstdate,o.vsttime FROM ovst o WHERE o.hn='" + EscapeSql(hn) + "' AND o.vn !='" + EscapeSql(vn) + "' ORDER BY o.vn DESC LIMIT 1;");
                    foreach (DataRow row in conn.dataSql.Rows)
                    {
                        // TIMEDIFF is formatted with %H, so only the hour count survives. Last
                        // visit 2024-03-09 22:00 with now 2024-03-10 09:30 gives 11:30:00 and
                        // returns "11".
                        totalHour = conn.HisSelectField("SELECT TIME_FORMAT(TIMEDIFF(NOW(),'" + row["_vstdate"].ToString() + " " + row["vsttime"].ToString() + "'),'%H') AS cc;", "cc");
                    }
                }
                if (string.IsNullOrEmpty(totalHour)) { totalHour = "0"; }
            }
            catch
            {
                totalHour = "0";
            }

            return totalHour;
        }

        /// <summary>
        /// Computes a signature string for one visit row from an MD5 of all its columns; it is only
        /// done on the non-PostgreSQL database. The column list comes from GetColumnsAllByTable, so
        /// a change in the ovst columns changes every signature.
        /// </summary>
        public string GetOvstSignature(string vn)
        {
            string sig = "";
            if (conn.StatusDbPostgreSql == false)
            {
                string fieldName = GetColumnsAllByTable("ovst");
                try
                {
                    // The MD5 hex digest is split into four 8-character chunks. Each chunk is
                    // converted from base 16 to base 10 and summed over the matching rows, and the
                    // four decimal sums are concatenated into one value.
                    conn.dataSql = conn.HisGetDataSql("SELECT CONCAT(sum(CONV(SUBSTRING(md5(concat_ws(" + fieldName + ")), 1,8),16,10)) ,  sum(CONV(SUBSTRING(md5(concat_ws(" + fieldName + ")), 9,8),16,10)),  sum(CONV(SUBSTRING(md5(concat_ws(" + fieldName + ")), 17,8),16,10)),  sum(CONV(SUBSTRING(md5(concat_ws(" + fieldName + ")), 25,8),16,10))) as sig FROM ovst WHERE vn='" + vn + "';");
                    foreach (DataRow row in conn.dataSql.Rows)
                    {
                        if (row["sig"].ToString() != null)
                        {
                            // The value is read as a byte array and decoded as UTF-8 text. A
                            // different column type makes the cast throw; that is logged and sig
                            // stays empty.
                            byte[] msg = (byte[])row["sig"];
                            var encode = System.Text.Encoding.UTF8;
                            sig = encode.GetString(msg).ToString().Trim();
                        }
                    }
                }
                catch (Exception ex)
                {
                    conn.WriteLog(ex.ToString());
                }
            }
            return sig;
        }

        /// <summary>
        /// Builds a backtick-quoted, comma-separated list of a table's column names in SHOW COLUMNS
        /// order, e.g. `hos_guid`,`vn`,`hn`. The table name is inserted as given.
        /// </summary>
        public string GetColumnsAllByTable(string table)
        {
            int n = 0;
            string fieldName = "";
            conn.dataSql = conn.HisGetDataSql("SHOW columns FROM " + table + ";");
            foreach (DataRow row in conn.dataSql.Rows)
            {
                if (n == 0) { fieldName = "`" + row["Field"].ToString() + "`"; }
                else { fieldName = fieldName + ",`" + row["Field"].ToString() + "`"; }
                n++;
            }
            return fieldName;
        }

        /// <summary>
        /// Reads the visit's current department code; GetCurDepByVn runs the same query.
        /// </summary>
        public string GetRoomCodeByVn(string vn)
        {
            return conn.HisSelectField(@"SELECT o.cur_dep FROM ovst o WHERE o.vn='" + vn + "'; ", "cur_dep");
        }

        public string GetCurDepByVn(string vn)
        {
            return conn.HisSelectField(@"SELECT o.cur_dep FROM ovst o WHERE o.vn='" + vn + "'; ", "cur_dep");
        }

        /// <summary>
        /// Collects today's visits that already carry a q_no in ovst and whose queue number has not
        /// been marked as updated (update_queue_his='1') in mivolio_track_ovst. The doctor is read
        /// from q_oapp_doctor.
        /// </summary>
        public List<SharedOvst> GetQueueQuamedor()
        {
            List<SharedOvst> sharedOvstLst = new List<SharedOvst>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.*
                FROM ovst o 
                WHERE o.vstdate=CURDATE() AND o.q_no IS NOT NULL 
                AND o.vn NOT IN(SELECT t.vn FROM mivolio_track_ovst t WHERE t.update_queue_his='1')
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedOvstLst.Add(new SharedOvst
                    {
                        VisitVn = row["vn"].ToString(),
                        QNo = row["q_no"].ToString(),
                        QDoctor = row["q_oapp_doctor"].ToString(),
                        Hn = row["hn"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOvstLst;
        }

        /// <summary>
        /// Like GetQueueQuamedor, but the queue number and doctor come from the appointment row
        /// linked through oapp.visit_vn. A visit with several such appointments appears once per
        /// appointment.
        /// </summary>
        public List<SharedOvst> GetQueueYommarach()
        {
            List<SharedOvst> sharedOvstLst = new List<SharedOvst>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.vn,o.hn,a.q_no,a.q_doctor
                FROM ovst o 
                INNER JOIN oapp a ON a.visit_vn=o.vn
                WHERE o.vstdate=CURDATE() AND a.q_no IS NOT NULL 
                AND o.vn NOT IN(SELECT t.vn FROM mivolio_track_ovst t WHERE t.update_queue_his='1');");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedOvstLst.Add(new SharedOvst
                    {
                        VisitVn = row["vn"].ToString(),
                        QNo = row["q_no"].ToString(),
                        QDoctor = row["q_doctor"].ToString(),
                        Hn = row["hn"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedOvstLst;
        }

        /// <summary>
        /// Returns the patient's visit on the appointment's next date, but only while the database
        /// clock is between 30 minutes before NextTime and TimeEnd. For NextTime 09:00 and TimeEnd
        /// 12:00 the window is 08:30–12:00; outside it the result is empty.
        /// </summary>
        public string GetVisitOpenFirstByHn(string hn)
        {
            var sharedOapp = new SharedOapp();
            sharedOapp = sharedOapp.GetSharedOappByHn(hn);
            string vn = "";
            try
            {
                vn = conn.HisSelectField(@"SELECT o.vn FROM ovst o where o.vstdate = '" + sharedOapp.NextDate + @"' AND o.hn = '" + hn + @"' AND curtime() BETWEEN date_sub(time('" + sharedOapp.NextTime + @"'),INTERVAL '30' MINUTE) AND time('" + sharedOapp.TimeEnd + @"');", "vn");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return vn;
        }

        public string GetPttypeLatestByHn(string hn)
        {
            string _pttype = "";
            try
            {
                // Skips visits with an empty pttype, so the newest visit that recorded one is
                // returned.
                _pttype = conn.HisSelectField(@"SELECT o.pttype FROM ovst o where o.hn = '" + EscapeSql(hn) + @"' AND o.pttype != '' order by o.vstdate DESC limit 1;", "pttype");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return _pttype;
        }

        public string GetVnByHnAndDate(string hn)
        {
            // Returns one of today's visits with ovstist '02' for the patient; unlike GetVnByHn it
            // sets no order and does not catch errors.
            return conn.HisSelectField(@"SELECT o.vn FROM ovst o where o.hn='" + EscapeSql(hn) + @"' AND o.vstdate = curdate() AND o.ovstist = '02' limit 1;", "vn");
        }
        /// <summary>
        /// Returns the lowest-numbered visit of today with ovstist '02', or empty. InsertQueue
        /// relies on it to find the visit to queue.
        /// </summary>
        public string GetVnByHn(string hn)
        {
            string _vn = "";
            try
            {
                _vn = conn.HisSelectField(@"SELECT o.vn 
                      FROM ovst o 
                      WHERE o.hn='" + EscapeSql(hn) + @"' AND o.vstdate=CURDATE() AND o.ovstist = '02' 
                      ORDER BY o.vn limit 1;
                ", "vn");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return _vn;
        }

        /// <summary>
        /// Builds an HTML fragment listing the patient's vaccines in visit-date order, one numbered
        /// line each. Two rows give "&lt;br/&gt;เข็มที่ 1 : X&lt;br/&gt;เข็มที่ 2 : Y".
        /// Vaccine_Name stays null when nothing matches.
        /// </summary>
        public SharedOvst GetSharedVaccineCovid(string hn)
        {
            SharedOvst sharedOvst = new SharedOvst();
            try
            {
                var vaccineIdCondition = "";
                int a = 1;
                // Only hospital code 11443 sets an id filter; the text is appended directly after
                // ov.person_vaccine_id in the WHERE clause.
                if (conn.HospitalCode == "11443") { vaccineIdCondition = "in('45','47','48','51','53','54') "; }

                conn.dataSql = conn.HisGetDataSql(@"SELECT pv.vaccine_name
                    FROM ovst o                                   
                    INNER JOIN ovst_vaccine ov on o.vn=ov.vn         
                    INNER JOIN person_vaccine pv on pv.person_vaccine_id=ov.person_vaccine_id 
                    WHERE o.hn='" + EscapeSql(hn) + "' and ov.person_vaccine_id " + vaccineIdCondition + @"
                    ORDER BY o.vstdate ASC");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedOvst.Vaccine_Name += string.Format("<br/>เข็มที่ {0} : ", a) + row["vaccine_name"].ToString();
                    a = a + 1;
                }
            }
            catch (Exception)
            {
                // Unlike the other loaders, errors are passed on to the caller instead of being
                // logged.
                throw;
            }
            return sharedOvst;
        }

        public string GetOvstostByVn(string vn)
        {
            return conn.HisSelectField(@"SELECT o.ovstost FROM ovst o WHERE o.vn='" + vn + "'; ", "ovstost");
        }
        /// <summary>
        /// Finds a visit dated today for the patient with the given cid; the result is empty if
        /// there is none.
        /// </summary>
        public string GetVnByCid(string cid)
        {
            return conn.HisSelectField(@"SELECT o.vn FROM patient p INNER JOIN ovst o On o.hn = p.hn AND o.vstdate = curdate() WHERE p.cid='" + EscapeSql(cid) + "';", "vn");
        }

        /// <summary>
        /// Opens a new visit for the patient and returns an empty string on success, or a message
        /// text on failure. The result, with the visit number, room and lab/x-ray ids, is always
        /// written to the kiosk patient log at the end, even after an exception.
        /// </summary>
        public string InsertOpenVisit(string hn, string kioskMenuId, string priorityId, string computerName, string oappId, string onlineQueueId, string walkId, string categoryNameDental)
        {
            string output = "";
            string roomCode = "";
            string labHeadId = "0";
            string xrayHeadId = "0";
            var ksk = new SharedKioskLogPatient();
            // For the listed hospital codes null is passed, so GetVisitNumber skips its "N" check.
            // Other hospitals pass the kiosk log's last-visit value, and "N" there yields no
            // number.
            var time = conn.HospitalCode == "10806" || conn.HospitalCode == "10706" || conn.HospitalCode == "10935" || conn.HospitalCode == "10807" || conn.HospitalCode == "11443" || conn.HospitalCode == "10726" ? null : ksk.GetTimeLastVisit(hn);
            string vnNew = GetVisitNumber(computerName, conn.HospitalCode, time);
            try
            {
                if (!string.IsNullOrEmpty(vnNew))
                {
                    var systemSetting = new SharedSystemSetting();
                    systemSetting = systemSetting.GetSharedSystemSettingAll();
                    var checkGenKeyOvst = systemSetting.GetStatus("CheckGenKeyOvst");
                    var nhso = new SharedNhsoInsuranceLog();
                    nhso = nhso.GetNhsoInsuranceLogByHn(hn);
                    var config = new SharedOpdConfig();
                    config = config.GetHospiatal();
                    var sharedPatient = new SharedPatient();
                    sharedPatient = sharedPatient.GetSharedPatientByHn(hn);
                    var sharedKioskMenu = new SharedKioskMenu();
                    var oapp = new SharedOapp();
                    string roomCodeX = "";
                    string departmentCodeX = "";
                    string departmentNameX = "";
                    string comingType = "";
                    string qNumber = "";
                    // The insurance code from the patient's NHSO log is the default patient type.
                    // The appointment branch and a room rule below may replace it.
                    string pttype = nhso.InsuranceCode;
                    // Room and department come from exactly one source, in this priority: the
                    // appointment when oappId is given, otherwise the online queue, otherwise the
                    // kiosk menu.
                    if (!string.IsNullOrEmpty(oappId))
                    {
                        oapp = oapp.GetSharedOappByOappId(oappId);
                        // Hospital code 02807 always opens appointment visits in room "001"
                        // instead of the appointment's room.
                        roomCodeX = (conn.HospitalCode == "02807" ? "001" : oapp.RoomCode);
                        departmentCodeX = oapp.DepartmentCode;
                        departmentNameX = oapp.DepartmentName;
                        if (conn.HospitalCode == "10706")
                        {
                            comingType = "01";
                        }
                        else
                        {
                            comingType = "02";
                        }

                        sharedKioskMenu = sharedKioskMenu.GetKioskMenuByoomCode(roomCodeX);
                        var setting_right_appointment = systemSetting.GetStatus("right_appointment");
                        // The appointment's own patient type wins only for hospitals 10973 and
                        // 11379 or when the right_appointment setting is "1", and only if it is
                        // not empty.
                        if (conn.HospitalCode == "10973" || setting_right_appointment == "1" || conn.HospitalCode == "11379")
                        {
                            if (!string.IsNullOrEmpty(oapp.NextPttype)) { pttype = oapp.NextPttype; }
                        }
                    }
                    else if (!string.IsNullOrEmpty(onlineQueueId))
                    {
                        var objOnlinequeue = new SharedOnlineQueue();
                        var sharedOnlineQueue = objOnlinequeue.GetOnlineQueueByOnlineQueueId(onlineQueueId);
                        roomCodeX = sharedOnlineQueue.RoomCode;
                        departmentCodeX = sharedOnlineQueue.DepartmentCode;
                        departmentNameX = sharedOnlineQueue.DepartmentName;
                        if (conn.HospitalCode == "10706")
                        {
                            comingType = "01";
                        }
                        else
                        {
                            comingType = "02";
                        }
                        qNumber = sharedOnlineQueue.Qnumber;
                    }
                    else
                    {
                        sharedKioskMenu = sharedKioskMenu.GetKioskMenuByKioskMenuId(kioskMenuId);
                        roomCodeX = sharedKioskMenu.RoomCode;
                        departmentCodeX = sharedKioskMenu.DepartmentCode;
                        departmentNameX = sharedKioskMenu.DepartmentName;
                        // Coming type for kiosk visits: "13" for hospital 10806 in room 080, "24"
                        // for all of hospital 11070, otherwise the menu's value unless it is "0"
                        // or empty, and "01" as the fallback.
                        if (conn.HospitalCode == "10806" && roomCodeX == "080")
                        {
                            comingType = "13";
                        }
                        else if (conn.HospitalCode == "11070")
                        {
                            comingType = "24";
                        }
                        else if (sharedKioskMenu.ComingType != "0" && !string.IsNullOrEmpty(sharedKioskMenu.ComingType))
                        {
                            comingType = sharedKioskMenu.ComingType;
                        }
                        else
                        {
                            comingType = "01";
                        }
                        // For hospital 11379, visits to rooms 025, 014 or 040 keep patient type
                        // "35" when the patient's most recent visit used it.
                        if (conn.HospitalCode == "11379")
                        {
                            if (roomCodeX == "025" || roomCodeX == "014" || roomCodeX == "040")
                            {
                                var pttypeLastVisit = conn.HisSelectField(@"SELECT o.pttype FROM ovst o where o.hn = '" + EscapeSql(hn) + @"' order by o.vstdate DESC limit 1;", "pttype");
                                if (pttypeLastVisit == "35") { pttype = pttypeLastVisit; }
                            }
                        }
                    }
                    roomCode = roomCodeX;
                    var sharedRoom = new SharedRoom();
                    sharedRoom = sharedRoom.GetRoomByRoomCode(roomCodeX);
                    string categoryNameX = sharedRoom.CategoryName;
                    string erPriorityId = priorityId;
                    string queuePriorityId = priorityId;
                    // In an ER room the ordinary queue priority is forced to "0" and the ER queue
                    // gets the caller's priority, defaulting to "5". Elsewhere an empty priority
                    // becomes "0". So "" in an ER room yields queue "0" and ER "5".
                    if (sharedRoom.ErRoom == "True")
                    {
                        queuePriorityId = "0";
                        if (string.IsNullOrEmpty(erPriorityId)) { erPriorityId = "5"; }
                    }
                    else if (string.IsNullOrEmpty(queuePriorityId))
                    {
                        queuePriorityId = "0";
                    }

                    //เก็บ VN ที่ออกเพื่อส่งไปพิมพ์บัตรคิวที่หลัง (สำหรับเครื่องที่ไม่สามารถ Print ใน Kisok ได้)
                    var sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
                    // The row uses the same room and queue priority that the ovst row stores
                    // below, so GetSharedOvstsOpdQueue will not list this visit again under that
                    // room and priority.
                    sharedMivolioTrackOvst.InsertMivolioTrackOvst(vnNew, roomCodeX, queuePriorityId);

                    // The registering user is the configured one, unless kiosk login is enabled;
                    // then the user logged in on this computer is used.
                    string uId = systemSetting.RegistUser;
                    if (systemSetting.KioskLogin == "1")
                    {
                        var sharedKioskLogin = new SharedKioskLogin();
                        uId = sharedKioskLogin.GetUserNameLoginKiosk(computerName);
                    }
                    string registRoom = systemSetting.RegistRoom;
                    string vstGuId = conn.GetUuId();
                    string ovstost = "00";
                    string vDateUs = conn.GetNowUsDbHis();
                    string vDate = conn.GetCurDateUsDbHis();
                    string vTime = conn.GetCurTimeDbHis();
                    // A 12-character number ends in HHmmss, so the visit time is taken from it to
                    // keep both consistent: "670305140709" gives "14:07:09". Hospital 10706 is
                    // excluded because its number ends in a counter. Otherwise the database time
                    // is used.
                    if (vnNew.Length == 12)
                    {
                        if (conn.HospitalCode != "10706")
                        {
                            vTime = vnNew.Substring(6, 2).ToString() + ":" + vnNew.Substring(8, 2).ToString() + ":" + vnNew.Substring(10, 2).ToString();
                        }
                    }

                    var serial = new SharedSerial();
                    string _sDate = conn.GetDateThyyMMdd();
                    string oQueue = "";
                    // Under OPD system "2", online-queue visits keep their online queue number.
                    // All other visits draw the next value of a daily serial keyed "ovst-q-" plus
                    // the date.
                    if (systemSetting.OpdSystemId == "2")
                    {
                        if (!string.IsNullOrEmpty(onlineQueueId))
                        {
                            oQueue = qNumber;
                        }
                        else
                        {
                            oQueue = serial.GetSerialNumber("ovst-q-" + _sDate, computerName);
                        }
                    }
                    else
                    {
                        oQueue = serial.GetSerialNumber("ovst-q-" + _sDate, computerName);
                    }

                    // The department queue number is a separate daily serial per room.
                    string depQueue = serial.GetSerialNumber("ovst-dep-q-" + roomCodeX + "-" + _sDate, computerName);
                    var svt = new SharedVisitType();
                    string visitType = svt.GetVisitTypeInTime();

                    // oqueue, main_dep_queue and pt_priority are inserted unquoted, so they must
                    // be numeric text. cur_dep and main_dep both start as the chosen room, and
                    // last_dep is the registration room.
                    conn.InsertTableHis("INSERT INTO ovst(hos_guid, vn, hn, vstdate, vsttime, hospmain, hospsub, oqueue, ovstist, ovstost, pttype, pttypeno, spclty," +
                        "hcode, cur_dep, cur_dep_busy, last_dep, cur_dep_time,pt_subtype, main_dep, main_dep_queue, visit_type, node_id,waiting, has_insurance, staff, pt_priority) " +
                        "VALUES('" + vstGuId + "','" + vnNew + "','" + EscapeSql(hn) + "','" + vDate + "','" + vTime + "','" + nhso.HospitalMain + "','" + nhso.HospitalSub + "'," + oQueue + ",'" + comingType + "','" + ovstost + "','" + pttype + "','" + nhso.CardId + "','" + departmentCodeX + "','" + config.HospitalCode + "','" + roomCodeX + "','N','" + registRoom + "','" + vTime + "',0,'" + roomCodeX + "'," + depQueue + ",'" + visitType + "','','Y','N','" + uId + "'," + queuePriorityId + ");", computerName);
                    var sharedGenOvstKey = new SharedGenOvstKey();
                    // When the CheckGenKeyOvst setting is "1", a generated key is written into the
                    // row just inserted.
                    if (checkGenKeyOvst == "1")
                    {
                        string ovstKey = sharedGenOvstKey.GenKey(vnNew, computerName);
                        conn.InsertTableHis("UPDATE ovst SET ovst_key='" + ovstKey + "' WHERE vn='" + vnNew + "'; ", computerName);
                    }

                    // The dependent rows are written only after re-reading the visit confirms the
                    // ovst insert landed; otherwise the method returns the save-failed message.
                    if (!string.IsNullOrEmpty(GetVnByVn(vnNew)))
                    {
                        if (!string.IsNullOrEmpty(oappId))
                        {
                            //ผูกการนัดกับ clinic
                            var sharedVnInsert = new SharedVnInsert();
                            sharedVnInsert.InsertVnInsert(vnNew, oapp.Clinic, computerName);
                        }
                        //PttypeHistory
                        var sharedPtypeHistory = new SharedPttypeHistory();
                        sharedPtypeHistory.InsertPttypeHistory(hn, nhso.ExpireDate, nhso.HospitalMain, nhso.HospitalSub, pttype, nhso.CardId, nhso.StartDate, computerName);
                        //PttypeNo
                        var sharedPttypeNo = new SharedPttypeNo();
                        sharedPttypeNo.Insert(computerName, hn, pttype, nhso.ExpireDate, nhso.CardId, nhso.StartDate, nhso.HospitalMain, nhso.HospitalSub, nhso.InsuranceCodeCheck);
                        //PtDepart
                        var sharedPtDepart = new SharedPtDepart();
                        sharedPtDepart.InsertPtDepart(vnNew, hn, roomCodeX, vTime, registRoom, uId, vDate, computerName);
                        //ServiceTime
                        var sharedServiceTime = new SharedServiceTime();
                        sharedServiceTime.InsertSharedServiceTime(vnNew, hn, vDate, vTime, uId, vDateUs, registRoom, computerName);
                        if (systemSetting.HosxpVersion == "4" || conn.StatusDbPostgreSql == true)
                        {
                            var sharedOpitemrece = new SharedOpitemrece();
                            sharedOpitemrece.CheckInsertHosxpVersion4(pttype, vnNew, hn, config.HospitalCode, roomCodeX, uId, vDate, vTime, computerName);
                        }
                        else
                        {
                            var sharedOpitemrece = new SharedOpitemrece();
                            sharedOpitemrece.CheckInsertHosxpVersion3(pttype, vnNew, hn, config.HospitalCode, roomCodeX, uId, vDate, vTime, computerName, departmentCodeX, kioskMenuId);
                        }
                        //VisitPttype
                        var sharedVisitPttype = new SharedVisitPttype();
                        sharedVisitPttype.InsertVisitPttype(vnNew, pttype, nhso.StartDate, nhso.ExpireDate, nhso.HospitalMain, nhso.HospitalSub, nhso.CardId, computerName, sharedPatient.Cid);
                        //OvstFinance
                        var sharedOvstFinance = new SharedOvstFinance();
                        sharedOvstFinance.InsertOvstFinance(vnNew, pttype, computerName);
                        //OpdRegistSendlist 
                        var sharedOpdRegistSendlist = new SharedOpdRegistSendlist();
                        sharedOpdRegistSendlist.InsertOpdRegistSendList(computerName, vnNew, uId, roomCodeX, vDateUs, departmentCodeX, registRoom);
                        //OpdScreen
                        var sharedOpdScreen = new SharedOpdScreen();
                        sharedOpdScreen.InsertOpdScreen(vnNew, hn, vDate, vTime, computerName, walkId);
                        if (config.HospitalCode == "11297" || config.HospitalCode == "11229" || config.HospitalCode == "11631" || config.HospitalCode == "27979" || config.HospitalCode == "11176")
                        {
                            var sharedOpdRent = new SharedOpdRent();
                            sharedOpdRent.InsertOpdRent(hn, vnNew, vDate, vTime, roomCodeX, uId, computerName);
                        }
                        if (config.HospitalCode == "11103")
                        {
                            if (roomCodeX == "008" || roomCodeX == "021")
                            {
                                var sharedOpdRent = new SharedOpdRent();
                                sharedOpdRent.InsertOpdRent(hn, vnNew, vDate, vTime, roomCodeX, uId, computerName);
                            }
                        }
                        // The admit status update runs on the patient object loaded at the start.
                        sharedPatient.UpdateStatusAdmit(hn, computerName);
                        //visit_name
                        var sharedVisitName = new SharedVisitName();
                        sharedVisitName.InsertVisitName(vnNew, hn, sharedPatient.Fullname, computerName);
                        var sharedDataSynchronize = new SharedDataSynchronize();
                        sharedDataSynchronize.InsertDataSynchronize(vnNew, sharedPatient.Cid, vDate, computerName);
                        if (!string.IsNullOrEmpty(oappId))
                        {
                            oapp.UpdatePatientVisit(oappId, vnNew, computerName);
                            var sharedClinicVisit = new SharedClinicVisit();
                            sharedClinicVisit.InsertClinicVisit(hn, vnNew, computerName);
                        }
                        else if (string.IsNullOrEmpty(oappId) && sharedKioskMenu.OpenRegisterClinic == true)
                        {
                            var sharedClinicVisit = new SharedClinicVisit();
                            sharedClinicVisit.InsertClinicVisit(hn, vnNew, computerName);
                        }
                        var sharedVnStat = new SharedVnStat();
                        sharedVnStat.InsertVnStat(vnNew, hn, pttype, departmentCodeX, vDate, config.HospitalCode, nhso.HospitalMain, nhso.HospitalSub, nhso.CardId, nhso.ExpireDate, nhso.StartDate, computerName, nhso.InsuranceInProvince);
                        var sharedIncOpdStat = new SharedIncOpdStat();
                        sharedIncOpdStat.InsertIncOpdStat(vnNew, hn, vDate, nhso.InsuranceCode, computerName);
                        var sharedKskLog = new SharedKskLog();
                        sharedKskLog.InsertKskLog(hn, vnNew, vDateUs, uId, computerName);
                        // Lab and x-ray orders are created from the appointment only when there is
                        // one and the hospital is not 14138. The returned ids replace the "0"
                        // defaults written to the kiosk log.
                        if (config.HospitalCode != "14138")
                        {
                            if (!string.IsNullOrEmpty(oappId))
                            {
                                // เพิ่มแลป
                                var sharedLabHead = new SharedLabHead();
                                labHeadId = sharedLabHead.InsertLab(hn, vnNew, computerName, vDate, vTime, roomCodeX, departmentCodeX, pttype, config.HospitalCode, uId, oappId);
                                //เพิ่มเอ็กเรย์
                                var sharedXrayHead = new SharedXrayHead();
                                xrayHeadId = sharedXrayHead.InsertXrayHead(computerName, oappId, vnNew, hn, vDate, vTime, pttype, departmentCodeX, departmentNameX, roomCodeX, config.HospitalCode, uId);
                            }
                        }

                        var sharedPatientStat = new SharedPatientStat();
                        sharedPatientStat.InsertPatientStat(hn, vnNew, computerName);
                        var sharedOvstSeq = new SharedOvstSeq();
                        sharedOvstSeq.InsertOvstSeq(computerName, hn, vnNew, vDateUs, vDate, roomCodeX, nhso.HospitalMain, nhso.InsuranceName, registRoom);
                        // PostgreSQL installations get service-time rows; the other database gets
                        // a vn_stat signature row instead.
                        if (conn.StatusDbPostgreSql == true)
                        {
                            var sharedOvstServiceTime = new SharedOvstServiceTime();
                            sharedOvstServiceTime.InsertOvstServiceTime(computerName, vnNew, roomCodeX, vDate, vDateUs);
                            var sharedOvstServiceTimeUni = new SharedOvstServiceTimeUni();
                            sharedOvstServiceTimeUni.InsertOvstServiceTimeUni(computerName, vnNew, vDate);
                        }
                        else
                        {
                            var sharedVnStatSignature = new SharedVnStatSignature();
                            sharedVnStatSignature.InsertVnStatSignature(vnNew, computerName);
                        }
                        var sharedPatientUp = new SharedPatient();
                        sharedPatientUp.UpdatePname(hn, computerName);
                        // Releases the number reserved by GetVisitNumber; hospital 11102 never
                        // reserves one there, so it has nothing to delete.
                        if (conn.HospitalCode != "11102")
                        {
                            var sharedVnLock = new SharedVnLock();
                            sharedVnLock.DeleteVnLockByVn(vnNew, computerName);
                        }
                        // The patient is reloaded after UpdatePname, so the queue row is built
                        // from the patient as it stands after that update.
                        sharedPatient = sharedPatient.GetSharedPatientByHn(hn);
                        var sharedOpdQueue = new SharedOpdQueue();
                        sharedOpdQueue.InsertOpdQueue(vnNew, hn, roomCodeX, sharedPatient.Cid, sharedPatient.Pname, sharedPatient.Fname, sharedPatient.Lname, sharedPatient.Sex, queuePriorityId, vDate, vTime, categoryNameX, oQueue, walkId, oappId, categoryNameDental);
                        // ER rooms also get an ER queue entry built from the queue row just
                        // created. It carries the ER priority rather than the forced "0".
                        if (sharedRoom.ErRoom == "True")
                        {
                            sharedOpdQueue = sharedOpdQueue.GetSharedOpdQueueByVnAndRoomCode(vnNew, roomCodeX);
                            if (!string.IsNullOrEmpty(sharedOpdQueue.Vn))
                            {
                                var sharedErQueue = new SharedErQueue();
                                sharedErQueue.InsertSharedErQueue(sharedOpdQueue.Vn, sharedOpdQueue.Hn, sharedOpdQueue.RoomCode, sharedOpdQueue.CategoryName, sharedOpdQueue.Qnumber, sharedOpdQueue.Cid, sharedOpdQueue.Pname, sharedOpdQueue.Fname, sharedOpdQueue.Lname, sharedOpdQueue.Sex, sharedOpdQueue.VisitTime, erPriorityId);
                            }
                        }
                        // For hospital 10699 an appointment visit also gets a second queue row in
                        // the room mapped from the diagnosis room, when a mapping exists. The oapp
                        // and dental fields are left empty.
                        if (conn.HospitalCode == "10699" && !string.IsNullOrEmpty(oappId))
                        {
                            //แยกคิว SC
                            var sharedRoomMap = new SharedRoomMap();
                            sharedRoomMap = sharedRoomMap.GetRoomScByRoomDiag(roomCodeX);
                            if (!string.IsNullOrEmpty(sharedRoomMap.RoomSc))
                            {
                                sharedOpdQueue.InsertOpdQueue(vnNew, hn, sharedRoomMap.RoomSc, sharedPatient.Cid, sharedPatient.Pname, sharedPatient.Fname, sharedPatient.Lname, sharedPatient.Sex, queuePriorityId, vDate, vTime, sharedRoomMap.CategoryName, oQueue, walkId, "", "");
                            }
                        }
                    }
                    else
                    {
                        output = "บันทึก Visit ไม่สำเร็จ";
                    }
                }
                else
                {
                    output = "ไม่สามารถออกเลข vn ได้";
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // The exception message becomes the return value, so callers see a non-empty
                // string as failure.
                output = ex.Message;
            }
            ksk.InsertKioskLogPatient(hn, vnNew, roomCode, kioskMenuId, output, labHeadId, xrayHeadId, computerName);
            return output;
        }

        /// <summary>
        /// Adds a queue entry in another room for an existing visit, reusing the visit's date, time
        /// and main queue number. ER rooms get the same priority rules and ER entry as in
        /// InsertOpenVisit. The return value is always empty; errors are only logged.
        /// </summary>
        public string InsertQueueSlot(string vn, string hn, string roomCode, string priorityId, string categoryName, string categoryNameDental, string oappId, string computerName)
        {
            try
            {
                string output = "";
                string labHeadId = "0";
                string xrayHeadId = "0";
                if (!string.IsNullOrEmpty(vn))
                {
                    var sharedPatient = new SharedPatient();
                    var sharedOvst = new SharedOvst();
                    sharedOvst = sharedOvst.GetSharedOvstByVn(vn);
                    var sharedRoom = new SharedRoom();
                    var shared = sharedRoom.GetRoomByRoomCode(roomCode);
                    string erPriorityId = priorityId;
                    string queuePriorityId = priorityId;
                    if (shared.ErRoom == "True")
                    {
                        queuePriorityId = "0";
                        if (string.IsNullOrEmpty(erPriorityId)) { erPriorityId = "5"; }
                    }
                    else if (string.IsNullOrEmpty(queuePriorityId))
                    {
                        queuePriorityId = "0";
                    }

                    sharedPatient = sharedPatient.GetSharedPatientByHn(hn);
                    // The room code is kept as the log's result text; the kiosk log row is written
                    // only when vn is given.
                    output = roomCode;
                    var sharedOpdQueue = new SharedOpdQueue();
                    sharedOpdQueue.InsertOpdQueue(vn, hn, roomCode, sharedPatient.Cid, sharedPatient.Pname, sharedPatient.Fname, sharedPatient.Lname, sharedPatient.Sex, queuePriorityId, sharedOvst.VstDate, sharedOvst.vstTime, categoryName, sharedOvst.Oqueue, "", oappId, categoryNameDental);
                    if (shared.ErRoom == "True")
                    {
                        sharedOpdQueue = sharedOpdQueue.GetSharedOpdQueueByVnAndRoomCode(vn, roomCode);
                        if (!string.IsNullOrEmpty(sharedOpdQueue.Vn))
                        {
                            var sharedErQueue = new SharedErQueue();
                            sharedErQueue.InsertSharedErQueue(sharedOpdQueue.Vn, sharedOpdQueue.Hn, sharedOpdQueue.RoomCode, sharedOpdQueue.CategoryName, sharedOpdQueue.Qnumber, sharedOpdQueue.Cid, sharedOpdQueue.Pname, sharedOpdQueue.Fname, sharedOpdQueue.Lname, sharedOpdQueue.Sex, sharedOpdQueue.VisitTime, erPriorityId);
                        }
                    }
                    var kioskLogPatient = new SharedKioskLogPatient();
                    kioskLogPatient.InsertKioskLogPatient(hn, vn, output, "", "", labHeadId, xrayHeadId, computerName);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return "";
        }

        /// <summary>
        /// Queues the patient's ovstist '02' visit of today in that visit's current room. If an
        /// appointment id is passed, lab and x-ray orders are added first. The priority is passed
        /// as given, without the ER handling. The return value is always empty.
        /// </summary>
        public string InsertQueue(string hn, string oappId, string priorityId, string computerName)
        {
            try
            {
                string roomCode = "";
                string labHeadId = "0";
                string xrayHeadId = "0";
                string vnNew = "";
                if (!string.IsNullOrEmpty(hn))
                {
                    var sharedPatient = new SharedPatient();
                    sharedPatient = sharedPatient.GetSharedPatientByHn(hn);
                    string _vn = GetVnByHn(sharedPatient.Hn);
                    if (!string.IsNullOrEmpty(_vn))
                    {
                        vnNew = _vn;
                        var sharedOvst = GetSharedOvstByVn(_vn);
                        roomCode = sharedOvst.CurDep;
                        var sharedRoom = new SharedRoom();
                        sharedRoom = sharedRoom.GetRoomByRoomCode(sharedOvst.CurDep);

                        if (!string.IsNullOrEmpty(oappId))
                        {
                            // เพิ่มแลป
                            var sharedLabHead = new SharedLabHead();
                            labHeadId = sharedLabHead.InsertLab(hn, _vn, computerName, sharedOvst.VstDate, sharedOvst.VstTime, sharedOvst.CurDep, sharedOvst.DepartmentCode, sharedOvst.Pttype, conn.HospitalCode, sharedOvst.Staff, oappId);
                            //เพิ่มเอ็กเรย์
                            var sharedXrayHead = new SharedXrayHead();
                            xrayHeadId = sharedXrayHead.InsertXrayHead(computerName, oappId, _vn, hn, sharedOvst.VstDate, sharedOvst.VstTime, sharedOvst.Pttype, sharedOvst.DepartmentCode, sharedOvst.DepartmentName, sharedOvst.CurDep, conn.HospitalCode, sharedOvst.Staff);
                        }
                        var sharedOpdQueue = new SharedOpdQueue();
                        sharedOpdQueue.InsertOpdQueue(_vn, sharedPatient.Hn, sharedOvst.CurDep, sharedPatient.Cid, sharedPatient.Pname, sharedPatient.Fname, sharedPatient.Lname, sharedPatient.Sex, priorityId, sharedOvst.VstDate, sharedOvst.vstTime, sharedRoom.CategoryName, sharedOvst.Oqueue, "", oappId, "");
                    }
                }
                // The kiosk log is written even when no visit was found, with empty vn and room
                // and "0" ids.
                var kioskLogPatient = new SharedKioskLogPatient();
                kioskLogPatient.InsertKioskLogPatient(hn, vnNew, roomCode, "", "", labHeadId, xrayHeadId, computerName);
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return "";
        }

        /// <summary>
        /// Changes the visit's priority and records the same SQL statement in the replicate log
        /// under "MIVOLIO". This also changes how the visit matches tracking rows in
        /// GetSharedOvstsOpdQueue.
        /// </summary>
        public void UpdatePtPriority(string vn, string ptPriority)
        {
            string sql = @"UPDATE ovst SET pt_priority='" + ptPriority + "' WHERE vn='" + vn + "'; ";
            conn.HisSqlCommand(sql);
            var sharedReplicateLog = new SharedReplicateLog();
            sharedReplicateLog.InsertReplicatelog(sql, "MIVOLIO");

        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a quoted SQL literal:
        /// O'Brien becomes O''Brien and a\b becomes a\\b. A null passes through as null, which
        /// concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Sets every NULL priority of today's visits to 0, which lets them match tracking rows in
        /// GetSharedOvstsOpdQueue; CONCAT returns NULL when any part is NULL.
        /// </summary>
        public void UpdatePtPriorityAll()
        {
            string sql = @"UPDATE ovst SET pt_priority='0' WHERE pt_priority IS NULL AND vstdate=CURDATE();";
            conn.HisSqlCommand(sql);
        }
    }
}
