/*
 * Stores, reads and soft-deletes per-date service limits for an online appointment menu in the
 * online_menu_details table, and holds plain data types for patient, health, login and doctor
 * records. Every query is built by string concatenation, and each value goes through
 * SqlText.Escape so that it stays inside its quoted literal. A row is soft-deleted by setting
 * status_delete_menu to '1', and most readers keep only rows with '0'. Each instance owns a
 * SharedConnectData, and each read method stores the result table in its dataSql before copying
 * the rows into new objects. Read methods catch and log exceptions, while the write and delete
 * methods let them propagate.
 */
using System;
using System.Collections.Generic;
using SharedClass.MivoLio;
using System.Data;
using SharedClass.His;

namespace SharedClass.MivoLio_Appointmtment
{
    /// <summary>
    /// Escaping helper used by every query in this namespace and by callers that import it.
    /// </summary>
    internal static class SqlText
    {
        /// <summary>
        /// Doubles each backslash and each single quote, so O'Brien becomes O''Brien and a trailing
        /// backslash cannot end the literal early. Null returns null, and concatenating null into
        /// the SQL adds an empty string.
        /// </summary>
        public static string Escape(string value)
        {
            if (value == null)
                return null;
            // Example: the input a\'b becomes a\\''b.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }

    public class SharedClassOnlineAddAppointment
    {
        /// <summary>
        /// Each instance has its own helper, and the read methods overwrite its dataSql with the
        /// latest result table.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        private string id;
        private string menuId;
        private string doctor_code;
        private string date;
        /// <summary>
        /// Readers fill this either with the raw date value or with the same date formatted as
        /// %Y-%m-%d.
        /// </summary>
        private string date_;
        private string limitedNumber;
        private string message;
        /// <summary>
        /// y_, m_ and d_ hold the DATE_FORMAT parts as text; %m and %d give two digits, so July is
        /// "07".
        /// </summary>
        private string y_;
        private string m_;
        private string d_;
        /// <summary>
        /// Integer form of limited_number, set only by GetOnlineDocterCodeBymenuId, where an empty
        /// value becomes 0.
        /// </summary>
        private int limitedService;
        private string limited;
        /// <summary>
        /// Separate from doctor_code; readers fill this one from the doctor_code column or from the
        /// joined docter_code.
        /// </summary>
        private string doctorCode;
        private string menuDocterId;
        public string MenuId {
            get { return menuId; }
            set { menuId = value; }
        }
        public string Doctor_code {
            get { return doctor_code; }
            set { doctor_code = value; }
        }
        public string Date {
            get { return date; }
            set { date = value; }
        }
        public string Message {
            get { return message; }
            set { message = value; }
        }
        //จำนวนรับบริการ ตาม doctor_code และ date
        public string LimitedNumber {
            get { return limitedNumber; }
            set { limitedNumber = value; }
        }
        public string Y_ {
            get { return y_; }
            set { y_ = value; }
        }
        public string M_ {
            get { return m_; }
            set { m_ = value; }
        }
        public string D_ {
            get { return d_; }
            set { d_ = value; }
        }
        public int LimitedService {
            get { return limitedService; }
            set { limitedService = value; }
        }
        public string Limited {
            get { return limited; }
            set { limited = value; }
        }
        public string Date_ {
            get { return date_; }
            set { date_ = value; }
        }
        public string DoctorCode {
            get { return doctorCode; }
            set { doctorCode = value; }
        }
        public string MenuDocterId {
            get { return menuDocterId; }
            set { menuDocterId = value; }
        }
        public string Id {
            get { return id; }
            set { id = value; }
        }

        //Start เพิ่มรับบริการช่วงเวลา
        public string InserOnlineAddAppointment(string menuId, string menuDocterId, string date, string limitedNumber)
        {
            // Upserts on the key (menuId, menuDocterId, date). It returns "success" when a row for
            // that key can be read back afterwards, and otherwise a Thai insert-failure or
            // update-failure message.
            string resultMessage = "";
            // The lookup has no status_delete_menu filter, so a soft-deleted row for the same key
            // is updated rather than duplicated, and its delete flag is cleared.
            string id = conn.PeldevioSelectField("SELECT id FROM online_menu_details WHERE menu_id = '" + SqlText.Escape(menuId) + @"' AND menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"' AND date ='" + SqlText.Escape(date) + @"';", "id");
            // An empty id means no row exists for the key, so a new row is inserted.
            if (string.IsNullOrEmpty(id))
            {
                conn.PeldevioSqlCommand(@"INSERT INTO online_menu_details(menu_id, menu_docter_id, date,limited_number) VALUES('" + SqlText.Escape(menuId) + @"','" + SqlText.Escape(menuDocterId) + @"','" + SqlText.Escape(date) + @"','" + SqlText.Escape(limitedNumber) + "' );");
                // Success is judged by reading the row back, not by any result from
                // PeldevioSqlCommand.
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT id FROM online_menu_details WHERE menu_id = '" + SqlText.Escape(menuId) + @"' AND menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"' AND date ='" + SqlText.Escape(date) + @"' LIMIT 1; ", "id")))
                {
                    resultMessage = "success";
                }
                else
                {
                    // Insert-failure text returned to the caller.
                    resultMessage = "บันทึกไม่สำเร็จ";
                }
            }
            else
            {
                // Matches by id, so all key columns are rewritten to the same values and only
                // limited_number and the delete flag change.
                conn.PeldevioSqlCommand(@"UPDATE online_menu_details SET
                menu_id = '" + SqlText.Escape(menuId) + @"', 
                menu_docter_id = '" + SqlText.Escape(menuDocterId) + @"', 
                date = '" + SqlText.Escape(date) + @"',
                limited_number = '" + SqlText.Escape(limitedNumber) + @"',
                status_delete_menu = '0'
                WHERE id = '" + SqlText.Escape(id) + "';");

                // The check looks up the same id together with the doctor and date just written,
                // so a hit shows the row is still there.
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT id FROM online_menu_details WHERE id = '" + SqlText.Escape(id) + @"' AND menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"' AND date ='" + SqlText.Escape(date) + @"' LIMIT 1; ", "id")))
                {
                    resultMessage = "success";
                }
                else
                {
                    // Update-failure text returned to the caller.
                    resultMessage = "อัพเดตไม่สำเร็จ";
                }
            }
            // Callers can compare the result with "success"; every other value is a failure
            // message.
            return resultMessage;
        }

        /// <summary>
        /// Returns every non-deleted row for a menu across all doctors and dates, with the date
        /// split into year, month and day strings. Date and Date_ both receive the date column
        /// converted by ToString. If the query fails, the error is logged and the rows added so far
        /// are returned, possibly none.
        /// </summary>
        public List<SharedClassOnlineAddAppointment> GetOnlineAddAppointment(string meunId)
        {
            List<SharedClassOnlineAddAppointment> list = new List<SharedClassOnlineAddAppointment>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT DATE_FORMAT(date,'%Y') AS y_,
                    DATE_FORMAT(date,'%m') AS m_,DATE_FORMAT(date,'%d') AS d_ ,date,menu_id,doctor_code,limited_number 
                    FROM online_menu_details 
                    WHERE menu_id ='" + SqlText.Escape(meunId) + @"' AND status_delete_menu='0';");
                // Each row becomes a new object, and each of those objects creates its own
                // connection helper.
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedClassOnlineAddAppointment
                    {
                        MenuId = dr["menu_id"].ToString(),
                        DoctorCode = dr["doctor_code"].ToString(),
                        Date = dr["date"].ToString(),
                        Date_ = dr["date"].ToString(),
                        LimitedNumber = dr["limited_number"].ToString(),
                        Y_ = dr["y_"].ToString(),
                        M_ = dr["m_"].ToString(),
                        D_ = dr["d_"].ToString()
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
        /// Looks up the one non-deleted row for a menu, doctor and date. If several rows match, the
        /// last one read wins. If none match, every property of the returned object stays null, so
        /// callers can test Id for emptiness.
        /// </summary>
        public SharedClassOnlineAddAppointment GetOnlineAddAppointmentDocterDate(string menuId,string menuDocterId,string date_)
        {
            SharedClassOnlineAddAppointment result = new SharedClassOnlineAddAppointment();
            try
            {
                // limited_number is aliased menu_date here and copied back into LimitedNumber
                // below; date_ is formatted as %Y-%m-%d.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT id,DATE_FORMAT(date,'%Y-%m-%d') AS date_ ,
                    menu_id,menu_docter_id,limited_number AS menu_date 
                    FROM online_menu_details 
                    WHERE menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"' 
                    AND menu_id ='" + SqlText.Escape(menuId) + @"'
                    AND date ='" + SqlText.Escape(date_) + @"' AND status_delete_menu='0';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    result.Id = dr["id"].ToString();
                    result.MenuId = dr["menu_id"].ToString();
                    result.MenuDocterId = dr["menu_docter_id"].ToString();
                    result.Date = dr["date_"].ToString();
                    result.LimitedNumber = dr["menu_date"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Lists non-deleted rows for one doctor of a menu whose date is strictly after today;
        /// today's row is excluded because of the &gt; CURDATE() test.
        /// </summary>
        public List<SharedClassOnlineAddAppointment> GetOnlineAddAppointmentByMenuIdDocterCode(string menuId, string menuDocterId)
        {
            List<SharedClassOnlineAddAppointment> list = new List<SharedClassOnlineAddAppointment>();
            try
            {
                // md.* supplies the id, menu_id, date, limited_number and menu_docter_id columns
                // read below.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT DATE_FORMAT(md.date,'%Y') AS y_,
                    DATE_FORMAT(md.date,'%m') AS m_,DATE_FORMAT(date,'%d') AS d_ ,
                    DATE_FORMAT(md.date,'%Y-%m-%d') AS date_  ,md.*
                    FROM online_menu_details md 
                    WHERE md.menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"'
                    AND md.menu_id ='" + SqlText.Escape(menuId) + @"' AND md.status_delete_menu='0' 
                    AND md.date > CURDATE();");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedClassOnlineAddAppointment
                    {
                        Id = dr["id"].ToString(),
                        MenuId = dr["menu_id"].ToString(),
                        Doctor_code = "",
                        date = dr["date"].ToString(),
                        Date_ = dr["date_"].ToString(),
                        LimitedNumber = dr["limited_number"].ToString(),
                        Y_ = dr["y_"].ToString(),
                        M_ = dr["m_"].ToString(),
                        D_ = dr["d_"].ToString(),
                        MenuDocterId = dr["menu_docter_id"].ToString()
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
        /// Returns the non-deleted row for a menu, doctor and date, together with the doctor code
        /// joined from online_menu_docter. When no doctor row matches the left join, docter_code is
        /// DBNull, and its ToString gives an empty DoctorCode.
        /// </summary>
        public SharedClassOnlineAddAppointment GetOnlineDocterCodeBymenuId(string menuDocterId, string menuId, string dateService)
        {
            SharedClassOnlineAddAppointment result = new SharedClassOnlineAddAppointment();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT d.menu_id,d.menu_docter_id,m.docter_code,d.date,d.limited_number 
                    FROM online_menu_details d
                    LEFT JOIN  online_menu_docter m ON m.menu_docter_id = d.menu_docter_id
                    WHERE d.menu_id = '" + SqlText.Escape(menuId) + @"'
                    AND d.menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"' 
                    AND d.date ='" + SqlText.Escape(dateService) + @"' AND d.status_delete_menu='0';");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    result.MenuId = dr["menu_id"].ToString();
                    result.menuDocterId = dr["menu_docter_id"].ToString();
                    result.doctorCode = dr["docter_code"].ToString();
                    result.Date = dr["date"].ToString();
                    result.LimitedNumber = dr["limited_number"].ToString();
                    // A null or empty limit counts as 0, so "12" gives 12 and "" gives 0.
                    // Non-numeric text makes int.Parse throw, and the catch logs it while keeping
                    // the fields already set.
                    string num = dr["limited_number"].ToString();
                    if (string.IsNullOrEmpty(num))
                        num = "0";
                    result.LimitedService = int.Parse(num);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
        //END

        public void DeleteOnlineMenuDetailsAllByMenuId(string menuId)
        {
            // Soft-deletes every detail row of a menu across all doctors and dates; only
            // online_menu_details is changed.
            conn.PeldevioSqlCommand(@"UPDATE online_menu_details SET status_delete_menu='1' WHERE menu_id='" + SqlText.Escape(menuId) + @"'; ");
        }
        public void DeleteOnlineMenuDocterAllByMenuId(string menuId,string menuDocterId)
        {
            // Same soft delete, limited to one doctor of the menu.
            conn.PeldevioSqlCommand(@"UPDATE online_menu_details SET status_delete_menu='1' WHERE menu_id='" + SqlText.Escape(menuId) + @"' AND menu_docter_id='" + SqlText.Escape(menuDocterId) + @"'; ");
        }
        /// <summary>
        /// Soft-deletes one detail row by id, then removes its time entries through
        /// SharedOnlineMenuTime. Message is "success" only if the flag reads back as '1'; otherwise
        /// it stays null.
        /// </summary>
        public SharedClassOnlineAddAppointment DeleteMenuDocterDetailsByMenuIdMenuDocterId(string menuId,string menuDocterId,string id)
        {
            SharedClassOnlineAddAppointment re = new SharedClassOnlineAddAppointment();
            conn.PeldevioSqlCommand(@"UPDATE online_menu_details SET status_delete_menu='1' WHERE id='" + SqlText.Escape(id) + @"'; ");

            SharedOnlineMenuTime spt = new SharedOnlineMenuTime();
            // Runs after the detail row is flagged, and removes the entries for menuId and the
            // detail id.
            spt.DeleteDocterOnlineMenuTimeAllByMenuIdDetailsId(menuId, id);

            // When no row has this id, the lookup cannot return "1", so Message is left null.
            if (conn.PeldevioSelectField(@"SELECT status_delete_menu AS cc FROM online_menu_details WHERE id='"+ SqlText.Escape(id) + @"' ", "cc") == "1")
            {
                re.Message = "success";
            }
            return re;
        }
    }

    /// <summary>
    /// Lists future service dates for one doctor of a menu in a lightweight shape.
    /// </summary>
    public class SharedDateAppointment
    {
        private SharedConnectData conn = new SharedConnectData();

        private string id;
        private string date_;
        private string doctorCode;
        private string menuDocterId;
        public string Date_ {
            get { return date_; }
            set { date_ = value; }
        }
        public string DoctorCode {
            get { return doctorCode; }
            set { doctorCode = value; }
        }
        public string MenuDocterId {
            get { return menuDocterId; }
            set { menuDocterId = value; }
        }
        public string Id {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Returns rows dated after today for the doctor and menu, formatted as %Y-%m-%d. It does
        /// not filter on status_delete_menu, so soft-deleted dates are listed too. Errors are
        /// logged and the partial list is returned.
        /// </summary>
        public List<SharedDateAppointment> GetDateAppointmentByDocter(string menuDocterId, string menuId)
        {
            List<SharedDateAppointment> list = new List<SharedDateAppointment>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT id,menu_id,menu_docter_id,
                    DATE_FORMAT(date,'%Y-%m-%d') AS date_ 
                    FROM online_menu_details WHERE menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"' 
                    AND menu_id ='" + SqlText.Escape(menuId) + @"'
                    AND date > CURDATE();");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedDateAppointment
                    {
                        Id = dr["id"].ToString(),
                        Date_ = dr["date_"].ToString(),
                        MenuDocterId = dr["menu_docter_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
    }

    /// <summary>
    /// Plain data holder with string properties only; no method in this class queries the database.
    /// </summary>
    public class SharedHealthInfo
    {

        public string Hn_ { get; set; }
        public string Cid_ { get; set; }
        public string Ovstdate_ { get; set; }
        public string Weight_ { get; set; }
        public string Height_ { get; set; }
        public string Temperature_ { get; set; }
        public string Waistline_ { get; set; }
        public string Pulserate_ { get; set; }
        public string Respirationrate_ { get; set; }
        public string Bloodpressure_top { get; set; }
        public string Bloodpressure_botton { get; set; }
        public string H1_ { get; set; }
        public string H2_ { get; set; }
    }

    /// <summary>
    /// Plain data holder for a patient's identity, contact and address fields. Some properties are
    /// backed by private fields and the rest are auto-properties, with no difference in behaviour.
    /// </summary>
    public class SharedInformation
    {
        private string cid;
        private string hn;
        private string pname;
        private string fname;
        private string lname;
        private string fullname;
        private string phoneNumber;
        private string email;
        private string sex;
        private string doctorCode;
        private string addrpart;
        private string chwpart;
        private string amppart;
        private string tmbpart;
        private string mooPart;
        private string occupationId;
        private string marrystatusId;
        public string Cid_ {
            get { return cid; }
            set { cid = value; }
        }
        public string Hn {
            get { return hn; }
            set { hn = value; }
        }
        public string Pname_ {
            get { return pname; }
            set { pname = value; }
        }
        public string Fname_ {
            get { return fname; }
            set { fname = value; }
        }
        public string Lname_ {
            get { return lname; }
            set { lname = value; }
        }
        public string Fullname_ {
            get { return fullname; }
            set { fullname = value; }
        }
        public string PhoneNumber_ {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }
        public string Email_ {
            get { return email; }
            set { email = value; }
        }
        public string Sex_ {
            get { return sex; }
            set { sex = value; }
        }
        public string DoctorCode_ {
            get { return doctorCode; }
            set { doctorCode = value; }
        }
        public string Birthday_ { get; set; }
        public string Age_ { get; set; }
        public string Sexname_ { get; set; }
        public string Occupation_ { get; set; }
        public string Marrystatus_ { get; set; }
        public string Religion_ { get; set; }
        public string Race_ { get; set; }
        public string Nationality_ { get; set; }
        public string Blood_ { get; set; }
        public string Address_ { get; set; }
        public string NhsoName_ { get; set; }
        public string Addrpart {
            get { return addrpart; }
            set { addrpart = value; }
        }
        public string Chwpart {
            get { return chwpart; }
            set { chwpart = value; }
        }
        public string Amppart {
            get { return amppart; }
            set { amppart = value; }
        }
        public string Tmbpart {
            get { return tmbpart; }
            set { tmbpart = value; }
        }
        public string MooPart {
            get { return mooPart; }
            set { mooPart = value; }
        }
        public string OccupationId {
            get { return occupationId; }
            set { occupationId = value; }
        }
        public string MarrystatusId {
            get { return marrystatusId; }
            set { marrystatusId = value; }
        }
    }

    /// <summary>
    /// Plain data holder for a login result; ChangePasswordStatus is false until it is set.
    /// </summary>
    public class SharedLoginModel
    {
        private string cid;
        private string userId;
        private string hosCode;
        private bool changePasswordStatus;
        public string Cid {
            get { return cid; }
            set { cid = value; }
        }
        public string UserId {
            get { return userId; }
            set { userId = value; }
        }
        public string HosCode {
            get { return hosCode; }
            set { hosCode = value; }
        }
        public bool ChangePasswordStatus {
            get { return changePasswordStatus; }
            set { changePasswordStatus = value; }
        }
    }

    /// <summary>
    /// Reads doctors linked to online menus from online_menu_docter and online_docter, and copies
    /// the HIS doctor list into online_docter.
    /// </summary>
    public class SharedOnlineDocter
    {
        private SharedConnectData conn = new SharedConnectData();
        private string menuDocterId;
        private string doctor_code;
        private string fullname;
        //Online
        public string DoctorCode {
            get { return doctor_code; }
            set { doctor_code = value; }
        }
        public string Fullname {
            get { return fullname; }
            set { fullname = value; }
        }
        public string MenuDocterId {
            get { return menuDocterId; }
            set { menuDocterId = value; }
        }
        /// <summary>
        /// Returns one entry per doctor code in a menu. If a doctor has several menu_docter_id
        /// rows, GROUP BY keeps one of them, chosen by MySQL. When no online_docter row matches the
        /// left join, Fullname is empty.
        /// </summary>
        public List<SharedOnlineDocter> GetOnlineDocterByMenuId(string menuId)
        {
            List<SharedOnlineDocter> list = new List<SharedOnlineDocter>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT oa.docter_code,oa.menu_docter_id,od.name As fullname
                    FROM online_menu_docter oa
                    LEFT JOIN online_docter od ON od.code = oa.docter_code
                    WHERE oa.menu_id ='" + SqlText.Escape(menuId) + @"' 
                    GROUP BY oa.docter_code");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedOnlineDocter
                    {
                        MenuDocterId = dr["menu_docter_id"].ToString(),
                        DoctorCode = dr["docter_code"].ToString(),
                        Fullname = dr["fullname"].ToString()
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
        /// Fills only Fullname, taken from the first doctor linked to this menu_docter_id. When
        /// nothing matches, Fullname stays null. The WHERE clause on md means only joined rows can
        /// be returned.
        /// </summary>
        public SharedOnlineDocter GetFullNameOnlineDocter(string menuDocterId)
        {
            SharedOnlineDocter result = new SharedOnlineDocter();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT d.code,d.name
                    FROM online_docter d
                    LEFT JOIN online_menu_docter md ON md.docter_code = code
                    WHERE md.menu_docter_id ='" + SqlText.Escape(menuDocterId) + @"' LIMIT 1; 
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    result.Fullname = dr["name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Returns every doctor in online_docter, with no menu filter.
        /// </summary>
        public List<SharedOnlineDocter> GetOnlineDocterAll()
        {
            List<SharedOnlineDocter> list = new List<SharedOnlineDocter>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT oa.* FROM online_docter oa ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedOnlineDocter
                    {
                        DoctorCode = dr["code"].ToString(),
                        Fullname = dr["name"].ToString()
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
        /// Copies HIS doctors into online_docter, skipping any with an empty code. A code not yet
        /// present is inserted with its name, spclty and clinic; an existing one has only its name
        /// updated. An exception stops the loop partway, and the doctors already written stay in
        /// the table.
        /// </summary>
        public void ImportDocterHis()
        {
            try
            {
                SharedClass.His.SharedDoctor sharedDoctor = new SharedDoctor();
                foreach (var dct in sharedDoctor.GetSharedDoctorAll())
                {
                    if (!string.IsNullOrEmpty(dct.Code))
                    {
                        // Runs one existence query per doctor; an empty result means the code is
                        // not yet in online_docter.
                        if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT r.code FROM online_docter r WHERE r.code='" + SqlText.Escape(dct.Code) + @"'; ", "code")))
                        {
                            conn.PeldevioSqlCommand(@"INSERT INTO online_docter(code,name,spclty,clinic) VALUES('" + SqlText.Escape(dct.Code) + @"','" + SqlText.Escape(dct.Name) + @"','" + SqlText.Escape(dct.Spclty) + @"','" + SqlText.Escape(dct.Clinic) + @"');");
                        }
                        else
                        {
                            conn.PeldevioSqlCommand(@"UPDATE online_docter SET name='" + SqlText.Escape(dct.Name) + @"' WHERE code='" + SqlText.Escape(dct.Code) + "'; ");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
    }
}
