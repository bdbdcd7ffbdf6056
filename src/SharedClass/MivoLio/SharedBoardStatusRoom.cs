/*
 * Links boards to rooms in board_status_room and builds the per-room queue figures a board shows.
 * GetBoardStatusRooms lists a board's rooms with their names. GetStatusRooms pages through up to
 * seven rooms and, for each one, takes queue counts from SharedErQueue or SharedOpdQueue depending
 * on the room's er_room flag. It then counts today's appointments among the queued HNs and treats
 * the rest of the queue as walk-ins. Insert, Delete and UpdateBoardName keep the link rows up to
 * date; SharedBoardStatus calls UpdateBoardName when a board is renamed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace SharedClass.MivoLio
{
    public class SharedBoardStatusRoom
    {
        SharedConnectData conn = new SharedConnectData();

        private string boardName;
        private string roomCode;
        private string roomName;
        /// <summary>
        /// The three string counts are copied unchanged from the queue objects, while the int
        /// fields are computed in GetStatusRooms.
        /// </summary>
        private string countQueueAll;
        private string countQueueSuccess;
        private string countQueueWait;
        private int countRow;
        private int countQueueWalkIn;
        private int countQueueApm;

        public string BoardName { get => boardName; set => boardName = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string RoomName { get => roomName; set => roomName = value; }
        public string CountQueueAll { get => countQueueAll; set => countQueueAll = value; }
        public string CountQueueSuccess { get => countQueueSuccess; set => countQueueSuccess = value; }
        public string CountQueueWait { get => countQueueWait; set => countQueueWait = value; }
        /// <summary>
        /// Holds the board's total room count, not the size of the returned page.
        /// </summary>
        public int CountRow { get => countRow; set => countRow = value; }
        public int CountQueueWalkIn { get => countQueueWalkIn; set => countQueueWalkIn = value; }
        public int CountQueueApm { get => countQueueApm; set => countQueueApm = value; }

        /// <summary>
        /// ดึงรายการ
        /// </summary>
        public List<SharedBoardStatusRoom> GetBoardStatusRooms(string boardName)
        {
            List<SharedBoardStatusRoom> sharedBoardStatusRooms = new List<SharedBoardStatusRoom>();

            // The inner join leaves out any link whose room_code has no row in room.
            conn.dataSql = conn.PeldevioGetDataSql(@"
                SELECT b.*,r.room_name
                FROM board_status_room b
                INNER JOIN room r ON r.room_code=b.room_code 
                WHERE b.board_name='" + SqlText.Escape(boardName) + @"'
                ORDER BY b.room_code;
            ");

            foreach (DataRow dr in conn.dataSql.Rows)
            {
                sharedBoardStatusRooms.Add(new SharedBoardStatusRoom
                {
                    BoardName = dr["board_name"].ToString(),
                    RoomCode = dr["room_code"].ToString(),
                    RoomName = dr["room_name"].ToString(),
                });
            }

            return sharedBoardStatusRooms;
        }

        /// <summary>
        /// ดึงรายการ
        /// </summary>
        public List<SharedBoardStatusRoom> GetStatusRooms(string boardName, string roomCode2nd)
        {
            List<SharedBoardStatusRoom> sharedBoardStatusRooms = new List<SharedBoardStatusRoom>();

            try
            {
                SharedErQueue sharedErQueue = new SharedErQueue();
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();

                // Counts every room on the board, whatever page is asked for. That total goes into
                // CountRow on each returned item.
                string totalRow = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                    FROM board_status_room b 
                    WHERE b.board_name='" + SqlText.Escape(boardName) + @"';", "cc");

                // A missing count becomes "0" so the later int.Parse on totalRow cannot fail on an
                // empty string.
                if (String.IsNullOrEmpty(totalRow))
                {
                    totalRow = "0";
                }

                // Returns at most seven rooms, starting at roomCode2nd and including it, in
                // room_code order. For example, with rooms 101 to 110 and roomCode2nd "104", the
                // page is 104 through 110.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT b.*,r.room_name,r.er_room
                    FROM board_status_room b
                    INNER JOIN room r ON r.room_code=b.room_code 
                    WHERE b.board_name='" + SqlText.Escape(boardName) + @"' AND b.room_code >= '" + SqlText.Escape(roomCode2nd) + @"'
                    ORDER BY b.room_code LIMIT 7;
                ");

                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // Only an er_room value that converts to the text "True" picks the ER queue;
                    // any other value uses the OPD branch. The two branches differ only in the
                    // queue class and the HN method they call.
                    if (dr["er_room"].ToString() == "True")
                    {
                        // The variable is replaced by the object GetCountQueue returns, and the
                        // following HN lookup runs on that returned object.
                        sharedErQueue = sharedErQueue.GetCountQueue(dr["room_code"].ToString());

                        // The HN list comes back as comma-separated text, which ToQuotedList turns
                        // into the IN list.
                        string hn = sharedErQueue.GetHnGroupConcatEr(dr["room_code"].ToString());
                        string countQueueApm = "";
                        // With no queued HNs the appointment count is set to "0" and no
                        // appointment query is sent.
                        if (!String.IsNullOrEmpty(hn))
                        {
                            // Counts distinct HNs with an appointment dated today in this room's
                            // department that are also in this room's queue. The query goes
                            // through HisSelectField rather than the Peldevio methods.
                            countQueueApm = conn.HisSelectField(String.Format(
                                "SELECT COUNT( DISTINCT hn) AS cc  FROM oapp WHERE nextdate = CURDATE() AND depcode ='{0}' AND hn IN({1})", 
                                    SqlText.Escape(dr["room_code"].ToString()),
                                    ToQuotedList(hn)
                            ), "cc");
                        }
                        else
                        {
                            countQueueApm = "0";
                        }

                        int countQueueApmInt = int.Parse(countQueueApm);
                        // Walk-ins are all queued patients minus those with appointments. For
                        // example, 12 queued and 5 booked gives 7 walk-ins.
                        int countQueueWalkInInt = int.Parse(sharedErQueue.CountQueueAll) - countQueueApmInt;

                        sharedBoardStatusRooms.Add(new SharedBoardStatusRoom
                        {
                            RoomCode = dr["room_code"].ToString(),
                            RoomName = dr["room_name"].ToString(),
                            CountQueueApm = countQueueApmInt,
                            CountQueueWalkIn = countQueueWalkInInt,
                            CountQueueAll = sharedErQueue.CountQueueAll,
                            CountQueueWait = sharedErQueue.CountQueueWait,
                            CountQueueSuccess = sharedErQueue.CountQueueSuccess,
                            CountRow = int.Parse(totalRow),
                        });
                    }
                    else
                    {
                        string countQueueApm = "";
                        // Same steps as the ER branch, using the OPD queue counts and its HN list.
                        sharedOpdQueue = sharedOpdQueue.GetCountQueue(dr["room_code"].ToString());

                        string hn = sharedOpdQueue.GetHnGroupConcat(dr["room_code"].ToString());
                        if (!String.IsNullOrEmpty(hn))
                        {
                            countQueueApm = conn.HisSelectField(String.Format(
                                    "SELECT COUNT( DISTINCT hn) AS cc  FROM oapp WHERE nextdate = CURDATE() AND depcode ='{0}' AND hn IN({1})", 
                                    SqlText.Escape(dr["room_code"].ToString()),
                                    ToQuotedList(hn)
                            ), "cc");
                        }
                        else
                        {
                            countQueueApm = "0";
                        }

                        int countQueueApmInt = int.Parse(countQueueApm);


                        // An empty or non-numeric count from either query makes int.Parse throw.
                        // The exception stops the loop, and any rooms already added are still
                        // returned.
                        int countQueueWalkInInt = int.Parse(sharedOpdQueue.CountQueueAll) - countQueueApmInt;

                        sharedBoardStatusRooms.Add(new SharedBoardStatusRoom
                        {
                            RoomCode = dr["room_code"].ToString(),
                            RoomName = dr["room_name"].ToString(),
                            CountQueueApm = countQueueApmInt,
                            CountQueueWalkIn = countQueueWalkInInt,
                            CountQueueAll = sharedOpdQueue.CountQueueAll,
                            CountQueueWait = sharedOpdQueue.CountQueueWait,
                            CountQueueSuccess = sharedOpdQueue.CountQueueSuccess,
                            CountRow = int.Parse(totalRow),
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers get a partial or empty list instead of an
                // exception.
                conn.WriteLog(ex.ToString());
            }

            return sharedBoardStatusRooms;
        }

        /// <summary>
        /// Builds a list of quoted SQL string literals from a comma-separated list
        /// </summary>
        private static string ToQuotedList(string values)
        {
            List<string> items = new List<string>();
            foreach (string item in values.Split(','))
            {
                items.Add("'" + SqlText.Escape(item.Trim().Trim('\'', '"')) + "'");
            }
            return String.Join(",", items);
        }

        /// <summary>
        /// ลบข้อมูล
        /// </summary>
        public void Delete(string boardName, string roomCode)
        {
            // Removes a single board-room link; the room row itself is left in place.
            conn.PeldevioSqlCommand("DELETE FROM board_status_room WHERE board_name='" + SqlText.Escape(boardName) + "' AND room_code='" + SqlText.Escape(roomCode) + "';");
        }

        /// <summary>
        /// Insert ข้อมูล
        /// </summary>
        public string Insert(string boardName, string roomCode)
        {
            // An empty return means the link was added; otherwise it holds the message to show,
            // checking the board first and then the room.
            string errorMessage = "";

            if (String.IsNullOrEmpty(boardName))
            {
                errorMessage = "กรุณาระบุ บอร์ด";
            }
            else if (String.IsNullOrEmpty(roomCode))
            {
                errorMessage = "กรุณาระบุ ห้อง";
            }
            else
            {
                // The same board and room pair may be linked only once. A room can still appear on
                // several boards.
                if (String.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT b.room_code 
                    FROM board_status_room b 
                    WHERE b.board_name='" + SqlText.Escape(boardName) + @"' AND room_code='" + SqlText.Escape(roomCode) + @"'; ", "room_code")))
                {
                    conn.PeldevioSqlCommand("INSERT INTO board_status_room(board_name,room_code) VALUES('" + SqlText.Escape(boardName) + "','" + SqlText.Escape(roomCode) + @"');");
                }
                else
                {
                    errorMessage = "มีห้องนี้ในระบบแล้ว";
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Update
        /// </summary>
        public void UpdateBoardName(string boardName, string boardNameOld)
        {
            // Moves every link of the old board name to the new name; SharedBoardStatus calls this
            // after renaming the board row.
            conn.PeldevioSqlCommand("UPDATE board_status_room SET board_name='" + SqlText.Escape(boardName) + "' WHERE board_name='" + SqlText.Escape(boardNameOld) + @"'; ");
        }
    }
}
