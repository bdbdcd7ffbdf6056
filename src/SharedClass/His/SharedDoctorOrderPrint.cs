/*
 * Reads doctor_order_print for one visit: whether any row exists, and the room code and order time
 * of its most recent row.
 */
namespace SharedClass.His
{
    public class SharedDoctorOrderPrint
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetStatusPrintByVn(string vn)
        {
            // Gives "Y" when at least one print row exists for the vn, and "N" when the lookup
            // returns null or empty.
            return string.IsNullOrEmpty(conn.HisSelectField("SELECT d.vn FROM doctor_order_print d WHERE d.vn=@p0 LIMIT 1;", "vn", vn)) ? "N" : "Y";
        }

        public string GetRoomCodeByVn(string vn)
        {
            return conn.HisSelectField("SELECT d.depcode FROM doctor_order_print d WHERE d.vn=@p0 ORDER BY d.order_time DESC LIMIT 1;", "depcode", vn);
        }

        public string GetOrderTimeByVn(string vn)
        {
            // The latest order_time is formatted as 24-hour hours:minutes:seconds.
            return conn.HisSelectField("SELECT TIME_FORMAT(d.order_time,'%H:%i:%s') AS _order_time FROM doctor_order_print d WHERE d.vn=@p0 ORDER BY d.order_time DESC LIMIT 1;", "_order_time", vn);
        }
    }
}
