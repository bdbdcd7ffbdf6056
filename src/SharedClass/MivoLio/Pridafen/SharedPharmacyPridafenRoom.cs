/*
 * Maps pharmacy room codes to visit room codes in pharmacy_pridafen_room. Insert adds a mapping
 * only when GetsetPharmacyPridafenRoomByroom finds no matching pair, and DeletePridafenRoomByroom
 * removes one pair. GetSharedRoomsByRoom lists a room's mappings with names taken from the room
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio.Pridafen
{
    public class SharedPharmacyPridafenRoom
    {
        private SharedConnectData conn = new SharedConnectData();

        #region Get Set

        private string roomCode;
        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        /// <summary>
        /// Despite its name, this holds the display name from room.room_name when filled by
        /// GetSharedRoomsByRoom, while RoomCode_v holds the visit room code.
        /// </summary>
        private string roomCode_visit;
        public string RoomCode_visit
        {
            get { return roomCode_visit; }
            set { roomCode_visit = value; }
        }
        private string roomCode_v;
        public string RoomCode_v
        {
            get { return roomCode_v; }
            set { roomCode_v = value; }
        }

        #endregion

        #region  Get Data
        public List<SharedPharmacyPridafenRoom> GetSharedRoomsByRoom(string roomDdl)
        {
            List<SharedPharmacyPridafenRoom> listSharedPharmacyPridafenRoom = new List<SharedPharmacyPridafenRoom>();

            try
            {
                // The LEFT JOIN keeps mappings whose visit code has no row in room; for those rows
                // room_name is DBNull, and ToString turns it into an empty name. Rows are sorted
                // by that name.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT pr.*,r.room_name 
                    FROM pharmacy_pridafen_room pr 
                    LEFT JOIN room r ON r.room_code = pr.room_code_visit
                    WHERE pr.room_code='" + roomDdl + @"' 
                    ORDER BY r.room_name;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listSharedPharmacyPridafenRoom.Add(new SharedPharmacyPridafenRoom
                    {
                        RoomCode = row["room_code"].ToString(),
                        RoomCode_v = row["room_code_visit"].ToString(),
                        roomCode_visit = row["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return listSharedPharmacyPridafenRoom;
        }
        #endregion

        #region Insert / Update / Delete

        public void Insert(string roomDdl, string roomOpdDdl)
        {
            SharedPharmacyPridafenRoom _sharedPharmacyPridafenRoom = new SharedPharmacyPridafenRoom();
            // A fresh instance runs the existence check, so the pair is inserted only when the
            // lookup comes back empty.
            if (string.IsNullOrEmpty(_sharedPharmacyPridafenRoom.GetsetPharmacyPridafenRoomByroom(roomDdl, roomOpdDdl)))
            {
                conn.PeldevioSqlCommand("INSERT INTO pharmacy_pridafen_room(room_code,room_code_visit)VALUES('" + roomDdl + "','" + roomOpdDdl + "');");
            }
        }

        public string GetsetPharmacyPridafenRoomByroom(string roomDdl, string roomOpdDdl)
        {
            return conn.PeldevioSelectField(@"SELECT room_code FROM pharmacy_pridafen_room WHERE room_code ='" + roomDdl + @"' AND room_code_visit ='" + roomOpdDdl + @"'", "room_code");
        }


        public void DeletePridafenRoomByroom(string roomDdl, string roomOpdDdl)
        {
            conn.PeldevioSqlCommand("DELETE FROM pharmacy_pridafen_room WHERE room_code_visit = '" + roomOpdDdl + @"' AND room_code = '" + roomDdl + "';");
        }

        public string GetRoomCodeVisitByRoomMainDep(string roomMainDep)
        {
            // The filter and the selected column are both room_code_visit, so a match simply
            // returns the argument itself; this effectively tests whether any mapping uses that
            // visit room.
            return conn.PeldevioSelectField("SELECT room_code_visit AS cc FROM pharmacy_pridafen_room WHERE room_code_visit = '" + roomMainDep + "';", "cc");
        }





        #endregion
    }
}
