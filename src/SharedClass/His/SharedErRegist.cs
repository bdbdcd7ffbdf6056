/*
 * Reads today's ER registrations with both priority columns. It also writes a priority code for
 * one visit into whichever er_regist column the er_emergency system setting selects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SharedClass.MivoLio;

namespace SharedClass.His
{
    public class SharedErRegist
    {
        private SharedConnectData conn = new SharedConnectData();
        private string vn;
        private string erEmergencyType;
        private string erEmergencyLevelId;

        public string Vn { get => vn; set => vn = value; }
        public string ErEmergencyType { get => erEmergencyType; set => erEmergencyType = value; }
        public string ErEmergencyLevelId { get => erEmergencyLevelId; set => erEmergencyLevelId = value; }

        public List<SharedErRegist> GetSharedErRegistsAll()
        {
            List<SharedErRegist> list = new List<SharedErRegist>();
            try
            {
                // The join to ovst keeps only visits whose vstdate is today by the database clock,
                // so registrations from earlier days are skipped.
                conn.dataSql = conn.HisGetDataSql("SELECT e.vn,e.er_emergency_type,e.er_emergency_level_id FROM er_regist e INNER JOIN ovst o ON o.vn=e.vn WHERE o.vstdate=CURDATE();");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedErRegist
                    {
                        Vn = row["vn"].ToString(),
                        ErEmergencyType = row["er_emergency_type"].ToString(),
                        ErEmergencyLevelId = row["er_emergency_level_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        public void UpdatePriorityCode(string vn, string priorityErId)
        {
            // A setting value of exactly "er_emergency_level" writes er_emergency_level_id; any
            // other value, including empty, writes er_emergency_type. The column name is spliced
            // in as text, but it can only be one of these two literals, because a parameter cannot
            // name a column.
            string column = new SharedSystemSetting().GetList("er_emergency") == "er_emergency_level" ? "er_emergency_level_id" : "er_emergency_type";
            conn.HisSqlCommand("UPDATE er_regist SET " + column + "=@p0 WHERE vn=@p1;", priorityErId, vn);
        }
    }
}
