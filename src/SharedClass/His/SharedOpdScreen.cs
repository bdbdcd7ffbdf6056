/*
 * Reads and writes rows of the opdscreen table in the HIS database through a per-instance
 * SharedConnectData: it builds a content signature for one visit, loads the latest screening that
 * has a recorded weight for a citizen ID, reads the walk_id and cc fields, and inserts a new
 * screening row at visit time. Every query is built by string concatenation, and each value from a
 * caller first goes through SqlText. The read methods that use try/catch log exceptions through
 * conn.WriteLog and return what they had so far. Callers then get an empty string or an object
 * with unset properties instead of an exception.
 */
using System;
using System.Data;
using System.Text;

namespace SharedClass.His
{
    public class SharedOpdScreen
    {
        /// <summary>
        /// Backing fields hold values exactly as DataRow.ToString returns them, so a database NULL
        /// arrives as an empty string, not as null.
        /// </summary>
        string hn, vn,
            vstDate, vstDateDMY,
            bw, height, temperature, waist,
            pulse, rr, bps, bpd, bmi;

        /// <summary>
        /// Each instance creates its own connection helper, and so does every new result object
        /// that GetOpdScreeningByCid builds.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        public string Hn { get => hn; set => hn = value; }
        public string VstDate { get => vstDate; set => vstDate = value; }
        public string VstDateDMY { get => vstDateDMY; set => vstDateDMY = value; }
        public string Bw { get => bw; set => bw = value; }
        public string Height { get => height; set => height = value; }
        public string Temperature { get => temperature; set => temperature = value; }
        public string Waist { get => waist; set => waist = value; }
        public string Pulse { get => pulse; set => pulse = value; }
        public string Rr { get => rr; set => rr = value; }
        public string Bps { get => bps; set => bps = value; }
        public string Bpd { get => bpd; set => bpd = value; }
        public string Bmi { get => bmi; set => bmi = value; }
        public string Vn { get => vn; set => vn = value; }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, so O'Neil
        /// becomes O''Neil. A null value stays null, and concatenation turns it into an empty
        /// literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Builds a content signature for all opdscreen rows of a visit. The block runs only when
        /// the connection is not PostgreSQL, because the query uses MySQL functions such as CONV
        /// and md5. Otherwise the result stays "".
        /// </summary>
        public string GetOpdScreenSignature(string vn)
        {
            string res = "";
            if (!conn.StatusDbPostgreSql)
            {
                SharedOvst sharedOvst = new SharedOvst();
                // The returned text is spliced unescaped into concat_ws, so it must be a column
                // list that is valid for opdscreen.
                string columnAll = sharedOvst.GetColumnsAllByTable("opdscreen");

                try
                {

                    // For each row, the columns are hashed with md5. The hex characters 9–16 and
                    // 25–32 are converted from base 16 to base 10, and each is summed over the
                    // visit's rows. The two sums are then concatenated, so sums 123 and 456 give
                    // "123456".
                    conn.dataSql = conn.HisGetDataSql(@"SELECT CONCAT(sum(CONV(SUBSTRING(md5(concat_ws(" + columnAll + @")), 9,8),16,10)),
                            sum(CONV(SUBSTRING(md5(concat_ws(" + columnAll + @")), 25,8),16,10))) as sig 
                            FROM opdscreen WHERE vn='" + SqlText(vn) + @"';");
                    foreach (DataRow row in conn.dataSql.Rows)
                    {
                        if (row["sig"].ToString() != null)
                        {
                            // The cast expects the provider to return the CONCAT result as a byte
                            // array, which is then decoded as UTF-8 and trimmed. Any other type
                            // throws and is logged by the catch below.
                            Byte[] tmpSig = (Byte[])row["sig"];
                            res = System.Text.Encoding.UTF8.GetString(tmpSig).ToString().Trim();
                        }

                    }
                }catch (Exception ex)
                {
                    conn.WriteLog(ex.ToString());
                }

                
            }
            // Empty on PostgreSQL, when the query yields no signature, or after a logged error.
            return res;
        }

        /// <summary>
        /// Finds the patient through patient.cid, keeps only screenings whose bw is not null, and
        /// takes the one with the highest vn. The visit date is returned twice, as dd-mm-yyyy in
        /// VstDateDMY and yyyy-mm-dd in VstDate. With no match, the returned object has all
        /// properties null.
        /// </summary>
        public SharedOpdScreen GetOpdScreeningByCid(string cid)
        {
            SharedOpdScreen result = new SharedOpdScreen();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT s.*,DATE_FORMAT(s.vstdate,'%d-%m-%Y') AS _vstdateDMY,
                    DATE_FORMAT(s.vstdate,'%Y-%m-%d') AS _vstdate
                    FROM opdscreen s
                    INNER JOIN patient p ON p.hn=s.hn AND p.cid='" + SqlText(cid) + @"'
                    WHERE s.bw IS NOT NULL 
                    ORDER BY s.vn DESC LIMIT 1;
                ");
                // LIMIT 1 means this loop copies at most one row.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    result.Hn = row["hn"].ToString();
                    result.Vn = row["vn"].ToString();
                    result.VstDate = row["_vstdate"].ToString();
                    result.VstDateDMY = row["_vstdateDMY"].ToString();
                    result.Bw = row["bw"].ToString();
                    result.Height = row["height"].ToString();
                    result.Temperature = row["temperature"].ToString();
                    result.Waist = row["waist"].ToString();
                    result.Pulse = row["pulse"].ToString();
                    result.Rr = row["rr"].ToString();
                    result.Bps = row["bps"].ToString();
                    result.Bpd = row["bpd"].ToString();
                    result.Bmi = row["bmi"].ToString();
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return result;
        }

        public string GetWalkIdByVn(string vn)
        {
            return conn.HisSelectField(@"SELECT s.walk_id FROM opdscreen s WHERE s.vn='" + SqlText(vn) + "'; ", "walk_id");
        }

        public string GetCcByVn(string vn)
        {
            return conn.HisSelectField(@"SELECT s.cc FROM opdscreen s WHERE s.vn='" + SqlText(vn) + "'; ", "cc");
        }

        /// <summary>
        /// Adds the first opdscreen row for a visit with a new GUID, the visit date and time, the
        /// walk id and an optional temperature.
        /// </summary>
        public void InsertOpdScreen(string vn, string hn, string curdate, string curtime, string computerName, string walkId)
        {
            string huid = conn.GetUuId();
            // A null, empty or "0" walk id is stored as "1".
            if (walkId == null || walkId == "" || walkId == "0")
            {
                walkId = "1";
            }

            SharedClass.MivoLio.SharedSystemSetting systemSet = new MivoLio.SharedSystemSetting();
            // When the face_detection setting is "1", the temperature comes from the face scanner
            // record for this computer. It is used only if that record's CardNo equals the hn
            // being inserted.
            string statusFaceDetection = systemSet.GetStatus("face_detection");


            string temp = "NULL";
            if (statusFaceDetection == "1")
            {
                SharedClass.MivoLio.SharedFaceSn faceSn = new MivoLio.SharedFaceSn();
                faceSn = faceSn.GetFaceSnByComputerName(computerName);
                if (faceSn.CardNo == hn)
                {
                    temp = faceSn.BodyTemp;
                    if (temp == null || temp == "")
                    {
                        temp = "NULL";
                    }
                }
            }

            string formatSql;
            // The "NULL" marker becomes an unquoted SQL NULL, and any real reading is quoted, so
            // "36.5" becomes '36.5'.
            string tempValue = temp == "NULL" ? "NULL" : "'" + SqlText(temp) + "'";
            // The GUID from GetUuId is the only value concatenated without SqlText.
            formatSql = "INSERT INTO opdscreen(hos_guid, vn, hn, vstdate, vsttime,walk_id,temperature) VALUES('" + huid + "','" + SqlText(vn) + "','" + SqlText(hn) + "','" + SqlText(curdate) + "','" + SqlText(curtime) + "','" + SqlText(walkId) + "'," + tempValue + ");";
            conn.InsertTableHis(formatSql, computerName);


        }


    }
}
