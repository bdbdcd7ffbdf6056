/*
 * Loads and saves the display settings of one finance_board row, such as the queue shown,
 * last-name cutting, style, sound and closing of waiting queues. Reads fill a fresh
 * SharedFinanceBoard from the row. Writes build UPDATE or INSERT text through the shared conn
 * helper. With no access modifier, the class is visible only inside its assembly.
 */
using System;

namespace SharedClass.MivoLio {
    class SharedFinanceBoard {
        SharedConnectData conn = new SharedConnectData();

        private string financeBoardId;
        private string boardName;
        private string showQueue;
        private bool cutLname;
        private int boardStyleId;
        private string readSound;
        private bool closeQueueWait;

        public string BoardName {
            get {
                return boardName;
            }

            set {
                boardName = value;
            }
        }

        public string ShowQueue {
            get {
                return showQueue;
            }

            set {
                showQueue = value;
            }
        }

        public bool CutLname {
            get {
                return cutLname;
            }

            set {
                cutLname = value;
            }
        }

        public string FinanceBoardId {
            get {
                return financeBoardId;
            }

            set {
                financeBoardId = value;
            }
        }

        public int BoardStyleId {
            get {
                return boardStyleId;
            }

            set {
                boardStyleId = value;
            }
        }

        public string ReadSound {
            get {
                return readSound;
            }

            set {
                readSound = value;
            }
        }

        public bool CloseQueueWait {
            get {
                return closeQueueWait;
            }

            set {
                closeQueueWait = value;
            }
        }

        private static string SqlText(string value) {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns a board with default values (nulls, 0, false) when no row matches. If a
        /// conversion fails, the error is logged and the fields set before it are kept.
        /// </summary>
        public SharedFinanceBoard GetFinanceBoardByBoardId(string financeBoardId) {
            SharedFinanceBoard board = new SharedFinanceBoard();
            try {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT f.* FROM finance_board f WHERE f.finance_board_id='" + SqlText(financeBoardId) + @"'; ");
                foreach (System.Data.DataRow rows in conn.dataSql.Rows) {
                    board.FinanceBoardId = rows["finance_board_id"].ToString();
                    board.BoardName = rows["board_name"].ToString();
                    board.ShowQueue = rows["show_queue"].ToString();
                    // int.Parse throws on an empty or non-numeric style id. The catch below
                    // absorbs it, so ReadSound and the later fields stay unset.
                    board.BoardStyleId = int.Parse(rows["board_style_id"].ToString());
                    board.ReadSound = rows["read_sound"].ToString();
                    // A direct cast only works when the column comes back as a Boolean. A NULL or
                    // numeric value throws and lands in the catch.
                    board.CloseQueueWait = (bool)rows["close_queue_wait"];
                    board.CutLname = false;
                    // Only the text "True", which a Boolean column gives, switches this on. Any
                    // other text, such as "1", leaves false.
                    if (rows["cut_lname"].ToString() == "True") {
                        board.CutLname = true;
                    }
                }
            } catch (Exception ex) {
                conn.WriteLog(ex.ToString());
            }
            return board;
        }

        /// <summary>
        /// Returns the finance_board_id of the board with this name, or whatever
        /// PeldevioSelectField gives when no row matches.
        /// </summary>
        public string GetBoardNameByBoardName(string boardName) {
            return conn.PeldevioSelectField("SELECT f.finance_board_id FROM finance_board f WHERE f.board_name='" + SqlText(boardName) + @"'; ", "finance_board_id");

        }

        /// <summary>
        /// Booleans are formatted as the bare words True or False and numbers are written unquoted.
        /// Only showQueue and the id are escaped and quoted. The sound number goes to read_sound.
        /// </summary>
        public void Update(string financeBoardId, string showQueue, bool cutLname, int styleId, int sound, bool closeQueueWait) {
            conn.PeldevioSqlCommand(string.Format(@"UPDATE finance_board SET 
                show_queue='{0}',
                cut_lname={1},
                board_style_id={2},
                close_queue_wait = {3},
                read_sound ={4}           
                WHERE finance_board_id='{5}'; 
            ", SqlText(showQueue), cutLname, styleId, closeQueueWait,sound, SqlText(financeBoardId)));
        }
        /// <summary>
        /// Sets only name and description, so every other column takes the table's default.
        /// </summary>
        public void InsertBoardName(string boardName, string description) {
            conn.PeldevioSqlCommand("INSERT INTO finance_board(board_name,description) VALUES('" + SqlText(boardName) + "','" + SqlText(description) + "');");
        }
    }
}
