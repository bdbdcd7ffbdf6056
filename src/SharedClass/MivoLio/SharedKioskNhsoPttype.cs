/*
 * Loads the whole kiosk_nhso_pttype table through a connection string the caller supplies. Each
 * row becomes an object with eight string properties, one for each column read. The type is both
 * the row record and the loader.
 */
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedKioskNhsoPttype
    {
        private string pttype;
        private string nhsoName;
        private string nhsoMainInscl;
        private string nhsoSubInscl;
        private string pttypeOutSide;
        private string pttypeOutSideProvince;
        private string regionType;
        private string setHospital;

        public string Pttype { get => pttype; set => pttype = value; }
        public string NhsoName { get => nhsoName; set => nhsoName = value; }
        public string NhsoMainInscl { get => nhsoMainInscl; set => nhsoMainInscl = value; }
        public string NhsoSubInscl { get => nhsoSubInscl; set => nhsoSubInscl = value; }
        public string PttypeOutSide { get => pttypeOutSide; set => pttypeOutSide = value; }
        public string PttypeOutSideProvince { get => pttypeOutSideProvince; set => pttypeOutSideProvince = value; }
        public string RegionType { get => regionType; set => regionType = value; }
        public string SetHospital { get => setHospital; set => setHospital = value; }

        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// There is no catch here, so a failed query or a missing column name reaches the caller.
        /// Each value goes through ToString, so a database NULL arrives as an empty string, not
        /// null.
        /// </summary>
        public List<SharedKioskNhsoPttype> GetKioskNhsoPttypesAll(string conString) { 
            List<SharedKioskNhsoPttype> lst = new List<SharedKioskNhsoPttype>();
            conn.dataSql = conn.MyGetDataSql("SELECT n.* FROM kiosk_nhso_pttype n",conString);
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                // pttype_outside_province is written to the private field directly. This has the
                // same effect as setting the property, because its setter only stores the value.
                lst.Add(new SharedKioskNhsoPttype() { Pttype=dr["pttype"].ToString() 
                ,NhsoName=dr["nhso_name"].ToString() ,NhsoMainInscl= dr["nhso_maininscl"].ToString()
                ,NhsoSubInscl=dr["nhso_subinscl"].ToString(),PttypeOutSide=dr["pttype_outside"].ToString()
                ,pttypeOutSideProvince=dr["pttype_outside_province"].ToString(),RegionType=dr["region_type"].ToString()
                ,SetHospital=dr["sethospital"].ToString()});
            }
            return lst;
        }

    }
}
