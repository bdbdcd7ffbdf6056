/*
 * Lists ER emergency types in type-code order and checks whether a type code exists, mirroring
 * SharedErEmergencyLevel with er_emergency_type as the table. Each list item is a new instance
 * filled from a row, with the name column mapped to ErEmergencyTypeName. Failures are logged,
 * leaving the list empty or partial.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedErEmergencyType
    {
        private SharedConnectData conn = new SharedConnectData();
        private string erEmergencyType;
        private string erEmergencyTypeName;

        public string ErEmergencyType { get => erEmergencyType; set => erEmergencyType = value; }
        public string ErEmergencyTypeName { get => erEmergencyTypeName; set => erEmergencyTypeName = value; }

        public List<SharedErEmergencyType> GetErEmergencyTypesAll()
        {
            List<SharedErEmergencyType> list = new List<SharedErEmergencyType>();
            try
            {
                conn.dataSql = conn.HisGetDataSql("SELECT e.er_emergency_type,e.name FROM er_emergency_type e ORDER BY e.er_emergency_type;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    list.Add(new SharedErEmergencyType
                    {
                        ErEmergencyType = row["er_emergency_type"].ToString(),
                        ErEmergencyTypeName = row["name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }

        public string GetErEmergencyTypeId(string priorityErId)
        {
            // Returns the code itself when it exists in er_emergency_type, so callers can treat a
            // null or empty result as an unknown code.
            return conn.HisSelectField("SELECT e.er_emergency_type FROM er_emergency_type e WHERE e.er_emergency_type=@p0;", "er_emergency_type", priorityErId);
        }
    }
}
