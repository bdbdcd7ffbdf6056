/*
 * Loads every kskdepartment row, ordered by depcode, as a list of new instances. The columns map
 * across names: depcode fills RoomCode, department fills RoomName and spclty fills DepartmentCode.
 * A query failure is logged and yields an empty or partial list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedKskDepartment
    {
        private SharedConnectData conn = new SharedConnectData();
        private string departmentCode;
        private string roomCode;
        private string roomName;

        public string DepartmentCode { get => departmentCode; set => departmentCode = value; }
        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string RoomName { get => roomName; set => roomName = value; }

        public List<SharedKskDepartment> GetSharedKskDepartmentsAll()
        {
            List<SharedKskDepartment> list = new List<SharedKskDepartment>();
            try
            {
                conn.dataSql = conn.HisGetDataSql("SELECT k.depcode,k.department,k.spclty FROM kskdepartment k ORDER BY k.depcode;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Each item is a new instance and therefore creates its own SharedConnectData.
                    list.Add(new SharedKskDepartment
                    {
                        RoomCode = row["depcode"].ToString(),
                        RoomName = row["department"].ToString(),
                        DepartmentCode = row["spclty"].ToString()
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
