/*
 * Maintains the duration table, where each row holds a start time, an end time and a queue limit
 * for a room code. The reads return SharedDuration objects built from rows. InsertDuration inserts
 * or updates depending on whether an id is given, and Deleteduration removes a row by id. Read
 * failures are logged and give empty results, while InsertDuration logs its failures and rethrows
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedDuration
    {
        SharedConnectData conn = new SharedConnectData();
        private string durationId;
        private string time_Start;
        private string time_End;
        private string limitQueue;
        private string roomCode;
        
        public string DurationId
        {
            get
            {
                return durationId;
            }

            set
            {
                durationId = value;
            }
        }

        public string Time_Start
        {
            get
            {
                return time_Start;
            }

            set
            {
                time_Start = value;
            }
        }

        public string Time_End
        {
            get
            {
                return time_End;
            }

            set
            {
                time_End = value;
            }
        }

        public string LimitQueue
        {
            get
            {
                return limitQueue;
            }

            set
            {
                limitQueue = value;
            }
        }

        public string RoomCode
        {
            get
            {
                return roomCode;
            }

            set
            {
                roomCode = value;
            }
        }

        /// <summary>
        /// Returns a new object. If nothing matches or the query throws, every property stays null.
        /// RoomCode is not filled here, and if several rows match, the last one read wins.
        /// </summary>
        public SharedDuration GetSharedDurationById(string durationId)
        {
            SharedDuration shareDuration = new SharedDuration();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT d.* FROM duration d WHERE d.duration_id = '" + SqlValue(durationId) + "';");
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    shareDuration.DurationId = data["duration_id"].ToString();
                    shareDuration.Time_Start = data["time_start"].ToString();
                    shareDuration.Time_End = data["time_end"].ToString();
                    shareDuration.LimitQueue = data["limitqueue"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shareDuration;
        }

        /// <summary>
        /// Builds one object per row, including RoomCode. On error, the exception is logged and the
        /// list built so far is returned, which is usually empty.
        /// </summary>
        public List<SharedDuration> GetSharedDurationByRoomCode(string roomCode)
        {
            List<SharedDuration> sharedDurations = new List<SharedDuration>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT d.* FROM duration d WHERE d.room_code = '" + SqlValue(roomCode) + "';");
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    sharedDurations.Add(new SharedDuration
                    {
                        DurationId = data["duration_id"].ToString(),
                        Time_Start = data["time_start"].ToString(),
                        Time_End = data["time_end"].ToString(),
                        LimitQueue = data["limitqueue"].ToString(),
                        RoomCode = data["room_code"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedDurations;
        }

        /// <summary>
        /// An empty durationId means a new row, and duration_id is left out of the INSERT. Any
        /// other id updates the times and limit of that row, but never its room code.
        /// </summary>
        public void InsertDuration(string durationId, string roomCode, string time_Start, string time_End, string limitqueue)
        {
            try
            {
                if (string.IsNullOrEmpty(durationId))
                {
                    conn.PeldevioSqlCommand("INSERT INTO duration(room_code,time_start,time_end,limitqueue)"+
                                       "VALUES('" + SqlValue(roomCode) + "','" + SqlValue(time_Start) + "','" + SqlValue(time_End) + "','" + SqlValue(limitqueue) + "');");
                }
                else
                {
                    conn.PeldevioSqlCommand("UPDATE duration SET time_start='" + SqlValue(time_Start) + "',time_end='" + SqlValue(time_End) + "',limitqueue='" +
                         SqlValue(limitqueue) + "' WHERE duration_id = '" + SqlValue(durationId) + "';");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        public void Deleteduration(string durationId)
        {
            // This call has no try block, so exceptions from PeldevioSqlCommand reach the caller.
            conn.PeldevioSqlCommand("DELETE FROM duration WHERE duration_id='" + SqlValue(durationId) + "';");
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
