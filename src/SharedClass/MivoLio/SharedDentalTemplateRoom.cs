/*
 * Manages the link table dental_template_room, which pairs dental templates with rooms from
 * room_dental. Both reads inner-join room_dental to attach each room's name, so a link whose room
 * is absent from room_dental is not returned. Insert adds a pair only when both ids are given and
 * the pair is not yet stored. Delete removes one pair, and DeleteAll removes a template's links;
 * SharedDentalTemplate.Delete calls DeleteAll. As in the sibling classes, each instance is both a
 * row holder and a query object with its own SharedConnectData.
 */
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedDentalTemplateRoom
    {
        private string dentalTemplateId;
        private string roomDentalId;
        private string roomName;

        SharedConnectData conn = new SharedConnectData();
        public string DentalTemplateId { get => dentalTemplateId; set => dentalTemplateId = value; }
        public string RoomDentalId { get => roomDentalId; set => roomDentalId = value; }
        public string RoomName { get => roomName; set => roomName = value; }

        /// <summary>
        /// Returns every linked room of one template, ordered by room_dental_id; an id with no
        /// links yields an empty list.
        /// </summary>
        public List<SharedDentalTemplateRoom> GetDentalTemplateRooms(string dentalTemplateId)
        {
            List<SharedDentalTemplateRoom> lists = new List<SharedDentalTemplateRoom>();
            dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId ?? "");
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT r.*,d.room_name
                FROM dental_template_room r
                INNER JOIN room_dental d ON d.room_dental_id=r.room_dental_id 
                WHERE r.dental_template_id='" + dentalTemplateId + @"'
                ORDER BY r.room_dental_id; ");
            foreach (DataRow row in conn.dataSql.Rows)
            {
                lists.Add(new SharedDentalTemplateRoom
                {
                    DentalTemplateId = row["dental_template_id"].ToString(),
                    RoomDentalId = row["room_dental_id"].ToString(),
                    RoomName = row["room_name"].ToString()
                });
            }

            return lists;
        }

        /// <summary>
        /// LIMIT 1 caps the result at one entry even when several templates use the room. The ORDER
        /// BY sorts only on the room id, which is the same for all candidates, so it does not
        /// decide which template's link comes back.
        /// </summary>
        public List<SharedDentalTemplateRoom> GetDentalTemplateRoomsByRoomDentalId(string roomdentalid)
        {
            List<SharedDentalTemplateRoom> lists = new List<SharedDentalTemplateRoom>();
            roomdentalid = conn.ReplaceStringToSql(roomdentalid ?? "");
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT r.*,d.room_name
                FROM dental_template_room r
                INNER JOIN room_dental d ON d.room_dental_id=r.room_dental_id 
                WHERE r.room_dental_id='" + roomdentalid + @"'
                ORDER BY r.room_dental_id LIMIT 1; ");
            foreach (DataRow row in conn.dataSql.Rows)
            {
                lists.Add(new SharedDentalTemplateRoom
                {
                    DentalTemplateId = row["dental_template_id"].ToString(),
                    RoomDentalId = row["room_dental_id"].ToString(),
                    RoomName = row["room_name"].ToString()
                });
            }

            return lists;
        }

        /// <summary>
        /// Returns an empty string both when the link is added and when either id is null or empty;
        /// in the second case nothing is written. A non-empty message is returned only when the
        /// pair already exists.
        /// </summary>
        public string Insert(string dentalTemplateId, string roomDentalId)
        {
            string ret = "";
            if(!string.IsNullOrEmpty(dentalTemplateId)  && !string.IsNullOrEmpty(roomDentalId))
            {
                dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId);
                roomDentalId = conn.ReplaceStringToSql(roomDentalId);
                // The pair is inserted only when this lookup finds no existing row for the same
                // template and room, which keeps each pair stored once.
                if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                    SELECT r.room_dental_id 
                    FROM dental_template_room r 
                    WHERE r.dental_template_id='" + dentalTemplateId + @"' AND r.room_dental_id='" + roomDentalId + @"'; ", "room_dental_id")))
                {
                    conn.PeldevioSqlCommand(@"INSERT INTO dental_template_room(dental_template_id,room_dental_id) 
                        VALUES('" + dentalTemplateId + "','" + roomDentalId + "');");
                }
                else ret = "มีรายการนี้อยู่แล้ว";
            }
            return ret;
        }

        /// <summary>
        /// Removes exactly the link between one template and one room; null ids are treated as
        /// empty strings.
        /// </summary>
        public void Delete(string dentalTemplateId, string roomDentalId)
        {
            dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId ?? "");
            roomDentalId = conn.ReplaceStringToSql(roomDentalId ?? "");
            conn.PeldevioSqlCommand(@"
                DELETE FROM dental_template_room 
                WHERE dental_template_id='" + dentalTemplateId + @"' AND room_dental_id='" + roomDentalId + @"'; ");
        }

        /// <summary>
        /// Every link of the template is removed except those whose room_dental_id is '0'. A
        /// template linked to rooms 0, 4 and 7 keeps only its room 0 link.
        /// </summary>
        public void DeleteAll(string dentalTemplateId)
        {
            dentalTemplateId = conn.ReplaceStringToSql(dentalTemplateId ?? "");
            conn.PeldevioSqlCommand(@"
                DELETE FROM dental_template_room 
                WHERE dental_template_id='" + dentalTemplateId + @"' AND room_dental_id<>'0'; ");
        }
    }
}
