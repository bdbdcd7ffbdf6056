/*
 * Reads appointment rows from the HIS `oapp` table and records that a booked patient has arrived.
 * Every query method builds its SQL by joining escaped arguments into a string and runs it through
 * `conn`. It copies the columns it needs into fresh `SharedOapp` objects, so the class is both the
 * data row and its own data-access helper. Lookups of today's bookings keep only rows whose
 * `patient_visit` is not 'Y'. `UpdatePatientVisit` sets that flag and `visit_vn`, after which
 * those lookups and `CountOapp` skip the row and `GetOappByVn` finds it. The queue methods pair
 * today's bookings with today's visits in `ovst`.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedOapp
    {
        /// <summary>
        /// Each instance has its own connection helper, and every query overwrites `conn.dataSql`
        /// before the following loop reads it.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private string vn { get; set; }
        private string hn { get; set; }
        private string oappId { get; set; }
        private string roomCode { get; set; }
        private string roomName { get; set; }
        private string nextDate { get; set; }
        private string nextTime { get; set; }
        private string doctor { get; set; }
        private string doctorName { get; set; }
        private string clinic { get; set; }
        private string clinicName { get; set; }
        private string departmentCode { get; set; }
        private string departmentName { get; set; }
        private string contactPoint { get; set; }
        private string note1 { get; set; }
        private string note2 { get; set; }
        private string appCause { get; set; }
        private string qNo { get; set; }
        private string qDoctor { get; set; }
        private string visitVn { get; set; }
        private string timeEnd { get; set; }
        private string fallName { get; set; }
        private string nextPttype { get; set; }
        private string countQueueApm { get; set; }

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

        public string OappId
        {
            get { return oappId; }
            set { oappId = value; }
        }

        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }

        public string NextTime
        {
            get { return nextTime; }
            set { nextTime = value; }
        }

        public string Doctor
        {
            get { return doctor; }
            set { doctor = value; }
        }

        public string DoctorName
        {
            get { return doctorName; }
            set { doctorName = value; }
        }

        public string Clinic
        {
            get { return clinic; }
            set { clinic = value; }
        }

        public string ClinicName
        {
            get { return clinicName; }
            set { clinicName = value; }
        }

        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }

        public string DepartmentCode
        {
            get { return departmentCode; }
            set { departmentCode = value; }
        }

        public string NextDate
        {
            get { return nextDate; }
            set { nextDate = value; }
        }

        public string ContactPoint
        {
            get { return contactPoint; }
            set { contactPoint = value; }
        }

        public string Note1
        {
            get { return note1; }
            set { note1 = value; }
        }

        public string Note2
        {
            get { return note2; }
            set { note2 = value; }
        }

        public string AppCause
        {
            get { return appCause; }
            set { appCause = value; }
        }

        public string QNo
        {
            get { return qNo; }
            set { qNo = value; }
        }

        public string QDoctor
        {
            get { return qDoctor; }
            set { qDoctor = value; }
        }

        public string VisitVn
        {
            get { return visitVn; }
            set { visitVn = value; }
        }

        public string TimeEnd
        {
            get { return timeEnd; }
            set { timeEnd = value; }
        }

        public string NextPttype
        {
            get { return nextPttype; }
            set { nextPttype = value; }
        }

        public string CountQueueApm
        {
            get { return countQueueApm; }
            set { countQueueApm = value; }
        }

        /// <summary>
        /// Returns today's unvisited appointment for the given hn. The loop overwrites one object,
        /// so with several rows the last one returned wins; the query has no ORDER BY, so which row
        /// that is is not fixed. With no rows every property stays null.
        /// </summary>
        public SharedOapp GetSharedOappByHn(string hn)
        {
            SharedOapp item = new SharedOapp();
            try
            {
                // `nextdate_` is formatted in SQL as year-month-day text, so `NextDate` gets that
                // text instead of the `DateTime.ToString` form of the raw column.
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.*, DATE_FORMAT(o.nextdate,'%Y-%m-%d') AS nextdate_ FROM oapp o WHERE o.hn='" + EscapeSql(hn) + "' AND o.nextdate=CURDATE() AND (o.patient_visit IS NULL OR o.patient_visit != 'Y');");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.OappId = row["oapp_id"].ToString();
                    item.Hn = row["hn"].ToString();
                    item.Vn = row["vn"].ToString();
                    item.NextDate = row["nextdate_"].ToString();
                    item.NextTime = row["nexttime"].ToString();
                    item.TimeEnd = row["nexttime_end"].ToString();
                    item.RoomCode = row["depcode"].ToString();
                    item.NextPttype = row["next_pttype"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller gets whatever was filled before
                // the failure, possibly an empty object.
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        /// <summary>
        /// Loads one appointment by id with doctor, clinic and room names. Department code and name
        /// are taken from the room lookup rather than from the `spclty` columns the query also
        /// selects.
        /// </summary>
        public SharedOapp GetSharedOappByOappId(string oappId)
        {
            SharedOapp item = new SharedOapp();
            try
            {
                SharedClass.MivoLio.SharedRoom sharedRoom = new MivoLio.SharedRoom();
                // The INNER JOIN on `kskdepartment` drops an appointment whose depcode has no
                // department row, and the method then returns an empty object.
                conn.dataSql = conn.HisGetDataSql(@"SELECT o.*,k.department,d.name AS doctor_name,c.name AS clinic_name,s.name AS department_name,s.spclty AS department_code ,DATE_FORMAT(o.nextdate,'%Y-%m-%d') AS nextdate_ FROM oapp o INNER JOIN kskdepartment k ON k.depcode=o.depcode LEFT JOIN spclty s ON s.spclty=k.spclty LEFT JOIN doctor d ON d.code=o.doctor LEFT JOIN clinic c ON c.clinic=o.clinic WHERE o.oapp_id='" + EscapeSql(oappId) + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.OappId = row["oapp_id"].ToString();
                    item.Hn = row["hn"].ToString();
                    item.Vn = row["vn"].ToString();
                    item.Clinic = row["clinic"].ToString();
                    item.RoomCode = row["depcode"].ToString();
                    item.RoomName = row["department"].ToString();
                    item.NextTime = row["nexttime"].ToString();
                    item.NextDate = row["nextdate_"].ToString();
                    item.Doctor = row["doctor"].ToString();
                    item.DoctorName = row["doctor_name"].ToString();
                    item.ClinicName = row["clinic_name"].ToString();

                    // `sharedRoom` is replaced by the object `GetRoomByRoomCode` returns, so a
                    // later row's lookup is called on that returned object.
                    sharedRoom = sharedRoom.GetRoomByRoomCode(row["depcode"].ToString());

                    item.DepartmentCode = sharedRoom.DepartmentCode;
                    item.DepartmentName = sharedRoom.DepartmentName;
                    item.NextPttype = row["next_pttype"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        /// <summary>
        /// Finds the appointment that a visit came from, matching `visit_vn` with
        /// `patient_visit`='Y'. This is the pair of values `UpdatePatientVisit` writes.
        /// </summary>
        public SharedOapp GetOappByVn(string vn)
        {
            SharedOapp item = new SharedOapp();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.*,d.name AS doctor_name,DATE_FORMAT(o.nextdate,'%Y-%m-%d') AS nextdate_ 
                    FROM oapp o 
                    LEFT JOIN doctor d ON d.code=o.doctor 
                    WHERE o.visit_vn='" + EscapeSql(vn) + @"' AND o.patient_visit='Y'; 
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.OappId = row["oapp_id"].ToString();
                    item.Hn = row["hn"].ToString();
                    item.Vn = row["vn"].ToString();
                    item.DoctorName = row["doctor_name"].ToString();
                    item.NextDate = row["nextdate_"].ToString();
                    item.RoomCode = row["depcode"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        /// <summary>
        /// Lists all of today's unvisited appointments for an hn, ordered by `oapp_id`. The LEFT
        /// JOINs keep rows with no matching department, doctor or clinic; the missing names read as
        /// empty strings because `DBNull.ToString()` returns "".
        /// </summary>
        public List<SharedOapp> GetSharedOappsAllByHn(string hn)
        {
            List<SharedOapp> items = new List<SharedOapp>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.*,k.department,d.name AS doctor_name,
                    c.name AS clinic_name 
                    FROM oapp o 
                    LEFT JOIN kskdepartment k ON k.depcode=o.depcode 
                    LEFT JOIN doctor d ON d.code=o.doctor 
                    LEFT JOIN clinic c ON c.clinic=o.clinic 
                    WHERE o.hn='" + EscapeSql(hn) + @"' AND o.nextdate=CURDATE() AND (o.patient_visit IS NULL OR o.patient_visit != 'Y') 
                    ORDER BY o.oapp_id;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    items.Add(new SharedOapp()
                    {
                        OappId = row["oapp_id"].ToString(),
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        RoomCode = ((conn.HospitalCode == "02807") ? "001" : row["depcode"].ToString()),
                        RoomName = ((conn.HospitalCode == "02807") ? "จุดซักประวัติผู้ป่วยนอก" : row["department"].ToString()),
                        NextTime = row["nexttime"].ToString(),
                        Doctor = row["doctor"].ToString(),
                        DoctorName = row["doctor_name"].ToString(),
                        Clinic = row["clinic"].ToString(),
                        ClinicName = row["clinic_name"].ToString(),
                        NextPttype = row["next_pttype"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return items;
        }

        /// <summary>
        /// Lists today's and later appointments for every hn whose patient row carries this cid,
        /// ordered by date then time. Date and time are formatted in SQL, the time as
        /// hours:minutes:seconds.
        /// </summary>
        public List<SharedOapp> GetOappsByCid(string cid)
        {
            List<SharedOapp> items = new List<SharedOapp>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.*,
                    DATE_FORMAT(o.nextdate,'%Y-%m-%d') AS _nextdate ,
                    TIME_FORMAT(o.nexttime,'%H:%i:%s') AS _nexttime,
                    d.name AS doctor_name, c.name AS clinic_name, s.name AS department_name 
                    FROM oapp o 
                    INNER JOIN patient p ON p.hn=o.hn 
                    LEFT JOIN doctor d ON d.code=o.doctor 
                    LEFT JOIN clinic c ON c.clinic=o.clinic 
                    LEFT JOIN spclty s ON s.spclty=o.spclty 
                    WHERE p.cid='" + EscapeSql(cid) + @"' AND o.nextdate >=CURDATE() 
                    ORDER BY o.nextdate ,o.nexttime; 
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    items.Add(new SharedOapp()
                    {
                        Hn = row["hn"].ToString(),
                        NextDate = row["_nextdate"].ToString(),
                        DoctorName = row["doctor_name"].ToString(),
                        ClinicName = row["clinic_name"].ToString(),
                        DepartmentName = row["department_name"].ToString(),
                        ContactPoint = row["contact_point"].ToString(),
                        Note1 = row["note1"].ToString(),
                        Note2 = row["note2"].ToString(),
                        AppCause = row["app_cause"].ToString(),
                        NextTime = row["_nexttime"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return items;
        }

        /// <summary>
        /// Despite its name this also writes. For each of today's appointments matched to the
        /// visit, it pushes the queue label to `UpdateQueueHisStatus`, and the returned object
        /// holds the last row's values.
        /// </summary>
        public SharedOapp GetQueueTypeByVn(string vn)
        {
            SharedOapp item = new SharedOapp();
            SharedClass.MivoLio.SharedMivolioTrackOvst sharedMivolioTrackOvst = new MivoLio.SharedMivolioTrackOvst();
            try
            {
                // The join pairs the visit with any appointment of the same hn where both the
                // visit date and the appointment date are today.
                conn.dataSql = conn.HisGetDataSql(@"SELECT a.*,o.vn 
                    FROM oapp a 
                    INNER JOIN ovst o ON o.hn=a.hn AND o.vstdate=CURDATE()
                    WHERE o.vn='" + EscapeSql(vn) + @"' AND a.nextdate=CURDATE();
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.OappId = row["oapp_id"].ToString();
                    item.Vn = row["vn"].ToString();
                    item.QNo = row["q_no"].ToString();
                    item.QDoctor = row["q_doctor"].ToString();

                    // The label is the doctor queue, a hyphen, then the queue number; for example
                    // `q_doctor` "A" and `q_no` "12" give "A-12".
                    string queueType = row["q_doctor"].ToString() + "-" + row["q_no"].ToString();
                    sharedMivolioTrackOvst.UpdateQueueHisStatus(row["vn"].ToString(), queueType);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        /// <summary>
        /// Lists today's queued appointments whose today's visit is not yet flagged
        /// `update_queue_his`='1' in `mivolio_track_ovst`. These are the visits that still need
        /// their queue label sent, which `GetQueueTypeByVn` does per vn.
        /// </summary>
        public List<SharedOapp> GetQueueQuamedor()
        {
            List<SharedOapp> list = new List<SharedOapp>();
            try
            {
                // A patient with several visits today yields one row per visit, each with its own
                // `_vn` stored in `VisitVn`.
                conn.dataSql = conn.HisGetDataSql(@"SELECT a.*,o.vn AS _vn
                    FROM oapp a 
                    INNER JOIN ovst o ON o.hn=a.hn AND o.vstdate=CURDATE()
                    WHERE a.nextdate=CURDATE() AND a.q_no IS NOT NULL 
                    AND o.vn NOT IN(SELECT t.vn FROM mivolio_track_ovst t WHERE t.update_queue_his='1');
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOapp()
                    {
                        OappId = row["oapp_id"].ToString(),
                        VisitVn = row["_vn"].ToString(),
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
            return list;
        }

        /// <summary>
        /// Matches on `o.vn`, not `visit_vn` as `GetOappByVn` does, and also requires
        /// `patient_visit`='Y'. `DepartmentName` and `RoomName` are both filled from the same
        /// `departmentname` column.
        /// </summary>
        public SharedOapp GetSharedOappByVn(string vn)
        {
            SharedOapp item = new SharedOapp();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.*,d.name AS doctor_name
                    FROM oapp o 
                    LEFT JOIN doctor d ON d.code=o.doctor 
                    WHERE o.vn='" + EscapeSql(vn) + @"' AND o.patient_visit='Y'; 
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.OappId = row["oapp_id"].ToString();
                    item.Hn = row["hn"].ToString();
                    item.Vn = row["vn"].ToString();
                    item.DoctorName = row["doctor_name"].ToString();
                    item.DepartmentName = row["departmentname"].ToString();
                    item.AppCause = row["app_cause"].ToString();
                    item.ContactPoint = row["contact_point"].ToString();
                    item.RoomName = row["departmentname"].ToString();
                    item.RoomCode = row["depcode"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        /// <summary>
        /// Same lookup by `o.vn` but with no `patient_visit` filter, and it also fills `NextDate`.
        /// </summary>
        public SharedOapp GetSharedSlotOappByVn(string vn)
        {
            SharedOapp item = new SharedOapp();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT o.*,d.name AS doctor_name,DATE_FORMAT(o.nextdate,'%Y-%m-%d') AS nextdate_ 
                    FROM oapp o 
                    LEFT JOIN doctor d ON d.code=o.doctor 
                    WHERE o.vn='" + EscapeSql(vn) + @"'; 
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.OappId = row["oapp_id"].ToString();
                    item.Hn = row["hn"].ToString();
                    item.Vn = row["vn"].ToString();
                    item.DoctorName = row["doctor_name"].ToString();
                    item.AppCause = row["app_cause"].ToString();
                    item.ContactPoint = row["contact_point"].ToString();
                    item.NextDate = row["nextdate_"].ToString();
                    item.RoomCode = row["depcode"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return item;
        }

        public string GetRoomCodeOappById(string oappId)
        {
            return conn.HisSelectField("SELECT o.depcode FROM oapp o where o.nextdate = curdate() AND o.hn='" + EscapeSql(oappId) + "';", "depcode");
        }

        /// <summary>
        /// Marks the appointment as visited and links it to the visit number. `computerName` is
        /// passed on to `InsertTableHis` with the statement.
        /// </summary>
        public void UpdatePatientVisit(string oappId, string vn, string computerName)
        {
            string Sql = @"UPDATE oapp SET 
                patient_visit='Y',
                visit_vn='" + EscapeSql(vn) + @"' 
                WHERE oapp_id='" + EscapeSql(oappId) + @"';";

            conn.InsertTableHis(Sql, computerName);
        }

        /// <summary>
        /// Counts the same rows `GetSharedOappsAllByHn` lists. There is no try/catch here, so a
        /// non-numeric result from the field lookup makes `Int32.Parse` throw to the caller.
        /// </summary>
        public int CountOapp(string hn)
        {
            return Int32.Parse(conn.HisSelectField(@"
               SELECT COUNT(*) AS cc 
               FROM oapp o 
               WHERE o.hn='" + EscapeSql(hn) + @"' AND o.nextdate=CURDATE()
               AND (o.patient_visit IS NULL OR o.patient_visit != 'Y'); ", "cc"));
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted literal, so O'Neil becomes
        /// O''Neil and a\b becomes a\\b. Null stays null, and concatenating it yields an empty
        /// literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
