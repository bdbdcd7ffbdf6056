/*
 * Drives each queue screen's service calls in the order the screen makes them. A test sets up a
 * room or template with direct SQL and the Shared* helpers, then chooses it and saves it for this
 * computer through ApiClientService. It then lists the room's queues, calls one (status 2), sets
 * it waiting (4) and finishes it (3), reading the list again after each step. Each list lambda
 * renders queues as QueueType:StatusId joined by commas, so one string assertion checks both order
 * and state. Every test keys its rows by its own letter-prefixed category and room codes. The last
 * tests stop the service or blank its link and check each client method's fallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using SharedClass;
using SharedClass.MivoLio;
using SharedClass.PeldevioSetting;
using SharedServiceClient.His;
using SharedServiceClient.Peldevio;
using Xunit;
using static PeldevioTests.SharedClassJobTests;

namespace PeldevioTests
{
    // Each queue screen's calls in its order, from SelectQueue to its windows, through the service stand-in (or
    // SharedClass where the screen calls it), and the database check; then the client's error paths.
    public class QueueScreenTests
    {
        /// <summary>
        /// Gives the tests raw SQL on both databases (PeldevioSqlCommand, PeldevioSelectField,
        /// HisSqlCommand) and the queue-number formatting the screens show.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        // The screens key this computer's settings by ClassTod.ComputerName, which is this value.
        private static readonly string computer = new SharedConnectData().ComputerName();
        /// <summary>
        /// Formatted with the invariant culture so the year in the lab_queue rows is Gregorian
        /// whatever the machine's culture and calendar.
        /// </summary>
        private static readonly string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        /// <summary>
        /// xUnit builds a new instance of this class for every Fact, so each test gets its own
        /// client made after its own StandIn.Start call.
        /// </summary>
        private ApiClientService client;

        public QueueScreenTests()
        {
            StandIn.Start();
            // Created after the stand-in's link is written: an Api class reads the link when it is made.
            client = new ApiClientService();
        }

        // A room of the given kind with one service point "ช่อง 1"; returns its code (its name is "ห้อง " + code).
        private string NewRoom(string category, bool er = false, bool lab = false, bool xray = false)
        {
            // The code doubles as the room's identity in later lookups: ChooseRoom finds it again
            // by the name built from this code.
            string room = "R" + Digits(7);
            Room(room, category);
            // The er, lab and xray flags decide which room list the room joins; the ER, lab and
            // x-ray tests each assert their room is in GetErRoom, GetLabRoom or GetXrayRoom before
            // choosing it.
            new SharedRoom().UpdateRoom(room, "", false, false, er, lab, xray, category, false);
            // The room's only service point; ChooseRoom asserts exactly one, and every call in
            // these tests passes this name.
            new SharedServicePoint().InsertServicePoint(room, "ช่อง 1");
            return room;
        }

        // What a room screen does when its room is picked: find it by name, save it for this computer, list its service points.
        private void ChooseRoom(string room)
        {
            // The lookup is by display name, so this also proves the name was stored as built; a
            // name that matches no room gives a null RoomCode, as the last test shows.
            Assert.Equal(room, new ApiRoom().GetRoomByRoomName("ห้อง " + room).RoomCode);
            // Room code is saved before the service name, the order the room screen uses. All
            // tests write the same row for this computer, one more reason they cannot run in
            // parallel.
            client.UpdateRoomCode(computer, room);
            Assert.Equal("ช่อง 1", Assert.Single(new ApiServicePoint().GetServiePointByRoomCode(room)).ServiceName);
            client.UpdateServiceName(computer, "ช่อง 1");
            // RoomName is read through the saved room code, so this confirms the row now points at
            // the new room.
            Assert.Equal("ห้อง " + room, client.GetClientServiceByComputerName(computer).RoomName);
        }

        // The BoxLimit control's setting for this computer, set for one read and put back.
        private static T WithLimit<T>(int limit, Func<T> read)
        {
            // Reads the current limit first so the finally block can restore it even when read
            // throws.
            SharedClientService box = new SharedClientService();
            string before = box.GetSharedClientServiceByComputerName(computer).LimitQueue;
            // The limit caps how many rows a wait list returns. The ER test uses 1 to keep only
            // the first row, and the lab and x-ray tests use 1000 so rows from other tests do not
            // push theirs out.
            box.UpdateLimitQueue(computer, limit);
            try
            {
                // read is a delegate so the list is fetched while the temporary limit is in force,
                // not before.
                return read();
            }
            finally
            {
                // An empty saved value is restored as 30, and a saved "50" as 50. A non-numeric
                // saved value would make int.Parse throw here.
                box.UpdateLimitQueue(computer, string.IsNullOrEmpty(before) ? 30 : int.Parse(before));
            }
        }

        // A template service (OPD service point) holding the room; returns its id.
        private string Template(string room, out string name)
        {
            name = "T" + Digits(8);
            // The insert answers "" on success, not the new id, so the id is fetched by the unique
            // name on the next line.
            Assert.Equal("", new SharedTemplateService().InsertTemplateService(name, ""));
            string id = conn.PeldevioSelectField("SELECT t.template_service_id FROM template_service t WHERE t.template_name=@p0;", "template_service_id", name);
            new SharedTemplateServiceRoom().InsertTemplateServiceRoom(id, room);
            return id;
        }

        /// <summary>
        /// Mirrors SelectQueue. GetStatus and GetList are called as the screen calls them, and only
        /// the absence of an exception is checked.
        /// </summary>
        [Fact]
        public void SelectQueueListsSystemsAndSavesTheChoiceForThisComputer()
        {
            Assert.True(new ApiCheckConnect().GetSharedDataCheckConnect().Status);
            // "00000" is the hospital code the service answers with in these tests.
            Assert.Equal("00000", new ApiOpdConfig().OpdConfigGetHospital().HospitalCode);
            ApiSystemSetting setting = new ApiSystemSetting();
            setting.GetStatus("opd_service_point");
            List<SharedSystemQueue> queues = new ApiSystemQueuesAll().GetSharedSystemQueuesAll();
            // System queue id "2" is the ER system; saving it for this computer makes its
            // SystemName come back in the client-service row.
            SharedSystemQueue er = Assert.Single(queues, q => q.SystemQueueId == "2");
            Assert.Equal("ห้องฉุกเฉิน ER", er.SystemName);
            setting.GetList("pharmacy_system_id");
            client.UpdateServiceQueueId(computer, er.SystemQueueId);
            Assert.Equal(er.SystemName, client.GetClientServiceByComputerName(computer).SystemName);
        }

        /// <summary>
        /// Two OPD queues share one category, so their QueueTypes are category + "1" and category +
        /// "2", for example "C123456" + "1".
        /// </summary>
        [Fact]
        public void OpdQueueListsTemplateQueuesAndCallsWaitsAndFinishesThem()
        {
            string category = "C" + Digits(6), room = NewRoom(category), vn1 = Digits(12), vn2 = Digits(12), hn1 = Digits(7), templateName;
            OpdQueue(vn1, hn1, room, category, 1);
            OpdQueue(vn2, Digits(7), room, category, 2);
            string templateId = Template(room, out templateName);
            new SharedTemplateServiceBtn().InsertTemplateServiceBtn(templateId, "ช่อง 1", room);

            ApiTemplateService templates = new ApiTemplateService();
            Assert.Contains(templates.GetTemplateServicesAll(), t => t.TemplateName == templateName);
            Assert.Equal(templateId, templates.GetTemplateServiceByTemplateName(templateName).TemplateServiceId);
            client.UpdateTemplateServiceId(computer, templateId);
            Assert.Equal(templateName, client.GetClientServiceByComputerName(computer).TemplateName);
            Assert.Equal("ช่อง 1", Assert.Single(new ApiTemplateServiceBtn().GetTemplateServiceBtnsByTemplateServiceId(templateId)).ServiceName);
            ApiTemplateServiceRoom rooms = new ApiTemplateServiceRoom();
            Assert.Equal("ห้อง " + room, Assert.Single(rooms.GetTemplateServiceRoomGetRoomCodeByTemplateServiceId(templateId)).RoomName);
            Assert.Equal(category, Assert.Single(rooms.GetTemplateServiceRoomGetCategoryNameByTemplateServiceId(templateId)).CategoryName);
            client.UpdateServiceName(computer, "ช่อง 1");

            ApiOpdQueue opd = new ApiOpdQueue();
            // "กรุณาเลือก" is the combo placeholder text the screen passes when nothing is picked,
            // so the list is not narrowed.
            Func<string> list = () => string.Join(",", opd.GetSharedOpdQueuesWait(templateId, "False", "กรุณาเลือก", "กรุณาเลือก").Select(q => q.QueueType + ":" + q.StatusId));
            // Both queues start at status 1 and are listed by queue number.
            Assert.Equal(category + "1:1," + category + "2:1", list());
            string vn = opd.GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(category + "2", templateId, false).Vn;
            SharedOpdQueue item = opd.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateId);
            Assert.Equal(vn2, item.Vn);
            Assert.True(new ApiOpdQueueCall().UpdateCallQueue(item.Vn, item.RoomCode, templateId, "ช่อง 1").IsSuccessful);
            // Calling queue 2 moves it ahead of the waiting queue 1 and sets its status to 2.
            Assert.Equal(category + "2:2," + category + "1:1", list());
            Assert.Equal("2", opd.GetSharedOpdQueueByVnAndTemplateServiceId(vn2, templateId).StatusId);
            // Status 4 (wait) keeps the visit on the list, as the final check shows.
            Assert.True(opd.UpdateStatusId(vn2, room, "4").IsSuccessful);

            // ScanBarcodeOpd: the scanned HN is called from the template's room.
            SharedOpdQueue scanned = opd.GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(hn1, templateId, true);
            new ApiOpdQueueCall().UpdateCallQueue(scanned.Vn, scanned.RoomCode, templateId, "ช่อง 1");
            // Status 3 (finished) takes vn1 off the list, leaving only "…2:4".
            Assert.True(opd.UpdateStatusId(vn1, room, "3").IsSuccessful);
            Assert.Equal(category + "2:4", list());
        }

        [Fact]
        public void OpdDiagRoomListsItsPatientsMarksAppointmentsAndCallsNextThenByVisit()
        {
            string category = "D" + Digits(6), room = NewRoom(category), vn1 = Digits(12), vn2 = Digits(12), templateName;
            OpdQueue(vn1, Digits(7), room, category, 1);
            OpdQueue(vn2, Digits(7), room, category, 2);
            string templateId = Template(room, out templateName);
            // The diagnosis room is tied to both the template and the room, and both visits are
            // queued into it below.
            new SharedRoomDiag().Insert(templateId, room, "ตรวจ " + room, "");
            string roomDiagId = conn.PeldevioSelectField("SELECT d.room_diag_id FROM room_diag d WHERE d.room_code=@p0;", "room_diag_id", room);
            new SharedOpdQueueDiag().Insert(vn1, roomDiagId, room);
            new SharedOpdQueueDiag().Insert(vn2, roomDiagId, room);
            // An oapp row with today's nextdate gives vn1 an appointment; vn2 has none, so its
            // OappId comes back null.
            conn.HisSqlCommand("INSERT INTO oapp(hn,visit_vn,patient_visit,nextdate) VALUES('1',@p0,'Y',CURDATE());", vn1);

            Assert.Contains(new ApiTemplateService().GetTemplateServicesAll(), t => t.TemplateName == templateName);
            client.UpdateTemplateServiceId(computer, new ApiTemplateService().GetTemplateServiceByTemplateName(templateName).TemplateServiceId);
            SharedRoomDiag diag = Assert.Single(new ApiRoomDiag().GetSharedRoomDiags(templateId));
            Assert.Equal(roomDiagId, diag.RoomDiagId);
            client.PutUpdateRoomDiagId(computer, diag.RoomDiagId);
            Assert.Equal("ตรวจ " + room, client.GetClientServiceByComputerName(computer).RoomDiagName);

            ApiOpdQueueDiag queue = new ApiOpdQueueDiag();
            Func<string> list = () => string.Join(",", queue.GetOpdQueueDiags(roomDiagId).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "1:1," + category + "2:1", list());
            Assert.NotEmpty(new ApiOapp().GetOappByVn(vn1).OappId ?? "");
            Assert.Null(new ApiOapp().GetOappByVn(vn2).OappId);
            // Call-next by diagnosis room picks vn1, queue 1. Unlike the OPD list, this list stays
            // in queue-number order after a call.
            new ApiOpdQueueDiagCall().PostOpdQueueDiagCallCallQueueNext(roomDiagId);
            Assert.Equal(category + "1:2," + category + "2:1", list());
            new ApiOpdQueueDiagCall().PostOpdQueueDiagCallCallQueue(vn2);
            Assert.Equal(category + "1:2," + category + "2:2", list());
            // Calls come back newest first: vn2 was called after vn1.
            Assert.Equal(new[] { vn2, vn1 }, new SharedOpdQueueDiagCall().GetQueueDiagCalls(templateId, "").Select(c => c.Vn));
            queue.PutUpdateStatus(vn1, "4");
            queue.PutUpdateStatus(vn2, "3");
            // vn2 finished (3) drops off, and vn1 on wait (4) stays.
            Assert.Equal(category + "1:4", list());
        }

        [Fact]
        public void ErQueueCallsByQueueNumberAndHnWaitsTheLockedVisitAndFinishes()
        {
            string category = "E" + Digits(6), room = NewRoom(category, er: true), vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7);
            SharedErQueue er = new SharedErQueue();
            // The two ER rows differ in several arguments, and the list below puts queue 2 ahead
            // of queue 1, so it is not ordered by queue number.
            er.InsertSharedErQueue(vn1, Digits(7), room, category, "1", "", "นาย", "หนึ่ง", "ทดสอบ", "1", "08:00:00", "4");
            er.InsertSharedErQueue(vn2, hn2, room, category, "2", "", "นาง", "สอง", "ทดสอบ", "2", "08:05:00", "2");
            // The time "00:15" is read back later as "00:15:00".
            er.InsertServiceStatus(room, "รอผลแล็บ", "00:15");

            Assert.Contains(new ApiRoom().GetErRoom(), r => r.RoomCode == room);
            ChooseRoom(room);
            // With UseHn off the screen's search box means a queue number, matching the false
            // passed at the search below.
            client.UpdateUseHn(computer, false);
            Assert.False(client.GetClientServiceByComputerName(computer).UseHn);
            ApiErQueue api = new ApiErQueue();
            Func<string> list = () => string.Join(",", api.GetErQueuesByRoomCode(room).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "2:1," + category + "1:1", list());
            // A limit of 1 keeps only the first row, queue 2.
            Assert.Equal(category + "2:1", WithLimit(1, list));
            // A search lists every matching queue, one row each.
            Assert.Equal(2, er.GetSharedErQueuesAllByRoomCode(room, category, "").Count);

            SharedErQueue found = api.GetSharedErQueueByHnOrQueueAndRoomCode(category + "1", room, false);
            // The full name is pname + fname, a space, then lname: "นาย" + "หนึ่ง" + " " +
            // "ทดสอบ".
            Assert.Equal("นายหนึ่ง ทดสอบ", found.Fullname);
            Assert.True(new ApiErQueueCall().UpdateCallQueue(found.Vn, room, "ช่อง 1").IsSuccessful);
            // The called queue 1 moves to the front with status 2.
            Assert.Equal(category + "1:2," + category + "2:1", list());
            // StatusEr lists the room's statuses and ticks those it saved for the visit (its own SQL, as here).
            SharedErQueue status = Assert.Single(er.GetServieStatusByRoomCode(room));
            Assert.Equal("00:15:00", status.StatusTime);
            // A service_time_er row for the visit and status is what GetCheckTimeOut reports back
            // as CheckOutId.
            conn.PeldevioSqlCommand("INSERT INTO service_time_er(vn,status_er_id,time_out,checkout,room_code) VALUES(@p0,@p1,'23:59:59','1',@p2);", vn1, status.StatusId, room);
            Assert.Equal(status.StatusId, Assert.Single(er.GetCheckTimeOut(vn1)).CheckOutId);
            // This writes the chosen status onto vn2's er_queue row, checked by the direct select
            // below.
            er.UpdateServiceStatusByErQueue(vn2, status.StatusId, room, "");
            Assert.Equal(status.StatusId, conn.PeldevioSelectField("SELECT q.status_er_id FROM er_queue q WHERE q.vn=@p0;", "status_er_id", vn2));
            // Only vn1 has been called so far, from "ช่อง 1".
            Assert.Equal("ช่อง 1", Assert.Single(new SharedErQueueCall().GetSharedErQueueCallsByRoomCode(room, "")).ServiceName);

            // ErCallHis works on the visit locked on this computer.
            conn.HisSqlCommand("INSERT INTO vn_lock(vn,lock_computer) VALUES(@p0,@p1);", vn1, computer);
            // The lock row is removed in finally so no later test finds a visit locked on this
            // computer.
            try
            {
                string locked = new ApiVnLock().GetVnByComputerName(computer);
                // The locked visit is vn1, still status 2 from the call above.
                Assert.Equal("2", api.GetErQueueByVnAndRoomCode(locked, room).StatusId);
                Assert.True(api.UpdateStatusId(locked, room, "4").IsSuccessful);
            }
            finally
            {
                conn.HisSqlCommand("DELETE FROM vn_lock WHERE vn=@p0;", vn1);
            }
            // ScanBarcodeEr calls by HN.
            new ApiErQueueCall().UpdateCallQueue(api.GetSharedErQueueByHnOrQueueAndRoomCode(hn2, room, true).Vn, room, "ช่อง 1");
            // vn2 is now called (2) and vn1 is still waiting (4).
            Assert.Equal(category + "1:4," + category + "2:2", list());
            Assert.True(api.UpdateStatusId(vn2, room, "3").IsSuccessful);
            // Finishing vn2 leaves only vn1 on wait.
            Assert.Equal(category + "1:4", list());
        }

        [Fact]
        public void LabQueueCallsToTheChosenRoomWaitsAndFinishes()
        {
            string category = "L" + Digits(6), room = NewRoom(category, lab: true), vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7);
            OpdQueue(vn1, Digits(7), room, category, 1);
            OpdQueue(vn2, hn2, room, category, 2);
            // Each visit needs a lab_queue row for this room besides its OPD queue to be listed by
            // the lab screen.
            new SharedLabQueue().InsertSharedLabQueue(vn1, room, today, "00:00:01");
            new SharedLabQueue().InsertSharedLabQueue(vn2, room, today, "00:00:02");

            Assert.Contains(new ApiRoom().GetLabRoom(), r => r.RoomCode == room);
            ChooseRoom(room);
            ApiLabQueue api = new ApiLabQueue();
            // The list is narrowed to this test's category because other tests' lab rows can also
            // be waiting.
            Func<string> list = () => string.Join(",", WithLimit(1000, api.GetLabQueuesWait).Where(q => q.CategoryName == category).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "1:1," + category + "2:1", list());
            // Search by queue number returns the visit; the HN search below returns the other one.
            string vn = api.GetLabQueueByHnOrQueue(category + "1", false).Vn;
            Assert.True(new ApiLabQueueCall().UpdateCallQueue(vn, room, "ช่อง 1").IsSuccessful);
            Assert.Equal("2", api.GetLabQueueByVn(vn1).StatusId);
            Assert.True(api.UpdateStatusId(vn1, "4").IsSuccessful);
            // ScanBarcodeLab: by HN, then by visit.
            SharedLabQueue scanned = api.GetLabQueueByVn(api.GetLabQueueByHnOrQueue(hn2, true).Vn);
            new ApiLabQueueCall().UpdateCallQueue(scanned.Vn, room, "ช่อง 1");
            Assert.Equal(category + "1:4," + category + "2:2", list());
            // Only vn2 is listed, though vn1 was also called from this room; vn1 was set to wait
            // after its call.
            Assert.Equal(vn2, Assert.Single(new SharedLabQueueCall().GetQueueCallByRoomCode(room, "")).Vn);
            api.UpdateStatusId(vn1, "3");
            api.UpdateStatusId(vn2, "3");
            // Finishing both empties the list, and string.Join of no rows gives "".
            Assert.Equal("", list());
        }

        [Fact]
        public void LabGenQueueListsTheRoomsTypeQueuesAndCallsWaitsAndFinishesById()
        {
            string category = "G" + Digits(6), room = NewRoom(category, lab: true), type = "K" + Digits(5), vn = Digits(12), hn = Digits(7);
            OpdQueue(vn, hn, room, category, 3);
            new SharedLabQueue().InsertSharedLabQueue(vn, room, today, "08:00:00");
            // The lab type belongs to the room and becomes the prefix of the gen queue number.
            conn.PeldevioSqlCommand("INSERT INTO lab_type(room,type,name,priority) VALUES(@p0,@p1,'เจาะเลือด',1);", room, type);
            Assert.Equal("", new SharedLabQueue().InsertLabGenQueue(vn, "1", room));
            // A second gen row under another room code, "O" + room, must not appear in this room's
            // list; Assert.Single below checks that.
            conn.PeldevioSqlCommand("INSERT INTO lab_gen_queue(vn,room_code,qnumber,date,time,visit_time,status_id,priority) VALUES(@p0,@p1,1,CURDATE(),'00:00:00','00:00:00',1,1);", Digits(12), "O" + room);

            Assert.Contains(new ApiRoom().GetLabRoom(), r => r.RoomCode == room);
            ChooseRoom(room);
            Assert.Equal(type, Assert.Single(new ApiRoom().GetTypeLabRoom(room)).RoomName);
            ApiLabQueue api = new ApiLabQueue();
            SharedLabQueue row = Assert.Single(api.GetSharedLabQueueWaitByRoomAndType(room, "กรุณาเลือก", ""));
            // The queue number shows as the type code followed by the formatted number 1.
            Assert.Equal(type + conn.GetFormatQnumber("1"), row.QueueType);
            // Filtering by the type and by the HN still finds the same row.
            Assert.Single(api.GetSharedLabQueueWaitByRoomAndType(room, type, hn));
            // Gen-queue reads, calls and status updates pass the row's Id along with the visit.
            SharedLabQueue item = api.GetSharedLabQueueByVn(row.Vn, row.Id);
            Assert.Equal("0", item.CountQueueWait);
            Assert.True(new ApiLabQueueCall().UpdateCallGenQueue(item.Vn, room, room, "ช่อง 1", item.Id).IsSuccessful);
            Assert.Equal("2", api.GetSharedLabQueueByVn(vn, row.Id).StatusId);
            Assert.Equal(vn, Assert.Single(new SharedLabQueueCall().GetQueueGenCallByRoomCode(room, "")).Vn);
            Assert.True(api.UpdateStatusIdByGenQ(vn, room, "4", row.Id).IsSuccessful);
            // Status 4 keeps the row listed under its type.
            Assert.Equal("4", Assert.Single(api.GetSharedLabQueueWaitByRoomAndType(room, type, "")).StatusId);
            Assert.True(api.UpdateStatusIdByGenQ(vn, room, "3", row.Id).IsSuccessful);
            // Status 3 removes it even from the unfiltered placeholder list.
            Assert.Empty(api.GetSharedLabQueueWaitByRoomAndType(room, "กรุณาเลือก", ""));
        }

        private void XrayQueue(string vn, string hn, string category, int qnumber)
        {
            // X-ray waiting rows are inserted straight into xray_queue with no room code, so the
            // tests pick them out by category.
            conn.PeldevioSqlCommand(@"INSERT INTO xray_queue(vn,hn,category_name,qnumber,pname,fname,lname,sex,date,time,visit_time,status_id,priority_opd_id)
                VALUES(@p0,@p1,@p2,@p3,'นาย','เอกซ์','เรย์','1',CURDATE(),'00:00:01',CURTIME(),1,0);", vn, hn, category, qnumber);
        }

        [Fact]
        public void XrayQueueCallsToTheChosenRoomWaitsAndFinishes()
        {
            string category = "X" + Digits(6), room = NewRoom(category, xray: true), vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7);
            XrayQueue(vn1, Digits(7), category, 1);
            XrayQueue(vn2, hn2, category, 2);

            Assert.Contains(new ApiRoom().GetXrayRoom(), r => r.RoomCode == room);
            ChooseRoom(room);
            ApiXrayQueue api = new ApiXrayQueue();
            Func<string> list = () => string.Join(",", WithLimit(1000, api.GetXrayQueuesWait).Where(q => q.CategoryName == category).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "1:1," + category + "2:1", list());
            // Searching with an empty text and the category counts both rows.
            Assert.Equal(2, new SharedXrayQueue().GetSharedXrayQueuesAll("", category).Count);
            string vn = api.GetXrayQueueByHnOrQueue(category + "1", false).Vn;
            Assert.True(new ApiXrayQueueCall().UpdateCallQueue(vn, room, "ช่อง 1").IsSuccessful);
            Assert.Equal("2", api.GetXrayQueueByVn(vn1).StatusId);
            Assert.True(api.UpdateStatusId(vn1, "4").IsSuccessful);
            // scanbarcodexray: by HN, then by visit.
            SharedXrayQueue scanned = api.GetXrayQueueByVn(api.GetXrayQueueByHnOrQueue(hn2, true).Vn);
            new ApiXrayQueueCall().UpdateCallQueue(scanned.Vn, room, "ช่อง 1");
            Assert.Equal(category + "1:4," + category + "2:2", list());
            // As in the lab test, only the latest called visit, vn2, is listed.
            Assert.Equal(vn2, Assert.Single(new SharedXrayQueueCall().GetQueueCallByRoomCode(room, "")).Vn);
            api.UpdateStatusId(vn1, "3");
            api.UpdateStatusId(vn2, "3");
            Assert.Equal("", list());
        }

        [Fact]
        public void XrayGenQueueListsTheRoomsTypeQueuesAndCallsWaitsAndFinishesById()
        {
            string category = "Y" + Digits(6), room = NewRoom(category, xray: true), type = "Z" + Digits(5), vn = Digits(12), hn = Digits(7);
            XrayQueue(vn, hn, category, 4);
            conn.PeldevioSqlCommand("INSERT INTO xray_type(room,type,name,priority) VALUES(@p0,@p1,'ปอด',1);", room, type);
            // Creates the gen row for this visit under the room; the insert answers "" on success.
            Assert.Equal("", new SharedXrayQueue().InsertXrayGenQueue(vn, "1", room));
            conn.PeldevioSqlCommand("INSERT INTO xray_gen_queue(vn,room_code,qnumber,date,time,visit_time,status_id,priority) VALUES(@p0,@p1,1,CURDATE(),'00:00:00','00:00:00',1,1);", Digits(12), "O" + room);

            Assert.Contains(new ApiRoom().GetXrayRoom(), r => r.RoomCode == room);
            ChooseRoom(room);
            Assert.Equal(type, Assert.Single(new ApiRoom().GetTypeXrayRoom(room)).RoomName);
            ApiXrayQueue api = new ApiXrayQueue();
            SharedXrayQueue row = Assert.Single(api.GetSharedXrayQueueWaitByRoomAndType(room, "กรุณาเลือก", ""));
            Assert.Equal(type + conn.GetFormatQnumber("1"), row.QueueType);
            Assert.Single(api.GetSharedXrayQueueWaitByRoomAndType(room, type, hn));
            SharedXrayQueue item = api.GetSharedXrayQueueByVn(row.Vn, row.Id);
            Assert.Equal("0", item.CountQueueWait);
            Assert.True(new ApiXrayQueueCall().UpdateCallGenQueue(item.Vn, room, room, "ช่อง 1", item.Id).IsSuccessful);
            Assert.Equal("2", api.GetSharedXrayQueueByVn(vn, row.Id).StatusId);
            // The x-ray gen status update is UpdateGenQueueStatusId, where the lab one is
            // UpdateStatusIdByGenQ; both take the visit, room, status and Id.
            Assert.True(api.UpdateGenQueueStatusId(vn, room, "4", row.Id).IsSuccessful);
            Assert.Equal("4", Assert.Single(api.GetSharedXrayQueueWaitByRoomAndType(room, type, "")).StatusId);
            Assert.True(api.UpdateGenQueueStatusId(vn, room, "3", row.Id).IsSuccessful);
            Assert.Empty(api.GetSharedXrayQueueWaitByRoomAndType(room, "กรุณาเลือก", ""));
        }

        [Fact]
        public void DatabaseCheckIsTrueWithTheDatabaseUpAndFalseWithItDown()
        {
            // The type is reached by reflection, and CreateInstance(type, true) also accepts a
            // non-public constructor.
            Type connectData = Assembly.Load("CalveVel").GetType("CalveVel.Peldevio.ConnectData", true);
            // Each call builds a new instance, and the results below show the check picks up the
            // current connection-string file every time.
            Func<bool> check = () => (bool)connectData.GetMethod("CheckDBPeldevioConn").Invoke(Activator.CreateInstance(connectData, true), null);
            Assert.True(check());
            string file = Path.Combine(new SharedPeldevioSetting().GetPathAssembly(), "peldevio_constring.json");
            string saved = File.ReadAllText(file);
            try
            {
                JObject down = JObject.Parse(saved);
                // The replacement string is encrypted like the stored one, so only the unreachable
                // server makes the check fail, not a decrypt error.
                down["MySqlPeldevioConnString"] = new ShareEncryptionHelper().Encrypt("Server=127.0.0.1;Port=1;Database=peldevio;Uid=peldevio;Pwd=peldevio;");
                File.WriteAllText(file, down.ToString());
                Assert.False(check());
            }
            finally
            {
                // Restored in finally; the last assert proves the check recovers once the file is
                // back.
                File.WriteAllText(file, saved);
            }
            Assert.True(check());
        }

        [Fact]
        public void ServiceDownOrNotSetGivesWhatEachClientMethodDocuments()
        {
            // With the service stopped, some methods fall back to empty, "", null fields or false,
            // and others throw Exception.
            StandIn.Stop();
            try
            {
                Assert.Empty(new ApiRoom().GetErRoom());
                Assert.Equal("", new ApiSystemSetting().GetStatus("opd_service_point"));
                Assert.Empty(new ApiTemplateService().GetTemplateServicesAll());
                Assert.Null(new ApiXrayQueue().GetXrayQueueByVn("1").Vn);
                Assert.False(new ApiXrayQueueCall().UpdateCallQueue("1", "R", "ช่อง 1").IsSuccessful);
                Assert.Equal("", new ApiVnLock().GetVnByComputerName(computer));
                Assert.Throws<Exception>(() => new ApiErQueue().GetErQueuesByRoomCode("R"));
                Assert.Throws<Exception>(() => new ApiErQueueCall().UpdateCallQueue("1", "R", "ช่อง 1"));
                Assert.Throws<Exception>(() => new ApiSystemSetting().GetPharmacySystem());
                Assert.Throws<Exception>(() => new ApiSysVar().GetHnDigit());
            }
            finally
            {
                StandIn.Start();
            }
            // A blank link gives different fallbacks than a stopped service: GetPharmacySystem
            // answers "" instead of throwing, GetHnDigit 0, and the call returns null rather than
            // a failed response.
            StandIn.WriteLink("");
            try
            {
                // Every client here is created inside the try, after the link is blanked, so each
                // one reads the blank link.
                Assert.Equal("ไม่พบการตั้งค่า SERVER", new ApiCheckConnect().GetSharedDataCheckConnect().Message);
                Assert.Empty(new ApiRoom().GetErRoom());
                Assert.Equal("", new ApiSystemSetting().GetPharmacySystem());
                Assert.Equal(0, new ApiSysVar().GetHnDigit());
                Assert.Null(new ApiXrayQueueCall().UpdateCallQueue("1", "R", "ช่อง 1"));
            }
            finally
            {
                // The link is written back whatever happened, so later tests reach the service
                // again.
                StandIn.WriteLink("http://127.0.0.1:" + StandIn.Port);
            }
        }

        [Fact]
        public void UnknownRecordsComeBackEmptyAndCallsOfVisitsNotQueuedInTheRoomRecordNothing()
        {
            // Two ER rooms share one category; the visit is queued only in other.
            string category = "U" + Digits(6), room = NewRoom(category, er: true), other = NewRoom(category, er: true), vn = Digits(12);
            new SharedErQueue().InsertSharedErQueue(vn, Digits(7), other, category, "1", "", "นาย", "หนึ่ง", "ทดสอบ", "1", "08:00:00", "4");
            ApiErQueue api = new ApiErQueue();
            // Lookups against room find nothing for a visit queued in other: null Vn and an empty
            // list.
            Assert.Null(api.GetSharedErQueueByHnOrQueueAndRoomCode(category + "1", room, false).Vn);
            Assert.Null(api.GetErQueueByVnAndRoomCode(vn, room).Vn);
            Assert.Empty(api.GetErQueuesByRoomCode(room));
            // The call still reports success, but it records no call for room and leaves the visit
            // at status 1 in other.
            Assert.True(new ApiErQueueCall().UpdateCallQueue(vn, room, "ช่อง 1").IsSuccessful);
            Assert.Empty(new SharedErQueueCall().GetSharedErQueueCallsByRoomCode(room, ""));
            Assert.Equal("1", api.GetErQueueByVnAndRoomCode(vn, other).StatusId);
            // A name matching no room gives a null RoomCode, not an exception.
            Assert.Null(new ApiRoom().GetRoomByRoomName("ห้อง " + room + "x").RoomCode);
            // A visit number searched as an HN finds nothing.
            Assert.Null(new ApiLabQueue().GetLabQueueByHnOrQueue(vn, true).Vn);
            Assert.Null(new ApiOapp().GetOappByVn(vn).OappId);
            // An unknown computer name gives a row with a null ComputerName rather than null
            // itself.
            Assert.Null(new ApiClientService().GetClientServiceByComputerName("no-" + vn).ComputerName);
        }
    }
}
