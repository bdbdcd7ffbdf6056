/*
 * Stores per-user settings in peldevio_user_service: one row per user_id with room_code,
 * status_id, page_request, room_diag_id, room_template and alert_queue_er. Every setter except
 * UpdateAlertQueueEr first checks whether the user has a row. If not, it inserts a row holding
 * just its own column; if so, it updates that column in place, so the row is built up field by
 * field across calls. Most string values pass through EscapeSql before going into quoted literals.
 * GetPeldevioUserServiceByUserId reads the row back into a fresh instance.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedPeldevioUserService
    {
        /// <summary>
        /// GetPeldevioUserServiceByUserId stores its result table in this helper's dataSql field
        /// before reading it.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        string userId;
        string roomCode;
        string statusId;
        string pageRequest;
        string roomDiagId;
        string roomTemplate;
        bool alertQueueEr;

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        public string StatusId
        {
            get { return statusId; }
            set { statusId = value; }
        }

        public string PageRequest
        {
            get { return pageRequest; }
            set { pageRequest = value; }
        }

        public string RoomDiagId
        {
            get { return roomDiagId; }
            set { roomDiagId = value; }
        }

        public string RoomTemplate
        {
            get { return roomTemplate; }
            set { roomTemplate = value; }
        }

        public bool AlertQueueEr {
            get { return alertQueueEr; }
            set { alertQueueEr = value; }
        }

        #region Function/Procedure
        /// <summary>
        /// Returns a fresh instance. When the user has no row, its strings are null and
        /// AlertQueueEr is false. alert_queue_er must come back as a bool: any other value, DBNull
        /// included, makes the cast throw, and the catch logs it and returns the instance with the
        /// earlier fields already set.
        /// </summary>
        public SharedPeldevioUserService GetPeldevioUserServiceByUserId(string userId)
        {
            SharedPeldevioUserService userService = new SharedPeldevioUserService();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT n.* FROM peldevio_user_service n WHERE n.user_id='" + EscapeSql(userId) + "'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    userService.UserId = row["user_id"].ToString();
                    userService.RoomCode = row["room_code"].ToString();
                    userService.StatusId = row["status_id"].ToString();
                    userService.PageRequest = row["page_request"].ToString();
                    userService.RoomDiagId = row["room_diag_id"].ToString();
                    userService.RoomTemplate = row["room_template"].ToString();
                    userService.AlertQueueEr = (bool)row["alert_queue_er"];
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return userService;
        }

        /// <summary>
        /// Used only as an existence probe; an empty result means the user has no row.
        /// </summary>
        public string GetUserIdByUserId(string userId)
        {
            return conn.PeldevioSelectField("SELECT user_id FROM peldevio_user_service WHERE user_id='" + EscapeSql(userId) + "'; ", "user_id");
        }

        /// <summary>
        /// Decides between insert and update from the full row read rather than GetUserIdByUserId.
        /// An empty userId writes nothing.
        /// </summary>
        public void UpdatePageRequest(string userId, string page)
        {
            SharedPeldevioUserService userService = new SharedPeldevioUserService();
            userService = userService.GetPeldevioUserServiceByUserId(userId);
            if (string.IsNullOrEmpty(userService.UserId) && !string.IsNullOrEmpty(userId))
            {
                conn.PeldevioSqlCommand("INSERT INTO peldevio_user_service(user_id,page_request) VALUES('" + EscapeSql(userId) + "','" + EscapeSql(page) + "');");
            }
            else if (!string.IsNullOrEmpty(userService.UserId) && !string.IsNullOrEmpty(userId))
            {
                conn.PeldevioSqlCommand("UPDATE peldevio_user_service SET page_request='" + EscapeSql(page) + "' WHERE user_id='" + EscapeSql(userId) + "';");
            }
        }

        public void UpdateUserServiceByRoomCode(string userId, string roomCode)
        {
            if (string.IsNullOrEmpty(GetUserIdByUserId(userId)))
            {
                conn.PeldevioSqlCommand("INSERT INTO peldevio_user_service(user_id,room_code) VALUES('" + EscapeSql(userId) + "','" + EscapeSql(roomCode) + "');");
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE peldevio_user_service SET room_code='" + EscapeSql(roomCode) + "' WHERE user_id='" + EscapeSql(userId) + "'; ");
            }
        }

        /// <summary>
        /// An empty or null statusId is stored as "0".
        /// </summary>
        public void UpdateServiceByStatusId(string userId, string statusId)
        {
            string userid = GetUserIdByUserId(userId);
            if (string.IsNullOrEmpty(statusId))
            {
                statusId = "0";
            }
            if (string.IsNullOrEmpty(userid))
            {
                conn.PeldevioSqlCommand("INSERT INTO peldevio_user_service(user_id,status_id) VALUES('" + EscapeSql(userId) + "','" + EscapeSql(statusId) + "');");
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE peldevio_user_service SET status_id='" + EscapeSql(statusId) + "' WHERE user_id='" + EscapeSql(userId) + "'; ");
            }
        }

        /// <summary>
        /// roomDiagId passes through conn.ReplaceInsertIntNull and is written unquoted in both the
        /// insert and the update.
        /// </summary>
        public void UpdateRoomDiag(string userId, string roomDiagId)
        {
            string userid = GetUserIdByUserId(userId);
            if (string.IsNullOrEmpty(statusId))
            {
                statusId = "0";
            }
            if (string.IsNullOrEmpty(userid))
            {
                conn.PeldevioSqlCommand("INSERT INTO peldevio_user_service(user_id,room_diag_id) VALUES(" + userId + "," + conn.ReplaceInsertIntNull(roomDiagId) + ");");
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE peldevio_user_service SET room_diag_id=" + conn.ReplaceInsertIntNull(roomDiagId) + " WHERE user_id='" + EscapeSql(userId) + "'; ");
            }
        }

        public void UpdateUserServiceByRoomTemplate(string userId, string roomTemplate)
        {
            if (string.IsNullOrEmpty(GetUserIdByUserId(userId)))
            {
                conn.PeldevioSqlCommand("INSERT INTO peldevio_user_service(user_id,room_template) VALUES('" + EscapeSql(userId) + "','" + EscapeSql(roomTemplate) + "');");
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE peldevio_user_service SET room_template='" + EscapeSql(roomTemplate) + "' WHERE user_id='" + EscapeSql(userId) + "'; ");
            }
        }

        /// <summary>
        /// Only updates, so a user with no row still has none afterwards. The bool is interpolated
        /// as C# formats it, True or False, which MySQL reads as its boolean literals.
        /// </summary>
        public void UpdateAlertQueueEr(string userId, bool status) {
            conn.PeldevioSqlCommand($"UPDATE `peldevio_user_service` SET `alert_queue_er` = {status} WHERE `user_id` ='{EscapeSql(userId)}';");
        }


        /// <summary>
        /// Backslashes are doubled before single quotes, so "it's" becomes "it''s" and "a\" becomes
        /// "a\\". A null value is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null) return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        #endregion
    }
}
