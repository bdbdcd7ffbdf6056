/*
 * Manages the room_dental table, where each row belongs to a room code and carries a name, a
 * sound-service value and a message. Readers map rows into SharedRoomDental objects. Insert both
 * creates and edits, depending on whether an id is given, and reports input problems as a returned
 * text message instead of throwing. UpdateMessage is the only writer of sound_service and message.
 * None of these methods catches exceptions, so database errors reach the caller.
 */
using SharedClass.His;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedRoomDental
    {
        /// <summary>
        /// Each instance, including list items, creates its own helper, and each query overwrites
        /// that helper's dataSql table.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        private string roomDentalId;
        private string roomCode;
        private string roomName;
        private string message;
        private string soundService;

        public string RoomDentalId { get => roomDentalId; set => roomDentalId = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string RoomName { get => roomName; set => roomName = value; }
        public string Message { get => message; set => message = value; }
        public string SoundService { get => soundService; set => soundService = value; }

        /// <summary>
        /// Returns the rows for one room code in id order; an unknown code gives an empty list.
        /// </summary>
        public List<SharedRoomDental> GetRoomDentals(string roomCode)
        {
            List<SharedRoomDental> sharedRoomDentals = new List<SharedRoomDental>();
            this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.* FROM room_dental r WHERE r.room_code='" + this.conn.ReplaceStringToSql(roomCode) + "' ORDER BY r.room_dental_id;");
            foreach(DataRow r in this.conn.dataSql.Rows)
            {
                sharedRoomDentals.Add(new SharedRoomDental()
                {
                    RoomDentalId = r["room_dental_id"].ToString(),
                    RoomCode = r["room_code"].ToString(),
                    RoomName = r["room_name"].ToString(),
                    SoundService = r["sound_service"].ToString(),
                    Message = r["message"].ToString()
                });
            }
            return sharedRoomDentals;
        }

        /// <summary>
        /// Fetches one row by id. With no match, every property of the returned object stays null.
        /// </summary>
        public SharedRoomDental GetRoomDentalId(string roomDentalId)
        {
            SharedRoomDental sharedRoomDental = new SharedRoomDental();
            this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.* FROM room_dental r WHERE r.room_dental_id='" + this.conn.ReplaceStringToSql(roomDentalId) + "';");
            foreach (DataRow r in this.conn.dataSql.Rows)
            {
                sharedRoomDental.RoomDentalId = r["room_dental_id"].ToString();
                sharedRoomDental.RoomCode = r["room_code"].ToString(); 
                sharedRoomDental.RoomName = r["room_name"].ToString(); 
                sharedRoomDental.SoundService = r["sound_service"].ToString();
                sharedRoomDental.Message = r["message"].ToString();
            }
            return sharedRoomDental;
        }

        /// <summary>
        /// Returns every row across all rooms, in id order.
        /// </summary>
        public List<SharedRoomDental> GetRoomDentalAll()
        {
            List<SharedRoomDental> sharedRoomDentals = new List<SharedRoomDental>();
            this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.* FROM room_dental r ORDER BY r.room_dental_id;");
            foreach (DataRow r in this.conn.dataSql.Rows)
            {
                sharedRoomDentals.Add(new SharedRoomDental() {
                    RoomDentalId = r["room_dental_id"].ToString(),
                    RoomCode = r["room_code"].ToString(),
                    RoomName = r["room_name"].ToString(), 
                    SoundService = r["sound_service"].ToString(), 
                    Message = r["message"].ToString()
                });
            }
            return sharedRoomDentals;
        }

        /// <summary>
        /// Creates a row when roomDentalId is null or empty; otherwise it updates that row's room
        /// code and name. Returns an empty string on success, or a validation message. Checks run
        /// in order: room code present, name present, then no other row with the same name.
        /// Excluding the row's own id lets an edit keep its current name: re-saving id 5 with the
        /// name it already has finds no other row and succeeds. Inputs are escaped before the
        /// emptiness tests.
        /// </summary>
        public string Insert(string roomCode,string roomName,string roomDentalId)
        {
            string msg = "";
            roomName = this.conn.ReplaceStringToSql(roomName);
            roomCode = this.conn.ReplaceStringToSql(roomCode);
            roomDentalId = this.conn.ReplaceStringToSql(roomDentalId);
            if (string.IsNullOrEmpty(roomCode))
            {
                msg = "ไม่พบรหัสห้อง";
            }
            else if (string.IsNullOrEmpty(roomName))
            {
                msg = "กรุณาระบุห้อง";
            }
            else if (string.IsNullOrEmpty(this.conn.PeldevioSelectField(@"
                    SELECT r.room_dental_id
                    FROM room_dental r 
                    WHERE r.room_name='" + roomName + @"' AND r.room_dental_id!='" + roomDentalId + "'; ", "room_dental_id")))
            {
                if (string.IsNullOrEmpty(roomDentalId))
                {
                    // No id is written, so the table supplies room_dental_id. sound_service and
                    // message are not set here.
                    this.conn.PeldevioSqlCommand("INSERT INTO room_dental(room_code,room_name) VALUES('" + roomCode + "','" + roomName + "');");
                }
                else
                {
                    this.conn.PeldevioSqlCommand("UPDATE room_dental SET " +
                        "room_code='" + roomCode + "'," +
                        "room_name='" + roomName + "' " +
                        "WHERE room_dental_id='" + roomDentalId + "'; ");
                }
            }
            else
            {
                msg = "มีชื่อห้องนี้อยู่แล้ว";
            }
            return msg;
        }
        /// <summary>
        /// Removes one row by id; an id that matches nothing removes nothing.
        /// </summary>
        public void Delete(string roomDentalId)
        {
            this.conn.PeldevioSqlCommand("DELETE FROM room_dental WHERE room_dental_id='" + this.conn.ReplaceStringToSql(roomDentalId) + "'; ");
        }

        /// <summary>
        /// Sets the sound service and message of one row, leaving its name and room unchanged.
        /// </summary>
        public void UpdateMessage(string soundService,string message,string roomDentalId)
        {
            this.conn.PeldevioSqlCommand("UPDATE room_dental SET " +
                "sound_service='" + this.conn.ReplaceStringToSql(soundService) + "'," +
                "message='" + this.conn.ReplaceStringToSql(message) + "' " +
                "WHERE room_dental_id='" + this.conn.ReplaceStringToSql(roomDentalId) + "'; ");
        }
    }
}
