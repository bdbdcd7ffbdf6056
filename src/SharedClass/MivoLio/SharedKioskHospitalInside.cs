/*
 * Reads every row of kiosk_hospital_inside through a caller-supplied connection string and returns
 * each row's hospital and sethospital values as HospitalCode and SetId.
 */
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedKioskHospitalInside
    {

        private SharedConnectData conn = new SharedConnectData();

        private string hospitalCode;

        public string HospitalCode
        {
            get { return hospitalCode; }
            set { hospitalCode = value; }
        }

        private string setId;

        public string SetId
        {
            get { return setId; }
            set { setId = value; }
        }

        /// <summary>
        /// Uses MyGetDataSql with conString instead of the helper's usual query method. Errors from
        /// the query are not caught here.
        /// </summary>
        public List<SharedKioskHospitalInside> GetKioskHospitalInsidesAll(string conString)
        {
            List<SharedKioskHospitalInside> list = new List<SharedKioskHospitalInside>();
            conn.dataSql = conn.MyGetDataSql("SELECT h.* FROM kiosk_hospital_inside h;", conString);
            foreach (DataRow row in conn.dataSql.Rows)
            {
                list.Add(new SharedKioskHospitalInside
                {
                    HospitalCode = row["hospital"].ToString(),
                    SetId = row["sethospital"].ToString()
                });
            }
            return list;
        }

    }
}
