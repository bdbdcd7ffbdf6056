/*
 * Returns month_name from the month table for monthCode, doubling backslashes and single quotes in
 * the code first. A null code becomes an empty literal.
 */
namespace SharedClass.MivoLio
{
    public class SharedMonth
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetMonthNameByMonthCode(string monthCode)
        {
            return conn.PeldevioSelectField("SELECT m.month_name FROM month m WHERE m.month_code='" + (monthCode == null ? null : monthCode.Replace("\\", "\\\\").Replace("'", "''")) + @"'; ", "month_name");
        }
    }
}
