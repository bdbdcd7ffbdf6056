/*
 * Drives each queue screen's calls, in the order the screen makes them, through the ApiXxx service
 * clients, and checks the effect on the shared databases after each step. Helpers brought in with
 * `using static` from SharedClassJobTests (Digits, Room, OpdQueue, Patient) and the local NewRoom,
 * Queue and DentalRoom give every test its own random room, category and visit numbers, so tests
 * never share keys and nothing is cleaned up. Most screen tests follow one path: list the waiting
 * rows, find one by queue number or HN, call it, then set its status and list again. The asserted
 * statuses read as follows: 1 is inserted, 2 is called, 4 is still listed, and 3 drops the row
 * from the list. The report test points the service_report setting at StandIn.Port and restores
 * the saved value in finally.
 */
using System;
using System.Linq;
using SharedClass;
using SharedClass.His;
using SharedClass.MivoLio;
using SharedServiceClient.His;
using SharedServiceClient.Peldevio;
using SharedServiceClient.Peldevio.Pridafen;
using SharedServiceClient.PeldevioReport;
using Xunit;
using static PeldevioTests.SharedClassJobTests;

namespace PeldevioTests
{
    // Each screen's calls in its order through the service stand-in (or SharedClass where the screen calls it);
    // then the HIS look-ups and the report form items over the service.
    public class ServiceScreenTests
    {
        /// <summary>
        /// Used for the direct SQL that sets up rows and reads results back, bypassing the service
        /// clients.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Static, so every test saves its room under the same ComputerName key through
        /// ApiClientService.UpdateRoomCode.
        /// </summary>
        private static readonly string computer = new SharedConnectData().ComputerName();

        /// <summary>
        /// xUnit builds a fresh instance for every test, so StandIn.Start runs before each one.
        /// </summary>
        public ServiceScreenTests()
        {
            StandIn.Start();
        }

        // A room with the given flag set and one service point "ช่อง 1"; its name is "ห้อง " + code.
        private string NewRoom(string flag, string category)
        {
            // Digits never starts with 0, so the code is always "R" plus exactly 7 digits, for
            // example "R5038172".
            string room = "R" + Digits(7);
            Room(room, category);
            // The flag is spliced in as a column name, not a parameter, so it must be a room
            // column such as finance_room, rx_room or dental_room.
            conn.PeldevioSqlCommand("UPDATE room SET " + flag + "=1 WHERE room_code=@p0;", room);
            // The "ช่อง 1" service point is the name Choose expects and the one the calls below
            // pass as the service name.
            new SharedServicePoint().InsertServicePoint(room, "ช่อง 1");
            return room;
        }

        // What a room screen does when its room is picked: find it by name, save it for this computer, list its service points.
        private void Choose(string room)
        {
            // The lookup by name works only because Room names every room "ห้อง " + code.
            Assert.Equal(room, new ApiRoom().GetRoomByRoomName("ห้อง " + room).RoomCode);
            new ApiClientService().UpdateRoomCode(computer, room);
            // Assert.Single also proves NewRoom added exactly one service point.
            Assert.Equal("ช่อง 1", Assert.Single(new ApiServicePoint().GetServiePointByRoomCode(room)).ServiceName);
        }

        // A waiting row of today in a finance or pharmacy queue table, sorted first among the waiting.
        private void Queue(string table, string vn, string hn, string room, string category, int qnumber)
        {
            // The table name is spliced in, so the same insert serves finance_queue,
            // pharmacy_queue, pharmacy_queue_genq and pharmacy_queue_pridafen. status_id 1 makes
            // the row waiting, and the '00:00:01' time puts it ahead of rows made at CURTIME().
            conn.PeldevioSqlCommand("INSERT INTO " + table + @"(vn,hn,room_code,category_name,qnumber,pname,fname,lname,sex,date,time,visit_time,status_id,status_open_vn)
                VALUES(@p0,@p1,@p2,@p3,@p4,'นาย','ทดสอบ','คิว','1',CURDATE(),'00:00:01',CURTIME(),1,1);", vn, hn, room, category, qnumber);
        }

        // The dental room "ทันตกรรม " + room of the room; returns its id.
        private string DentalRoom(string room)
        {
            // Insert returns "" when it succeeds; any other string is its error message and fails
            // the assert.
            Assert.Equal("", new SharedRoomDental().Insert(room, "ทันตกรรม " + room, ""));
            // A fresh room has exactly one dental room, so Single yields the id the dental queues
            // use.
            return Assert.Single(new SharedRoomDental().GetRoomDentals(room)).RoomDentalId;
        }

        [Fact]
        public void FinanceQueueCallsByQueueNumberAndHnWaitsAndFinishes()
        {
            // The category gets a letter prefix, so queue types are category + qnumber, for
            // example "F123456" with qnumber 1 gives "F1234561".
            string category = "F" + Digits(6), room = NewRoom("finance_room", category), vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7);
            Queue("finance_queue", vn1, Digits(7), room, category, 1);
            Queue("finance_queue", vn2, hn2, room, category, 2);

            Assert.Contains(new ApiRoom().GetFinanceRoom(), r => r.RoomName == "ห้อง " + room);
            Choose(room);
            ApiFinanceQueue api = new ApiFinanceQueue();
            // This runs the query again on every call, so each assert sees the list as it is after
            // the step before it.
            Func<string> list = () => string.Join(",", api.GetFinanceQueuesWaitAppByRoom(room).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "1:1," + category + "2:1", list());
            // false means the text is a queue type (category + unpadded qnumber), not an HN.
            string vn = api.GetFinanceQueueByHnOrQueue(category + "1", false).Vn;
            // The call moves vn1 from status 1 to 2; the next line checks exactly that.
            Assert.True(new ApiFinanceQueueCall().UpdateCallQueue(vn, room, "ช่อง 1").IsSuccessful);
            Assert.Equal("2", api.GetFinanceQueueByVn(vn1).StatusId);
            // Status 4 leaves the row in the waiting list, as the "1:4" entry on the list line
            // below shows.
            Assert.True(api.UpdateStatusId(vn1, "4").IsSuccessful);
            // ScanBarcodeFi: by HN, then by visit.
            SharedFinanceQueue scanned = api.GetFinanceQueueByVn(api.GetFinanceQueueByHnOrQueue(hn2, true).Vn);
            new ApiFinanceQueueCall().UpdateCallQueue(scanned.Vn, room, "ช่อง 1");
            Assert.Equal(category + "1:4," + category + "2:2", list());
            // The call row of vn2 keeps the service point it was called to. The "" second argument
            // still returns it.
            Assert.Equal("ช่อง 1", Assert.Single(new SharedFinanceQueueCall().GetQueueCallByRoomCode(room, ""), c => c.Vn == vn2).ServiceName);
            api.UpdateStatusId(vn1, "3");
            api.UpdateStatusId(vn2, "3");
            // Status 3 removes both rows, so the joined list is the empty string.
            Assert.Equal("", list());
        }

        [Fact]
        public void PharmacyQueueCallsByPaddedQueueNumberAndHnInTheRoomWaitsAndFinishes()
        {
            // Same flow as the finance test, but on pharmacy_queue and a room flagged rx_room.
            string category = "P" + Digits(6), room = NewRoom("rx_room", category), vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7);
            Queue("pharmacy_queue", vn1, Digits(7), room, category, 1);
            Queue("pharmacy_queue", vn2, hn2, room, category, 2);

            // SelectQueue opens PharmacyQueue itself unless PharmacySystem is 13 or 14.
            Assert.Equal("", new ApiSystemSetting().GetPharmacySystem());
            Assert.Contains(new ApiRoom().GetPharmacyRoom(), r => r.RoomName == "ห้อง " + room);
            Choose(room);
            ApiPharmacyQueue api = new ApiPharmacyQueue();
            // Only this test's category is kept, so rows of the room with other categories cannot
            // change the string.
            Func<string> list = () => string.Join(",", api.GetPharmacyQueuesByRoomCode(room).Where(q => q.CategoryName == category).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "1:1," + category + "2:1", list());
            // The lookup is scoped to the room: the same queue text under "R0" finds no row and Vn
            // stays null.
            Assert.Null(api.GetPharmacyQueueByHnOrQueue(category + "01", false, "R0").Vn);
            // The pharmacy lookup matches a two-digit padded number, so "01" finds qnumber 1,
            // whereas finance takes the unpadded "1".
            string vn = api.GetPharmacyQueueByHnOrQueue(category + "01", false, room).Vn;
            Assert.True(new ApiPharmacyQueueCall().UpdateCallQueue(vn, room, "ช่อง 1").IsSuccessful);
            Assert.Equal("2", api.GetPharmacyQueueByVn(vn1).StatusId);
            Assert.True(api.UpdateStatusId(vn1, "4").IsSuccessful);
            // ScanBarcodePharmacy: by HN in the room, then by visit.
            SharedPharmacyQueue scanned = api.GetPharmacyQueueByVn(api.GetPharmacyQueueByHnOrQueue(hn2, true, room).Vn);
            new ApiPharmacyQueueCall().UpdateCallQueue(scanned.Vn, room, "ช่อง 1");
            Assert.Equal(category + "1:4," + category + "2:2", list());
            // The call is checked straight in pharmacy_queue_call by visit and room, with no read
            // method involved.
            Assert.Equal("ช่อง 1", conn.PeldevioSelectField("SELECT c.service_name FROM pharmacy_queue_call c WHERE c.vn=@p0 AND c.room_code=@p1;", "service_name", vn2, room));
            api.UpdateStatusId(vn1, "3");
            api.UpdateStatusId(vn2, "3");
            Assert.Equal("", list());
        }

        [Fact]
        public void NkAndTelbeTiaListsShowTheChosenRoomsQueuesOnly()
        {
            // Two rooms share one category, so any room filtering seen in the lists comes from
            // room_code alone.
            string category = "N" + Digits(6), room1 = NewRoom("rx_room", category), room2 = NewRoom("rx_room", category), vn1 = Digits(12), vn2 = Digits(12);
            Queue("pharmacy_queue", vn1, Digits(7), room1, category, 1);
            Queue("pharmacy_queue", vn2, Digits(7), room2, category, 2);
            // TelbeTia's list joins the queue's run_queue to a pharmacy condition and that to the room's priority.
            conn.PeldevioSqlCommand("INSERT INTO pharmacy_condition(condition_name) VALUES(@p0);", category);
            string condition = conn.PeldevioSelectField("SELECT c.pharmacy_condition_id FROM pharmacy_condition c WHERE c.condition_name=@p0;", "pharmacy_condition_id", category);
            // Both rows get the same condition id as run_queue and status_pharmacy '1'; the
            // TelbeTia join needs both.
            conn.PeldevioSqlCommand("UPDATE pharmacy_queue SET run_queue=@p0,status_pharmacy='1' WHERE category_name=@p1;", condition, category);
            foreach (string room in new[] { room1, room2 })
            {
                // Each room gets its own priority_rx row with priority_color_id 5 and the
                // condition, so the join resolves for either room.
                conn.PeldevioSqlCommand("INSERT INTO priority_rx(priority_rx_id,priority_name,category_name,room_code,priority_color_id,pharmacy_condition_id) VALUES(1,'ปกติ',@p0,@p1,5,@p2);", category, room, condition);
            }

            ApiPharmacyQueue api = new ApiPharmacyQueue();
            // The Nk list of room1 holds only vn1's row, with queue type category + "1".
            Assert.Equal(category + "1", Assert.Single(api.GetPharmacyQueuesNkByRoomCode(room1)).QueueType);
            Assert.Equal(vn2, Assert.Single(api.GetPharmacyQueuesNkByRoomCode(room2)).Vn);
            SharedPharmacyQueue telbeTia = Assert.Single(api.GetPharmacyQueuesTelbeTiaByRoomCode(room2));
            // The TelbeTia row carries the condition name (inserted equal to the category) and the
            // color code "#FFFFFF" reached through priority_color_id 5.
            Assert.Equal(vn2 + ":" + category + ":#FFFFFF", telbeTia.Vn + ":" + telbeTia.ConditionName + ":" + telbeTia.ColorCode);
            Assert.Equal(vn1, Assert.Single(api.GetPharmacyQueuesTelbeTiaByRoomCode(room1)).Vn);
        }

        [Fact]
        public void PharmacyGenQueueListsTheRoomsTypesAndCallsWaitsAndFinishes()
        {
            string category = "G" + Digits(6), room = NewRoom("rx_room", category), vn = Digits(12), hn = Digits(7);
            // A gen-queue row with qnumber 5, so its queue type is category + "5".
            Queue("pharmacy_queue_genq", vn, hn, room, category, 5);
            // This priority_rx row has no condition; GetPriorityRxByPharmacyRoomCode returns it
            // for the room's type list.
            conn.PeldevioSqlCommand("INSERT INTO priority_rx(priority_rx_id,priority_name,category_name,room_code,priority_color_id) VALUES(1,'ปกติ',@p0,@p1,5);", category, room);

            Choose(room);
            Assert.Equal(category, Assert.Single(new ApiPriorityRx().GetPriorityRxByPharmacyRoomCode(room)).CategoryName);
            ApiPharmacyQueue api = new ApiPharmacyQueue();
            // The hn argument narrows the gen list; "" is passed further down to list every row of
            // the room.
            Assert.Equal(category + "5:1", string.Join(",", api.GetPharmacyGenQueuesByRoomCode(room, hn).Select(q => q.QueueType + ":" + q.StatusId)));
            Assert.Equal(vn, api.GetPharmacyGenQueueByHnOrQueue(category + "5", false).Vn);
            // Gen-queue calls go to pharmacy_queue_call_genq, not pharmacy_queue_call; the select
            // below reads that table.
            Assert.True(new ApiPharmacyQueueCall().UpdateCallGenQueue(vn, room, "ช่อง 1").IsSuccessful);
            Assert.Equal("2", api.GetPharmacyGenQueueByVn(vn).StatusId);
            Assert.Equal("ช่อง 1", conn.PeldevioSelectField("SELECT c.service_name FROM pharmacy_queue_call_genq c WHERE c.vn=@p0;", "service_name", vn));
            Assert.True(api.UpdateStatusIdGenq(vn, "4").IsSuccessful);
            // Status 4 keeps the row in the unfiltered gen list, while status 3 removes it.
            Assert.Contains(api.GetPharmacyGenQueuesByRoomCode(room, ""), q => q.Vn == vn && q.StatusId == "4");
            Assert.True(api.UpdateStatusIdGenq(vn, "3").IsSuccessful);
            Assert.DoesNotContain(api.GetPharmacyGenQueuesByRoomCode(room, ""), q => q.Vn == vn);
        }

        [Fact]
        public void PridafenCallFindsEachBoxByHnOrQueueNumberAndCallsItToTheCounter()
        {
            string category = "D" + Digits(6), room = NewRoom("rx_room", category), vn1 = Digits(12), vn2 = Digits(12), hn1 = Digits(7);
            // The pridafen rows use qnumbers 7 and 8, so the padded and unpadded lookups below can
            // be told apart.
            Queue("pharmacy_queue_pridafen", vn1, hn1, room, category, 7);
            Queue("pharmacy_queue_pridafen", vn2, Digits(7), room, category, 8);

            Assert.Contains(new ApiRoom().GetPharmacyRoom(), r => r.RoomName == "ห้อง " + room);
            Choose(room);
            ApiPharmacyPridafenQueue api = new ApiPharmacyPridafenQueue();
            Assert.Equal(vn1, api.GetPharmacyPridafenQueueByHnOrQueue(hn1, true).Vn);
            // Pridafen lookups pad to three digits: "008" finds qnumber 8.
            Assert.Equal(vn2, api.GetPharmacyPridafenQueueByHnOrQueue(category + "008", false).Vn);
            // Unpadded "9" matches nothing, and a miss comes back as an object whose Vn is null
            // rather than as null.
            Assert.Null(api.GetPharmacyPridafenQueueByHnOrQueue(category + "9", false).Vn);
            foreach (string vn in new[] { vn1, vn2 })
            {
                Assert.Equal(vn, api.GetPharmacyQueuePridafenByVn(vn).Vn);
                // Each visit is read by visit first and then called to the room's one service
                // point.
                Assert.True(new ApiPharmacyPridafenCall().UpdateCallQueue(vn, room, "ช่อง 1").IsSuccessful);
            }
            // GROUP_CONCAT ordered by qnumber gives "2,2" only if both rows reached status 2.
            Assert.Equal("2,2", conn.PeldevioSelectField("SELECT GROUP_CONCAT(q.status_id ORDER BY q.qnumber) AS s FROM pharmacy_queue_pridafen q WHERE q.vn IN(@p0,@p1);", "s", vn1, vn2));
            // Pridafen calls land in pharmacy_queue_call, the table plain pharmacy calls use, with
            // the unpadded qnumber: for example category + "8".
            Assert.Equal(category + "8 ช่อง 1", conn.PeldevioSelectField("SELECT CONCAT(c.category_name,c.qnumber,' ',c.service_name) AS c FROM pharmacy_queue_call c WHERE c.vn=@p0 AND c.room_code=@p1;", "c", vn2, room));
        }

        [Fact]
        public void DentalScreeningCallsWaitsSendsToADentalRoomAndFinishes()
        {
            string category = "S" + Digits(6), room = NewRoom("dental_room", category), vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7);
            // The dental screening list reads opd_queue rows that OpdQueue makes with status 1.
            OpdQueue(vn1, Digits(7), room, category, 1);
            OpdQueue(vn2, hn2, room, category, 2);
            string roomDentalId = DentalRoom(room);

            Assert.Contains(new ApiRoom().GetRoomDental(), r => r.RoomCode == room);
            // Unlike Choose, this screen saves the room code without first finding the room by
            // name.
            new ApiClientService().UpdateRoomCode(computer, room);
            Assert.Equal("ช่อง 1", Assert.Single(new ApiServicePoint().GetServiePointByRoomCode(room)).ServiceName);
            ApiOpdQueue api = new ApiOpdQueue();
            Func<string> list = () => string.Join(",", api.GetQueueDental(room).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "1:1," + category + "2:1", list());
            string vn = api.GetOpdQueueByHnOrQnumber(category + "1", room, false).Vn;
            // This OPD call takes an extra "0" argument before the service name, and after it vn1
            // is at status 2.
            Assert.True(new ApiOpdQueueCall().UpdateCallQueue(vn, room, "0", "ช่อง 1").IsSuccessful);
            Assert.Equal("2", api.GetOpdQueueByVnAndRoomCode(vn1, room).StatusId);
            Assert.True(api.UpdateStatusId(vn1, room, "4").IsSuccessful);
            // DentalSendQueue: the patient found by HN goes to the room's dental room and leaves the screening list.
            SharedOpdQueue send = api.GetOpdQueueByVnAndRoomCode(api.GetOpdQueueByHnOrQnumber(hn2, room, true).Vn, room);
            SharedRoomDental target = Assert.Single(new ApiRoomDental().GetRoomDentals(room));
            // Sending adds a dental queue row of the target dental room for vn2. The list below
            // shows vn2 has left the screening list.
            Assert.True(new ApiDentalQueue().PostInsertDentalQueue(send.Vn, target.RoomDentalId, room).IsSuccessful);
            Assert.Equal(category + "1:4", list());
            // The sent visit is now the only row in the diagnosis list of that dental room.
            Assert.Equal(vn2, Assert.Single(new ApiDentalQueue().GetDentalQueueDiag(roomDentalId)).Vn);
            Assert.True(api.UpdateStatusId(vn1, room, "3").IsSuccessful);
            Assert.Equal("", list());
        }

        [Fact]
        public void DentalDiagRoomIsRestoredForThisComputerAndCallsWaitsAndFinishes()
        {
            string category = "T" + Digits(6), room = NewRoom("dental_room", category), vn1 = Digits(12), vn2 = Digits(12), hn2 = Digits(7);
            OpdQueue(vn1, Digits(7), room, category, 1);
            OpdQueue(vn2, hn2, room, category, 2);
            string roomDentalId = DentalRoom(room), roomDentalName = "ทันตกรรม " + room;
            // Both visits are queued in the dental room directly through SharedDentalQueue,
            // without the screening screen.
            new SharedDentalQueue().Insert(vn1, roomDentalId, room);
            new SharedDentalQueue().Insert(vn2, roomDentalId, room);

            Assert.Contains(new ApiRoomDental().GetRoomDentalAll(), r => r.RoomDentalId == roomDentalId);
            ApiClientService client = new ApiClientService();
            // This screen saves the dental room id, not a room code, and reads back both the id
            // and the dental room's name.
            client.UpdateRoomCode(computer, roomDentalId);
            SharedClientService saved = client.GetClientServiceDentalByComputerName(computer);
            Assert.Equal(roomDentalId, saved.RoomDentalId);
            Assert.Equal(roomDentalName, saved.RoomName);
            ApiDentalQueue api = new ApiDentalQueue();
            Func<string> list = () => string.Join(",", api.GetDentalQueueDiag(roomDentalId).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal(category + "1:1," + category + "2:1", list());
            string vn = api.GetVnByHnOrQnumber(category + "1", roomDentalId, false).Vn;
            // The call's service name is the dental room name; the select below checks it in
            // dental_queue_call.
            Assert.True(new ApiDentalQueueCall().PostCallQueueDentalDiag(vn, roomDentalId, roomDentalName).IsSuccessful);
            Assert.Equal(roomDentalName, conn.PeldevioSelectField("SELECT c.service_name FROM dental_queue_call c WHERE c.vn=@p0;", "service_name", vn1));
            Assert.Equal("2", api.GetDentalQueueByVn(vn1).StatusId);
            Assert.True(api.PutUpdateStatusId(vn1, "4").IsSuccessful);
            // vn2 is found by HN and set to 3 without ever being called, and it leaves the list
            // all the same.
            Assert.True(api.PutUpdateStatusId(api.GetVnByHnOrQnumber(hn2, roomDentalId, true).Vn, "3").IsSuccessful);
            Assert.Equal(category + "1:4", list());
            // A board's missed queues of one room are counted for that room only.
            string template = Digits(6), otherRoom = Digits(6), vn3 = Digits(12);
            OpdQueue(vn3, Digits(7), room, category, 3);
            new SharedDentalQueue().Insert(vn3, otherRoom, room);
            // vn3 is called and missed (status 4) in otherRoom, so the same table holds a missed
            // queue outside roomDentalId.
            Assert.True(new ApiDentalQueueCall().PostCallQueueDentalDiag(vn3, otherRoom, roomDentalName).IsSuccessful);
            Assert.True(api.PutUpdateStatusId(vn3, "4").IsSuccessful);
            // The template links both dental ids, so the count below must filter by the room
            // passed in.
            conn.PeldevioSqlCommand("INSERT INTO dental_template_room(dental_template_id,room_dental_id) VALUES(@p0,@p1),(@p0,@p2);", template, roomDentalId, otherRoom);
            // Only vn1 is missed in roomDentalId, so the count is 1 even though vn3 is missed
            // under the same template.
            Assert.Equal(1, Assert.Single(new SharedDentalQueueCall().GetQueueOver(template, "", roomDentalId)).CountQueue);
        }

        [Fact]
        public void OtherQueueCallsATicketThenTheNextWhichFinishesTheFirstThenWaitsAndFinishes()
        {
            string room = "R" + Digits(7);
            Room(room, "O");
            // other_queue rows carry their own queue_type strings, and the service point lives in
            // other_service_point, not in the service point table NewRoom fills.
            conn.PeldevioSqlCommand(@"INSERT INTO other_queue(room_code,date,qnumber,queue_type,time,status_id) VALUES(@p0,CURDATE(),1,'O001',CURTIME(),1),(@p0,CURDATE(),2,'O002',CURTIME(),1);
                INSERT INTO other_service_point(room_code,service_name) VALUES(@p0,'โต๊ะ 1');", room);

            Assert.Contains(new ApiRoom().GetRoomAll(), r => r.RoomCode == room);
            new ApiClientService().UpdateRoomCode(computer, room);
            Assert.Equal("โต๊ะ 1", Assert.Single(new SharedOtherServicePoint().GetOtherServicePointsAll(room)).ServicePoint);
            ApiOtherQueue api = new ApiOtherQueue();
            ApiOtherQueueCall call = new ApiOtherQueueCall();
            Func<string> list = () => string.Join(",", api.GetOtherQueuesByRoomCode(room).Select(q => q.QueueType + ":" + q.StatusId));
            Assert.Equal("O001:1,O002:1", list());
            // The call names a qnumber ("1"), so O001 goes to 2 while O002 stays at 1.
            Assert.True(call.PostOtherQueueCallInsert(room, "1", "โต๊ะ 1").IsSuccessful);
            Assert.Equal("O001:2,O002:1", list());
            // Calling the next ticket finishes O001, which drops from the list, and calls O002.
            Assert.True(call.PostOtherQueueCallQueueNext(room, "โต๊ะ 1").IsSuccessful);
            Assert.Equal("O002:2", list());
            // Only O002's call remains in the room's call list after the next call.
            Assert.Equal("O002 โต๊ะ 1", string.Join(",", new SharedOtherQueueCall().GetOtherQueueCalls(room, "").Select(c => c.QueueType + " " + c.ServiceName)));
            // Status changes for other queues are keyed by room and qnumber, not by visit.
            Assert.True(api.PutOtherQueueUpdateStatus(room, "2", "4").IsSuccessful);
            Assert.Equal("O002:4", list());
            Assert.True(api.PutOtherQueueUpdateStatus(room, "2", "3").IsSuccessful);
            Assert.Equal("", list());
        }

        [Fact]
        public void HisLookUpsOverTheServiceReadThePatientsVisitRows()
        {
            string hn = Digits(7), cid = "1" + Digits(12), vn = Digits(12), pc = "C" + Digits(8), login = "u" + Digits(8);
            Patient(hn, cid);
            // One visit is spread over the HIS tables each look-up reads. Of its three item rows,
            // two have sub_type '1', and the count asserted below is 2. The computer name is
            // shared by vn_lock and onlineuser.
            conn.HisSqlCommand(@"INSERT INTO ovst(vn,hn,vstdate,vsttime) VALUES(@p0,@p1,CURDATE(),'08:00:00');
                INSERT INTO oapp(hn,vn,visit_vn,patient_visit,nextdate) VALUES(@p1,@p0,@p0,'Y',CURDATE());
                INSERT INTO opitemrece(vn,hn,sub_type,qty) VALUES(@p0,@p1,'1','2'),(@p0,@p1,'1','1'),(@p0,@p1,'2','1');
                INSERT INTO vn_stat(vn,hn) VALUES(@p0,@p1);
                INSERT INTO vn_lock(vn,lock_computer) VALUES(@p0,@p2);
                INSERT INTO onlineuser(kskloginname,servername) VALUES(@p3,@p2);
                INSERT INTO rx_operator(vn,login,call_pay) VALUES(@p0,@p3,'Y');", vn, hn, pc, login);

            Assert.Equal(cid, new ApiPatient().GetPatientByHn(hn).Cid);
            Assert.Equal(hn, new ApiPatient().GetSharedPatientByHnOrCid(cid).Hn);
            // ApiOvst is internal to SharedServiceClient.
            Type ovst = typeof(ApiPatient).Assembly.GetType("SharedServiceClient.His.ApiOvst", true);
            // CreateInstance with nonPublic true reaches a non-public constructor. Each method
            // takes one string and returns a SharedOvst.
            Func<string, string, SharedOvst> visit = (method, value) => (SharedOvst)ovst.GetMethod(method).Invoke(Activator.CreateInstance(ovst, true), new object[] { value });
            Assert.Equal(vn, visit("GetVnAscByHn", hn).Vn);
            Assert.Equal(hn, visit("GetOvstByVn", vn).Hn);
            Assert.Equal("08:00:00", visit("GetVnAllByHn", hn).VstTime);
            string oappId = new ApiOapp().GetOappByVn(vn).OappId;
            Assert.False(string.IsNullOrEmpty(oappId));
            Assert.Equal(oappId, new ApiOapp().GetSharedSlotOappByVn(vn).OappId);
            Assert.Equal(2, new ApiOpitemrece().GetCountMedByVn(vn));
            Assert.Equal(vn, new ApiVnStat().GetVnStatByVn(vn));
            Assert.Equal(vn, new ApiVnLock().GetVnByComputerName(pc));
            // 7 is the HN digit count read from the HIS system variables, which matches the
            // 7-digit HNs made here.
            Assert.Equal(7, new ApiSysVar().GetHnDigit());
            Assert.Equal(vn, new ApiRxOperator().GetVnCallQueueByComputerName(pc, "0").Vn);
            // The same call a second time returns no visit, so the first read changes the state of
            // the row it matched.
            Assert.Null(new ApiRxOperator().GetVnCallQueueByComputerName(pc, "0").Vn);
        }

        [Fact]
        public void ReportFormItemsComeFromTheServiceReportLinkOnly()
        {
            // The shipped link is saved first, so finally can put it back even if an assert fails.
            string shipped = conn.PeldevioSelectField("SELECT list FROM system_setting WHERE setting_name='service_report';", "list");
            try
            {
                conn.PeldevioSqlCommand("UPDATE system_setting SET list=@p0 WHERE setting_name='service_report';", "http://127.0.0.1:" + StandIn.Port);
                ApiFormItem report = new ApiFormItem();
                // With the link at StandIn, form design 1 yields five items over two pages.
                Assert.Equal(5, report.GetFormItemsByFormDesignId("1").Count);
                Assert.Equal(new[] { "1", "2" }, report.GetPageByFormDesignId("1").Select(i => i.Page));
                // The third argument selects the items: "660101080000" gives date and note, while
                // "1" gives a single item whose date format is dd/MM/yyyy.
                Assert.Equal(new[] { "date", "note" }, report.GetFormItemsByFormDesignIdAndPage("1", "2", "660101080000").Select(i => i.ItemName));
                Assert.Equal("dd/MM/yyyy", Assert.Single(report.GetFormItemsByFormDesignIdAndPage("1", "2", "1")).DayMonthYear);
                conn.PeldevioSqlCommand("UPDATE system_setting SET list=NULL WHERE setting_name='service_report';");
                // Once the link is NULL, the client throws Exception itself; Assert.Throws
                // requires that exact type, not a subclass.
                Assert.Throws<Exception>(() => new ApiFormItem().GetFormItemsByFormDesignId("1"));
            }
            finally
            {
                conn.PeldevioSqlCommand("UPDATE system_setting SET list=@p0 WHERE setting_name='service_report';", shipped);
            }
        }
    }
}
