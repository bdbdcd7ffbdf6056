/*
 * Keeps a run-queue counter in booking_date for each room, date and duration. UpdateRunQueue
 * raises an existing counter or creates one at 1, and UpdateCancelRunQueue lowers it. The two
 * getters read rows back with the date formatted as year-month-day text.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedBookingDate
    {

         
        private string booking_Date_Id;
        private string booking_Date_Room;
        private string booking_Date_Runqueue;
        private string booking_Date;

        public string Booking_Date_Id { get => booking_Date_Id; set => booking_Date_Id = value; }
        public string Booking_Date_Room { get => booking_Date_Room; set => booking_Date_Room = value; }
        public string Booking_Date_Runqueue { get => booking_Date_Runqueue; set => booking_Date_Runqueue = value; }
        public string Booking_Date { get => booking_Date; set => booking_Date = value; }
     

        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Reads every booking_date row, but each row overwrites the same object, so only the last
        /// row's values remain. With no rows the properties stay null. Errors are logged, and the
        /// object is returned as filled so far.
        /// </summary>
        public SharedBookingDate GetSharedBookingDate()
        {
            SharedBookingDate bookingDate = new SharedBookingDate();

            try
            {

                conn.dataSql = conn.PeldevioGetDataSql("SELECT bd.*,DATE_FORMAT(bd.booking_date,'%Y-%m-%d') AS bookingdate_ FROM booking_date bd;");

            
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    bookingDate.booking_Date_Id = row["booking_date_id"].ToString();
                    bookingDate.Booking_Date_Room = row["booking_date_room"].ToString();
                    bookingDate.Booking_Date_Runqueue = row["booking_date_runqueue"].ToString();
                    bookingDate.Booking_Date = row["bookingdate_"].ToString();


                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return bookingDate;
        }

        /// <summary>
        /// Matches the room and the date text exactly. Only room, run queue and date are copied, so
        /// Booking_Date_Id stays null. If rows for several durations exist on that day, the last
        /// one read wins.
        /// </summary>
        public SharedBookingDate GetSharedBookingDateByRoomCodeAndDate(string roomCode,string date)
        {
            SharedBookingDate bookingDate = new SharedBookingDate();

            try
            {

                conn.dataSql = conn.PeldevioGetDataSql("SELECT bd.*,DATE_FORMAT(bd.booking_date,'%Y-%m-%d') AS bookingdate_ " +
                    "FROM booking_date bd " +
                    "WHERE bd.booking_date_room = '"+ SqlText.Escape(roomCode) + "' AND bd.booking_date='"+ SqlText.Escape(date) + "';");


                foreach (DataRow row in conn.dataSql.Rows)
                {
                    bookingDate.Booking_Date_Room = row["booking_date_room"].ToString();
                    bookingDate.Booking_Date_Runqueue = row["booking_date_runqueue"].ToString();
                    bookingDate.Booking_Date = row["bookingdate_"].ToString();

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return bookingDate;
        }

        /// <summary>
        /// Looks up the row for room, date and duration. If it exists, booking_date_runqueue goes
        /// up by one; otherwise a row is inserted with the counter at 1. Example: the first booking
        /// for a room on a date creates counter 1, and the second raises it to 2. Exceptions from
        /// either statement reach the caller.
        /// </summary>
        public void UpdateRunQueue(string roomCode,string date,string durationId)
        {
            string booking_Date_Id = conn.PeldevioSelectField("SELECT bd.booking_date_id AS cc FROM booking_date bd where bd.booking_date_room='" + SqlText.Escape(roomCode) + "' AND bd.booking_date = '" + SqlText.Escape(date) + "' AND duration_id='" + SqlText.Escape(durationId) + "';","cc");
            if (!string.IsNullOrEmpty(booking_Date_Id)|| booking_Date_Id=="0")
            {
            
                conn.PeldevioSqlCommand("UPDATE booking_date SET booking_date_runqueue = booking_date_runqueue+1 where booking_date_room = '" + SqlText.Escape(roomCode) + "' AND booking_date = '" + SqlText.Escape(date) + "' AND duration_id='" + SqlText.Escape(durationId) + "';");
            }
            else
            {
                conn.PeldevioSqlCommand("INSERT INTO booking_date(booking_date_room,booking_date,booking_date_runqueue,duration_id) VALUES('" + SqlText.Escape(roomCode) + "','" + SqlText.Escape(date) + "','1','"+ SqlText.Escape(durationId) + "');");
            }
        }

   
        /// <summary>
        /// Lowers the counter on every row for that room and date, whatever its duration_id.
        /// Nothing changes when no row matches.
        /// </summary>
        public void UpdateCancelRunQueue(string roomCode, string date_old)
        {
            conn.PeldevioSqlCommand("UPDATE booking_date SET booking_date_runqueue = booking_date_runqueue-1 where booking_date_room = '" + SqlText.Escape(roomCode) + "' AND booking_date = '" + SqlText.Escape(date_old) + "'");

        }




    }
}
