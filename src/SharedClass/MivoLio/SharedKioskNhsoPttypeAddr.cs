/*
 * Loads every address-to-pttype mapping from kiosk_nhso_pttype_addr through a connection string
 * the caller supplies. It joins kiosk_nhso_pttype to get the main and sub inscl codes. Each joined
 * row becomes one object with seven string properties.
 */
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedKioskNhsoPttypeAddr
    {
        private string province;
        private string amphur;
        private string tambon;
        private string moo;
        private string pttype;
        private string mainInscl;
        private string subInscl;

        public string Province { get => province; set => province = value; }
        public string Amphur { get => amphur; set => amphur = value; }
        public string Tambon { get => tambon; set => tambon = value; }
        public string Moo { get => moo; set => moo = value; }
        public string Pttype { get => pttype; set => pttype = value; }
        public string MainInscl { get => mainInscl; set => mainInscl = value; }
        public string SubInscl { get => subInscl; set => subInscl = value; }

        SharedConnectData conn = new SharedConnectData();
        public List<SharedKioskNhsoPttypeAddr> GetKioskNhsoPttypeAddrsAll(string conString) {
            List<SharedKioskNhsoPttypeAddr> lst = new List<SharedKioskNhsoPttypeAddr>();
            // The inner join drops any address row whose kiosk_nhso_pttype_id has no matching id.
            // Only the two inscl columns come from n, so pttype and the address parts must be
            // columns of the address table itself.
            conn.dataSql = conn.MyGetDataSql(@"
                SELECT a.* ,n.nhso_maininscl,n.nhso_subinscl
                FROM kiosk_nhso_pttype_addr a 
                INNER JOIN kiosk_nhso_pttype n ON n.id=a.kiosk_nhso_pttype_id;
            ", conString);
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                // ToString turns a database NULL into an empty string, so a blank moo arrives as
                // "".
                lst.Add(new SharedKioskNhsoPttypeAddr() { Province=dr["province"].ToString(),Amphur = dr["amphur"].ToString()
                ,Tambon=dr["tambon"].ToString(),Moo=dr["moo"].ToString(),Pttype=dr["pttype"].ToString(),MainInscl=dr["nhso_maininscl"].ToString()
                ,SubInscl=dr["nhso_subinscl"].ToString()
                });

            }
            return lst;
        }

    }
}
