/*
 * Reads and maintains the kiosk_check_nhso table, which pairs kiosk menu ids with insurance codes.
 * Each instance serves both as a row object and as the entry point for queries.
 * GetConditionCheckNhso builds new instances from the rows of one menu, and GetCheckNhso probes
 * for a single menu and code pair. InsertCheckNhso validates its input, refuses duplicates and
 * then adds a row, while Delete removes one condition. Every argument placed in SQL text goes
 * through SqlText first, and all database work uses this instance's own SharedConnectData.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio.Pridafen
{
    public class SharedKioskCheckNhso
    {
        /// <summary>
        /// Each instance owns its helper; GetConditionCheckNhso parks its result table in the
        /// helper's dataSql field and then reads it back from there.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        #region Get/Set

        private string conditionId;
        public string ConditionId
        {
            get { return conditionId; }
            set { conditionId = value; }
        }

        private string insuranceCode;
        public string InsuranceCode
        {
            get { return insuranceCode; }
            set { insuranceCode = value; }
        }

        private string insuranceName;
        public string InsuranceName
        {
            get { return insuranceName; }
            set { insuranceName = value; }
        }

        private string kioskMenuId;
        public string KioskMenuId
        {
            get { return kioskMenuId; }
            set { kioskMenuId = value; }
        }

        #endregion

        #region GetData

        /// <summary>
        /// Rows come back ordered by condition_id. Any exception is logged and swallowed, so the
        /// caller gets whatever was collected before the failure, often an empty list, and never an
        /// exception.
        /// </summary>
        public List<SharedKioskCheckNhso> GetConditionCheckNhso(string kiosk_menu_id)
        {
            List<SharedKioskCheckNhso> listSharedKioskCheckNhso = new List<SharedKioskCheckNhso>();

            try
            {
                conn.dataSql = conn.PeldevioGetDataSql
                (@"SELECT k.* FROM kiosk_check_nhso k 
                 WHERE k.kiosk_menu_id ='" + SqlText(kiosk_menu_id) + @"' ORDER BY k.condition_id");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    listSharedKioskCheckNhso.Add(new SharedKioskCheckNhso
                    {
                        ConditionId = row["condition_id"].ToString(),
                        InsuranceCode = row["insurance_code"].ToString(),
                        InsuranceName = row["insurance_name"].ToString(),
                        KioskMenuId = row["kiosk_menu_id"].ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }


            return listSharedKioskCheckNhso;
        }

        public string GetCheckNhso(string kiosk_menu_id, string insurance_code)
        {
            // Looks up the insurance_code column for the given pair. InsertCheckNhso treats an
            // empty result from the same helper as meaning that no such row exists.
            return conn.PeldevioSelectField(@"SELECT s.insurance_code FROM kiosk_check_nhso s WHERE s.kiosk_menu_id='" + SqlText(kiosk_menu_id) + @"' AND s.insurance_code = '" + SqlText(insurance_code) + @"'; ", "insurance_code");
        }

        private static string SqlText(string value)
        {
            // Doubles backslashes and single quotes so the value can sit inside a single-quoted
            // SQL literal: O'Neil becomes O''Neil and a\b becomes a\\b. Null is returned as is,
            // and concatenating null in C# adds nothing, so it yields an empty literal ''.
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region Insert/Update/Delete
        /// <summary>
        /// Returns an empty string on success. It returns a non-empty message when code is null or
        /// empty, a different one when kioskId is, and a third when the pair already exists; in
        /// those cases nothing is written.
        /// </summary>
        public string InsertCheckNhso(string code, string kioskId)
        {
            string message = "";
            if (String.IsNullOrEmpty(code))
            {
                message = "กรุณาระบุ สิทธิการรักษา";
            }
            else if (string.IsNullOrEmpty(kioskId))
            {
                message = "kioskId Null";
            }
            else
            {
                SharedClass.His.SharedPttype _sharedPttype = new His.SharedPttype();
                // The stored insurance_name comes from this lookup by code, not from the caller.
                // The lookup runs before the duplicate check, so it happens even when nothing is
                // inserted.
                _sharedPttype = _sharedPttype.GetPttypeByPttypeCode(code);

                if (String.IsNullOrEmpty(conn.PeldevioSelectField("SELECT c.condition_id FROM kiosk_check_nhso c WHERE c.insurance_code='" + SqlText(code) + "' AND c.kiosk_menu_id='" + SqlText(kioskId) + "';", "condition_id")))
                {
                    // condition_id is left out of the column list, so its value comes from the
                    // table's own default for that column.
                    conn.PeldevioSqlCommand(@"
                        INSERT INTO kiosk_check_nhso
                        (insurance_code,insurance_name,kiosk_menu_id)
                        VALUES
                        ('" + SqlText(code) + @"',
                        '" + SqlText(_sharedPttype.PttypeName) + @"',
                        '" + SqlText(kioskId) + @"');");
                }
                else
                {
                    message = "มีรหัสนี้อยู่แล้ว";
                }
            }
            return message;
        }

        public void Delete(string conditionId, string kioskId)
        {
            // Both ids must match, so a condition id that belongs to another menu deletes nothing.
            conn.PeldevioSqlCommand("DELETE FROM kiosk_check_nhso where condition_id = '" + SqlText(conditionId) + "' AND kiosk_menu_id ='" + SqlText(kioskId) + "';");
        }


        #endregion
    }
}
