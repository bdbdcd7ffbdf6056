/*
 * Stores service point names for each room in service_point, where a room code and name pair
 * identifies a row, and also reads the pharmacy status list into the same class. Lookup, insert
 * and delete all match on that pair. Only GetPharmacyStatus catches and logs errors; the other
 * methods let them propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;

//เพิ่มจุดบริการ
namespace SharedClass.MivoLio
{
    public class SharedServicePoint
    {
        private SharedConnectData conn = new SharedConnectData();

        private string roomCode;
        private string serviceName;
        private string statusId;
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string ServiceName { get => serviceName; set => serviceName = value; }
        public string StatusId { get => statusId; set => statusId = value; }

        /// <summary>
        /// Returns the names for one room, sorted alphabetically; StatusId is left null.
        /// </summary>
        public List<SharedServicePoint> GetServiePointByRoomCode(string roomCode)
        {
            List<SharedServicePoint> sharedServicePoints = new List<SharedServicePoint>();
            this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT s.* FROM service_point s WHERE s.room_code='" + this.conn.ReplaceStringToSql(roomCode) + "' ORDER BY s.service_name; ");
            foreach (DataRow r in this.conn.dataSql.Rows)
            {
                sharedServicePoints.Add(new SharedServicePoint()
                {
                    RoomCode = r["room_code"].ToString(),
                    ServiceName = r["service_name"].ToString()
                });
            }
            return sharedServicePoints;
        }

        /// <summary>
        /// Returns the service name when the pair exists, which works as an existence probe.
        /// </summary>
        public string GetServicePointByRoomCodeAndServiceName(string roomCode, string serviceName)
        {
            return this.conn.PeldevioSelectField("SELECT s.service_name FROM service_point s WHERE s.room_code='" + this.conn.ReplaceStringToSql(roomCode) + "' AND s.service_name='" + this.conn.ReplaceStringToSql(serviceName) + "';", "service_name");
        }

        /// <summary>
        /// Adds a pair with no existence check of its own; GetServicePointByRoomCodeAndServiceName
        /// is the lookup for that.
        /// </summary>
        public void InsertServicePoint(string roomCode,string serviceName)
        {
            this.conn.PeldevioSqlCommand("INSERT INTO service_point(room_code,service_name) VALUES('" + this.conn.ReplaceStringToSql(roomCode) + "','" + this.conn.ReplaceStringToSql(serviceName) + "'); ");
        }

        /// <summary>
        /// Deletes every row matching the pair, so any duplicate rows are removed together.
        /// </summary>
        public void DeleteServiceName(string roomCode,string serviceName)
        {
            this.conn.PeldevioSqlCommand("DELETE FROM service_point WHERE room_code='" + this.conn.ReplaceStringToSql(roomCode) + "' AND service_name='" + this.conn.ReplaceStringToSql(serviceName) + "'; ");
        }
        //เก็บ status ยา
        public List<SharedServicePoint> GetPharmacyStatus()
        {
            // Uses the class as an id and label holder: StatusId gets status_id and ServiceName
            // gets status_name, ordered by id. RoomCode stays null.
            List<SharedServicePoint> sharedServicePoints = new List<SharedServicePoint>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                   SELECT status_id,status_name FROM status_pharmacy order by status_id");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedServicePoints.Add(new SharedServicePoint()
                    {
                        StatusId = r["status_id"].ToString(),
                        ServiceName = r["status_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedServicePoints;
        }
    }
}
