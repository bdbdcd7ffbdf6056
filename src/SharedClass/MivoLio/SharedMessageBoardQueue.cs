/*
 * Stores one message per room in message_board_queue. GetMessageByRoomCode reads it.
 * UpdateMessageByRoomCodeAndMessage checks whether the room already has a row, inserting one if it
 * does not and updating the existing one if it does.
 */
namespace SharedClass.MivoLio
{
    public class SharedMessageBoardQueue
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetMessageByRoomCode(string roomCode)
        {
            return conn.PeldevioSelectField("SELECT m.message FROM message_board_queue m WHERE m.room_code='" + roomCode + @"';", "message");
        }

        public void UpdateMessageByRoomCodeAndMessage(string roomCode, string message)
        {

            if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT m.room_code FROM message_board_queue m  WHERE m.room_code='" + roomCode + @"'; ", "room_code")))
            {
                // message passes through ReplaceStringToSql; roomCode is inserted exactly as
                // given.
                conn.PeldevioSqlCommand(@"INSERT INTO message_board_queue(room_code,message) VALUES('" + roomCode + @"','" + conn.ReplaceStringToSql(message) + @"');");
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE message_board_queue SET message='" + conn.ReplaceStringToSql(message) + "' WHERE room_code='" + roomCode + "' ");
            }

        }
    }
}
