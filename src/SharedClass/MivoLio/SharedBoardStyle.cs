/*
 * Maps rows of the board_style table to objects that hold font size, weight, text colour and
 * background colour for a display board's header, clock, title, body and footer sections, plus a
 * page background colour and picture link. InsertBoardStyle writes a row of fixed starting values
 * under a given name, UpdateBoardStyle overwrites every column of the row whose id equals StyleId,
 * and DeleateBoardStyle removes a row by id. The three readers run a SELECT through the instance's
 * SharedConnectData, keep the result table in conn.dataSql, and copy each row into a fresh
 * SharedBoardStyle. Only getBoardStyleById goes on to turn the stored values into CSS declaration
 * strings in the *Style properties. Each database method catches its exceptions and hands them to
 * conn.WriteLog, so a failure shows up as no change, a short or empty list, or a default object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
namespace SharedClass.MivoLio
{
    /// <summary>
    /// Plays two roles: one instance is the data for a single style, and the same instance also
    /// runs the queries, so a style object returned by a reader can itself be used to call
    /// UpdateBoardStyle.
    /// </summary>
    class SharedBoardStyle
    {
        /// <summary>
        /// Every instance creates its own connection helper, including each object the readers
        /// build per row; the readers store their result in this helper's dataSql, so a second
        /// query on the same instance replaces the first result.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Choices for a colour picker; entry i lines up with btTextColor[i] and btBgColor[i], and
        /// all three lists have 11 entries, so a colour must be added or removed at the same index
        /// in all three.
        /// </summary>
        public List<String> colorList = new List<string>
        {
            "ค่ามาตรฐาน"
            ,"ดำ"
            ,"ขาว"
            ,"เทา"
            ,"น้ำเงิน"
            ,"ฟ้า"
            ,"เขียว"
            ,"แดง"
            ,"เหลือง"
            ,"ส้ม"
            ,"โปร่งใสเฉพาะพื้นหลัง"
        };

        /// <summary>
        /// Text colour per colorList index; indexes 0, 1 and 10 all map to black, so the text
        /// colour alone cannot tell those choices apart.
        /// </summary>
        public List<String> btTextColor = new List<string>
        {
            "black"// ค่ามาตรฐาน"
            ,"black"//ดำ"
            ,"white"//ขาว"
            ,"darkGray"//เทา"
            ,"blue"//น้ำเงิน"
            ,"deepSkyBlue"//ฟ้า"
            ,"green"//เขียว"
            ,"red"//แดง"
            ,"gold"//เหลือง"
            ,"orange"//ส้ม"
            ,"black"
        };

        /// <summary>
        /// Background colour per colorList index; the last entry pairs a transparent background
        /// with the black text at the same index in btTextColor.
        /// </summary>
        public List<String> btBgColor = new List<string>
        {
            ""//ค่ามาตรฐาน"
            ,"black"//ดำ"
            ,"white"//ขาว"
            ,"darkGray"//เทา"
            ,"blue"//น้ำเงิน"
            ,"deepSkyBlue"//ฟ้า"
            ,"green"//เขียว"
            ,"red"//แดง"
            ,"gold"//เหลือง"
            ,"orange"//ส้ม"
            ,"transparent"
        };

        public List<String> urgenColorSize = new List<string>
        {
            "ปกติ"
            ,"ใหญ่"
            ,"ใหญ่มาก"
        };
        /// <summary>
        /// Primary key of the board_style row; UpdateBoardStyle uses it both as the value written
        /// to id and in its WHERE clause, and an object from an empty or failed lookup keeps the
        /// default 0.
        /// </summary>
        private int styleId;
        public int StyleId
        {
            get { return styleId; }
            set { styleId = value; }
        }

        private string styleName;
        public string StyleName
        {
            get { return styleName; }
            set { styleName = value; }
        }

        /// <summary>
        /// Section sizes are whole numbers that getBoardStyleById writes as pixel font sizes; a
        /// value of 0 or less leaves font-size out of that section's CSS.
        /// </summary>
        private int headerSize;
        public int HeaderSize
        {
            get { return headerSize; }
            set { headerSize = value; }
        }

        /// <summary>
        /// getBoardStyleById copies this text unchanged as the font-weight value; the starting row
        /// from InsertBoardStyle stores font-weight-bold here.
        /// </summary>
        private string headerBold;
        public string HeaderBold
        {
            get { return headerBold; }
            set { headerBold = value; }
        }

        private string headerColor;
        public string HeaderColor
        {
            get { return headerColor; }
            set { headerColor = value; }
        }

        /// <summary>
        /// InsertBoardStyle does not write header_bg_color, so a new row holds whatever the table
        /// gives that column until UpdateBoardStyle sets it.
        /// </summary>
        private string headerBgColor;
        public string HeaderBgColor
        {
            get { return headerBgColor; }
            set { headerBgColor = value; }
        }

        /// <summary>
        /// Clock size, weight and colours follow the same rules as the header fields; the starting
        /// row sets size 50 and text-dark.
        /// </summary>
        private int clockSize;
        public int ClockSize
        {
            get { return clockSize; }
            set { clockSize = value; }
        }

        private string clockBold;
        public string ClockBold
        {
            get { return clockBold; }
            set { clockBold = value; }
        }

        private string clockColor;
        public string ClockColor
        {
            get { return clockColor; }
            set { clockColor = value; }
        }
        /// <summary>
        /// Like the header background, clock_bg_color is not written on insert.
        /// </summary>
        private string clockBgColor;
        public string ClockBgColor
        {
            get { return clockBgColor; }
            set { clockBgColor = value; }
        }

        /// <summary>
        /// Stored and read like the section sizes but gets no CSS string of its own in
        /// getBoardStyleById; the starting row sets it to 100.
        /// </summary>
        private int colorLabelSize;
        public int ColorLabelSize
        {
            get { return colorLabelSize; }
            set { colorLabelSize = value; }
        }

        /// <summary>
        /// Title1 fields feed Title1Style; the starting row sets size 50, bold and white text.
        /// </summary>
        private int title1Size;
        public int Title1Size
        {
            get { return title1Size; }
            set { title1Size = value; }
        }

        private string title1Bold;
        public string Title1Bold
        {
            get { return title1Bold; }
            set { title1Bold = value; }
        }

        private string title1Color;
        public string Title1Color
        {
            get { return title1Color; }
            set { title1Color = value; }
        }
        private string title1BgColor;
        public string Title1BgColor
        {
            get { return title1BgColor; }
            set { title1BgColor = value; }
        }

        private int title2Size;
        public int Title2Size
        {
            get { return title2Size; }
            set { title2Size = value; }
        }

        private string title2Bold;
        public string Title2Bold
        {
            get { return title2Bold; }
            set { title2Bold = value; }
        }

        private string title2Color;
        public string Title2Color
        {
            get { return title2Color; }
            set { title2Color = value; }
        }
        private string title2BgColor;
        public string Title2BgColor
        {
            get { return title2BgColor; }
            set { title2BgColor = value; }
        }

        /// <summary>
        /// Body1 fields feed three derived strings (Body1Style, Body1QStyle and Body1RoomStyle) in
        /// getBoardStyleById, each with a different font size.
        /// </summary>
        private int body1Size;
        public int Body1Size
        {
            get { return body1Size; }
            set { body1Size = value; }
        }

        private string body1Bold;
        public string Body1Bold
        {
            get { return body1Bold; }
            set { body1Bold = value; }
        }

        private string body1Color;
        public string Body1Color
        {
            get { return body1Color; }
            set { body1Color = value; }
        }
        private string body1BgColor;
        public string Body1BgColor
        {
            get { return body1BgColor; }
            set { body1BgColor = value; }
        }

        /// <summary>
        /// Body2 fields feed Body2Style, Body2NoBg and Body2QStyle; the starting row uses
        /// font-weight-normal here, the only section that is not bold.
        /// </summary>
        private int body2Size;
        public int Body2Size
        {
            get { return body2Size; }
            set { body2Size = value; }
        }

        private string body2Bold;
        public string Body2Bold
        {
            get { return body2Bold; }
            set { body2Bold = value; }
        }

        private string body2Color;
        public string Body2Color
        {
            get { return body2Color; }
            set { body2Color = value; }
        }
        private string body2BgColor;
        public string Body2BgColor
        {
            get { return body2BgColor; }
            set { body2BgColor = value; }
        }

        private int footer1Size;
        public int Footer1Size
        {
            get { return footer1Size; }
            set { footer1Size = value; }
        }

        private string footer1Bold;
        public string Footer1Bold
        {
            get { return footer1Bold; }
            set { footer1Bold = value; }
        }

        private string footer1Color;
        public string Footer1Color
        {
            get { return footer1Color; }
            set { footer1Color = value; }
        }
        /// <summary>
        /// Footer backgrounds are the only background colours the starting row sets: bg-warning for
        /// footer1 and bg-primary for footer2.
        /// </summary>
        private string footer1BgColor;
        public string Footer1BgColor
        {
            get { return footer1BgColor; }
            set { footer1BgColor = value; }
        }

        private int footer2Size;
        public int Footer2Size
        {
            get { return footer2Size; }
            set { footer2Size = value; }
        }

        private string footer2Bold;
        public string Footer2Bold
        {
            get { return footer2Bold; }
            set { footer2Bold = value; }
        }

        private string footer2Color;
        public string Footer2Color
        {
            get { return footer2Color; }
            set { footer2Color = value; }
        }
        private string footer2BgColor;
        public string Footer2BgColor
        {
            get { return footer2BgColor; }
            set { footer2BgColor = value; }
        }

        /// <summary>
        /// Page-wide background colour; stored and read back but not turned into any CSS string by
        /// getBoardStyleById.
        /// </summary>
        private string bgColor;
        public string BgColor
        {
            get { return bgColor; }
            set { bgColor = value; }
        }

        /// <summary>
        /// Stored by UpdateBoardStyle and read back by all three readers; InsertBoardStyle leaves
        /// it to the table.
        /// </summary>
        private string bgPictureLink;
        public string BgPictureLink
        {
            get { return bgPictureLink; }
            set { bgPictureLink = value; }
        }

        /// <summary>
        /// The *Style strings are derived CSS, not columns: only getBoardStyleById fills them,
        /// objects from getBoardStyleList or getBoardStyleByName leave them null, and
        /// UpdateBoardStyle never writes them.
        /// </summary>
        private string headerStyle;
        public string HeaderStyle
        {
            get { return headerStyle; }
            set { headerStyle = value; }
        }

        private string clockStyle;
        public string ClockStyle
        {
            get { return clockStyle; }
            set { clockStyle = value; }
        }

        private string title1Style;
        public string Title1Style
        {
            get { return title1Style; }
            set { title1Style = value; }
        }

        private string title2Style;
        public string Title2Style
        {
            get { return title2Style; }
            set { title2Style = value; }
        }

        private string body1Style;
        public string Body1Style
        {
            get { return body1Style; }
            set { body1Style = value; }
        }

        /// <summary>
        /// Body1 CSS with the font size raised by 20 pixels; unlike Body1Style it is not reset to
        /// an empty string first, so it starts from null on the freshly built object.
        /// </summary>
        private string body1QStyle;
        public string Body1QStyle
        {
            get { return body1QStyle; }
            set { body1QStyle = value; }
        }

        /// <summary>
        /// Body1 CSS with the font size raised by 25 pixels, built the same way as Body1QStyle.
        /// </summary>
        private string body1RoomStyle;
        public string Body1RoomStyle
        {
            get { return body1RoomStyle; }
            set { body1RoomStyle = value; }
        }

        private string body2Style;
        public string Body2Style
        {
            get { return body2Style; }
            set { body2Style = value; }
        }

        /// <summary>
        /// Body2 CSS with the font size raised by 15 pixels, including the background colour.
        /// </summary>
        private string body2QStyle;
        public string Body2QStyle
        {
            get { return body2QStyle; }
            set { body2QStyle = value; }
        }

        /// <summary>
        /// Body2 CSS with the same size, weight and colour as Body2Style but without any
        /// background-color declaration.
        /// </summary>
        private string body2NoBg;
        public string Body2NoBg
        {
            get { return body2NoBg; }
            set { body2NoBg = value; }
        }

        private string footer1Style;
        public string Footer1Style
        {
            get { return footer1Style; }
            set { footer1Style = value; }
        }

        private string footer2Style;
        public string Footer2Style
        {
            get { return footer2Style; }
            set { footer2Style = value; }
        }

        /// <summary>
        /// Returns null or empty input unchanged and passes anything else through
        /// conn.ReplaceStringToSql; every text value these methods place between quotes in SQL goes
        /// through here, and a null one ends up as nothing between the quotes.
        /// </summary>
        private string SqlText(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

        /// <summary>
        /// เพิ่มรูปแบบการแสดงผลในระบบจัดการหน้าแสดงผล
        /// </summary>
        public void InsertBoardStyle(string styleName)
        {
            // Columns and values pair up by position, 28 of each, so a column added to the list
            // needs its value at the same place in VALUES. Sizes are sent as quoted text and left
            // to the database to convert. Columns not listed, such as header_bg_color,
            // clock_bg_color, the title and body background colours, bg_color and bg_picture_link,
            // get the table's own values.
            try
            {
                conn.PeldevioSqlCommand("INSERT INTO board_style ( "
                    + "`style_name`"
                    + ", `header_size`"
                    + ", `header_bold`"
                    + ", `header_color`"
                    + ", `clock_size`"
                    + ", `clock_bold`"
                    + ", `clock_color`"
                    + ", `color_label_size`"
                    + ", `title1_size`"
                    + ", `title1_bold`"
                    + ", `title1_color`"
                    + ", `title2_size`"
                    + ", `title2_bold`"
                    + ", `title2_color`"
                    + ", `body1_size`"
                    + ", `body1_bold`"
                    + ", `body1_color`"
                    + ", `body2_size`"
                    + ", `body2_bold`"
                    + ", `body2_color`"
                    + ", `footer1_size`"
                    + ", `footer1_bold`"
                    + ", `footer1_color`"
                    + ", `footer1_bg_color`"
                    + ", `footer2_size`"
                    + ", `footer2_bold`"
                    + ", `footer2_color`"
                    + ", `footer2_bg_color`) "
                + "VALUES ("
                + "'" + SqlText(styleName) + "'"
                + ", '55'"
                + ", 'font-weight-bold'"
                + ", 'text-white'"
                
                + ", '50'"
                + ", 'font-weight-bold'"
                + ", 'text-dark'"
                + ", '100'"
                
                + ", '50'"
                + ", 'font-weight-bold'"
                + ", 'text-white'"
                
                + ", '50'"
                + ", 'font-weight-bold'"
                + ", 'text-white'"
                
                + ", '40'"
                + ", 'font-weight-bold'"
                + ", 'text-white'"
                
                + ", '30'"
                + ", 'font-weight-normal'"
                + ", 'text-white'"
                
                + ", '40'"
                + ", 'font-weight-bold'"
                + ", 'text-dark'"
                + ", 'bg-warning'"
                
                + ", '30'"
                + ", 'font-weight-bold'"
                + ", 'text-white'"
                + ", 'bg-primary');");
            }
            catch (Exception ex)
            {
                // The error is only logged, so the caller cannot tell whether the row was added.
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// แก้ไขรูปแบบการแสดงผลในระบบจัดการหน้าแสดงผล
        /// </summary>
        public void UpdateBoardStyle(SharedBoardStyle boardStyles)
        {
            // Overwrites every stored column from the passed object, not from this instance; a
            // null string property is written as an empty value, so fields left unset on the
            // argument clear their columns.
            try
            {
                // id is set to StyleId and the WHERE clause also matches StyleId, so the key
                // itself never changes; when no row has that id the UPDATE affects nothing. Sizes
                // go in unquoted, for example HeaderSize 55 becomes header_size = 55.
                conn.PeldevioSqlCommand("UPDATE board_style SET "
                    + string.Format("`id` = {0},", boardStyles.StyleId)
                    + "`style_name` = '" + SqlText(boardStyles.StyleName) + "',"
                    + string.Format("`header_size` = {0},", boardStyles.HeaderSize)
                    + "`header_bold` = '" + SqlText(boardStyles.HeaderBold) + "',`header_color` = '" + SqlText(boardStyles.HeaderColor)
                    + "',`header_bg_color` = '" + SqlText(boardStyles.HeaderBgColor) + "',"
                    + string.Format("`clock_size` = {0},", boardStyles.ClockSize)
                    + "`clock_bold` = '" + SqlText(boardStyles.ClockBold) + "',`clock_color` = '" + SqlText(boardStyles.ClockColor)
                    + "',`clock_bg_color` = '" + SqlText(boardStyles.ClockBgColor) + "',"
                    + string.Format("`color_label_size` = {0},", boardStyles.ColorLabelSize)
                    + string.Format("`title1_size` = {0},", boardStyles.Title1Size)
                    + "`title1_bold` = '" + SqlText(boardStyles.Title1Bold) + "',`title1_color` = '" + SqlText(boardStyles.Title1Color)
                    + "',`title1_bg_color` = '" + SqlText(boardStyles.Title1BgColor) + "',"
                    + string.Format("`title2_size` = {0},", boardStyles.Title2Size)
                    + "`title2_bold` = '" + SqlText(boardStyles.Title2Bold) + "',`title2_color` = '" + SqlText(boardStyles.Title2Color)
                    + "',`title2_bg_color` = '" + SqlText(boardStyles.Title2BgColor) + "',"
                    + string.Format("`body1_size` = {0},", boardStyles.Body1Size)
                    + "`body1_bold` = '" + SqlText(boardStyles.Body1Bold) + "',`body1_color` = '" + SqlText(boardStyles.Body1Color)
                    + "',`body1_bg_color` = '" + SqlText(boardStyles.Body1BgColor) + "',"
                    + string.Format("`body2_size` = {0},", boardStyles.Body2Size)
                    + "`body2_bold` = '" + SqlText(boardStyles.Body2Bold) + "',`body2_color` = '" + SqlText(boardStyles.Body2Color)
                    + "',`body2_bg_color` = '" + SqlText(boardStyles.Body2BgColor) + "',"
                    + string.Format("`footer1_size` = {0},", boardStyles.Footer1Size)
                    + "`footer1_bold` = '" + SqlText(boardStyles.Footer1Bold) + "',`footer1_color` = '" + SqlText(boardStyles.Footer1Color)
                    + "',`footer1_bg_color` = '" + SqlText(boardStyles.Footer1BgColor) + "',"
                    + string.Format("`footer2_size` = {0},", boardStyles.Footer2Size)
                    + "`footer2_bold` = '" + SqlText(boardStyles.Footer2Bold) + "',`footer2_color` = '" + SqlText(boardStyles.Footer2Color)
                    + "',`footer2_bg_color` = '" + SqlText(boardStyles.Footer2BgColor) + "',`bg_color` = '" + SqlText(boardStyles.BgColor) + "',`bg_picture_link` = '" + SqlText(boardStyles.BgPictureLink) + "' "
                + string.Format(" WHERE `id` = {0};", boardStyles.styleId));
            }
            catch (Exception ex)
            {
                // As with insert, a failed update is logged and not reported to the caller.
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Reads all rows in whatever order the database returns them, since the query has no ORDER
        /// BY, and maps each into a new object without building the *Style strings.
        /// </summary>
        public List<SharedBoardStyle> getBoardStyleList()
        {
            List<SharedBoardStyle> styleList = new List<SharedBoardStyle>();
            try
            {
                // The result replaces any earlier table held in conn.dataSql on this instance.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT * FROM board_style;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // int.Parse throws on a size column that is null or not numeric, because a
                    // DBNull value turns into an empty string; the catch then ends the loop, so
                    // the list returned holds only the rows mapped before the bad one.
                    SharedBoardStyle shareBoardStyle = new SharedBoardStyle
                    {
                        StyleId = int.Parse(row["id"].ToString()),
                        StyleName = row["style_name"].ToString(),
                        HeaderSize = int.Parse(row["header_size"].ToString()),
                        HeaderBold = row["header_bold"].ToString(),
                        HeaderColor = row["header_color"].ToString(),
                        HeaderBgColor = row["header_bg_color"].ToString(),
                        ClockSize = int.Parse(row["clock_size"].ToString()),
                        ClockBold = row["clock_bold"].ToString(),
                        ClockColor = row["clock_color"].ToString(),
                        ClockBgColor = row["clock_bg_color"].ToString(),
                        ColorLabelSize = int.Parse(row["color_label_size"].ToString()),
                        Title1Size = int.Parse(row["title1_size"].ToString()),
                        Title1Bold = row["title1_bold"].ToString(),
                        Title1Color = row["title1_color"].ToString(),
                        Title1BgColor = row["title1_bg_color"].ToString(),
                        Title2Size = int.Parse(row["title2_size"].ToString()),
                        Title2Bold = row["title2_bold"].ToString(),
                        Title2Color = row["title2_color"].ToString(),
                        Title2BgColor = row["title2_bg_color"].ToString(),
                        Body1Size = int.Parse(row["body1_size"].ToString()),
                        Body1Bold = row["body1_bold"].ToString(),
                        Body1Color = row["body1_color"].ToString(),
                        Body1BgColor = row["body1_bg_color"].ToString(),
                        Body2Size = int.Parse(row["body2_size"].ToString()),
                        Body2Bold = row["body2_bold"].ToString(),
                        Body2Color = row["body2_color"].ToString(),
                        Body2BgColor = row["body2_bg_color"].ToString(),
                        Footer1Size = int.Parse(row["footer1_size"].ToString()),
                        Footer1Bold = row["footer1_bold"].ToString(),
                        Footer1Color = row["footer1_color"].ToString(),
                        Footer1BgColor = row["footer1_bg_color"].ToString(),
                        Footer2Size = int.Parse(row["footer2_size"].ToString()),
                        Footer2Bold = row["footer2_bold"].ToString(),
                        Footer2Color = row["footer2_color"].ToString(),
                        Footer2BgColor = row["footer2_bg_color"].ToString(),
                        BgColor = row["bg_color"].ToString(),
                        BgPictureLink = row["bg_picture_link"].ToString(),
                    };
                    styleList.Add(shareBoardStyle);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            // An empty list means either no rows or a failure on the first row; the two cases look
            // the same to the caller.
            return styleList;
        }

        /// <summary>
        /// Returns the last row whose name matches, or a new object with StyleId 0 and null strings
        /// when nothing matches or reading fails.
        /// </summary>
        public SharedBoardStyle getBoardStyleByName(string styleName)
        {
            SharedBoardStyle shareBoardStyle = new SharedBoardStyle();
            try
            {
                // LIKE treats % and _ in styleName as wildcards, so one name can match several
                // rows.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT * FROM board_style WHERE style_name Like '" + SqlText(styleName) + "';");
                // Each matching row replaces the previous object, so when several rows match only
                // the last one the database returns is kept.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    shareBoardStyle = new SharedBoardStyle
                    {
                        StyleId = int.Parse(row["id"].ToString()),
                        StyleName = row["style_name"].ToString(),
                        HeaderSize = int.Parse(row["header_size"].ToString()),
                        HeaderBold = row["header_bold"].ToString(),
                        HeaderColor = row["header_color"].ToString(),
                        HeaderBgColor = row["header_bg_color"].ToString(),
                        ClockSize = int.Parse(row["clock_size"].ToString()),
                        ClockBold = row["clock_bold"].ToString(),
                        ClockColor = row["clock_color"].ToString(),
                        ClockBgColor = row["clock_bg_color"].ToString(),
                        ColorLabelSize = int.Parse(row["color_label_size"].ToString()),
                        Title1Size = int.Parse(row["title1_size"].ToString()),
                        Title1Bold = row["title1_bold"].ToString(),
                        Title1Color = row["title1_color"].ToString(),
                        Title1BgColor = row["title1_bg_color"].ToString(),
                        Title2Size = int.Parse(row["title2_size"].ToString()),
                        Title2Bold = row["title2_bold"].ToString(),
                        Title2Color = row["title2_color"].ToString(),
                        Title2BgColor = row["title2_bg_color"].ToString(),
                        Body1Size = int.Parse(row["body1_size"].ToString()),
                        Body1Bold = row["body1_bold"].ToString(),
                        Body1Color = row["body1_color"].ToString(),
                        Body1BgColor = row["body1_bg_color"].ToString(),
                        Body2Size = int.Parse(row["body2_size"].ToString()),
                        Body2Bold = row["body2_bold"].ToString(),
                        Body2Color = row["body2_color"].ToString(),
                        Body2BgColor = row["body2_bg_color"].ToString(),
                        Footer1Size = int.Parse(row["footer1_size"].ToString()),
                        Footer1Bold = row["footer1_bold"].ToString(),
                        Footer1Color = row["footer1_color"].ToString(),
                        Footer1BgColor = row["footer1_bg_color"].ToString(),
                        Footer2Size = int.Parse(row["footer2_size"].ToString()),
                        Footer2Bold = row["footer2_bold"].ToString(),
                        Footer2Color = row["footer2_color"].ToString(),
                        Footer2BgColor = row["footer2_bg_color"].ToString(),
                        BgColor = row["bg_color"].ToString(),
                        BgPictureLink = row["bg_picture_link"].ToString()
                    };
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shareBoardStyle;
        }

        /// <summary>
        /// Loads one row by id and, when found, also builds the CSS declaration strings for each
        /// board section.
        /// </summary>
        public SharedBoardStyle getBoardStyleById(int styleId)
        {
            SharedBoardStyle shareBoardStyle = new SharedBoardStyle();
            try
            {
                // styleId is an int, so the interpolated value is always a plain number.
                conn.dataSql = conn.PeldevioGetDataSql($"SELECT * FROM board_style WHERE id = {styleId};");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // If parsing a column throws, shareBoardStyle remains the empty object created
                    // above, and that is what gets returned.
                    shareBoardStyle = new SharedBoardStyle
                    {
                        StyleId = int.Parse(row["id"].ToString()),
                        StyleName = row["style_name"].ToString(),
                        HeaderSize = int.Parse(row["header_size"].ToString()),
                        HeaderBold = row["header_bold"].ToString(),
                        HeaderColor = row["header_color"].ToString(),
                        HeaderBgColor = row["header_bg_color"].ToString(),
                        ClockSize = int.Parse(row["clock_size"].ToString()),
                        ClockBold = row["clock_bold"].ToString(),
                        ClockColor = row["clock_color"].ToString(),
                        ClockBgColor = row["clock_bg_color"].ToString(),
                        ColorLabelSize = int.Parse(row["color_label_size"].ToString()),
                        Title1Size = int.Parse(row["title1_size"].ToString()),
                        Title1Bold = row["title1_bold"].ToString(),
                        Title1Color = row["title1_color"].ToString(),
                        Title1BgColor = row["title1_bg_color"].ToString(),
                        Title2Size = int.Parse(row["title2_size"].ToString()),
                        Title2Bold = row["title2_bold"].ToString(),
                        Title2Color = row["title2_color"].ToString(),
                        Title2BgColor = row["title2_bg_color"].ToString(),
                        Body1Size = int.Parse(row["body1_size"].ToString()),
                        Body1Bold = row["body1_bold"].ToString(),
                        Body1Color = row["body1_color"].ToString(),
                        Body1BgColor = row["body1_bg_color"].ToString(),
                        Body2Size = int.Parse(row["body2_size"].ToString()),
                        Body2Bold = row["body2_bold"].ToString(),
                        Body2Color = row["body2_color"].ToString(),
                        Body2BgColor = row["body2_bg_color"].ToString(),
                        Footer1Size = int.Parse(row["footer1_size"].ToString()),
                        Footer1Bold = row["footer1_bold"].ToString(),
                        Footer1Color = row["footer1_color"].ToString(),
                        Footer1BgColor = row["footer1_bg_color"].ToString(),
                        Footer2Size = int.Parse(row["footer2_size"].ToString()),
                        Footer2Bold = row["footer2_bold"].ToString(),
                        Footer2Color = row["footer2_color"].ToString(),
                        Footer2BgColor = row["footer2_bg_color"].ToString(),
                        BgColor = row["bg_color"].ToString(),
                        BgPictureLink = row["bg_picture_link"].ToString()
                    };
                }
                // CSS is built only when the query found a row; otherwise every *Style property
                // stays null. Each section string starts empty and gains one declaration per set
                // value, in the order size, weight, colour, background. For example HeaderSize 55,
                // HeaderBold bold, HeaderColor white and an empty HeaderBgColor give
                // font-size:55px!important; font-weight:bold !important; color:white !important;
                // with a trailing space.
                if (conn.dataSql.Rows.Count > 0)
                {
                    shareBoardStyle.HeaderStyle = "";
                    // A size of 0 or less counts as unset and adds no font-size.
                    if (shareBoardStyle.HeaderSize > 0)
                    {
                        shareBoardStyle.HeaderStyle += "font-size:" + shareBoardStyle.HeaderSize + "px!important; ";
                    }
                    // The Length checks run only on strings read from the row, which are not null
                    // because DBNull.ToString returns an empty string; an empty value means the
                    // declaration is left out.
                    if (shareBoardStyle.HeaderBold.Length > 0)
                    {
                        shareBoardStyle.HeaderStyle += "font-weight:" + shareBoardStyle.HeaderBold + " !important; ";
                    }
                    if (shareBoardStyle.HeaderColor.Length > 0)
                    {
                        shareBoardStyle.HeaderStyle += "color:" + shareBoardStyle.HeaderColor + " !important; ";
                    }
                    if (shareBoardStyle.HeaderBgColor.Length > 0)
                    {
                        shareBoardStyle.HeaderStyle += "background-color:" + shareBoardStyle.HeaderBgColor + " !important; ";
                    }

                    // Clock, title and footer strings are built with exactly the same four checks
                    // as the header.
                    shareBoardStyle.ClockStyle = "";
                    if (shareBoardStyle.ClockSize > 0)
                    {
                        shareBoardStyle.ClockStyle += "font-size:" + shareBoardStyle.ClockSize + "px!important; ";
                    }
                    if (shareBoardStyle.ClockBold.Length > 0)
                    {
                        shareBoardStyle.ClockStyle += "font-weight:" + shareBoardStyle.ClockBold + " !important; ";
                    }
                    if (shareBoardStyle.ClockColor.Length > 0)
                    {
                        shareBoardStyle.ClockStyle += "color:" + shareBoardStyle.ClockColor + " !important; ";
                    }
                    if (shareBoardStyle.ClockBgColor.Length > 0)
                    {
                        shareBoardStyle.ClockStyle += "background-color:" + shareBoardStyle.ClockBgColor + " !important; ";
                    }

                    shareBoardStyle.Title1Style = "";
                    if (shareBoardStyle.Title1Size > 0)
                    {
                        shareBoardStyle.Title1Style += "font-size:" + shareBoardStyle.Title1Size + "px!important; ";
                    }
                    if (shareBoardStyle.Title1Bold.Length > 0)
                    {
                        shareBoardStyle.Title1Style += "font-weight:" + shareBoardStyle.Title1Bold + " !important; ";
                    }
                    if (shareBoardStyle.Title1Color.Length > 0)
                    {
                        shareBoardStyle.Title1Style += "color:" + shareBoardStyle.Title1Color + " !important; ";
                    }
                    if (shareBoardStyle.Title1BgColor.Length > 0)
                    {
                        shareBoardStyle.Title1Style += "background-color:" + shareBoardStyle.Title1BgColor + " !important; ";
                    }

                    shareBoardStyle.Title2Style = "";
                    if (shareBoardStyle.Title2Size > 0)
                    {
                        shareBoardStyle.Title2Style += "font-size:" + shareBoardStyle.Title2Size + "px!important; ";
                    }
                    if (shareBoardStyle.Title2Bold.Length > 0)
                    {
                        shareBoardStyle.Title2Style += "font-weight:" + shareBoardStyle.Title2Bold + " !important; ";
                    }
                    if (shareBoardStyle.Title2Color.Length > 0)
                    {
                        shareBoardStyle.Title2Style += "color:" + shareBoardStyle.Title2Color + " !important; ";
                    }
                    if (shareBoardStyle.Title2BgColor.Length > 0)
                    {
                        shareBoardStyle.Title2Style += "background-color:" + shareBoardStyle.Title2BgColor + " !important; ";
                    }

                    // Only Body1Style is reset here; Body1QStyle and Body1RoomStyle get the same
                    // declarations with larger sizes. For Body1Size 40 the three strings get 40px,
                    // 60px and 65px.
                    shareBoardStyle.Body1Style = "";
                    if (shareBoardStyle.Body1Size > 0)
                {
                    shareBoardStyle.Body1Style += "font-size:" + shareBoardStyle.Body1Size + "px!important; ";
                    // Appending to a null string in C# yields just the appended text, so the first
                    // declaration becomes the whole value.
                    shareBoardStyle.Body1QStyle += "font-size:" + (shareBoardStyle.Body1Size + 20) + "px!important; ";
                    shareBoardStyle.Body1RoomStyle += "font-size:" + (shareBoardStyle.Body1Size + 25) + "px!important; ";
                }
                    if (shareBoardStyle.Body1Bold.Length > 0)
                {
                    shareBoardStyle.Body1Style += "font-weight:" + shareBoardStyle.Body1Bold + " !important; ";
                    shareBoardStyle.Body1QStyle += "font-weight:" + shareBoardStyle.Body1Bold +  " !important; ";
                    shareBoardStyle.Body1RoomStyle += "font-weight:" + shareBoardStyle.Body1Bold +  " !important; ";
                }
                    if (shareBoardStyle.Body1Color.Length > 0)
                {
                    shareBoardStyle.Body1Style += "color:" + shareBoardStyle.Body1Color + " !important; ";
                    shareBoardStyle.Body1QStyle += "color:" + shareBoardStyle.Body1Color +  " !important; ";
                    shareBoardStyle.Body1RoomStyle += "color:" + shareBoardStyle.Body1Color +  " !important; ";
                }
                    if (shareBoardStyle.Body1BgColor.Length > 0)
                {
                    shareBoardStyle.Body1Style += "background-color:" + shareBoardStyle.Body1BgColor + " !important; ";
                    shareBoardStyle.Body1QStyle += "background-color:" + shareBoardStyle.Body1BgColor +  " !important; ";
                    shareBoardStyle.Body1RoomStyle += "background-color:" + shareBoardStyle.Body1BgColor +  " !important; ";
                }

                    // Body2Size 30 gives 30px in Body2Style and Body2NoBg and 45px in Body2QStyle;
                    // Body2NoBg is not reset either and starts from null.
                    shareBoardStyle.Body2Style = "";
                    if (shareBoardStyle.Body2Size > 0)
                {
                    shareBoardStyle.Body2Style += "font-size:" + shareBoardStyle.Body2Size + "px!important; ";
                    shareBoardStyle.Body2NoBg += "font-size:" + shareBoardStyle.Body2Size + "px!important; ";
                    shareBoardStyle.Body2QStyle += "font-size:" + (shareBoardStyle.Body2Size + 15) + "px!important; ";
                }
                    if (shareBoardStyle.Body2Bold.Length > 0)
                {
                    shareBoardStyle.Body2Style += "font-weight:" + shareBoardStyle.Body2Bold + " !important; ";
                    shareBoardStyle.Body2NoBg += "font-weight:" + shareBoardStyle.Body2Bold + " !important; ";
                    shareBoardStyle.Body2QStyle += "font-weight:" + shareBoardStyle.Body2Bold +  " !important; ";
                }
                    if (shareBoardStyle.Body2Color.Length > 0)
                {
                    shareBoardStyle.Body2Style += "color:" + shareBoardStyle.Body2Color + " !important; ";
                    shareBoardStyle.Body2NoBg += "color:" + shareBoardStyle.Body2Color + " !important; ";
                    shareBoardStyle.Body2QStyle += "color:" + shareBoardStyle.Body2Color +  " !important; ";
                }
                    // Body2NoBg is skipped in this step, which is what keeps it free of a
                    // background colour.
                    if (shareBoardStyle.Body2BgColor.Length > 0)
                {
                    shareBoardStyle.Body2Style += "background-color:" + shareBoardStyle.Body2BgColor + " !important; ";
                    shareBoardStyle.Body2QStyle += "background-color:" + shareBoardStyle.Body2BgColor +  " !important; ";
                }

                    shareBoardStyle.Footer1Style = "";
                    if (shareBoardStyle.Footer1Size > 0)
                    {
                        shareBoardStyle.Footer1Style += "font-size:" + shareBoardStyle.Footer1Size + "px!important; ";
                    }
                    if (shareBoardStyle.Footer1Bold.Length > 0)
                    {
                        shareBoardStyle.Footer1Style += "font-weight:" + shareBoardStyle.Footer1Bold + " !important; ";
                    }
                    if (shareBoardStyle.Footer1Color.Length > 0)
                    {
                        shareBoardStyle.Footer1Style += "color:" + shareBoardStyle.Footer1Color + " !important; ";
                    }
                    if (shareBoardStyle.Footer1BgColor.Length > 0)
                    {
                        shareBoardStyle.Footer1Style += "background-color:" + shareBoardStyle.Footer1BgColor + " !important; ";
                    }

                    shareBoardStyle.Footer2Style = "";
                    if (shareBoardStyle.Footer2Size > 0)
                    {
                        shareBoardStyle.Footer2Style += "font-size:" + shareBoardStyle.Footer2Size + "px!important; ";
                    }
                    if (shareBoardStyle.Footer2Bold.Length > 0)
                    {
                        shareBoardStyle.Footer2Style += "font-weight:" + shareBoardStyle.Footer2Bold + " !important; ";
                    }
                    if (shareBoardStyle.Footer2Color.Length > 0)
                    {
                        shareBoardStyle.Footer2Style += "color:" + shareBoardStyle.Footer2Color + " !important; ";
                    }
                    if (shareBoardStyle.Footer2BgColor.Length > 0)
                    {
                        shareBoardStyle.Footer2Style += "background-color:" + shareBoardStyle.Footer2BgColor + " !important; ";
                    }

                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            // When no row matched, the returned object has StyleId 0 and null strings, including
            // all *Style properties.
            return shareBoardStyle;
        }

        /// <summary>
        /// Removes the row by id; an id that matches nothing deletes nothing, and any error is
        /// logged rather than thrown.
        /// </summary>
        public void DeleateBoardStyle(int styleId)
        {
            try
            {
                conn.PeldevioSqlCommand($"DELETE FROM board_style WHERE id={styleId};");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
    }
}
