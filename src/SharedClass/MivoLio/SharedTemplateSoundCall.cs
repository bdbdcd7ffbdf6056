/*
 * Maintains the template_sound_call table, where each row is a pending call for a visit, and reads
 * the next call back with the sound to play for it. The UpdateCallQueue methods replace a visit's
 * call rows with a newly stamped row. GetSound selects one call row for a set of rooms or a
 * template, then looks up its sound, queue type and patient names. SQL is built as strings, with
 * values passed through EscapeSql or SqlLiteral. Every public method catches exceptions and logs
 * them through SharedConnectData instead of rethrowing them.
 */
using MySql.Data.MySqlClient;
using MySqlX.XDevAPI.Relational;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace SharedClass.MivoLio
{
    public class SharedTemplateSoundCall
    {
        private string callId;
        private string vn;
        private string hn;
        private string categoryName;
        private string qnumber;
        private string queueType;
        private string pname;
        private string fname;
        private string lname;
        private string fullname;

        private string colorCode;
        private string serviceName;
        private string soundService;
        private int countQueue;
        private string templateServiceId;
        private string roomCode;
        private string qn;
        private string _opdSystemId;

        /// <summary>
        /// Helpers created per instance. GetSound reassigns sharedPatientData, so the object it
        /// returns is reused by later calls on the same instance.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        SharedPatientData sharedPatientData = new SharedPatientData();
        SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();

        /// <summary>
        /// Plain wrappers over the fields. GetSound fills most of them on the instance it returns,
        /// but leaves Vn, ColorCode, CountQueue, TemplateServiceId, RoomCode and Qn unset.
        /// </summary>
        public string CallId
        {
            get { return callId; }
            set { callId = value; }
        }

        public string Vn
        {
            get { return vn; }
            set { vn = value; }
        }

        public string Hn
        {
            get { return hn; }
            set { hn = value; }
        }

        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public string Qnumber
        {
            get { return qnumber; }
            set { qnumber = value; }
        }

        public string Pname
        {
            get { return pname; }
            set { pname = value; }
        }

        public string Fname
        {
            get { return fname; }
            set { fname = value; }
        }

        public string Lname
        {
            get { return lname; }
            set { lname = value; }
        }

        public string Fullname
        {
            get { return fullname; }
            set { fullname = value; }
        }

        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
        }

        public string ServiceName
        {
            get { return serviceName; }
            set { serviceName = value; }
        }

        public string SoundService
        {
            get { return soundService; }
            set { soundService = value; }
        }

        public int CountQueue
        {
            get { return countQueue; }
            set { countQueue = value; }
        }

        public string TemplateServiceId
        {
            get { return templateServiceId; }
            set { templateServiceId = value; }
        }

        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        public string QueueType
        {
            get { return queueType; }
            set { queueType = value; }
        }

        public string Qn
        {
            get { return qn; }
            set { qn = value; }
        }

        /// <summary>
        /// Read from system settings on first use and cached. An empty setting is read again on
        /// every access.
        /// </summary>
        private string OpdSystemId
        {
            get
            {
                if (string.IsNullOrEmpty(_opdSystemId))
                {
                    _opdSystemId = sharedSystemSetting.StatusOpdSystemId;
                }
                return _opdSystemId;
            }
        }

        /// <summary>
        /// Escapes the text for use inside quotes the caller adds itself. A null passes through and
        /// concatenates as nothing, so it yields ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// Returns a complete literal, so callers add no quotes: 5 becomes '5' through
        /// invariant-culture conversion, and null becomes the bare word NULL.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return value == null
                ? "NULL"
                : "'" + MySqlHelper.EscapeString(Convert.ToString(value, CultureInfo.InvariantCulture)) + "'";
        }

        /// <summary>
        /// Returns a new object built from the newest call row that matches the rooms or the
        /// template. When an earlier call id is given and a later call exists, the result is pinned
        /// to the next call after it. With no match or an error, the properties stay null and
        /// CountQueue stays 0.
        /// </summary>
        public SharedTemplateSoundCall GetSound(string roomCode,
            string templateServiceId,string _queueCallId)
        {
            var result = new SharedTemplateSoundCall();

            try
            {
                string strCallId = "";
                string temp = "";
                string strRoom = "";

                // ทำ roomCode ให้เหลือแค่ค่าไม่ว่าง
                var rooms = roomCode
                    .Split(',')
                    .Select(r => r.Trim().Trim('\''))
                    .Where(r => !string.IsNullOrEmpty(r))
                    .Select(r => SqlLiteral(r))
                    .ToArray();

                // For example, roomCode "A1, 'B2',," splits, trims spaces and quotes, drops the
                // empties and gives 'A1','B2'. The template clause built next adds rows of that
                // template whose call id is past _queueCallId. It is skipped for an empty or "0"
                // template id, and a non-numeric id makes int.Parse throw into the catch.
                strRoom = string.Join(",", rooms);

                // template service clause
                temp = !string.IsNullOrEmpty(templateServiceId)
                    && int.Parse(templateServiceId) != 0
                    ? " OR (ts.template_id = '" + EscapeSql(templateServiceId) + "' AND tc.queue_call_id > '" + EscapeSql(_queueCallId) + "')"
                    : "";

                // An empty list would leave IN () as invalid SQL, so the list becomes IN ('').
                if (string.IsNullOrEmpty(strRoom))
                {
                    strRoom = "''";
                }

                // These are the two sound sources used in the loop. sharedTemplateService is
                // replaced there by the template that is looked up.
                SharedSoundService sharedSoundService =
                    new SharedSoundService();

                SharedTemplateService sharedTemplateService =
                    new SharedTemplateService();

                // ดึง next queue
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // Ascending order with LIMIT 1 picks the oldest call after the one last
                    // handled. For example, with calls 12, 13 and 15 and _queueCallId 12, this
                    // picks 13.
                    var nextQueueCallId = conn.PeldevioSelectField(@"
            SELECT tc.*
            FROM template_sound_call tc
            LEFT JOIN template_sound_detail ts
                ON ts.room_code = tc.room_code
            WHERE 
            (
                tc.room_code in(" + strRoom + ") AND tc.queue_call_id > '" + EscapeSql(_queueCallId) + @"'
            )
            " + temp + @"
            ORDER BY tc.queue_call_id
            LIMIT 1;",
                        "queue_call_id").ToString();

                    // ถ้ามี queue ตัดใหม่
                    if (!string.IsNullOrEmpty(nextQueueCallId))
                    {
                        // When found, this pins both branches of the main query to that id. With
                        // no later call, strCallId stays empty and the main query returns the
                        // newest matching row.
                        strCallId = " AND tc.queue_call_id = '"
                            + EscapeSql(nextQueueCallId) + "' ";
                    }
                }

                // SQL หลัก
                conn.dataSql = conn.PeldevioGetDataSql(
                                    @"
                        SELECT tc.*,q.pname,q.fname,q.lname
                        FROM template_sound_call tc
						INNER JOIN opd_queue q
						ON q.vn=tc.vn
                        LEFT JOIN template_sound_detail ts
                            ON ts.room_code = tc.room_code
                        WHERE (tc.room_code IN (" + strRoom + @") "
           + strCallId + @")
                        OR (ts.template_id = '" + EscapeSql(templateServiceId) + @"' "
           + strCallId + @")
                        ORDER BY tc.queue_call_id DESC
                        LIMIT 1;"
               );

                // The INNER JOIN to opd_queue keeps only call rows whose vn is present there, for
                // any kind of queue. LIMIT 1 means this loop runs at most once.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Default queue type from visit, category and number. For template rows it is
                    // overridden when the OPD system setting is "3".
                    string queueType =
        sharedPatientData.GetQueueTypeByVn(
            row["vn"].ToString(),
            row["category_name"].ToString(),row["qnumber"].ToString());

                    // Rows naming a template service take their sound from that template. Other
                    // rows take it from their room.
                    if (!string.IsNullOrEmpty(
                            row["template_service_id"].ToString()))
                    {
                        sharedTemplateService =
                            sharedTemplateService
                            .GetTemplateServiceByTemplateServiceId(
                                row["template_service_id"].ToString());

                        if (OpdSystemId == "3")
                        {
                            // Reassigns the field, so the returned object serves later queue-type
                            // lookups on this instance.
                            sharedPatientData =
            sharedPatientData.GetPatientDataByVn(
                row["vn"].ToString());

                            queueType = sharedPatientData.QueueType;
                        }

                        result.SoundService =
                            sharedTemplateService.Sound;

                        result.QueueType = queueType;
                    }
                    else
                    {
                        string soundService =
                            sharedSoundService
                            .GetSoundByRoomCode(
                                row["room_code"].ToString());

                        result.QueueType = queueType;

                        result.SoundService = soundService;
                    }

                    result.CallId =
                        row["queue_call_id"].ToString();

                    result.Hn =
                        row["hn"].ToString();

                    result.CategoryName =
                        row["category_name"].ToString();

                    result.Qnumber =
                        row["qnumber"].ToString();

                    result.Pname =
            row["pname"].ToString();

                    result.Fname =
                        row["fname"].ToString();

                    result.Lname =
                        row["lname"].ToString();

                    // The prefix is joined to the first name without a space: pname "X", fname "Y"
                    // and lname "Z" give "XY Z".
                    result.Fullname =
            row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();

                    result.ServiceName =
                        row["service_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the parse, the queries or the lookups end here. The result then
                // keeps whatever the loop had already set.
                conn.WriteLog(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Deletes the visit's call rows except those with queue_call_id '0', then inserts one new
        /// row stamped with the database's current date and time, all in one command. SqlLiteral
        /// stores NULL for a null template id. GetSound reads that as empty and takes the sound
        /// from the room.
        /// </summary>
        public void UpdateCallQueueOpd(SharedOpdQueue sharedOpdQueue,string templateServiceId,string serviceName)
        {
            try
            {
                conn.PeldevioSqlCommand(
                        @"
                        DELETE FROM template_sound_call WHERE vn='" + EscapeSql(sharedOpdQueue.Vn) + @"' AND queue_call_id<>'0';
                        INSERT INTO template_sound_call(hn, vn, template_service_id, room_code, service_name, category_name, qnumber, date, time) VALUES(
                        '" + EscapeSql(sharedOpdQueue.Hn) + @"',
                        '" + EscapeSql(sharedOpdQueue.Vn) + @"',
                        " + SqlLiteral(templateServiceId) + @",
                        '" + EscapeSql(sharedOpdQueue.RoomCode) + @"',
                        '" + EscapeSql(serviceName) + @"',
                        '" + EscapeSql(sharedOpdQueue.CategoryName) + @"',
                        " + SqlLiteral(sharedOpdQueue.Qnumber) + @",
                        CURDATE(),
                        CURTIME());
                    ");

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Same delete-then-insert as UpdateCallQueueOpd, but template_service_id is left out of
        /// the insert. The room comes from the argument rather than from the queue object.
        /// </summary>
        public void UpdateCallQueueLab(SharedLabQueue sharedLabQueue,string roomCode,string serviceName)
        {
            try
            {
                conn.PeldevioSqlCommand(@"DELETE FROM template_sound_call WHERE vn='"
                    + EscapeSql(sharedLabQueue.Vn) + @"' AND queue_call_id<>'0';"
                    + @"INSERT INTO template_sound_call(hn, vn, room_code, service_name, category_name, qnumber, date, time) VALUES('"
                    + EscapeSql(sharedLabQueue.Hn) + @"','"
                    + EscapeSql(sharedLabQueue.Vn) + @"','"
                    + EscapeSql(roomCode) + @"','"
                    + EscapeSql(serviceName) + @"','"
                    + EscapeSql(sharedLabQueue.CategoryName) + @"',"
                    + SqlLiteral(sharedLabQueue.Qnumber) + @",CURDATE(),CURTIME());");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Same statements as UpdateCallQueueLab, built from a pharmacy queue entry.
        /// </summary>
        public void UpdateCallQueuePharm(SharedPharmacyQueue sharedPharmacyQueue, string roomCode, string serviceName)
        {
            try
            {
                conn.PeldevioSqlCommand(@"DELETE FROM template_sound_call WHERE vn='"
                    + EscapeSql(sharedPharmacyQueue.Vn) + @"' AND queue_call_id<>'0';"
                    + @"INSERT INTO template_sound_call(hn, vn, room_code, service_name, category_name, qnumber, date, time) VALUES('"
                    + EscapeSql(sharedPharmacyQueue.Hn) + @"','"
                    + EscapeSql(sharedPharmacyQueue.Vn) + @"','"
                    + EscapeSql(roomCode) + @"','"
                    + EscapeSql(serviceName) + @"','"
                    + EscapeSql(sharedPharmacyQueue.CategoryName) + @"',"
                    + SqlLiteral(sharedPharmacyQueue.Qnumber) + @",CURDATE(),CURTIME());");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Same statements as UpdateCallQueueLab, built from a finance queue entry.
        /// </summary>
        public void UpdateCallQueueFinace(SharedFinanceQueue sharedFinanceQueue, string roomCode, string serviceName)
        {
            try
            {
                conn.PeldevioSqlCommand(@"DELETE FROM template_sound_call WHERE vn='"
                    + EscapeSql(sharedFinanceQueue.Vn) + @"' AND queue_call_id<>'0';"
                    + @"INSERT INTO template_sound_call(hn, vn, room_code, service_name, category_name, qnumber, date, time) VALUES('"
                    + EscapeSql(sharedFinanceQueue.Hn) + @"','"
                    + EscapeSql(sharedFinanceQueue.Vn) + @"','"
                    + EscapeSql(roomCode) + @"','"
                    + EscapeSql(serviceName) + @"','"
                    + EscapeSql(sharedFinanceQueue.CategoryName) + @"',"
                    + SqlLiteral(sharedFinanceQueue.Qnumber) + @",CURDATE(),CURTIME());");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
    }
}
