/*
 * Loads and saves display-board settings in the opd_board table, plus per-template room counter
 * names in opd_service_room_counter. The two getters fill a new SharedOpdBoard from the matching
 * row, converting flag columns with bool.Parse and the style with int.Parse; a missing row returns
 * defaults. Update rewrites every board setting in one statement, while the counter methods
 * insert, update and read counter-to-name pairs keyed by template_service_id. Only the counter
 * insert and update catch and log errors; the rest let exceptions reach the caller.
 */
namespace SharedClass.MivoLio
{
    public class SharedOpdBoard
    {

        /// <summary>
        /// Each instance has its own helper, and query results pass through conn.dataSql.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        private string opdBoardId;
        private string showQueue;
        private string cutLname;
        private bool switchRoom;
        private bool closeQueueWait;
        /// <summary>
        /// Filled with int.Parse from board_style_id, so a non-numeric column value throws during
        /// loading.
        /// </summary>
        private int boardStyleId;
        private string showeElderly;
        private string readSound;
        private string opdBoardName;
        private bool orderByQueue;
        private bool quantity;
        private bool aptQueue;
        private bool allQueue;
        private bool popupCall;

        public string OpdBoardId { get => opdBoardId; set => opdBoardId = value; }
        public string ShowQueue { get => showQueue; set => showQueue = value; }
        public string CutLname { get => cutLname; set => cutLname = value; }
        public bool SwitchRoom { get => switchRoom; set => switchRoom = value; }
        public bool CloseQueueWait { get => closeQueueWait; set => closeQueueWait = value; }
        public int BoardStyleId { get => boardStyleId; set => boardStyleId = value; }
        public string ShoweElderly { get => showeElderly; set => showeElderly = value; }
        public string ReadSound { get => readSound; set => readSound = value; }
        public string OpdBoardName { get => opdBoardName; set => opdBoardName = value; }
        public bool OrderByQueue { get => orderByQueue; set => orderByQueue = value; }
        public bool Quantity { get => quantity; set => quantity = value; }
        public bool AptQueue { get => aptQueue; set => aptQueue = value; }
        public bool AllQueue { get => allQueue; set => allQueue = value; }
        public bool PopupCall { get => popupCall; set => popupCall = value; }

        /// <summary>
        /// No catch here. bool.Parse accepts only "True" or "False" in any letter case, so any
        /// other text, including empty text from a null column, throws FormatException to the
        /// caller.
        /// </summary>
        public SharedOpdBoard GetOpdBoard(string opdBoardId)
        {
            SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
            conn.dataSql = conn.PeldevioGetDataSql("SELECT o.* FROM opd_board o WHERE o.opd_board_id='"+ conn.ReplaceStringToSql(opdBoardId) + "';");
            
            // When no board matches, the loop never runs and the returned object keeps null
            // strings, false flags and style 0.
            foreach (System.Data.DataRow row in conn.dataSql.Rows)
            {
                sharedOpdBoard.OpdBoardId = row["opd_board_id"].ToString();
                sharedOpdBoard.ShowQueue = row["show_queue"].ToString();
                sharedOpdBoard.CutLname = row["cut_lname"].ToString();
                sharedOpdBoard.SwitchRoom = bool.Parse(row["switch_room"].ToString());
                sharedOpdBoard.CloseQueueWait = bool.Parse(row["close_queue_wait"].ToString());
                sharedOpdBoard.BoardStyleId = int.Parse(row["board_style_id"].ToString());
                sharedOpdBoard.ShoweElderly = row["show_elderly"].ToString();
                sharedOpdBoard.ReadSound = row["read_sound"].ToString();
                sharedOpdBoard.OpdBoardName = row["board_name"].ToString();
                sharedOpdBoard.OrderByQueue = bool.Parse(row["orderbyqueue"].ToString());
                sharedOpdBoard.Quantity = bool.Parse(row["quantity"].ToString());
                sharedOpdBoard.AptQueue = bool.Parse(row["aptqueue"].ToString());
                sharedOpdBoard.AllQueue = bool.Parse(row["allqueue"].ToString());
                sharedOpdBoard.PopupCall = bool.Parse(row["popup_call"].ToString());
            }

            return sharedOpdBoard;
        }
        /// <summary>
        /// Same mapping as GetOpdBoard but keyed by board_name. If several boards share a name, the
        /// last row's values win.
        /// </summary>
        public SharedOpdBoard GetOpdBoardByName(string opdBoardname)
        {
            SharedOpdBoard sharedOpdBoard = new SharedOpdBoard();
            conn.dataSql = conn.PeldevioGetDataSql("SELECT o.* FROM opd_board o WHERE o.board_name='" + conn.ReplaceStringToSql(opdBoardname) + "';");

            foreach (System.Data.DataRow row in conn.dataSql.Rows)
            {
                sharedOpdBoard.OpdBoardId = row["opd_board_id"].ToString();
                sharedOpdBoard.ShowQueue = row["show_queue"].ToString();
                sharedOpdBoard.CutLname = row["cut_lname"].ToString();
                sharedOpdBoard.SwitchRoom = bool.Parse(row["switch_room"].ToString());
                sharedOpdBoard.CloseQueueWait = bool.Parse(row["close_queue_wait"].ToString());
                sharedOpdBoard.BoardStyleId = int.Parse(row["board_style_id"].ToString());
                sharedOpdBoard.ShoweElderly = row["show_elderly"].ToString();
                sharedOpdBoard.ReadSound = row["read_sound"].ToString();
                sharedOpdBoard.OpdBoardName = row["board_name"].ToString();
                sharedOpdBoard.OrderByQueue = bool.Parse(row["orderbyqueue"].ToString());
                sharedOpdBoard.Quantity = bool.Parse(row["quantity"].ToString());
                sharedOpdBoard.AptQueue = bool.Parse(row["aptqueue"].ToString());
                sharedOpdBoard.AllQueue = bool.Parse(row["allqueue"].ToString());
                sharedOpdBoard.PopupCall = bool.Parse(row["popup_call"].ToString());
            }

            return sharedOpdBoard;
        }

        /// <summary>
        /// Returns the opd_board_id of the board with this name, or whatever PeldevioSelectField
        /// gives when none matches.
        /// </summary>
        public string GetBoardNameByBoardName(string boardName)
        {
            return conn.PeldevioSelectField("SELECT o.opd_board_id FROM opd_board o WHERE o.board_name='" + conn.ReplaceStringToSql(boardName) + "'; ", "opd_board_id");
        }
        /// <summary>
        /// Only the name and description are supplied, so every other setting comes from the
        /// table's column defaults.
        /// </summary>
        public void InsertBoardName(string boardName,string description)
        {
            conn.PeldevioSqlCommand("INSERT INTO opd_board(board_name,description) VALUES('"+ conn.ReplaceStringToSql(boardName) +"','"+ conn.ReplaceStringToSql(description)+"');");
        }

        /// <summary>
        /// Overwrites all settings for one board. Placeholders {0} to {12} must stay in step with
        /// the argument list below.
        /// </summary>
        public void Update(string opdBoardId, string showQueue, bool cutLname, bool elderly, bool switchRoom, bool closeQueueWait,int styleId,int sound,bool orderbyqueue,bool quantity, bool aptQueue, bool allQueue,bool popUpCall)
        {
            // C# formats bool arguments as True or False, which land unquoted in the SQL where
            // MySQL reads them as the TRUE and FALSE keywords. The int arguments are written as
            // plain numbers.
            conn.PeldevioSqlCommand(string.Format(@"UPDATE opd_board SET 
                show_queue='{0}',
                cut_lname={1},
                show_elderly={2},
                switch_room={3},
                close_queue_wait={4},
                board_style_id={5},
                read_sound ={6},
                orderbyqueue ={7},
                quantity = {8},
                aptQueue = {9},
                allQueue = {10}, 
                popup_call = {11} 
                WHERE opd_board_id='{12}';",
                conn.ReplaceStringToSql(showQueue),
                (cutLname),
                (elderly),
                (switchRoom),
                (closeQueueWait),
                (styleId),
                (sound),
                (orderbyqueue),
                (quantity),
                (aptQueue),
                (allQueue),
                (popUpCall),
                conn.ReplaceStringToSql(opdBoardId)));
        }
        /// <summary>
        /// Stores a pair of room counters with display names for a template. Errors are logged and
        /// not rethrown.
        /// </summary>
        public void InsertRoomCounterByRoom(string templateId, string Counter1, string Counter2, string nameTextRoom1, string nameTextRoom2,string userId)
        {
            try
            {
                // Empty counters are stored as "0" rather than as empty text.
                if (string.IsNullOrEmpty(Counter1)) {
                    Counter1 = "0";
                }
                if (string.IsNullOrEmpty(Counter2)) {
                    Counter2 = "0";
                }
                conn.PeldevioSqlCommand("INSERT INTO opd_service_room_counter(template_service_id,counter1,counter2,room_name1,room_name2,user_id) VALUES('" + conn.ReplaceStringToSql(templateId) + "','" + conn.ReplaceStringToSql(Counter1) + "','" + conn.ReplaceStringToSql(Counter2) + "','" + conn.ReplaceStringToSql(nameTextRoom1)+"','"+ conn.ReplaceStringToSql(nameTextRoom2)+"','"+conn.ReplaceStringToSql(userId)+"');");
                
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Updates the counter row for this template, applying the same empty-to-"0" rule.
        /// template_service_id is set to the same value it is matched on, so the key does not
        /// change.
        /// </summary>
        public void UpdateRoomCounterByRoom(string templateId, string Counter1, string Counter2, string nameTextRoom1, string nameTextRoom2,string userId)
        {
            if (string.IsNullOrEmpty(Counter1))
            {
                Counter1 = "0";
            }
            if (string.IsNullOrEmpty(Counter2))
            {
                Counter2 = "0";
            }
            try
            {
                conn.PeldevioSqlCommand("UPDATE opd_service_room_counter SET " +
                    "template_service_id='" + conn.ReplaceStringToSql(templateId) + "'," +
                    "counter1='" + conn.ReplaceStringToSql(Counter1) + "'," +
                    "counter2='" + conn.ReplaceStringToSql(Counter2) + "'," +
                    "room_name1='" + conn.ReplaceStringToSql(nameTextRoom1) + "'," +
                    "room_name2='" + conn.ReplaceStringToSql(nameTextRoom2) + "'," +
                    "user_id='" + conn.ReplaceStringToSql(userId) + "'" +
                    " WHERE template_service_id='" + conn.ReplaceStringToSql(templateId)+"';");
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// Returns room_name1 from the template's row whose counter1 equals roomCode. roomNameTable
        /// does not take part in the query.
        /// </summary>
        public string GetOpdServiceRoomCounter1ByTemplate(string template,string roomCode,string roomNameTable)
        {
            return conn.PeldevioSelectField("SELECT room_name1 FROM opd_service_room_counter WHERE template_service_id = '" + conn.ReplaceStringToSql(template)+"' AND counter1 ='"+conn.ReplaceStringToSql(roomCode)+"' " , "room_name1");
        }

        /// <summary>
        /// Mirror of the counter1 lookup, matching counter2 and returning room_name2.
        /// </summary>
        public string GetOpdServiceRoomCounter2ByTemplate(string template, string roomCode, string roomNameTable)
        {
            return conn.PeldevioSelectField("SELECT room_name2 FROM opd_service_room_counter WHERE template_service_id = '" + conn.ReplaceStringToSql(template) + "' AND counter2 ='" + conn.ReplaceStringToSql(roomCode) + "' ", "room_name2");
        }
    }
}
