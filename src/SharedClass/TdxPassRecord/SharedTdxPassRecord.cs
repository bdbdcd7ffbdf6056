/*
 * Reads the latest pass record for a device key from the face-device database, through
 * MySqlFaceConnString, and copies its fields onto this instance, which is then returned.
 */
using SharedClass.MivoLio_Appointmtment;

namespace SharedClass.TdxPassRecord
{
    public class SharedTdxPassRecord
    {
        SharedConnectData conn = new SharedConnectData();
        private int id;
        private string deviceKey;
        private string personNo;
        private string idCard;
        private string temperature;
        private string imgUri;
        public int Id {
            get { return id; }
            set { id = value; }
        }
        public string DeviceKey {
            get { return deviceKey; }
            set { deviceKey = value; }
        }
        public string PersonNo {
            get { return personNo; }
            set { personNo = value; }
        }
        public string IdCard {
            get { return idCard; }
            set { idCard = value; }
        }
        public string Temperature {
            get { return temperature; }
            set { temperature = value; }
        }
        public string ImgUri {
            get { return imgUri; }
            set { imgUri = value; }
        }

        /// <summary>
        /// Joins tdx_person so that only records of people with deleted_flag 0 qualify, and ORDER
        /// BY r.id DESC LIMIT 1 keeps the newest record.
        /// </summary>
        public SharedTdxPassRecord GetTdxPassRecordByDeviceKey(string deviceKey)
        {
            conn.dataSql = conn.MyGetDataSql(@"SELECT r.*,p.*
                FROM tdx_pass_record r 
                INNER JOIN tdx_person p ON p.id=r.person_id AND p.deleted_flag=0
                WHERE r.device_key='"+ SqlText.Escape(deviceKey) + @"' ORDER BY r.id DESC LIMIT 1;", conn.MySqlFaceConnString);
            // At most one row is returned; when none is found, the properties keep whatever values
            // they had before the call.
            foreach (System.Data.DataRow val in conn.dataSql.Rows)
            {
                // An empty id leaves Id unchanged instead of letting int.Parse throw.
                if (!string.IsNullOrEmpty(val["id"].ToString()))
                {
                    Id = int.Parse(val["id"].ToString());
                }
                DeviceKey = val["device_key"].ToString();
                PersonNo = val["person_no"].ToString();
                IdCard = val["id_card"].ToString();
                Temperature = val["temperature"].ToString();
                ImgUri = val["img_uri"].ToString();
            }
            return this;
        }
    }
}
