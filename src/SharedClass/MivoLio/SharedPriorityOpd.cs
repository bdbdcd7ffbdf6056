/*
 * Serves as the record type for an OPD priority and the gateway to the priority_opd table, with
 * color name and code read from priority_color. ImportHis copies the patient priorities from
 * SharedPtPriority. It upserts each one through Update, then deletes any priority_opd row whose id
 * SharedPtPriority.GetPriorityId no longer finds. New rows start with priority_color_id 5, and
 * UpdateColor sets the color afterwards. Later imports change only the name, so a chosen color
 * survives.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedPriorityOpd
    {
        private SharedConnectData conn = new SharedConnectData();

        private string priorityOpdId;

        public string PriorityOpdId
        {
            get { return priorityOpdId; }
            set { priorityOpdId = value; }
        }

        private string priorityName;

        public string PriorityName
        {
            get { return priorityName; }
            set { priorityName = value; }
        }

        private string priorityColorId;

        public string PriorityColorId
        {
            get { return priorityColorId; }
            set { priorityColorId = value; }
        }

        private string colorCode;

        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
        }

        private string colorName;

        public string ColorName
        {
            get { return colorName; }
            set { colorName = value; }
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value stays text inside a quoted literal;
        /// null yields ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Plain invariant decimals such as " 3 " are emitted unquoted as 3. Text that fails to
        /// parse, such as "3x", is quoted and escaped.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "'" + EscapeSql(value) + "'";
        }

        /// <summary>
        /// The left join keeps rows with no matching color, and their color code and name then read
        /// as empty strings. Rows come highest id first. On an exception the error is logged and
        /// the rows read so far are returned.
        /// </summary>
        public List<SharedPriorityOpd> GetSharedPriorityOpdsAll()
        {
            List<SharedPriorityOpd> sharedPriorityOpds = new List<SharedPriorityOpd>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.*,c.color_name,c.color_code FROM priority_opd p LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id ORDER BY p.priority_opd_id DESC;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedPriorityOpds.Add(new SharedPriorityOpd { PriorityOpdId = row["priority_opd_id"].ToString(), PriorityName = row["priority_name"].ToString(), PriorityColorId = row["priority_color_id"].ToString(), ColorCode = row["color_code"].ToString(), ColorName = row["color_name"].ToString() });
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedPriorityOpds;
        }

        /// <summary>
        /// Runs the same query and ordering as GetSharedPriorityOpdsAll.
        /// </summary>
        public List<SharedPriorityOpd> GetSharedPriorityOpdsAllDesc()
        {
            List<SharedPriorityOpd> sharedPriorityOpds = new List<SharedPriorityOpd>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.*,c.color_name,c.color_code FROM priority_opd p LEFT JOIN priority_color c ON c.priority_color_id=p.priority_color_id ORDER BY p.priority_opd_id DESC;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedPriorityOpds.Add(new SharedPriorityOpd { PriorityOpdId = row["priority_opd_id"].ToString(), PriorityName = row["priority_name"].ToString(), PriorityColorId = row["priority_color_id"].ToString(), ColorCode = row["color_code"].ToString(), ColorName = row["color_name"].ToString() });
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedPriorityOpds;
        }

        /// <summary>
        /// Has no try/catch, so unlike the list methods, an exception here reaches the caller.
        /// Because of the inner join, a row whose color id has no priority_color row is not found,
        /// and the returned object then has null properties, just as when nothing matches.
        /// ColorName is not filled.
        /// </summary>
        public SharedPriorityOpd GetPriorityOpdByPriorityId(string priorityOpdId)
        {
            SharedPriorityOpd sharedPriorityOpd = new SharedPriorityOpd();
            conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.* ,c.color_code
                 FROM priority_opd p 
                 INNER JOIN priority_color c ON c.priority_color_id=p.priority_color_id
                 WHERE p.priority_opd_id='" + EscapeSql(priorityOpdId) + @"';");
            foreach (DataRow row in conn.dataSql.Rows)
            {
                sharedPriorityOpd.PriorityOpdId = row["priority_opd_id"].ToString();
                sharedPriorityOpd.PriorityName = row["priority_name"].ToString();
                sharedPriorityOpd.PriorityColorId = row["priority_color_id"].ToString();
                sharedPriorityOpd.ColorCode = row["color_code"].ToString();
            }
            return sharedPriorityOpd;
        }

        /// <summary>
        /// Returns the id when the row exists; Update treats a null or empty result as absent.
        /// </summary>
        public string GetPriorityIdById(string priorityOpdId)
        {
            return conn.PeldevioSelectField(@"SELECT p.priority_opd_id FROM priority_opd p WHERE p.priority_opd_id='" + EscapeSql(priorityOpdId) + @"'; ", "priority_opd_id");
        }

        /// <summary>
        /// Inserts without checking for an existing id; Update performs that check before calling
        /// it.
        /// </summary>
        public void Insert(string priorityOpdId, string priorityName)
        {
            conn.PeldevioSqlCommand(@"INSERT INTO priority_opd(priority_opd_id, priority_name, priority_color_id) VALUES(
                " + SqlNumber(priorityOpdId) + @",
                '" + EscapeSql(priorityName) + @"',
                5);
                ");
        }

        public void ImportHis()
        {
            SharedPtPriority ptPriority = new SharedPtPriority();
            foreach (SharedPtPriority hisPriority in ptPriority.GetPtPrioritiesAll())
            {
                Update(hisPriority.PriorityOpdId, hisPriority.PriorityOpdName);
            }

            // Pruning follows the upserts, so only ids unknown to SharedPtPriority are deleted,
            // including rows that had a color set.
            foreach (SharedPriorityOpd sharedPriorityOpd in GetSharedPriorityOpdsAll())
            {
                if (string.IsNullOrEmpty(ptPriority.GetPriorityId(sharedPriorityOpd.PriorityOpdId)))
                {
                    Delete(sharedPriorityOpd.PriorityOpdId);
                }
            }
        }

        /// <summary>
        /// Upsert keyed on priority_opd_id. A missing id is inserted with the default color, while
        /// an existing row only has priority_name rewritten.
        /// </summary>
        public void Update(string priorityOpdId, string priorityName)
        {
            if (string.IsNullOrEmpty(GetPriorityIdById(priorityOpdId)))
            {
                Insert(priorityOpdId, priorityName);
                return;
            }
            conn.PeldevioSqlCommand("UPDATE priority_opd SET priority_name='" + EscapeSql(priorityName) + "' WHERE priority_opd_id='" + EscapeSql(priorityOpdId) + "'; ");
        }

        /// <summary>
        /// The color id goes through SqlNumber, so a numeric id is stored unquoted.
        /// </summary>
        public void UpdateColor(string priorityOpdId, string priorityColorId)
        {
            conn.PeldevioSqlCommand("UPDATE priority_opd SET priority_color_id=" + SqlNumber(priorityColorId) + " WHERE priority_opd_id='" + EscapeSql(priorityOpdId) + "'; ");
        }

        /// <summary>
        /// ImportHis calls it for ids that the source no longer has.
        /// </summary>
        protected void Delete(string priorityOpdId)
        {
            conn.PeldevioSqlCommand("DELETE FROM priority_opd WHERE priority_opd_id='" + EscapeSql(priorityOpdId) + @"'; ");
        }
    }
}
