/*
 * Keeps the face_sn table, which pairs a serial number with a computer name and related values.
 * The two single-row lookups fill the current instance and return it, while GetFaceSns returns a
 * new object for each row, ordered by serial number. Save inserts or updates depending on whether
 * the old serial number is found. The original_id and recg_id columns are read as text and parsed
 * only when non-empty, so an empty value gives 0 on new objects but leaves the earlier value on an
 * instance being refilled.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedFaceSn
    {
        SharedConnectData conn = new SharedConnectData();
        private string serialNumber;
        private string computerName;
        private int originalId;
        private string bodyTemp;
        private string cardNo;
        private string idCardNum;
        private int recgId;
        private string urlFace;

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }

            set
            {
                serialNumber = value;
            }
        }

        public string ComputerName
        {
            get
            {
                return computerName;
            }

            set
            {
                computerName = value;
            }
        }

        public int OriginalId
        {
            get
            {
                return originalId;
            }

            set
            {
                originalId = value;
            }
        }

        public string BodyTemp
        {
            get
            {
                return bodyTemp;
            }

            set
            {
                bodyTemp = value;
            }
        }

        public string CardNo
        {
            get
            {
                return cardNo;
            }

            set
            {
                cardNo = value;
            }
        }

        public string IdCardNum
        {
            get
            {
                return idCardNum;
            }

            set
            {
                idCardNum = value;
            }
        }

        public int RecgId
        {
            get
            {
                return recgId;
            }

            set
            {
                recgId = value;
            }
        }

        public string UrlFace
        {
            get
            {
                return urlFace;
            }

            set
            {
                urlFace = value;
            }
        }

        /// <summary>
        /// Fills this instance instead of creating one, so if no row matches, the properties keep
        /// whatever they held before. UrlFace is not read here, unlike in GetFaceSnBySerialNumber.
        /// If several rows match, the last one read wins.
        /// </summary>
        public SharedFaceSn GetFaceSnByComputerName(string computerName)
        {
            conn.dataSql = conn.PeldevioGetDataSql("SELECT f.* FROM face_sn f WHERE f.computer_name='" + SqlValue(computerName) + "'; ");
            foreach (DataRow data in conn.dataSql.Rows)
            {
                SerialNumber = data["serial_number"].ToString();
                ComputerName = data["computer_name"].ToString();
                // A database NULL becomes empty text through ToString, so the parse is skipped.
                // Non-numeric text would make int.Parse throw, and nothing in this method catches
                // it.
                if (!string.IsNullOrEmpty(data["original_id"].ToString()))
                {
                    OriginalId = int.Parse(data["original_id"].ToString());
                }
                BodyTemp = data["body_temp"].ToString();
                CardNo = data["card_no"].ToString();
                IdCardNum = data["idcard_num"].ToString();
                if (!string.IsNullOrEmpty(data["recg_id"].ToString()))
                {
                    RecgId = int.Parse(data["recg_id"].ToString());
                }
            }
            return this;
        }

        /// <summary>
        /// Same pattern as GetFaceSnByComputerName, keyed on serial number, and it also refreshes
        /// UrlFace.
        /// </summary>
        public SharedFaceSn GetFaceSnBySerialNumber(string serialNumber)
        {
            conn.dataSql = conn.PeldevioGetDataSql("SELECT f.* FROM face_sn f WHERE f.serial_number='" + SqlValue(serialNumber) + "'; ");
            foreach (DataRow data in conn.dataSql.Rows)
            {
                SerialNumber = data["serial_number"].ToString();
                ComputerName = data["computer_name"].ToString();
                if (!string.IsNullOrEmpty(data["original_id"].ToString()))
                {
                    OriginalId = int.Parse(data["original_id"].ToString());
                }
                BodyTemp = data["body_temp"].ToString();
                CardNo = data["card_no"].ToString();
                IdCardNum = data["idcard_num"].ToString();
                if (!string.IsNullOrEmpty(data["recg_id"].ToString()))
                {
                    RecgId = int.Parse(data["recg_id"].ToString());
                }
                UrlFace = data["url_face"].ToString();
            }
            return this;
        }

        public List<SharedFaceSn> GetFaceSns()
        {
            List<SharedFaceSn> sharedFaceSns = new List<SharedFaceSn>();
            conn.dataSql = conn.PeldevioGetDataSql("SELECT f.* FROM face_sn f ORDER BY f.serial_number; ");
            foreach (DataRow data in conn.dataSql.Rows)
            {
                // These locals reset to 0 for each row, so an empty column in one row never takes
                // the value from the row before.
                int originalId = 0;
                if (!string.IsNullOrEmpty(data["original_id"].ToString()))
                {
                    originalId = int.Parse(data["original_id"].ToString());
                }
                int recgId = 0;
                if (!string.IsNullOrEmpty(data["recg_id"].ToString()))
                {
                    recgId = int.Parse(data["recg_id"].ToString());
                }
                sharedFaceSns.Add(new SharedFaceSn
                {
                    SerialNumber = data["serial_number"].ToString(),
                    ComputerName = data["computer_name"].ToString(),
                    OriginalId = originalId,
                    BodyTemp = data["body_temp"].ToString(),
                    CardNo = data["card_no"].ToString(),
                    IdCardNum = data["idcard_num"].ToString(),
                    RecgId = recgId,
                    UrlFace = data["url_face"].ToString()
                });
            }
            return sharedFaceSns;
        }

        /// <summary>
        /// serialNumberOld picks the existing row, and serialNumber is the value to store. For
        /// example, Save("B", ..., "A") with row A present updates that row and renames it to B. If
        /// no row A exists, or serialNumberOld is empty, it inserts a new row B.
        /// </summary>
        public void Save(string serialNumber,string computerName, int originalId, string bodyTemp, string cardNo, string idcardNum,string urlFace,string serialNumberOld)
        {
            try
            {
                // An empty new serial number is rejected before any SQL runs. The catch below
                // rethrows it with the same message.
                if (string.IsNullOrEmpty(serialNumber))
                {
                    throw new Exception("serialNumber null");
                }
                if (string.IsNullOrEmpty(originalId.ToString()))
                {
                    originalId = 0;
                }
                // The lookup returns the stored serial, and the UPDATE below uses it as its key.
                string byserialNumber = conn.PeldevioSelectField("SELECT f.serial_number FROM face_sn f WHERE f.serial_number='" + SqlValue(serialNumberOld) + "'; ", "serial_number");
                if (string.IsNullOrEmpty(byserialNumber))
                {
                    // original_id goes into the SQL unquoted, as a number.
                    conn.PeldevioSqlCommand(string.Format("INSERT INTO face_sn(serial_number,computer_name,original_id,body_temp,card_no,idcard_num,url_face) " +
                                       "VALUES('{0}','{1}',{2},'{3}','{4}','{5}','{6}');", SqlValue(serialNumber), SqlValue(computerName), originalId, SqlValue(bodyTemp), SqlValue(cardNo), SqlValue(idcardNum), SqlValue(urlFace)));
                }
                else
                {
                    // The url_face assignment is added only when a value is given, so an empty
                    // urlFace leaves the stored URL unchanged and the {6} slot becomes empty.
                    if (!string.IsNullOrEmpty(urlFace))
                    {
                        urlFace = ",url_face='" + SqlValue(urlFace) + "' ";
                    }
                    conn.PeldevioSqlCommand(string.Format("UPDATE face_sn SET " +
                        "serial_number='{0}',"+
                        "computer_name='{1}',"+
                        "original_id={2}," +
                        "body_temp='{3}'," +
                        "card_no='{4}'," +
                        "idcard_num='{5}' " +
                        "{6} " +
                        "WHERE serial_number='{7}'; ",
                        SqlValue(serialNumber), SqlValue(computerName), originalId, SqlValue(bodyTemp), SqlValue(cardNo), SqlValue(idcardNum), urlFace, SqlValue(byserialNumber)));
                }
            }
            catch (Exception ex)
            {
                // Failures are not logged here, and only the message goes on to the caller.
                throw new Exception(ex.Message);
            }
        }

        public void Delete(string serialNumber)
        {
            conn.PeldevioSqlCommand("DELETE FROM face_sn WHERE serial_number='" + SqlValue(serialNumber) + "'; ");
        }
        
        public void UpdateOriginalId(string originalId, string serialNumber)
        {
            // Unlike Save, this writes original_id as quoted text, taken from a string argument.
            conn.PeldevioSqlCommand("UPDATE face_sn SET original_id='" + SqlValue(originalId) + "' WHERE serial_number='" + SqlValue(serialNumber) + "'; ");
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
