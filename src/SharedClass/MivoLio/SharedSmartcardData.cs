/*
 * Stores and loads the personal, address and date data read from a smartcard in the smartcard_data
 * table, with the photo kept separately through SharedSmartcardDataPhoto. GetCid checks whether a
 * citizen id already has a row, and Insert uses that check to choose between INSERT and UPDATE
 * before writing the photo. GetSmartcardData runs the reverse path: it selects the row, copies
 * each column into a new instance, and fetches the photo with a second query. Dates are normalized
 * to a year-month-day string by ConvertDate before storage. Read errors are logged and swallowed,
 * while write errors are logged and rethrown.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// One type serves both as the record for a single card and as the accessor that reads and
    /// writes it, so GetSmartcardData returns a new instance rather than filling the one it is
    /// called on.
    /// </summary>
    public class SharedSmartcardData
    {
        private string citizenId;
        private string enMiddlename;
        private string enPrefix;
        private string enFirstname;
        private string enLastname;
        private string thMiddlename;
        private string thPrefix;
        private string thFirstname;
        private string thLastname;
        private string sex;
        private string birthdayYearString;
        private string birthday;
        private string expireString;
        private string expire;
        private string issue;
        private string addrProvince;
        private string addrAmphur;
        private string addrTambol;
        private string addrRoad;
        private string addrLane;
        private string addrVillageNo;
        private string addrHouseNo;
        private string address;
        private string photoBitmap;
        private string issuer;
        /// <summary>
        /// Every instance builds its own connection helper, and GetSmartcardData keeps its query
        /// result in that helper's dataSql, so that state belongs to the instance that ran the
        /// query.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        public string CitizenId { get => citizenId; set => citizenId = value; }
        public string EnMiddlename { get => enMiddlename; set => enMiddlename = value; }
        public string EnPrefix { get => enPrefix; set => enPrefix = value; }
        public string EnFirstname { get => enFirstname; set => enFirstname = value; }
        public string EnLastname { get => enLastname; set => enLastname = value; }
        public string ThMiddlename { get => thMiddlename; set => thMiddlename = value; }
        public string ThPrefix { get => thPrefix; set => thPrefix = value; }
        public string ThFirstname { get => thFirstname; set => thFirstname = value; }
        public string ThLastname { get => thLastname; set => thLastname = value; }
        public string Sex { get => sex; set => sex = value; }
        public string BirthdayYearString { get => birthdayYearString; set => birthdayYearString = value; }
        /// <summary>
        /// Birthday, Expire and Issue hold whatever text the caller set, and Insert passes them
        /// through ConvertDate before storing; BirthdayYearString and ExpireString are stored
        /// exactly as given.
        /// </summary>
        public string Birthday { get => birthday; set => birthday = value; }
        public string ExpireString { get => expireString; set => expireString = value; }
        public string Expire { get => expire; set => expire = value; }
        public string Issue { get => issue; set => issue = value; }
        public string AddrAmphur { get => addrAmphur; set => addrAmphur = value; }
        public string AddrTambol { get => addrTambol; set => addrTambol = value; }
        public string AddrRoad { get => addrRoad; set => addrRoad = value; }
        public string AddrLane { get => addrLane; set => addrLane = value; }
        public string AddrVillageNo { get => addrVillageNo; set => addrVillageNo = value; }
        public string AddrHouseNo { get => addrHouseNo; set => addrHouseNo = value; }
        public string Address { get => address; set => address = value; }
        public string PhotoBitmap { get => photoBitmap; set => photoBitmap = value; }
        public string Issuer { get => issuer; set => issuer = value; }
        public string AddrProvince { get => addrProvince; set => addrProvince = value; }

        /// <summary>
        /// Returns the stored citizen_id when a row exists for cid; Insert treats a null or empty
        /// result as meaning there is no row yet.
        /// </summary>
        public string GetCid(string cid)
        {
            return conn.PeldevioSelectField("SELECT s.citizen_id FROM smartcard_data s WHERE s.citizen_id='" + SharedSqlText.Escape(cid) + "'; ", "citizen_id");
        }

        /// <summary>
        /// Delegates to the photo table's lookup, so the photo is read with its own query, separate
        /// from the main row.
        /// </summary>
        public string GetPhoto(string cid)
        {
            SharedSmartcardDataPhoto photo = new SharedSmartcardDataPhoto();
            return photo.GetPhoto(cid);
        }

        /// <summary>
        /// When no row matches, the returned object has every property still null, and callers
        /// cannot tell that apart from an empty record except by checking CitizenId.
        /// </summary>
        public SharedSmartcardData GetSmartcardData(string cid)
        {
            SharedSmartcardData smc = new SharedSmartcardData();
            SharedSmartcardDataPhoto photo = new SharedSmartcardDataPhoto();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT s.* FROM smartcard_data s WHERE s.citizen_id='" + SharedSqlText.Escape(cid) + "'; ");

                // citizen_id is used as the key, but if several rows came back each would
                // overwrite the same object, leaving the last row's values.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    smc.CitizenId = row["citizen_id"].ToString();
                    smc.EnPrefix = row["en_prefix"].ToString();
                    smc.EnMiddlename = row["en_middlename"].ToString();
                    smc.EnFirstname = row["en_firstname"].ToString();
                    smc.EnLastname = row["en_lastname"].ToString();
                    smc.ThMiddlename = row["th_middlename"].ToString();
                    smc.ThPrefix = row["th_prefix"].ToString();
                    smc.ThFirstname = row["th_firstname"].ToString();
                    smc.ThLastname = row["th_lastname"].ToString();
                    smc.Sex = row["sex"].ToString();
                    smc.BirthdayYearString = row["birthday_year_string"].ToString();
                    smc.Birthday = row["birthday"].ToString();
                    smc.ExpireString = row["expire_string"].ToString();
                    smc.Expire = row["expire"].ToString();
                    smc.Issue = row["issue"].ToString();
                    smc.AddrProvince = row["addr_province"].ToString();
                    smc.AddrAmphur = row["addr_amphur"].ToString();
                    smc.AddrTambol = row["addr_tambol"].ToString();
                    smc.AddrRoad = row["addr_road"].ToString();
                    smc.AddrTambol = row["addr_tambol"].ToString();
                    smc.AddrLane = row["addr_lane"].ToString();
                    smc.AddrVillageNo = row["addr_village_no"].ToString();
                    smc.AddrHouseNo = row["addr_house_no"].ToString();
                    smc.Address = row["address"].ToString();
                    // The photo comes from a separate table, so this runs one extra query for each
                    // row; a missing photo leaves PhotoBitmap as whatever GetPhoto returns for no
                    // match.
                    smc.PhotoBitmap = photo.GetPhoto(row["citizen_id"].ToString());
                    smc.Issuer = row["issuer"].ToString();

                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so the caller gets back whatever fields were filled
                // before the failure.
                conn.WriteLog(ex.ToString());
            }
            return smc;
        }

        /// <summary>
        /// Acts as an upsert keyed on CitizenId: a new citizen id gets an INSERT, a known one gets
        /// an UPDATE of every other column, and then the photo is written.
        /// </summary>
        public void Insert(SharedSmartcardData sharedSmartcardData)
        {
            try
            {
                string cid = GetCid(sharedSmartcardData.CitizenId);
                // The dates are converted once, before the branch, so the INSERT and the UPDATE
                // store the same normalized text.
                string birthday = ConvertDate(sharedSmartcardData.Birthday);
                string expire = ConvertDate(sharedSmartcardData.Expire);
                string issue = ConvertDate(sharedSmartcardData.Issue);
                if (string.IsNullOrEmpty(cid))
                {
                    // The INSERT names no columns, so values bind by position; their order here
                    // (en_middlename before en_prefix, issuer last) must match the table's column
                    // order, or values land in the wrong columns.
                    conn.PeldevioSqlCommand(
                    @"INSERT INTO smartcard_data VALUES(
                    '" + SharedSqlText.Escape(sharedSmartcardData.CitizenId) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.EnMiddlename) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.EnPrefix) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.EnFirstname) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.EnLastname) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.ThMiddlename) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.ThPrefix) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.ThFirstname) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.ThLastname) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.Sex) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.BirthdayYearString) + @"',
                    '" + SharedSqlText.Escape(birthday) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.ExpireString) + @"',
                    '" + SharedSqlText.Escape(expire) + @"',
                    '" + SharedSqlText.Escape(issue) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.AddrProvince) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.AddrAmphur) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.AddrTambol) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.AddrRoad) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.AddrLane) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.AddrVillageNo) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.AddrHouseNo) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.Address) + @"',
                    '" + SharedSqlText.Escape(sharedSmartcardData.Issuer) + @"'
                    );");
                }
                else
                {
                    // citizen_id appears only in the WHERE clause, so an existing row's key is
                    // never changed by this statement.
                    conn.PeldevioSqlCommand(
                    @"UPDATE smartcard_data SET 
                    en_middlename='" + SharedSqlText.Escape(sharedSmartcardData.EnMiddlename) + @"',
                    en_prefix='" + SharedSqlText.Escape(sharedSmartcardData.EnPrefix) + @"',
                    en_firstname='" + SharedSqlText.Escape(sharedSmartcardData.EnFirstname) + @"',
                    en_lastname='" + SharedSqlText.Escape(sharedSmartcardData.EnLastname) + @"',
                    th_middlename='" + SharedSqlText.Escape(sharedSmartcardData.ThMiddlename) + @"',
                    th_prefix='" + SharedSqlText.Escape(sharedSmartcardData.ThPrefix) + @"',
                    th_firstname='" + SharedSqlText.Escape(sharedSmartcardData.ThFirstname) + @"',
                    th_lastname='" + SharedSqlText.Escape(sharedSmartcardData.ThLastname) + @"',
                    sex='" + SharedSqlText.Escape(sharedSmartcardData.Sex) + @"',
                    birthday_year_string='" + SharedSqlText.Escape(sharedSmartcardData.BirthdayYearString) + @"',
                    birthday='" + SharedSqlText.Escape(birthday) + @"',
                    expire_string='" + SharedSqlText.Escape(sharedSmartcardData.ExpireString) + @"',
                    expire='" + SharedSqlText.Escape(expire) + @"',
                    issue='" + SharedSqlText.Escape(issue) + @"',   
                    addr_province='" + SharedSqlText.Escape(sharedSmartcardData.AddrProvince) + @"',
                    addr_amphur='" + SharedSqlText.Escape(sharedSmartcardData.AddrAmphur) + @"',
                    addr_tambol='" + SharedSqlText.Escape(sharedSmartcardData.AddrTambol) + @"',
                    addr_road='" + SharedSqlText.Escape(sharedSmartcardData.AddrRoad) + @"',
                    addr_lane='" + SharedSqlText.Escape(sharedSmartcardData.AddrLane) + @"',
                    addr_village_no='" + SharedSqlText.Escape(sharedSmartcardData.AddrVillageNo) + @"',
                    addr_house_no='" + SharedSqlText.Escape(sharedSmartcardData.AddrHouseNo) + @"',
                    address='" + SharedSqlText.Escape(sharedSmartcardData.Address) + @"',
                    issuer='" + SharedSqlText.Escape(sharedSmartcardData.Issuer) + @"'
                    WHERE citizen_id='"+ SharedSqlText.Escape(sharedSmartcardData.CitizenId) + @"'; ");
                }

                // The photo write is a separate command issued after the main row, so the row may
                // already be saved if the photo write throws.
                SharedSmartcardDataPhoto photo = new SharedSmartcardDataPhoto();
                photo.Insert(sharedSmartcardData.CitizenId, sharedSmartcardData.PhotoBitmap);
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // Unlike the read methods, failures are passed on to the caller after being
                // logged.
                throw;
            }
           
        }

        /// <summary>
        /// Turns a date string into year-month-day form, lowering large years; null or empty input
        /// is returned untouched.
        /// </summary>
        private string ConvertDate(string date)
        {
            try
            {
                if (!string.IsNullOrEmpty(date))
                {
                    // Only the text before the first space is parsed, which drops a trailing time
                    // part such as "00:00:00".
                    string startDate = date.Split(' ')[0].ToString();
                    // DateTime.Parse follows the current culture, so the day and month order the
                    // input needs depends on the machine's settings.
                    DateTime dt = DateTime.Parse(startDate);
                    int yearTh = int.Parse(dt.ToString("yyyy")); //ส่วนของปี
                    // Years above 2100 are reduced by 543: a parsed year of 2567 becomes 2024,
                    // while 1990 is left as it is.
                    if (yearTh > 2100)
                    {
                        yearTh -= 543;
                    }
                    // The result looks like "2024-03-15": the adjusted year, then month and day
                    // from the parsed date, each padded to two digits.
                    date = yearTh.ToString() + "-";
                    date += dt.ToString("MM-dd");
                }
            }
            catch (Exception ex)
            {
                // When parsing fails the original string is returned unchanged after logging, so
                // unparsed text reaches the database as it was given.
                conn.WriteLog(ex.ToString());
            }
            return date;
        }
    }
}
