/*
 * Reads and updates rows of the patient table and allocates new hn values when a patient is
 * registered from smartcard data. Lookup methods build SQL text with each value passed through
 * conn.ReplaceStringToSql, run it on the shared conn object, and copy the returned columns into a
 * new SharedPatient, so the class is both the data access object and the record it returns. Insert
 * drives registration: it picks one of three hn generators by the configured hn style, reserves
 * the chosen number in the hn lock table, writes the patient and related rows, and only then
 * deletes the lock. Readers that wrap their query in try/catch write failures to the log and
 * return an empty or partly filled object instead of throwing.
 */
using MySql.Data.MySqlClient;
using Npgsql;
using SharedClass.MivoLio;
using SharedClass.MivoLio_Appointmtment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace SharedClass.His
{
    public class SharedPatient
    {
        /// <summary>
        /// Every query in this class goes through this one connection helper, and each query result
        /// is stored in conn.dataSql, so a later query overwrites the rows of an earlier one on the
        /// same instance.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Used only to turn a two-digit month code into a month name for BirthDayTh.
        /// </summary>
        private MivoLio.SharedMonth sharedMonth = new MivoLio.SharedMonth();
        /// <summary>
        /// Several methods replace this field with the result of GetSharedSystemSettingAll before
        /// reading HosxpVersion, so its contents depend on which method ran last.
        /// </summary>
        private MivoLio.SharedSystemSetting sharedSystemSetting = new MivoLio.SharedSystemSetting();
        /// <summary>
        /// Backing fields for the public properties; lookup methods also assign some of them
        /// directly on the instance they return, e.g. pttypeName and pttype.
        /// </summary>
        private string hn, cid, pname, fname, lname, fullname, sex, sexName, homeTel, ageYear, ageMount, ageDay, aid, mooPart, birthDay, birthDayTh;
        private string occupationName, marryStatusName, religionName, citizenshipName, nationalityName, bloodGroup;
        private string informationAddress, doctorCode, statusDisease, address;
        private string pttypeName, pttype, citiZenShip, phoneNumber, addrpart, chwpart, amppart, tmbpart, full_name, occupation, marrystatus, elderly;
        private string informationName, informationTel, hnOne, hnTwo;
        public string Hn { get => hn; set => hn = value; }
        public string Cid { get => cid; set => cid = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string Sex { get => sex; set => sex = value; }
        public string HomeTel { get => homeTel; set => homeTel = value; }
        public string AgeYear { get => ageYear; set => ageYear = value; }
        public string AgeMount { get => ageMount; set => ageMount = value; }
        public string AgeDay { get => ageDay; set => ageDay = value; }
        public string Aid { get => aid; set => aid = value; }
        public string MooPart { get => mooPart; set => mooPart = value; }
        public string BirthDay { get => birthDay; set => birthDay = value; }
        public string SexName { get => sexName; set => sexName = value; }
        public string OccupationName { get => occupationName; set => occupationName = value; }
        public string MarryStatusName { get => marryStatusName; set => marryStatusName = value; }
        public string ReligionName { get => religionName; set => religionName = value; }
        public string CitizenshipName { get => citizenshipName; set => citizenshipName = value; }
        public string NationalityName { get => nationalityName; set => nationalityName = value; }
        public string BloodGroup { get => bloodGroup; set => bloodGroup = value; }
        public string InformationAddress { get => informationAddress; set => informationAddress = value; }
        public string DoctorCode { get => doctorCode; set => doctorCode = value; }
        public string StatusDisease { get => statusDisease; set => statusDisease = value; }
        public string BirthDayTh { get => birthDayTh; set => birthDayTh = value; }
        public string Address { get => address; set => address = value; }
        public string PttypeName { get => pttypeName; set => pttypeName = value; }
        public string Pttype { get => pttype; set => pttype = value; }
        public string CitiZenShip { get => citiZenShip; set => citiZenShip = value; }
        public string Chwpart { get => chwpart; set => chwpart = value; }
        public string Amppart { get => amppart; set => amppart = value; }
        public string Tmbpart { get => tmbpart; set => tmbpart = value; }
        public string Full_name { get => full_name; set => full_name = value; }
        public string Addrpart { get => addrpart; set => addrpart = value; }
        public string Occupation { get => occupation; set => occupation = value; }
        public string Marrystatus { get => marrystatus; set => marrystatus = value; }
        public string Elderly { get => elderly; set => elderly = value; }
        public string PhoneNumber { get => phoneNumber; set => phoneNumber = value; }
        public string InformationName { get => informationName; set => informationName = value; }
        public string InformationTel { get => informationTel; set => informationTel = value; }
        public string HnOne { get => hnOne; set => hnOne = value; }
        public string HnTwo { get => hnTwo; set => hnTwo = value; }

        /// <summary>
        /// Returns the hn only when a patient row with exactly that hn exists, so the hn generators
        /// use a non-empty result to mean the number is already taken.
        /// </summary>
        public string GetHn(string hn)
        {
            return conn.HisSelectField("SELECT p.hn FROM patient p WHERE p.hn='" + conn.ReplaceStringToSql(hn) + "'; ", "hn");
        }

        /// <summary>
        /// Finds one patient by hn or citizen id and fills only the name, informant, insurance type
        /// and phone fields.
        /// </summary>
        public SharedPatient GetSharedPatientByHnOrCid(string search)
        {
            SharedPatient sharedPatient = new SharedPatient();
            // This local shadows the class field, so the settings read here do not change the
            // field used by other methods.
            MivoLio.SharedSystemSetting sharedSystemSetting = new MivoLio.SharedSystemSetting();
            sharedSystemSetting.HosxpVersion = sharedSystemSetting.GetList("hosxp_version");
            try
            {
                // Starts as an hn match; both branches below replace it, so the input length and
                // the cut_zero_hn setting decide the final condition.
                string where = " p.hn='" + conn.ReplaceStringToSql(search) + "' ";
                // A 13-character input is treated as a citizen id, e.g. "1234567890123" matches
                // p.cid; anything shorter or longer is treated as an hn.
                if (search.Length == 13)
                {
                    where = " p.cid='" + conn.ReplaceStringToSql(search) + "' ";
                }
                else
                {
                    // When cut_zero_hn is "1", the hn is first reformatted by conn.GetFormatHn
                    // before matching, so the typed form and the stored form of the hn can differ.
                    if (sharedSystemSetting.GetStatus("cut_zero_hn") == "1")
                    {
                        string hn = conn.GetFormatHn(search);
                        where = " p.hn='" + conn.ReplaceStringToSql(hn) + "' ";
                    }
                    else
                    {
                        where = " p.hn='" + conn.ReplaceStringToSql(search) + "' ";
                    }
                }

                // ORDER BY hn DESC with LIMIT 1 keeps at most one row, the highest hn, even if
                // several patients share the same citizen id.
                conn.dataSql = conn.HisGetDataSql(
                    "SELECT p.*,pt.name,pt.pttype\r\n" +
                    "                    FROM patient p\r\n" +
                    "                    LEFT JOIN pttype pt ON pt.pttype = p.pttype\r\n" +
                    "                    WHERE " + where + "\r\n" +
                    "                    ORDER BY p.hn DESC LIMIT 1;");
                foreach (DataRow Data in conn.dataSql.Rows)
                {
                    sharedPatient.Hn = Data["hn"].ToString();
                    sharedPatient.Cid = Data["cid"].ToString();
                    sharedPatient.Pname = Data["pname"].ToString();
                    sharedPatient.Fname = Data["fname"].ToString();
                    sharedPatient.Lname = Data["lname"].ToString();
                    sharedPatient.Fullname = Data["pname"].ToString() + Data["fname"].ToString() + " " + Data["lname"].ToString();
                    sharedPatient.InformationAddress = Data["informaddr"].ToString();
                    sharedPatient.InformationName = Data["informname"].ToString();
                    sharedPatient.InformationTel = Data["informtel"].ToString();
                    sharedPatient.pttypeName = Data["name"].ToString();
                    // An empty pttype on the patient falls back to the configured insurance
                    // payment type, so callers always get a non-empty value as long as that
                    // setting has one.
                    sharedPatient.pttype = string.IsNullOrEmpty(Data["pttype"].ToString()) == true ? sharedSystemSetting.GetInsurancePayment() : Data["pttype"].ToString();
                    // Version "4" stores the phone in mobile_phone_number; other versions read
                    // hometel.
                    sharedPatient.PhoneNumber = sharedSystemSetting.HosxpVersion == "4" ? Data["mobile_phone_number"].ToString() : Data["hometel"].ToString();
                }
            }
            catch (Exception te)
            {
                // On any failure the exception is logged and the object is returned with whatever
                // fields were already set.
                conn.WriteLog(te.ToString());
            }
            return sharedPatient;
        }

        /// <summary>
        /// Loads the full patient profile used for display: identity, address text, Thai-style
        /// birth date, blood group, informant, chronic disease flag, citizenship and age.
        /// </summary>
        public SharedPatient GetSharedPatientByHn(string hn)
        {
            SharedPatient sharedPatient = new SharedPatient();
            // Reloads all system settings into the field so the HosxpVersion check below reflects
            // the current configuration.
            sharedSystemSetting = sharedSystemSetting.GetSharedSystemSettingAll();
            try
            {
                string where = " p.hn='" + conn.ReplaceStringToSql(hn) + "' ";
                // As in GetSharedPatientByHnOrCid, a 13-character value is matched against cid
                // instead of hn.
                if (hn.Length == 13)
                {
                    where = " p.cid='" + conn.ReplaceStringToSql(hn) + "' ";
                }
                // The LEFT JOIN on opd_ill_history can return several rows for one patient; the
                // loop below overwrites the fields each time, so the last row decides
                // StatusDisease. The address column joins house number, the moo part and the full
                // Thai address name looked up from the three address codes.
                conn.dataSql = conn.HisGetDataSql(
                    "\r\n" +
                    "                    SELECT p.*,\r\n" +
                    "                    CONCAT(p.chwpart,p.amppart,p.tmbpart) AS aid,\r\n" +
                    "                    DATE_FORMAT(p.birthday,'%Y-%m-%d') AS _birthday ,oi.cc_persist_disease,\r\n" +
                    "                    concat(p.addrpart,' ม.' ,p.moopart,' ',th.full_name) AS address\r\n" +
                    "                    FROM patient p \r\n" +
                    "                    LEFT JOIN opd_ill_history oi ON oi.hn=p.hn\r\n" +
                    "                    LEFT OUTER JOIN thaiaddress th on th.addressid = concat(p.chwpart,p.amppart,p.tmbpart)\r\n" +
                    "                    WHERE " + where + ";");
                foreach (DataRow Data in conn.dataSql.Rows)
                {
                    sharedPatient.Hn = Data["hn"].ToString();
                    sharedPatient.Cid = Data["cid"].ToString();
                    sharedPatient.Pname = Data["pname"].ToString();
                    sharedPatient.Fname = Data["fname"].ToString();
                    sharedPatient.Lname = Data["lname"].ToString();
                    sharedPatient.Fullname = Data["pname"].ToString() + Data["fname"].ToString() + " " + Data["lname"].ToString();
                    sharedPatient.Sex = Data["sex"].ToString();
                    sharedPatient.HomeTel = sharedSystemSetting.HosxpVersion == "4" ? Data["mobile_phone_number"].ToString() : Data["hometel"].ToString();
                    sharedPatient.Aid = Data["aid"].ToString();
                    sharedPatient.BirthDay = Data["_birthday"].ToString();
                    // BirthDayTh is only set when the formatted birthday is present and splits
                    // into exactly year, month and day.
                    if (!string.IsNullOrEmpty(Data["_birthday"].ToString()))
                    {
                        string[] br = Data["_birthday"].ToString().Split('-');
                        if (br.Length == 3)
                        {
                            int ty = int.Parse(DateTime.Now.ToString(br[0].ToString()), CultureInfo.InvariantCulture);
                            // Years below 2100 are taken as Gregorian and moved to the Buddhist
                            // era by adding 543, e.g. 1990 becomes 2533; values of 2100 and above
                            // are kept as they are.
                            if (ty < 2100)
                            {
                                ty += 543;
                            }
                            // Builds "day monthName year", e.g. birthday 1990-06-05 gives "05",
                            // the name returned for "06", and 2533.
                            sharedPatient.BirthDayTh = string.Format("{0} {1} {2}", br[2].ToString(), sharedMonth.GetMonthNameByMonthCode(br[1].ToString()), ty);
                        }
                    }
                    sharedPatient.MooPart = Data["moopart"].ToString();
                    sharedPatient.BloodGroup = Data["bloodgrp"].ToString();
                    sharedPatient.InformationAddress = Data["informaddr"].ToString();
                    sharedPatient.Address = Data["address"].ToString();
                    sharedPatient.InformationName = Data["informname"].ToString();
                    sharedPatient.InformationTel = Data["informtel"].ToString();
                    // Defaults to the no-chronic-disease label and switches to the
                    // has-chronic-disease label only when cc_persist_disease is non-empty.
                    sharedPatient.StatusDisease = "ไม่มีโรคประจำตัว";
                    if (!string.IsNullOrEmpty(Data["cc_persist_disease"].ToString()))
                    {
                        sharedPatient.StatusDisease = "มีโรคประจำตัว";
                    }
                    sharedPatient.CitiZenShip = Data["citizenship"].ToString();
                }
                // Age is fetched with a separate query using the hn found above, so a cid search
                // still gets its age by hn.
                SharedPatient sharedPatientAge = new SharedPatient();
                sharedPatientAge = sharedPatientAge.GetAgeYearAndMountAndDayByHn(sharedPatient.Hn);
                sharedPatient.AgeYear = sharedPatientAge.AgeYear;
                sharedPatient.AgeMount = sharedPatientAge.AgeMount;
                sharedPatient.AgeDay = sharedPatientAge.AgeDay;
                // Patients aged 70 or more get the elderly label, otherwise an empty string. If no
                // patient was found AgeYear is null, int.Parse throws, and the catch below logs it
                // and returns the empty object.
                sharedPatient.Elderly = int.Parse(sharedPatient.AgeYear) >= 70 ? "ผู้สูงอายุ" : "";
            }
            catch (Exception te)
            {
                conn.WriteLog(te.ToString());
            }
            return sharedPatient;
        }

        /// <summary>
        /// Same shape as GetSharedPatientByHn but matched only by citizen id and without address
        /// text, birth date in Thai form, blood group or disease flag.
        /// </summary>
        public SharedPatient GetSharedPatientByCid(string cid)
        {
            SharedPatient sharedPatient = new SharedPatient();
            sharedSystemSetting = sharedSystemSetting.GetSharedSystemSettingAll();
            try
            {
                // No LIMIT is applied; if more than one row shares the cid, the last row read
                // fills the fields.
                conn.dataSql = conn.HisGetDataSql("SELECT p.*,CONCAT(p.chwpart,p.amppart,p.tmbpart) AS aid,DATE_FORMAT(p.birthday,'%Y-%m-%d') AS _birthday FROM patient p WHERE p.cid='" + conn.ReplaceStringToSql(cid) + "';");
                foreach (DataRow Data in conn.dataSql.Rows)
                {
                    sharedPatient.Hn = Data["hn"].ToString();
                    sharedPatient.Cid = Data["cid"].ToString();
                    sharedPatient.Pname = Data["pname"].ToString();
                    sharedPatient.Fname = Data["fname"].ToString();
                    sharedPatient.Lname = Data["lname"].ToString();
                    sharedPatient.Fullname = Data["pname"].ToString() + Data["fname"].ToString() + " " + Data["lname"].ToString();
                    sharedPatient.Sex = Data["sex"].ToString();
                    sharedPatient.HomeTel = sharedSystemSetting.HosxpVersion == "4" ? Data["mobile_phone_number"].ToString() : Data["hometel"].ToString();
                    sharedPatient.Aid = Data["aid"].ToString();
                    sharedPatient.BirthDay = Data["_birthday"].ToString();
                    sharedPatient.MooPart = Data["moopart"].ToString();
                }
                // Age is looked up by the hn of the row found; when nothing matched, the hn is
                // null and the age fields stay empty.
                SharedPatient sharedPatientAge = new SharedPatient();
                sharedPatientAge = sharedPatientAge.GetAgeYearAndMountAndDayByHn(sharedPatient.Hn);
                sharedPatient.AgeYear = sharedPatientAge.AgeYear;
                sharedPatient.AgeMount = sharedPatientAge.AgeMount;
                sharedPatient.AgeDay = sharedPatientAge.AgeDay;
            }
            catch (Exception te)
            {
                conn.WriteLog(te.ToString());
            }
            return sharedPatient;
        }

        /// <summary>
        /// Returns a new SharedPatient holding only AgeYear, AgeMount and AgeDay, each as the text
        /// of a whole number, or null when the hn is not found.
        /// </summary>
        public SharedPatient GetAgeYearAndMountAndDayByHn(string hn)
        {
            SharedPatient sharedPatient = new SharedPatient();
            try
            {
                // PostgreSQL gets its parts from AGE(birthday); every other database takes the
                // MySQL branch below.
                if (conn.StatusDbPostgreSql)
                {
                    conn.dataSql = conn.PostHisGetDataSql("SELECT DATE_PART('year', AGE(birthday)) AS y, DATE_PART('month', AGE(birthday)) AS m,DATE_PART('day', AGE(birthday)) AS d FROM patient WHERE hn='" + conn.ReplaceStringToSql(hn) + "'; ");
                    foreach (DataRow Dr in conn.dataSql.Rows)
                    {
                        sharedPatient.AgeYear = Dr["y"].ToString();
                        sharedPatient.AgeMount = Dr["m"].ToString();
                        sharedPatient.AgeDay = Dr["d"].ToString();
                    }
                }
                else
                {
                    // Years are full years to today, months are total full months minus years
                    // times 12, and days run from birthday plus those total months to today.
                    // Example: born 2000-01-20, today 2024-03-15 gives 24 years, 289 total months
                    // so 1 month, and 24 days from 2024-02-20.
                    conn.dataSql = conn.HisGetDataSql(
                        "\r\n" +
                        "                        SELECT timestampdiff(year, pt.birthday, curdate()) AS yyyy,\r\n" +
                        "                        timestampdiff(month, pt.birthday, curdate()) - (timestampdiff(year, pt.birthday, curdate()) * 12) AS mm,\r\n" +
                        "                        timestampdiff(day, date_add(pt.birthday, interval(timestampdiff(month, pt.birthday, curdate())) month), curdate()) AS dd \r\n" +
                        "                        FROM patient pt \r\n" +
                        "                        WHERE pt.hn='" + conn.ReplaceStringToSql(hn) + "' LIMIT 1;\r\n" +
                        "                    ");
                    foreach (DataRow Dr in conn.dataSql.Rows)
                    {
                        sharedPatient.AgeYear = Dr["yyyy"].ToString();
                        sharedPatient.AgeMount = Dr["mm"].ToString();
                        sharedPatient.AgeDay = Dr["dd"].ToString();
                    }
                }

            }
            catch (Exception E)
            {
                // The suffix marks which method failed in the shared log.
                conn.WriteLog(E.ToString() + " DataAgeYearAndMountAndDay");
            }
            return sharedPatient;
        }

        /// <summary>
        /// Works on yyyyMMdd integers: subtracting birth date from today and dropping the last four
        /// digits gives full years. Example: 20240315 minus 19900620 is 339695, which gives "33".
        /// </summary>
        private string calulateAge(string dateDOB)
        {
            int dateNow = int.Parse(DateTime.Today.ToString("yyyyMMdd"));
            int birthday = int.Parse(dateDOB);

            string sum = (dateNow - birthday).ToString();
            string age = "0";

            // A difference of four digits or fewer means less than one full year, so the age stays
            // "0".
            if (sum.Length > 4)
            {
                age = sum.Substring(0, sum.Length - 4);
            }
            return age;
        }

        /// <summary>
        /// Fills the detail form for one patient by citizen id, resolving sex, occupation, marital
        /// status, religion, nationality and citizenship codes to their names.
        /// </summary>
        public SharedPatient GetInfomationByCid(string cid)
        {
            SharedPatient sharedPatient = new SharedPatient();
            try
            {
                // The nationality table is joined twice, once for nationality and once for
                // citizenship, because both columns hold codes from the same table. The birthday
                // is formatted as day-month-year here, unlike the year-first format in
                // GetSharedPatientByHn.
                conn.dataSql = conn.HisGetDataSql(
                    "\r\n" +
                    "                    SELECT p.*,DATE_FORMAT(p.birthday,'%d-%m-%Y') AS _birthday,\r\n" +
                    "                    s.name AS sex_name, oc.name AS occupation_name,m.name AS marrystatus_name, \r\n" +
                    "                    r.name AS religion_name,nt.name AS nation_name,ci.name AS citisen_name \r\n" +
                    "                    FROM patient p \r\n" +
                    "                    LEFT JOIN sex s ON p.sex=s.code \r\n" +
                    "                    LEFT JOIN occupation oc ON p.occupation=oc.occupation \r\n" +
                    "                    LEFT JOIN marrystatus m ON p.marrystatus=m.code \r\n" +
                    "                    LEFT JOIN religion r ON p.religion=r.religion \r\n" +
                    "                    LEFT JOIN nationality nt ON p.nationality=nt.nationality \r\n" +
                    "                    LEFT JOIN nationality ci ON p.citizenship=ci.nationality \r\n" +
                    "                    WHERE p.cid='" + conn.ReplaceStringToSql(cid) + "' LIMIT 1;\r\n" +
                    "                ");
                foreach (DataRow Dr in conn.dataSql.Rows)
                {
                    sharedPatient.Hn = Dr["hn"].ToString();
                    sharedPatient.Cid = Dr["cid"].ToString();
                    sharedPatient.Fullname = Dr["pname"].ToString() + Dr["fname"].ToString() + " " + Dr["lname"].ToString();
                    sharedPatient.BirthDay = Dr["_birthday"].ToString();
                    sharedPatient.Sex = Dr["sex"].ToString();
                    sharedPatient.SexName = Dr["sex_name"].ToString();
                    sharedPatient.OccupationName = Dr["occupation_name"].ToString();
                    sharedPatient.MarryStatusName = Dr["marrystatus_name"].ToString();
                    sharedPatient.ReligionName = Dr["religion_name"].ToString();
                    sharedPatient.CitizenshipName = Dr["citisen_name"].ToString();
                    sharedPatient.NationalityName = Dr["nation_name"].ToString();
                    // Blood group is trimmed because the stored value can carry padding spaces.
                    sharedPatient.BloodGroup = Dr["bloodgrp"].ToString().Trim();
                    sharedPatient.InformationAddress = Dr["informaddr"].ToString();
                    sharedPatient.InformationName = Dr["informname"].ToString();
                    sharedPatient.InformationTel = Dr["informtel"].ToString();
                    sharedPatient.Addrpart = Dr["addrpart"].ToString();
                    sharedPatient.MooPart = Dr["mooPart"].ToString();
                    sharedPatient.Chwpart = Dr["chwpart"].ToString();
                    sharedPatient.Amppart = Dr["amppart"].ToString();
                    sharedPatient.Tmbpart = Dr["tmbpart"].ToString();
                    sharedPatient.Occupation = Dr["occupation"].ToString();
                    sharedPatient.Marrystatus = Dr["marrystatus"].ToString();
                }
            }
            catch (Exception te)
            {
                conn.WriteLog(te.ToString());
            }
            return sharedPatient;
        }

        /// <summary>
        /// The query compares both username and password against the same cid column, so a row is
        /// found only when both equal the patient's citizen id.
        /// </summary>
        public SharedPatient GetLoginByCid(string username, string password)
        {
            SharedPatient sharedPatient = new SharedPatient();
            try
            {
                // The doctor join is a LEFT JOIN limited to position_id '1', so DoctorCode is
                // empty for patients who are not such a doctor.
                conn.dataSql = conn.HisGetDataSql(
                    "\r\n" +
                    "                    SELECT p.cid,p.hn,d.code AS doctor_code \r\n" +
                    "                    FROM patient p \r\n" +
                    "                    LEFT JOIN doctor d ON d.cid=p.cid AND d.position_id='1' \r\n" +
                    "                    WHERE p.cid='" + conn.ReplaceStringToSql(username) + "' AND p.cid='" + conn.ReplaceStringToSql(password) + "' LIMIT 1;");

                foreach (DataRow Dr in conn.dataSql.Rows)
                {
                    sharedPatient.Hn = Dr["hn"].ToString();
                    sharedPatient.Cid = Dr["cid"].ToString();
                    sharedPatient.DoctorCode = Dr["doctor_code"].ToString();
                }
            }
            catch (Exception te)
            {
                conn.WriteLog(te.ToString());
            }
            return sharedPatient;
        }

        /// <summary>
        /// Free-text search across hn, cid, first name and last name; returns at most 20 matches
        /// ordered by first name, e.g. a search for part of a surname matches through the
        /// fname-space-lname text.
        /// </summary>
        public List<SharedPatient> GetPatientBySearch(string search)
        {
            List<SharedPatient> sharedPatients = new List<SharedPatient>();
            try
            {
                // Because hn and cid are concatenated with no separator, a search string can also
                // match across the end of the hn and the start of the cid.
                conn.dataSql = conn.HisGetDataSql(
                    "\r\n" +
                    "                    SELECT p.hn,CONCAT(p.pname,p.fname,' ',p.lname) AS fullname,p.cid \r\n" +
                    "                    FROM patient p \r\n" +
                    "                    WHERE CONCAT(p.hn,p.cid,p.fname,' ',p.lname) LIKE '%" + conn.ReplaceStringToSql(search) + "%' \r\n" +
                    "                    ORDER BY p.fname LIMIT 20;\r\n" +
                    "                ");
                foreach (DataRow Data in conn.dataSql.Rows)
                {
                    sharedPatients.Add(new SharedPatient
                    {
                        Hn = Data["hn"].ToString(),
                        Cid = Data["cid"].ToString(),
                        Fullname = Data["fullname"].ToString()
                    });
                }
            }
            catch (Exception te)
            {
                conn.WriteLog(te.ToString());
            }
            return sharedPatients;
        }

        /// <summary>
        /// Lists patients that a doctor, given by the doctor's citizen id, diagnosed on one visit
        /// date. Only diagnoses with diagtype '1' count, and a patient appears once for each
        /// matching diagnosis row, so repeats are possible.
        /// </summary>
        public List<SharedPatient> GetPatientByDoctorCidAndDate(string doctorCid, string dateDiag)
        {
            List<SharedPatient> sharedPatients = new List<SharedPatient>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(
                    "\r\n" +
                    "                    SELECT p.hn,CONCAT(p.pname,p.fname,' ',p.lname) AS fullname,p.cid \r\n" +
                    "                    FROM patient p \r\n" +
                    "                    INNER JOIN ovstdiag o ON o.hn=p.hn AND o.diagtype='1' \r\n" +
                    "                    INNER JOIN doctor d ON d.code=o.doctor \r\n" +
                    "                    WHERE d.cid='" + conn.ReplaceStringToSql(doctorCid) + "' AND o.vstdate='" + conn.ReplaceStringToSql(dateDiag) + "' \r\n" +
                    "                    ORDER BY p.fname ;\r\n" +
                    "                ");
                foreach (DataRow Data in conn.dataSql.Rows)
                {
                    sharedPatients.Add(new SharedPatient
                    {
                        Hn = Data["hn"].ToString(),
                        Cid = Data["cid"].ToString(),
                        Fullname = Data["fullname"].ToString()
                    });
                }
            }
            catch (Exception te)
            {
                conn.WriteLog(te.ToString());
            }
            return sharedPatients;
        }

        /// <summary>
        /// Returns the hn for a citizen id; Insert uses a non-empty result to refuse registering
        /// the same cid twice.
        /// </summary>
        public string GetHnByCid(string cid)
        {
            return conn.HisSelectField("SELECT p.hn FROM patient p WHERE p.cid='" + conn.ReplaceStringToSql(cid) + "'; ", "hn");
        }

        public string GetCidByHn(string hn)
        {
            return conn.HisSelectField("SELECT p.cid FROM patient p WHERE p.hn='" + conn.ReplaceStringToSql(hn) + "'; ", "cid");
        }


        /// <summary>
        /// Generates a year-prefixed hn: the prefix is the first two characters of the
        /// Thai-calendar date from conn.GetDateThyyMMdd, and the next number is one above the
        /// highest hn starting with that prefix.
        /// </summary>
        private string GenHnYear(string computerName)
        {
            string hnYearPrefix = conn.GetDateThyyMMdd().Substring(0, 2);
            // COALESCE returns 1 when no hn has this prefix yet, which the check below turns into
            // the first number of the year.
            string hnLast = conn.HisSelectField("SELECT COALESCE(MAX(p.hn) + 1, 1) AS _hn FROM patient p WHERE p.hn LIKE '" + hnYearPrefix + "%';", "_hn");
            if (string.IsNullOrEmpty(hnLast) || hnLast == "1")
            {
                // Starts the year's sequence at prefix plus "0000001", a nine-character hn.
                hnLast = hnYearPrefix + "0000001";
            }
            SharedHnLock hnLock = new SharedHnLock();
            string hn = "";
            // Tries at most 10 candidates; if all are taken, the method returns an empty string.
            for (int i = 0; string.IsNullOrEmpty(hn) == true && i < 10; i++)
            {
                // A candidate is free only when it is neither in the patient table nor held in the
                // hn lock table by another registration still in progress.
                hnLock = hnLock.GetHn(hnLast);
                if (!string.IsNullOrEmpty(GetHn(hnLast)) || !string.IsNullOrEmpty(hnLock.Hn))
                {
                    // A taken candidate is incremented as an integer, which drops leading zeros,
                    // then passed through HnDigitYear to pad it again.
                    int hnInt = int.Parse(hnLast) + 1;
                    hnLast = HnDigitYear(hnInt.ToString());
                }
                else
                {
                    hn = hnLast;
                    // Reserving the number in the lock table stops concurrent registrations from
                    // taking it; Insert deletes this lock after all rows are written.
                    hnLock.Insert(hn, computerName);
                }
            }
            return hn;
        }

        /// <summary>
        /// Pads a number with leading zeros based on how far it is short of 7 characters.
        /// </summary>
        private string HnDigitYear(string hn)
        {
            // The shortfall from 7 picks how many zeros to prepend, e.g. "12345" is short by 2 and
            // becomes "0012345"; a shortfall of 0, a negative one, or one above 6 leaves the value
            // unchanged.
            switch (7 - hn.Length)
            {
                case 1:
                    hn = "0" + hn;
                    break;
                case 2:
                    hn = "00" + hn;
                    break;
                case 3:
                    hn = "000" + hn;
                    break;
                case 4:
                    hn = "0000" + hn;
                    break;
                case 5:
                    hn = "000000" + hn;
                    break;
                case 6:
                    hn = "000000" + hn;
                    break;
            }
            return hn;
        }

        /// <summary>
        /// Generates the next hn as one above the highest hn in the whole patient table, padded to
        /// the configured hn length.
        /// </summary>
        private string GenHnMax(string computerName)
        {
            SharedHnLock hnLock = new SharedHnLock();
            // COALESCE gives 1 for an empty table; the empty-string check below covers a failed or
            // empty lookup.
            string hnLast = conn.HisSelectField("SELECT COALESCE(MAX(p.hn) + 1, 1) AS _hn FROM patient p;", "_hn");
            if (string.IsNullOrEmpty(hnLast))
            {
                hnLast = "1";
            }
            string hn = "";
            // Same 10-attempt limit as GenHnYear; an empty return means no free number was found.
            for (int i = 0; string.IsNullOrEmpty(hn) == true && i < 10; i++)
            {
                // Padding happens at the start of every attempt because the increment below goes
                // through int.Parse and loses leading zeros.
                hnLast = HnDigit(hnLast);
                hnLock = hnLock.GetHn(hnLast);
                if (!string.IsNullOrEmpty(GetHn(hnLast)) || !string.IsNullOrEmpty(hnLock.Hn))
                {
                    hnLast = (int.Parse(hnLast) + 1).ToString();
                }
                else
                {
                    hn = hnLast;
                    hnLock.Insert(hn, computerName);
                }
            }
            return hn;
        }

        /// <summary>
        /// Pads with leading zeros up to the hn length returned by SharedSysVar.GetHnDigit.
        /// </summary>
        private string HnDigit(string hnLast)
        {
            SharedSysVar sharedSysVar = new SharedSysVar();
            // The shortfall from the configured length picks how many zeros to add, e.g. length 9
            // and "1234" is short by 5, giving "000001234"; shortfalls outside 1 to 8 leave the
            // value unchanged.
            switch (sharedSysVar.GetHnDigit() - hnLast.Length)
            {
                case 1:
                    hnLast = "0" + hnLast;
                    break;
                case 2:
                    hnLast = "00" + hnLast;
                    break;
                case 3:
                    hnLast = "000" + hnLast;
                    break;
                case 4:
                    hnLast = "0000" + hnLast;
                    break;
                case 5:
                    hnLast = "00000" + hnLast;
                    break;
                case 6:
                    hnLast = "000000" + hnLast;
                    break;
                case 7:
                    hnLast = "0000000" + hnLast;
                    break;
                case 8:
                    hnLast = "00000000" + hnLast;
                    break;
            }
            return hnLast;
        }

        /// <summary>
        /// Generates an hn from the shared serial counter named "HN", asking for a new serial on
        /// each of up to 10 attempts.
        /// </summary>
        private string GenHnSerial(string computerName)
        {
            SharedHnLock hnLock = new SharedHnLock();
            SharedSerial sharedSerial = new SharedSerial();
            string hn = "";
            int i = 0;
            string hnLast = "";
            while (string.IsNullOrEmpty(hn) == true && i < 10)
            {
                hnLast = sharedSerial.GetSerialNumber("HN", computerName);
                hnLast = HnDigit(hnLast);
                hnLock = hnLock.GetHn(hnLast);
                // Unlike the other generators, a taken number is not incremented here; the next
                // loop pass simply draws a new serial.
                if (string.IsNullOrEmpty(GetHn(hnLast)) && string.IsNullOrEmpty(hnLock.Hn))
                {
                    hn = hnLast;
                    hnLock.Insert(hn, computerName);
                }
                i++;
            }
            return hn;
        }

        /// <summary>
        /// Reads hometel only, whatever the HosxpVersion setting is.
        /// </summary>
        public string GetHomeTelByCid(string cid)
        {
            return conn.HisSelectField("SELECT p.hometel FROM patient p WHERE p.cid='" + conn.ReplaceStringToSql(cid) + "'; ", "hometel");
        }

        public string GetHomeTelByHn(string hn)
        {
            return conn.HisSelectField("SELECT p.hometel FROM patient p WHERE p.hn='" + conn.ReplaceStringToSql(hn) + "'; ", "hometel");
        }

        /// <summary>
        /// Writes the phone to mobile_phone_number for version "4" or to hometel otherwise, stamps
        /// last_update, then records the same SQL text in the replicate log.
        /// </summary>
        public void UpdateTelephone(string hn, string telephone, string computerName)
        {
            sharedSystemSetting = sharedSystemSetting.GetSharedSystemSettingAll();
            string col = sharedSystemSetting.HosxpVersion == "4" ? "mobile_phone_number='" + conn.ReplaceStringToSql(telephone) + "'" : "hometel='" + conn.ReplaceStringToSql(telephone) + "'";
            string sql = "UPDATE patient SET " + col + ",last_update='" + conn.GetNowUsDbHis() + "' WHERE hn='" + conn.ReplaceStringToSql(hn) + "';";
            conn.HisSqlCommand(sql);

            // The log entry is written after the update whether or not the update succeeded.
            SharedReplicateLog sharedReplicateLog = new SharedReplicateLog();
            sharedReplicateLog.InsertReplicatelog(sql, computerName);
        }

        /// <summary>
        /// Changes only pttype; it does not write last_update or a replicate log entry as the phone
        /// updates do.
        /// </summary>
        public void UpdatePttypeByHn(string hn, string pttype)
        {
            conn.HisSqlCommand("UPDATE patient SET pttype='" + conn.ReplaceStringToSql(pttype) + "' WHERE hn='" + conn.ReplaceStringToSql(hn) + "';");
        }

        /// <summary>
        /// Goes through conn.InsertTableHis with the computer name rather than a plain
        /// HisSqlCommand.
        /// </summary>
        public void UpdateStatusAdmit(string hn, string computerName)
        {
            conn.InsertTableHis("UPDATE patient SET admit='N' WHERE hn='" + conn.ReplaceStringToSql(hn) + "';", computerName);
        }
        /// <summary>
        /// Changes a child title to an adult title once the patient is 15 or older.
        /// </summary>
        public void UpdatePname(string hn, string computerName)
        {
            SharedPatient sharedPatient = new SharedPatient();
            sharedPatient = sharedPatient.GetAgeYearAndMountAndDayByHn(hn);
            // A missing age, e.g. for an unknown hn, becomes 0 so int.Parse does not throw and no
            // update happens.
            if (string.IsNullOrEmpty(sharedPatient.AgeYear))
            {
                sharedPatient.AgeYear = "0";
            }
            int ageYear = int.Parse(sharedPatient.AgeYear);

            // The profile is loaded after the age check only to read the current title and sex.
            sharedPatient = sharedPatient.GetSharedPatientByHn(hn);
            if (ageYear >= 15)
            {
                // Only the two child titles are replaced; sex "2" gets the adult female title and
                // any other sex value gets the adult male title.
                if (sharedPatient.Pname == "ด.ช." || sharedPatient.Pname == "ด.ญ.")
                {
                    string pname = "นาย";
                    if (sharedPatient.Sex == "2")
                    {
                        pname = "นางสาว";
                    }
                    conn.InsertTableHis("UPDATE patient SET pname='" + pname + "' WHERE hn='" + conn.ReplaceStringToSql(hn) + "';", computerName);
                }
            }
        }


        public void UpdateAgeKioskLog()
        {
        }

        public void UpdateThPatientByHn(string cid)
        {
        }

        /// <summary>
        /// Same update and replicate log as UpdateTelephone, but returns the result text from
        /// conn.HisSqlCommand to the caller.
        /// </summary>
        public string UpdatePhone(string hn, string telephone, string computerName)
        {
            sharedSystemSetting = sharedSystemSetting.GetSharedSystemSettingAll();
            string col = sharedSystemSetting.HosxpVersion == "4" ? "mobile_phone_number='" + conn.ReplaceStringToSql(telephone) + "'" : "hometel='" + conn.ReplaceStringToSql(telephone) + "'";
            string sql = "UPDATE patient SET " + col + ",last_update='" + conn.GetNowUsDbHis() + "' WHERE hn='" + conn.ReplaceStringToSql(hn) + "';";
            string returnValue = conn.HisSqlCommand(sql);

            SharedReplicateLog sharedReplicateLog = new SharedReplicateLog();
            sharedReplicateLog.InsertReplicatelog(sql, computerName);

            return returnValue;
        }
        /// <summary>
        /// Registers a new patient from smartcard data and returns the new hn, or an empty string
        /// when the smartcard record has no citizen id.
        /// </summary>
        public string Insert(string cid, string computerName)
        {
            string hn = "";
            SharedClass.MivoLio.SharedSmartcardData sharedSmartcardData = new SharedClass.MivoLio.SharedSmartcardData();
            sharedSmartcardData = sharedSmartcardData.GetSmartcardData(cid);
            try
            {
                // Nothing is written unless the smartcard lookup for this cid returned a citizen
                // id.
                if (!string.IsNullOrEmpty(sharedSmartcardData.CitizenId))
                {
                    // A citizen id that already has an hn stops registration with an exception
                    // whose message says the id is already in the system.
                    if (!string.IsNullOrEmpty(GetHnByCid(sharedSmartcardData.CitizenId)))
                    {
                        throw new Exception("มีเลขบัตรประชาชนนี้ในระบบแล้ว");
                    }

                    SharedClass.MivoLio.SharedSystemSetting sharedSystemSettingNew = new SharedClass.MivoLio.SharedSystemSetting();
                    SharedOpdConfig sharedOpdConfig = new SharedOpdConfig();
                    // Hn style "0" uses the year-prefixed generator, "1" the table-maximum
                    // generator, and any other value the serial generator.
                    switch (sharedOpdConfig.GetOpdConfig().HnStyle)
                    {
                        case "0":
                            hn = GenHnYear(computerName);
                            break;
                        case "1":
                            hn = GenHnMax(computerName);
                            break;
                        default:
                            hn = GenHnSerial(computerName);
                            break;
                    }
                    // Date and time values are taken once so every row written below carries the
                    // same timestamp.
                    string dateTimeNow = conn.GetNowUsDbHis();
                    string curDate = conn.GetCurDateUsDbHis();
                    string curTime = conn.GetCurTimeDbHis();
                    string registUser = sharedSystemSettingNew.GetList("regist_user");
                    string insurance = sharedSystemSettingNew.GetInsurancePayment();

                    SharedPttypeNo sharedPttypeNo = new SharedPttypeNo();
                    // The insurance payment type from settings is written as the patient's initial
                    // pttype record before the patient row exists.
                    sharedPttypeNo.Insert(computerName, hn, insurance, "", "", "", "", "", insurance);
                    SharedPatientPttypeLock sharedPatientPttypeLock = new SharedPatientPttypeLock();
                    sharedPatientPttypeLock.Insert(computerName, hn);
                    SharedPtCardNo sharedPtCardNo = new SharedPtCardNo();
                    sharedPtCardNo.Insert(computerName, hn, sharedSmartcardData.CitizenId, sharedSmartcardData.Expire);
                    SharedKskLog sharedKskLog = new SharedKskLog();
                    sharedKskLog.InsertHn(computerName, hn, dateTimeNow, registUser);
                    // Writes the patient row itself; address names from the card are turned into
                    // codes inside InsertPatient.
                    InsertPatient(computerName, hn, sharedSmartcardData.ThPrefix, sharedSmartcardData.ThFirstname, sharedSmartcardData.ThLastname
                        , sharedSmartcardData.Birthday, sharedSmartcardData.AddrHouseNo, sharedSmartcardData.AddrVillageNo, sharedSmartcardData.AddrTambol, sharedSmartcardData.AddrAmphur
                        , sharedSmartcardData.AddrProvince, sharedSmartcardData.Address, sharedSmartcardData.Sex, sharedSmartcardData.CitizenId, dateTimeNow, sharedSmartcardData.AddrRoad,
                        curDate, curTime);
                    SharedPatientRegiment sharedPatientRegiment = new SharedPatientRegiment();
                    sharedPatientRegiment.Insert(computerName, hn);
                    SharedHnInsert sharedHnInsert = new SharedHnInsert();
                    sharedHnInsert.Insert(computerName, hn);

                    SharedClass.MivoLio.SharedCreatePatient sharedCreatePatient = new SharedClass.MivoLio.SharedCreatePatient();
                    sharedCreatePatient.Insert(hn, cid);

                    SharedHnLock sharedHnLock = new SharedHnLock();
                    // The hn lock is released only after every related row has been written, so
                    // the number stays reserved for the whole registration.
                    sharedHnLock.Delete(hn);
                }
            }
            catch (Exception er)
            {
                // Any failure is rethrown as a new Exception carrying only the message, so callers
                // see the text of the original error but not its stack.
                throw new Exception(er.Message);
            }
            return hn;
        }


        /// <summary>
        /// Builds and writes one patient row: the card's name, birthday, address, sex and cid go
        /// into their columns, and every other column gets a fixed default or NULL.
        /// </summary>
        private void InsertPatient(string computerName,
            string hn, string pname, string fname, string lname, string birthday,
            string addrpart, string addrVillageNo, string addrTambol, string addrAmphur,
            string addrProvince, string address, string sex, string cid, string dateTimeNow, string road,
            string curDate, string curTime)
        {
            string guIid = conn.GetUuId();
            SharedThaiAddress sharedThaiAddress = new SharedThaiAddress();
            // Address codes are resolved in order, each narrowed by the ones before it: the amphur
            // by province code, the tambon by province and amphur codes.
            string provinceCode = sharedThaiAddress.GetProvinceCodeByName(addrProvince);
            string amphurCode = sharedThaiAddress.GetAumphurCodeByName(addrAmphur, provinceCode);
            string tambonCode = sharedThaiAddress.GetTambonCodeByName(addrTambol, provinceCode, amphurCode);
            SharedOpdConfig sharedOpdConfig = new SharedOpdConfig();
            sharedOpdConfig = sharedOpdConfig.GetHospiatal();
            try
            {
                // The village number has its leading Thai village label and space removed, e.g. a
                // card value of that label followed by "5" is stored as "5". The hospital code
                // comes from the OPD configuration and the registration time from curTime.
                conn.InsertTableHis("INSERT INTO patient (hos_guid,hn,pname,fname,lname,occupation,citizenship,birthday,addrpart,moopart,\r\n" +
                                "                tmbpart,amppart,chwpart,bloodgrp,clinic,deathday,drugallergy,familyno,fathername,firstday,hometel,informaddr,\r\n" +
                                "                informname,informrelation,informtel,marrystatus,mathername,hn_int,nationality,opdlocation,pttype,religion,sex,spsname,\r\n" +
                                "                truebirthday,workaddr,worktel,hcode,cid,hid,educate,family_status,labor_type,last_update,type_area,road,father_cid,mother_cid,\r\n" +
                                "                couple_cid,person_type,private_doctor_name,legal_action,death_code504,death_diag,node_id,admit,midname,po_code,fatherlname,\r\n" +
                                "                motherlname,spslname,country,email,birthtime,mother_hn,last_visit,death,height,inregion,reg_time,oldcode,lang,gov_chronic_id,\r\n" +
                                "                in_cups,patient_type_id,addr_soi,work_addr,father_hn,alias_name,destroyed,old_addr,fname_soundex,lname_soundex,bloodgroup_rh,\r\n" +
                                "                passport_no,addressid,mobile_phone_number,anonymous_person,ec_fname,ec_lname,hospital_department_id,membercard_no,ec_relation_type_id,\r\n" +
                                "                patient_color_id,number_of_relatives,birth_order,person_labor_type_id,is_card_destroy,card_destroy_date,g6pd,vid) VALUES \r\n" +
                                "                ('" + guIid + "','" + conn.ReplaceStringToSql(hn) + "','" + conn.ReplaceStringToSql(pname) + "','" + conn.ReplaceStringToSql(fname) + "','" + conn.ReplaceStringToSql(lname) + "','000','99','" + conn.ReplaceStringToSql(birthday) + "','" + conn.ReplaceStringToSql(addrpart) + "','" + conn.ReplaceStringToSql(addrVillageNo.Replace("หมู่ที่ ", "")) + "',\r\n" +
                                "                '" + conn.ReplaceStringToSql(tambonCode) + "','" + conn.ReplaceStringToSql(amphurCode) + "','" + conn.ReplaceStringToSql(provinceCode) + "','','',NULL,'',NULL,'','" + curDate + "','','" + conn.ReplaceStringToSql(address) + "',\r\n" +
                                "                '','','','1','',NULL,'99',NULL,'10','01','" + conn.ReplaceStringToSql(sex) + "','',\r\n" +
                                "                'N',NULL,NULL,'" + conn.ReplaceStringToSql(sharedOpdConfig.HospitalCode) + "','" + conn.ReplaceStringToSql(cid) + "',NULL,NULL,NULL,NULL,'" + dateTimeNow + "',NULL,'" + conn.ReplaceStringToSql(road) + "','','',\r\n" +
                                "                '',NULL,'',NULL,NULL,NULL,'',NULL,'','','',\r\n" +
                                "                '','','99','','00:00:00','',NULL,'N',NULL,'N','" + curTime + "','','TH','',\r\n" +
                                "                'N',NULL,NULL,'',NULL,'',NULL,NULL,'','','','',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);", computerName);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so Insert goes on to write the remaining
                // rows and returns the hn even if the patient row was not written.
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Looks up the citizen id of the patient on a visit; there is no try/catch, so query
        /// errors reach the caller.
        /// </summary>
        public SharedPatient GetSharedPatientByVn(string vn)
        {
            SharedPatient sharedPatient = new SharedPatient();
            conn.dataSql = conn.HisGetDataSql("SELECT p.cid FROM ovst o \r\n" +
                        "                        LEFT JOIN patient p ON p.hn=o.hn\r\n" +
                        "                        WHERE o.vn ='" + conn.ReplaceStringToSql(vn) + "' LIMIT 1;");
            foreach (DataRow Data in conn.dataSql.Rows)
            {
                sharedPatient.Cid = Data["cid"].ToString();
            }
            return sharedPatient;
        }

        /// <summary>
        /// Applies edits a patient submitted online to the patient row matched by citizen id, then
        /// marks that online record as processed.
        /// </summary>
        public void UpdatetPatientOnline(string cid)
        {
            SharedOnlineInformation sharedOnlineInformation = new SharedOnlineInformation();
            sharedOnlineInformation = sharedOnlineInformation.GetSharedOnlineInformationByCid(cid);
            // An empty Cid means no online record was found, and nothing is changed.
            if (!string.IsNullOrEmpty(sharedOnlineInformation.Cid))
            {
                // The phone edit goes to hometel here regardless of the HosxpVersion setting.
                string sql = "UPDATE patient SET occupation='" + conn.ReplaceStringToSql(sharedOnlineInformation.Occupation_edit) + "',addrpart='" + conn.ReplaceStringToSql(sharedOnlineInformation.Addrpart) + "'," +
                                "moopart='" + conn.ReplaceStringToSql(sharedOnlineInformation.Moopart) + "',tmbpart='" + conn.ReplaceStringToSql(sharedOnlineInformation.Tmbpart) + "',amppart='" + conn.ReplaceStringToSql(sharedOnlineInformation.Amppart) + "'," +
                                "chwpart='" + conn.ReplaceStringToSql(sharedOnlineInformation.Chwpart) + "',hometel='" + conn.ReplaceStringToSql(sharedOnlineInformation.Phone_edit) + "',informaddr='" + conn.ReplaceStringToSql(sharedOnlineInformation.Address_edit) + "'," +
                                "informname='" + conn.ReplaceStringToSql(sharedOnlineInformation.Nameadd_edit) + "',informtel='" + conn.ReplaceStringToSql(sharedOnlineInformation.Teladd_edit) + "',marrystatus='" + conn.ReplaceStringToSql(sharedOnlineInformation.Status_edit) + "' WHERE cid='" + conn.ReplaceStringToSql(sharedOnlineInformation.Cid) + "';";
                conn.HisSqlCommand(sql);
                // The online record is marked only after the update command has been sent.
                sharedOnlineInformation.UpdateStatusInformation(sharedOnlineInformation.Cid);
            }
        }

        /// <summary>
        /// Returns last_update only when it is more than five months old; a recent update means no
        /// row matches the query.
        /// </summary>
        public string GetLastUpdateByHn(string hn)
        {
            return conn.HisSelectField("SELECT pt.last_update FROM patient pt WHERE pt.hn='" + conn.ReplaceStringToSql(hn) + "' AND pt.last_update < CURRENT_TIMESTAMP - INTERVAL '5' MONTH;", "last_update");
        }
    }
}
