/*
 * Keeps one sound value per room code in sound_service. GetSoundByRoomCode reads it, and
 * UpdateSound inserts a new room or overwrites the sound of an existing room.
 */
namespace SharedClass.MivoLio
{
    public class SharedSoundService
    {
        private SharedConnectData conn = new SharedConnectData();
        public string GetSoundByRoomCode(string roomCode)
        {
            return conn.PeldevioSelectField("SELECT s.sound FROM sound_service s WHERE s.room_code='" + SharedSqlText.Escape(roomCode) + "';", "sound");
        }

        public void UpdateSound(string roomCode, string sound)
        {
            // roomCode is escaped here for both queries below, while sound goes through the
            // connection helper's ReplaceStringToSql instead.
            roomCode = SharedSqlText.Escape(roomCode);
            // A null or empty lookup result is taken to mean the room has no row yet, which
            // selects the INSERT branch.
            if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT s.room_code FROM sound_service s WHERE s.room_code='" + roomCode + "'; ", "room_code")))
            {
                conn.PeldevioSqlCommand("INSERT INTO sound_service(room_code,sound) VALUES('" + roomCode + "','" + conn.ReplaceStringToSql(sound) + "');");
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE sound_service SET sound='" + conn.ReplaceStringToSql(sound) + "' WHERE room_code='" + roomCode + "'; ");
            }
        }
    }
}
