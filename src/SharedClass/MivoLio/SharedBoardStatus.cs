/*
 * Stores and edits the boards kept in board_status: a sorted list of names, each board's message
 * text, adding or renaming a board, deleting it and updating its message. Renaming also moves the
 * board's room links in board_status_room by calling SharedBoardStatusRoom.UpdateBoardName, and
 * deleting clears those links too. Every query goes through this instance's own SharedConnectData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace SharedClass.MivoLio
{
    public class SharedBoardStatus
    {
        /// <summary>
        /// Each instance creates its own connection helper, and list queries leave their result
        /// table in conn.dataSql before the rows are read.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        private string boardName;

        public string BoardName { get => boardName; set => boardName = value; }

        /// <summary>
        /// ดึงข้อมูลมาใส่ List
        /// </summary>
        public List<SharedBoardStatus> GetBoardStatuses()
        {
            List<SharedBoardStatus> sharedBoardStatuses = new List<SharedBoardStatus>();

            // Only board_name is copied into the returned objects, in alphabetical order, so a
            // message never reaches the list.
            conn.dataSql = conn.PeldevioGetDataSql(@"SELECT b.* FROM board_status b ORDER BY b.board_name; ");

            foreach (DataRow dr in conn.dataSql.Rows)
            {
                sharedBoardStatuses.Add(new SharedBoardStatus
                {
                    BoardName = dr["board_name"].ToString()
                });
            }

            return sharedBoardStatuses;
        }

        /// <summary>
        /// ดึงข้อความ
        /// </summary>
        public string GetMessage(string boardName)
        {
            // Returns the message field of the matching board through PeldevioSelectField, with
            // the name passed through SqlText.Escape.
            return conn.PeldevioSelectField(@"SELECT s.message FROM board_status s WHERE s.board_name='" + SqlText.Escape(boardName) + "'; ", "message");
        }

        /// <summary>
        /// Insert ข้อมูล
        /// </summary>
        public string Insert(string boardName, string boardNameOld)
        {
            // An empty return means the insert or rename went through; any other value is the
            // message to show the user.
            string errorMessage = "";

            if (String.IsNullOrEmpty(boardName))
            {
                errorMessage = "กรุณาระบุ ชื่อบอร์ด";
            }
            else
            {
                // Looks for another board that already has the new name, leaving out the row being
                // renamed. Renaming "A" to "A" finds nothing and goes on to a harmless update.
                // When boardNameOld is empty, any existing board with that name blocks the insert.
                if (String.IsNullOrEmpty(conn.PeldevioSelectField(@"
                    SELECT b.board_name 
                    FROM board_status b 
                    WHERE b.board_name='" + SqlText.Escape(boardName) + "' AND b.board_name!='" + SqlText.Escape(boardNameOld) + "'; ", "board_name")))
                {
                    // An empty old name marks a new board; otherwise the call is a rename.
                    if (String.IsNullOrEmpty(boardNameOld))
                    {
                        conn.PeldevioSqlCommand(@"INSERT INTO board_status(board_name) VALUES('" + SqlText.Escape(boardName) + "');");
                    }
                    else
                    {
                        // The board row is renamed first, and then its room links are moved to the
                        // new name so the rooms stay attached to the board.
                        conn.PeldevioSqlCommand("UPDATE board_status SET board_name='" + SqlText.Escape(boardName) + "' WHERE board_name='" + SqlText.Escape(boardNameOld) + "'; ");
                        SharedBoardStatusRoom sharedBoardStatusRoom = new SharedBoardStatusRoom();
                        sharedBoardStatusRoom.UpdateBoardName(boardName, boardNameOld);
                    }
                }
                else
                {
                    errorMessage = "มีชื่อนี้อยู่แล้ว";
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Delete ข้อมูล
        /// </summary>
        public void Delete(string boardName)
        {
            // Both statements go in one command, so the board and all of its room links are
            // removed together.
            conn.PeldevioSqlCommand(@"
                DELETE FROM board_status WHERE board_name='" + SqlText.Escape(boardName) + @"';
                DELETE FROM board_status_room WHERE board_name='" + SqlText.Escape(boardName) + @"'; ");
        }

        /// <summary>
        /// Update
        /// </summary>
        public void UpdateMessage(string boardName, string message)
        {
            conn.PeldevioSqlCommand(@"UPDATE board_status SET message='" + SqlText.Escape(message) + @"' WHERE board_name='" + SqlText.Escape(boardName) + @"'; ");
        }
    }
}
