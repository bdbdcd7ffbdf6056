/*
 * Loads the connection settings once when it is built. It gives matching query, single-value and
 * command helpers for the queue database, the HIS database and arbitrary MySQL connection strings,
 * all through one parameter-binding path. Every call opens and disposes its own connection, so the
 * class keeps no connection state between calls; only the settings, a cached hospital code and the
 * last dataSql persist. It also holds the escaping helpers used to build literal SQL, the logging
 * used by the data classes, and the formatting helpers for HN, queue numbers and Thai-year dates.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MySql.Data.MySqlClient;
using Npgsql;
using SharedClass.His;
using SharedClass.MivoLio;
using SharedClass.PeldevioSetting;

namespace SharedClass
{
    /// <summary>
    /// Runs SQL on the queue database (Peldevio*), the HIS database (His* on the HIS that the settings
    /// select, PostHis* on PostgreSQL) and on a connection string the caller gives (MyGetDataSql). Connection settings come
    /// from peldevio_constring.json through SharedPeldevioSetting. Values given after the SQL are bound
    /// in order as @p0, @p1, ... The *SqlCommand methods return "" and throw on failure.
    /// </summary>
    public class SharedConnectData
    {
        /// <summary>
        /// Read when the instance is created, so every new SharedConnectData loads the settings
        /// again. A change to them, such as StatusDbPostgreSql, stays with this instance.
        /// </summary>
        private SharedPeldevioSetting sharedPeldevioSetting = new SharedPeldevioSetting().GetFileJson();
        private string hospitalCode;

        /// <summary>
        /// Public holder that callers assign query results to. It is shared by all methods that use
        /// the same instance.
        /// </summary>
        public DataTable dataSql;

        public static string HosxpVersion
        {
            // Not cached: each read asks SharedSystemSetting again.
            get { return new SharedSystemSetting().GetList("hosxp_version"); }
        }
        public bool StatusDbPostgreSql
        {
            get { return sharedPeldevioSetting.StatusDbPostgreSql; }
            set { sharedPeldevioSetting.StatusDbPostgreSql = value; }
        }
        public string HospitalCode
        {
            get
            {
                // Lazy cache. The first read queries opdconfig on whichever HIS is active. When
                // opdconfig has no rows, SelectField gives "", which is not null, so later reads
                // do not query again.
                if (hospitalCode == null)
                {
                    string sql = "SELECT o.hospitalcode FROM opdconfig o;";
                    hospitalCode = StatusDbPostgreSql ? PostHisSelectField(sql, "hospitalcode") : HisSelectField(sql, "hospitalcode");
                }
                return hospitalCode;
            }
            set { hospitalCode = value; }
        }
        public string MySqlPeldevioConnString
        {
            get { return sharedPeldevioSetting.MySqlPeldevioConnString; }
        }
        public string MySqlFaceConnString
        {
            get { return sharedPeldevioSetting.MySqlFaceConnString; }
        }
        public string PatientImage
        {
            get { return sharedPeldevioSetting.PatientImage; }
        }

        public DataTable PeldevioGetDataSql(string sql, params object[] values)
        {
            // Each call builds a new connection, and GetData disposes it.
            return GetData(new MySqlConnection(MySqlPeldevioConnString), sql, values);
        }
        public string PeldevioSelectField(string sql, string fieldName, params object[] values)
        {
            return SelectField(PeldevioGetDataSql(sql, values), fieldName);
        }
        public string PeldevioSqlCommand(string sql, params object[] values)
        {
            return SqlCommand(new MySqlConnection(MySqlPeldevioConnString), sql, values);
        }

        // The HIS that the settings select: PostgreSQL when StatusDbPostgreSql, else MySQL.
        private DbConnection HisConnection()
        {
            return StatusDbPostgreSql ? (DbConnection)new NpgsqlConnection(sharedPeldevioSetting.PostgreSqlHisConnString) : new MySqlConnection(sharedPeldevioSetting.MySqlHisConnString);
        }

        public DataTable HisGetDataSql(string sql, params object[] values)
        {
            return GetData(HisConnection(), sql, values);
        }
        public string HisSelectField(string sql, string fieldName, params object[] values)
        {
            return SelectField(HisGetDataSql(sql, values), fieldName);
        }
        public string HisSqlCommand(string sql, params object[] values)
        {
            return SqlCommand(HisConnection(), sql, values);
        }

        /// <summary>
        /// Runs a write on the HIS and records it in replicate_log for replication, with the values
        /// written into the recorded statement as SQL literals. Returns "" on success, else the error text.
        /// </summary>
        public string InsertTableHis(string sql, string computerName, params object[] values)
        {
            try
            {
                // Throws on failure, which is caught so this method can return the message
                // instead.
                HisSqlCommand(sql, values);
            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString());
                return ex.Message;
            }
            // Goes from the highest index down so that "@p1" does not also replace the start of
            // "@p10". With 11 values, @p10 is substituted before @p1.
            for (int i = values.Length - 1; i >= 0; i--)
            {
                // Null becomes an unquoted NULL. Other values are formatted with the invariant
                // culture, so decimals use '.'. They are then escaped and single-quoted.
                sql = sql.Replace("@p" + i, values[i] == null ? "NULL" : "'" + ReplaceStringToSql(Convert.ToString(values[i], CultureInfo.InvariantCulture)) + "'");
            }
            // Reached only after the HIS write succeeded, so failed writes are never recorded for
            // replication.
            new SharedReplicateLog().InsertReplicatelog(sql, computerName);
            return "";
        }

        public DataTable PostHisGetDataSql(string sql, params object[] values)
        {
            return GetData(new NpgsqlConnection(sharedPeldevioSetting.PostgreSqlHisConnString), sql, values);
        }
        public string PostHisSelectField(string sql, string fieldName, params object[] values)
        {
            return SelectField(PostHisGetDataSql(sql, values), fieldName);
        }

        public DataTable MyGetDataSql(string sql, string connString)
        {
            // No parameters are bound, so the SQL must be complete as given.
            return GetData(new MySqlConnection(connString), sql, new object[0]);
        }

        private DataTable GetData(DbConnection connection, string sql, object[] values)
        {
            DataTable dataTable = new DataTable();
            // The using blocks dispose the connection once the table is filled, even if Fill
            // throws.
            using (connection)
            using (DbCommand command = CreateCommand(connection, sql, values))
            using (DbDataAdapter adapter = connection is NpgsqlConnection ? (DbDataAdapter)new NpgsqlDataAdapter((NpgsqlCommand)command) : new MySqlDataAdapter((MySqlCommand)command))
            {
                adapter.Fill(dataTable);
            }
            return dataTable;
        }

        private string SqlCommand(DbConnection connection, string sql, object[] values)
        {
            using (connection)
            using (DbCommand command = CreateCommand(connection, sql, values))
            {
                // The affected-row count is discarded. A failure surfaces only as an exception.
                command.ExecuteNonQuery();
                return "";
            }
        }

        private DbCommand CreateCommand(DbConnection connection, string sql, object[] values)
        {
            // Opens the connection here, so both GetData and SqlCommand receive an open
            // connection.
            connection.Open();
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                // Names follow the @p0, @p1 ... convention the SQL text must use. Each value binds
                // to the placeholder with its index.
                parameter.ParameterName = "@p" + i;
                // A null value is sent as SQL NULL.
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        private string SelectField(DataTable dataTable, string fieldName)
        {
            // Only the first row is read. No rows gives "", and a column name not in the table
            // throws.
            return dataTable.Rows.Count > 0 ? dataTable.Rows[0][fieldName].ToString() : "";
        }

        public string ReplaceStringToSql(string value)
        {
            // Doubles backslashes and single quotes so a value can sit inside a quoted MySQL
            // literal. For example, O'Neil becomes O''Neil.
            return value == null ? "" : value.Replace("\\", "\\\\").Replace("'", "''");
        }
        public string ReplaceInsertIntNull(string value)
        {
            // The value is inserted as given and unquoted, so it must already be a valid number.
            return string.IsNullOrEmpty(value) ? "NULL" : value;
        }
        public string ReplaceInsertStringNull(string value)
        {
            return string.IsNullOrEmpty(value) ? "NULL" : "'" + ReplaceStringToSql(value) + "'";
        }
        public string ReplaceNullToZero(string value)
        {
            return string.IsNullOrEmpty(value) ? "0" : value;
        }

        public void WriteLog(string text)
        {
            try
            {
                // Appends to peldevio_log.txt beside the assembly, each entry prefixed with the
                // local time. Any error while writing is swallowed, so logging never throws into
                // the caller's catch block.
                File.AppendAllText(Path.Combine(sharedPeldevioSetting.GetPathAssembly(), "peldevio_log.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + text + Environment.NewLine);
            }
            catch
            {

            }
        }

        public string ComputerName()
        {
            // Keeps the part before the first dot, so "pc01.lan" gives "pc01".
            return Environment.MachineName.Split('.')[0];
        }

        public string GetUuId()
        {
            return Guid.NewGuid().ToString();
        }

        public string GetMD5(string text)
        {
            // Gives 32 lowercase hex characters from the UTF-8 bytes. A null text is hashed as "".
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hash = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")))
                {
                    hash.Append(b.ToString("x2"));
                }
                return hash.ToString();
            }
        }

        public string GetFormatHn(string hn)
        {
            // PadLeft never truncates, so an HN longer than the digit setting is returned
            // unchanged.
            return hn.PadLeft(new SharedSysVar().GetHnDigit(), '0');
        }
        public string GetFormatQnumber(string qnumber)
        {
            return PadQnumber(qnumber, "qnumber_width");
        }
        public string GetFormatQnumberRx(string qnumber)
        {
            return PadQnumber(qnumber, "pharmacy_queue_width");
        }
        private string PadQnumber(string qnumber, string settingName)
        {
            int width;
            // If the setting is missing or not a number, width stays 0 and the number is returned
            // unpadded. With width 3, "7" becomes "007".
            int.TryParse(new SharedSystemSetting().GetList(settingName), out width);
            return qnumber.PadLeft(width, '0');
        }

        public string GetDateThyyMMdd()
        {
            return GetDateThyyMMdd(DateTime.Now);
        }
        public string GetDateThyyMMdd(string date)
        {
            // Parsed with the invariant culture, so the text must be in a format that culture
            // accepts.
            return GetDateThyyMMdd(DateTime.Parse(date, CultureInfo.InvariantCulture));
        }
        private string GetDateThyyMMdd(DateTime date)
        {
            // The year is shifted to the Buddhist Era and cut to two digits. For 2024-03-05: 2024
            // + 543 = 2567, and 2567 % 100 = 67, giving "670305".
            return ((date.Year + 543) % 100).ToString("00") + date.ToString("MMdd", CultureInfo.InvariantCulture);
        }
        public string GetConvertTimestampToDateUsDb(long timestamp)
        {
            // The timestamp is in milliseconds since the Unix epoch and is shown in this machine's
            // local time zone.
            return DateTimeOffset.FromUnixTimeMilliseconds(timestamp).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string GetCurDatePeldevio()
        {
            // Uses the queue database server's clock, not this machine's.
            return PeldevioSelectField("SELECT DATE_FORMAT(NOW(),'%Y-%m-%d') AS cc;", "cc");
        }
        public string GetCurTimePeldevio()
        {
            return PeldevioSelectField("SELECT DATE_FORMAT(NOW(),'%H:%i:%s') AS cc;", "cc");
        }
        public string GetCurDateUsDbHis()
        {
            return HisNow("YYYY-MM-DD", "%Y-%m-%d");
        }
        public string GetCurTimeDbHis()
        {
            return HisNow("HH24:MI:SS", "%H:%i:%s");
        }
        public string GetCurTimeHis()
        {
            // Unlike its neighbours, this reads the local machine clock.
            return DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }
        public string GetNowUsDbHis()
        {
            return HisNow("YYYY-MM-DD HH24:MI:SS", "%Y-%m-%d %H:%i:%s");
        }
        private string HisNow(string postgreSqlFormat, string mySqlFormat)
        {
            // The format text is bound as @p0. PostgreSQL TO_CHAR and MySQL DATE_FORMAT need
            // different patterns for the same output.
            return StatusDbPostgreSql
                ? PostHisSelectField("SELECT TO_CHAR(NOW(),@p0) AS cc;", "cc", postgreSqlFormat)
                : HisSelectField("SELECT DATE_FORMAT(NOW(),@p0) AS cc;", "cc", mySqlFormat);
        }
    }
}
