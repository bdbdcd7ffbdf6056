/*
 * Adds a vn_insert row holding the visit's clinic list only if none exists for that visit. A
 * SELECT runs first, so repeated calls for the same vn insert once. Both values are escaped by
 * SqlText.
 */
namespace SharedClass.His
{
    public class SharedVnInsert
    {
        private SharedConnectData conn = new SharedConnectData();

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        public void InsertVnInsert(string vn, string clinicList, string computerName)
        {
            if (string.IsNullOrEmpty(this.conn.HisSelectField("SELECT vn FROM vn_insert WHERE vn='" + SqlText(vn) + "';", "vn")))
            {
                this.conn.InsertTableHis("INSERT INTO vn_insert(vn,clinic_list) VALUES('" + SqlText(vn) + "','" + SqlText(clinicList) + "');", computerName);
            }
        }
    }
}
