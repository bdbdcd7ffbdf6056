/*
 * Loads every kiosk_pttype_inside row, joined to kiosk_nhso_pttype for its main and sub inscl
 * codes. Each row becomes an object holding pttype, hospital code and those two codes.
 */
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedKioskPttypeInside
    {
        private string pttype;
        private string hospitalCode;
        private string mainInscl;
        private string subInscl;

        public string Pttype { get => pttype; set => pttype = value; }
        public string HospitalCode { get => hospitalCode; set => hospitalCode = value; }
        public string MainInscl { get => mainInscl; set => mainInscl = value; }
        public string SubInscl { get => subInscl; set => subInscl = value; }

        SharedConnectData conn = new SharedConnectData();
        public List<SharedKioskPttypeInside> GetKioskPttypeInsidesAll(string conString) {
             
            List<SharedKioskPttypeInside> lst = new List<SharedKioskPttypeInside>();
            // The inner join leaves out rows with no matching kiosk_nhso_pttype id. There is no
            // catch, so query or column errors reach the caller.
            conn.dataSql = conn.MyGetDataSql(@"SELECT i.* ,n.nhso_maininscl,n.nhso_subinscl
                FROM kiosk_pttype_inside i 
                INNER JOIN kiosk_nhso_pttype n ON n.id=i.kiosk_nhso_pttype_id;", conString);
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                // pttype and hospital_code come from the inside table through i.*.
                lst.Add(new SharedKioskPttypeInside() { Pttype=dr["pttype"].ToString(),HospitalCode=dr["hospital_code"].ToString()
                ,MainInscl=dr["nhso_maininscl"].ToString(),SubInscl=dr["nhso_subinscl"].ToString()});
            }
            return lst;
        }


    }
}
