/*
 * Manages two condition lists for the pharmacy: pharmacy_condition_id_1, which pairs a
 * condition_check_id with a code and an optional pharmacy_condition_id, and
 * pharmacy_condition_room, which holds room codes. Instances double as result records, and
 * ConditionCheckId and Code are reused for the room table's condition_id and room_code. The list
 * readers log exceptions and return whatever rows were read before the failure. Insert, UpdateType
 * and InsertRoom validate first and return an empty string on success or a message otherwise.
 */
using System;
using System.Collections.Generic;
using SharedClass;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedPharmacyConditionId1
    {
        /// <summary>
        /// Each instance has its own connection, and the list readers leave their result table in
        /// conn.dataSql.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        private string conditionCheckId;
        private string code;
        private string detail;
        private string checkName;
        private string pharmacy_condition_id;
        public string Code { get => code; set => code = value; }
        public string Detail { get => detail; set => detail = value; }
        public string ConditionCheckId { get => conditionCheckId; set => conditionCheckId = value; }
        public string CheckName { get => checkName; set => checkName = value; }
        public string Pharmacy_condition_id { get => pharmacy_condition_id; set => pharmacy_condition_id = value; }

        /// <summary>
        /// Lists every code with its check name and a readable Detail; Pharmacy_condition_id is not
        /// filled in here.
        /// </summary>
        public List<SharedPharmacyConditionId1> GetCondition()
        {
            List<SharedPharmacyConditionId1> result = new List<SharedPharmacyConditionId1>();
            try
            {
                SharedPttype sptt = new SharedPttype();
                SharedRoom sr = new SharedRoom();
                // The INNER JOIN drops codes whose condition_check_id has no row in
                // condition_check, and the ORDER BY keeps codes of the same check together.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.* ,ch.check_name
                    FROM pharmacy_condition_id_1 c 
                    INNER JOIN condition_check ch ON ch.condition_check_id=c.condition_check_id
                    ORDER BY c.condition_check_id;
                ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    string detail = "";
                    // A check id of "1" marks the code as an insurance code, named through
                    // SharedPttype. Any other id is treated as a room code and named through
                    // SharedRoom, so each row costs one more lookup.
                    if (dr["condition_check_id"].ToString() == "1")
                    {
                        detail = sptt.GetInsuranceNameByInsuranceCode(dr["code"].ToString());
                    }
                    else
                    {
                        // sr is replaced by the room found on each pass, so Detail comes from this
                        // row's room.
                        sr = sr.GetRoomByRoomCode(dr["code"].ToString());
                        detail = sr.RoomName;
                    }

                    result.Add(new SharedPharmacyConditionId1()
                    {
                        ConditionCheckId = dr["condition_check_id"].ToString(),
                        Code = dr["code"].ToString(),
                        Detail = detail,
                        CheckName = dr["check_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Lists room conditions, putting condition_id in ConditionCheckId, room_code in Code and
        /// the room name in Detail; CheckName stays null.
        /// </summary>
        public List<SharedPharmacyConditionId1> GetCondition_Room()
        {
            List<SharedPharmacyConditionId1> result = new List<SharedPharmacyConditionId1>();
            try
            {
                SharedPttype sptt = new SharedPttype();
                SharedRoom sr = new SharedRoom();
                // The LEFT JOIN keeps rooms that are missing from the room table; their DBNull
                // room_name becomes an empty Detail through ToString.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT c.*,r.room_name
                    FROM pharmacy_condition_room c 
                    LEFT JOIN room r ON r.room_code = c.room_code
                    ORDER BY c.condition_id ASC;
                ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    result.Add(new SharedPharmacyConditionId1()
                    {
                        ConditionCheckId = dr["condition_id"].ToString(),
                        Code = dr["room_code"].ToString(),
                        Detail = dr["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns the first code equal to either argument, so one call checks an insurance code
        /// and a room code together. LIMIT 1 with no ORDER BY leaves the choice to the database
        /// when both match.
        /// </summary>
        public string GetCheckByCode(string insuranceCode, string roomCode)
        {
            insuranceCode = conn.ReplaceStringToSql(insuranceCode);
            roomCode = conn.ReplaceStringToSql(roomCode);
            return conn.PeldevioSelectField(@"SELECT c.code 
                FROM pharmacy_condition_id_1 c 
                WHERE c.code IN('" + insuranceCode + "','" + roomCode + "') LIMIT 1; ", "code");
        }

        /// <summary>
        /// Returns the pharmacy_condition_id (queue type) assigned to an insurance code.
        /// </summary>
        public string GetCheckByCodeType(string insuranceCode)
        {
            insuranceCode = conn.ReplaceStringToSql(insuranceCode);
            return conn.PeldevioSelectField(@"SELECT c.pharmacy_condition_id 
                FROM pharmacy_condition_id_1 c 
                WHERE c.code ='" + insuranceCode + "' LIMIT 1; ", "pharmacy_condition_id");
        }
        /// <summary>
        /// Room counterpart: maps a room_code to its condition_id in pharmacy_condition_room.
        /// </summary>
        public string GetCheckByCodeRoom(string roomCode)
        {
            roomCode = conn.ReplaceStringToSql(roomCode);
            return conn.PeldevioSelectField(@"SELECT condition_id 
                FROM pharmacy_condition_room 
                WHERE room_code='" + roomCode + "' LIMIT 1;", "condition_id");
        }
        /// <summary>
        /// Returns "" after inserting; a non-empty message means nothing was written.
        /// </summary>
        public string Insert(string conditionCheckId, string code)
        {
            string result = "";
            conditionCheckId = conn.ReplaceStringToSql(conditionCheckId);
            code = conn.ReplaceStringToSql(code);
            // The checks run on the values after ReplaceStringToSql, in order: missing check id,
            // missing code, then duplicate code.
            if (string.IsNullOrEmpty(conditionCheckId))
            {
                result = "ไม่พบรหัสการเช็ค";
            }
            else if (string.IsNullOrEmpty(code))
            {
                result = "กรุณาระบุ รหัส";
            }
            else if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT c.code FROM pharmacy_condition_id_1 c WHERE c.code='" + code + "'; ", "code")))
            {
                // The duplicate test matches code alone across all check ids, so a code stored
                // under one check cannot be added again under another.
                conn.PeldevioSqlCommand("INSERT INTO pharmacy_condition_id_1(condition_check_id,code) VALUES('" + conditionCheckId + "','" + code + "');");
            }
            else
            {
                result = "มีรหัสนี้อยู่แล้ว";
            }
            return result;
        }

        public void Delete(string conditionCheckId, string code)
        {
            conditionCheckId = conn.ReplaceStringToSql(conditionCheckId);
            code = conn.ReplaceStringToSql(code);
            // A row is removed only when both its check id and its code match.
            conn.PeldevioSqlCommand("DELETE FROM pharmacy_condition_id_1 WHERE condition_check_id='" + conditionCheckId + "' AND code='" + code + "'; ");
        }
        public void DeleteRoom(string conditionId)
        {
            conditionId = conn.ReplaceStringToSql(conditionId);
            // Deletes by condition_id, the key that GetCondition_Room exposes as ConditionCheckId.
            conn.PeldevioSqlCommand("DELETE FROM pharmacy_condition_room WHERE condition_id='" + conditionId + "';");
        }
        /// <summary>
        /// Returns the rows for one code that already have a queue type; the IS NOT NULL filter
        /// hides rows whose type DeleteType cleared.
        /// </summary>
        public List<SharedPharmacyConditionId1> GetConditionType(string CodeId)
        {
            List<SharedPharmacyConditionId1> result = new List<SharedPharmacyConditionId1>();
            try
            {
                CodeId = conn.ReplaceStringToSql(CodeId);
                conn.dataSql = conn.PeldevioGetDataSql(@"
                   SELECT c.* FROM pharmacy_condition_id_1 c WHERE c.code = '" + CodeId + "' AND c.pharmacy_condition_id IS NOT NULL\r\n                ");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    result.Add(new SharedPharmacyConditionId1()
                    {
                        Code = dr["code"].ToString(),
                        Pharmacy_condition_id = dr["pharmacy_condition_id"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Assigns typeId to the row matching conditionCheckId and conditionCheckCode. It returns
        /// "" once the update is sent, or a message when the code or type is empty or the code
        /// already carries that type.
        /// </summary>
        public string UpdateType(string conditionCheckCode, string typeId, string conditionCheckId)
        {
            string result = "";
            conditionCheckCode = conn.ReplaceStringToSql(conditionCheckCode);
            typeId = conn.ReplaceStringToSql(typeId);
            conditionCheckId = conn.ReplaceStringToSql(conditionCheckId);
            if (string.IsNullOrEmpty(conditionCheckCode))
            {
                result = "ไม่พบรหัสการเช็ค";
            }
            else if (string.IsNullOrEmpty(typeId))
            {
                result = "กรุณาระบุ ประเภทคิว";
            }
            else if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT c.code FROM pharmacy_condition_id_1 c WHERE c.code='" + conditionCheckCode + "' AND c.pharmacy_condition_id='" + typeId + "'; ", "code")))
            {
                // code is set to its own value, so only pharmacy_condition_id changes.
                // conditionCheckId is not checked for emptiness, and if no row matches, nothing
                // changes but "" is still returned.
                conn.PeldevioSqlCommand(@"UPDATE pharmacy_condition_id_1 SET
                        code = '" + conditionCheckCode + "',\r\n" +
                        "pharmacy_condition_id = '" + typeId + "'\r\n" +
                        "WHERE condition_check_id = '" + conditionCheckId + "' AND code = '" + conditionCheckCode + "';\r\n" +
                        "                        ");
            }
            else
            {
                result = "มีรหัสนี้อยู่แล้ว";
            }
            return result;
        }

        /// <summary>
        /// Clears the type instead of deleting the row, so the code still appears in GetCondition
        /// but drops out of GetConditionType.
        /// </summary>
        public void DeleteType(string conditionCheckId, string code)
        {
            conditionCheckId = conn.ReplaceStringToSql(conditionCheckId);
            code = conn.ReplaceStringToSql(code);
            conn.PeldevioSqlCommand(@"UPDATE pharmacy_condition_id_1 SET
                        pharmacy_condition_id = null
                        WHERE condition_check_id = '" + conditionCheckId + "' AND code = '" + code + "';\r\n" +
                "                        ");
        }

        /// <summary>
        /// Adds a room_code to pharmacy_condition_room at most once; returns "" on insert, or a
        /// message for an empty or already listed code.
        /// </summary>
        public string InsertRoom(string code)
        {
            string result = "";
            code = conn.ReplaceStringToSql(code);
            if (string.IsNullOrEmpty(code))
            {
                result = "กรุณาระบุ ห้อง";
            }
            else if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT c.room_code FROM pharmacy_condition_room c WHERE c.room_code='" + code + "';", "room_code")))
            {
                conn.PeldevioSqlCommand("INSERT INTO pharmacy_condition_room(room_code) VALUES('" + code + "');");
            }
            else
            {
                result = "มีรหัสนี้อยู่แล้ว";
            }
            return result;
        }
    }
}
