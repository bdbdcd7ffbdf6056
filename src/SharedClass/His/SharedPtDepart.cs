namespace SharedClass.His
{
    public class SharedPtDepart
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertPtDepart(string vn,string hn, string roomCode, string curTime,string lastDep,string staff,string curDate,string computerName)
        {
            conn.InsertTableHis("INSERT INTO ptdepart(vn, depcode, hn, intime, outdepcode, outtime, staff, outdate) VALUES('" + vn + "','" + roomCode + "','" + hn + "','" + curTime + "','" + lastDep + "','"
                + curTime + "','" + staff + "','" + curDate + "');", computerName);
        }
    }
}
