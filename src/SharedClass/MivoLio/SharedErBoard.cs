/*
 * Reads and updates the display settings of ER boards stored in er_board. One method loads a whole
 * board by id and another finds a board id by its name. A third adds a board with a name and a
 * description, and a fourth writes all display settings in a single UPDATE. Each instance has its
 * own SharedConnectData and also serves as the record returned by the load method.
 */
using MySql.Data.MySqlClient;
using SharedClass;
using System;
using System.Data;
using System.Data.OleDb;

namespace SharedClass.MivoLio
{
    public class SharedErBoard
    {
        private string erBoardId;
        private string boardName;
        private string visibleStatus;
        private string showQueue;
        private string cutLname;
        private string sizepriority;
        private string separateName;
        private int boardStyleId;
        private string readSound;

        public string ErBoardId { get => erBoardId; set => erBoardId = value; }
        public string BoardName { get => boardName; set => boardName = value; }
        public string VisibleStatus { get => visibleStatus; set => visibleStatus = value; }
        public string ShowQueue { get => showQueue; set => showQueue = value; }
        public string CutLname { get => cutLname; set => cutLname = value; }
        public string Sizepriority { get => sizepriority; set => sizepriority = value; }
        public string SeparateName { get => separateName; set => separateName = value; }
        public int BoardStyleId { get => boardStyleId; set => boardStyleId = value; }
        public string ReadSound { get => readSound; set => readSound = value; }
        SharedConnectData conn = new SharedConnectData();


        /// <summary>
        /// With no matching row, the returned board has null strings and BoardStyleId 0.
        /// board_style_id must parse as an int: an empty or non-numeric value makes int.Parse
        /// throw.
        /// </summary>
        public SharedErBoard GetErBoardByErBoardId(string erBoardId)
        {
            SharedErBoard board = new SharedErBoard();
            try
            {
                erBoardId = conn.ReplaceStringToSql(erBoardId ?? "");
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT e.* 
                    FROM er_board e 
                    WHERE e.er_board_id='"+erBoardId+@"';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    board.ErBoardId = row["er_board_id"].ToString();
                    board.BoardName = row["board_name"].ToString();
                    board.VisibleStatus = row["visible_status"].ToString();
                    board.ShowQueue = row["show_queue"].ToString();
                    board.CutLname = row["cut_lname"].ToString();
                    board.Sizepriority = row["size_priority"].ToString();
                    board.SeparateName = row["separatename"].ToString();
                    board.BoardStyleId = int.Parse( row["board_style_id"].ToString() );
                    board.ReadSound = row["read_sound"].ToString();
                }
            }
            catch (Exception ex)
            {
                // The error is rethrown as a plain Exception carrying only the original message,
                // so the caller sees the text but not the original exception type or stack.
                throw new Exception(ex.Message);
            }
            return board;
        }

        /// <summary>
        /// Despite the name, returns the er_board_id for the given name, or the empty/no-match
        /// result of PeldevioSelectField when absent.
        /// </summary>
        public string GetBoardNameByBoardName(string boardName)
        {
            return conn.PeldevioSelectField(@"SELECT o.er_board_id FROM er_board o WHERE o.board_name='" + conn.ReplaceStringToSql(boardName ?? "") + "'; ", "er_board_id");
        }

        /// <summary>
        /// Sets only board_name and description. No duplicate-name check is done here;
        /// GetBoardNameByBoardName can be called first to find an existing board.
        /// </summary>
        public void InsertBoardName(string boardName, string description)
        {
            boardName = conn.ReplaceStringToSql(boardName ?? "");
            description = conn.ReplaceStringToSql(description ?? "");
            conn.PeldevioSqlCommand(@"INSERT INTO er_board(board_name,description) VALUES('"+ boardName+"','"+ description + "');");
        }

        /// <summary>
        /// Overwrites all seven settings of one board at once. The bools are formatted as True or
        /// False and the ints as plain digits, all unquoted, which MySQL reads as boolean and
        /// numeric literals; showQueue and sizepriority are quoted strings. For example,
        /// visibleStatus true, styleId 2 and sound 1 give visible_status=True, board_style_id=2 and
        /// read_sound =1.
        /// </summary>
        public void UpdateErBoard(string erBoardId, bool visibleStatus, string showQueue, bool cutLname, string sizepriority, bool SeparateName,int styleId, int sound)
        {
            erBoardId = conn.ReplaceStringToSql(erBoardId ?? "");
            showQueue = conn.ReplaceStringToSql(showQueue ?? "");
            sizepriority = conn.ReplaceStringToSql(sizepriority ?? "");
            conn.PeldevioSqlCommand(string.Format(@"UPDATE er_board SET 
                visible_status={0},
                show_queue='{1}',
                cut_lname={2},
                size_priority='{3}',
                separatename={4},
                board_style_id={5},
                read_sound ={6}
                WHERE er_board_id='{7}'; "
                , visibleStatus, showQueue, cutLname, sizepriority, SeparateName, styleId, sound, erBoardId
                ));
        }
    }
}
