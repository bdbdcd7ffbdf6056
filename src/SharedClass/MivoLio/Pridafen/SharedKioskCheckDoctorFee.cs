/*
 * Reads, checks, adds and removes rows of the kiosk_check_doctorfee table, each pairing an
 * insurance code and name with a kiosk menu id. The class also serves as the row model: its four
 * properties hold one row, and GetConditionCheckNhso returns a list of new instances built from a
 * query. InsertCheckNhso takes the insurance name from a SharedPttype lookup of the code and
 * refuses a code/menu pair that already exists. It returns an empty string on success and a
 * message otherwise. Every value goes through Escape before it is put in the SQL text, which runs
 * on the instance's SharedConnectData.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio.Pridafen
{
    public class SharedKioskCheckDoctorFee
    {
        /// <summary>
        /// Runs every query for this instance; GetConditionCheckNhso stores its result table in
        /// conn.dataSql, so that field holds the rows of the last read.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        private string conditionId;
        private string insuranceCode;
        private string insuranceName;
        private string kioskMenuId;

        /// <summary>
        /// Escapes a value with MySqlHelper.EscapeString before it is placed inside single quotes
        /// in SQL text. Null comes back as null, and interpolation renders null as an empty string,
        /// so a null argument becomes '' in the query.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// นำค่าส่วนตัวมา
        /// </summary>
        public string ConditionId
        {
            get { return conditionId; }
            set { conditionId = value; }
        }
        public string InsuranceCode
        {
            get { return insuranceCode; }
            set { insuranceCode = value; }
        }
        public string InsuranceName
        {
            get { return insuranceName; }
            set { insuranceName = value; }
        }
        public string KioskMenuId
        {
            get { return kioskMenuId; }
            set { kioskMenuId = value; }
        }
        /// <summary>
        /// Returns the menu's rows ordered by condition_id. Any exception is written to the log and
        /// the list built so far, possibly empty, is returned instead of being thrown.
        /// </summary>
        public List<SharedKioskCheckDoctorFee> GetConditionCheckNhso(string kiosk_menu_id)
        {
            List<SharedKioskCheckDoctorFee> list = new List<SharedKioskCheckDoctorFee>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql($@"SELECT k.* FROM kiosk_check_doctorfee k 
                 WHERE k.kiosk_menu_id ='{Escape(kiosk_menu_id)}' ORDER BY k.condition_id");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    list.Add(new SharedKioskCheckDoctorFee
                    {
                        ConditionId = dr["condition_id"].ToString(),
                        InsuranceCode = dr["insurance_code"].ToString(),
                        InsuranceName = dr["insurance_name"].ToString(),
                        KioskMenuId = dr["kiosk_menu_id"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Returns the stored insurance_code for the menu and code, which equals the insurance_code
        /// argument when such a row exists.
        /// </summary>
        public string GetCheckNhso(string kiosk_menu_id,string insurance_code)
        {
            return conn.PeldevioSelectField($@"SELECT s.insurance_code FROM kiosk_check_doctorfee s WHERE s.kiosk_menu_id='{Escape(kiosk_menu_id)}' AND s.insurance_code = '{Escape(insurance_code)}'; ", "insurance_code");
        }
        public string InsertCheckNhso(string code,string kioskId)
        {
            string message = "";
            // The code is checked before the kiosk id, so when both are empty only the message for
            // the code is returned.
            if (string.IsNullOrEmpty(code))
            {
                message = "กรุณาระบุ สิทธิการรักษา";
            }
            else if(string.IsNullOrEmpty(kioskId))
            {
                message = "kioskId Null";
            }
            else
            {
                His.SharedPttype sp = new His.SharedPttype();
                // The name saved with the row comes from this lookup, not from the caller.
                sp = sp.GetPttypeByPttypeCode(code);
                // Inserts only when no condition_id is found for this code and menu. condition_id
                // is not in the INSERT column list.
                if (string.IsNullOrEmpty(conn.PeldevioSelectField($@"SELECT c.condition_id FROM kiosk_check_doctorfee c WHERE c.insurance_code='{Escape(code)}' AND c.kiosk_menu_id='{Escape(kioskId)}';", "condition_id")))
                {
                    conn.PeldevioSqlCommand($@"
                        INSERT INTO kiosk_check_doctorfee
                        (insurance_code,insurance_name,kiosk_menu_id)
                        VALUES
                        ('{Escape(code)}',
                        '{Escape(sp.PttypeName)}',
                        '{Escape(kioskId)}');");
                }
                else
                {
                    message = "มีรหัสนี้อยู่แล้ว";
                }
            }
            // An empty string means the row was inserted.
            return message;
        }
        public void Delete(string conditionId, string kioskId)
        {
            // Both ids must match, so a condition id taken from another menu deletes nothing.
            conn.PeldevioSqlCommand($@"DELETE FROM kiosk_check_doctorfee where condition_id = '{Escape(conditionId)}' AND kiosk_menu_id ='{Escape(kioskId)}';");
        }
    }
}
