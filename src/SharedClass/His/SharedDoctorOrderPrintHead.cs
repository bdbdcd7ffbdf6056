/*
 * Runs the same checks on doctor_order_print_head: a Y/N flag for whether the vn has a row, and an
 * order time.
 */
namespace SharedClass.His
{
    public class SharedDoctorOrderPrintHead
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetStatusPrintByVn(string vn)
        {
            return string.IsNullOrEmpty(conn.HisSelectField("SELECT h.vn FROM doctor_order_print_head h WHERE h.vn=@p0 LIMIT 1;", "vn", vn)) ? "N" : "Y";
        }

        public string GetOrderTimeByVn(string vn)
        {
            // Sorts ascending, so this returns the earliest order time, unlike the latest-first
            // lookup in SharedDoctorOrderPrint.
            return conn.HisSelectField("SELECT TIME_FORMAT(h.order_time,'%H:%i:%s') AS _order_time FROM doctor_order_print_head h WHERE h.vn=@p0 ORDER BY h.order_time LIMIT 1;", "_order_time", vn);
        }
    }
}
