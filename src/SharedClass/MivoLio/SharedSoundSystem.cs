/*
 * Reads and changes the URL stored in sound_system; reading is tied to the row with id '1', while
 * updating can target any id.
 */
namespace SharedClass.MivoLio
{
    public class SharedSoundSystem
    {
        private SharedConnectData conn = new SharedConnectData();
        public string GetUrlPeldevioTTs()
        {
            return conn.PeldevioSelectField("SELECT s.url FROM sound_system s WHERE s.sound_system_id='1';", "url");
        }

        /// <summary>
        /// Only updates: if no row has this id the UPDATE matches nothing, and no row is created.
        /// </summary>
        public void UpdateUrl(string soundSystemId,string url)
        {
            conn.PeldevioSqlCommand("UPDATE sound_system SET url='" + SharedSqlText.Escape(url) + "' WHERE sound_system_id='" + SharedSqlText.Escape(soundSystemId) + "';");
        }
    }
}
