/*
 * Maintains room_diag, where each row links a template service id to a room code and a display
 * name, using the same SharedConnectData helper pattern. The readers catch and log errors and
 * return empty results. Insert reports every problem by throwing an Exception whose message text
 * is the only detail passed on, while Delete lets errors propagate. Insert both creates and
 * updates, depending on whether an id is passed, and refuses a name or room code already used by
 * another row.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedRoomDiag
    {
        /// <summary>
        /// Every instance, including list items, builds its own helper, and its dataSql table is
        /// overwritten by each query.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        private string roomDiagId;            
        private string templateServiceId;     
        private string roomName;              
        private string roomCode;

        public string RoomDiagId { get => roomDiagId; set => roomDiagId = value; }
        public string TemplateServiceId { get => templateServiceId; set => templateServiceId = value; }
        public string RoomName { get => roomName; set => roomName = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }

        /// <summary>
        /// Returns the rows for one template in id order. RoomCode is not copied, so it stays null
        /// in these items.
        /// </summary>
        public List<SharedRoomDiag> GetRoomDiags(string templateServiceId)
        {
            List<SharedRoomDiag> sharedRoomDiags = new List<SharedRoomDiag>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT d.* 
                    FROM room_diag d 
                    WHERE d.template_service_id='" + this.conn.ReplaceStringToSql(templateServiceId) + @"' 
                    ORDER BY d.room_diag_id;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRoomDiags.Add(new SharedRoomDiag() {
                        RoomDiagId = r["room_diag_id"].ToString(), 
                        TemplateServiceId = r["template_service_id"].ToString(), 
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRoomDiags;
        }
        /// <summary>
        /// Fetches one row by id. With no match the object has null properties; with several
        /// matches the last row wins.
        /// </summary>
        public SharedRoomDiag GetRoomDiagByRoomId(string roomDiagId)
        {
            SharedRoomDiag sharedRoomDiag = new SharedRoomDiag();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT d.* 
                    FROM room_diag d 
                    WHERE d.room_diag_id='" + this.conn.ReplaceStringToSql(roomDiagId) + "'; ");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRoomDiag.RoomDiagId = r["room_diag_id"].ToString();
                    sharedRoomDiag.TemplateServiceId = r["template_service_id"].ToString();
                    sharedRoomDiag.RoomCode = r["room_code"].ToString();
                    sharedRoomDiag.RoomName = r["room_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRoomDiag;
        }
        /// <summary>
        /// Same lookup, keyed on room_code. Insert rejects a code already used by another row; if
        /// several rows still matched, the last would win.
        /// </summary>
        public SharedRoomDiag GetRoomDiagByRoomCode(string roomCode)
        {
            SharedRoomDiag sharedRoomDiag = new SharedRoomDiag();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT d.* 
                    FROM room_diag d 
                    WHERE d.room_code='" + this.conn.ReplaceStringToSql(roomCode) + "'; ");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRoomDiag.RoomDiagId = r["room_diag_id"].ToString();
                    sharedRoomDiag.TemplateServiceId = r["template_service_id"].ToString();
                    sharedRoomDiag.RoomCode = r["room_code"].ToString();
                    sharedRoomDiag.RoomName = r["room_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRoomDiag;
        }
        /// <summary>
        /// Validates the template, name and room code in that order and throws on the first one
        /// missing. A row clashes if it has the same name or the same room code and a different id.
        /// For example, editing id 3 while row 7 already uses code R05 throws, but re-saving id 3
        /// with its own values passes. An update changes only the code and name, never
        /// template_service_id.
        /// </summary>
        public void Insert(string templateServiceId,string roomCode, string roomName,string _roomDiagId)
        {
            try
            {
                if(string.IsNullOrEmpty(templateServiceId))
                {
                    throw new Exception("กรุณาระบุ Template");
                }
                if(string.IsNullOrEmpty(roomName))
                {
                    throw new Exception("กรุณาระบุ ชื่อห้อง");
                }
                if(string.IsNullOrEmpty(roomCode))
                {
                    throw new Exception("กรุณาเลือก ห้อง");
                }
                roomName = conn.ReplaceStringToSql(roomName);
                roomCode = conn.ReplaceStringToSql(roomCode);
                templateServiceId = conn.ReplaceStringToSql(templateServiceId);
                _roomDiagId = conn.ReplaceStringToSql(_roomDiagId);
                if (string.IsNullOrEmpty(this.conn.PeldevioSelectField(@"SELECT d.room_name 
                        FROM room_diag d 
                        WHERE (d.room_name='" + roomName + "' OR d.room_code='" + roomCode + "') AND d.room_diag_id!='" + _roomDiagId + "'; ", "room_name")))
                {
                    if (string.IsNullOrEmpty(_roomDiagId))
                    {
                        this.conn.PeldevioSqlCommand(@"INSERT INTO room_diag(template_service_id, room_code,room_name) VALUES(
                                '" + templateServiceId + @"',
                                '" + roomCode + @"',
                                '" + roomName + @"');
                            ");
                    }
                    else
                    {
                        this.conn.PeldevioSqlCommand(@"UPDATE room_diag SET 
                                room_code='" + roomCode + @"',
                                room_name='" + roomName + @"'
                                WHERE room_diag_id='" + _roomDiagId + @"';");
                    }
                }
                else
                {
                    throw new Exception("มีชื่อ หรือ รหัสห้อง นี้อยู่แล้ว");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including database errors, is rethrown as a plain Exception
                // carrying only the message, so the original type and stack trace do not reach the
                // caller.
                throw new Exception(ex.Message);
            }
        }

        public void Delete(string roomDiagId)
        {
            // Removes one row by id; an unknown id removes nothing, and errors propagate.
            this.conn.PeldevioSqlCommand("DELETE FROM room_diag WHERE room_diag_id='" + this.conn.ReplaceStringToSql(roomDiagId) + "'; ");
        }
    }
}
