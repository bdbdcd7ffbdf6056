namespace SharedClass.His
{
    public class SharedServiceTime
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertSharedServiceTime(string vn,string hn,string visitDate,string visitTime
            ,string staff ,string datetimeNow,string lastDep,string computerName)
        {
            string uuId = conn.GetUuId();
            conn.InsertTableHis(@"INSERT INTO service_time(vn,hn,vstdate,vsttime,service3,staff,last_send_time,service3_dep,service20,service20_dep,hos_guid) VALUES('"+vn+"','"+hn+"','"+visitDate+
                "','"+visitTime+"','"+visitTime+"','"+staff+"','"+datetimeNow+ "','" + lastDep + "','" + visitTime + "','" + lastDep + "','"+uuId+"');", computerName);

        }
    }
}
