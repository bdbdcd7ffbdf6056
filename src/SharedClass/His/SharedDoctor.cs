/*
 * Each instance is both a doctor record and the query object that fills it, with its own
 * SharedConnectData, and list results are new instances built from table rows. One method returns
 * a doctor's name by citizen id. The other loads every doctor whose position_id is '1', sorted by
 * code.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedDoctor
    {
        private SharedConnectData conn = new SharedConnectData();
        private string code;
        private string name;
        private string spclty;
        private string clinic;

        public string Code { get => code; set => code = value; }
        public string Name { get => name; set => name = value; }
        public string Spclty { get => spclty; set => spclty = value; }
        public string Clinic { get => clinic; set => clinic = value; }

        public string GetDoctorNameByCid(string cid)
        {
            // LIMIT 1 picks a single row if several doctors share the cid.
            return conn.HisSelectField("SELECT d.name FROM doctor d WHERE d.cid=@p0 LIMIT 1;", "name", cid);
        }

        public List<SharedDoctor> GetSharedDoctorAll()
        {
            List<SharedDoctor> list = new List<SharedDoctor>();
            try
            {
                // The query stores its table in conn.dataSql and the loop reads the rows from
                // there. A failure is logged and the rows added so far are returned, so an error
                // can give a short or empty list.
                conn.dataSql = conn.HisGetDataSql("SELECT d.code,d.name,d.spclty,d.clinic FROM doctor d WHERE d.position_id='1' ORDER BY d.code;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedDoctor
                    {
                        Code = row["code"].ToString(),
                        Name = row["name"].ToString(),
                        Spclty = row["spclty"].ToString(),
                        Clinic = row["clinic"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
    }
}
