/*
 * Reads and maintains room_map rows, each pairing a room_sc code with a room_diag code.
 * GetRoomMaps lists every pair with both room names, and GetRoomScByRoomDiag finds the room_sc and
 * its category for one room_diag. Insert allows only one room_sc per room_diag. The class has no
 * access modifier, so it is internal to its assembly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace SharedClass.MivoLio
{
    class SharedRoomMap
    {
        private string roomSc;
        private string roomDiag;
        private string roomScName;
        private string roomDiagName;
        private string categoryName;

        SharedConnectData conn = new SharedConnectData();

        public string RoomSc { get => roomSc; set => roomSc = value; }
        public string RoomDiag { get => roomDiag; set => roomDiag = value; }
        public string RoomScName { get => roomScName; set => roomScName = value; }
        public string RoomDiagName { get => roomDiagName; set => roomDiagName = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }

        /// <summary>
        /// ดึงข้อมูล
        /// </summary>
        public List<SharedRoomMap> GetRoomMaps()
        {
            List<SharedRoomMap> sharedRoomMaps = new List<SharedRoomMap>();

            try
            {
                // Joins room twice, once for each side's name. A pair whose code on either side
                // has no room row is left out. CategoryName stays unset on these items.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT rm.* ,r.room_name AS room_name_sc,r2.room_name AS room_name_diag
                    FROM room_map rm 
                    INNER JOIN room r ON r.room_code=rm.room_sc
                    INNER JOIN room r2 ON r2.room_code=rm.room_diag
                    ORDER BY rm.room_sc;");

                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    sharedRoomMaps.Add(new SharedRoomMap
                    {
                        RoomSc = dr["room_sc"].ToString(),
                        RoomDiag = dr["room_diag"].ToString(),
                        RoomScName = dr["room_name_sc"].ToString(),
                        RoomDiagName = dr["room_name_diag"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and whatever list was built so far is returned.
                conn.WriteLog(ex.ToString());
            }

            return sharedRoomMaps;
        }

        /// <summary>
        /// ดึงข้อมูล RoomSc จาก RoomDiag
        /// </summary>
        public SharedRoomMap GetRoomScByRoomDiag(string roomDiag)
        {
            SharedRoomMap sharedRoomMap = new SharedRoomMap();

            try
            {
                // Only matches whose room_sc room has a non-empty category_name count.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT rm.room_sc ,r.category_name
                    FROM room_map rm 
                    INNER JOIN room r ON r.room_code=rm.room_sc
                    WHERE rm.room_diag='" + SqlText.Escape(roomDiag) + @"' AND (r.category_name !='' AND r.category_name IS NOT NULL);");

                // If several rows match, the last one's values remain; with no match, the object
                // is returned with its fields unset.
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    sharedRoomMap.RoomSc = dr["room_sc"].ToString();
                    sharedRoomMap.CategoryName = dr["category_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedRoomMap;
        }

        /// <summary>
        /// Insert ข้อมูล
        /// </summary>
        public void Insert(string roomCodeSc, string roomCodeDiag)
        {
            try
            {
                if (String.IsNullOrEmpty(roomCodeSc))
                {
                    throw new Exception("กรุณาเลือกห้องซักประวัติ");
                }
                else if (String.IsNullOrEmpty(roomCodeDiag))
                {
                    throw new Exception("กรุณาเลือกห้องตรวจ");
                }
                else
                {
                    // The duplicate check uses room_diag alone. With (A,X) stored, inserting (B,X)
                    // is rejected, while (A,Y) is allowed.
                    if (String.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT r.room_sc 
                        FROM room_map r 
                        WHERE r.room_diag='" + SqlText.Escape(roomCodeDiag) + @"'; ", "room_sc")))
                    {
                        conn.PeldevioSqlCommand("INSERT INTO room_map(room_sc,room_diag) VALUES('" + SqlText.Escape(roomCodeSc) + "','" + SqlText.Escape(roomCodeDiag) + "');");
                    }
                    else
                    {
                        throw new Exception("มีห้องนี้อยู่แล้ว");
                    }
                }
            }
            catch (Exception ex)
            {
                // Validation errors and database errors alike reach callers as a plain Exception
                // carrying only the message text.
                throw new Exception(ex.Message);
            }
        }

        public void Delete(string roomSc, string roomDiag)
        {
            // A row is removed only when both codes match.
            conn.PeldevioSqlCommand("DELETE FROM room_map WHERE room_sc='" + SqlText.Escape(roomSc) + "' AND room_diag='" + SqlText.Escape(roomDiag) + "'; ");
        }
    }
}
