/*
 * Reads and writes each citizen's photo text in smartcard_data_photo, one row per citizen id.
 * GetPhoto looks up the stored value, and Insert adds a row or replaces the photo of an existing
 * one.
 */
namespace SharedClass.MivoLio
{
    public class SharedSmartcardDataPhoto
    {
        private SharedConnectData conn = new SharedConnectData();
        public string GetPhoto(string cid)
        {
            return conn.PeldevioSelectField("SELECT p.photo_bitmap FROM smartcard_data_photo p WHERE p.citizen_id='" + SharedSqlText.Escape(cid) + "'; ", "photo_bitmap");
        }

        public void Insert(string cid, string photo)
        {
            // If either value is null or empty nothing is written, so passing an empty photo never
            // clears one that is already stored.
            if (!string.IsNullOrEmpty(cid) && !string.IsNullOrEmpty(photo))
            {
                // Both values are escaped once, before use, so the existence check and the write
                // that follows use the same escaped id.
                cid = SharedSqlText.Escape(cid);
                photo = SharedSqlText.Escape(photo);

                if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT p.citizen_id FROM smartcard_data_photo p WHERE p.citizen_id='" + cid + "'; ", "citizen_id")))
                {
                    conn.PeldevioSqlCommand("INSERT INTO smartcard_data_photo VALUES('" + cid + "','" + photo + "');");
                }
                else
                {
                    conn.PeldevioSqlCommand("UPDATE smartcard_data_photo SET photo_bitmap='" + photo + "' WHERE citizen_id='" + cid + "'; ");
                }
            }
        }
    }
}
