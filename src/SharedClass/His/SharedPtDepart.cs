/*
 * Records a patient's entry into a department as one ptdepart row, escaping every value through
 * Quote.
 */
namespace SharedClass.His
{
    public class SharedPtDepart
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertPtDepart(string vn,string hn, string roomCode, string curTime,string lastDep,string staff,string curDate,string computerName)
        {
            // The current time fills both intime and outtime, and lastDep goes into outdepcode.
            conn.InsertTableHis("INSERT INTO ptdepart(vn, depcode, hn, intime, outdepcode, outtime, staff, outdate) VALUES('" + Quote(vn) + "','" + Quote(roomCode) + "','" + Quote(hn) + "','" + Quote(curTime) + "','" + Quote(lastDep) + "','"
                + Quote(curTime) + "','" + Quote(staff) + "','" + Quote(curDate) + "');", computerName);
        }

        /// <summary>
        /// Null stays null, and string concatenation then writes it as an empty quoted value ''.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
