/*
 * Maps kiosk computers, by computer_name, to a room and an optional pending queue number in
 * other_kiosk, and turns a pending number into slip data. Insert registers or reassigns a computer
 * and clears its number, and UpdateQnumber stores one. GetDataPrintSlipByComputerName uses the
 * number up: it reads the kiosk, clears qnumber, then asks SharedOtherQueue for the print data.
 * The read methods log errors and return empty objects; the write methods do not catch.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedOtherKiosk
    {
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Reloaded on every GetOtherKioskByComputerName call to read HospitalCode.
        /// </summary>
        private SharedClass.His.SharedOpdConfig sharedOpdConfig = new His.SharedOpdConfig();

        private string Escape(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

        private string computerName;
        private string roomCode;
        private string qnumber;
        private string roomName;


        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }

        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        public string Qnumber
        {
            get { return qnumber; }
            set { qnumber = value; }
        }

        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }


        public SharedOtherKiosk GetOtherKioskByComputerName(string computerName)
        {
            SharedOtherKiosk shared = new SharedOtherKiosk();
            // The config read sits outside the try, so an error there is not logged by this method
            // and reaches the caller.
            sharedOpdConfig = sharedOpdConfig.GetOpdConfig();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name 
                    FROM other_kiosk k 
                    LEFT JOIN room r ON r.room_code=k.room_code
                    WHERE k.computer_name='" + Escape(computerName) + @"'; ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    shared.ComputerName = dr["computer_name"].ToString();
                    shared.RoomCode = dr["room_code"].ToString();
                    shared.Qnumber = dr["qnumber"].ToString();
                    // When HospitalCode is "11025", the room name is left empty. For any other
                    // code it comes from the room table, and it is empty when the LEFT JOIN finds
                    // no room.
                    shared.RoomName = sharedOpdConfig.HospitalCode != "11025" ? dr["room_name"].ToString() : ""; 
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }


        public SharedDataPrintSlip GetDataPrintSlipByComputerName(string computerName)
        {
            SharedDataPrintSlip shared = new SharedDataPrintSlip();
            try
            {
                SharedOtherKiosk otherKiosk = GetOtherKioskByComputerName(computerName);
                // Slip data is produced only while a qnumber is pending; otherwise an empty
                // SharedDataPrintSlip is returned.
                if (!string.IsNullOrEmpty(otherKiosk.Qnumber))
                {
                    // qnumber is cleared before the print data is read, so each stored number
                    // yields one slip and a second call for the same computer returns an empty
                    // object.
                    UpdateQnumberNull(computerName);
                    SharedOtherQueue otherQueue = new SharedOtherQueue();
                    otherQueue = otherQueue.GetDataPrint(otherKiosk.RoomCode, otherKiosk.Qnumber);

                    shared.QueueType = otherQueue.QueueType;
                    shared.RoomName = otherQueue.RoomName;
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }

        
        


        /// <summary>
        /// บันทึก
        /// </summary>
        /// <param name="computerName"></param>
        /// <param name="roomCode"></param>
        public void Insert(string computerName,string roomCode)
        {
            // Escaped once here and reused in both queries. Unlike Escape, this calls
            // ReplaceStringToSql even on null or empty input.
            computerName = conn.ReplaceStringToSql(computerName);
            if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT k.computer_name 
                FROM other_kiosk k 
                WHERE k.computer_name='" + computerName + @"'; ", "computer_name")))
            {
                conn.PeldevioSqlCommand(@"INSERT INTO other_kiosk(computer_name,room_code) VALUES('" + computerName + @"','" + Escape(roomCode) + @"');");
            }
            else
            {
                // Re-registering a known computer moves it to the new room and drops any pending
                // number.
                conn.PeldevioSqlCommand(@"UPDATE other_kiosk SET 
                    room_code='" + Escape(roomCode) + @"',
                    qnumber=NULL
                    WHERE computer_name='" + computerName + @"'; ");
            }
        }


        public void UpdateQnumber(string computerName,string roomCode,string qnumber)
        {
            // Overwrites room_code as well. qnumber passes through ReplaceInsertIntNull and is
            // written unquoted.
            conn.PeldevioSqlCommand(@"UPDATE other_kiosk SET 
                room_code='" + Escape(roomCode) + @"',
                qnumber=" + conn.ReplaceInsertIntNull(qnumber) + @" 
                WHERE computer_name='" + Escape(computerName) + @"'; ");
        }


        public void UpdateQnumberNull(string computerName)
        {
            conn.PeldevioSqlCommand(@"UPDATE other_kiosk SET 
                qnumber=NULL
                WHERE computer_name='" + Escape(computerName) + @"'; ");
        }


    }
}
