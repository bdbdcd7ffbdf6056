/*
 * Reads and saves the per-room settings that SharedOtherQueue uses to build numbers: a category
 * prefix, a digit count for padding, a message and a sound_service value. Insert works as an
 * upsert keyed on room_code.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOtherRoom
    {
        private SharedConnectData conn = new SharedConnectData();
        private string roomCode;
        private string categoryName;
        private string queueLenght;
        private string message;
        private string soundService;

        public string RoomCode { get => roomCode ; set => roomCode = value ; }
        public string CategoryName { get => categoryName ; set => categoryName = value ; }
        public string QueueLenght { get => queueLenght ; set => queueLenght = value ; }
        public string Message { get => message ; set => message = value ; }
        public string SoundService { get => soundService ; set => soundService = value ; }

        /// <summary>
        /// Loads one room's settings. An unknown room returns an object with null fields, and
        /// failures are rethrown with only their message.
        /// </summary>
        public SharedOtherRoom GetOtherRoom(string roomCode)
        {
            SharedOtherRoom data = new SharedOtherRoom();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT r.* FROM other_room r WHERE r.room_code='" + conn.ReplaceStringToSql(roomCode) + "'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.RoomCode = row["room_code"].ToString();
                    data.CategoryName = row["category_name"].ToString();
                    data.QueueLenght = row["queue_lenght"].ToString();
                    data.Message = row["message"].ToString();
                    data.SoundService = row["sound_service"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Creates or updates the settings stored for roomCode.
        /// </summary>
        public void Insert(string roomCode, string categoryName, string queueLenght, string message, string soundService)
        {
            try
            {
                // These three fields are escaped once here and then placed in the SQL unchanged;
                // roomCode is escaped at each use instead.
                categoryName = conn.ReplaceStringToSql(categoryName);
                message = conn.ReplaceStringToSql(message);
                soundService = conn.ReplaceStringToSql(soundService);

                if (string.IsNullOrEmpty(roomCode))
                {
                    throw new Exception("กรุณาเลือกห้อง");
                }
                // Only an upper cap applies: "6" becomes "4", while 0 or negative values pass
                // through. An empty value becomes "1". Non-numeric text makes int.Parse throw,
                // which is rethrown by message. The value is written unquoted as a number.
                if (!string.IsNullOrEmpty(queueLenght))
                {
                    int _queueLenght = int.Parse(queueLenght);
                    if (_queueLenght > 4)
                    {
                        queueLenght = "4";
                    }
                }
                else
                {
                    queueLenght = "1";
                }

                // An existing room_code gets its settings updated; otherwise a new row is
                // inserted.
                if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT r.room_code FROM other_room r WHERE r.room_code='" + conn.ReplaceStringToSql(roomCode) + "'; ", "room_code")))
                {
                    conn.PeldevioSqlCommand(@"INSERT INTO other_room(room_code, category_name, queue_lenght, message, sound_service) VALUES(
                            '" + conn.ReplaceStringToSql(roomCode) + @"',
                            '" + categoryName + @"',
                            " + queueLenght + @",
                            '" + message + @"',
                            '" + soundService + @"');
                        ");
                }
                else
                {
                    conn.PeldevioSqlCommand(@"UPDATE other_room SET 
                            category_name='" + categoryName + @"',
                            queue_lenght=" + queueLenght + @",
                            message='" + message + @"',
                            sound_service='" + soundService + @"'
                            WHERE room_code='" + conn.ReplaceStringToSql(roomCode) + @"'; ");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
