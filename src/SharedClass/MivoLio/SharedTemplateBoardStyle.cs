/*
 * Returns a board style's name for a given id from template_board_style, aliasing board_name to
 * name so conn.PeldevioSelectField reads it under that key; BoardName is not set by this lookup.
 */
namespace SharedClass.MivoLio
{
    public class SharedTemplateBoardStyle
    {
        SharedConnectData conn = new SharedConnectData();

        private string boardName;
        public string BoardName
        {
            get
            {
                return boardName;
            }

            set
            {
                boardName = value;
            }
        }

        public string GetSharedBoardstyleById(string boardstyleid)
        {
            string sql = @"SELECT t.board_name AS name FROM template_board_style t where template_board_style_id ='" + boardstyleid + @"';";
            return conn.PeldevioSelectField(sql, "name");
        }
    }
}
