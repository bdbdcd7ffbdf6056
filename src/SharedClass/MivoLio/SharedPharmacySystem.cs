/*
 * Registers pharmacy systems by id in the pharmacy_system table, inserting a row only when
 * GetPharmacySystemId finds none for that id.
 */
using System.Globalization;

namespace SharedClass.MivoLio
{
    public class SharedPharmacySystem
    {
        private SharedConnectData conn = new SharedConnectData();

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "'" + EscapeSql(value) + "'";
        }

        public string GetPharmacySystemId(string pharmacySystemId)
        {
            // Returns the id itself when found, or a null or empty value that Insert reads as
            // absent.
            return conn.PeldevioSelectField(@"
                SELECT p.pharmacy_system_id 
                FROM pharmacy_system p 
                WHERE p.pharmacy_system_id='" + EscapeSql(pharmacySystemId) + @"'; ", "pharmacy_system_id");
        }

        /// <summary>
        /// Does nothing for an id that is already present, so an existing system_name is left
        /// unchanged. A numeric id is written unquoted through SqlNumber.
        /// </summary>
        public void Insert(string pharmacySystemId, string systemName)
        {
            if (string.IsNullOrEmpty(GetPharmacySystemId(pharmacySystemId)))
            {
                conn.PeldevioSqlCommand("INSERT INTO pharmacy_system(pharmacy_system_id,system_name) VALUES(" + SqlNumber(pharmacySystemId) + @",'" + EscapeSql(systemName) + "');");
            }
        }
    }
}
