/*
 * Exercises SharedClass job methods end to end against the Peldevio, HIS, PostgreSQL HIS and
 * face-record databases through SharedConnectData, plus the Executer process runner. Each test
 * inserts its own rows with random keys from Digits and reads the results back, either through the
 * class under test or by raw SQL. Digits, Room, OpdQueue and Patient are internal static, and
 * ServiceScreenTests uses them through `using static`. Tests that change shared state (an HN lock,
 * the peldevio_constring.json file, the system setting) restore it in finally; all other rows are
 * left behind and stay apart only through their random keys.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using SharedClass;
using SharedClass.His;
using SharedClass.MivoLio;
using SharedClass.MivoLio_Appointmtment;
using SharedClass.PeldevioSetting;
using SharedClass.TdxPassRecord;
using SharedClass.Util.ProcessUtils;
using Xunit;

namespace PeldevioTests
{
    // Each library job's SharedClass methods end to end on rows the test makes, then the rules they rest on.
    public class SharedClassJobTests
    {
        /// <summary>
        /// Instance connection used for raw inserts and checks in the Peldevio, HIS and face
        /// databases.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// One static Random shared by every Digits call, so values drawn in quick succession do
        /// not repeat a seed.
        /// </summary>
        private static readonly Random random = new Random();
        /// <summary>
        /// Invariant yyyy-MM-dd, so the value compares as text with DATE_FORMAT and CURDATE results
        /// whatever the machine's culture.
        /// </summary>
        private static readonly string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// Returns exactly length digits with no leading zero: for example, Digits(3) might draw 4,
        /// then 0 and 7, giving "407".
        /// </summary>
        internal static string Digits(int length)
        {
            // Next(1, 10) yields 1 through 9, which keeps the first digit nonzero and so the
            // length fixed when the text is used as a number.
            string s = random.Next(1, 10).ToString();
            while (s.Length < length) s += random.Next(10);
            return s;
        }

        internal static void Room(string room, string category)
        {
            // The room name "ห้อง " + code is the name that screen tests later look up.
            new SharedConnectData().PeldevioSqlCommand("INSERT INTO room(room_code,room_name,category_name) VALUES(@p0,@p1,@p2);", room, "ห้อง " + room, category);
        }

        internal static void OpdQueue(string vn, string hn, string room, string category, int qnumber, int statusId = 1)
        {
            // Every row is a waiting row today (statusId defaults to 1) with priority_opd_id 0.
            // Its fullname reads "นายทดสอบ คิว" wherever lab and sound tests check it.
            new SharedConnectData().PeldevioSqlCommand(@"INSERT INTO opd_queue(vn,hn,room_code,category_name,qnumber,pname,fname,lname,sex,date,time,visit_time,status_id,priority_opd_id)
                VALUES(@p0,@p1,@p2,@p3,@p4,'นาย','ทดสอบ','คิว','1',CURDATE(),CURTIME(),CURTIME(),@p5,0);", vn, hn, room, category, qnumber, statusId);
        }

        internal static void Patient(string hn, string cid)
        {
            // Only the fields the look-ups read are filled; birthday is fixed at 1980-01-01.
            new SharedConnectData().HisSqlCommand("INSERT INTO patient(hn,cid,pname,fname,lname,sex,birthday) VALUES(@p0,@p1,'นาย','ทดสอบ','ระบบ','1','1980-01-01');", hn, cid);
        }

        private void SmartCard(string cid)
        {
            // Card data registration reads by citizen_id. Its expire date of 2031-03-03 is the one
            // later checked in ptcardno.
            conn.PeldevioSqlCommand(@"INSERT INTO smartcard_data(citizen_id,th_prefix,th_firstname,th_lastname,sex,birthday,addr_house_no,addr_village_no,addr_tambol,addr_amphur,addr_province,address,expire)
                VALUES(@p0,'นาย','บัตร','ทดสอบ','1','1985-03-04','9','หมู่ที่ 2','ตำบลหนึ่ง','อำเภอสอง','จังหวัดสาม','9 หมู่ 2','2031-03-03');", cid);
        }

        private string NextHn(int after)
        {
            // MAX(hn)+1 (1 on an empty table) plus the offset, left-padded to 7 digits: a MAX of
            // 0001234 with after 1 gives "0001236".
            return (long.Parse(conn.HisSelectField("SELECT COALESCE(MAX(p.hn)+1,1) AS n FROM patient p;", "n")) + after).ToString().PadLeft(7, '0');
        }

        private string User(string username, string password)
        {
            // The password is passed twice, as password and confirmation; "Success" is the only
            // result accepted.
            Assert.Equal("Success", new SharedPeldevioUser().InsertPeldevioUser(username, password, password, "001", "สมชาย", "ใจดี", "1", "", ""));
            return new SharedPeldevioUser().GetUserIdByUsername(username);
        }

        private string Duration(string room, string start, int limit)
        {
            // time_end equals time_start; only the start time and limitqueue matter to the booking
            // tests.
            conn.PeldevioSqlCommand("INSERT INTO duration(room_code,time_start,time_end,limitqueue) VALUES(@p0,@p1,@p1,@p2);", room, start, limit);
            // The id is found again by room and start time, which are unique here because each
            // room is new.
            return conn.PeldevioSelectField("SELECT d.duration_id FROM duration d WHERE d.room_code=@p0 AND d.time_start=@p1;", "duration_id", room, start);
        }

        private string XrayAppointment(string hn)
        {
            string item = "X" + Digits(8);
            // The oapp_id is found by HN alone, which holds because the HN is fresh and gets only
            // this appointment.
            conn.HisSqlCommand("INSERT INTO oapp(hn,doctor,nextdate) VALUES(@p0,'D01',CURDATE());", hn);
            string oappId = conn.HisSelectField("SELECT o.oapp_id FROM oapp o WHERE o.hn=@p0;", "oapp_id", hn);
            conn.HisSqlCommand("INSERT INTO xray_items(xray_items_code,xray_items_name) VALUES(@p0,'Chest PA');", item);
            // The x-ray item waits on the appointment with status 'W'; InsertXrayHead later sets
            // order_xn and confirm_request on this row.
            conn.HisSqlCommand("INSERT INTO oapp_xray(oapp_id,xray_items_code,xray_room_id,xray_pt_status,xray_side,xray_type) VALUES(@p0,@p1,'1','W','L','P');", oappId, item);
            return oappId;
        }

        [Fact]
        public void LabQueueInsertedForVisitIsFoundByHnAndByQueueNumber()
        {
            string vn = Digits(12), hn = Digits(7), room = "L" + Digits(6), category = "Q" + Digits(6);
            OpdQueue(vn, hn, room, category, 12);
            SharedLabQueue lab = new SharedLabQueue();
            // The lab row takes queue type and name from the opd_queue row of the visit, so it
            // must exist first.
            lab.InsertSharedLabQueue(vn, room, today, "09:30:00");
            SharedLabQueue byHn = lab.GetLabQueueByHnOrQueue(hn, true);
            Assert.Equal(vn, byHn.Vn);
            // Fullname is prefix + first name + " " + surname.
            Assert.Equal("นายทดสอบ คิว", byHn.Fullname);
            Assert.Equal("1", byHn.StatusId);
            // Queue number lookups take category + unpadded qnumber, for example category + "12".
            Assert.Equal(hn, lab.GetLabQueueByHnOrQueue(category + "12", false).Hn);
            // A surname with an apostrophe reaches the lab queue too.
            string vn2 = Digits(12);
            OpdQueue(vn2, Digits(7), room, category, 13);
            // The surname is passed as a parameter, so the apostrophe reaches the row as it stands
            // before the lab insert copies it.
            conn.PeldevioSqlCommand("UPDATE opd_queue SET lname=@p1 WHERE vn=@p0;", vn2, "โอ'ไบรอัน");
            lab.InsertSharedLabQueue(vn2, room, today, "09:31:00");
            Assert.Equal("นายทดสอบ โอ'ไบรอัน", lab.GetSharedLabQueueByVn(vn2).Fullname);
        }

        [Fact]
        public void LabCallMarksQueueCalledAndReplacesEarlierCallWhileRepeatsAndUnqueuedVisitsAddNoQueue()
        {
            string vn = Digits(12), room = "L" + Digits(6), category = "Q" + Digits(6), unqueued = Digits(12);
            OpdQueue(vn, Digits(7), room, category, 5);
            SharedLabQueue lab = new SharedLabQueue();
            lab.InsertSharedLabQueue(vn, room, today, "09:30:00");
            // A second insert for the same visit adds no row; the count below stays at 1.
            lab.InsertSharedLabQueue(vn, room, today, "09:31:00");
            // A visit with no opd_queue row gets no lab row at all.
            lab.InsertSharedLabQueue(unqueued, room, today, "09:30:00");
            Assert.Equal("1", conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM lab_queue q WHERE q.vn=@p0;", "cc", vn));
            Assert.Equal("0", conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM lab_queue q WHERE q.vn=@p0;", "cc", unqueued));

            SharedLabQueueCall call = new SharedLabQueueCall();
            call.UpdateCallQueue(vn, room, "เจาะเลือด 1");
            // The second call replaces the first, so the room holds one call row with the latest
            // service name.
            call.UpdateCallQueue(vn, room, "เจาะเลือด 2");
            SharedLabQueueCall called = Assert.Single(call.GetQueueCallByRoomCode(room, ""));
            Assert.Equal("เจาะเลือด 2", called.ServiceName);
            Assert.Equal(category + "5", called.QueueType);
            // After a call, the lab queue's status name is "เรียกแล้ว".
            Assert.Equal("เรียกแล้ว", lab.GetSharedLabQueueByVn(vn).StatusName);
        }

        [Fact]
        public void PatientRegisteredFromCardGetsNextHnAndReplicateLogRow()
        {
            string cid = "3" + Digits(12), computer = "K" + Digits(6);
            SmartCard(cid);
            // The expected HN is computed before Insert, while MAX(hn) still excludes the new
            // patient.
            string expected = NextHn(0);
            string hn = new SharedPatient().Insert(cid, computer);
            Assert.Equal(expected, hn);
            Assert.Equal(cid, conn.HisSelectField("SELECT p.cid FROM patient p WHERE p.hn=@p0 AND p.fname='บัตร';", "cid", hn));
            // Insert also logs its SQL to replicate_log under the computer name, with the HN
            // quoted inside it.
            Assert.Contains("'" + hn + "'", conn.HisSelectField("SELECT r.`sql` FROM replicate_log r WHERE r.client=@p0 AND r.`sql` LIKE 'INSERT INTO patient %';", "sql", computer));
            // No lock is left on the new HN: GetHn returns an object whose Hn is "".
            Assert.Equal("", new SharedHnLock().GetHn(hn).Hn);
            Assert.Equal("2031-03-03", conn.HisSelectField("SELECT DATE_FORMAT(c.expiredate,'%Y-%m-%d') AS d FROM ptcardno c WHERE c.hn=@p0;", "d", hn));
            // A card's subdistrict named like its district gets the subdistrict's code.
            string chw = "T" + Digits(6);
            // A district row (codetype '2', tmbpart '00') and a subdistrict row (codetype '3',
            // tmbpart '03') share one name, so the lookup must choose by codetype.
            conn.HisSqlCommand(@"INSERT INTO thaiaddress(chwpart,amppart,tmbpart,codetype,name) VALUES(@p0,'01','00','2','บางปะกง');
                INSERT INTO thaiaddress(chwpart,amppart,tmbpart,codetype,name) VALUES(@p0,'01','03','3','บางปะกง');", chw);
            // The card's "ตำบล" prefix is dropped before matching, and the subdistrict's code '03'
            // wins over the district row.
            Assert.Equal("03", new SharedThaiAddress().GetTambonCodeByName("ตำบลบางปะกง", chw, "01"));
            // Today's visit queued from the kiosk takes the priority given.
            string vn = Digits(12), room = "R" + Digits(6);
            Room(room, "P");
            // A visit of today in the room, to be queued from the kiosk with priority "2" below.
            conn.HisSqlCommand("INSERT INTO ovst(vn,hn,vstdate,vsttime,cur_dep,ovstist) VALUES(@p0,@p1,CURDATE(),'08:00:00',@p2,'02');", vn, hn, room);
            new SharedOvst().InsertQueue(hn, "", "2", computer);
            Assert.Equal("2", conn.PeldevioSelectField("SELECT q.priority_opd_id FROM opd_queue q WHERE q.vn=@p0;", "priority_opd_id", vn));
        }

        [Fact]
        public void RegistrationSkipsLockedHnRefusesKnownCidAndNeedsCardData()
        {
            string cid = "3" + Digits(12), locked = NextHn(0);
            SmartCard(cid);
            // Locking the HN that NextHn(0) gives forces Insert onto the one after it.
            new SharedHnLock().Insert(locked, "other");
            try
            {
                // NextHn(1) is evaluated before Insert runs, so it is the HN that follows the
                // locked one.
                Assert.Equal(NextHn(1), new SharedPatient().Insert(cid, "K1"));
            }
            finally
            {
                // The lock is released even on failure, so other registrations are not pushed past
                // this HN.
                new SharedHnLock().Delete(locked);
            }
            // Registering a card whose cid already has a patient throws Exception with this
            // message.
            Assert.Equal("มีเลขบัตรประชาชนนี้ในระบบแล้ว", Assert.Throws<Exception>(() => new SharedPatient().Insert(cid, "K1")).Message);
            // A cid with no smartcard_data row registers nothing and returns "".
            Assert.Equal("", new SharedPatient().Insert("3" + Digits(12), "K1"));
        }

        [Fact]
        public void ClaimTypeSavedForCidIsReadBack()
        {
            string cid = "1" + Digits(12);
            SharedClaimType claim = new SharedClaimType();
            claim.Save(cid, "PG0060001", "PP1234", "บริการผู้ป่วยนอก", "corr-" + cid, "00000");
            SharedClaimType saved = claim.GetByCid(cid);
            Assert.Equal("PG0060001", saved.ClaimType);
            Assert.Equal("PP1234", saved.ClaimCode);
            Assert.Equal("corr-" + cid, saved.CorrelationId);
            Assert.Equal("00000", saved.Hcode);
        }

        [Fact]
        public void ClaimSavedAgainWithoutCorrelationKeepsEarlierClaimAndTakesVisit()
        {
            string cid = "1" + Digits(12), vn = Digits(12);
            SharedClaimType claim = new SharedClaimType();
            claim.Save(cid, "PG0060001", "PP1234", "บริการผู้ป่วยนอก", "corr-1", "00000");
            // A save with empty claim fields keeps the earlier claim code and correlation id but
            // takes the new hcode, and no second row is added.
            claim.Save(cid, "", "", "", "", "11111");
            // UpdateVn attaches the visit to the cid's existing row; the count below confirms
            // there is one row.
            claim.UpdateVn(vn, cid);
            SharedClaimType saved = claim.GetByCid(cid);
            Assert.Equal("PP1234", saved.ClaimCode);
            Assert.Equal("corr-1", saved.CorrelationId);
            Assert.Equal("11111", saved.Hcode);
            Assert.Equal(vn, saved.Vn);
            Assert.Equal("1", conn.PeldevioSelectField("SELECT COUNT(*) AS cc FROM claim_type c WHERE c.cid=@p0;", "cc", cid));
        }

        [Fact]
        public void BoardStatusCountsQueuesAndAppointmentsOfItsRooms()
        {
            string board = "B" + Digits(6), room = "R" + Digits(6), hnApm = Digits(7);
            Room(room, "A");
            // Both inserts return "" when they succeed.
            Assert.Equal("", new SharedBoardStatus().Insert(board, ""));
            Assert.Equal("", new SharedBoardStatusRoom().Insert(board, room));
            // Statuses 1, 2 and 3 give totals of 3 in all, 2 waiting (1 and 2) and 1 done (3), as
            // asserted.
            OpdQueue(Digits(12), hnApm, room, "A", 1, 1);
            OpdQueue(Digits(12), Digits(7), room, "A", 2, 2);
            OpdQueue(Digits(12), Digits(7), room, "A", 3, 3);
            // Only hnApm has an appointment today in this room, so one queue counts as an
            // appointment and the other two as walk-ins.
            conn.HisSqlCommand("INSERT INTO oapp(hn,depcode,nextdate) VALUES(@p0,@p1,CURDATE());", hnApm, room);
            SharedBoardStatusRoom status = Assert.Single(new SharedBoardStatusRoom().GetStatusRooms(board, room));
            Assert.Equal("3", status.CountQueueAll);
            Assert.Equal("2", status.CountQueueWait);
            Assert.Equal("1", status.CountQueueSuccess);
            Assert.Equal(1, status.CountQueueApm);
            Assert.Equal(2, status.CountQueueWalkIn);
        }

        [Fact]
        public void BoardTemplateIsReadByItsIdAndXrayWardTemplateLosesOnlyTheRoomRemoved()
        {
            string name = "T" + Digits(6), template = Digits(6), ward = "W" + Digits(6);
            // Two templates are inserted so the read by id must pick the right one; the id is that
            // of the first.
            conn.PeldevioSqlCommand("INSERT INTO template_board_all(template_name,board_style_id) VALUES(@p0,2),(@p1,1);", name, name + "b");
            string id = conn.PeldevioSelectField("SELECT t.template_board_all_id FROM template_board_all t WHERE t.template_name=@p0;", "template_board_all_id", name);
            Assert.Equal(name, new SharedTemplateBoardAll().GetTemplateBoardAllById(id).TemplateName);
            SharedXrayTemplateIpdServiceRoom rooms = new SharedXrayTemplateIpdServiceRoom();
            Assert.Equal("", rooms.InsertTemplateServiceRoom(template, ward));
            Assert.Equal("", rooms.InsertTemplateServiceRoom(template, ward + "b"));
            // Deleting one ward of the template leaves the other; GROUP_CONCAT would show both if
            // the delete took all.
            new SharedXrayTemplateIpdService().DeleteRoom(template, ward);
            Assert.Equal(ward + "b", conn.PeldevioSelectField("SELECT GROUP_CONCAT(t.room_code) AS r FROM xray_template_ipd_service_room t WHERE t.template_service_id=@p0;", "r", template));
        }

        [Fact]
        public void CallSoundOfRoomIsPlayedWithPatientAndService()
        {
            string vn = Digits(12), hn = Digits(7), room = "S" + Digits(6), category = "C" + Digits(6);
            OpdQueue(vn, hn, room, category, 7);
            // The room's sound file is what GetSound returns when the call uses no template.
            new SharedSoundService().UpdateSound(room, "room.wav");
            SharedTemplateSoundCall call = new SharedTemplateSoundCall();
            // A null template id makes the call use the room's own sound.
            call.UpdateCallQueueOpd(new SharedOpdQueue().GetSharedOpdQueueByVn(vn), null, "ห้องตรวจ 1");
            // GetSound returns the call's HN, queue type, name and service point next to the sound
            // file.
            SharedTemplateSoundCall sound = call.GetSound(room, "", "");
            Assert.Equal("room.wav", sound.SoundService);
            Assert.Equal(hn, sound.Hn);
            Assert.Equal(category + "7", sound.QueueType);
            Assert.Equal("นายทดสอบ คิว", sound.Fullname);
            Assert.Equal("ห้องตรวจ 1", sound.ServiceName);
        }

        [Fact]
        public void SoundCallsPlayInTurnTemplateCallsUseTemplateSoundAndRoomSoundKeepsItsText()
        {
            string vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7), room = "S" + Digits(6), template = "T" + Digits(6);
            OpdQueue(vn1, Digits(7), room, "C", 1);
            OpdQueue(vn2, hn2, room, "C", 2);
            SharedSoundService soundService = new SharedSoundService();
            soundService.UpdateSound(room, "first.wav");
            // The second update replaces the first, and the backslashes and apostrophe survive the
            // round trip.
            soundService.UpdateSound(room, @"C:\sound\it's.wav");
            Assert.Equal(@"C:\sound\it's.wav", soundService.GetSoundByRoomCode(room));
            conn.PeldevioSqlCommand("INSERT INTO template_service(template_name,sound) VALUES(@p0,'template.wav');", template);
            string templateId = conn.PeldevioSelectField("SELECT t.template_service_id FROM template_service t WHERE t.template_name=@p0;", "template_service_id", template);

            SharedTemplateSoundCall call = new SharedTemplateSoundCall();
            call.UpdateCallQueueOpd(new SharedOpdQueue().GetSharedOpdQueueByVn(vn1), null, "ห้อง 1");
            // The second call names a template, so its sound comes from template_service, not from
            // the room.
            call.UpdateCallQueueOpd(new SharedOpdQueue().GetSharedOpdQueueByVn(vn2), templateId, "ห้อง 2");
            // "0" as the last-played call id returns the first call; passing that call's CallId
            // then returns the next one.
            SharedTemplateSoundCall first = call.GetSound(room, "", "0");
            Assert.Equal(@"C:\sound\it's.wav", first.SoundService);
            SharedTemplateSoundCall second = call.GetSound(room, "", first.CallId);
            Assert.Equal(hn2, second.Hn);
            Assert.Equal("template.wav", second.SoundService);
            // With "" as the last id, GetSound returns the latest call, here the second.
            Assert.Equal(second.CallId, call.GetSound(room, "", "").CallId);
        }

        [Fact]
        public void BookingTakesQueueNumberAfterEarlierSlotsOfTheRoom()
        {
            string room = "R" + Digits(6), hn = Digits(7), vn = Digits(12), date = DateTime.Today.AddDays(7).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            Room(room, "K");
            Patient(hn, "1" + Digits(12));
            // The 08:00 slot holds 5 queues, so a booking in the 09:00 slot starts after them: 5 +
            // 1 gives qnumber 6 and queue type "K6".
            Duration(room, "08:00:00", 5);
            string slot = Duration(room, "09:00:00", 4);
            new SharedBookingQueue().InsertBookingQueue(hn, vn, room, "010", date, slot, "77", "staff");
            SharedBookingQueue booking = new SharedBookingQueue().GetSharedBookingQueueByVn(vn);
            Assert.Equal("K6", booking.QueueType);
            Assert.Equal("6", booking.Qnumber);
            Assert.Equal(date, booking.ApmDate);
            Assert.Equal(slot, booking.DurationId);
            // The booking date's run count is 1 after one booking.
            Assert.Equal("1", new SharedBookingDate().GetSharedBookingDateByRoomCodeAndDate(room, date).Booking_Date_Runqueue);
        }

        [Fact]
        public void FirstSlotBookingsNumberFromOneAndCountRunQueue()
        {
            string room = "R" + Digits(6), hn = Digits(7), vn1 = Digits(12), vn2 = Digits(12), date = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            Room(room, "F");
            Patient(hn, "1" + Digits(12));
            string slot = Duration(room, "08:00:00", 5);
            // In the first slot, numbering starts at 1, so two bookings become F1 and F2 and the
            // run count becomes 2.
            new SharedBookingQueue().InsertBookingQueue(hn, vn1, room, "010", date, slot, "1", "staff");
            new SharedBookingQueue().InsertBookingQueue(hn, vn2, room, "010", date, slot, "2", "staff");
            Assert.Equal("F1", new SharedBookingQueue().GetSharedBookingQueueByVn(vn1).QueueType);
            Assert.Equal("F2", new SharedBookingQueue().GetSharedBookingQueueByVn(vn2).QueueType);
            Assert.Equal("2", new SharedBookingDate().GetSharedBookingDateByRoomCodeAndDate(room, date).Booking_Date_Runqueue);
        }

        [Fact]
        public void OnlineQueueCancelLeavesAServedVisitAsItIs()
        {
            string cid = "5" + Digits(12);
            // status_visit_code 'Y' is set on this row, and the cancel must leave it unchanged.
            conn.PeldevioSqlCommand("INSERT INTO online_queue(cid,date_service,status_visit_code) VALUES(@p0,CURDATE(),'Y');", cid);
            // Cancel returns false and leaves the row alone.
            Assert.False(new SharedOnlineQueue().CancelQueueByCid(cid));
            Assert.Equal("Y", conn.PeldevioSelectField("SELECT q.status_visit_code FROM online_queue q WHERE q.cid=@p0;", "status_visit_code", cid));
        }

        [Fact]
        public void OnlineRoomAppointmentIsSavedUnderItsMenuId()
        {
            string menuId = Digits(8), room = "R" + Digits(6);
            // "success" is the Message of a saved row; the room is then read back by its menu id.
            Assert.Equal("success", new SharedOnlineRoomAppointment().InserOnlineRoomAppointment(menuId, "นัดตรวจ", room).Message);
            Assert.Equal(room, new SharedOnlineRoomAppointment().GetOnlineRoomAppointmentBymenuId(menuId).RoomCode);
        }

        [Fact]
        public void PeldevioUserAddedLogsInWithItsPassword()
        {
            string username = "u" + Digits(8);
            string userId = User(username, "pw-1");
            // StatusLogin and UserId come back from one check; UserId matches the id User
            // returned.
            SharedPeldevioUser login = new SharedPeldevioUser().CheckLoginByUsernameAndPassword(username, "pw-1");
            Assert.True(login.StatusLogin);
            Assert.Equal(userId, login.UserId);
        }

        [Fact]
        public void LoginRefusesWrongChangedOrClosedPasswordAndUsernameTakenTwice()
        {
            string username = "u" + Digits(8);
            string userId = User(username, "pw-1");
            SharedPeldevioUser user = new SharedPeldevioUser();
            Assert.False(user.CheckLoginByUsernameAndPassword(username, "pw-2").StatusLogin);
            // Each refusal is returned as a message string, not thrown; a taken username and a
            // mismatched confirmation each have their own text.
            Assert.Equal("มี Username นี้อยู่แล้ว", user.InsertPeldevioUser(username, "x", "x", "001", "ก", "ข", "1", "", ""));
            Assert.Equal("Confirm Password ไม่ถูกต้อง", user.InsertPeldevioUser("u" + Digits(8), "x", "y", "001", "ก", "ข", "1", "", ""));
            // A wrong old password is refused before any change, so pw-1 still works until the
            // next line.
            Assert.Equal("รหัสผ่านเก่า ไม่ถูกต้อง", user.ChangePassword("pw-9", "pw-2", "pw-2", userId));
            Assert.Equal("Success", user.ChangePassword("pw-1", "pw-2", "pw-2", userId));
            Assert.False(user.CheckLoginByUsernameAndPassword(username, "pw-1").StatusLogin);
            Assert.True(user.CheckLoginByUsernameAndPassword(username, "pw-2").StatusLogin);
            // Once the user is deleted, no password logs in.
            user.DeletePeldevioUserByUserId(userId);
            Assert.False(user.CheckLoginByUsernameAndPassword(username, "pw-2").StatusLogin);
        }

        [Fact]
        public void XrayHeadIsOrderedFromAppointmentWithSerialXn()
        {
            string hn = Digits(7), vn = Digits(12), cid = "1" + Digits(12);
            Patient(hn, cid);
            string oappId = XrayAppointment(hn);
            // "1" means the head was inserted. The head's xn then equals the serial table's
            // current 'xn' value, as the next lines check.
            Assert.Equal("1", new SharedXrayHead().InsertXrayHead("X1", oappId, vn, hn, today, "10:00:00", "10", "078", "รังสี", "020", "00000", "staff"));
            string xn = conn.HisSelectField("SELECT h.xn FROM xray_head h WHERE h.vn=@p0 AND h.confirm='N';", "xn", vn);
            Assert.Equal(conn.HisSelectField("SELECT s.serial_no FROM serial s WHERE s.name='xn';", "serial_no"), xn);
            // The appointment's x-ray item is marked requested and carries the same xn.
            Assert.Equal(xn, conn.HisSelectField("SELECT x.order_xn FROM oapp_xray x WHERE x.oapp_id=@p0 AND x.confirm_request='Y';", "order_xn", oappId));
            SharedXrayHead head = Assert.Single(new SharedXrayHead().GetSharedXrayHeadsAll(), h => h.Vn == vn);
            // The cid is not passed to InsertXrayHead; GetSharedXrayHeadsAll brings it from the
            // patient row by HN.
            Assert.Equal(cid, head.Cid);
            Assert.Equal("020", head.DepartmentCode);
        }

        [Fact]
        public void LabOrderDetailCountsOrdersAndConfirmed()
        {
            string number = Digits(8);
            conn.HisSqlCommand("INSERT INTO lab_order(lab_order_number,lab_items_code,confirm) VALUES(@p0,1,'Y'),(@p0,2,'N');", number);
            SharedLabOrder detail = new SharedLabOrder().GetStatusLabDetailByLabOrderNumber(number);
            // Two order rows, one confirmed, give 2 in all, 1 unconfirmed and 1 confirmed, all as
            // strings.
            Assert.Equal(new[] { "2", "1", "1" }, new[] { detail.CountLabOrder, detail.CountLabNoConfirm, detail.CountLabConfirm });
        }

        [Fact]
        public void XrayOrderIsTakenOnceAndSucceedsWhenEveryHeadIsConfirmed()
        {
            string hn = Digits(7), vn = Digits(12);
            Patient(hn, "1" + Digits(12));
            string oappId = XrayAppointment(hn);
            SharedXrayHead xray = new SharedXrayHead();
            // Before any head exists, the status is null.
            Assert.Null(xray.GetStatusXraySuccessByVn(vn).StatusXraySuccess);
            xray.InsertXrayHead("X1", oappId, vn, hn, today, "10:00:00", "10", "078", "รังสี", "020", "00000", "staff");
            // A second order for the same appointment and visit returns "0" and adds no head,
            // leaving one row.
            Assert.Equal("0", xray.InsertXrayHead("X1", oappId, vn, hn, today, "10:00:00", "10", "078", "รังสี", "020", "00000", "staff"));
            Assert.Equal("1", conn.HisSelectField("SELECT COUNT(*) AS cc FROM xray_head h WHERE h.vn=@p0;", "cc", vn));
            Assert.Equal("N", xray.GetStatusXraySuccessByVn(vn).StatusXraySuccess);
            conn.HisSqlCommand("UPDATE xray_head SET confirm='Y' WHERE vn=@p0;", vn);
            // The status turns "Y" only once every head of the visit has confirm = 'Y'.
            Assert.Equal("Y", xray.GetStatusXraySuccessByVn(vn).StatusXraySuccess);
        }

        [Fact]
        public void PostgreSqlHisBranchGivesPatientAgeAndTakesTheHisWrites()
        {
            string hn = Digits(7), vn = Digits(12);
            // The replicate_log count is taken first so the test can show that PostgreSQL writes
            // add no log rows.
            string logs = conn.HisSelectField("SELECT COUNT(*) AS cc FROM replicate_log;", "cc");
            // The patient exists only in the PostgreSQL HIS, born 45 years and 3 months before
            // today.
            conn.PostHisGetDataSql("INSERT INTO patient(hn,birthday) VALUES(@p0,CURRENT_DATE - INTERVAL '45 years 3 months');", hn);
            string file = Path.Combine(new SharedPeldevioSetting().GetPathAssembly(), "peldevio_constring.json");
            string saved = File.ReadAllText(file);
            try
            {
                // Turning StatusDbPostgreSql on in the shipped json makes the SharedClass calls
                // inside this block use the PostgreSQL HIS.
                File.WriteAllText(file, saved.Replace("\"StatusDbPostgreSql\": \"False\"", "\"StatusDbPostgreSql\": \"True\""));
                // Age years and months are computed from that birthday as 45 and 3.
                SharedPatient age = new SharedPatient().GetAgeYearAndMountAndDayByHn(hn);
                Assert.Equal("45", age.AgeYear);
                Assert.Equal("3", age.AgeMount);
                Assert.Equal(today, new SharedConnectData().GetCurDateUsDbHis());
                new SharedOpdRegistSendlist().InsertOpdRegistSendList("T26", vn, "staff", "010", today + " 10:00:00", "01", "001");
            }
            finally
            {
                // Restoring the file in finally keeps later tests on the other HIS even if an
                // assert fails.
                File.WriteAllText(file, saved);
            }
            Assert.Equal("010", conn.PostHisSelectField("SELECT r.send_to_depcode FROM opd_regist_sendlist r WHERE r.vn=@p0;", "send_to_depcode", vn));
            // The send-list row exists only in PostgreSQL; the other HIS has no row, so the field
            // read is "".
            Assert.Equal("", conn.HisSelectField("SELECT r.vn FROM opd_regist_sendlist r WHERE r.vn=@p0;", "vn", vn));
            Assert.Equal(logs, conn.HisSelectField("SELECT COUNT(*) AS cc FROM replicate_log;", "cc"));
            // Back on the other HIS, the PostgreSQL-only patient has no age, so AgeYear is null.
            Assert.Null(new SharedPatient().GetAgeYearAndMountAndDayByHn(hn).AgeYear);
        }

        [Fact]
        public async Task ProcessRunsWithItsOutputAndFaceRecordIsReadByDevice()
        {
            // ExecuteWaitOutput gathers stdout, including its trailing newline, along with the
            // exit code and a Success flag.
            ExecuteResult result = await Executer.ExecuteWaitOutput("/bin/echo", "hello world");
            Assert.True(result.Success);
            Assert.Equal(0, result.ExitCode);
            Assert.Equal("hello world" + Environment.NewLine, result.OutputString);
            Executer executer = new Executer();
            await executer.Execute("/bin/echo", "x");
            // After Execute, Proc is tied to a started process, which a bare Process is not.
            Assert.True(executer.Proc.HasAssociated());
            Assert.False(new Process().HasAssociated());

            string device = "D" + Digits(8), person = "P" + Digits(8);
            // The face-record tables are reached through MySqlFaceConnString.
            conn.MyGetDataSql("INSERT INTO tdx_person(person_no,id_card) VALUES('" + person + "','1234567890123');", conn.MySqlFaceConnString);
            string personId = conn.MyGetDataSql("SELECT p.id FROM tdx_person p WHERE p.person_no='" + person + "';", conn.MySqlFaceConnString).Rows[0]["id"].ToString();
            // Two pass records for one device; the read below returns the later one (36.8, b.jpg)
            // with the person's number and id card.
            conn.MyGetDataSql("INSERT INTO tdx_pass_record(device_key,person_id,temperature,img_uri) VALUES('" + device + "'," + personId + ",'36.5','a.jpg'),('" + device + "'," + personId + ",'36.8','b.jpg');", conn.MySqlFaceConnString);
            SharedTdxPassRecord record = new SharedTdxPassRecord().GetTdxPassRecordByDeviceKey(device);
            Assert.Equal(person, record.PersonNo);
            Assert.Equal("1234567890123", record.IdCard);
            Assert.Equal("36.8", record.Temperature);
            Assert.Equal("b.jpg", record.ImgUri);
        }

        [Fact]
        public async Task FailingOrMissingProcessReportsExitCodeAndErrorAndDeletedPersonHasNoFaceRecord()
        {
            // sh writes "oops" to stderr and exits 3; a nonzero exit makes Success false, and
            // stderr goes to ErrorString.
            ExecuteResult failed = await Executer.ExecuteWaitOutput("/bin/sh", "-c \"echo oops >&2; exit 3\"");
            Assert.False(failed.Success);
            Assert.Equal(3, failed.ExitCode);
            Assert.Equal("oops" + Environment.NewLine, failed.ErrorString);
            // A program that cannot start reports ExitCode -1 and a nonempty error instead of
            // throwing.
            ExecuteResult missing = await Executer.ExecuteWaitOutput("/no/such/program");
            Assert.False(missing.Success);
            Assert.Equal(-1, missing.ExitCode);
            Assert.NotEqual("", missing.ErrorString);

            string device = "D" + Digits(8), person = "P" + Digits(8);
            // deleted_flag 1 marks the person deleted.
            conn.MyGetDataSql("INSERT INTO tdx_person(person_no,id_card,deleted_flag) VALUES('" + person + "','1',1);", conn.MySqlFaceConnString);
            conn.MyGetDataSql("INSERT INTO tdx_pass_record(device_key,person_id) SELECT '" + device + "',p.id FROM tdx_person p WHERE p.person_no='" + person + "';", conn.MySqlFaceConnString);
            // The deleted person's pass record yields no person, so PersonNo is null.
            Assert.Null(new SharedTdxPassRecord().GetTdxPassRecordByDeviceKey(device).PersonNo);
        }
    }
}
