/*
 * Handles setup and call records for an inpatient x-ray consult queue: call buttons per template,
 * ward rooms linked to a template, and one call row per called patient. Insert writes a call row
 * and sets the patient's consult status to 2. The display query shows the three newest status-2
 * calls in the template's rooms and moves older ones to status 4, which
 * GetQueueCallOverByTemplateServiceId lists. Every object opens its own SharedConnectData, and
 * values enter SQL through SqlText.Escape.
 */
using MySqlConnector;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Documents;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// One row of xray_template_ipd_service_btn: a button name under a template, with a room code.
    /// </summary>
    public class SharedXrayTemplateIpdServiceBtn
    {

        private string templateServiceId;
        private string serviceName;
        private string roomCode;

        public string TemplateServiceId { get => templateServiceId; set => templateServiceId = value; }
        public string ServiceName { get => serviceName; set => serviceName = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }

        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Returns a template's buttons ordered by name. room_code isn't read here, so RoomCode
        /// stays null on each item. Errors are logged, and the list gathered so far is returned.
        /// </summary>
        public List<SharedXrayTemplateIpdServiceBtn> GetTemplateServiceBtnsByTemplateServiceId(string templateServiceId)
        {
            List<SharedXrayTemplateIpdServiceBtn> templateServiceBtns = new List<SharedXrayTemplateIpdServiceBtn>();
            try
            {

                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.* FROM xray_template_ipd_service_btn t WHERE t.template_service_id='" + SqlText.Escape(templateServiceId) + "' ORDER BY t.service_name; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateServiceBtns.Add(new SharedXrayTemplateIpdServiceBtn
                    {
                        TemplateServiceId = row["template_service_id"].ToString(),
                        ServiceName = row["service_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateServiceBtns;
        }

        /// <summary>
        /// Looks up a button by template and name. If several rows share that pair under different
        /// room codes, the last row read fills the object. With no match, an object with null
        /// properties is returned.
        /// </summary>
        public SharedXrayTemplateIpdServiceBtn GetTemplateServiceBtnsByTemplateServiceIdAndServiceName(string templateServiceId, string templateServiceName)
        {
            SharedXrayTemplateIpdServiceBtn templateServiceBtn = new SharedXrayTemplateIpdServiceBtn();
            try
            {

                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.* FROM xray_template_ipd_service_btn t WHERE t.template_service_id='" + SqlText.Escape(templateServiceId) + "' AND t.service_name='" + SqlText.Escape(templateServiceName) + "'ORDER BY t.service_name; ");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    templateServiceBtn.TemplateServiceId = row["template_service_id"].ToString();
                    templateServiceBtn.ServiceName = row["service_name"].ToString();
                    templateServiceBtn.RoomCode = row["room_code"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return templateServiceBtn;
        }

        /// <summary>
        /// Returns an empty string on success and a message otherwise, checking the template, then
        /// the name, then for a duplicate. The duplicate test includes room_code, so a name can
        /// exist once per room: "A" for rooms 1 and 2 gives two rows, but a second "A" for room 1
        /// is refused. A database exception is logged, and the returned string is then empty.
        /// </summary>
        public string InsertTemplateServiceBtn(string templateServiceId, string serviceName, string roomCode)
        {
            string err = "";
            try
            {
                if (string.IsNullOrEmpty(templateServiceId))
                {
                    err = "กรุณาระบุ Template";
                    return err;
                }

                if (string.IsNullOrEmpty(serviceName))
                {
                    err = "กรุณาระบุ ชื่อปุ่มเรียกคิว";
                    return err;
                }
         
                if(string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.service_name FROM xray_template_ipd_service_btn t WHERE t.template_service_id='" + SqlText.Escape(templateServiceId) + "' AND t.service_name='" + SqlText.Escape(serviceName) + "' AND t.room_code='" + SqlText.Escape(roomCode) + "'; ", "service_name")))
                {
                    conn.PeldevioSqlCommand("INSERT INTO xray_template_ipd_service_btn(template_service_id,service_name,room_code) VALUES('" + SqlText.Escape(templateServiceId) + "','" + SqlText.Escape(serviceName) + "','" + SqlText.Escape(roomCode) + "');");
                }
                else
                {
                    err = "มีชื่อนี้อยู่แล้ว";
                    return err;
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return err;
        }

        /// <summary>
        /// Removes every row with this template and name, across all room codes.
        /// </summary>
        public void DeleteTemplateServiceBtn(string templateServiceId, string serviceName)
        {
            conn.PeldevioSqlCommand("DELETE FROM xray_template_ipd_service_btn WHERE template_service_id='" + SqlText.Escape(templateServiceId) + "' AND service_name='" + SqlText.Escape(serviceName) + "'; ");
        }

        /// <summary>
        /// Same as the method above without the name filter. Exceptions from either delete reach
        /// the caller.
        /// </summary>
        public void DeleteTemplateServiceBtnByTemplateServiceId(string templateServiceId)
        {
            conn.PeldevioSqlCommand("DELETE FROM xray_template_ipd_service_btn WHERE template_service_id='" + SqlText.Escape(templateServiceId) + "'; ");
        }

    }

    /// <summary>
    /// Link between a template and a ward room, read back together with the ward's name.
    /// </summary>
    public class SharedXrayTemplateIpdServiceRoom
    {
        private string templateServiceId;
        private string roomCode;
        private string roomName;

        public string TemplateServiceId { get => templateServiceId; set => templateServiceId = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string RoomName { get => roomName; set => roomName = value; }

        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Checks the room before the template, so when both are empty the room message is
        /// returned. Inserts only when the template-room pair is absent and returns an empty string
        /// on success. Database exceptions are not caught here.
        /// </summary>
        public string InsertTemplateServiceRoom(string templateServiceId, string roomCode)
        {
            string err = "";
    
            if(string.IsNullOrEmpty(roomCode))
            {
                err = "กรุณาเลือกห้อง";
            }
            else if (string.IsNullOrEmpty(templateServiceId))
            {
                err = "กรุณาระบุ Template";
            }
            else if(string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT t.room_code FROM xray_template_ipd_service_room t WHERE t.template_service_id='" + SqlText.Escape(templateServiceId) + "' AND t.room_code='" + SqlText.Escape(roomCode) + "'; ", "room_code")))
            {
                conn.PeldevioSqlCommand("INSERT INTO xray_template_ipd_service_room(template_service_id,room_code) VALUES('" + SqlText.Escape(templateServiceId) + "','" + SqlText.Escape(roomCode) + "');");
            }
            else
            {
                err = "มีห้องนี้อยู่แล้ว";
            }



            return err;
        }

        /// <summary>
        /// Removes every room link of the template. Its buttons are removed separately, through
        /// DeleteTemplateServiceBtnByTemplateServiceId.
        /// </summary>
        public void DeleteRoomByTemplateServiceId(string templateServiceId)
        {
            conn.PeldevioSqlCommand("DELETE FROM xray_template_ipd_service_room WHERE template_service_id='" + SqlText.Escape(templateServiceId) + "'; ");
        }

        public void DeleteRoom(string templateServiceId, string roomCode)
        {
            conn.PeldevioSqlCommand("DELETE FROM xray_template_ipd_service_room WHERE template_service_id='" + SqlText.Escape(templateServiceId) + "' AND room_code='" + SqlText.Escape(roomCode) + "'; ");
        }

        /// <summary>
        /// Inner-joins ward on ward = room_code, so links whose room code has no ward row are left
        /// out; results are sorted by ward name. Errors are logged, and the partial list is
        /// returned.
        /// </summary>
        public List<SharedXrayTemplateIpdServiceRoom> GetRoomByTemplateServiceId(string templateServiceId)
        {
            List<SharedXrayTemplateIpdServiceRoom> xrayTemplateIpdServiceRooms = new List<SharedXrayTemplateIpdServiceRoom>();
            try
            {

                conn.dataSql = conn.PeldevioGetDataSql("SELECT t.*,r.name FROM xray_template_ipd_service_room t INNER JOIN ward r ON r.ward=t.room_code WHERE t.template_service_id='" + SqlText.Escape(templateServiceId) + "' ORDER BY r.name;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    xrayTemplateIpdServiceRooms.Add(new SharedXrayTemplateIpdServiceRoom
                    {
                        TemplateServiceId = row["template_service_id"].ToString(),
                        RoomCode = row["room_code"].ToString(),
                        RoomName = row["name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return xrayTemplateIpdServiceRooms;
        }

    }

    /// <summary>
    /// A queue call joined with the patient's name fields. QueueType is the category name followed
    /// by the queue number: category "A" with number 7 gives "A7". Fullname is pname, first name, a
    /// space, then last name.
    /// </summary>
    public class SharesXrayQueueIpdConsultCall
    {
        private string queueCallId;
        private string hn;
        private string vn;
        private string categoryName;
        private string pname;
        private string fname;
        private string lname;
        private string qnumber;
        private string queueType;
        private string fullname;
        private string serviceName;
        private string colorCode;
        private string sound;
        private int countQueue;
        private string ward_id;
        private string templateServiceId;
        private string an;
        private string soundService;

        public string QueueCallId
        {
            get
            {
                return queueCallId;
            }
            set
            {
                queueCallId = value;
            }
        }
        public string Hn
        {
            get
            {
                return hn;
            }
            set
            {
                hn = value;
            }
        }

        public string Vn
        {
            get
            {
                return vn;
            }
            set
            {
                vn = value;
            }
        }
        public string CategoryName
        {
            get
            {
                return categoryName;
            }
            set
            {
                categoryName = value;
            }
        }

        public string Qnumber
        {
            get
            {
                return qnumber;
            }
            set
            {
                qnumber = value;
            }
        }

        public string Fullname
        {
            get
            {
                return fullname;
            }
            set
            {
                fullname = value;
            }
        }
        public string ServiceName
        {
            get
            {
                return serviceName;
            }
            set
            {
                serviceName = value;
            }
        }
        public string ColorCode
        {
            get
            {
                return colorCode;
            }
            set
            {
                colorCode = value;
            }
        }
        public string Pname
        {
            get
            {
                return pname;
            }
            set
            {
                pname = value;
            }
        }
        public string Fname
        {
            get
            {
                return fname;
            }
            set
            {
                fname = value;
            }
        }
        public string Lname
        {
            get
            {
                return lname;
            }
            set
            {
                lname = value;
            }
        }
        public string Sound
        {
            get
            {
                return sound;
            }
            set
            {
                sound = value;
            }
        }
        public int CountQueue
        {
            get
            {
                return countQueue;
            }
            set
            {
                countQueue = value;
            }
        }
        public string WardId
        {
            get
            {
                return ward_id;
            }
            set
            {
                ward_id = value;
            }
        }
        public string QueueType
        {
            get
            {
                return queueType;
            }
            set
            {
                queueType = value;
            }
        }
        public string TemplateServiceId { get => templateServiceId; set => templateServiceId = value; }
        public string An { get => an; set => an = value; }
        public string SoundService { get => soundService; set => soundService = value; }

        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Supplies the words that GetPeldevioQueueCallsByTemplateServiceId strips from names
        /// before display.
        /// </summary>
        private SharedSpecialWords sharedSpecialWords = new SharedSpecialWords();

        /// <summary>
        /// Loads the consult record for the an. In one batch it deletes that an's call rows whose
        /// id isn't '0' and inserts a new row stamped with the current date and time, so a recalled
        /// patient keeps only the newest call. Hn, an, category and qnumber come from the consult
        /// record; ward, template and service name come from the arguments. The qnumber is written
        /// unquoted, as a numeric literal. The consult's status then becomes 2, which the display
        /// query selects on.
        /// </summary>
        public void Insert(string an, string wardId, string templateServiceId, string serviceName)
        {
            SharedXrayQueueIpdConsult xrayQueueIpdConsult = new SharedXrayQueueIpdConsult();
            xrayQueueIpdConsult = xrayQueueIpdConsult.GetXrayQueueIpdConsultByAn(an);
            conn.PeldevioSqlCommand("" +
                "DELETE FROM xray_queue_ipd_consult_call WHERE an='" + SqlText.Escape(an) + "' AND queue_call_id<>'0';" +
                "INSERT INTO xray_queue_ipd_consult_call(hn, an, ward_id,template_service_id, service_name, category_name, " +
                "qnumber, date, time) VALUES(" + "" +
                "'" + SqlText.Escape(xrayQueueIpdConsult.Hn) + "'," +
                "'" + SqlText.Escape(xrayQueueIpdConsult.An) + "'," +
                "'" + SqlText.Escape(wardId) + "'," +
                "'" + SqlText.Escape(templateServiceId) + "'," +
                "'" + SqlText.Escape(serviceName) + "'," +
                "'" + SqlText.Escape(xrayQueueIpdConsult.CategoryName) + "'," +
                "" + xrayQueueIpdConsult.Qnumber + "," +
                "CURDATE(),CURTIME());" +
                "");

            //UPDATE STATUS CALL
            xrayQueueIpdConsult.UpdateStatusId(an, "2");
        }

        /// <summary>
        /// Builds the display list of up to three calls for a template. It covers today's calls in
        /// wards linked to the template through xray_template_ipd_service_room, whose consults have
        /// status 2 and status_open_vn '1'.
        /// </summary>
        public List<SharesXrayQueueIpdConsultCall> GetPeldevioQueueCallsByTemplateServiceId(string templateServiceId,string _queueCallId)
        {
            List<SharesXrayQueueIpdConsultCall> queueCalls = new List<SharesXrayQueueIpdConsultCall>();
            SharedXrayQueueIpdConsult xrayQueueIpdConsult = new SharedXrayQueueIpdConsult();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                string nextQueueCallId = "";
                string queueCallIdFilter = "";
                // When a last-shown id is passed, the next higher id becomes an upper bound, so
                // the display advances one call per request. Example: today's calls 10, 11, 12 and
                // 13 with _queueCallId "11" give next id 12, so rows 12, 11 and 10 come back. With
                // no argument, or no higher id, the newest rows are used.
                if (!string.IsNullOrEmpty(_queueCallId))
                {

                    nextQueueCallId = conn.PeldevioSelectField("" +
                        "SELECT c.queue_call_id " +
                        "FROM xray_queue_ipd_consult_call c " +
                        "INNER JOIN xray_template_ipd_service_room sr ON sr.template_service_id=c.template_service_id " +
                        "AND sr.template_service_id='" + SqlText.Escape(templateServiceId) + "' AND sr.room_code=c.ward_id " +
                        "INNER JOIN xray_queue_ipd_consult q ON q.an=c.an AND q.ward_id=c.ward_id " +
                        "WHERE c.date=CURDATE() " +
                        "AND q.status_id='2' AND c.queue_call_id > '" + SqlText.Escape(_queueCallId) + "' " +
                        "ORDER BY c.queue_call_id LIMIT 1; " +
                    "", "queue_call_id");
                    // The bound uses <=, so later calls stay hidden until the display reaches
                    // them.
                    if (!string.IsNullOrEmpty(nextQueueCallId))
                    {
                        queueCallIdFilter = " AND c.queue_call_id <= '" + SqlText.Escape(nextQueueCallId) + "' ";
                    }
                }

                int count = 0;
                    conn.dataSql = conn.PeldevioGetDataSql("" +
                        "SELECT c.*,q.pname,q.fname,q.lname " +
                        "FROM xray_queue_ipd_consult_call c " +
                        "INNER JOIN xray_template_ipd_service_room sr ON sr.template_service_id=c.template_service_id " +
                        "AND sr.template_service_id='" + SqlText.Escape(templateServiceId) + "' AND sr.room_code=c.ward_id " +
                        "INNER JOIN xray_queue_ipd_consult q ON q.an=c.an AND q.ward_id=c.ward_id " +
                        "WHERE c.date=CURDATE() AND q.status_id='2' AND q.status_open_vn = '1' " + queueCallIdFilter + " " +
                        "ORDER BY c.queue_call_id DESC LIMIT 6; " +
                     "");
                    // Rows arrive newest first, at most six. The first three become display items,
                    // and each remaining row has its consult status set to 4, which takes it out
                    // of later status-2 queries and into the overflow list. Example: five rows
                    // give three items and two status updates.
                    foreach (DataRow row in conn.dataSql.Rows)
                    {
                        if (count < 3)
                        {
                            string _fname1 = "";
                            string _lname1 = "";
                            _fname1 = row["fname"].ToString();
                            _lname1 = row["lname"].ToString();

                            // Each special word is removed from the first and last names; pname is
                            // kept as read. The word list is fetched again for every displayed
                            // row.
                            foreach (var item in sharedSpecialWords.GetSpecialWords())
                            {
                                _fname1 = _fname1.Replace(item.Word, "");
                                _lname1 = _lname1.Replace(item.Word, "");
                            }

                            queueCalls.Add(new SharesXrayQueueIpdConsultCall
                            {
                                QueueCallId = row["queue_call_id"].ToString(),
                                Hn = row["hn"].ToString(),
                                An = row["an"].ToString(),
                                WardId = row["ward_id"].ToString(),
                                CategoryName = row["category_name"].ToString(),
                                QueueType = row["category_name"].ToString() + row["qnumber"].ToString(),
                                Qnumber = row["qnumber"].ToString(),
                                Pname = row["pname"].ToString(),
                                Fname = _fname1,
                                Lname = _lname1,
                                Fullname = row["pname"].ToString() + _fname1 + " " + _lname1,
                                ServiceName = row["service_name"].ToString()

                            });

                        }else
                        {
                            xrayQueueIpdConsult.UpdateStatusId(row["an"].ToString(),"4");
                        }

                        count = count + 1;

                    }
                

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return queueCalls;
        }

        /// <summary>
        /// Lists today's status-4 calls for the template, oldest first, three at a time from
        /// queueCallId2nd onward. An empty queueCallId2nd becomes "0", so paging starts from the
        /// lowest id. Each item carries the total count, not the page size: seven such calls give
        /// CountQueue 7 on every item of every page.
        /// </summary>
        public List<SharesXrayQueueIpdConsultCall> GetQueueCallOverByTemplateServiceId(string templateServiceId, string queueCallId2nd)
        {
            List<SharesXrayQueueIpdConsultCall> queueCalls = new List<SharesXrayQueueIpdConsultCall>();

            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                string countQueue = conn.PeldevioSelectField("SELECT COUNT(*) AS cc " +
                    "FROM xray_queue_ipd_consult_call c " +
                    "INNER JOIN xray_queue_ipd_consult q ON q.an=c.an AND q.ward_id=c.ward_id " +
                    "WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' " +
                    "AND c.template_service_id='" + SqlText.Escape(templateServiceId) + "' ;"
                    , "cc");

                // An empty count becomes 0. A non-numeric count makes Int32.Parse throw, which is
                // logged and yields an empty list.
                if (string.IsNullOrEmpty(countQueue))
                {
                    countQueue = "0";
                }

                int icountQueue = Int32.Parse(countQueue);
                if (string.IsNullOrEmpty(queueCallId2nd))
                {
                    queueCallId2nd = "0";
                }

                // Unlike the display query, this filters on the consult's date and on the template
                // id alone, without the room join, and names keep any special words.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT c.*,q.* " +
                    "FROM xray_queue_ipd_consult_call c " +
                    "INNER JOIN xray_queue_ipd_consult q ON q.an=c.an AND q.ward_id=c.ward_id " +
                    "WHERE q.date=CURDATE() AND q.status_open_vn='1' AND q.status_id='4' AND c.template_service_id='" + SqlText.Escape(templateServiceId) + "' " +
                    "AND c.queue_call_id >= '" + SqlText.Escape(queueCallId2nd) + "' " +
                    "ORDER BY c.queue_call_id LIMIT 3;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    queueCalls.Add(new SharesXrayQueueIpdConsultCall
                    {
                        QueueCallId = row["queue_call_id"].ToString(),
                        Hn = row["hn"].ToString(),
                        An = row["an"].ToString(),
                        CategoryName = row["category_name"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = row["category_name"].ToString() + row["qnumber"].ToString(),
                        Pname = row["pname"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                        CountQueue = icountQueue
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return queueCalls;
        }

        /// <summary>
        /// Returns one call to announce for the template, with the template service's Sound copied
        /// into SoundService. With a last-announced id it takes the next higher id; otherwise, or
        /// when there is none, it takes the newest call of the day. Example: calls 10, 11 and 12
        /// with _queueCallId "11" return 12, and "12" also returns 12, since no higher id exists.
        /// With no row, an object with null fields comes back.
        /// </summary>
        public SharesXrayQueueIpdConsultCall GetSoundByTemplateServiceId(string templateServiceId, string _queueCallId)
        {
            SharesXrayQueueIpdConsultCall queueCall = new SharesXrayQueueIpdConsultCall();
            try
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                SharedXrayTemplateIpdService xrayTemplateIpdService = new SharedXrayTemplateIpdService();
                xrayTemplateIpdService = xrayTemplateIpdService.GetTemplateServiceByTemplateServiceId(templateServiceId);

                string nextQueueCallId = "";
                string queueCallIdFilter = "";

                if (!string.IsNullOrEmpty(_queueCallId))
                {
                    // This lookup joins consults on an alone and has no status filter, so any
                    // later call of the day for the template qualifies.
                    nextQueueCallId = conn.PeldevioSelectField("SELECT c.queue_call_id " +
                         "FROM xray_queue_ipd_consult_call c " +
                         "INNER JOIN xray_template_ipd_service_room sr ON sr.template_service_id=c.template_service_id " +
                         "INNER JOIN xray_queue_ipd_consult q ON q.an=c.an " +
                         "WHERE c.date=CURDATE() AND c.template_service_id='" + SqlText.Escape(templateServiceId) + "' AND c.queue_call_id>'" + SqlText.Escape(_queueCallId) + "' " +
                         "ORDER BY c.queue_call_id LIMIT 1;", "queue_call_id");
                    if (!string.IsNullOrEmpty(nextQueueCallId))
                    {
                        // Uses equality, unlike the upper bound in the display list, so exactly
                        // the next call is chosen.
                        queueCallIdFilter = " AND c.queue_call_id = '" + SqlText.Escape(nextQueueCallId) + "' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql("SELECT c.*,q.pname,q.fname,q.lname " +
                    "FROM xray_queue_ipd_consult_call c " +
                    "INNER JOIN xray_template_ipd_service_room sr ON sr.template_service_id=c.template_service_id " +
                    "INNER JOIN xray_queue_ipd_consult q ON q.an=c.an " +
                    "WHERE c.date=CURDATE() AND c.template_service_id='" + SqlText.Escape(templateServiceId) + "' " + queueCallIdFilter + " " +
                    "ORDER BY c.queue_call_id DESC LIMIT 1;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    queueCall.QueueCallId = row["queue_call_id"].ToString();
                    queueCall.An = row["an"].ToString();
                    queueCall.Hn = row["hn"].ToString();
                    queueCall.CategoryName = row["category_name"].ToString();
                    queueCall.Qnumber = row["qnumber"].ToString();
                    queueCall.QueueType = row["category_name"].ToString() + row["qnumber"].ToString();
                    queueCall.Pname = row["pname"].ToString();
                    queueCall.Fname = row["fname"].ToString();
                    queueCall.Lname = row["lname"].ToString();
                    queueCall.Fullname = row["pname"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();

                    queueCall.SoundService = xrayTemplateIpdService.Sound;
                    queueCall.ServiceName = row["service_name"].ToString();
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return queueCall;
        }

    }
}
