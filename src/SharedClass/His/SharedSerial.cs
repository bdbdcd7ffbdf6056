/*
 * Takes the next number for a named counter from the database function GET_SERIALNUMBER. It then
 * records the matching serial-table update in the replicate log.
 */
using System.Linq;

namespace SharedClass.His
{
    public class SharedSerial
    {
        private SharedConnectData conn = new SharedConnectData();
        public string GetSerialNumber(string name,string computerName)
        {
            string serialNumber = conn.HisSelectField("SELECT GET_SERIALNUMBER('" + name + "') AS cc;", "cc");

            // The number is placed in the SQL without quotes, so it must be numeric text.
            string sqlCommand = "UPDATE serial SET serial_no=" + serialNumber + " WHERE name='" + name + "';";
            SharedReplicateLog sharedReplicateLog = new SharedReplicateLog();
            sharedReplicateLog.InsertReplicatelog(sqlCommand, computerName);

            return serialNumber;
        }


        /// <summary>
        /// Keeps drawing numbers until one is not already used as a lab_order_number in lab_head.
        /// Only the final number is logged for replication. int.Parse throws if the count comes
        /// back non-numeric.
        /// </summary>
        public string GetSerialNumberLock(string name,string computerName)
        {
            string serialNumber = "";
            string existingCount = "0";
            do
            {
                //อ่าน serial_number ปัจจุบัน
                serialNumber = conn.HisSelectField("SELECT GET_SERIALNUMBER('" + name + "') AS cc;", "cc");

                //ตรวจสอบว่ามี lab_order_number นี้หรือยัง
                existingCount = conn.HisSelectField("select count(*) as cc from lab_head where lab_order_number = '" + serialNumber + "';", "cc");
            }
            while (int.Parse(existingCount) > 0);

            string sqlCommand = "UPDATE serial SET serial_no=" + serialNumber + " WHERE name='" + name + "';";
            SharedReplicateLog sharedReplicateLog = new SharedReplicateLog();
            sharedReplicateLog.InsertReplicatelog(sqlCommand, computerName);


            return serialNumber;
        }
    }
}
