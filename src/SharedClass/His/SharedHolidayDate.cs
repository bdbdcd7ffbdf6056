/*
 * Returns a holiday date formatted year-month-day when today, or a given date, is in the holiday
 * table; callers can treat a null or empty result as not a holiday.
 */
namespace SharedClass.His
{
    public class SharedHolidayDate
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetDateHoliday()
        {
            return conn.HisSelectField("SELECT DATE_FORMAT(h.holiday_date,'%Y-%m-%d') AS _holiday_date FROM holiday h WHERE h.holiday_date=CURDATE();", "_holiday_date");
        }

        public string GetDateHolidayByDate(string date)
        {
            return conn.HisSelectField("SELECT DATE_FORMAT(h.holiday_date,'%Y-%m-%d') AS _holiday_date FROM holiday h WHERE h.holiday_date=@p0;", "_holiday_date", date);
        }
    }
}
