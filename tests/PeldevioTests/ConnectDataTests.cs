/*
 * Integration tests that run SharedConnectData against the live queue and HIS MySQL databases.
 * They check that the settings file decrypts to MySQL connection strings and that commands and
 * queries with @p0, @p1 parameters round-trip text holding quotes and backslashes. They also check
 * that joins return every row and that a HIS insert is logged to replicate_log with its parameters
 * written out as literals. The last test pins the output of the string, number, hash and date
 * helpers.
 */
using System;
using System.Data;
using SharedClass;
using SharedClass.PeldevioSetting;
using Xunit;

namespace PeldevioTests
{
    public class ConnectDataTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own
        /// SharedConnectData.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        [Fact]
        public void SettingsFileIsReadAndDecrypted()
        {
            // The shown settings are expected to select MySQL, not PostgreSQL, for both databases.
            SharedPeldevioSetting setting = new SharedPeldevioSetting().GetFileJson();
            Assert.False(setting.StatusDbPostgreSql);
            Assert.Contains("Database=peldevio", setting.MySqlPeldevioConnString);
            Assert.Contains("Database=hos", setting.MySqlHisConnString);
        }

        [Fact]
        public void QueryScalarAndCommandRunOnTheQueueDatabase()
        {
            // The random eight-hex-digit code gives each run a fresh department_code.
            string name = "t-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // An empty return means the command succeeded; the value with a quote and a backslash
            // goes in as parameter @p1.
            Assert.Equal("", conn.PeldevioSqlCommand("INSERT INTO department(department_code,department_name) VALUES(@p0,@p1);", name, "O'Brien \\ x"));
            // Here the code is inlined through ReplaceStringToSql rather than bound, and the
            // stored text must come back unescaped.
            Assert.Equal("O'Brien \\ x", conn.PeldevioSelectField("SELECT d.department_name FROM department d WHERE d.department_code='" + conn.ReplaceStringToSql(name) + "';", "department_name"));
            DataTable table = conn.PeldevioGetDataSql("SELECT d.department_code FROM department d WHERE d.department_code=@p0;", name);
            Assert.Single(table.Rows);
            // A query that matches no row yields an empty string rather than null.
            Assert.Equal("", conn.PeldevioSelectField("SELECT d.department_code FROM department d WHERE d.department_code='no such';", "department_code"));
            // A failing queue command throws MySqlException, whereas InsertTableHis below returns
            // the error text instead.
            Assert.Throws<MySql.Data.MySqlClient.MySqlException>(() => conn.PeldevioSqlCommand("INSERT INTO no_such_table VALUES(1);"));
        }

        [Fact]
        public void EveryRowOfAJoinComesBack()
        {
            // The one system_queue row joined to day codes '1' and '2' must give two rows, none
            // merged.
            Assert.Equal(2, conn.PeldevioGetDataSql("SELECT s.system_queue_id, d.day_code FROM system_queue s INNER JOIN kiosk_day d ON d.day_code IN ('1','2') WHERE s.system_queue_id=1;").Rows.Count);
            // With no matching queue row, the LEFT JOIN keeps every kiosk_day row, seven of them.
            Assert.Equal(7, conn.PeldevioGetDataSql("SELECT s.system_queue_id, d.day_code FROM kiosk_day d LEFT JOIN system_queue s ON s.system_queue_id=99;").Rows.Count);
        }

        [Fact]
        public void InsertTableHisWritesAndRecordsForReplication()
        {
            string hn = new Random().Next(1000000, 9999999).ToString();
            // "T1" is the client name that the replication log entry is filed under.
            conn.InsertTableHis("INSERT INTO hn_lock(hn,lock_computer) VALUES(@p0,@p1);", "T1", hn, "it's");
            Assert.Equal("it's", conn.HisSelectField("SELECT h.lock_computer FROM hn_lock h WHERE h.hn=@p0;", "lock_computer", hn));
            string logged = conn.HisSelectField("SELECT r.`sql` FROM replicate_log r WHERE r.client='T1' ORDER BY r.event_time DESC LIMIT 1;", "sql");
            // The logged SQL has each parameter inlined as a quoted literal with its quote
            // doubled, so it's becomes 'it''s'.
            Assert.Equal("INSERT INTO hn_lock(hn,lock_computer) VALUES('" + hn + "','it''s');", logged);
            Assert.Contains("Duplicate", conn.InsertTableHis("INSERT INTO hn_lock(hn,lock_computer) VALUES(@p0,'T2');", "T2", hn));
            Assert.Equal("", conn.HisSelectField("SELECT r.client FROM replicate_log r WHERE r.client='T2';", "client"));
        }

        [Fact]
        public void EscapeAndFormatHelpers()
        {
            // A single quote is doubled and a backslash is doubled, so a'b\c becomes a''b\\c.
            Assert.Equal("a''b\\\\c", conn.ReplaceStringToSql("a'b\\c"));
            Assert.Equal("", conn.ReplaceStringToSql(null));
            Assert.Equal("'a''b\\\\c'", conn.ReplaceInsertStringNull("a'b\\c"));
            // Empty input becomes the bare word NULL, unquoted, for both the string and int
            // helpers.
            Assert.Equal("NULL", conn.ReplaceInsertStringNull(""));
            Assert.Equal("NULL", conn.ReplaceInsertIntNull(""));
            Assert.Equal("5", conn.ReplaceInsertIntNull("5"));
            Assert.Equal("0", conn.ReplaceNullToZero(""));
            Assert.Equal("e10adc3949ba59abbe56e057f20f883e", conn.GetMD5("123456"));
            // Year 2026 plus 543 is 2569, so the result is 69 followed by month 01 and day 05.
            Assert.Equal("690105", conn.GetDateThyyMMdd("2026-01-05"));
            // HN values are left-padded with zeros to seven digits.
            Assert.Equal("0000123", conn.GetFormatHn("123"));
            // Only the host name before the first dot is returned.
            Assert.Equal(Environment.MachineName.Split('.')[0], conn.ComputerName());
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), conn.GetCurDateUsDbHis());
        }
    }
}
