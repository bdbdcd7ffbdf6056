/*
 * Serves as both the record type for an ER priority row and the gateway to the priority_er table,
 * which is joined with priority_color for its color code. Reads fill SharedPriorityEr objects from
 * the rows of the shared conn.dataSql table, and writes are SQL strings sent through conn.
 * ImpoertPriorityEr mirrors either the ER emergency types or the ER emergency levels into
 * priority_er. It first upserts every source row through Update, then deletes the priority_er rows
 * whose id the source no longer knows. Color and display text are set separately by UpdateColor
 * and survive later imports, because Update changes only name and detail.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedPriorityEr
    {
        /// <summary>
        /// Each instance opens its own SharedConnectData; reads store their result in its dataSql
        /// field before iterating over it.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        private string priorityErId;

        public string PriorityErId
        {
            get { return priorityErId; }
            set { priorityErId = value; }
        }

        private string priorityName;

        public string PriorityName
        {
            get { return priorityName; }
            set { priorityName = value; }
        }

        private string priorityDetail;

        public string PriorityDetail
        {
            get { return priorityDetail; }
            set { priorityDetail = value; }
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

        private string priorityText;

        public string PriorityText
        {
            get { return priorityText; }
            set { priorityText = value; }
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value stays text inside a quoted literal;
        /// null gives an empty literal when concatenated.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Text that parses as a plain invariant decimal is emitted unquoted, so "7" becomes 7.
        /// Other text, such as "7a", becomes a quoted, escaped literal.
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
        /// The inner join drops priority rows whose color id has no priority_color row, and
        /// PriorityText is not filled here. On any exception the error is logged and the rows read
        /// so far are returned, which may be none.
        /// </summary>
        public List<SharedPriorityEr> GetSharedPriorityErsAll()
        {
            List<SharedPriorityEr> priorityErs = new List<SharedPriorityEr>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.*,pc.color_code FROM priority_er p INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id ORDER BY p.priority_er_id;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    priorityErs.Add(new SharedPriorityEr { PriorityErId = row["priority_er_id"].ToString(), PriorityName = row["priority_name"].ToString(), PriorityDetail = row["priority_detail"].ToString(), PriorityColorId = row["priority_color_id"].ToString(), ColorCode = row["color_code"].ToString() });
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityErs;
        }

        /// <summary>
        /// Returns a new object even when no row matches, with all properties null. If several rows
        /// matched, the last row's values would remain. PriorityText is left unset.
        /// </summary>
        public SharedPriorityEr GetPriorityErById(string priorityId)
        {
            SharedPriorityEr priorityEr = new SharedPriorityEr();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.*,pc.color_code FROM priority_er p INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id WHERE p.priority_er_id = '" + EscapeSql(priorityId) + @"' ORDER BY p.priority_er_id;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    priorityEr.PriorityErId = row["priority_er_id"].ToString();
                    priorityEr.PriorityName = row["priority_name"].ToString();
                    priorityEr.PriorityDetail = row["priority_detail"].ToString();
                    priorityEr.PriorityColorId = row["priority_color_id"].ToString();
                    priorityEr.ColorCode = row["color_code"].ToString();
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityEr;
        }

        /// <summary>
        /// Existence check used by Update: returns the id when the row exists, otherwise a value
        /// that Update treats as empty.
        /// </summary>
        public string GetPriorityErIdById(string priorityErId)
        {
            return conn.PeldevioSelectField(@"
                SELECT e.priority_er_id 
                FROM priority_er e 
                WHERE e.priority_er_id='" + EscapeSql(priorityErId) + @"';
            ", "priority_er_id");
        }

        /// <summary>
        /// Same lookup as GetPriorityErById, but it also reads priority_text for callers that need
        /// the display text.
        /// </summary>
        public SharedPriorityEr GetSharedPriorityErById(string priorityId)
        {
            SharedPriorityEr priorityEr = new SharedPriorityEr();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.*,pc.color_code FROM priority_er p INNER JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id WHERE priority_er_id = '" + EscapeSql(priorityId) + @"'ORDER BY p.priority_er_id;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    priorityEr.PriorityErId = row["priority_er_id"].ToString();
                    priorityEr.PriorityName = row["priority_name"].ToString();
                    priorityEr.PriorityDetail = row["priority_detail"].ToString();
                    priorityEr.PriorityColorId = row["priority_color_id"].ToString();
                    priorityEr.ColorCode = row["color_code"].ToString();
                    priorityEr.PriorityText = row["priority_text"].ToString();
                }
            }
            catch (System.Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityEr;
        }

        public string GetPriorityErText(string Id)
        {
            return conn.PeldevioSelectField(@"
                SELECT e.priority_text
                FROM priority_er e 
                WHERE e.priority_er_id='" + EscapeSql(Id) + @"';
            ", "priority_text");
        }

        /// <summary>
        /// New rows always get priority_color_id 5. The id goes through SqlNumber, so numeric ids
        /// are stored unquoted.
        /// </summary>
        private void Insert(string priorityErid, string prirityName, string priorityDetail)
        {
            conn.PeldevioSqlCommand(@"INSERT INTO priority_er(priority_er_id, priority_name, priority_detail,priority_color_id) VALUES(
                " + SqlNumber(priorityErid) + @",
                '" + EscapeSql(prirityName) + @"',
                '" + EscapeSql(priorityDetail) + @"',
                5
                );
            ");
        }

        /// <summary>
        /// The source is chosen only by the exact string "er_emergency_type"; any other value,
        /// including null, imports the emergency levels.
        /// </summary>
        public void ImpoertPriorityEr(string erEmergency)
        {
            SharedErEmergencyType erEmergencyType = new SharedErEmergencyType();
            SharedErEmergencyLevel erEmergencyLevel = new SharedErEmergencyLevel();
            if (erEmergency == "er_emergency_type")
            {
                foreach (SharedErEmergencyType emergencyType in erEmergencyType.GetErEmergencyTypesAll())
                {
                    Update(emergencyType.ErEmergencyType, emergencyType.ErEmergencyTypeName);
                }
            }
            else
            {
                foreach (SharedErEmergencyLevel emergencyLevel in erEmergencyLevel.GetErEmergencyLevels())
                {
                    Update(emergencyLevel.ErEmergencyLevelId, emergencyLevel.ErEmergencyLevelName);
                }
            }

            // Pruning runs after the upserts and rereads priority_er, so rows just inserted are
            // checked too and kept, since the source has them. Any row for which the chosen source
            // lookup returns null or empty is deleted.
            foreach (SharedPriorityEr priorityEr in GetSharedPriorityErsAll())
            {
                if (erEmergency == "er_emergency_type")
                {
                    if (string.IsNullOrEmpty(erEmergencyType.GetErEmergencyTypeId(priorityEr.PriorityErId)))
                    {
                        Delete(priorityEr.PriorityErId);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(erEmergencyLevel.GetErEmergencyLevelId(priorityEr.PriorityErId)))
                    {
                        Delete(priorityEr.PriorityErId);
                    }
                }
            }
        }

        /// <summary>
        /// Upsert keyed on priority_er_id. A missing id is inserted with the name as both name and
        /// detail. An existing row gets the name written into both columns, and its color and text
        /// are left alone.
        /// </summary>
        protected void Update(string priorityErId, string priorityName)
        {
            if (string.IsNullOrEmpty(GetPriorityErIdById(priorityErId)))
            {
                Insert(priorityErId, priorityName, priorityName);
                return;
            }

            conn.PeldevioSqlCommand(@"UPDATE priority_er SET 
                    priority_name='" + EscapeSql(priorityName) + @"',
                    priority_detail='" + EscapeSql(priorityName) + @"'
                    WHERE priority_er_id='" + EscapeSql(priorityErId) + @"';");
        }

        /// <summary>
        /// The color id is written through SqlNumber, so numeric text is stored unquoted;
        /// priority_text is stored as an escaped string.
        /// </summary>
        public void UpdateColor(string priorityErId, string priorityColorId, string prioritytext)
        {
            conn.PeldevioSqlCommand("UPDATE priority_er SET priority_color_id=" + SqlNumber(priorityColorId) + ", priority_text='" + EscapeSql(prioritytext) + "' WHERE priority_er_id='" + EscapeSql(priorityErId) + "';");
        }

        /// <summary>
        /// Removes the row outright; ImpoertPriorityEr calls it for ids that are missing from the
        /// source.
        /// </summary>
        protected void Delete(string priorityErId)
        {
            conn.PeldevioSqlCommand("DELETE FROM priority_er WHERE priority_er_id='" + EscapeSql(priorityErId) + @"'; ");
        }
    }
}
