/*
 * Manages the per-room, per-day numbered queue in the other_queue table. Kiosks draw numbers from
 * it, boards list waiting and set-aside rows, and staff screens look up, search and change row
 * statuses. InsertQueue resolves the kiosk's room through SharedOtherKiosk and SharedOtherRoom,
 * takes the next number from GenQueue, and pads it with GetFormatQnumber behind the room's
 * category name. It then retries the insert until it claims a number no other row holds. Reads and
 * status updates match only today's rows (date = CURDATE()), so numbering restarts each day and
 * DeleteAll purges older days.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOtherQueue
    {
        /// <summary>
        /// Each instance has its own connection helper. Methods that load rows overwrite its
        /// dataSql, so rows are copied into new objects before the next query on the same instance.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private string roomCode;
        private string roomName;
        private string qnumber;
        private string queueType;
        private string statusId;
        private string statusName;
        private string cssColor;
        /// <summary>
        /// Holds today's total of status '4' rows for the room as text. GetQueueOver copies the
        /// same value onto every item it returns.
        /// </summary>
        private string countQueueOver;

        public string RoomCode { get => roomCode ; set => roomCode = value ; }
        public string Qnumber { get => qnumber ; set => qnumber = value ; }
        public string QueueType { get => queueType ; set => queueType = value ; }
        public string StatusId { get => statusId ; set => statusId = value ; }
        public string StatusName { get => statusName ; set => statusName = value ; }
        public string CssColor { get => cssColor ; set => cssColor = value ; }
        public string CountQueueOver { get => countQueueOver ; set => countQueueOver = value ; }
        public string RoomName { get => roomName ; set => roomName = value ; }

        /// <summary>
        /// Lists today's rows for a room with their status name and CSS colour, lowest number
        /// first, capped at this computer's LimitQueue setting. By default status '3' rows are
        /// hidden, and statusId "3" shows only them. A non-empty search replaces both filters with
        /// a LIKE match on queue_type.
        /// </summary>
        public System.Collections.Generic.List<SharedOtherQueue> GetOtherQueuesByRoomCode(string roomCode, string search, string statusId)
        {
            System.Collections.Generic.List<SharedOtherQueue> list = new System.Collections.Generic.List<SharedOtherQueue>();
            try
            {
                SharedClientService shareServiceClient = new SharedClientService();
                shareServiceClient = shareServiceClient.GetSharedClientServiceByComputerName(conn.ComputerName());
                // An empty LimitQueue falls back to 30; any other value is placed directly in the
                // LIMIT clause.
                string limit = string.IsNullOrEmpty(shareServiceClient.LimitQueue) ? "30" : shareServiceClient.LimitQueue;
                string strStatus = " AND q.status_id NOT IN('3') ";
                if (statusId == "3")
                {
                    strStatus = " AND q.status_id IN('3') ";
                }

                string strSearch = "";
                if (!string.IsNullOrEmpty(search))
                {
                    strSearch = " AND q.queue_type LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                    // Clearing the status filter here makes a search span all statuses, even when
                    // statusId is "3".
                    strStatus = "";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,s.status_name,s.css_color
                    FROM other_queue q 
                    INNER JOIN service_status s ON s.status_id=q.status_id
                    WHERE q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.date=CURDATE() " + strSearch + @" " + strStatus + @"
                    ORDER BY q.qnumber LIMIT " + limit + "; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOtherQueue
                    {
                        RoomCode = row["room_code"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = row["queue_type"].ToString(),
                        StatusId = row["status_id"].ToString(),
                        StatusName = row["status_name"].ToString(),
                        CssColor = row["css_color"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a new Exception carrying only the original message, so
                // callers see the text but not the inner exception.
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Returns one more than today's highest number in the room, or 1 when the room has no rows
        /// today; e.g. numbers 1 to 12 taken gives 13. Nothing is reserved here, so InsertQueue
        /// re-checks the number as it inserts.
        /// </summary>
        private string GenQueue(string roomCode)
        {
            return conn.PeldevioSelectField(@"SELECT COALESCE(MAX(q.qnumber + 1),1) AS cc 
                FROM other_queue q 
                WHERE q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.date=CURDATE();", "cc");
        }

        /// <summary>
        /// Left-pads qnumber with zeros up to queueLenght digits, treating an empty length as 1.
        /// For example, "7" with length "3" differs by 2 and becomes "007". A difference of zero, a
        /// negative difference (the number is already longer) or one above 10 leaves the number
        /// unchanged. An empty qnumber is returned as given.
        /// </summary>
        private string GetFormatQnumber(string qnumber, string queueLenght)
        {
            try
            {
                if (!string.IsNullOrEmpty(qnumber))
                {
                    if (string.IsNullOrEmpty(queueLenght))
                    {
                        queueLenght = "1";
                    }

                    int _queueLenght = int.Parse(queueLenght);
                    switch (_queueLenght - qnumber.Length)
                    {
                        case 1:
                            qnumber = "0" + qnumber;
                            break;
                        case 2:
                            qnumber = "00" + qnumber;
                            break;
                        case 3:
                            qnumber = "000" + qnumber;
                            break;
                        case 4:
                            qnumber = "0000" + qnumber;
                            break;
                        case 5:
                            qnumber = "00000" + qnumber;
                            break;
                        case 6:
                            qnumber = "000000" + qnumber;
                            break;
                        case 7:
                            qnumber = "0000000" + qnumber;
                            break;
                        case 8:
                            qnumber = "00000000" + qnumber;
                            break;
                        case 9:
                            qnumber = "000000000" + qnumber;
                            break;
                        case 10:
                            qnumber = "0000000000" + qnumber;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A non-numeric length makes int.Parse throw; the error is logged and the unpadded
                // number is returned.
                conn.WriteLog(ex.ToString());
            }
            return qnumber;
        }

        /// <summary>
        /// Returns up to 10 of today's status '1' rows for the room, lowest number first, filling
        /// only RoomCode and QueueType. A database error is logged and the list built so far is
        /// returned.
        /// </summary>
        public System.Collections.Generic.List<SharedOtherQueue> GetQueueWaitBoardQueue(string roomCode)
        {
            System.Collections.Generic.List<SharedOtherQueue> list = new System.Collections.Generic.List<SharedOtherQueue>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM other_queue q 
                    WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.status_id='1' 
                    ORDER BY q.qnumber LIMIT 10;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOtherQueue
                    {
                        RoomCode = row["room_code"].ToString(),
                        QueueType = row["queue_type"].ToString(),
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
        /// Loads today's row for the room and number, joined to the room table for room_name. If
        /// several rows match, the last one wins. With no match or a failed query, the returned
        /// object keeps null fields.
        /// </summary>
        public SharedOtherQueue GetDataPrint(string roomCode, string qnumber)
        {
            SharedOtherQueue data = new SharedOtherQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* ,r.room_name
                    FROM other_queue q 
                    INNER JOIN room r ON r.room_code=q.room_code
                    WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.qnumber='" + conn.ReplaceStringToSql(qnumber) + @"';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.RoomCode = row["room_code"].ToString();
                    data.RoomName = row["room_name"].ToString();
                    data.QueueType = row["queue_type"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns up to three of today's status '4' rows for the room, lowest number first,
        /// starting at _queueOld when one is given. The count query ignores _queueOld, so the total
        /// covers all of today's status '4' rows.
        /// </summary>
        public System.Collections.Generic.List<SharedOtherQueue> GetQueueOver(string roomCode, string _queueOld)
        {
            System.Collections.Generic.List<SharedOtherQueue> list = new System.Collections.Generic.List<SharedOtherQueue>();
            try
            {
                string strCountOver = conn.PeldevioSelectField(@"
                    SELECT COUNT(*) AS cc
                    FROM other_queue q 
                    WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.status_id='4';", "cc");
                string sql_queue_old = "";
                if (!string.IsNullOrEmpty(_queueOld))
                {
                    sql_queue_old = " AND q.qnumber >='" + conn.ReplaceStringToSql(_queueOld) + "' ";
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM other_queue q 
                    WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.status_id='4' " + sql_queue_old + @"
                    ORDER BY q.qnumber LIMIT 3;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOtherQueue
                    {
                        RoomCode = row["room_code"].ToString(),
                        Qnumber = row["qnumber"].ToString(),
                        QueueType = row["queue_type"].ToString(),
                        CountQueueOver = strCountOver,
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
        /// Fetches today's row for the exact room and number. A missing row yields an object with
        /// null fields, which callers can detect through Qnumber.
        /// </summary>
        public SharedOtherQueue GetQueueByQunmber(string roomCode, string qnumber)
        {
            SharedOtherQueue data = new SharedOtherQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT q.* 
                    FROM other_queue q 
                    WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.qnumber='" + conn.ReplaceStringToSql(qnumber) + @"';
                    ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.RoomCode = row["room_code"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                    data.QueueType = row["queue_type"].ToString();
                    data.StatusId = row["status_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Picks today's lowest-numbered status '1' row in the room. CallQueueNext treats a null or
        /// empty Qnumber here as nothing waiting.
        /// </summary>
        public SharedOtherQueue GetQueueNext(string roomCode)
        {
            SharedOtherQueue data = new SharedOtherQueue();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT q.* 
                    FROM other_queue q 
                    WHERE q.date=CURDATE() AND q.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND q.status_id='1'
                    ORDER BY q.qnumber LIMIT 1;
                    ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.RoomCode = row["room_code"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                    data.QueueType = row["queue_type"].ToString();
                    data.StatusId = row["status_id"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Issues a new number for the kiosk identified by computerName and returns the display
        /// text, category name plus padded number. A kiosk with no room code raises an exception,
        /// and any failure is rethrown carrying only its message.
        /// </summary>
        public string InsertQueue(string computerName)
        {
            string queueType = "";
            try
            {
                SharedOtherKiosk sharedOtherKiosk = new SharedOtherKiosk();
                sharedOtherKiosk = sharedOtherKiosk.GetOtherKioskByComputerName(computerName);
                if (!string.IsNullOrEmpty(sharedOtherKiosk.RoomCode))
                {
                    SharedOtherRoom sharedOtherRoom = new SharedOtherRoom();
                    sharedOtherRoom = sharedOtherRoom.GetOtherRoom(sharedOtherKiosk.RoomCode);

                    string qnumber = "";
                    string _queueType = "";
                    string inserted = "0";
                    // The insert succeeds only if no row exists for this room, day and number;
                    // ROW_COUNT() then reports 1. When another kiosk has just taken the number,
                    // the count is "0" and the loop draws a fresh number. The loop repeats only
                    // while the returned text is exactly "0".
                    while (inserted == "0")
                    {
                        qnumber = GenQueue(sharedOtherKiosk.RoomCode);
                        // For example, category "A", number "5" and room length "3" give "A005".
                        _queueType = sharedOtherRoom.CategoryName + GetFormatQnumber(qnumber, sharedOtherRoom.QueueLenght);
                        inserted = conn.PeldevioSelectField(@"INSERT INTO other_queue(room_code, date, qnumber, queue_type, time, status_id) SELECT
                        '" + conn.ReplaceStringToSql(sharedOtherKiosk.RoomCode) + @"',
                        CURDATE(),
                        " + qnumber + @",
                        '" + conn.ReplaceStringToSql(_queueType) + @"',
                        CURTIME(),
                        1 FROM DUAL WHERE NOT EXISTS(SELECT 1 FROM other_queue q
                        WHERE q.room_code='" + conn.ReplaceStringToSql(sharedOtherKiosk.RoomCode) + @"' AND q.date=CURDATE() AND q.qnumber=" + qnumber + @");
                        SELECT ROW_COUNT() AS cc;", "cc");
                    }

                    SharedOtherKiosk kiosk = new SharedOtherKiosk();
                    // Runs after the loop, so the kiosk is updated with the number that was
                    // actually inserted.
                    kiosk.UpdateQnumber(computerName, sharedOtherKiosk.RoomCode, qnumber);

                    queueType = _queueType;

                }
                else
                {
                    throw new Exception("ไม่พบรหัสห้อง");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return queueType;
        }

        /// <summary>
        /// Changes the status of today's matching row only; when no row matches, nothing is
        /// reported.
        /// </summary>
        public void UpdateStatus(string roomCode, string qnumber, string statusId)
        {
            conn.PeldevioSqlCommand(@"UPDATE other_queue SET 
                status_id='" + conn.ReplaceStringToSql(statusId) + @"' 
                WHERE room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND qnumber='" + conn.ReplaceStringToSql(qnumber) + @"' AND date=CURDATE();");
        }

        /// <summary>
        /// Purges every row whose date is not today from both tables. In other_queue_call, the row
        /// with id '0' is kept.
        /// </summary>
        public void DeleteAll()
        {
            conn.PeldevioSqlCommand(@"
                DELETE FROM other_queue WHERE date!=CURDATE();
                DELETE FROM other_queue_call WHERE date!=CURDATE() AND other_queue_call_id <>'0'; ");
        }
    }
}
