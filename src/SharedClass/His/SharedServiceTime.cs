/*
 * Writes one service_time row for a visit. The visit time is reused for vsttime, service3 and
 * service20, and lastDep fills both department columns.
 */
namespace SharedClass.His
{
    public class SharedServiceTime
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertSharedServiceTime(string vn,string hn,string visitDate,string visitTime
            ,string staff ,string datetimeNow,string lastDep,string computerName)
        {
            string uuId = conn.GetUuId();
            conn.InsertTableHis(@"INSERT INTO service_time(vn,hn,vstdate,vsttime,service3,staff,last_send_time,service3_dep,service20,service20_dep,hos_guid) VALUES('"+Q(vn)+"','"+Q(hn)+"','"+Q(visitDate)+
                "','"+Q(visitTime)+"','"+Q(visitTime)+"','"+Q(staff)+"','"+Q(datetimeNow)+ "','" + Q(lastDep) + "','" + Q(visitTime) + "','" + Q(lastDep) + "','"+Q(uuId)+"');", computerName);

        }

        /// <summary>
        /// Null stays null and is written as ''. Otherwise backslashes and single quotes are
        /// doubled.
        /// </summary>
        private static string Q(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
