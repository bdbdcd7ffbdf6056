/*
 * Reads and writes rows of the appointment_vaccine table through a SharedConnectData object that
 * each instance creates for itself, and passes every caller value through SqlValue before adding
 * it to an SQL string. GetAppointmentVaccines and GetMoreDay turn rows into new
 * SharedAppointmentVaccine objects, with the date and time already formatted by the query.
 * GetByCid returns only the id of today's row for a cid. Insert adds a row only when no row has
 * the same cid, confirm type name and date, and first normalizes the incoming date, time and
 * date-time strings with the private Convert helpers. Each query stores its result in
 * conn.dataSql, so a call replaces the previous result held there.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedAppointmentVaccine
    {
        /// <summary>
        /// The field initializer runs for every instance, so each object built for a result list
        /// also gets its own SharedConnectData.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// GetAppointmentVaccines assigns a new list to this field and returns it, so the caller
        /// holds the same list object that this field holds until the next call.
        /// </summary>
        List<SharedAppointmentVaccine> sharedAppointmentVaccines = new List<SharedAppointmentVaccine>();
        private string appointmentVaccineId;
        private string cid;
        private string appointmentDate;
        private string appointmentTime;
        private string appointmentConfirmTypeName;
        private string personName;
        private string mobilePhone;

        public string AppointmentVaccineId
        {
            get
            {
                return appointmentVaccineId;
            }

            set
            {
                appointmentVaccineId = value;
            }
        }

        public string Cid
        {
            get
            {
                return cid;
            }

            set
            {
                cid = value;
            }
        }

        public string AppointmentDate
        {
            get
            {
                return appointmentDate;
            }

            set
            {
                appointmentDate = value;
            }
        }

        public string AppointmentTime
        {
            get
            {
                return appointmentTime;
            }

            set
            {
                appointmentTime = value;
            }
        }

        public string AppointmentConfirmTypeName
        {
            get
            {
                return appointmentConfirmTypeName;
            }

            set
            {
                appointmentConfirmTypeName = value;
            }
        }

        public string PersonName
        {
            get
            {
                return personName;
            }

            set
            {
                personName = value;
            }
        }

        public string MobilePhone
        {
            get
            {
                return mobilePhone;
            }

            set
            {
                mobilePhone = value;
            }
        }

        public List<SharedAppointmentVaccine> GetAppointmentVaccines(string date,string search)
        {
            // A fresh list on each call keeps earlier results out, and lists already returned to
            // callers are left unchanged.
            sharedAppointmentVaccines = new List<SharedAppointmentVaccine>();
            // The default filter is an exact match of appointment_date against the date text.
            string soucre = " v.appointment_date='" + SqlValue(date) + "' ";
            // A non-empty search replaces the date filter, so it matches on any date. For example,
            // search "123" matches every row whose cid followed by person_name contains "123".
            if (!string.IsNullOrEmpty(search))
            {
                search = conn.ReplaceStringToSql(search);
                soucre = " CONCAT(v.cid,v.person_name) LIKE '%" + search + "%' ";
            }
            // The aliased columns hold the date as yyyy-mm-dd and the time as HH:mm, and the
            // mapping below reads these instead of the raw columns. Rows are sorted by time of day
            // and then id, so search results that span several dates are not grouped by date.
            conn.dataSql = conn.PeldevioGetDataSql("SELECT v.*,DATE_FORMAT(v.appointment_date,'%Y-%m-%d') AS _appointment_date ,"+
                "TIME_FORMAT(v.appointment_time,'%H:%i') AS _appointment_time"+
                " FROM appointment_vaccine v " +
                "WHERE "+soucre+" ORDER BY v.appointment_time,v.appointment_vaccine_id;");
            // When no row matches, the method returns an empty list.
            foreach (DataRow data in conn.dataSql.Rows)
            {
                sharedAppointmentVaccines.Add(new SharedAppointmentVaccine
                {
                    AppointmentVaccineId = data["appointment_vaccine_id"].ToString(),
                    Cid = data["cid"].ToString(),
                    AppointmentDate = data["_appointment_date"].ToString(),
                    AppointmentTime = data["_appointment_time"].ToString(),
                    AppointmentConfirmTypeName = data["appointment_confirm_type_name"].ToString(),
                    PersonName = data["person_name"].ToString(),
                    MobilePhone = data["mobile_phone"].ToString(),
                });
            }
            return sharedAppointmentVaccines;
        }

        /// <summary>
        /// Matches only rows dated on the database's current date. The id comes back through
        /// PeldevioSelectField, read from the appointment_vaccine_id column.
        /// </summary>
        public string GetByCid(string cid) 
        {
            return conn.PeldevioSelectField("SELECT v.appointment_vaccine_id FROM appointment_vaccine v WHERE v.cid='" + SqlValue(cid) + "' AND v.appointment_date=CURDATE();", "appointment_vaccine_id");
        }

        /// <summary>
        /// Finds the earliest appointment strictly after today, by date and then time. If there is
        /// none, it returns an object with every property null. AppointmentVaccineId and
        /// MobilePhone are never filled here, even when a row is found.
        /// </summary>
        public SharedAppointmentVaccine GetMoreDay(string cid)
        {
            SharedAppointmentVaccine sharedAppointment = new SharedAppointmentVaccine();
            conn.dataSql = conn.PeldevioGetDataSql("SELECT v.* ,DATE_FORMAT(v.appointment_date,'%Y-%m-%d') AS _appointment_date," +
                "TIME_FORMAT(v.appointment_time,'%H:%i') AS _appointment_time" +
                " FROM appointment_vaccine v " +
                "WHERE v.cid='" + SqlValue(cid) + "' AND v.appointment_date > CURDATE() " +
                "ORDER BY v.appointment_date,v.appointment_time LIMIT 1;"
            );
            foreach (DataRow data in conn.dataSql.Rows)
            {
                sharedAppointment.Cid = data["cid"].ToString();
                sharedAppointment.PersonName = data["person_name"].ToString();
                sharedAppointment.AppointmentDate = data["_appointment_date"].ToString();
                sharedAppointment.AppointmentTime = data["_appointment_time"].ToString();
                sharedAppointment.AppointmentConfirmTypeName = data["appointment_confirm_type_name"].ToString();
            }
            return sharedAppointment;
        }

        /// <summary>
        /// Stores one booking. Duplicate input is a silent no-op: a second call with the same cid,
        /// confirm type name and date finds the first row and inserts nothing.
        /// </summary>
        public void Insert(string hospitalName, string appointmentDoseTypeId,string cid,string hospitalAppointmentSlotId,string slotNo,string appointmentDate,string appointmentTime,
            string appointmentConfirmTypeName, string personName, string appointmentConfirmTypeName1, string confirmDateTime, string personAgeYear, string mobilePhone,
            string personTypeName, string personRiskTypeName, string vaccinePlan1, string vaccinePlan2)
        {
            try
            {
                // The date is converted before the duplicate check, because the check and the
                // insert must compare the same normalized value.
                appointmentDate = ConvertDate(appointmentDate);
                string select = conn.PeldevioSelectField("SELECT v.appointment_vaccine_id " +
                    "FROM appointment_vaccine v " +
                    "WHERE v.cid='"+SqlValue(cid)+"' AND v.appointment_confirm_type_name='"+SqlValue(appointmentConfirmTypeName)+"' "+
                    "AND v.appointment_date='"+SqlValue(appointmentDate)+"'; ", "appointment_vaccine_id");
                if (string.IsNullOrEmpty(select))
                {
                    // Time and confirm date-time are converted only on the insert path, because
                    // the duplicate check does not use them.
                    appointmentTime = ConvertTime(appointmentTime);
                    confirmDateTime = ConvertDateTime(confirmDateTime);
                    conn.PeldevioSqlCommand("INSERT INTO appointment_vaccine(hospital_name, appointment_dose_type_id, cid, " +
                        "hospital_appointment_slot_id, slot_no, appointment_date, appointment_time, appointment_confirm_type_name, person_name, " +
                        "appointment_confirm_type_name_1, confirm_datetime, person_age_year, mobile_phone, person_type_name, person_risk_type_name, " +
                        "vaccine_plan_1, vaccine_plan_2) VALUES("+
                        "'"+SqlValue(hospitalName)+"','"+SqlValue(appointmentDoseTypeId)+"','"+SqlValue(cid)+"',"+
                        "'"+SqlValue(hospitalAppointmentSlotId)+"','"+SqlValue(slotNo)+"','"+SqlValue(appointmentDate)+"','"+SqlValue(appointmentTime)+"','"+SqlValue(appointmentConfirmTypeName)+"',"+
                        "'"+SqlValue(personName)+"','"+SqlValue(appointmentConfirmTypeName1)+"','"+SqlValue(confirmDateTime)+"','"+SqlValue(personAgeYear)+"','"+SqlValue(mobilePhone)+"',"+
                        "'"+SqlValue(personTypeName)+"','"+SqlValue(personRiskTypeName)+"','"+SqlValue(vaccinePlan1)+"','"+SqlValue(vaccinePlan2)+"');");
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, is logged here. The exception
                // thrown next carries only the message, so callers lose the original type and
                // stack trace.
                conn.WriteLog(ex.ToString());
                throw new Exception(ex.Message);
            }
        }

        private string SqlValue(string value)
        {
            // Null and empty values are returned unchanged. A null then concatenates as nothing,
            // so the SQL gets '' for that value.
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

        /// <summary>
        /// DateTime.Parse uses the current culture and throws on text it cannot read; Insert
        /// catches that and rethrows it. A parsed year above 2100 is lowered by 543, so year 2565
        /// with month-day 03-15 becomes "2022-03-15", while 2022-03-15 stays as it is. Null or
        /// empty input is returned unchanged.
        /// </summary>
        private string ConvertDate(string date)
        {
            if (!string.IsNullOrEmpty(date))
            {
                DateTime tempDate = DateTime.Parse(date);
                int year = int.Parse(tempDate.ToString("yyyy"));
                if (year > 2100)
                {
                    year -= 543;
                }
                date = string.Format("{0}-{1}", year, tempDate.ToString("MM-dd"));
            }
            return date;
        }

        private string ConvertTime(string time)
        {
            if (!string.IsNullOrEmpty(time))
            {
                // Normalizes to 24-hour time with seconds, so "8:05" becomes "08:05:00".
                time = DateTime.Parse(time).ToString("HH:mm:ss");
            }
            return time;
        }

        /// <summary>
        /// Works like ConvertDate but keeps the time. A parsed 2565-03-15 14:30 becomes "2022-03-15
        /// 14:30:00".
        /// </summary>
        private string ConvertDateTime(string date)
        {
            if (!string.IsNullOrEmpty(date))
            {
                DateTime tempDate = DateTime.Parse(date);
                int year = int.Parse(tempDate.ToString("yyyy")) ;
                if (year > 2100)
                {
                    year -= 543;
                }
                date = string.Format("{0}-{1} {2}", year, tempDate.ToString("MM-dd"),tempDate.ToString("HH:mm:ss"));
            }
            return date;
        }
    }
}
