/*
 * Loads one xray_board row into a SharedXrayBoard and rewrites its settings, and inserts or
 * updates xray_room_counter rows. Each statement is built by string concatenation, with single
 * quotes doubled by EscapeSql, and sent through the instance's SharedConnectData. The board read
 * and both counter methods catch any exception and pass it to conn.WriteLog, so callers see no
 * failure. Update has no catch, so its exceptions reach the caller.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    class SharedXrayBoard
    {
        string xrayBoardId;
        string boardName;
        string showQueue;
        bool cutLname;
        int boardStyleId;
        string readSound;
        public string BoardName {
            get { return boardName; }
            set { boardName = value; }
        }
        public string ShowQueue {
            get { return showQueue; }
            set { showQueue = value; }
        }
        public bool CutLname {
            get { return cutLname; }
            set { cutLname = value; }
        }
        public string XrayBoardId
        {
            get { return xrayBoardId; }
            set { xrayBoardId = value; }
        }
        public int BoardStyleId
        {
            get { return boardStyleId; }
            set { boardStyleId = value; }
        }
        public string ReadSound
        {
            get { return readSound; }
            set { readSound = value; }
        }

        /// <summary>
        /// Each instance creates its own helper. GetXrayBoardByBoardId queries through the caller's
        /// helper, and the object it returns gets a fresh one.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Returns a new object even when no row matches, leaving its fields at their defaults. If
        /// several rows match, the last row's values win. On an exception the partly filled object
        /// is still returned after logging.
        /// </summary>
        public SharedXrayBoard GetXrayBoardByBoardId(string xrayBoardId)
        {
            SharedXrayBoard s = new SharedXrayBoard();

            try
            {

                // The result table is kept in conn.dataSql, which each query on this helper
                // overwrites.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT x.* 
                    FROM xray_board x 
                    WHERE x.xray_board_id='" + EscapeSql(xrayBoardId) + "'; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    s.XrayBoardId = row["xray_board_id"].ToString();
                    s.BoardName = row["board_name"].ToString();
                    s.ShowQueue = row["show_queue"].ToString();
                    // int.Parse throws when the column is empty or null, since DBNull.ToString()
                    // gives empty text. The catch logs it, and fields set above keep their values.
                    s.BoardStyleId = int.Parse(row["board_style_id"].ToString());
                    s.ReadSound = row["read_sound"].ToString();
                    s.CutLname = false;
                    // Only the exact text "True", which Boolean.ToString produces, sets the flag.
                    // Any other value, including null, leaves it false.
                    if (row["cut_lname"].ToString() == "True")
                    {
                        s.CutLname = true;
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString()); 
            }

            return s;
        }
        public void Update(string xrayBoardId,string showQueue,bool cutLname,int styleId,int sound)
        {
            // The bool is formatted unquoted as True or False, and the ints are formatted as
            // digits. Only the two strings are escaped and quoted.
            conn.PeldevioSqlCommand(string.Format(@"UPDATE xray_board SET 
                show_queue='{0}',
                cut_lname={1},
                board_style_id={2},
                read_sound ={3}
                WHERE xray_board_id='{4}'; 
            ", EscapeSql(showQueue),cutLname,styleId,sound,EscapeSql(xrayBoardId)));
        }

        
        /// <summary>
        /// Empty or null counters and express are stored as "0" so every column gets a value;
        /// xrayRoom and userId are not defaulted.
        /// </summary>
        public void InsertRoomXrayCounterByRoom(string xrayRoom,string Counter1,string Counter2,string Counter3,string Counter4, string Counter5, string userId, string express)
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
                // A null xrayRoom or userId goes in as '', because concatenating null adds
                // nothing. For example, Counter1 "" is stored as '0'.
                conn.PeldevioSqlCommand("INSERT INTO xray_room_counter(xray_room,counter1,counter2,counter3,counter4,counter5,user_id,express_ch) VALUES('" + EscapeSql(xrayRoom) + "','" + EscapeSql(Counter1) + "','" + EscapeSql(Counter2) + "','" + EscapeSql(Counter3) + "','" + EscapeSql(Counter4) + "','" + EscapeSql(Counter5) + "','" + EscapeSql(userId) + "','" + EscapeSql(express) + "');");

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }


        }

        /// <summary>
        /// id selects the existing row by its current xray_room, so the room can be renamed by
        /// passing a different xrayRoom.
        /// </summary>
        public void UpdateRoomXrayCounterByRoom(string xrayRoom, string Counter1, string Counter2, string Counter3, string Counter4, string Counter5, string userId,string id,string express)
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
                // The row is chosen by matching id against xray_room. An UPDATE that matches no
                // row changes nothing, and one that matches several rows rewrites all of them.
                conn.PeldevioSqlCommand(@"UPDATE xray_room_counter SET 
                    xray_room='"+ EscapeSql(xrayRoom) +@"',
                    counter1='"+ EscapeSql(Counter1) +@"',
                    counter2='"+ EscapeSql(Counter2) +@"',
                    counter3='"+ EscapeSql(Counter3) +@"',
                    counter4='"+ EscapeSql(Counter4) +@"',
                    counter5='"+ EscapeSql(Counter5) +@"',         
                    user_id='"+ EscapeSql(userId) +@"',
                    express_ch='"+ EscapeSql(express) +@"'
                    WHERE xray_room='"+ EscapeSql(id) +"';");


            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller cannot tell whether the row changed.
                conn.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its SQL string literal, for example
        /// a'b becomes a''b. Null is passed through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


    }
}
