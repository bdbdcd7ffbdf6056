/*
 * Registers the kiosk visit's entry in ovst_seq. It first looks up the patient's person id by hn,
 * then picks a seq_id and a check status from system settings. It then makes sure that seq_id is
 * not already taken and sends a single INSERT through InsertTableHis.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

using SharedClass.MivoLio;

namespace SharedClass.His
{
    public class SharedOvstSeq
    {
        SharedConnectData conn = new SharedConnectData();

        MivoLio.SharedSystemSetting SharedSystemSetting = new MivoLio.SharedSystemSetting();

        public void InsertOvstSeq(
            String computerName,
            String hn,
            String vn,
            String visitNow,
            String visitDate,
            String roomCode,
            String hospitalMain,
            String pttypeName,
            String lastDep)
        {
            SharedPerson sp = new SharedPerson();
            String personId = sp.GetPersonIdByHn(hn);

            SharedSerial serial = new SharedSerial();
            MivoLio.SharedSystemSetting sys = new MivoLio.SharedSystemSetting();

            String versionHos = sys.GetList("hosxp_version");

            String pttype_check_status_id = "";

            String seq_id = "";
            // When hosxp_version is "4", the id is the table's highest seq_id plus one, or 1 on an
            // empty table; otherwise it comes from the ovst_seq_id serial.
            if (versionHos == "4")
            {
                seq_id = conn.HisSelectField("SELECT COALESCE(MAX(o.seq_id + 1),1) AS cc FROM ovst_seq o;", "cc");
            }
            else
            {
                seq_id = serial.GetSerialNumber("ovst_seq_id", computerName);
            }


            String pttypeCheck = sys.GetList("NotCheckPttypeStatus");

            // A status of "1" maps to check status "2", and any other value maps to "1". The list
            // value of the same key fills the pttype_check column.
            if (sys.GetStatus("NotCheckPttypeStatus") == "1")
            {
                pttype_check_status_id = "2";
            }
            else
            {
                pttype_check_status_id = "1";
            }

            // The seq_id is replaced by max+1 if it is already taken. For example, if the serial
            // yields 500, 500 exists and the largest seq_id is 520, the row gets 521.
            String seqN = conn.HisSelectField("SELECT seq_id FROM ovst_seq WHERE seq_id ='" + seq_id + "' LIMIT 1","seq_id");
            if (!String.IsNullOrEmpty(seqN))
            {
                seq_id = conn.HisSelectField("SELECT COALESCE(MAX(o.seq_id + 1),1) AS cc FROM ovst_seq o;", "cc");
            }


            // seq_id goes in unquoted as a number. visitNow fills the check, update and last-check
            // times, and lastDep fills register_depcode.
            String sql = @"INSERT INTO ovst_seq(vn,seq_id, pttype_check,pttype_check_datetime,pttype_check_staff,pcu_person_id, nhso_seq_id, update_datetime, promote_visit,last_check_datetime,pttype_check_status_id,hospital_department_id,register_depcode,register_computer,pttype_list_text,hospmain_list_text) VALUES(" +
@"'" + vn + @"'," +
seq_id + @"," +
"'" + pttypeCheck + @"'," +
conn.ReplaceInsertStringNull(visitNow) + @"," +
"'kiosk'," +
conn.ReplaceInsertStringNull(personId) + @"," +
"0," +
conn.ReplaceInsertStringNull(visitNow) + @"," +
"'N'," +
conn.ReplaceInsertStringNull(visitNow) + @"," +
"'" + pttype_check_status_id + @"'," +
"'1'," +
"'" + lastDep + @"'," +
conn.ReplaceInsertStringNull(computerName) + @"," +
conn.ReplaceInsertStringNull(pttypeName) + @"," +
conn.ReplaceInsertStringNull(hospitalMain) + ");";

            conn.InsertTableHis(sql, computerName);
        }

    }
}
