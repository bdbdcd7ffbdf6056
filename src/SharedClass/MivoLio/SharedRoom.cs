/*
 * Reads and updates the room table and a few lookup tables through a SharedConnectData helper,
 * returning SharedRoom objects, lists of them, or quoted comma-separated strings. Each query is
 * built as a string with its inputs passed through ReplaceStringToSql. PeldevioGetDataSql runs the
 * query into the shared conn.dataSql table, which is then walked row by row; single-value probes
 * use PeldevioSelectField and writes use PeldevioSqlCommand. Most readers catch exceptions, log
 * them with WriteLog and return whatever they had gathered, so an empty list can mean either no
 * rows or a failure. Room roles are text flag columns matched against '1', and the OPD status
 * setting decides which rooms count for the ER list.
 */
using SharedClass.His;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedRoom
    {
        /// <summary>
        /// Each SharedRoom creates its own connection helper, and so does every SharedRoom built as
        /// a list item. Every query method overwrites this helper's dataSql table, and each method
        /// reads the rows straight after its own query.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Only GetErRoom reads this setting. Like conn, a fresh instance is created for every
        /// SharedRoom object.
        /// </summary>
        private SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();

        /// <summary>
        /// Every column is kept as text. The role flags from financeRoom to dentalRoom are tested
        /// against '1' in the queries here, and limitQueue is copied as read, without parsing.
        /// </summary>
        private string roomCode;
        private string roomName;
        private string departmentCode;
        private string departmentName;
        private string categoryName;
        private string financeRoom;
        private string rxRoom;
        private string erRoom;
        private string labRoom;
        private string xrayRoom;
        private string dentalRoom;
        private string limitQueue;

        public string RoomCode { get => roomCode; set => roomCode = value; }
        public string RoomName { get => roomName; set => roomName = value; }
        public string DepartmentCode { get => departmentCode; set => departmentCode = value; }
        public string DepartmentName { get => departmentName; set => departmentName = value; }
        public string CategoryName { get => categoryName; set => categoryName = value; }
        public string FinanceRoom { get => financeRoom; set => financeRoom = value; }
        public string RxRoom { get => rxRoom; set => rxRoom = value; }
        public string ErRoom { get => erRoom; set => erRoom = value; }
        public string LabRoom { get => labRoom; set => labRoom = value; }
        public string XrayRoom { get => xrayRoom; set => xrayRoom = value; }
        public string DentalRoom { get => dentalRoom; set => dentalRoom = value; }
        public string LimitQueue { get => limitQueue; set => limitQueue = value; }

        /// <summary>
        /// Returns rooms whose code and name, joined end to end, contain search, with the
        /// department name from a left join. Results are ordered by department name descending,
        /// then by room name, and only the code, name, department and category fields are filled.
        /// For room code R01 and name Lab the joined text is R01Lab, so the search 1La matches even
        /// though it spans both columns. A null or empty search adds no WHERE clause and returns
        /// every room.
        /// </summary>
        public List<SharedRoom> GetSharedRoomsAllBySearch(string search)
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                string sqlWhere = "";
                if (!string.IsNullOrEmpty(search))
                {
                    // The escaped search text is wrapped in % wildcards, so it matches anywhere in
                    // the joined text.
                    sqlWhere = " WHERE CONCAT(r.room_code,r.room_name) LIKE '%" + this.conn.ReplaceStringToSql(search) + "%' ";
                }
                // LEFT JOIN keeps rooms that have no matching department. For those rooms
                // department_name is DBNull, and its ToString gives an empty DepartmentName.
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.*,d.department_name FROM room r LEFT JOIN department d ON d.department_code=r.department_code  " + sqlWhere + " ORDER BY d.department_name DESC,r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString(),
                        DepartmentCode = r["department_code"].ToString(),
                        DepartmentName = r["department_name"].ToString(),
                        CategoryName = r["category_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, and rooms added before the error are still
                // returned.
                this.conn.WriteLog(ex.ToString());
            }            
            return sharedRooms;
        }

        /// <summary>
        /// Loads every room column plus the department name for one code. With no match, the
        /// returned object is new and all its properties stay null. With several matches, each row
        /// overwrites the previous one, so the last row wins.
        /// </summary>
        public SharedRoom GetRoomByRoomCode(string roomCode)
        {
            SharedRoom sharedRoom = new SharedRoom();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.*,d.department_name 
                    FROM room r 
                    LEFT JOIN department d ON d.department_code=r.department_code 
                    WHERE r.room_code='" + this.conn.ReplaceStringToSql(roomCode) + @"';
                ");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRoom.RoomCode = r["room_code"].ToString();
                    sharedRoom.RoomName = r["room_name"].ToString();
                    sharedRoom.DepartmentCode = r["department_code"].ToString();
                    sharedRoom.DepartmentName = r["department_name"].ToString();
                    sharedRoom.CategoryName = r["category_name"].ToString();
                    sharedRoom.FinanceRoom = r["finance_room"].ToString();
                    sharedRoom.RxRoom = r["rx_room"].ToString();
                    sharedRoom.ErRoom = r["er_room"].ToString();
                    sharedRoom.LabRoom = r["lab_room"].ToString();
                    sharedRoom.XrayRoom = r["xray_room"].ToString();
                    sharedRoom.DentalRoom = r["dental_room"].ToString();
                    // LimitQueue is passed on as raw text; nothing here converts it to a number.
                    sharedRoom.LimitQueue = r["limitqueue"].ToString();
                }               
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRoom;
        }

        /// <summary>
        /// แผนก หรือ ห้องที่ต้อง " เสร็จการตรวจรักษา " ทุกประเภท ก่อนเรียกชำระเงิน 
        /// </summary>
        public List<SharedRoom> GetErRoom()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                string sqlSelect = "";
                // The OPD status setting picks one of three room filters. Every filter requires
                // er_room='1' and sorts by room name.
                string statusOpdSystemId = this.sharedSystemSetting.StatusOpdSystemId;
                switch (statusOpdSystemId)
                {
                    // Setting 2 returns every ER-flagged room and ignores the category.
                    case "2":
                        sqlSelect = "SELECT r.room_code,r.room_name FROM room r WHERE r.er_room='1' ORDER BY r.room_name;";
                        break;

                    // Setting 3 returns ER-flagged rooms that have a non-empty category and whose
                    // code also appears in category_walk.
                    case "3":
                        sqlSelect = "SELECT r.room_code,r.room_name FROM room r WHERE (r.category_name!='' AND r.category_name IS NOT NULL) AND r.er_room='1' AND r.room_code IN(SELECT room_code FROM category_walk) ORDER BY r.room_name;";
                        break;

                    // Any other value, including a null setting, returns ER-flagged rooms with a
                    // non-empty category.
                    default:
                        sqlSelect = "SELECT r.room_code,r.room_name FROM room r WHERE r.category_name!='' AND r.category_name IS NOT NULL AND r.er_room='1' ORDER BY r.room_name;";
                        break;
                }
                this.conn.dataSql = this.conn.PeldevioGetDataSql(sqlSelect);
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom() {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// The lab, X-ray, finance and pharmacy lists differ only in the flag column they test.
        /// Each returns code and name pairs sorted by name, and an empty list on error.
        /// </summary>
        public List<SharedRoom> GetLabRoom()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.room_code,r.room_name 
                    FROM room r 
                    WHERE r.lab_room='1' 
                    ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Same shape as GetLabRoom, filtered on xray_room='1'.
        /// </summary>
        public List<SharedRoom> GetXrayRoom()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.room_code,r.room_name 
                    FROM room r 
                    WHERE r.xray_room='1' 
                    ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Same shape as GetLabRoom, filtered on finance_room='1'.
        /// </summary>
        public List<SharedRoom> GetFinanceRoom()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.room_code,r.room_name 
                    FROM room r 
                    WHERE r.finance_room='1' 
                    ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Same shape as GetLabRoom, filtered on rx_room='1'.
        /// </summary>
        public List<SharedRoom> GetPharmacyRoom()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.room_code,r.room_name 
                    FROM room r 
                    WHERE r.rx_room='1' 
                    ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Builds a quoted, comma-separated list of pharmacy room names in name order, such as 'Rx
        /// A','Rx B' for two rooms. Each name is escaped, giving the form of an SQL IN (...) list.
        /// With no pharmacy rooms it returns an empty string, unlike GetRoomGroupConcat, which
        /// returns ''.
        /// </summary>
        public String GetPharmacyRoomDoctorOrderPrint()
        {
            String roomStr = "";
            try
            {
                int n = 0;
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.room_code,r.room_name " +
                    "FROM room r " +
                    "WHERE r.rx_room='1' " +
                    "ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    // n counts the rows seen. The first name starts the string and each later name
                    // is prefixed with a comma, so there is no trailing separator.
                    if (n == 0)
                    {
                        roomStr = "'" + this.conn.ReplaceStringToSql(r["room_name"].ToString()) + "'";
                    }
                    else
                    {
                        roomStr += ",'" + this.conn.ReplaceStringToSql(r["room_name"].ToString()) + "'";
                    }
                    n++;
                }
            }
            catch (Exception ex)
            {
                // On failure, the names gathered so far are returned.
                this.conn.WriteLog(ex.ToString());
            }
            return roomStr;
        }

        /// <summary>
        /// Returns every room, code and name only, sorted by name, with no flag filter.
        /// </summary>
        public List<SharedRoom> GetRoomAll()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.room_code,r.room_name FROM room r ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Selects all columns but maps only code and name. An unknown department code yields an
        /// empty list.
        /// </summary>
        public List<SharedRoom> GetSharedRoomsByDepartmentCode(string departmentCode)
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.* FROM room r WHERE r.department_code='" + this.conn.ReplaceStringToSql(departmentCode) + "' ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Matches category_name exactly. An empty string matches rooms whose category
        /// DeleteCategoryName cleared to '', but not rooms where the category is NULL.
        /// </summary>
        public List<SharedRoom> GetSharedRoomsByCategoryName(string categoryName)
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.* FROM room r WHERE r.category_name='" + this.conn.ReplaceStringToSql(categoryName) + "' ORDER BY r.room_name;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["room_code"].ToString(),
                        RoomName = r["room_name"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Same lookup as GetRoomByRoomCode, but keyed on the exact room name. DentalRoom and
        /// LimitQueue are not copied, so they stay null. If several rooms share the name, the last
        /// row returned fills the object.
        /// </summary>
        public SharedRoom GetRoomByRoomName(string roomName)
        {
            SharedRoom sharedRoom = new SharedRoom();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.*,d.department_name FROM room r LEFT JOIN department d ON d.department_code=r.department_code WHERE r.room_name='" + this.conn.ReplaceStringToSql(roomName) + "';");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRoom.RoomCode = r["room_code"].ToString();
                    sharedRoom.RoomName = r["room_name"].ToString();
                    sharedRoom.DepartmentCode = r["department_code"].ToString();
                    sharedRoom.DepartmentName = r["department_name"].ToString();
                    sharedRoom.CategoryName = r["category_name"].ToString();
                    sharedRoom.FinanceRoom = r["finance_room"].ToString();
                    sharedRoom.RxRoom = r["rx_room"].ToString();
                    sharedRoom.ErRoom = r["er_room"].ToString();
                    sharedRoom.LabRoom = r["lab_room"].ToString();
                    sharedRoom.XrayRoom = r["xray_room"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRoom;
        }

        /// <summary>
        /// Unlike most readers here, this has no try/catch, so a database error reaches the caller.
        /// There is no ORDER BY, so the rows come in whatever order the database returns.
        /// </summary>
        public List<SharedRoom> GetRoomDental()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT r.* FROM room r WHERE r.dental_room='1'; ");
            foreach (DataRow r in this.conn.dataSql.Rows)
            {
                sharedRooms.Add(new SharedRoom()
                {
                    RoomCode = r["room_code"].ToString(),
                    RoomName = r["room_name"].ToString()
                });
            }
            return sharedRooms;
        }

        //เช็ค ว่าห้องนี้ ต้องเรียก ในการ เรียกคิว หรือ ไม่
        public bool GetStatusRoomFinance(string roomCode)
        {
            // The result is true only when a row exists with this code and finance_room='1'. A
            // null or empty result from the probe counts as false, and errors are not caught.
            if (!string.IsNullOrEmpty(this.conn.PeldevioSelectField("SELECT r.room_code FROM room r WHERE r.room_code='" + this.conn.ReplaceStringToSql(roomCode) + "' AND r.finance_room='1'; ", "room_code")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the codes of rooms with a non-empty category as a quoted comma-separated list,
        /// for example 'R01','R02'. The string starts as two quotes, so with no such rooms the
        /// result is '' rather than an empty string, which still forms a valid IN ('') clause.
        /// </summary>
        public string GetRoomGroupConcat()
        {
            String room = "''";
            try
            {
                int n = 0;
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"SELECT r.room_code
                    FROM room r 
                    WHERE r.category_name!='' AND r.category_name IS NOT NULL;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    // The first code replaces the '' default instead of being appended to it.
                    if (n == 0)
                    {
                        room = "'" + this.conn.ReplaceStringToSql(r["room_code"].ToString()) + "'";
                    }
                    else
                    {
                        room += ",'" + this.conn.ReplaceStringToSql(r["room_code"].ToString()) + "'";
                    }
                    n++;
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return room;
        }

        /// <summary>
        /// Returns whatever PeldevioSelectField gives for room_name. There is no try/catch, so
        /// errors propagate.
        /// </summary>
        public string GetRoomNameByRoomCode(string roomCode)
        {
            return this.conn.PeldevioSelectField("SELECT r.room_name FROM room r WHERE r.room_code = '" + this.conn.ReplaceStringToSql(roomCode) + "';", "room_name");
        }

        /// <summary>
        /// Copies rooms from the HIS department list into the room table. For each entry with a
        /// room code, a missing code is inserted with its name and department. An existing code has
        /// only its name and department overwritten, leaving the role flags and category as they
        /// were. Entries with a null or empty RoomCode are skipped. The whole loop sits inside one
        /// try, so the first failure stops the import and later entries are not processed.
        /// </summary>
        public void ImportRoomHis()
        {
            try
            {
                SharedKskDepartment sharedKskDepartment = new SharedKskDepartment();
                foreach (SharedKskDepartment s in sharedKskDepartment.GetSharedKskDepartmentsAll())
                {
                    if (!string.IsNullOrEmpty(s.RoomCode))
                    {
                        // Each value is escaped once here and reused in the probe and in both
                        // statements.
                        string hisRoomCode = this.conn.ReplaceStringToSql(s.RoomCode);
                        string hisRoomName = this.conn.ReplaceStringToSql(s.RoomName);
                        string hisDepartmentCode = this.conn.ReplaceStringToSql(s.DepartmentCode);
                        // An existence probe on the code decides between INSERT and UPDATE, so
                        // running the import again updates rows instead of adding copies.
                        if (string.IsNullOrEmpty(this.conn.PeldevioSelectField("SELECT r.room_code FROM room r WHERE r.room_code='" + hisRoomCode + "'; ", "room_code")))
                        {
                            this.conn.PeldevioSqlCommand("INSERT INTO room(room_code,room_name,department_code) VALUES('" + hisRoomCode + "','" + hisRoomName + "','" + hisDepartmentCode + "');");
                        }
                        else
                        {
                            this.conn.PeldevioSqlCommand("UPDATE room SET room_name='" + hisRoomName + "', department_code='" + hisDepartmentCode + "' WHERE room_code='" + hisRoomCode + "'; ");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Sets the department, every role flag and the category for one room; a null or empty
        /// roomCode does nothing. String.Format writes each bool as True or False, so the statement
        /// carries unquoted literals such as finance_room=True. The flags are positional: fiRoom
        /// maps to finance_room, and dentalRoom comes last, after categoryName.
        /// </summary>
        public void UpdateRoom(string roomCode, string departmentCode, bool fiRoom, bool rxRoom, bool erRoom, bool labRoom, bool xrayRoom, string categoryName, bool dentalRoom)
        {
            if (!string.IsNullOrEmpty(roomCode))
            {
                this.conn.PeldevioSqlCommand("UPDATE room SET department_code='" + this.conn.ReplaceStringToSql(departmentCode) + "',"
                    + String.Format("finance_room={0},", fiRoom)
                    + String.Format("rx_room={0},", rxRoom)
                    + String.Format("er_room={0},", erRoom)
                    + String.Format("lab_room={0},", labRoom)
                    + String.Format("xray_room={0},", xrayRoom)
                    + "category_name='" + this.conn.ReplaceStringToSql(categoryName) + "',"
                    + String.Format("dental_room={0} ", dentalRoom)
                    + "WHERE room_code='" + this.conn.ReplaceStringToSql(roomCode) + "'; ");
            }
        }

        /// <summary>
        /// Changes only department_code, with no existence check, so an unknown room code updates
        /// no rows.
        /// </summary>
        public void UpdateDepartmentCode(string roomCode, string departmentCode)
        {
            this.conn.PeldevioSqlCommand("UPDATE room SET department_code='" + this.conn.ReplaceStringToSql(departmentCode) + "' WHERE room_code='" + this.conn.ReplaceStringToSql(roomCode) + "'; ");
        }

        /// <summary>
        /// Sets the category of one room. An empty categoryName stores '', which removes the room
        /// from the category-based filters.
        /// </summary>
        public void UpdateCategoryName(string roomCode, string categoryName)
        {
            this.conn.PeldevioSqlCommand("UPDATE room SET category_name='" + this.conn.ReplaceStringToSql(categoryName) + "' WHERE room_code='" + this.conn.ReplaceStringToSql(roomCode) + "'; ");
        }

        /// <summary>
        /// Renames a category on every room that has the old name. The row whose room_code is '0'
        /// is always left as it was.
        /// </summary>
        public void UpdateCategoryNameByCategoryNameOld(string categoryNameOld, string categoryName)
        {
            this.conn.PeldevioSqlCommand("UPDATE room SET category_name='" + this.conn.ReplaceStringToSql(categoryName) + "' WHERE category_name='" + this.conn.ReplaceStringToSql(categoryNameOld) + "' AND room_code<>'0'; ");
        }

        /// <summary>
        /// Clears the category to an empty string, not NULL, on every matching room except
        /// room_code '0'. Those rooms then drop out of GetRoomGroupConcat and out of the
        /// category-based GetErRoom filters, which require a non-empty category.
        /// </summary>
        public void DeleteCategoryName(string categoryName)
        {
            this.conn.PeldevioSqlCommand("UPDATE room SET category_name='' WHERE category_name='" + this.conn.ReplaceStringToSql(categoryName) + "' AND room_code <> '0'; ");
        }

        //เพิ่ม ข้อมูล Lab และ X-ray
        public List<SharedRoom> GetTypeLabRoom(string room)
        {
            // Lists the lab types set for a room in lab_type, ordered by priority, using
            // SharedRoom as a pair holder. Both RoomCode and RoomName receive the type column.
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                string sqlSelect = "";
                sqlSelect = @"SELECT type,name FROM lab_type 
                        WHERE room ='" + this.conn.ReplaceStringToSql(room) + @"' ORDER BY priority ASC";
                this.conn.dataSql = this.conn.PeldevioGetDataSql(sqlSelect);
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["type"].ToString(),
                        RoomName = r["type"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }
        /// <summary>
        /// Same as GetTypeLabRoom, but reads xray_type instead.
        /// </summary>
        public List<SharedRoom> GetTypeXrayRoom(string room)
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                string sqlSelect = "";
                sqlSelect = @"SELECT type,name FROM xray_type 
                        WHERE room ='" + this.conn.ReplaceStringToSql(room) + @"' ORDER BY priority ASC";
                this.conn.dataSql = this.conn.PeldevioGetDataSql(sqlSelect);
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["type"].ToString(),
                        RoomName = r["type"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Returns the lab status list from lab_status_genq in id order. RoomCode holds the status
        /// id and RoomName holds its label.
        /// </summary>
        public List<SharedRoom> GetLabStatus()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.lab_status_id,r.lab_status 
                    FROM lab_status_genq r 
                    ORDER BY r.lab_status_id;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["lab_status_id"].ToString(),
                        RoomName = r["lab_status"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }

        /// <summary>
        /// Same as GetLabStatus, but reads xray_status_genq.
        /// </summary>
        public List<SharedRoom> GetXrayStatus()
        {
            List<SharedRoom> sharedRooms = new List<SharedRoom>();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql(@"
                    SELECT r.xray_status_id,r.xray_status 
                    FROM xray_status_genq r 
                    ORDER BY r.xray_status_id;");
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    sharedRooms.Add(new SharedRoom()
                    {
                        RoomCode = r["xray_status_id"].ToString(),
                        RoomName = r["xray_status"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            return sharedRooms;
        }
        /// <summary>
        /// Stores roomGenqFi in the room_genq_fi column of the room whose code is roomrx. Errors
        /// are logged, not thrown.
        /// </summary>
        public void ImportRoomGenQFi(string roomrx, string roomGenqFi)
        {
            try
            {
                this.conn.PeldevioSqlCommand("UPDATE room SET room_genq_fi='" + this.conn.ReplaceStringToSql(roomGenqFi) + "' WHERE room_code='" + this.conn.ReplaceStringToSql(roomrx) + "'; ");
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
        }
    }
}
