/*
 * Records which vn had its queue type replaced and with what, stamped with today's date and time;
 * LoadUpdateQueueType skips any vn found here.
 */
namespace SharedClass.MivoLio
{
    class SharedPatientDataTrack
    {
        private SharedConnectData conn = new SharedConnectData();

        public void Insert(string vn, string queueType)
        {
            conn.PeldevioSqlCommand(@"INSERT INTO patient_data_track(vn, queue_type, date, time) VALUES(
                '" + conn.ReplaceStringToSql(vn) + @"',
                '" + conn.ReplaceStringToSql(queueType) + @"',
                CURDATE(),
                CURTIME());
            ");
        }
    }
}
