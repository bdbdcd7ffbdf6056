/*
 * Reads and writes today's rows of opd_queue_call, joined with opd_queue and related tables, to
 * give queue boards lists of called visits and to pick the single call to announce. The class is
 * also the record type: the query methods build new instances and fill their properties from each
 * row. Most readers take the last handled queue_call_id and look up its successor. The GetSound
 * methods then return exactly that call, and the lists return the newest rows up to it; the "over"
 * methods instead page forward through status '4' rows. Several list methods also write, moving
 * rows past their display count to status '4', while UpdateCallQueue inserts a new call row and
 * sets the visit's queue status to '2', and DeleteOpdQueueCall purges earlier days. All queries
 * share conn, whose dataSql is replaced by each PeldevioGetDataSql call.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOpdQueueCall
    {
        /// <summary>
        /// Connection helper used by every query in this instance. Each PeldevioGetDataSql result
        /// is assigned to its dataSql field, so a later query on the same instance replaces the
        /// table an earlier one left there. A foreach reads dataSql.Rows once, when the loop
        /// starts.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// These helpers come from field initializers, so each new SharedOpdQueueCall constructs
        /// its own set of them. That includes every row object the list methods build with an
        /// object initializer.
        /// </summary>
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        private SharedPatientData sharedPatientData = new SharedPatientData();
        /// <summary>
        /// GetQueueCallAllByTemplateId replaces this field rather than only reading it, so
        /// afterwards the instance holds the board loaded for the last templateId it was given.
        /// </summary>
        private SharedTemplateBoardAll sharedTemplateBoardAll = new SharedTemplateBoardAll();
        /// <summary>
        /// Supplies the words stripped from first and last names in
        /// GetPeldevioQueueCallsByTemplateServiceId.
        /// </summary>
        private SharedSpecialWords specialWords = new SharedSpecialWords();

        private string queueCallId;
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
        private bool isLatest;
        private string _opdSystemId;

        public string QueueCallId { get => queueCallId; set => queueCallId = value; }
        public string Vn { get => vn; set => vn = value; }
        public string Hn { get => hn; set => hn = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string Qnumber { get => qnumber; set => qnumber = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Fname { get => fname; set => fname = value; }
        public string Lname { get => lname; set => lname = value; }
        /// <summary>
        /// The query methods build this as pname + fname + " " + lname, with no space after pname.
        /// For pname "P", fname "F" and lname "L" it becomes "PF L".
        /// </summary>
        public string Fullname { get => fullname; set => fullname = value; }
        public string ColorCode { get => colorCode; set => colorCode = value; }
        public string ServiceName { get => serviceName; set => serviceName = value; }
        public string SoundService { get => soundService; set => soundService = value; }
        /// <summary>
        /// Set only by the over methods. It holds the total number of matching status '4' rows
        /// today and is copied onto each returned item; it is not a count of the items in the list.
        /// </summary>
        public int CountQueue { get => countQueue; set => countQueue = value; }
        public string TemplateServiceId { get => templateServiceId; set => templateServiceId = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        /// <summary>
        /// Mostly filled from SharedPatientData.GetQueueTypeByVn.
        /// GetPeldevioQueueTCallsByTemplateServiceId reads patient_data.queue_type directly, and
        /// GetSoundByTemplateSoundServiceId can use category and number joined by a space.
        /// </summary>
        public string QueueType { get => queueType; set => queueType = value; }
        /// <summary>
        /// Read lazily from StatusOpdSystemId and cached. A null or empty setting is not cached, so
        /// it is read again on every access until a non-empty value comes back.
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
        /// Filled from the oqueue column of the HIS ovst row with the same vn, only in the methods
        /// that run that lookup. The other methods leave it null.
        /// </summary>
        public string Qn { get => qn; set => qn = value; }
        /// <summary>
        /// Set only by GetPeldevioQueueTCallsByTemplateServiceId. It is true when the row's
        /// queue_call_id equals GetLatestQueueCallId for the same template service.
        /// </summary>
        public bool IsLatest { get => isLatest; set => isLatest = value; }

        /// <summary>
        /// Returns a page of today's status '4' calls for a template service, oldest first,
        /// starting at queueCallId2nd. Boards with OpdBoardId "3" or "4" get up to 6 rows and all
        /// others up to 3. Each item also carries the full count in CountQueue.
        /// </summary>
        public List<SharedOpdQueueCall> GetQueueCallOverByTemplateServiceId(string templateServiceId, string queueCallId2nd)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                // Settings are reloaded through GetSharedSystemSettingAll on each call, so a
                // change to OpdBoardId takes effect on the next poll without a new instance.
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                _sharedSystemSetting = _sharedSystemSetting.GetSharedSystemSettingAll();

                SharedPatientData _sharedPatientData = new SharedPatientData();

                // The count ignores queueCallId2nd, so it is the size of the whole status '4' set,
                // not of the page. Example: 8 matching rows and a start id that leaves 5 with a
                // limit of 3 give 3 items, each with CountQueue 8.
                string count = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' 
                    AND c.template_service_id='" + templateServiceId + "' ;", "cc");

                // A null or empty result becomes "0" so that int.Parse below gets digits.
                if (string.IsNullOrEmpty(count))
                {
                    count = "0";
                }

                int _count = int.Parse(count);

                // With no start id the filter becomes c.queue_call_id >= '0', so the page starts
                // from the oldest status '4' call of the day.
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                if (_sharedSystemSetting.OpdBoardId == "3" || _sharedSystemSetting.OpdBoardId == "4")
                {
                    // Ascending order from the start id pages forward. Because the comparison is
                    // >=, the row with the start id itself comes back as the first item when it
                    // still matches.
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' AND c.template_service_id='" + templateServiceId + "' " +
                    @"AND c.queue_call_id >= '" + queueCallId2nd + "' " +
                    @"ORDER BY c.queue_call_id LIMIT 6;");
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' AND c.template_service_id='" + templateServiceId + "' " +
                    @"AND c.queue_call_id >= '" + queueCallId2nd + "' " +
                    @"ORDER BY c.queue_call_id LIMIT 3;");
                }

                // Rows are mapped in SQL order, ascending by queue_call_id. Each row costs one
                // GetQueueTypeByVn call.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // QueueType comes from vn, category and number through SharedPatientData; the
                    // rules for that value are in that class.
                    string queueType = _sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());

                    list.Add(new SharedOpdQueueCall
                    {
                        QueueCallId = row["queue_call_id"].ToString(),
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        CountQueue = _count
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the list is returned as built so far, which can be
                // empty or partly filled if the error happened inside the loop.
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Runs the same count, page query and mapping as GetQueueCallOverByTemplateServiceId. The
        /// only difference is the row limit for boards other than OpdBoardId "3" and "4".
        /// </summary>
        public List<SharedOpdQueueCall> GetQueueCallOverByTemplateServiceId2(string templateServiceId, string queueCallId2nd)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                SharedSystemSetting _sharedSystemSetting = new SharedSystemSetting();
                _sharedSystemSetting = _sharedSystemSetting.GetSharedSystemSettingAll();

                SharedPatientData _sharedPatientData = new SharedPatientData();

                string count = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' 
                    AND c.template_service_id='" + templateServiceId + "' ;", "cc");

                if (string.IsNullOrEmpty(count))
                {
                    count = "0";
                }

                int _count = int.Parse(count);

                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                // Board ids "3" and "4" still get 6 rows here; every other id takes the 10-row
                // branch below.
                if (_sharedSystemSetting.OpdBoardId == "3" || _sharedSystemSetting.OpdBoardId == "4")
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' AND c.template_service_id='" + templateServiceId + "' " +
                    @"AND c.queue_call_id >= '" + queueCallId2nd + "' " +
                    @"ORDER BY c.queue_call_id LIMIT 6;");
                }
                else
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' AND c.template_service_id='" + templateServiceId + "' " +
                    @"AND c.queue_call_id >= '" + queueCallId2nd + "' " +
                    @"ORDER BY c.queue_call_id LIMIT 10;");
                }

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = _sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());

                    list.Add(new SharedOpdQueueCall
                    {
                        QueueCallId = row["queue_call_id"].ToString(),
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        CountQueue = _count
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }
        /// <summary>
        /// Returns the one call to announce for a template service. With no _queueCallId it is
        /// today's newest call. With one, it is the next call after it by id, or the newest call
        /// again when nothing is newer. Example: today's ids 5, 7 and 9 with _queueCallId 5 give 7,
        /// and with 9 give 9. An empty object comes back when nothing matches or a query fails.
        /// </summary>
        public SharedOpdQueueCall GetSoundByTemplateServiceId(string templateServiceId, string _queueCallId)
        {
            SharedOpdQueueCall soc = new SharedOpdQueueCall();

            try
            {
                SharedPatientData _sharedPatientData = new SharedPatientData();
                SharedTemplateService _sharedTemplateService = new SharedTemplateService();
                // The sound comes from the template service record, not from the call row, so
                // every call under this template gets the same announcement sound.
                _sharedTemplateService = _sharedTemplateService.GetTemplateServiceByTemplateServiceId(templateServiceId);

                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // Finds the smallest id greater than the last one announced. Ascending order
                    // with LIMIT 1 makes this the immediate successor, not the newest call.
                    string queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                         FROM opd_queue_call c 
                         INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                         INNER JOIN opd_queue q ON q.vn=c.vn
                         WHERE c.date=CURDATE() AND c.template_service_id='" + SqlEscape(templateServiceId) + @"' AND c.queue_call_id>'" + SqlEscape(_queueCallId) + @"' 
                         ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        // Equality pins the main query to that one successor row. If the filter
                        // stays empty, the main query falls back to the newest row through DESC
                        // LIMIT 1.
                        queueCallIdFilter = " AND c.queue_call_id = '" + queueCallId2nd + "' ";
                    }
                }

                // Only pname, fname and lname are taken from opd_queue; everything else, including
                // service_name, comes from the call row.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.pname,q.fname,q.lname 
                    FROM opd_queue_call c 
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    INNER JOIN opd_queue q ON q.vn=c.vn 
                    WHERE c.date=CURDATE() AND c.template_service_id='" + SqlEscape(templateServiceId) + "'" + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC LIMIT 1;");

                // LIMIT 1 allows at most one pass, so soc is filled once or keeps its default null
                // and zero values.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = _sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                    // Two more lookups go to the HIS database for each row: oqueue from ovst by
                    // vn, and the long form of the name prefix from provis_pname by the short
                    // pname.
                    string oQueue = conn.HisSelectField(@"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '" + row["vn"].ToString() + @"';", "Qn");
                    string qNamePreFix = conn.HisSelectField(@"SELECT provis_pname_long_name FROM provis_pname " +
                                                            $@"where provis_pname_short_name='{row["pname"]}';", "provis_pname_long_name");

                    soc.QueueCallId = row["queue_call_id"].ToString();
                    soc.Hn = row["hn"].ToString();
                    soc.CategoryName = row["category_name"].ToString();
                    soc.Qnumber = row["qnumber"].ToString();
                    soc.QueueType = queueType;
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                    soc.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    soc.SoundService = _sharedTemplateService.Sound;
                    soc.ServiceName = row["service_name"].ToString();
                    // When provis_pname has a long prefix, it replaces the short one in Pname.
                    // Fullname above still uses the short pname from the queue row.
                    soc.Pname = string.IsNullOrEmpty(qNamePreFix) ? row["pname"].ToString() : qNamePreFix;
                    soc.Qn = oQueue;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return soc;
        }

        /// <summary>
        /// Runs the same successor lookup, main query and mapping as GetSoundByTemplateServiceId,
        /// selecting by templateServiceId and the successor of _queueCallId.
        /// </summary>
        public SharedOpdQueueCall GetSoundByTemplateServiceIdAndRoomCode(string templateServiceId, string _queueCallId)
        {
            SharedOpdQueueCall soc = new SharedOpdQueueCall();

            try
            {
                SharedPatientData _sharedPatientData = new SharedPatientData();
                SharedTemplateService _sharedTemplateService = new SharedTemplateService();
                _sharedTemplateService = _sharedTemplateService.GetTemplateServiceByTemplateServiceId(templateServiceId);

                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                         FROM opd_queue_call c 
                         INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                         INNER JOIN opd_queue q ON q.vn=c.vn
                         WHERE c.date=CURDATE() AND c.template_service_id='" + SqlEscape(templateServiceId) + @"' AND c.queue_call_id>'" + SqlEscape(_queueCallId) + @"' 
                         ORDER BY c.queue_call_id LIMIT 1; ", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id = '" + queueCallId2nd + "' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.pname,q.fname,q.lname 
                    FROM opd_queue_call c 
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    INNER JOIN opd_queue q ON q.vn=c.vn 
                    WHERE c.date=CURDATE() AND c.template_service_id='" + SqlEscape(templateServiceId) + "'" + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC LIMIT 1; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = _sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                    string oQueue = conn.HisSelectField(@"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '" + row["vn"].ToString() + @"';", "Qn");
                    string qNamePreFix = conn.HisSelectField(@"SELECT provis_pname_long_name FROM provis_pname " +
                                                            $@"where provis_pname_short_name='{row["pname"]}';", "provis_pname_long_name");

                    soc.QueueCallId = row["queue_call_id"].ToString();
                    soc.Hn = row["hn"].ToString();
                    soc.CategoryName = row["category_name"].ToString();
                    soc.Qnumber = row["qnumber"].ToString();
                    soc.QueueType = queueType;
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                    soc.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    soc.SoundService = _sharedTemplateService.Sound;
                    soc.ServiceName = row["service_name"].ToString();
                    soc.Pname = string.IsNullOrEmpty(qNamePreFix) ? row["pname"].ToString() : qNamePreFix;
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                    soc.Qn = oQueue;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return soc;
        }

        /// <summary>
        /// Lists up to 4 of the newest status '2' calls in one room where template_service_id is
        /// '0'. As a side effect, each older matching call is moved to status '4' through
        /// SharedOpdQueue.UpdateStatusId. With _queueCallId, rows newer than its successor are left
        /// out, so the list ends at the next call.
        /// </summary>
        public List<SharedOpdQueueCall> GetQueueCallsDentalSc(string roomCode, string _queueCallId)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // This successor lookup only considers status '2' rows in the same room, so a
                    // call already moved to '4' is skipped.
                    string queueCallId2nd = conn.PeldevioSelectField(@"
                        SELECT c.queue_call_id 
                        FROM opd_queue_call c 
                        INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                        WHERE c.date=CURDATE()  AND c.template_service_id='0' AND q.status_id='2' 
                        AND c.room_code='" + roomCode + @"' AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.queue_call_id LIMIT 1; 
                    ", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        // Less-than-or-equal keeps the successor and everything older, so the
                        // board shows the next call as its newest. Example: ids 5, 7 and 9 with
                        // _queueCallId 5 give the filter <= 7, which leaves rows 7 and 5.
                        queueCallIdFilter = " AND c.queue_call_id <= '" + queueCallId2nd + "' ";
                    }
                }

                int i = 0;
                // There is no SQL limit: every matching row is read because rows past the fourth
                // must be updated. The INNER JOIN on priority_opd drops calls whose queue has no
                // matching priority row, while the priority_color join is a LEFT JOIN.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname ,pc.color_code
                    FROM opd_queue_call c 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    WHERE c.date=CURDATE() AND c.template_service_id='0' AND c.room_code='" + roomCode + "' AND q.status_id='2' " + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC; 
                 ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // i counts rows read, in newest-first order. Rows 0 to 3 are shown and each
                    // later row is updated. Example: 6 rows give 4 items and 2 status updates.
                    if (i < 4)
                    {
                        string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());

                        list.Add(new SharedOpdQueueCall
                        {
                            QueueCallId = row["queue_call_id"].ToString(),
                            Hn = row["hn"].ToString(),
                            Vn = row["vn"].ToString(),
                            RoomCode = row["room_code"].ToString(),
                            CategoryName = row["category_name"].ToString(),
                            Qnumber = row["qnumber"].ToString(),
                            QueueType = queueType,
                            Pname = row["pname"].ToString(),
                            Fname = row["fname"].ToString(),
                            Lname = row["lname"].ToString(),
                            Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                            ServiceName = row["service_name"].ToString(),
                            ColorCode = row["color_code"].ToString()
                        });
                    }
                    else
                    {
                        // Only calls older than the four shown are moved. A moved row no longer
                        // matches status '2', so it drops out of this list on the next poll.
                        sharedOpdQueue.UpdateStatusId(row["vn"].ToString(), row["room_code"].ToString(), "4");
                    }

                    i++;
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Picks the one call to announce in a room for template_service_id '0', using the same
        /// successor-or-newest rule as GetSoundByTemplateServiceId. The sound comes from
        /// sound_service joined on room_code. With no sound_service row, the LEFT JOIN yields
        /// DBNull and SoundService becomes an empty string.
        /// </summary>
        public SharedOpdQueueCall GetSoundDentalSc(string roomCode, string _queueCallId)
        {
            SharedOpdQueueCall soc = new SharedOpdQueueCall();

            try
            {

                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // Unlike GetQueueCallsDentalSc, this successor lookup does not check
                    // status_id, so a call of any status can be the next one announced.
                    string queueCallId2nd = conn.PeldevioSelectField(@"
                        SELECT c.queue_call_id 
                         FROM opd_queue_call c 
                         INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code 
                         WHERE c.date=CURDATE() AND c.template_service_id='0' AND c.room_code='" + roomCode + @"' 
                         AND c.queue_call_id>'" + _queueCallId + @"' 
                         ORDER BY c.queue_call_id LIMIT 1; ", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id = '" + queueCallId2nd + "' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname ,s.sound
                    FROM opd_queue_call c 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code 
                    LEFT JOIN sound_service s ON s.room_code=c.room_code
                    WHERE c.date=CURDATE() AND c.template_service_id='0' AND c.room_code='" + roomCode + "' " + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC LIMIT 1; 
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());

                    soc.QueueCallId = row["queue_call_id"].ToString();
                    soc.Hn = row["hn"].ToString();
                    soc.CategoryName = row["category_name"].ToString();
                    soc.Qnumber = row["qnumber"].ToString();
                    soc.QueueType = queueType;
                    soc.Pname = row["pname"].ToString();
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                    soc.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    soc.SoundService = row["sound"].ToString();
                    soc.ServiceName = row["service_name"].ToString();
                    soc.Pname = row["pname"].ToString();
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return soc;
        }

        /// <summary>
        /// Dental counterpart of the over methods. It returns a page of up to 3 status '4' calls
        /// for a room with template_service_id '0', oldest first from queueCallId2nd, and each item
        /// carries the total count. The limit does not depend on the board setting.
        /// </summary>
        public List<SharedOpdQueueCall> GetQueueDentalOver(string roomCode, string queueCallId2nd)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                // The count and the page both require status_open_vn '1', status '4' and this
                // room. Only the page applies queueCallId2nd.
                string count = conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' 
                    AND c.room_code='" + roomCode + "' AND c.template_service_id='0';", "cc");

                if (string.IsNullOrEmpty(count))
                {
                    count = "0";
                }

                int _count = int.Parse(count);

                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.* 
                    FROM opd_queue_call c
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' 
                    AND c.template_service_id='0' AND c.room_code='" + roomCode + "' AND c.queue_call_id >= '" + queueCallId2nd + @"'  
                    ORDER BY c.queue_call_id LIMIT 3;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());

                    list.Add(new SharedOpdQueueCall
                    {
                        QueueCallId = row["queue_call_id"].ToString(),
                        Hn = row["hn"].ToString(),
                        Vn = row["vn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        CountQueue = _count
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Builds the main board list for a template service: the newest status '2' calls, cut to a
        /// display count, with special words removed from the names and the HIS oqueue attached.
        /// Rows past the display count are set to status '4'. The shape of the SQL depends on
        /// conn.HospitalCode.
        /// </summary>
        public List<SharedOpdQueueCall> GetPeldevioQueueCallsByTemplateServiceId(string templateServiceId, string _queueCallId)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
                SharedPatientData _sharedPatientData = new SharedPatientData();
                // opd_board_id "2" reads one row and any other value reads up to 6. Example: board
                // "8" reads 6 and shows 3, so rows 4 to 6 move to status '4'. Board "2" reads 1
                // row and never reaches the update.
                string limitClause = sharedSystemSetting.GetList("opd_board_id") == "2" ? " LIMIT 1" : " LIMIT 6";
                // The display count is 3 for opd_board_id "8" and 6 otherwise. It only matters
                // when the SQL limit lets more rows through than this count.
                int Count = int.Parse((sharedSystemSetting.GetList("opd_board_id") == "8" ? "3" : "6").ToString());

                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // The successor must be a status '2' call in a room listed for this template
                    // service, with the queue row in the same room as the call.
                    string queueCallId2nd = conn.PeldevioSelectField(@"
                        SELECT c.queue_call_id 
                        FROM opd_queue_call c 
                        INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                        AND sr.template_service_id='" + templateServiceId + @"' AND sr.room_code=c.room_code 
                        INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                        WHERE c.date=CURDATE() 
                        AND q.status_id='2' AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.queue_call_id LIMIT 1; 
                    ", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + queueCallId2nd + "' ";
                    }
                }

                int i = 0;
                // For HospitalCode 11219, the queue join ignores the room, priority_opd is an
                // INNER JOIN, and the rows are grouped by vn.
                if (conn.HospitalCode == "11219")
                {
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname,pc.color_code  
                    FROM opd_queue_call c 
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    AND sr.template_service_id='" + templateServiceId + @"' 
                    INNER JOIN opd_queue q ON q.vn=c.vn 
                    INNER JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    WHERE c.date=CURDATE()  AND q.status_id='2' " + queueCallIdFilter +
                    @" group by c.vn 
                    ORDER BY c.queue_call_id DESC " + limitClause + @"; 
                 ");
                }
                else if (conn.HospitalCode == "10799")
                {
                    // For HospitalCode 10799, the queue's room must be one of the template
                    // service's rooms, but the call's own room_code is not compared with it.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname,pc.color_code  
                    FROM opd_queue_call c 
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    AND sr.template_service_id='" + templateServiceId + @"'  
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=sr.room_code
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    WHERE c.date=CURDATE() AND q.status_id='2' AND q.status_open_vn = '1' " + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC " + limitClause + @"; 
                 ");
                }
                else
                {
                    // In the default case, the call room, the template room and the queue room
                    // must all match, and the queue must have status_open_vn '1'.
                    conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname,pc.color_code  
                    FROM opd_queue_call c 
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    AND sr.template_service_id='" + templateServiceId + @"' AND sr.room_code=c.room_code 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    WHERE c.date=CURDATE() AND q.status_id='2' AND q.status_open_vn = '1' " + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC " + limitClause + @"; 
                 ");
                }

                //6 รายการ หากต้อง 3 รายการ ให้เปลี่ยนแค่ใน DB ไม่ต้อง Upgrade version
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // The first Count rows in newest-first order are shown, because i counts every
                    // row read, not only the rows shown.
                    if (i < Count)
                    {
                        string queueType = _sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                        // Each shown row adds a HIS query for oqueue by vn. Rows past the display
                        // count skip it.
                        string oQueue = conn.HisSelectField(@"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '" + row["vn"].ToString() + @"';", "Qn");

                        string fName = "";
                        string lName = "";

                        fName = row["fname"].ToString();
                        lName = row["lname"].ToString();

                        // GetSpecialWords is called again for each shown row, and each word is
                        // removed wherever it appears. Fullname is built from the cleaned names,
                        // while Pname is kept as read.
                        foreach (SharedSpecialWords item in specialWords.GetSpecialWords())
                        {
                            fName = fName.Replace(item.Word, "");
                            lName = lName.Replace(item.Word, "");
                        }

                        list.Add(new SharedOpdQueueCall
                        {
                            QueueCallId = row["queue_call_id"].ToString(),
                            Hn = row["hn"].ToString(),
                            Vn = row["vn"].ToString(),
                            RoomCode = row["room_code"].ToString(),
                            CategoryName = row["category_name"].ToString(),
                            QueueType = queueType,
                            Qnumber = row["qnumber"].ToString(),
                            Pname = row["pname"].ToString(),
                            Fname = fName,
                            Lname = lName,
                            Fullname = row["pname"].ToString() + fName + " " + lName,
                            ServiceName = row["service_name"].ToString(),
                            ColorCode = row["color_code"].ToString(),
                            Qn = oQueue
                        });
                    }
                    else
                    {
                        // Overflow rows are moved to status '4', which makes them match the status
                        // '4' filter that the over methods read.
                        sharedOpdQueue.UpdateStatusId(row["vn"].ToString(), row["room_code"].ToString(), "4");
                    }

                    i++;
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Shows the 3 newest status '2' calls for a template service and marks whether each is
        /// today's newest for that service. queue_type is read straight from patient_data instead
        /// of through SharedPatientData. As in the other trimming lists, the rows past the shown
        /// ones are set to status '4'.
        /// </summary>
        public List<SharedOpdQueueCall> GetPeldevioQueueTCallsByTemplateServiceId(string templateServiceId, string _queueCallId)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();

                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // This uses the same successor rule as
                    // GetPeldevioQueueCallsByTemplateServiceId: status '2', the room must belong
                    // to the template, and the queue room must equal the call room.
                    string queueCallId2nd = conn.PeldevioSelectField(@"
                        SELECT c.queue_call_id 
                        FROM opd_queue_call c 
                        INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                        AND sr.template_service_id='" + templateServiceId + @"' AND sr.room_code=c.room_code 
                        INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                        WHERE c.date=CURDATE()  
                        AND q.status_id='2' AND c.queue_call_id > '" + _queueCallId + @"' 
                        ORDER BY c.queue_call_id LIMIT 1; 
                    ", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + queueCallId2nd + "' ";
                    }
                }

                int i = 0;
                // There is no SQL limit, so every matching row is read. patient_data is a LEFT
                // JOIN, so a visit with no patient_data row gets an empty queue_type.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname,pd.queue_type
                    FROM opd_queue_call c 
                    LEFT JOIN patient_data pd ON c.vn = pd.vn
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    AND sr.template_service_id='" + templateServiceId + @"' AND sr.room_code=c.room_code 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    WHERE c.date=CURDATE() AND q.status_id='2' 
                    AND q.status_open_vn='1' " + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC; 
                 ");

                //3 รายการ
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    if (i < 3)
                    {

                        bool isLatest = false;
                        // GetLatestQueueCallId runs one query per shown row. When the filter cuts
                        // off newer calls, none of the shown rows can equal the latest id, so
                        // every IsLatest value is false.
                        if (GetLatestQueueCallId(templateServiceId) == row["queue_call_id"].ToString())
                        {
                            isLatest = true;
                        }

                        string queueType = row["queue_type"].ToString();

                        list.Add(new SharedOpdQueueCall
                        {
                            QueueCallId = row["queue_call_id"].ToString(),
                            Hn = row["hn"].ToString(),
                            Vn = row["vn"].ToString(),
                            RoomCode = row["room_code"].ToString(),
                            CategoryName = row["category_name"].ToString(),
                            QueueType = queueType,
                            Qnumber = row["qnumber"].ToString(),
                            Pname = row["pname"].ToString(),
                            Fname = row["fname"].ToString(),
                            Lname = row["lname"].ToString(),
                            Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                            ServiceName = row["service_name"].ToString(),
                            IsLatest = isLatest
                        });
                    }
                    else
                    {
                        sharedOpdQueue.UpdateStatusId(row["vn"].ToString(), row["room_code"].ToString(), "4");
                    }

                    i++;
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Returns the newest queue_call_id today among status '2' calls whose room belongs to the
        /// template service, as the field text from PeldevioSelectField. It adds no exception
        /// handling of its own.
        /// </summary>
        public string GetLatestQueueCallId(string templateServiceId)
        {
            return conn.PeldevioSelectField(@"SELECT c.queue_call_id
                FROM opd_queue_call c
                LEFT JOIN patient_data pd ON c.vn = pd.vn
                INNER JOIN template_service_room sr ON sr.template_service_id = c.template_service_id
                AND sr.template_service_id = '" + templateServiceId + @"' AND sr.room_code = c.room_code
                INNER JOIN opd_queue q ON q.vn = c.vn AND q.room_code = c.room_code
                WHERE c.date = CURDATE()  AND q.status_id = '2'
                ORDER BY c.queue_call_id DESC limit 1;", "queue_call_id");
        }

        /// <summary>
        /// Lists the newest status '2' calls in the rooms attached to a combined board, with each
        /// call's template service sound. Board_Style_Id "2" reads one row and other styles read up
        /// to 10. With _queueCallId, the list ends at the next call after it, using the same &lt;=
        /// rule as the room lists.
        /// </summary>
        public List<SharedOpdQueueCall> GetQueueCallAllByTemplateId(string templateId, string _queueCallId)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                // If the board lookup throws, the catch logs it and the empty list is returned.
                sharedTemplateBoardAll = sharedTemplateBoardAll.GetBoardAllById(templateId);

                string queueCallIdFilter = "";

                // This uses the board's own style, not the opd_board_id system setting that the
                // per-template lists use.
                string limitClause = sharedTemplateBoardAll.Board_Style_Id == "2" ? " LIMIT 1" : " LIMIT 10";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id
                        FROM opd_queue_call c
                        INNER JOIN template_board_all_room t ON t.room_code=c.room_code AND t.template_board_all_id='" + templateId + @"' 
                        INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code AND q.status_id='2' 
                        INNER JOIN template_service sr ON sr.template_service_id=c.template_service_id 
                        WHERE c.date=CURDATE() AND c.queue_call_id > '" + _queueCallId + @"'
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + queueCallId2nd + "' ";
                    }
                }

                // The status '2' check is in the opd_queue join condition, in both this query and
                // the successor lookup.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,sr.sound,q.pname,q.fname,q.lname
                    FROM opd_queue_call c
                    INNER JOIN template_board_all_room t ON t.room_code=c.room_code AND t.template_board_all_id='" + templateId + @"' 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code AND q.status_id='2' 
                    INNER JOIN template_service sr ON sr.template_service_id=c.template_service_id 
                    WHERE c.date=CURDATE() " + queueCallIdFilter +
                    @"ORDER BY c.queue_call_id DESC " + limitClause + @";
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());

                    // Only the id, vn, category, number, queue type, service name, sound and
                    // Fullname are set; Hn, RoomCode, Pname, Fname and Lname stay null.
                    list.Add(new SharedOpdQueueCall
                    {
                        QueueCallId = row["queue_call_id"].ToString(),
                        Vn = row["vn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        ServiceName = row["service_name"].ToString(),
                        SoundService = row["sound"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Picks the one call to announce on a combined board, using the successor-or-newest rule.
        /// Neither query filters on status_id, so a call of any status in the board's rooms can be
        /// announced.
        /// </summary>
        public SharedOpdQueueCall GetSoundQueueCallAllByTemplateId(string templateId, string _queueCallId)
        {
            SharedOpdQueueCall soc = new SharedOpdQueueCall();

            try
            {
                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id
                        FROM opd_queue_call c
                        INNER JOIN template_board_all_room t ON t.room_code=c.room_code AND t.template_board_all_id='" + templateId + @"' 
                        INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code 
                        INNER JOIN template_service sr ON sr.template_service_id=c.template_service_id 
                        WHERE c.date=CURDATE() AND c.queue_call_id > '" + _queueCallId + @"'
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id = '" + queueCallId2nd + "' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,sr.sound,q.pname,q.fname,q.lname
                    FROM opd_queue_call c
                    INNER JOIN template_board_all_room t ON t.room_code=c.room_code AND t.template_board_all_id='" + templateId + @"' 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code 
                    INNER JOIN template_service sr ON sr.template_service_id=c.template_service_id 
                    WHERE c.date=CURDATE() " + queueCallIdFilter +
                    @"ORDER BY c.queue_call_id DESC LIMIT 1;
                ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    soc.QueueCallId = row["queue_call_id"].ToString();
                    soc.Vn = row["vn"].ToString();
                    soc.CategoryName = row["category_name"].ToString();
                    soc.Qnumber = row["qnumber"].ToString();
                    // Fullname is not set on this result; callers get the name parts separately.
                    soc.QueueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                    soc.ServiceName = row["service_name"].ToString();
                    soc.SoundService = row["sound"].ToString();
                    soc.Pname = row["pname"].ToString();
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return soc;
        }

        /// <summary>
        /// Returns a list with at most one entry, because the query ends in LIMIT 1: the newest
        /// status '2' call in the room, or its successor when _queueCallId is given and one exists.
        /// The opd_queue join matches vn only, not the room.
        /// </summary>
        public List<SharedOpdQueueCall> GetQueueCallByRoomCode(string roomCode, string _queueCallId)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {

                string queueCallIdFilter = "";
                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id
                        FROM opd_queue_call c
                        INNER JOIN opd_queue q ON q.vn=c.vn AND q.status_id='2' 
                        WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND c.queue_call_id > '" + _queueCallId + @"'
                        ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + queueCallId2nd + "' ";
                    }
                }

                // With the filter <= successor and DESC LIMIT 1, the single row is the successor
                // itself. With no filter it is the newest row.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.pname,q.fname,q.lname,pc.color_code 
                FROM opd_queue_call c 
                INNER JOIN opd_queue q ON q.vn=c.vn AND q.status_id='2' 
                LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                WHERE c.date=CURDATE() AND c.room_code = '" + roomCode + "' " + queueCallIdFilter +
                @"ORDER BY c.queue_call_id DESC LIMIT 1;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    string queueType = sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());

                    list.Add(new SharedOpdQueueCall
                    {
                        QueueCallId = row["queue_call_id"].ToString(),
                        Vn = row["vn"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = queueType,
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        ColorCode = row["color_code"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// Announces one call for a room, using the successor-or-newest rule. It loads the template
        /// service of the row it finds for the sound, and the HIS oqueue for Qn. Both queries
        /// require the call's template service to have a template_service_room row.
        /// </summary>
        public SharedOpdQueueCall GetSoundByRoomCode(string roomCode, string _queueCallId)
        {
            SharedOpdQueueCall soc = new SharedOpdQueueCall();

            try
            {
                SharedPatientData _sharedPatientData = new SharedPatientData();
                SharedTemplateService _sharedTemplateService = new SharedTemplateService();

                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    string queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.queue_call_id 
                         FROM opd_queue_call c 
                         INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                         INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code 
                         WHERE c.date=CURDATE() AND c.room_code='" + roomCode + @"' AND c.queue_call_id>'" + _queueCallId + @"' 
                         ORDER BY c.queue_call_id LIMIT 1; ", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id = '" + queueCallId2nd + "' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.pname,q.fname,q.lname 
                    FROM opd_queue_call c 
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code 
                    WHERE c.date=CURDATE() AND c.room_code='" + roomCode + "' " + queueCallIdFilter +
                    @" ORDER BY c.queue_call_id DESC LIMIT 1; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // The sound depends on the row's own template_service_id, so calls from
                    // different services in the same room can get different sounds.
                    _sharedTemplateService = _sharedTemplateService.GetTemplateServiceByTemplateServiceId(row["template_service_id"].ToString());

                    string queueType = _sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                    string oQueue = conn.HisSelectField(@"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '" + row["vn"].ToString() + @"';", "Qn");

                    soc.QueueCallId = row["queue_call_id"].ToString();
                    soc.Hn = row["hn"].ToString();
                    soc.CategoryName = row["category_name"].ToString();
                    soc.Qnumber = row["qnumber"].ToString();
                    soc.QueueType = queueType;
                    soc.Pname = row["pname"].ToString();
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                    soc.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    soc.SoundService = _sharedTemplateService.Sound;
                    soc.ServiceName = row["service_name"].ToString();
                    soc.Pname = row["pname"].ToString();
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                    soc.Qn = oQueue;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return soc;
        }

        /// <summary>
        /// Doubles each backslash, then turns each single quote into two, for values placed inside
        /// single-quoted SQL literals. A null input gives null. Example: a'b\c becomes a''b\\c.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Purges call rows from any day other than today, but keeps the row whose queue_call_id is
        /// '0'. It adds no exception handling of its own.
        /// </summary>
        public void DeleteOpdQueueCall()
        {
            conn.PeldevioSqlCommand(@"DELETE FROM opd_queue_call WHERE date!=CURDATE() AND queue_call_id <> '0';");
        }

        /// <summary>
        /// Records a new call for a visit: it removes the visit's earlier call rows, inserts a
        /// fresh one dated now, and sets its opd_queue status to '2', which the board lists filter
        /// on. The branch taken depends on conn.HospitalCode. Failures are logged and not rethrown.
        /// </summary>
        public void UpdateCallQueue(string vn, string roomCode, string templateServiceId, string serviceName)
        {
            try
            {
                SharedOpdQueue _opdQueue = new SharedOpdQueue();
                // The queue row is looked up by vn and roomCode. Outside hospitals 11219 and
                // 10799, an empty Vn on the result means the method does nothing.
                _opdQueue = _opdQueue.GetSharedOpdQueueByVnAndRoomCode(vn, roomCode);
                var condition = "";

                if (!string.IsNullOrEmpty(_opdQueue.Vn) && conn.HospitalCode != "11219" && conn.HospitalCode != "10799")
                {
                    // For HospitalCode 11277, the delete is narrowed to the same template service,
                    // so a visit keeps its call rows under other services. Elsewhere, all of its
                    // rows except id '0' are removed.
                    condition = conn.HospitalCode == "11277" ? $" AND template_service_id = '{SqlEscape(templateServiceId)}'" : "";
                    // The delete comes before the insert in one command, so the visit's earlier
                    // rows are gone before the new row is added. Qnumber is written without
                    // quotes, so it has to be a bare SQL value such as a number.
                    conn.PeldevioSqlCommand(@"
                        DELETE FROM opd_queue_call WHERE vn='" + SqlEscape(vn) + $"' AND queue_call_id<>'0' {condition};" +
                        @"INSERT INTO opd_queue_call(hn, vn, template_service_id, room_code, service_name, category_name, qnumber, date, time) VALUES(
                        '" + _opdQueue.Hn + @"',
                        '" + _opdQueue.Vn + @"',
                        '" + SqlEscape(templateServiceId) + @"',
                        '" + _opdQueue.RoomCode + @"',
                        '" + SqlEscape(serviceName) + @"',
                        '" + _opdQueue.CategoryName + @"',
                        " + _opdQueue.Qnumber + @",
                        CURDATE(),
                        CURTIME());
                    ");

                    // Status '2' is what the board lists read. SharedTemplateSoundCall is then
                    // updated with the same queue row, template service and service name.
                    _opdQueue.UpdateStatusId(_opdQueue.Vn, _opdQueue.RoomCode, "2");

                    SharedTemplateSoundCall _templateSoundCall = new SharedTemplateSoundCall();
                    _templateSoundCall.UpdateCallQueueOpd(_opdQueue, templateServiceId, serviceName);
                }
                else if (conn.HospitalCode == "11219" || conn.HospitalCode == "10799")
                {
                    // In this branch, the room_code stored on the call comes from the service
                    // button matched by templateServiceId and serviceName, not from the queue row.
                    SharedTemplateServiceBtn _sharedTemplateServiceBtn = new SharedTemplateServiceBtn();

                    _sharedTemplateServiceBtn = _sharedTemplateServiceBtn.GetTemplateServiceBtnsByTemplateServiceIdAndServiceName(templateServiceId, serviceName);

                    // The queue row is read a second time with the same vn and roomCode before it
                    // is used in the insert.
                    _opdQueue = _opdQueue.GetSharedOpdQueueByVnAndRoomCode(vn, roomCode);

                    conn.PeldevioSqlCommand(@"
                        DELETE FROM opd_queue_call WHERE vn='" + SqlEscape(vn) + @"' AND queue_call_id<>'0';
                        INSERT INTO opd_queue_call(hn, vn, template_service_id, room_code, service_name, category_name, qnumber, date, time) VALUES(
                        '" + _opdQueue.Hn + @"',
                        '" + _opdQueue.Vn + @"',
                        '" + SqlEscape(templateServiceId) + @"',
                        '" + _sharedTemplateServiceBtn.RoomCode + @"',
                        '" + SqlEscape(serviceName) + @"',
                        '" + _opdQueue.CategoryName + @"',
                        " + _opdQueue.Qnumber + @",
                        CURDATE(),
                        CURTIME());
                        ");
                    // The status is set on the queue row's own room, which can differ from the
                    // button room written into the call row.
                    _opdQueue.UpdateStatusId(_opdQueue.Vn, _opdQueue.RoomCode, "2");
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Announces one call for a sound template. The rooms come from template_sound_detail rows
        /// whose template_id equals templateServiceId, and the successor-or-newest rule applies.
        /// When a row is found, SoundService is set to a fixed literal and the queue type depends
        /// on OpdSystemId.
        /// </summary>
        public SharedOpdQueueCall GetSoundByTemplateSoundServiceId(string templateServiceId, string _queueCallId)
        {
            SharedOpdQueueCall soc = new SharedOpdQueueCall();

            try
            {

                SharedPatientData _sharedPatientData = new SharedPatientData();
                SharedTemplateService _sharedTemplateService = new SharedTemplateService();

                _sharedTemplateService.GetTemplateServiceByTemplateServiceId(templateServiceId);

                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // The lookup selects c.* and the name columns, but only queue_call_id is read
                    // from its result.
                    string queueCallId2nd = conn.PeldevioSelectField(@"SELECT c.*,q.pname,q.fname,q.lname FROM opd_queue_call c INNER JOIN template_sound_detail sr ON sr.room_code = c.room_code INNER JOIN opd_queue q ON q.vn = c.vn AND q.room_code = c.room_code WHERE c.date = CURDATE() AND sr.template_id = '" + templateServiceId + @"' AND c.queue_call_id > '" + _queueCallId + @"' ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");

                    if (!string.IsNullOrEmpty(queueCallId2nd))
                    {
                        queueCallIdFilter = " AND c.queue_call_id = '" + queueCallId2nd + "' ";
                    }
                }

                // The queue row must be in the same room as the call, and the call room must
                // appear in the sound template's detail rows.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT c.*,q.pname,q.fname,q.lname FROM opd_queue_call c INNER JOIN template_sound_detail sr ON sr.room_code=c.room_code INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code WHERE c.date=CURDATE() AND sr.template_id='" + templateServiceId + @"' " + queueCallIdFilter + @" ORDER BY c.queue_call_id DESC LIMIT 1; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // The default queue type is the category and the number joined by a space. For
                    // example, category A and number 12 give "A 12".
                    var queueType = row["category_name"].ToString() + " " + row["qnumber"].ToString();

                    // When OpdSystemId is "3", the patient_data record's QueueType replaces the
                    // default, and _sharedPatientData is overwritten with that record.
                    if(OpdSystemId == "3")
                    {

                        _sharedPatientData = _sharedPatientData.GetPatientDataByVn(row["vn"].ToString());
                        queueType = _sharedPatientData.QueueType;
                    }

                    soc.QueueCallId = row["queue_call_id"].ToString();
                    soc.Hn = row["hn"].ToString();
                    soc.CategoryName = row["category_name"].ToString();
                    soc.Qnumber = row["qnumber"].ToString();
                    soc.QueueType = queueType;
                    soc.Pname = row["pname"].ToString();
                    soc.Fname = row["fname"].ToString();
                    soc.Lname = row["lname"].ToString();
                    soc.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                    soc.SoundService = "ที่";
                    soc.ServiceName = row["service_name"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return soc;
        }

        /// <summary>
        /// Returns at most the newest status '2' call in one room of a template service, and moves
        /// the second newest to status '4'. There is no _queueCallId filter, so it always looks at
        /// the newest two.
        /// </summary>
        public List<SharedOpdQueueCall> GetPeldevioQueueCallsByTemplateServiceIdAndRoomCode(string roomCode, string templateServiceId)
        {
            List<SharedOpdQueueCall> list = new List<SharedOpdQueueCall>();

            try
            {
                SharedOpdQueue sharedOpdQueue = new SharedOpdQueue();
                SharedPatientData _sharedPatientData = new SharedPatientData();

                int i = 0;
                // LIMIT 2 reads just enough rows to list one and move one; older calls are not
                // touched here.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,q.pname,q.fname,q.lname,pc.color_code  
                    FROM opd_queue_call c 
                    INNER JOIN template_service_room sr ON sr.template_service_id=c.template_service_id 
                    AND sr.template_service_id='" + templateServiceId + @"' AND sr.room_code=c.room_code 
                    INNER JOIN opd_queue q ON q.vn=c.vn AND q.room_code=c.room_code
                    LEFT JOIN priority_opd p ON p.priority_opd_id=q.priority_opd_id
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id 
                    WHERE c.date=CURDATE()  AND q.status_id='2' AND c.room_code='" + roomCode + @"'
                    ORDER BY c.queue_call_id DESC LIMIT 2;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Example: rows 9 and 7 come back, so 9 is listed and 7 is set to status '4'.
                    // With a single row there is no update.
                    if (i < 1)
                    {
                        string queueType = _sharedPatientData.GetQueueTypeByVn(row["vn"].ToString(), row["category_name"].ToString(), row["qnumber"].ToString());
                        // The listed row also gets the HIS oqueue for its vn as Qn.
                        string oQueue = conn.HisSelectField(@"SELECT o.oqueue AS Qn FROM ovst o where o.vn = '" + row["vn"].ToString() + @"';", "Qn");

                        list.Add(new SharedOpdQueueCall
                        {
                            QueueCallId = row["queue_call_id"].ToString(),
                            Hn = row["hn"].ToString(),
                            Vn = row["vn"].ToString(),
                            RoomCode = row["room_code"].ToString(),
                            CategoryName = row["category_name"].ToString(),
                            QueueType = queueType,
                            Qnumber = row["qnumber"].ToString(),
                            Pname = row["pname"].ToString(),
                            Fname = row["fname"].ToString(),
                            Lname = row["lname"].ToString(),
                            Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                            ServiceName = row["service_name"].ToString(),
                            ColorCode = row["color_code"].ToString(),
                            Qn = oQueue
                        });
                    }
                    else
                    {
                        sharedOpdQueue.UpdateStatusId(row["vn"].ToString(), row["room_code"].ToString(), "4");
                    }

                    i++;
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }
    }
}
