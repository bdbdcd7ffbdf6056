using System;
using System.Data;
using System.Globalization;

namespace SharedClass.His
{
    public class SharedVisitType
    {
        private SharedConnectData conn = new SharedConnectData();

        private string timeRangeBegin;
        private string timeRangeEnd;

        public string TimeRangeBegin
        {
            get
            {
                return this.timeRangeBegin;
            }

            set
            {
                this.timeRangeBegin = value;
            }
        }

        public string TimeRangeEnd
        {
            get
            {
                return this.timeRangeEnd;
            }

            set
            {
                this.timeRangeEnd = value;
            }
        }

        public string GetVisitTypeInTime()
        {
            SharedSysVar sharedSysVar = new SharedSysVar();
            string autoServiceTimeHoliday = sharedSysVar.GetAutoServiceTimeHoliday();


            SharedHolidayDate sharedHolidayDate = new SharedHolidayDate();

            string dateHoliday = sharedHolidayDate.GetDateHoliday();

            // Both conditions are required: the setting must be exactly "Y" and the holiday date
            // must be non-empty. Any other setting value ignores holidays.
            if (autoServiceTimeHoliday == "Y" && !string.IsNullOrEmpty(dateHoliday))
            {
                return "O";
            }

            // CURTIME() BETWEEN includes both ends but matches no range whose begin is later than
            // its end. A time in such a wrapping range therefore falls to the "O" default.
            string visitType = this.conn.HisSelectField(@"SELECT v.visit_type 
                   FROM visit_type v 
                   WHERE CURTIME() BETWEEN v.time_range_begin AND v.time_range_end;", "visit_type");

            if (string.IsNullOrEmpty(visitType))
            {
                return "O";
            }
            else
            {
                return visitType;
            }
        }

        public SharedVisitType GetRangeTime()
        {
            SharedVisitType data = new SharedVisitType();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"SELECT TIME_FORMAT(v.time_range_begin,'%H:%i:%s') AS _time_range_begin,
                    TIME_FORMAT(v.time_range_end,'%H:%i:%s') AS _time_range_end 
                    FROM visit_type v 
                    WHERE v.visit_type = 'I';");


                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.TimeRangeBegin = row["_time_range_begin"].ToString();
                    data.TimeRangeEnd = row["_time_range_end"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }

        public SharedVisitType GetVisitTypeModelOutTime()
        {
            SharedVisitType data = new SharedVisitType();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql("SELECT TIME_FORMAT(v.time_range_begin,'%H:%i:%s') AS _time_range_begin,TIME_FORMAT(v.time_range_end,'%H:%i:%s') AS _time_range_end FROM visit_type v WHERE v.visit_type='O';");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.TimeRangeBegin = row["_time_range_begin"].ToString();
                    data.TimeRangeEnd = row["_time_range_end"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }

        public string GetVisitTypeModelOutTimeMidnight()
        {

            // Combines today's date with type I's begin time and subtracts one minute in SQL; for
            // example, a begin of 08:00:00 gives 07:59:00. The PostgreSQL branch returns the whole
            // timestamp, while the MySQL branch formats the result back to HH:MM:SS, so a begin of
            // 00:00:00 yields 23:59:00.
            DateTime myDate = DateTime.Now;
            string now_day = myDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string time_beginI = this.conn.HisSelectField("SELECT TIME_FORMAT(v.time_range_begin,'%H:%i:%s') AS _time_range_begin FROM visit_type v WHERE v.visit_type='I'; ", "_time_range_begin");

            if (this.conn.StatusDbPostgreSql == true)
            {
                return this.conn.PostHisSelectField("SELECT TIMESTAMP '" + now_day + " " + time_beginI + "' - INTERVAL '1 MINUTE' AS cc;", "cc");
            }
            return this.conn.HisSelectField("SELECT TIME_FORMAT(DATE_SUB('" + now_day + " " + time_beginI + "', INTERVAL 1 MINUTE), '%H:%i:%s') AS cc;", "cc");
        }

        /// <summary>
        /// Returns "I" only while the current time lies inside type I's range.
        /// </summary>
        public string GetVisitTypeI()
        {
            return this.conn.HisSelectField(@"
                SELECT v.visit_type 
                FROM visit_type v 
                WHERE CURTIME() BETWEEN time_range_begin AND time_range_end AND v.visit_type='I';
            ", "visit_type");
        }

        /// <summary>
        /// Performs the same lookup as GetVisitTypeInTime, but without the holiday check or the "O"
        /// default.
        /// </summary>
        public string GetVisitTypeIOY()
        {
            return this.conn.HisSelectField(@"
                SELECT v.visit_type 
                FROM visit_type v 
                WHERE CURTIME() BETWEEN time_range_begin AND time_range_end;
            ", "visit_type");
        }
    }
}
