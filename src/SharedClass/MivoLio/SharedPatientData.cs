/*
 * Stores per-visit patient queue entries in patient_data and derives the queue text shown for a
 * visit. SharedSystemSetting decides how that text is built. StatusOpdSystemId chooses between
 * category plus number, a stored queue_type, or numbers taken from SharedVisitQueue or SharedOapp.
 * PharmacySystem picks the format used for pharmacy displays. The two Load methods are batch
 * passes that rewrite queue_type from other sources; one records processed visits in
 * patient_data_track so later runs skip them.
 */
using SharedClass.His;
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedPatientData
    {
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Its settings are compared as strings in each branch below, read through this instance at
        /// call time.
        /// </summary>
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
        private string vn;
        private string hn;
        private string categoryName;
        private string qnumber;
        private string queueType;

        public string Vn { get => vn ; set => vn = value ; }
        public string Hn { get => hn ; set => hn = value ; }
        public string CategoryName { get => categoryName ; set => categoryName = value ; }
        public string Qnumber { get => qnumber ; set => qnumber = value ; }
        public string QueueType { get => queueType ; set => queueType = value ; }

        /// <summary>
        /// Loads the patient_data row for a vn. No match, or an error (which is logged), yields an
        /// object with null fields.
        /// </summary>
        public SharedPatientData GetPatientDataByVn(string vn)
        {
            SharedPatientData data = new SharedPatientData();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT p.* FROM patient_data p WHERE p.vn='" + conn.ReplaceStringToSql(vn) + @"'; ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    data.Vn = row["vn"].ToString();
                    data.Hn = row["hn"].ToString();
                    data.CategoryName = row["category_name"].ToString();
                    data.Qnumber = row["qnumber"].ToString();
                    data.QueueType = row["queue_type"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns category plus number unless StatusOpdSystemId is "3" to "6" and a stored
        /// queue_type exists for the vn, in which case the stored value wins. For example, "A" and
        /// "12" give "A12" when nothing is stored.
        /// </summary>
        public string GetQueueTypeByVn(string vn, string categoryName, string qnumber)
        {
            string queueType = categoryName + qnumber;
            if (sharedSystemSetting.StatusOpdSystemId == "3" ||
                sharedSystemSetting.StatusOpdSystemId == "4" ||
                sharedSystemSetting.StatusOpdSystemId == "5" ||
                sharedSystemSetting.StatusOpdSystemId == "6")
            {
                SharedPatientData sharedPatientData = new SharedPatientData();
                sharedPatientData = sharedPatientData.GetPatientDataByVn(vn);
                if (!string.IsNullOrEmpty(sharedPatientData.QueueType))
                {
                    queueType = sharedPatientData.QueueType;
                }
            }
            return queueType;
        }

        /// <summary>
        /// PharmacySystem "1" or "2" uses the stored queue_type only when StatusOpdSystemId is "3".
        /// PharmacySystem "3", "4", "6" or "10" formats the number with GetFormatQnumberRx. Any
        /// other value keeps category plus the raw number.
        /// </summary>
        public string GetQueueTypeFiRxByVn(string vn, string categoryName, string qnumber)
        {
            string queueType = categoryName + qnumber;

            if (sharedSystemSetting.PharmacySystem == "1" || sharedSystemSetting.PharmacySystem == "2")
            {
                if (sharedSystemSetting.StatusOpdSystemId == "3")
                {
                    SharedPatientData sharedPatientData = new SharedPatientData();
                    sharedPatientData = sharedPatientData.GetPatientDataByVn(vn);
                    if (!string.IsNullOrEmpty(sharedPatientData.QueueType))
                    {
                        queueType = sharedPatientData.QueueType;
                    }
                }
            }
            else if (sharedSystemSetting.PharmacySystem == "3" ||
                sharedSystemSetting.PharmacySystem == "4" ||
                sharedSystemSetting.PharmacySystem == "6" ||
                sharedSystemSetting.PharmacySystem == "10")
            {
                queueType = categoryName + conn.GetFormatQnumberRx(qnumber);
            }

            return queueType;
        }

        /// <summary>
        /// Returns the vn when a patient_data row exists for it, so callers can test existence
        /// through an empty result, as Insert does.
        /// </summary>
        public string GetVnByVn(string vn)
        {
            return conn.PeldevioSelectField("SELECT d.vn FROM patient_data d WHERE d.vn='" + conn.ReplaceStringToSql(vn) + @"'; ", "vn");
        }

        /// <summary>
        /// Returns queue_type only when a row with this hn already carries exactly that queue_type,
        /// which makes it an existence check for the pair.
        /// </summary>
        public string GetQueueTypeByHnAndQueueType(string hn, string queueType)
        {
            return conn.PeldevioSelectField("SELECT d.queue_type FROM patient_data d WHERE d.hn='" + conn.ReplaceStringToSql(hn) + @"' AND d.queue_type='" + conn.ReplaceStringToSql(queueType) + @"'; ", "queue_type");
        }

        /// <summary>
        /// Adds a visit only when its vn is not stored yet, so repeat calls leave the first entry
        /// in place. Errors are logged and not rethrown, so callers get no sign of a failed insert.
        /// </summary>
        public void Insert(string vn, string hn, string categoryName, string qnumber, string roomCode, string walkId)
        {
            try
            {
                if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT p.vn FROM patient_data p WHERE p.vn='" + conn.ReplaceStringToSql(vn) + "'; ", "vn")))
                {
                    string queueType = categoryName + qnumber;
                    // Settings "3" and "6" pad the number with conn.GetFormatQnumber. Setting "4"
                    // prefers SharedVisitQueue's QueueNo, and "5" prefers SharedOapp's QDoctor-QNo
                    // (e.g. "D2" and "15" give "D2-15"); both fall back to the padded number. Any
                    // other setting stores category plus the raw number.
                    switch (sharedSystemSetting.StatusOpdSystemId)
                    {
                        case "3":
                            queueType = categoryName + conn.GetFormatQnumber(qnumber);
                            break;
                        case "4":
                            SharedVisitQueue sharedVisitQueue = new SharedVisitQueue();
                            sharedVisitQueue = sharedVisitQueue.GetVisitQueueByVn(vn);
                            if (!string.IsNullOrEmpty(sharedVisitQueue.QueueNo))
                            {
                                queueType = sharedVisitQueue.QueueNo;
                            }
                            else
                            {
                                queueType = categoryName + conn.GetFormatQnumber(qnumber);
                            }
                            break;
                        case "5":
                            SharedOapp sharedOapp = new SharedOapp();
                            sharedOapp = sharedOapp.GetQueueTypeByVn(vn);
                            if (!string.IsNullOrEmpty(sharedOapp.QNo))
                            {
                                queueType = sharedOapp.QDoctor + "-" + sharedOapp.QNo;
                            }
                            else
                            {
                                queueType = categoryName + conn.GetFormatQnumber(qnumber);
                            }
                            break;
                        case "6":
                            queueType = categoryName + conn.GetFormatQnumber(qnumber);
                            break;
                    }

                    conn.PeldevioSqlCommand(@"INSERT INTO patient_data(vn, hn, category_name, qnumber, queue_type, room_code,walk_id,date, time) VALUES(
                        '" + conn.ReplaceStringToSql(vn) + @"',
                        '" + conn.ReplaceStringToSql(hn) + @"',
                        '" + conn.ReplaceStringToSql(categoryName) + @"',
                        '" + conn.ReplaceStringToSql(qnumber) + @"',
                        '" + conn.ReplaceStringToSql(queueType) + @"',
                        '" + conn.ReplaceStringToSql(roomCode) + @"',
                        '" + conn.ReplaceStringToSql(walkId) + @"',
                        CURDATE(),
                        CURTIME());");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        public void UpdateQueueType(string vn, string queueType)
        {
            conn.PeldevioSqlCommand(@"UPDATE patient_data SET 
                queue_type='" + conn.ReplaceStringToSql(queueType) + @"' 
                WHERE vn='" + conn.ReplaceStringToSql(vn) + @"';");
        }

        /// <summary>
        /// Backfills queue_type for today's untracked visits, oldest first, using the QueueNo from
        /// SharedVisitQueue. Each updated vn is tracked straight after, so the next run skips it.
        /// Visits without a QueueNo stay untracked and are tried again on the next run.
        /// </summary>
        public void LoadUpdateQueueType()
        {
            try
            {
                SharedVisitQueue sharedVisitQueue = new SharedVisitQueue();
                SharedPatientDataTrack sharedPatientDataTrack = new SharedPatientDataTrack();
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT p.* 
                    FROM patient_data p 
                    WHERE p.date=CURDATE() AND p.vn NOT IN(SELECT t.vn FROM patient_data_track t) 
                    ORDER BY p.time;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    sharedVisitQueue = sharedVisitQueue.GetVisitQueueByVn(row["vn"].ToString());
                    if (!string.IsNullOrEmpty(sharedVisitQueue.QueueNo))
                    {
                        conn.PeldevioSqlCommand(@"UPDATE patient_data SET 
                            queue_type='" + conn.ReplaceStringToSql(sharedVisitQueue.QueueNo) + @"' 
                            WHERE vn='" + conn.ReplaceStringToSql(row["vn"].ToString()) + @"';");
                        sharedPatientDataTrack.Insert(row["vn"].ToString(), sharedVisitQueue.QueueNo);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// For each row from GetQueueYommarach, builds QDoctor-QNo and writes a queue type to
        /// patient_data by VisitVn, then passes the same value to UpdateQueueHisStatus. When a row
        /// for the hn already carries that text, the stored value is the one written. Any error is
        /// logged and ends the rest of the pass.
        /// </summary>
        public void LoadUpdateQueueTypeFensanix()
        {
            try
            {
                SharedMivolioTrackOvst sharedMivolioTrackOvst = new SharedMivolioTrackOvst();
                SharedOvst sharedOvst = new SharedOvst();
                System.Collections.Generic.List<SharedOvst> sharedOvsts = sharedOvst.GetQueueYommarach();
                foreach (SharedOvst row in sharedOvsts)
                {
                    string _queueType = row.QDoctor + "-" + row.QNo;
                    string queueType = GetQueueTypeByHnAndQueueType(row.Hn, _queueType);
                    if (string.IsNullOrEmpty(queueType))
                    {
                        UpdateQueueType(row.VisitVn, _queueType);
                        sharedMivolioTrackOvst.UpdateQueueHisStatus(row.VisitVn, _queueType);
                    }
                    else
                    {
                        UpdateQueueType(row.VisitVn, queueType);
                        sharedMivolioTrackOvst.UpdateQueueHisStatus(row.VisitVn, queueType);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
    }
}
