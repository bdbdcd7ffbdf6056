/*
 * Keeps the rows of the priority_rx table (each joined to a color row and, in some queries, to a
 * condition row) and serves as both the row object and the class that reads and writes those rows.
 * Read methods run a SELECT through the shared connection object and copy each result row into new
 * SharedPriorityRx instances. Write methods check the input in a fixed order and return the first
 * failing message, or an empty string once the INSERT or UPDATE has been issued. The "Chai"/"Chi"
 * variants scope the same work to one room_code. Every value is escaped with EscapeSql and
 * concatenated into the SQL text.
 */
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedPriorityRx
    {
        /// <summary>
        /// Each instance builds its own connection helper, so every object created while reading
        /// rows carries one too. Query results are placed in conn.dataSql and read back right away,
        /// so that field holds only the most recent result.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        string priorityRxId ;

        public string PriorityRxId
        {
            get { return priorityRxId; }
            set { priorityRxId = value; }
        }
        string priorityName ;

        public string PriorityName
        {
            get { return priorityName; }
            set { priorityName = value; }
        }
        string priorityColorId;

        public string PriorityColorId
        {
            get { return priorityColorId; }
            set { priorityColorId = value; }
        }
        string categoryName;

        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }
        string colorCode;

        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
        }
        string colorName;

        public string ColorName
        {
            get { return colorName; }
            set { colorName = value; }
        }
        /// <summary>
        /// Filled by the read methods from the pharmacy_condition_id column. Only Update and
        /// UpdateChai write it back to the table.
        /// </summary>
        string pharmacyConditionId;

        public string PharmacyConditionId
        {
            get { return pharmacyConditionId; }
            set { pharmacyConditionId = value; }
        }
        string conditionName;

        public string ConditionName
        {
            get { return conditionName; }
            set { conditionName = value; }
        }
        /// <summary>
        /// Filled only by GetPriorityRxByPharmacyConditionIdAndRoomCode and
        /// GetPriorityRxesAllByRoomCode; the other read methods leave it null.
        /// </summary>
        string roomCode;

        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }

        /// <summary>
        /// Doubles each backslash and then each single quote before the value is put between single
        /// quotes in the SQL text, so O'Neil becomes O''Neil. Null is returned as null, and
        /// concatenating null gives an empty string, so a null argument ends up as the literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns one object per row, newest id first. An exception is logged and whatever was
        /// added before it is returned, so the caller gets an empty or partial list rather than an
        /// error.
        /// </summary>
        public List<SharedPriorityRx> GetPriorityRxesAll()
        {
            List<SharedPriorityRx> priorityRxList = new List<SharedPriorityRx>();
            try
            {
                // The INNER JOIN drops priority rows whose color id has no match in
                // priority_color. The LEFT JOIN keeps rows without a condition, and their
                // condition_name then reads as an empty string through ToString.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT p.* ,c.color_code,c.color_name,pc.condition_name 
                    FROM priority_rx p 
                    INNER JOIN priority_color c ON c.priority_color_id=p.priority_color_id
                    LEFT JOIN pharmacy_condition pc ON pc.pharmacy_condition_id=p.pharmacy_condition_id
                    ORDER BY p.priority_rx_id DESC;
                ");

                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    priorityRxList.Add(new SharedPriorityRx
                    {
                        PriorityRxId = dr["priority_rx_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        PriorityColorId = dr["priority_color_id"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        ColorName = dr["color_name"].ToString(),
                        PharmacyConditionId = dr["pharmacy_condition_id"].ToString(),
                        ConditionName = dr["condition_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors go to the log only; the caller cannot tell a failed query from an empty
                // table.
                conn.WriteLog(ex.ToString());
            }
            return priorityRxList;
        }

        /// <summary>
        /// Looks up one row by id across all rooms. With no match the returned object has all
        /// fields null, not a null reference. ColorName and ConditionName are never filled here.
        /// </summary>
        public SharedPriorityRx GetPriorityRxById(string priorityRxId)
        {
            SharedPriorityRx priorityRx = new SharedPriorityRx();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT p.* ,pc.color_code
                    FROM priority_rx p 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    WHERE p.priority_rx_id='" + EscapeSql(priorityRxId) + @"'; 
                ");

                // Each row overwrites the same object, so if an id exists in several rooms the
                // last row returned wins.
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    priorityRx.PriorityRxId = dr["priority_rx_id"].ToString();
                    priorityRx.PriorityName = dr["priority_name"].ToString();
                    // Writes the backing field directly, which has the same effect as the
                    // PriorityColorId setter.
                    priorityRx.priorityColorId = dr["priority_color_id"].ToString();
                    priorityRx.CategoryName = dr["category_name"].ToString();
                    priorityRx.PharmacyConditionId = dr["pharmacy_condition_id"].ToString();
                    priorityRx.ColorCode = dr["color_code"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityRx;
        }


        /// <summary>
        /// Same lookup as GetPriorityRxById but keyed by pharmacy_condition_id, so several rows may
        /// match and the last one read is returned.
        /// </summary>
        public SharedPriorityRx GetPriorityRxByPharmacyConditionId(string pharmacyConditionId)
        {
            SharedPriorityRx priorityRx = new SharedPriorityRx();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT p.* ,pc.color_code
                    FROM priority_rx p 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    WHERE p.pharmacy_condition_id='" + EscapeSql(pharmacyConditionId) + @"'; 
                ");

                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    priorityRx.PriorityRxId = dr["priority_rx_id"].ToString();
                    priorityRx.PriorityName = dr["priority_name"].ToString();
                    priorityRx.priorityColorId = dr["priority_color_id"].ToString();
                    priorityRx.CategoryName = dr["category_name"].ToString();
                    priorityRx.PharmacyConditionId = dr["pharmacy_condition_id"].ToString();
                    priorityRx.ColorCode = dr["color_code"].ToString();
                }
                // For this one hospital code and condition "4", an empty result gets a fixed text
                // in PriorityRxId instead of staying null or empty. Callers checking PriorityRxId
                // for emptiness will see that text as a value.
                if (conn.HospitalCode == "10754" && pharmacyConditionId== "4" && string.IsNullOrEmpty(priorityRx.PriorityRxId))
                    priorityRx.PriorityRxId = "ไม่พบรายการยา";
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityRx;
        }


        /// <summary>
        /// Same as GetPriorityRxByPharmacyConditionId but limited to one room. It is the only
        /// single-row lookup that also fills RoomCode.
        /// </summary>
        public SharedPriorityRx GetPriorityRxByPharmacyConditionIdAndRoomCode(string pharmacyConditionId,string roomCode)
        {
            SharedPriorityRx priorityRx = new SharedPriorityRx();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT p.* ,pc.color_code
                    FROM priority_rx p 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    WHERE p.pharmacy_condition_id='" + EscapeSql(pharmacyConditionId) + @"' AND p.room_code='" + EscapeSql(roomCode) + @"'; 
                ");

                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    priorityRx.PriorityRxId = dr["priority_rx_id"].ToString();
                    priorityRx.PriorityName = dr["priority_name"].ToString();
                    priorityRx.priorityColorId = dr["priority_color_id"].ToString();
                    priorityRx.CategoryName = dr["category_name"].ToString();
                    priorityRx.PharmacyConditionId = dr["pharmacy_condition_id"].ToString();
                    priorityRx.ColorCode = dr["color_code"].ToString();
                    priorityRx.RoomCode = dr["room_code"].ToString();
                }
                // Same fallback text as in GetPriorityRxByPharmacyConditionId, applied only when
                // no row matched both the condition and the room.
                if (conn.HospitalCode == "10754" && pharmacyConditionId == "4" && string.IsNullOrEmpty(priorityRx.PriorityRxId))
                    priorityRx.PriorityRxId = "ไม่พบรายการยา";
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityRx;
        }


        /// <summary>
        /// Same shape as GetPriorityRxesAll, but ConditionName comes from condition_typename in
        /// pharmacy_typecondition. That table is matched against p.pharmacy_condition_id, so the
        /// same column is read as a type-condition id here.
        /// </summary>
        public List<SharedPriorityRx> GetPriorityRxesAllBytype()
        {
            List<SharedPriorityRx> priorityRxList = new List<SharedPriorityRx>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT p.* ,c.color_code,c.color_name,pc.condition_typename 
                    FROM priority_rx p 
                    INNER JOIN priority_color c ON c.priority_color_id=p.priority_color_id
                    LEFT JOIN pharmacy_typecondition pc ON pc.pharmacy_typecondition_id=p.pharmacy_condition_id
                    ORDER BY p.priority_rx_id DESC;
                ");

                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    priorityRxList.Add(new SharedPriorityRx
                    {
                        PriorityRxId = dr["priority_rx_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        PriorityColorId = dr["priority_color_id"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        ColorName = dr["color_name"].ToString(),
                        PharmacyConditionId = dr["pharmacy_condition_id"].ToString(),
                        ConditionName = dr["condition_typename"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityRxList;
        }

        public int GetPriorityIdByPriorityName(string categoryName)
        {
            // With no match the result is 0, and a non-numeric id makes int.Parse throw, since
            // there is no catch here.
            string resultStr = conn.PeldevioSelectField(@"SELECT p.priority_rx_id FROM priority_rx p where p.category_name='"+ EscapeSql(categoryName) + "';", "priority_rx_id");
            // An empty or null field result becomes "0", so a missing category name returns 0. A
            // value such as "12" returns 12.
            resultStr = string.IsNullOrEmpty(resultStr) ? "0" : resultStr;
            return int.Parse(resultStr);
        }


        /// <summary>
        /// Adds a row when priorityRxIdOld is empty and otherwise updates the row with that old id,
        /// so the id itself can be renamed. An empty return means the SQL was issued; any other
        /// return is a validation message and nothing was written. pharmacy_condition_id and
        /// room_code are not touched here.
        /// </summary>
        public string Insert(string priorityRxId, string priorityName, string priorityColorId, string categoryName,string priorityRxIdOld="")
        {
            string resultStr = "";
            // The checks run in order and stop at the first failure: id, name, category, category
            // uniqueness, id uniqueness. The color is not required, because it gets a default
            // later.
            if(string.IsNullOrEmpty(priorityRxId))
            {
                resultStr = "กรุณาระบุ รหัสความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(priorityName))
            {
                resultStr = "กรุณาระบุ ความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(categoryName))
            {
                resultStr = "กรุณาระบุ ประเภทคิว";
            }
            else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                    SELECT p.priority_rx_id 
                    FROM priority_rx p 
                    WHERE p.priority_rx_id!='"+ EscapeSql(priorityRxIdOld) + @"' AND p.category_name='"+ EscapeSql(categoryName) + @"';", "priority_rx_id")))
            {
                // Another row already uses this category name. Rows are compared against
                // priorityRxIdOld, so when adding a record (old id empty) every row with a
                // non-empty id counts, and when editing record "A" the row "A" itself is skipped.
                resultStr = "มีประเภทคิวนี้อยู่แล้ว";
            }
            else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                        SELECT p.priority_rx_id 
                        FROM priority_rx p 
                        WHERE p.priority_rx_id='" + EscapeSql(priorityRxId) + @"' AND p.priority_rx_id!='" + EscapeSql(priorityRxIdOld) + @"';", "priority_rx_id")))
            {
                // The requested id belongs to a row other than the one being edited. Editing "A"
                // and keeping "A" passes because the filter drops row "A"; renaming "A" to "B"
                // fails if "B" exists.
                resultStr = "มีรหัสนี้อยู่แล้ว";
            }
            else
            {
                // A missing color falls back to id "5" so the color column is never written empty.
                // The INNER JOIN in the list queries needs a matching priority_color row to show
                // the record.
                if (string.IsNullOrEmpty(priorityColorId))
                    priorityColorId = "5";//ไม่ระบุ สี
                if (string.IsNullOrEmpty(priorityRxIdOld))
                {
                    conn.PeldevioSqlCommand(@"
                                  INSERT INTO priority_rx(priority_rx_id, priority_name, priority_color_id, category_name) VALUES(
                                  '" + EscapeSql(priorityRxId) + @"',
                                  '" + EscapeSql(priorityName) + @"',
                                  '" + EscapeSql(priorityColorId) + @"',                                 
                                  '" + EscapeSql(categoryName) + @"');
                            ");
                }
                else
                {
                    // The WHERE uses the old id, not the new one. That lets the same statement
                    // change priority_rx_id; it updates every row holding the old id, in any room.
                    conn.PeldevioSqlCommand(@"UPDATE priority_rx SET 
                                priority_rx_id='" + EscapeSql(priorityRxId) + @"',
                                priority_name='" + EscapeSql(priorityName) + @"',
                                priority_color_id='" + EscapeSql(priorityColorId) + @"',
                                category_name='" + EscapeSql(categoryName) + @"'
                                WHERE priority_rx_id='" + EscapeSql(priorityRxIdOld) + @"';
                            ");
                }
            }

            return resultStr;
        }

        /// <summary>
        /// Room-scoped version of Insert: roomCode is required, both uniqueness checks are limited
        /// to the given room, and room_code is written. The same id or category may therefore exist
        /// once per room.
        /// </summary>
        public string InsertChai(string priorityRxId, string priorityName, string priorityColorId, string categoryName, string priorityRxIdOld,string roomCode)
        {
            string resultStr = "";
            if (string.IsNullOrEmpty(priorityRxId))
            {
                resultStr = "กรุณาระบุ รหัสความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(priorityName))
            {
                resultStr = "กรุณาระบุ ความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(categoryName))
            {
                resultStr = "กรุณาระบุ ประเภทคิว";
            }
            else if (string.IsNullOrEmpty(roomCode))
            {
                // Checked after the category and before any database lookup, so a missing room
                // never reaches the uniqueness queries.
                resultStr = "กรุณาระบุ ห้องยา";
            }
            else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                    SELECT p.priority_rx_id 
                    FROM priority_rx p 
                    WHERE p.priority_rx_id!='" + EscapeSql(priorityRxIdOld) + @"' AND p.category_name='" + EscapeSql(categoryName) + @"' AND room_code='" + EscapeSql(roomCode) + @"';", "priority_rx_id")))
            {
                // Only rows in the same room are compared. Category "X" in room 1 does not block
                // category "X" in room 2.
                resultStr = "มีประเภทคิวนี้อยู่แล้ว";
            }
            else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                        SELECT p.priority_rx_id 
                        FROM priority_rx p 
                        WHERE p.priority_rx_id='" + EscapeSql(priorityRxId) + @"' AND p.priority_rx_id!='" + EscapeSql(priorityRxIdOld) + @"' AND room_code='" + EscapeSql(roomCode) + @"';", "priority_rx_id")))
            {
                resultStr = "มีรหัสนี้อยู่แล้ว";
            }
            else
            {
                if (string.IsNullOrEmpty(priorityColorId))
                    priorityColorId = "5";//ไม่ระบุ สี
                // The update matches on the old id within this room only, so rows with the same id
                // in other rooms are left as they were.
                if (string.IsNullOrEmpty(priorityRxIdOld))
                {
                    conn.PeldevioSqlCommand(@"
                                  INSERT INTO priority_rx(priority_rx_id, priority_name, priority_color_id, category_name,room_code) VALUES(
                                  '" + EscapeSql(priorityRxId) + @"',
                                  '" + EscapeSql(priorityName) + @"',
                                  '" + EscapeSql(priorityColorId) + @"',
                                  '" + EscapeSql(categoryName) + @"',
                                  '" + EscapeSql(roomCode) + @"');");
                }
                else
                {
                    conn.PeldevioSqlCommand(@"UPDATE priority_rx SET 
                                priority_rx_id='" + EscapeSql(priorityRxId) + @"',
                                priority_name='" + EscapeSql(priorityName) + @"',
                                priority_color_id='" + EscapeSql(priorityColorId) + @"',
                                category_name='" + EscapeSql(categoryName) + @"',
                                room_code='" + EscapeSql(roomCode) + @"'
                                WHERE priority_rx_id='" + EscapeSql(priorityRxIdOld) + @"' AND room_code='" + EscapeSql(roomCode) + @"';
                            ");
                }
            }

            return resultStr;
        }

        /// <summary>
        /// Like Insert, but it also requires and writes pharmacy_condition_id. It checks id
        /// uniqueness before category uniqueness, the reverse of Insert's order, and uses a
        /// different duplicate-id message.
        /// </summary>
        public string Update(string priorityRxId, string priorityName, string priorityColorId, string categoryName,string conditionId,string priorityRxIdOld)
        {
            string resultStr = "";
            if (string.IsNullOrEmpty(priorityRxId))
            {
                resultStr = "กรุณาระบุ รหัสความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(priorityName))
            {
                resultStr = "กรุณาระบุ ความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(categoryName))
            {
                resultStr = "กรุณาระบุ ประเภทคิว";
            }
            else if (string.IsNullOrEmpty(conditionId))
            {
                // A condition id is mandatory here, unlike in Insert, because it is written to
                // pharmacy_condition_id in both the INSERT and the UPDATE.
                resultStr = "กรุณาระบุ เงื่อนไข";
            }
            else
            {
                // The color default is applied before the uniqueness queries. This has no effect
                // on them, since neither query filters on color.
                if (string.IsNullOrEmpty(priorityColorId))
                    priorityColorId = "5";//ไม่ระบุ สี
                // Excluding priorityRxIdOld lets an edit keep its own id. When adding a record the
                // old id is empty, so any existing row with this id blocks the insert.
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                        SELECT p.priority_rx_id 
                        FROM priority_rx p 
                        WHERE p.priority_rx_id='" + EscapeSql(priorityRxId) + @"' AND p.priority_rx_id!='" + EscapeSql(priorityRxIdOld) + @"';", "priority_rx_id")))
                {
                    resultStr = "มีรหัสความเร่งด่วนนี้อยู่แล้ว";
                }
                else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                        SELECT p.priority_rx_id 
                        FROM priority_rx p 
                        WHERE p.category_name='" + EscapeSql(categoryName) + @"' AND p.priority_rx_id!='" + EscapeSql(priorityRxIdOld) + @"';", "priority_rx_id")))
                {
                    resultStr = "มีประเภทคิวนี้อยู่แล้ว";
                }
                else if (string.IsNullOrEmpty(priorityRxIdOld))
                {
                    conn.PeldevioSqlCommand(@"
                                  INSERT INTO priority_rx(priority_rx_id, priority_name, priority_color_id, category_name,pharmacy_condition_id) VALUES(
                                  '" + EscapeSql(priorityRxId) + @"',
                                  '" + EscapeSql(priorityName) + @"',
                                  '" + EscapeSql(priorityColorId) + @"',
                                  '" + EscapeSql(categoryName) + @"',
                                   '" + EscapeSql(conditionId) + @"');
                            ");
                }
                else
                {
                    // Keyed by the old id across all rooms, so a rename changes every row carrying
                    // that id.
                    conn.PeldevioSqlCommand(@"UPDATE priority_rx SET 
                            priority_rx_id='" + EscapeSql(priorityRxId) + @"',
                            priority_name='" + EscapeSql(priorityName) + @"',
                            priority_color_id='" + EscapeSql(priorityColorId) + @"',
                            category_name='" + EscapeSql(categoryName) + @"',
                            pharmacy_condition_id='" + EscapeSql(conditionId) + @"'
                            WHERE priority_rx_id='" + EscapeSql(priorityRxIdOld) + @"';
                        ");
                }
            }

            return resultStr;
        }


        /// <summary>
        /// Room-scoped version of Update: it needs the room code as well as the condition id, and
        /// both uniqueness checks and the write are limited to that room.
        /// </summary>
        public string UpdateChai(string priorityRxId, string priorityName, string priorityColorId, string categoryName, string conditionId, string priorityRxIdOld,string roomCode)
        {
            string resultStr = "";
            if (string.IsNullOrEmpty(priorityRxId))
            {
                resultStr = "กรุณาระบุ รหัสความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(priorityName))
            {
                resultStr = "กรุณาระบุ ความเร่งด่วน";
            }
            else if (string.IsNullOrEmpty(categoryName))
            {
                resultStr = "กรุณาระบุ ประเภทคิว";
            }
            else if (string.IsNullOrEmpty(conditionId))
            {
                resultStr = "กรุณาระบุ เงื่อนไข";
            }
            else if (string.IsNullOrEmpty(roomCode))
            {
                // This is the last required field. Its message differs from InsertChai's room
                // message.
                resultStr = "กรุณาเลือก ห้องยา";
            }
            else
            {
                if (string.IsNullOrEmpty(priorityColorId))
                    priorityColorId = "5";//ไม่ระบุ สี
                // Id uniqueness within the room only. Id "A" may exist in another room without
                // blocking this one.
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                        SELECT p.priority_rx_id 
                        FROM priority_rx p 
                        WHERE p.priority_rx_id='" + EscapeSql(priorityRxId) + @"' 
                        AND p.priority_rx_id!='" + EscapeSql(priorityRxIdOld) + @"' 
                        AND room_code='" + EscapeSql(roomCode) + @"';", "priority_rx_id")))
                {
                    resultStr = "มีรหัสความเร่งด่วนนี้อยู่แล้ว";
                }
                else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"
                        SELECT p.priority_rx_id 
                        FROM priority_rx p 
                        WHERE p.category_name='" + EscapeSql(categoryName) + @"' 
                        AND p.priority_rx_id!='" + EscapeSql(priorityRxIdOld) + @"' 
                        AND room_code='" + EscapeSql(roomCode) + @"';", "priority_rx_id")))
                {
                    resultStr = "มีประเภทคิวนี้อยู่แล้ว";
                }
                else if (string.IsNullOrEmpty(priorityRxIdOld))
                {
                    // Writes all six columns, including both condition and room, so the row can
                    // later be found by GetPriorityRxByPharmacyConditionIdAndRoomCode.
                    conn.PeldevioSqlCommand(@"
                                  INSERT INTO priority_rx(priority_rx_id, priority_name, priority_color_id, category_name,pharmacy_condition_id,room_code) VALUES(
                                  '" + EscapeSql(priorityRxId) + @"',
                                  '" + EscapeSql(priorityName) + @"',
                                  '" + EscapeSql(priorityColorId) + @"',
                                  '" + EscapeSql(categoryName) + @"',
                                  '" + EscapeSql(conditionId) + @"',
                                  '" + EscapeSql(roomCode) + @"');");
                }
                else
                {
                    // The WHERE clause filters on the old id within this room. Rows with the same id
                    // in other rooms are left as they were.
                    conn.PeldevioSqlCommand(@"UPDATE priority_rx SET 
                            priority_rx_id='" + EscapeSql(priorityRxId) + @"',
                            priority_name='" + EscapeSql(priorityName) + @"',
                            priority_color_id='" + EscapeSql(priorityColorId) + @"',
                            category_name='" + EscapeSql(categoryName) + @"',
                            pharmacy_condition_id='" + EscapeSql(conditionId) + @"',
                            room_code='" + EscapeSql(roomCode) + @"'
                            WHERE priority_rx_id='" + EscapeSql(priorityRxIdOld) + @"' AND room_code='" + EscapeSql(roomCode) + @"';
                        ");
                }
            }

            return resultStr;
        }

        /// <summary>
        /// Removes every row with this id, whatever its room_code. Use DeleteChi to remove the row
        /// of only one room. No result or error is returned to the caller.
        /// </summary>
        public void Delete(string priorityRxId)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM priority_rx WHERE priority_rx_id='" + EscapeSql(priorityRxId) + @"'; ");
        }

        /// <summary>
        /// Removes only the row matching both the id and the room. A row with the same id in
        /// another room stays.
        /// </summary>
        public void DeleteChi(string priorityRxId, string roomCode)
        {
            conn.PeldevioSqlCommand(@"DELETE FROM priority_rx WHERE priority_rx_id='" + EscapeSql(priorityRxId) + @"' AND room_code='" + EscapeSql(roomCode) + @"'; ");
        }


        /// <summary>
        /// Room-scoped version of GetPriorityRxesAll that also fills RoomCode. Rows without a
        /// matching color are still dropped by the INNER JOIN, and failures are logged with the
        /// partial list returned.
        /// </summary>
        public List<SharedPriorityRx> GetPriorityRxesAllByRoomCode(string roomCode)
        {
            List<SharedPriorityRx> priorityRxList = new List<SharedPriorityRx>();
            try
            {
                // A null room code becomes the literal '' after escaping and concatenation, so
                // only rows stored with an empty room_code match.
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT p.* ,c.color_code,c.color_name,pc.condition_name 
                    FROM priority_rx p 
                    INNER JOIN priority_color c ON c.priority_color_id=p.priority_color_id
                    LEFT JOIN pharmacy_condition pc ON pc.pharmacy_condition_id=p.pharmacy_condition_id
                    WHERE p.room_code ='" + EscapeSql(roomCode) + @"' 
                    ORDER BY p.priority_rx_id DESC;
                ");

                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    priorityRxList.Add(new SharedPriorityRx
                    {
                        PriorityRxId = dr["priority_rx_id"].ToString(),
                        PriorityName = dr["priority_name"].ToString(),
                        PriorityColorId = dr["priority_color_id"].ToString(),
                        CategoryName = dr["category_name"].ToString(),
                        ColorCode = dr["color_code"].ToString(),
                        ColorName = dr["color_name"].ToString(),
                        PharmacyConditionId = dr["pharmacy_condition_id"].ToString(),
                        ConditionName = dr["condition_name"].ToString(),
                        RoomCode = dr["room_code"].ToString()                       
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityRxList;
        }


        /// <summary>
        /// Single-row lookup by id within one room. With no match the object's fields stay null.
        /// RoomCode, ColorName and ConditionName are not filled even though the room is part of the
        /// filter.
        /// </summary>
        public SharedPriorityRx GetPriorityRxByIdAndRoomCode(string priorityRxId,string roomCode)
        {
            SharedPriorityRx priorityRx = new SharedPriorityRx();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT p.* ,pc.color_code
                    FROM priority_rx p 
                    LEFT JOIN priority_color pc ON pc.priority_color_id=p.priority_color_id
                    WHERE p.priority_rx_id='" + EscapeSql(priorityRxId) + @"' AND p.room_code ='" + EscapeSql(roomCode) + @"'; 
                ");

                // Because of the room filter, at most the rows sharing this id and room reach the
                // loop, and the last one read is kept.
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    priorityRx.PriorityRxId = dr["priority_rx_id"].ToString();
                    priorityRx.PriorityName = dr["priority_name"].ToString();
                    priorityRx.priorityColorId = dr["priority_color_id"].ToString();
                    priorityRx.CategoryName = dr["category_name"].ToString();
                    priorityRx.PharmacyConditionId = dr["pharmacy_condition_id"].ToString();
                    priorityRx.ColorCode = dr["color_code"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return priorityRx;
        }
    }
}
