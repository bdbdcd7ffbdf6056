/*
 * Reads and updates the display settings of one lab_board row, and inserts or updates
 * lab_room_counter rows. Every string value in the SQL text goes through EscapeSql. The class is
 * internal and is both the board record and its accessor, using its own SharedConnectData. The
 * read and both counter methods catch exceptions and pass them to conn.WriteLog, while Update has
 * no catch.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    class SharedLabBoard
    {
        private string labBoardId;
        private string boardName;
        private string showQueue;
        private bool cutLname;
        private int boardStyleId;
        private string readSound;

        public string LabBoardId { get => labBoardId; set => labBoardId = value; }
        public string BoardName { get => boardName; set => boardName = value; }
        public string ShowQueue { get => showQueue; set => showQueue = value; }
        public bool CutLname { get => cutLname; set => cutLname = value; }
        public int BoardStyleId { get => boardStyleId; set => boardStyleId = value; }
        public string ReadSound { get => readSound; set => readSound = value; }

        SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Always returns an object. With no matching row its fields keep their defaults (null
        /// strings, style 0, false), and with several rows the last one wins.
        /// </summary>
        public SharedLabBoard GetLabBoardByBoardId(string labBoardId){
            SharedLabBoard _items = new SharedLabBoard();
            try
            {

                conn.dataSql = conn.PeldevioGetDataSql("SELECT l.* FROM lab_board l WHERE l.lab_board_id='"+EscapeSql(labBoardId)+"'; ");

                foreach (DataRow dr in conn.dataSql.Rows)
                {

                    _items.LabBoardId = dr["lab_board_id"].ToString();
                    _items.BoardName = dr["board_name"].ToString();
                    _items.ShowQueue = dr["show_queue"].ToString();
                    // int.Parse throws on a NULL or non-numeric style. The catch then returns the
                    // object with only id, name and queue filled in.
                    _items.BoardStyleId = int.Parse(dr["board_style_id"].ToString());
                    _items.ReadSound = dr["read_sound"].ToString();
                    _items.CutLname = false;
                    // Only the exact text "True", which a boolean column gives through ToString,
                    // sets the flag. Any other text, such as "1", leaves it false.
                    if(dr["cut_lname"].ToString()== "True") {
                        _items.CutLname = true;
                    }
                }
            }
            catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return _items;
        }

        

        /// <summary>
        /// The bool and both ints are formatted without quotes. For example,
        /// Update("7","A",true,2,1) writes cut_lname=True, board_style_id=2 and read_sound =1 for
        /// lab_board_id '7'. Only the two string values pass through EscapeSql.
        /// </summary>
        public void Update(string labBoardId,string showQueue,bool cutLname,int styleId,int sound) {
            conn.PeldevioSqlCommand(string.Format(@"UPDATE lab_board SET 
                show_queue='{0}',
                cut_lname={1} ,
                board_style_id={2},
                read_sound ={3}
                WHERE lab_board_id='{4}'; 
            " ,EscapeSql(showQueue),cutLname,styleId,sound,EscapeSql(labBoardId)));
        }

        public void InsertRoomLabCounterByRoom(string labRoom, string Counter1, string Counter2, string Counter3, string Counter4, string Counter5, string userId,string express)
        {
            try
            {
                // Blank counters default to "0", so a room given only Counter1="3" stores
                // 3,0,0,0,0. express gets the same default. labRoom and userId do not, and a null
                // in either is written as ''.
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
                if (string.IsNullOrEmpty(express)) {
                    express = "0";
                }
                // All eight values, counters included, are written as quoted strings.
                conn.PeldevioSqlCommand("INSERT INTO lab_room_counter(lab_room,counter1,counter2,counter3,counter4,counter5,user_id,express_ch) VALUES('" + EscapeSql(labRoom) + "','" + EscapeSql(Counter1) + "','" + EscapeSql(Counter2) + "','" + EscapeSql(Counter3) + "','" + EscapeSql(Counter4) + "','" + EscapeSql(Counter5) + "','" + EscapeSql(userId) + "','"+EscapeSql(express)+"');");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// The row is matched on lab_room = id, and lab_room itself can be changed to labRoom.
        /// Defaults are applied outside the try, the same as in the insert.
        /// </summary>
        public void UpdateRoomLabCounterByRoom(string labRoom, string Counter1, string Counter2, string Counter3, string Counter4, string Counter5,string userId,string id,string express)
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
                // Every row whose lab_room equals id is changed. For example, id "2" with labRoom
                // "5" moves room 2's counters to room 5. The \r\n and spaces only lay out the
                // statement.
                conn.PeldevioSqlCommand("UPDATE lab_room_counter SET \r\n                    lab_room='"+EscapeSql(labRoom)+"',\r\n                    counter1='"+EscapeSql(Counter1)+"',\r\n                    counter2='"+EscapeSql(Counter2)+"',\r\n                    counter3='"+EscapeSql(Counter3)+"',\r\n                    counter4='"+EscapeSql(Counter4)+"',\r\n                    counter5='"+EscapeSql(Counter5)+"',         \r\n                    user_id='"+EscapeSql(userId)+"',\r\n                    express_ch='"+EscapeSql(express)+"'\r\n                    WHERE lab_room='"+EscapeSql(id)+"';");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes, so a\b'c becomes a\\b''c. Null is returned
        /// unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
