/*
 * Reads and writes rows of the pharmacy_board table; one instance serves both as the data-access
 * helper and as the board record it returns. Each string argument goes through
 * conn.ReplaceStringToSql before it is spliced into SQL text. Single values come back from
 * PeldevioSelectField, full rows are copied from conn.dataSql into a new instance, and writes go
 * through PeldevioSqlCommand.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedPharmacyBoard
    {
        /// <summary>
        /// Each instance builds its own connection object, and GetPharmacyBoardByBoardId leaves its
        /// query result in conn.dataSql, so that table is shared by later calls on the same
        /// instance.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        private string pharmacyBoardId;
        private string showQueue;
        private string cutLname;
        private string switchFiRx;
        private int boardStyleId;
        private string chCall;
        private string readSound;
        private bool closeQueueWait;
        private bool closeQueueOver;
        public string PharmacyBoardId { get => pharmacyBoardId; set => pharmacyBoardId = value; }
        public string ShowQueue { get => showQueue; set => showQueue = value; }
        public string CutLname { get => cutLname; set => cutLname = value; }
        public string SwitchFiRx { get => switchFiRx; set => switchFiRx = value; }
        public int BoardStyleId { get => boardStyleId; set => boardStyleId = value; }
        public string ChCall { get => chCall; set => chCall = value; }
        public string ReadSound { get => readSound; set => readSound = value; }
        public bool CloseQueueWait { get => closeQueueWait; set => closeQueueWait = value; }
        public bool CloseQueueOver { get => closeQueueOver; set => closeQueueOver = value; }

        /// <summary>
        /// Despite its name, it looks a board up by board_name and returns that board's
        /// pharmacy_board_id.
        /// </summary>
        public string GetBoardNameByBoardName(string boardName)
        {
            boardName = conn.ReplaceStringToSql(boardName);
            return conn.PeldevioSelectField(@"SELECT p.pharmacy_board_id FROM pharmacy_board p WHERE p.board_name='" + boardName + "'; ", "pharmacy_board_id");
        }
        public SharedPharmacyBoard GetPharmacyBoardByBoardId(string pharmacyBoardId)
        {
            // A fresh instance is returned even when no row matches, so callers get null strings,
            // BoardStyleId 0 and both flags false; if several rows match, the last one wins.
            SharedPharmacyBoard result = new SharedPharmacyBoard();
            try
            {
                pharmacyBoardId = conn.ReplaceStringToSql(pharmacyBoardId);
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.* FROM pharmacy_board p WHERE p.pharmacy_board_id='" + pharmacyBoardId + "'; ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    result.PharmacyBoardId = dr["pharmacy_board_id"].ToString();
                    result.ShowQueue = dr["show_queue"].ToString();
                    result.CutLname = dr["cut_lname"].ToString();
                    result.SwitchFiRx = dr["switch_fi_rx"].ToString();
                    // int.Parse throws on an empty or non-numeric board_style_id, and the (bool)
                    // casts throw on DBNull; the catch logs it and the result keeps only the
                    // fields set before the failure.
                    result.BoardStyleId = int.Parse(dr["board_style_id"].ToString());
                    result.ChCall = dr["ch_call"].ToString();
                    result.ReadSound = dr["read_sound"].ToString();
                    result.CloseQueueWait = (bool)dr["close_queue_wait"];
                    result.CloseQueueOver = (bool)dr["close_queue_over"];
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
        public void InsertBoardName(string boardName, string description)
        {
            boardName = conn.ReplaceStringToSql(boardName);
            description = conn.ReplaceStringToSql(description);
            // Only name and description are written; every other column takes the table's
            // defaults.
            conn.PeldevioSqlCommand("INSERT INTO pharmacy_board(board_name,description) VALUES('" + boardName + "','" + description + "');");
        }
        public void UpdateShowQueue(string pharmacyBoardId, string showQueue, bool cutLname, bool move, int chcall, int styleId, int sound, bool closeQueueWait, bool closeQueueOver)
        {
            pharmacyBoardId = conn.ReplaceStringToSql(pharmacyBoardId);
            showQueue = conn.ReplaceStringToSql(showQueue);
            // String.Format writes the bools unquoted as True or False; move is stored in
            // switch_fi_rx, chcall in ch_call and sound in read_sound. Only the two strings pass
            // through ReplaceStringToSql, e.g. styleId 3 and cutLname true give board_style_id=3,
            // cut_lname=True.
            conn.PeldevioSqlCommand(String.Format(@"UPDATE pharmacy_board SET 
                show_queue='{0}',
                cut_lname={1},
                switch_fi_rx={2},
                ch_call ={3},
                board_style_id={4},
                read_sound ={5},
                close_queue_wait = {6},
                close_queue_over ={7} 
                WHERE pharmacy_board_id='{8}'; ", showQueue, cutLname, move, chcall, styleId, sound, closeQueueWait, closeQueueOver, pharmacyBoardId));
        }
    }
}
