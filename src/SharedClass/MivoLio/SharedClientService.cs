/*
 * Holds and stores the settings of one client computer: its room, service name, queue system,
 * template, diagnosis room, queue limit and whether it searches by HN. All of these live in one
 * client_service row per computer name. The read methods join that row to the room and template
 * tables to fill in the display names. The dental variant then replaces the room fields with the
 * dental room. Each UpdateX method writes one column through a single upsert, so a computer gets
 * its row the first time it saves any setting.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedClientService
    {
        /// <summary>
        /// Each instance opens its own connections through this helper, and dataSql on it is
        /// overwritten by every query.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        private string computerName;
        private string roomCode;
        private string roomName;
        private string roomDentalId;
        private string roomDiagId;
        private string roomDiagName;
        private string serviceName;
        private string systemName;
        private string templateServiceId;
        private string templateName;
        private string limitQueue;
        private bool useHn;

        public string ComputerName { get => computerName; set => computerName = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string RoomName { get => roomName; set => roomName = value; }
        public string RoomDentalId { get => roomDentalId; set => roomDentalId = value; }
        public string RoomDiagId { get => roomDiagId; set => roomDiagId = value; }
        public string RoomDiagName { get => roomDiagName; set => roomDiagName = value; }
        public string ServiceName { get => serviceName; set => serviceName = value; }
        public string SystemName { get => systemName; set => systemName = value; }
        public string TemplateServiceId { get => templateServiceId; set => templateServiceId = value; }
        public string TemplateName { get => templateName; set => templateName = value; }
        public string LimitQueue { get => limitQueue; set => limitQueue = value; }
        public bool UseHn { get => useHn; set => useHn = value; }

        /// <summary>
        /// Returns a new object and never this one. A computer with no row, or a failed query,
        /// gives an object with null strings and UseHn false. Errors are only logged.
        /// </summary>
        public SharedClientService GetSharedClientServiceByComputerName(string computerName)
        {
            SharedClientService data = new SharedClientService();
            try
            {
                // The LEFT JOINs keep the client row even when a referenced room, queue system,
                // template or diagnosis room is missing. The names it cannot find come back as
                // empty strings, because DBNull.ToString() is "".
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT c.*,r.room_name,s.system_name,t.template_name,d.room_name AS room_diag_name
                    FROM client_service c
                    LEFT JOIN room r ON r.room_code=c.room_code
                    LEFT JOIN system_queue s ON s.system_queue_id=c.system_queue_id
                    LEFT JOIN template_service t ON t.template_service_id=c.template_service_id
                    LEFT JOIN room_diag d ON d.room_diag_id=c.room_diag_id
                    WHERE c.computer_name=@p0;", computerName);
                // computer_name is matched by equality, so at most one row is expected. If more
                // match, the last row's values win.
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    data.ComputerName = r["computer_name"].ToString();
                    data.RoomCode = r["room_code"].ToString();
                    data.RoomName = r["room_name"].ToString();
                    data.ServiceName = r["service_name"].ToString();
                    data.SystemName = r["system_name"].ToString();
                    data.TemplateServiceId = r["template_service_id"].ToString();
                    data.TemplateName = r["template_name"].ToString();
                    data.RoomDiagId = r["room_diag_id"].ToString();
                    data.RoomDiagName = r["room_diag_name"].ToString();
                    data.LimitQueue = r["limit_queue"].ToString();
                    // Only the text "1" counts as true. For example, a stored 0, a NULL or a
                    // missing row all give false.
                    data.UseHn = r["use_hn"].ToString() == "1";
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return data;
        }

        public SharedClientService GetClientServiceByComputerName(string computerName)
        {
            // Same result as GetSharedClientServiceByComputerName.
            return GetSharedClientServiceByComputerName(computerName);
        }

        /// <summary>
        /// The dental screen saves the dental room id as the room code of the computer.
        /// </summary>
        public SharedClientService GetClientServiceDentalByComputerName(string computerName)
        {
            SharedClientService data = GetSharedClientServiceByComputerName(computerName);
            // The stored room code is passed as the dental room key. The dental lookup's
            // RoomDentalId and RoomName then overwrite the values read from the join.
            SharedRoomDental sharedRoomDental = new SharedRoomDental().GetRoomDentalId(data.RoomCode);
            data.RoomDentalId = sharedRoomDental.RoomDentalId;
            data.RoomName = sharedRoomDental.RoomName;
            return data;
        }

        public void UpdateRoomCode(string computerName, string roomCode)
        {
            Update(computerName, "room_code", roomCode);
        }

        public void UpdateServiceName(string computerName, string serviceName)
        {
            Update(computerName, "service_name", serviceName);
        }

        public void UpdateServiceQueueId(string computerName, string serviceQueueId)
        {
            Update(computerName, "system_queue_id", serviceQueueId);
        }

        public void UpdateTemplateServiceId(string computerName, string templateServiceId)
        {
            Update(computerName, "template_service_id", templateServiceId);
        }

        public void UpdateRoomDiagId(string computerName, string roomDiagId)
        {
            Update(computerName, "room_diag_id", roomDiagId);
        }

        public void UpdateUseHn(string computerName, bool useHn)
        {
            // use_hn is stored as 1 or 0, which GetSharedClientServiceByComputerName reads back by
            // comparing with "1".
            Update(computerName, "use_hn", useHn ? 1 : 0);
        }

        public void UpdateLimitQueue(string computerName, int limitQueue)
        {
            Update(computerName, "limit_queue", limitQueue);
        }

        /// <summary>
        /// A computer without a row gets one, so its first choice is kept.
        /// </summary>
        private void Update(string computerName, string column, object value)
        {
            try
            {
                // The column name is put into the text because SQL parameters cannot name columns.
                // Here it is always one of the fixed names passed by the UpdateX methods. When the
                // insert collides with an existing key, MySQL runs the UPDATE part instead, which
                // sets only that column and leaves the others as they are.
                this.conn.PeldevioSqlCommand("INSERT INTO client_service(computer_name," + column + ") VALUES(@p0,@p1) ON DUPLICATE KEY UPDATE " + column + "=@p1;", computerName, value);
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
                // The exception is logged in full and then rethrown as a plain Exception that
                // carries only the message. Callers lose the original type and stack trace, which
                // survive only in the log.
                throw new Exception(ex.Message);
            }
        }
    }
}
