/*
 * Manages a two-level tree in pharmacy_pridafen_board and writes counter rows to
 * pharmacy_room_counter. Rows whose parent_id is NULL are boards, and rows whose parent_id holds a
 * board id are the service points of that board. The read methods return new instances, one per
 * row. The board and service-point inserts throw an exception whose message describes the
 * rejection, while the counter methods log any error and return normally. DeleteBoard removes a
 * board together with its children, and DeleteParent removes one row only.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio.Pridafen
{
    internal class SharedPharmacyPridafenBoard
    {
        /// <summary>
        /// Both read methods store their result table in this helper's dataSql field before copying
        /// it into objects.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        #region Get Set

        private string pharmacyPridafenBoardId;
        public string PharmacyPridafenBoardId
        {
            get { return pharmacyPridafenBoardId; }
            set { pharmacyPridafenBoardId = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string parentId;
        public string ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }

        #endregion

        #region GetData

        /// <summary>
        /// Only top-level rows, those with a NULL parent_id, are returned, ordered by id. On
        /// failure the error is logged and the list built so far, usually empty, is returned.
        /// </summary>
        public List<SharedPharmacyPridafenBoard> GetPharmacyPridafenBoards()
        {
            List<SharedPharmacyPridafenBoard> listPharmacyPridafenBoard = new List<SharedPharmacyPridafenBoard>();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql
                (@"SELECT b.* 
                    FROM pharmacy_pridafen_board b 
                    WHERE b.parent_id IS NULL 
                    ORDER BY b.pharmacy_pridafen_board_id;
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listPharmacyPridafenBoard.Add(new SharedPharmacyPridafenBoard
                    {
                        PharmacyPridafenBoardId = row["pharmacy_pridafen_board_id"].ToString(),
                        Name = row["name"].ToString(),
                        ParentId = row["parent_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return listPharmacyPridafenBoard;
        }

        /// <summary>
        /// Returns the children of one board ordered by id. An empty list means either that the
        /// board has no service points or that the query failed and was logged.
        /// </summary>
        public List<SharedPharmacyPridafenBoard> GetServicePointByBoardId(string boardId)
        {
            List<SharedPharmacyPridafenBoard> listPharmacyPridafenBoard = new List<SharedPharmacyPridafenBoard>();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql
                (@"SELECT b.* 
                    FROM pharmacy_pridafen_board b 
                    WHERE b.parent_id ='" + conn.ReplaceStringToSql(boardId) + @"'
                    ORDER BY b.pharmacy_pridafen_board_id;
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listPharmacyPridafenBoard.Add(new SharedPharmacyPridafenBoard
                    {
                        PharmacyPridafenBoardId = row["pharmacy_pridafen_board_id"].ToString(),
                        Name = row["name"].ToString(),
                        ParentId = row["parent_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return listPharmacyPridafenBoard;
        }
        #endregion

        #region Insert/ Update / Delete

        /// <summary>
        /// Throws when the name is empty or already used by any row in the table, including
        /// service-point rows, because the check does not filter on parent_id.
        /// </summary>
        public void InsertBaord(string boardName)
        {
            try
            {
                if (string.IsNullOrEmpty(boardName))
                {
                    throw new Exception("กรุณาระบุชื่อบอร์ด");
                }

                // The escaped value is reused in both the duplicate check and the insert, so it is
                // escaped exactly once.
                boardName = conn.ReplaceStringToSql(boardName);

                if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT b.pharmacy_pridafen_board_id 
                        FROM pharmacy_pridafen_board b 
                        WHERE b.name='" + boardName + @"';", "pharmacy_pridafen_board_id")))
                {
                    conn.PeldevioSqlCommand("INSERT INTO pharmacy_pridafen_board(name) VALUES('" + boardName + "');");
                }
                else
                {
                    throw new Exception("มีชื่อนี้อยู่แล้ว");
                }

            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception, which is what callers can
                // show to the user.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Every counter and express value that is null or empty becomes "0" before the insert. For
        /// example, passing ("A", "3", "", null, "1", "", "u1", null) stores counters 3,0,0,1,0
        /// with express_ch 0. All values are written as quoted literals, and exceptions are only
        /// logged, so the caller cannot tell whether the row was saved.
        /// </summary>
        public void InsertRoomRxCounterByRoom2(string roomrx, string Counter1, string Counter2, string Counter3, string Counter4, string Counter5, string userId, string express)
        {
            try
            {
                if (string.IsNullOrEmpty(Counter1))
                {
                    Counter1 = "0";
                }

                if (string.IsNullOrEmpty(Counter2))
                {
                    Counter2 = "0";
                }

                if (string.IsNullOrEmpty(Counter3))
                {
                    Counter3 = "0";
                }

                if (string.IsNullOrEmpty(Counter4))
                {
                    Counter4 = "0";
                }

                if (string.IsNullOrEmpty(Counter5))
                {
                    Counter5 = "0";
                }

                if (string.IsNullOrEmpty(express))
                {
                    express = "0";
                }

                conn.PeldevioSqlCommand("INSERT INTO pharmacy_room_counter(pharmacy_room,counter1,counter2,counter3,counter4,counter5,user_id,express_ch) VALUES('" + conn.ReplaceStringToSql(roomrx) + "','" + conn.ReplaceStringToSql(Counter1) + "','" + conn.ReplaceStringToSql(Counter2) + "','" + conn.ReplaceStringToSql(Counter3) + "','" + conn.ReplaceStringToSql(Counter4) + "','" + conn.ReplaceStringToSql(Counter5) + "','" + conn.ReplaceStringToSql(userId) + "','" + conn.ReplaceStringToSql(express) + "');");

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Rejects an empty boardId or service point name, and rejects a name already present under
        /// the same board. The same name may exist under a different board.
        /// </summary>
        public void InsertServicePoint(string boardId, string servicePoint)
        {
            try
            {
                if (string.IsNullOrEmpty(boardId))
                {
                    throw new Exception("boardId null");
                }
                else if (string.IsNullOrEmpty(servicePoint))
                {
                    throw new Exception("กรุณาระบุ ช่องบริการ");
                }

                servicePoint = conn.ReplaceStringToSql(servicePoint);

                if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT b.pharmacy_pridafen_board_id 
                        FROM pharmacy_pridafen_board b 
                        WHERE b.name='" + servicePoint + "' AND b.parent_id='" + conn.ReplaceStringToSql(boardId) + "'; ", "pharmacy_pridafen_board_id")))
                {
                    // boardId goes into the VALUES list without quotes, so it must be a bare
                    // numeric id here, even though the check above compares it as a quoted string.
                    conn.PeldevioSqlCommand("INSERT INTO pharmacy_pridafen_board(name,parent_id) VALUES('" + servicePoint + "'," + boardId + ");");
                }
                else
                {
                    throw new Exception("มีช่องบริการนี้อยู่แล้ว");
                }


            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void DeleteBoard(string pharmacyPridafenBoardId)
        {
            // Both statements are sent in a single command: the first removes the row itself, and
            // the second removes every row whose parent_id is this id, apart from a row with id
            // '0'.
            conn.PeldevioSqlCommand(@"DELETE FROM pharmacy_pridafen_board WHERE pharmacy_pridafen_board_id='" + conn.ReplaceStringToSql(pharmacyPridafenBoardId) + @"';
                    DELETE FROM pharmacy_pridafen_board WHERE parent_id='" + conn.ReplaceStringToSql(pharmacyPridafenBoardId) + @"' AND pharmacy_pridafen_board_id<>'0';");
        }

        public void DeleteParent(string pharmacyPridafenBoardId)
        {
            // Removes only the given row; any children that point to it through parent_id stay in
            // the table.
            conn.PeldevioSqlCommand(@"DELETE FROM pharmacy_pridafen_board WHERE pharmacy_pridafen_board_id='" + conn.ReplaceStringToSql(pharmacyPridafenBoardId) + @"';");
        }


        /// <summary>
        /// Writes only counter1, user_id and express_ch alongside the room, and blank counter or
        /// express values become "0". Errors are logged and not rethrown.
        /// </summary>
        public void InsertRoomRxCounterByRoom(string roomrx, string Counter1, string userId, string express)
        {
            try
            {
                if (string.IsNullOrEmpty(Counter1))
                {
                    Counter1 = "0";
                }

                if (string.IsNullOrEmpty(express))
                {
                    express = "0";
                }


                conn.PeldevioSqlCommand("INSERT INTO pharmacy_room_counter(pharmacy_room,counter1,user_id,express_ch) VALUES('" + conn.ReplaceStringToSql(roomrx) + "','" + conn.ReplaceStringToSql(Counter1) + "','" + conn.ReplaceStringToSql(userId) + "','" + conn.ReplaceStringToSql(express) + "');");

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// id selects the rows by their current pharmacy_room, and roomrx is written as the new
        /// pharmacy_room, so the room key can be renamed in the same call. Every row with that room
        /// is updated, and counter2 to counter5 are left untouched.
        /// </summary>
        public void UpdateRoomRxCounterByRoom(string roomrx, string Counter1, string userId, string id, string express)
        {
            // Defaults are applied before the try block; an empty Counter1 or express is stored as
            // "0".
            if (string.IsNullOrEmpty(Counter1))
            {
                Counter1 = "0";
            }

            if (string.IsNullOrEmpty(express))
            {
                express = "0";
            }

            try
            {
                conn.PeldevioSqlCommand(@"UPDATE pharmacy_room_counter SET 
                    pharmacy_room='" + conn.ReplaceStringToSql(roomrx) + @"',
                    counter1='" + conn.ReplaceStringToSql(Counter1) + @"',
                    user_id='" + conn.ReplaceStringToSql(userId) + @"',
                    express_ch='" + conn.ReplaceStringToSql(express) + @"'
                    WHERE pharmacy_room='" + conn.ReplaceStringToSql(id) + @"';");


            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Like UpdateRoomRxCounterByRoom but sets all five counters. Each blank counter or express
        /// value is replaced with "0" first, and rows are matched on their current pharmacy_room
        /// equal to id.
        /// </summary>
        public void UpdateRoomRxCounterByRoom2(string roomrx, string Counter1, string Counter2, string Counter3, string Counter4, string Counter5, string userId, string id, string express)
        {
            if (string.IsNullOrEmpty(Counter1))
            {
                Counter1 = "0";
            }

            if (string.IsNullOrEmpty(Counter2))
            {
                Counter2 = "0";
            }

            if (string.IsNullOrEmpty(Counter3))
            {
                Counter3 = "0";
            }

            if (string.IsNullOrEmpty(Counter4))
            {
                Counter4 = "0";
            }
            if (string.IsNullOrEmpty(Counter5))
            {
                Counter5 = "0";
            }
            if (string.IsNullOrEmpty(express))
            {
                express = "0";
            }

            try
            {
                conn.PeldevioSqlCommand(@"UPDATE pharmacy_room_counter SET 
                 pharmacy_room='" + conn.ReplaceStringToSql(roomrx) + @"',
                 counter1='" + conn.ReplaceStringToSql(Counter1) + @"',
                 counter2='" + conn.ReplaceStringToSql(Counter2) + @"',
                 counter3='" + conn.ReplaceStringToSql(Counter3) + @"',
                 counter4='" + conn.ReplaceStringToSql(Counter4) + @"',
                 counter5='" + conn.ReplaceStringToSql(Counter5) + @"',         
                 user_id='" + conn.ReplaceStringToSql(userId) + @"',
                 express_ch='" + conn.ReplaceStringToSql(express) + @"'
                 WHERE pharmacy_room='" + conn.ReplaceStringToSql(id) + @"';");


            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        #endregion
    }
}
