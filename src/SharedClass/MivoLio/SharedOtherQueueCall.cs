/*
 * Records and reads the calls that service points make on other_queue numbers, one
 * other_queue_call row per call. Insert, reached directly or through CallQueueNext, closes the
 * service point's previous number with status '3'. It then marks the called number '2' and
 * replaces any earlier call row for that number. GetOtherQueueCalls lists only calls whose queue
 * row still has status '2', while GetSound steps through call ids one at a time after the last one
 * announced.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOtherQueueCall
    {
        private SharedConnectData conn = new SharedConnectData();
        private string queueType;
        private string serviceName;
        private string otherQueueCallId;
        private string soundService;
        private string roomCode;
        private string qnumber;

        public string QueueType { get => queueType ; set => queueType = value ; }
        public string ServiceName { get => serviceName ; set => serviceName = value ; }
        public string OtherQueueCallId { get => otherQueueCallId ; set => otherQueueCallId = value ; }
        public string SoundService { get => soundService ; set => soundService = value ; }
        public string RoomCode { get => roomCode ; set => roomCode = value ; }
        public string Qnumber { get => qnumber ; set => qnumber = value ; }

        /// <summary>
        /// Returns up to five of today's calls, newest id first, for numbers still at status '2'.
        /// When the caller passes the last id it showed, the list is capped at the next such id
        /// after it, so each request advances one call. For example, last shown 40 with a next call
        /// of 42 lists calls up to 42. With no id, or nothing newer, the newest five are returned.
        /// </summary>
        public System.Collections.Generic.List<SharedOtherQueueCall> GetOtherQueueCalls(string roomCode, string _otherQueueCallId)
        {
            System.Collections.Generic.List<SharedOtherQueueCall> list = new System.Collections.Generic.List<SharedOtherQueueCall>();
            try
            {
                string strOtherQueueCallId = "";
                if (!string.IsNullOrEmpty(_otherQueueCallId))
                {
                    string _queueCallId = conn.PeldevioSelectField(@"SELECT c.other_queue_call_id 
                        FROM other_queue_call c 
                        INNER JOIN other_queue q ON q.qnumber=c.qnumber AND q.room_code=c.room_code AND q.status_id='2' AND q.date=CURDATE()
                        WHERE c.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND c.date=CURDATE() AND c.other_queue_call_id > '" + conn.ReplaceStringToSql(_otherQueueCallId) + @"'
                        ORDER BY c.other_queue_call_id LIMIT 1;", "other_queue_call_id");
                    if (!string.IsNullOrEmpty(_queueCallId))
                    {
                        strOtherQueueCallId = " AND c.other_queue_call_id <='" + _queueCallId + "' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.* 
                    FROM other_queue_call c 
                    INNER JOIN other_queue q ON q.qnumber=c.qnumber AND q.room_code=c.room_code AND q.status_id='2' AND q.date=CURDATE()
                    WHERE c.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND c.date=CURDATE() " + strOtherQueueCallId + @"
                    ORDER BY c.other_queue_call_id DESC LIMIT 5;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedOtherQueueCall
                    {
                        OtherQueueCallId = row["other_queue_call_id"].ToString(),
                        QueueType = row["queue_type"].ToString(),
                        ServiceName = row["service_name"].ToString(),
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
        /// Finds the number this service point called most recently today that still has status
        /// '2'; the result is empty when there is none.
        /// </summary>
        private string GetQueueCallOld(string roomCode, string serviceName)
        {
            return conn.PeldevioSelectField(@"SELECT c.qnumber 
                FROM other_queue_call c 
                INNER JOIN other_queue q ON q.qnumber=c.qnumber AND q.room_code=c.room_code AND q.date=CURDATE() AND q.status_id='2'
                WHERE c.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND c.service_name='" + conn.ReplaceStringToSql(serviceName) + @"' AND c.date=CURDATE() 
                ORDER BY c.other_queue_call_id DESC LIMIT 1;", "qnumber");
        }

        /// <summary>
        /// Returns one call together with its room's sound_service. Given the last announced id, it
        /// picks the first call id above it today at any status; e.g. 40 with calls 41 and 43 gives
        /// 41. Without an id, or when nothing is newer, it returns today's latest call. No call
        /// today leaves all fields null.
        /// </summary>
        public SharedOtherQueueCall GetSound(string roomCode, string _otherIdOld)
        {
            SharedOtherQueueCall data = new SharedOtherQueueCall();
            try
            {
                string strOtherIdOld = "";
                if (!string.IsNullOrEmpty(_otherIdOld))
                {
                    string otherQueueCallId = conn.PeldevioSelectField(@"SELECT c.other_queue_call_id
                        FROM other_queue_call c 
                        WHERE c.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND c.date=CURDATE() AND c.other_queue_call_id > '" + conn.ReplaceStringToSql(_otherIdOld) + @"'
                        ORDER BY c.other_queue_call_id LIMIT 1; ", "other_queue_call_id");
                    if (!string.IsNullOrEmpty(otherQueueCallId))
                    {
                        strOtherIdOld = " AND c.other_queue_call_id='" + otherQueueCallId + "' ";
                    }
                }

                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.* ,r.sound_service
                    FROM other_queue_call c 
                    INNER JOIN other_room r ON r.room_code=c.room_code
                    WHERE c.room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND c.date=CURDATE() " + strOtherIdOld + @"
                    ORDER BY c.other_queue_call_id DESC LIMIT 1;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.OtherQueueCallId = row["other_queue_call_id"].ToString();
                    data.QueueType = row["queue_type"].ToString();
                    data.ServiceName = row["service_name"].ToString();
                    data.SoundService = row["sound_service"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Calls a number at a service point. Room, number and service name are required; queueType
        /// may be empty.
        /// </summary>
        public void Insert(string roomCode, string qnumber, string queueType, string serviceName)
        {
            try
            {
                if (string.IsNullOrEmpty(roomCode))
                {
                    throw new Exception("room_code null");
                }
                if (string.IsNullOrEmpty(qnumber))
                {
                    throw new Exception("qnumber null");
                }
                if (string.IsNullOrEmpty(serviceName))
                {
                    throw new Exception("serviceName null");
                }

                SharedOtherQueue sharedOtherQueue = new SharedOtherQueue();
                // The previous number is looked up before the new one is set to '2'. Re-calling
                // the same number still works: it is first set to '3' and then back to '2'.
                string qnumberOld = GetQueueCallOld(roomCode, serviceName);
                if (!string.IsNullOrEmpty(qnumberOld))
                {
                    sharedOtherQueue.UpdateStatus(roomCode, qnumberOld, "3");
                }
                sharedOtherQueue.UpdateStatus(roomCode, qnumber, "2");

                // Removes earlier call rows for this room and number (except id '0') before
                // inserting, so each number keeps a single call row.
                conn.PeldevioSqlCommand(@"
                        DELETE FROM other_queue_call WHERE room_code='" + conn.ReplaceStringToSql(roomCode) + @"' AND qnumber='" + conn.ReplaceStringToSql(qnumber) + @"' AND other_queue_call_id <>'0';
                        INSERT INTO other_queue_call(room_code,qnumber,queue_type,service_name,date,time) VALUES(
                        '" + conn.ReplaceStringToSql(roomCode) + @"',
                        '" + conn.ReplaceStringToSql(qnumber) + @"',
                        '" + conn.ReplaceStringToSql(queueType) + @"',
                        '" + conn.ReplaceStringToSql(serviceName) + @"',
                        CURDATE(),
                        CURTIME()
                        );");
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.Message);
                // Errors are logged by message and rethrown, so callers still see validation
                // failures.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Calls the room's lowest waiting number at this service point. When nothing has status
        /// '1' today, it does nothing.
        /// </summary>
        public void CallQueueNext(string roomCode, string serviceName)
        {
            SharedOtherQueue sharedOtherQueue = new SharedOtherQueue();
            sharedOtherQueue = sharedOtherQueue.GetQueueNext(roomCode);
            if (!string.IsNullOrEmpty(sharedOtherQueue.Qnumber))
            {
                Insert(sharedOtherQueue.RoomCode, sharedOtherQueue.Qnumber, sharedOtherQueue.QueueType, serviceName);
            }
        }
    }
}
