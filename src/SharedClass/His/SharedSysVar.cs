/*
 * Reads settings from sys_var, mainly which item code to charge as the doctor fee.
 * GetDoctorFeeIcodeInTimeOutTime uses doctor_fee_icode2 on a holiday when
 * auto_service_time_holiday is 'Y'. Otherwise it calls GetDoctorFeeIcodeInTime. That method
 * chooses between doctor_fee_icode1 and doctor_fee_icode2 by comparing the database's current time
 * with the range from SharedVisitType.GetRangeTime.
 */
using System;

namespace SharedClass.His
{
    public class SharedSysVar
    {
        private SharedConnectData conn = new SharedConnectData();

        private string icode;

        public string Icode
        {
            get { return this.icode; }
            set { this.icode = value; }
        }

        /// <summary>
        /// A missing setting counts as 0 digits, and a non-numeric value makes int.Parse throw.
        /// </summary>
        public int GetHnDigit()
        {
            string hnDigit =conn.HisSelectField("SELECT s.sys_value FROM sys_var s WHERE s.sys_name='hn_digit'; ", "sys_value");

            if (string.IsNullOrEmpty(hnDigit))
            {
                hnDigit = "0";
            }

            return int.Parse(hnDigit);
        }
        public SharedSysVar GetDoctorFeeIcodeInTimeOutTime()
        {
            SharedSysVar sharedSysVar = new SharedSysVar();

            try
            {
                DateTime dateTime = DateTime.Now;
                string today = dateTime.ToString("dddd", new System.Globalization.CultureInfo("en-US"));//ได้วันอังกฤษ 

                //เช็คก่อนว่าอยู่ในช่วงวันเวลาทำการมั้ย ถ้าไม่ให้ใช้ icode ที่ใช้นอกเวลา
                string autoServiceTimeHoliday = this.GetAutoServiceTimeHoliday();

                SharedHolidayDate sharedHolidayDate = new SharedHolidayDate();
                string resHoliday = sharedHolidayDate.GetDateHoliday();

                // Both conditions are needed: a holiday while the setting is not 'Y' still goes
                // through the time-range choice.
                if (autoServiceTimeHoliday == "Y" && !string.IsNullOrEmpty(resHoliday))//เป็นวันหยุด
                {
                    sharedSysVar.Icode = this.GetDoctorFeeIcode2();
                }
                else
                {
                    sharedSysVar.Icode = this.GetDoctorFeeIcodeInTime();
                }
                
            }
            catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }


            return sharedSysVar;
        }

        public string GetAutoServiceTimeHoliday()
        {
            return conn.HisSelectField("SELECT sv.sys_value FROM sys_var sv WHERE sys_name = 'auto_service_time_holiday';", "sys_value");
        }

        public string GetDoctorFeeIcodeInTime()
        {
            SharedVisitType sharedVisitType = new SharedVisitType();
            sharedVisitType = sharedVisitType.GetRangeTime();

            string doctorFeeIcode1 = "";

            // For example, with a range of 08:00:00 to 16:00:00, at 10:00 this query returns
            // doctor_fee_icode1. At 18:00 it returns nothing, and the next query returns
            // doctor_fee_icode2.
            if (!string.IsNullOrEmpty(sharedVisitType.TimeRangeBegin) && !string.IsNullOrEmpty(sharedVisitType.TimeRangeEnd))
            {
                doctorFeeIcode1 = conn.HisSelectField(@"SELECT sv.sys_value 
                    FROM sys_var sv  
                    WHERE sv.sys_name='doctor_fee_icode1' 
                    AND CURRENT_TIME() BETWEEN '" + sharedVisitType.TimeRangeBegin + "' AND '" + sharedVisitType.TimeRangeEnd + "';", "sys_value");
            }


            // This fallback also runs when the range is missing or doctor_fee_icode1 yields
            // nothing. An empty final result means neither setting matched the current time.
            if (string.IsNullOrEmpty(doctorFeeIcode1))
            {
                doctorFeeIcode1 = conn.HisSelectField(@"
                    SELECT sv.sys_value 
                    FROM sys_var sv 
                    WHERE sv.sys_name='doctor_fee_icode2' 
                    AND CURRENT_TIME() NOT BETWEEN '" + sharedVisitType.TimeRangeBegin + "' AND '" + sharedVisitType.TimeRangeEnd + "' ;", "sys_value");
            }

            return doctorFeeIcode1;
        }

        /// <summary>
        /// Runs the same unconditional query as GetDoctorFeeIcode2.
        /// </summary>
        public string GetDoctorFeeIcodeOutTime()
        {
            return conn.HisSelectField("SELECT sv.sys_value FROM sys_var sv WHERE sv.sys_name='doctor_fee_icode2';", "sys_value");
        }

        /// <summary>
        /// Returns doctor_fee_icode2 only between midnight and the end time from
        /// GetVisitTypeModelOutTimeMidnight. For example, with an end time of 06:00:00 it matches
        /// at 02:00 but not at 07:00.
        /// </summary>
        public string GetDoctorFeeIcodeOutTimeMidnight()
        {
            SharedVisitType sharedVisitType = new SharedVisitType();
            string result = sharedVisitType.GetVisitTypeModelOutTimeMidnight();

            return conn.HisSelectField("SELECT sv.sys_value FROM sys_var sv  WHERE sv.sys_name='doctor_fee_icode2' AND CURRENT_TIME() BETWEEN '00:00:00' AND '" + result + "';", "sys_value");
        }


        public string GetDoctorFeeIcode2()
        {
            return conn.HisSelectField("SELECT sv.sys_value FROM sys_var sv WHERE sv.sys_name='doctor_fee_icode2';", "sys_value");
        }


    }
}
