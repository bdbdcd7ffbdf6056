/*
 * Maintains each room's named service points in other_service_point: it lists them, adds them
 * without duplicates, and removes them by room and name.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOtherServicePoint
    {
        private SharedConnectData conn = new SharedConnectData();
        private string roomCode;
        private string servicePoint;

        public string RoomCode { get => roomCode ; set => roomCode = value ; }
        public string ServicePoint { get => servicePoint ; set => servicePoint = value ; }

        /// <summary>
        /// Lists every service point of the room, mapping service_name into ServicePoint; failures
        /// are rethrown with only their message.
        /// </summary>
        public System.Collections.Generic.List<SharedOtherServicePoint> GetOtherServicePointsAll(string roomCode)
        {
            System.Collections.Generic.List<SharedOtherServicePoint> list = new System.Collections.Generic.List<SharedOtherServicePoint>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT s.* FROM other_service_point s WHERE s.room_code='" + conn.ReplaceStringToSql(roomCode) + "'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOtherServicePoint
                    {
                        RoomCode = row["room_code"].ToString(),
                        ServicePoint = row["service_name"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Adds a service point to a room; an empty room or name throws.
        /// </summary>
        public void Insert(string roomCode, string serviceName)
        {
            try
            {
                // The name is escaped before the checks, so the empty test, the duplicate lookup
                // and the duplicate message all use the escaped form.
                serviceName = conn.ReplaceStringToSql(serviceName);

                if (string.IsNullOrEmpty(roomCode))
                {
                    throw new Exception("กรุณาเลือกห้อง");
                }
                if (string.IsNullOrEmpty(serviceName))
                {
                    throw new Exception("กรุณาระบุจุดบริการ");
                }

                // A name already present for the room is rejected with an exception that includes
                // it, so this method never adds the same point to a room twice.
                if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT s.room_code 
                        FROM other_service_point s 
                        WHERE s.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND s.service_name='" + serviceName + @"'; ", "room_code")))
                {
                    conn.PeldevioSqlCommand("INSERT INTO other_service_point(room_code,service_name) VALUES('" + conn.ReplaceStringToSql(roomCode) + "','" + serviceName + "');");
                }
                else
                {
                    throw new Exception("มีชื่อ " + serviceName + " อยู่แล้ว");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Removes the named point from the room; a name that is not stored deletes nothing.
        /// </summary>
        public void Delete(string roomCode, string serviceName)
        {
            serviceName = conn.ReplaceStringToSql(serviceName);
            conn.PeldevioSqlCommand("DELETE FROM other_service_point WHERE room_code='" + conn.ReplaceStringToSql(roomCode) + "' AND service_name='" + serviceName + "'; ");
        }
    }
}
