/*
 * Lists emergency levels from er_emergency_level in id order and checks whether a given level id
 * exists. The list path stores the query result in conn.dataSql and copies each row into a new
 * instance. Any exception is logged instead of thrown, so callers get an empty or partial list on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedErEmergencyLevel
    {
        private SharedConnectData conn = new SharedConnectData();
        private string erEmergencyLevelId;
        private string erEmergencyLevelName;

        public string ErEmergencyLevelId { get => erEmergencyLevelId; set => erEmergencyLevelId = value; }
        public string ErEmergencyLevelName { get => erEmergencyLevelName; set => erEmergencyLevelName = value; }

        public List<SharedErEmergencyLevel> GetErEmergencyLevels()
        {
            List<SharedErEmergencyLevel> list = new List<SharedErEmergencyLevel>();
            try
            {
                conn.dataSql = conn.HisGetDataSql("SELECT e.er_emergency_level_id,e.er_emergency_level_name FROM er_emergency_level e ORDER BY e.er_emergency_level_id;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedErEmergencyLevel
                    {
                        ErEmergencyLevelId = row["er_emergency_level_id"].ToString(),
                        ErEmergencyLevelName = row["er_emergency_level_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        public string GetErEmergencyLevelId(string priorityErId)
        {
            // Echoes the id back when a row with that id exists, so the result works as an
            // existence check for a priority code.
            return conn.HisSelectField("SELECT e.er_emergency_level_id FROM er_emergency_level e WHERE e.er_emergency_level_id=@p0;", "er_emergency_level_id", priorityErId);
        }
    }
}
