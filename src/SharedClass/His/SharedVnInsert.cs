namespace SharedClass.His
{
    public class SharedVnInsert
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertVnInsert(string vn, string clinicList, string computerName)
        {
            if (string.IsNullOrEmpty(this.conn.HisSelectField("SELECT vn FROM vn_insert WHERE vn='" + vn + "';", "vn")))
            {
                this.conn.InsertTableHis("INSERT INTO vn_insert(vn,clinic_list) VALUES('" + vn + "','" + clinicList + "');", computerName);
            }
        }
    }
}
