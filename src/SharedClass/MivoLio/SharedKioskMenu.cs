/*
 * Maps rows of the kiosk_menu table, joined with room, colour, department and opening-day tables,
 * onto instances of this same class, and writes those rows back. The read methods build SQL text,
 * run it through the conn helper, and turn each resulting DataRow into a new SharedKioskMenu,
 * looking up the insurance name row by row through SharedPttype. The kiosk-facing lists also keep
 * only menus open on today's weekday, and in two methods inside today's time window, and drop
 * rooms whose queue has reached limited_service. The ordering methods keep run_menu as a
 * per-department sequence: entries are swapped with a neighbour, and later entries are renumbered
 * before a delete. InsertKioskMenu validates input, saves the menu row, then replaces its opening
 * days.
 */
using SharedClass.His;
using System;
using System.Collections.Generic;
using System.Data;
 
 
namespace SharedClass.MivoLio
{
   /// <summary>
   /// The same type serves both as a plain data holder, filled by the query methods, and as the
   /// service that runs those queries.
   /// </summary>
   public class SharedKioskMenu
    {
        #region Constructer

        #endregion

        #region Public Property

        /// <summary>
        /// Connection helper used by every query here. Each new SharedKioskMenu, including each one
        /// built for a result list, creates its own instance through this initializer. Query
        /// results are stored on conn.dataSql, which the loops then walk.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private string kioskMenuId;
        public string KioskMenuId
        {
            get { return kioskMenuId; }
            set { kioskMenuId = value; }
        }
        private string menuName;
        public string MenuName
        {
            get { return menuName; }
            set { menuName = value; }
        }
        private string roomCode;
        public string RoomCode
        {
            get { return roomCode; }
            set { roomCode = value; }
        }
        private string roomName;
        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }
        private string colorCode;
        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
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
        /// <summary>
        /// Kept as text. In the kiosk lists the same column is parsed as an int, where 0 means no
        /// queue limit.
        /// </summary>
        private string limitedService;
        public string LimitedService
        {
            get { return limitedService; }
            set { limitedService = value; }
        }
        private string colorCss;
        public string ColorCss
        {
            get { return colorCss; }
            set { colorCss = value; }
        }
        /// <summary>
        /// Set only by the capacity-aware lists. It holds the remaining-queue message when the menu
        /// has a limit, and an empty string otherwise.
        /// </summary>
        private string statusGetmore;
        public string StatusGetmore
        {
            get { return statusGetmore; }
            set { statusGetmore = value; }
        }
        /// <summary>
        /// Compared in SQL with CURTIME() BETWEEN time_open AND time_close, so both ends of the
        /// window are inclusive.
        /// </summary>
        private string timeOpen;
        public string TimeOpen
        {
            get { return timeOpen; }
            set { timeOpen = value; }
        }
        private string timeClose;
        public string TimeClose
        {
            get { return timeClose; }
            set { timeClose = value; }
        }
        private string departmentCode;
        public string DepartmentCode
        {
            get { return departmentCode; }
            set { departmentCode = value; }
        }
        private string departmentName;
        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }
        private bool openRegisterClinic;
        public bool OpenRegisterClinic
        {
            get { return openRegisterClinic; }
            set { openRegisterClinic = value; }
        }
        /// <summary>
        /// Read back as the text of the open_priority column, while InsertKioskMenu takes the
        /// matching value as a bool.
        /// </summary>
        private string openPriority;
        public string OpenPriority
        {
            get { return openPriority; }
            set { openPriority = value; }
        }
        /// <summary>
        /// Static, so the cached value is shared by every instance and kept for the life of the
        /// process once it is non-empty.
        /// </summary>
        static string _systemQn;
        protected static string SystemQn
        {
            get
            {
                // An empty or null setting is not cached, so a missing "system_qn" value is read
                // again from SharedSystemSetting on every access.
                if (string.IsNullOrEmpty(_systemQn))
                {
                    SharedSystemSetting systemSetting = new SharedSystemSetting();
                    _systemQn = systemSetting.GetStatus("system_qn");
                }
                return SharedKioskMenu._systemQn;
            }
        }
        /// <summary>
        /// Filled from the column spelled not_catrgory.
        /// </summary>
        private string notCategory;
        public string NotCategory
        {
            get { return notCategory; }
            set { notCategory = value; }
        }

        private bool checkVaccine;
        public bool CheckVaccine
        {
            get { return checkVaccine; }
            set { checkVaccine = value; }
        }
        /// <summary>
        /// Only GetKioskMenuTemplateById fills this, by parsing kiosk_template_id.
        /// </summary>
        private int templteKioslid;
        public int TemplteKioslid
        {
            get { return templteKioslid; }
            set { templteKioslid = value; }
        }
        private string claimtypeid;
        public string Claimtypeid
        {
            get { return claimtypeid; }
            set { claimtypeid = value; }
        }

        private string holidays;
        public string Holidays
        {
            get { return holidays; }
            set { holidays = value; }
        }

        private string comingType;
        public string ComingType
        {
            get { return comingType; }
            set { comingType = value; }
        }
        private string colorFont;
        public string ColorFont
        {
            get { return colorFont; }
            set { colorFont = value; }
        }


        private bool bold;
        public bool Bold
        {
            get { return bold; }
            set { bold = value; }
        }
        private bool italic;
        public bool Italic
        {
            get { return italic; }
            set { italic = value; }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// ใช้ตัวจัดหน้า
        /// </summary>
        /// <param name="departmentCode"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public List<SharedKioskMenu> GetKioskMenu(string departmentCode, string search)
        {
            // Exceptions are logged in the catch below, so the caller may receive a partial or
            // empty list instead of an error.
            List<SharedKioskMenu> kioskMenus = new List<SharedKioskMenu>();

            try
            {
                SharedPttype pttype = new SharedPttype();

                string strSearch = "";
                // With no search text the list holds every non-template menu of the department.
                // Otherwise it keeps only names containing the text, for example "lab" matches
                // "Blood lab".
                if (!string.IsNullOrEmpty(search))
                {
                    strSearch = " AND k.menu_name LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                }

                // Only menus without a template (NULL or '0') are listed. The INNER JOIN drops
                // menus whose room_code has no room row, and the LEFT JOIN leaves color_css empty
                // when no colour row matches.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,c.color_css FROM kiosk_menu k INNER JOIN room r ON r.room_code=k.room_code LEFT JOIN kiosk_menu_color c ON c.color_code=k.color_code WHERE k.department_code='" + SqlText(departmentCode) + "' AND (k.kiosk_template_id is null OR k.kiosk_template_id ='0') " + strSearch + "  ORDER BY k.run_menu;");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // Each row makes one SharedPttype lookup for the insurance name, so the number
                    // of lookups grows with the number of menus.
                    kioskMenus.Add(new SharedKioskMenu
                    {
                        KioskMenuId = dr["kiosk_menu_id"].ToString(),
                        MenuName = dr["menu_name"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        RoomName = dr["room_name"].ToString(),
                        InsuranceCode = dr["insurance_code"].ToString(),
                        InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString()),
                        ColorCode = dr["color_code"].ToString(),
                        ColorCss = dr["color_css"].ToString(),
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return kioskMenus;
        }


        /// <summary>
        /// ใช้ช้ตัวจัดหน้า
        /// </summary>
        /// <param name="templateid"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public List<SharedKioskMenu> GetKioskMenuTemplateById(string templateid, string search)
        {
            List<SharedKioskMenu> kioskMenus = new List<SharedKioskMenu>();

            try
            {
                SharedPttype pttype = new SharedPttype();

                string strSearch = "";
                if (!string.IsNullOrEmpty(search))
                {
                    strSearch = " AND k.menu_name LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
                }

                // Unlike GetKioskMenu, this query filters by template only, not by department, and
                // adds the department columns through a LEFT JOIN.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,c.color_css,d.* FROM kiosk_menu k INNER JOIN room r ON r.room_code=k.room_code LEFT JOIN department d ON d.department_code=k.department_code LEFT JOIN kiosk_menu_color c ON c.color_code=k.color_code WHERE k.kiosk_template_id='" + SqlText(templateid) + "' " + strSearch + " ORDER BY k.run_menu;");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    kioskMenus.Add(new SharedKioskMenu
                    {
                        KioskMenuId = dr["kiosk_menu_id"].ToString(),
                        MenuName = dr["menu_name"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        RoomName = dr["room_name"].ToString(),
                        InsuranceCode = dr["insurance_code"].ToString(),
                        InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString()),
                        ColorCode = dr["color_code"].ToString(),
                        ColorCss = dr["color_css"].ToString(),
                        DepartmentName = dr["department_name"].ToString(),
                        TemplteKioslid = int.Parse(dr["kiosk_template_id"].ToString()),
                        departmentCode = dr["department_code"].ToString(),
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return kioskMenus;
        }
        /// <summary>
        /// Has no try/catch, so any database or conversion error reaches the caller.
        /// </summary>
        public List<SharedKioskMenu> GetKioskSettingMenuAll(string search)
        {
            List<SharedKioskMenu> kioskMenus = new List<SharedKioskMenu>();

            SharedPttype pttype = new SharedPttype();

            string strSearch = "";
            // The two branches filter different sets. A search looks at menus of every template,
            // while no search lists only the non-template menus.
            if (!string.IsNullOrEmpty(search))
            {
                strSearch = " WHERE k.menu_name LIKE '%" + conn.ReplaceStringToSql(search) + "%' ";
            }
            else
            {
                // The OR needs no parentheses here because it makes up the whole WHERE clause.
                strSearch = "WHERE k.kiosk_template_id IS NULL OR k.kiosk_template_id ='0'";
            }

            conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,c.color_css FROM kiosk_menu k INNER JOIN room r ON r.room_code=k.room_code LEFT JOIN kiosk_menu_color c ON c.color_code=k.color_code " + strSearch + " ORDER BY k.run_menu;");
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                kioskMenus.Add(new SharedKioskMenu
                {
                    KioskMenuId = dr["kiosk_menu_id"].ToString(),
                    MenuName = dr["menu_name"].ToString(),
                    RoomCode = dr["room_code"].ToString(),
                    RoomName = dr["room_name"].ToString(),
                    InsuranceCode = dr["insurance_code"].ToString(),
                    InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString()),
                    ColorCode = dr["color_code"].ToString(),
                    ColorCss = dr["color_css"].ToString(),
                });
            }

            return kioskMenus;
        }
        /// <summary>
        /// Lists the menus open today, optionally for one template, and leaves out rooms that are
        /// full. Unlike the kiosk front-page lists, it does not check the time_open–time_close
        /// window. Errors are not caught here.
        /// </summary>
        public List<SharedKioskMenu> GetKioskSettingMenutemplate(string template)
        {
            List<SharedKioskMenu> kioskMenus = new List<SharedKioskMenu>();
            SharedOpdQueue queue = new SharedOpdQueue();
            SharedPttype pttype = new SharedPttype();

            string strSearch = "";
            // An empty template adds no WHERE clause, so the day filter alone decides which menus
            // appear.
            if (!string.IsNullOrEmpty(template))
            {
                strSearch = " WHERE k.kiosk_template_id='" + SqlText(template) + "' ";
            }

            // MySQL DATE_FORMAT with '%a' gives the abbreviated weekday name, such as "Mon". It
            // must match kiosk_day.day_format for the opening-day join to keep a menu.
            string dayFormat = conn.PeldevioSelectField("SELECT DATE_FORMAT(CURDATE(), '%a') AS cc;", "cc");

            // A menu appears once for each kiosk_menu_open row of today's day code, so it needs at
            // least one such row to be listed at all.
            conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,c.color_css FROM kiosk_menu k INNER JOIN room r ON r.room_code=k.room_code LEFT JOIN kiosk_menu_color c ON c.color_code=k.color_code INNER JOIN kiosk_menu_open o ON o.kiosk_menu_id = k.kiosk_menu_id INNER JOIN kiosk_day d ON d.day_code = o.day_code AND d.day_format = '" + dayFormat+"' " + strSearch + " ORDER BY k.run_menu;");
            foreach (DataRow dr in conn.dataSql.Rows)
            {
                // Each row makes one queue count for its room through SharedOpdQueue.
                int currentQeue = queue.CountQueueByRoomCode(dr["room_code"].ToString());
                // int.Parse throws if limited_service is empty or non-numeric. Here that ends the
                // whole call with the exception.
                int limitQeue = int.Parse(dr["limited_service"].ToString());
                // A limit of 0 means unlimited. Otherwise the menu is kept only while the queue is
                // below the limit: with a limit of 10, 7 queued keeps it, and 10 queued drops it.
                if (limitQeue == 0 || limitQeue > currentQeue)
                {
                    string status = "";
                    if (limitQeue > 0)
                    {
                        // Turns the limit into the remaining capacity, which is always at least 1
                        // here. For example, 10 minus 7 leaves 3, and that number is placed in the
                        // status text.
                        limitQeue = limitQeue - currentQeue;
                        status = "รับเพิ่มอีก " + limitQeue.ToString() + " คิว";
                    }

                    kioskMenus.Add(new SharedKioskMenu
                    {
                        KioskMenuId = dr["kiosk_menu_id"].ToString(),
                        MenuName = dr["menu_name"].ToString(),
                        RoomCode = dr["room_code"].ToString(),
                        RoomName = dr["room_name"].ToString(),
                        InsuranceCode = dr["insurance_code"].ToString(),
                        InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString()),
                        ColorCode = dr["color_code"].ToString(),
                        ColorCss = dr["color_css"].ToString(),
                        StatusGetmore = status,
                        DepartmentCode = dr["department_code"].ToString(),
                        OpenPriority = dr["open_priority"].ToString(),
                        Claimtypeid = dr["claim_type_id"].ToString(),
                        Holidays = dr["holidays"].ToString(),
                        NotCategory = dr["not_catrgory"].ToString()


                    });
                }
            }

            return kioskMenus;
        }
        /// <summary>
        /// ใช้โชว์บน kiosk หน้าแรก
        /// </summary>
        /// <param name="departmentCode"></param>
        /// <returns></returns>
        public List<SharedKioskMenu> GetMenuKioskByDepartmentCode(string departmentCode, string templatekiosk)
        {

            List <SharedKioskMenu> kioskMenus = new List<SharedKioskMenu>();

            try
            {
                SharedOpdQueue queue = new SharedOpdQueue();
                SharedPttype pttype = new SharedPttype();
                SharedSystemSetting systemSetting = new SharedSystemSetting();

                string dayFormat = conn.PeldevioSelectField("SELECT DATE_FORMAT(CURDATE(), '%a') AS cc;", "cc");
                // This text is appended to the room join's ON clause. It drops rooms whose
                // category_name is empty or NULL.
                string categoryFilter = " AND r.category_name!='' AND r.category_name IS NOT NULL ";
                // A SystemQn value of "1" removes the category requirement, so rooms without a
                // category can appear too.
                if (SystemQn == "1")//คิวแบบ สั้น
                {
                    categoryFilter = "";
                }
                // With no template given, only menus without a template are shown. With a
                // template, only that template's menus are shown.
                string templateFilter = "AND (k.kiosk_template_id is null OR k.kiosk_template_id ='0') ";
                if (!string.IsNullOrEmpty(templatekiosk))
                {
                    templateFilter = "AND k.kiosk_template_id='" + SqlText(templatekiosk) + "'";
                }
                // The "KioskMenuByRoomCode" setting switches the order from run_menu to room_code.
                // It is read from SharedSystemSetting on every call.
                string orderBy = systemSetting.GetStatus("KioskMenuByRoomCode") == "1" ? "ORDER BY k.room_code ASC" : "ORDER BY k.run_menu";

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,c.color_css   
                    FROM kiosk_menu k 
                    INNER JOIN room r ON r.room_code=k.room_code " + categoryFilter + @" 
                    INNER JOIN kiosk_menu_open o ON o.kiosk_menu_id=k.kiosk_menu_id 
                    INNER JOIN kiosk_day d ON d.day_code=o.day_code AND d.day_format='" + dayFormat + @"' 
                    LEFT JOIN kiosk_menu_color c ON c.color_code=k.color_code 
                    WHERE k.department_code='" + SqlText(departmentCode) + @"' " + templateFilter + @" 
                    AND CURTIME() BETWEEN k.time_open AND k.time_close 
                    " + orderBy + @";
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // The capacity check here works the same way as in
                    // GetKioskSettingMenutemplate. A parse failure, though, is caught below,
                    // logged, and returns the rows gathered so far.
                    int currentQeue = queue.CountQueueByRoomCode(dr["room_code"].ToString());
                    int limitQeue = int.Parse(dr["limited_service"].ToString());
                    if (limitQeue == 0 || limitQeue > currentQeue)
                    {
                        string status = "";
                        if (limitQeue > 0)
                        {
                            limitQeue = limitQeue - currentQeue;
                            status = "รับเพิ่มอีก " + limitQeue.ToString() + " คิว";
                        }
                        kioskMenus.Add(new SharedKioskMenu
                        {
                            KioskMenuId = dr["kiosk_menu_id"].ToString(),
                            MenuName = dr["menu_name"].ToString(),
                            RoomCode = dr["room_code"].ToString(),
                            RoomName = dr["room_name"].ToString(),
                            InsuranceCode = dr["insurance_code"].ToString(),
                            InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString()),
                            ColorCode = dr["color_code"].ToString(),
                            ColorCss = dr["color_css"].ToString(),
                            StatusGetmore = status,
                            DepartmentCode = dr["department_code"].ToString(),
                            OpenPriority = dr["open_priority"].ToString(),
                            NotCategory = dr["not_catrgory"].ToString(),
                            Claimtypeid = dr["claim_type_id"].ToString(),
                            Holidays = dr["holidays"].ToString(),
                            ColorFont = dr["color_font"].ToString(),
                            Bold = ConvertBool(dr["bold"].ToString()),
                            Italic = ConvertBool(dr["italic"].ToString())
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return kioskMenus;
        }

        /// <summary>
        /// ใช้โชว์บน kiosk หน้าแรก
        /// </summary>
        /// <param name="templatekiosk"></param>
        /// <returns></returns>
        public List<SharedKioskMenu> GetMenuKioskNew( string templatekiosk)
        {
            List<SharedKioskMenu> kioskMenus = new List<SharedKioskMenu>();

            try
            {
                SharedOpdQueue queue = new SharedOpdQueue();
                SharedPttype pttype = new SharedPttype();
                SharedSystemSetting systemSetting = new SharedSystemSetting();
                string dayFormat = conn.PeldevioSelectField("SELECT DATE_FORMAT(CURDATE(), '%a') AS cc;", "cc");

                string categoryFilter = " AND r.category_name!='' AND r.category_name IS NOT NULL ";
                if (SystemQn == "1")//คิวแบบ สั้น
                {
                    categoryFilter = "";
                }
                string templateFilter = "AND (k.kiosk_template_id is null OR k.kiosk_template_id ='0')";
                if (!string.IsNullOrEmpty(templatekiosk))
                {
                    templateFilter = "AND k.kiosk_template_id ='"+ SqlText(templatekiosk) + "'";
                }
                // Order precedence: "KioskMenuByRoomCode" = "1" sorts by room_code. Failing that,
                // "runMenuKiosk" = "1" sorts by run_menu. Otherwise the order is by kiosk_menu_id,
                // which is insertion order when ids increase.
                string defaultOrderBy = systemSetting.GetStatus("runMenuKiosk")=="1" ? " ORDER BY k.run_menu " : " ORDER BY k.kiosk_menu_id ";
                string orderBy = systemSetting.GetStatus("KioskMenuByRoomCode") == "1" ? " ORDER BY k.room_code ASC" : defaultOrderBy;

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,c.color_css  
                    FROM kiosk_menu k 
                    INNER JOIN room r ON r.room_code=k.room_code " + categoryFilter + @" 
                    INNER JOIN kiosk_menu_open o ON o.kiosk_menu_id=k.kiosk_menu_id 
                    INNER JOIN kiosk_day d ON d.day_code=o.day_code AND d.day_format='" + dayFormat + @"' 
                    LEFT JOIN kiosk_menu_color c ON c.color_code=k.color_code 
                    WHERE CURTIME() BETWEEN k.time_open AND k.time_close " + templateFilter + @"
                    " + orderBy + @";
                ");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    int currentQeue = queue.CountQueueByRoomCode(dr["room_code"].ToString());
                    int limitQeue = int.Parse(dr["limited_service"].ToString());
                    if (limitQeue == 0 || limitQeue > currentQeue)
                    {
                        string status = "";
                        if (limitQeue > 0)
                        {
                            limitQeue = limitQeue - currentQeue;
                            status = "รับเพิ่มอีก " + limitQeue.ToString() + " คิว";
                        }
                        kioskMenus.Add(new SharedKioskMenu
                        {
                            KioskMenuId = dr["kiosk_menu_id"].ToString(),
                            MenuName = dr["menu_name"].ToString(),
                            RoomCode = dr["room_code"].ToString(),
                            RoomName = dr["room_name"].ToString(),
                            InsuranceCode = dr["insurance_code"].ToString(),
                            InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString()),
                            ColorCode = dr["color_code"].ToString(),
                            ColorCss = dr["color_css"].ToString(),
                            StatusGetmore = status,
                            DepartmentCode = dr["department_code"].ToString(),
                            OpenPriority = dr["open_priority"].ToString(),
                            Claimtypeid = dr["claim_type_id"].ToString(),
                            Holidays = dr["holidays"].ToString(),
                            NotCategory = dr["not_catrgory"].ToString(),
                            ColorFont = dr["color_font"].ToString(),
                            Bold = ConvertBool(dr["bold"].ToString()),
                            Italic = ConvertBool(dr["italic"].ToString())

                        });
                    }
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return kioskMenus;
        }

        /// <summary>
        /// ใช้เอาไว้ อัพเดทลำดับ เมนู
        /// </summary>
        /// <param name="departmentCode"></param>
        /// <returns></returns>
        public string GetRunMenuLastPlus(string departmentCode)
        {
            // Gives the run_menu for a new menu at the end of the department. For example, if the
            // highest value is 6 this returns "7". When the department has no menus MAX is NULL,
            // and the empty result falls back to "0".
            string runMennu = conn.PeldevioSelectField("SELECT MAX(k.run_menu) + 1 AS run FROM kiosk_menu k WHERE k.department_code='" + SqlText(departmentCode) + "' ;", "run");
            if (string.IsNullOrEmpty(runMennu))
            {
                runMennu = "0";
            }

            return runMennu;
        }
        /// <summary>
        /// Same as GetRunMenuLastPlus without the +1. It returns the current highest run_menu of
        /// the department, or "0" when there is none.
        /// </summary>
        public string GetRunMenuLast(string departmentCode)
        {
            string runMenu = conn.PeldevioSelectField("SELECT MAX(k.run_menu) AS run FROM kiosk_menu k WHERE k.department_code='" + SqlText(departmentCode) + "';", "run");
            if (string.IsNullOrEmpty(runMenu))
            {
                runMenu = "0";
            }

            return runMenu;
        }
        /// <summary>
        /// ใช้ตอนที่กดเอาลง หรือ ตอนที่ลบ แล้ว มีการยกลำดับ ทั้งหมด แบบ เพิ่มทีละ 1
        /// </summary>
        /// <param name="kioskMenuId"></param>
        public void UpdateRunMenuUpByKioskMenuId(string kioskMenuId , string kioskTempleid)
        {
            // An empty result, because the menu is missing or belongs to another template, falls
            // back to "0". The neighbour searched for is then the one at run_menu -1.
            string runMennu = GetRunMenuByKioskMenuId(kioskMenuId,kioskTempleid);
            if (string.IsNullOrEmpty(runMennu))
            {
                runMennu = "0";
            }


            // Moves the entry one place toward the front. For example, a menu at run_menu 4 looks
            // for the department's menu at 3. The two are swapped, so this one goes to 3 and that
            // one to 4.
            int currentMenu = int.Parse(runMennu) - 1;
            // The neighbour is found by department alone, not by template. If several menus share
            // that run_menu, PeldevioSelectField supplies whichever id it returns.
            string menuId = conn.PeldevioSelectField("SELECT k.kiosk_menu_id FROM kiosk_menu k "
                + string.Format("WHERE k.run_menu='{0}' AND k.department_code=(SELECT m.department_code FROM kiosk_menu m WHERE m.kiosk_menu_id='{1}');", currentMenu, SqlText(kioskMenuId)), "kiosk_menu_id");

            // Both updates go in one command string. When no neighbour exists, menuId is empty,
            // the second UPDATE targets an empty id, and only this menu's number changes.
            conn.PeldevioSqlCommand("UPDATE kiosk_menu SET run_menu=run_menu - 1 WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "';"

                + "UPDATE kiosk_menu SET run_menu=run_menu+1 WHERE kiosk_menu_id='" + SqlText(menuId) + "'; ");
        }

        /// <summary>
        /// Returns the room code of one menu. The result is empty when the id matches no row.
        /// </summary>
        public string GetRoomCodeByKioskMenuId(string kioskMenuId)
        {
            return conn.PeldevioSelectField("SELECT k.room_code FROM kiosk_menu k where k.kiosk_menu_id = '" + SqlText(kioskMenuId) + "';", "room_code");
        }
        /// <summary>
        /// ใช้ตอนที่กดเอาขึ้น
        /// </summary>
        /// <param name="kioskMenuId"></param>
        public void UpdateRunMenuDownByKioskMenuId(string kioskMenuId,string kioskTempleid)
        {
            // Mirror of UpdateRunMenuUpByKioskMenuId. The menu at run_menu 4 swaps with the one at
            // 5, ending at 5 while the neighbour moves to 4.
            string runMennu = GetRunMenuByKioskMenuId(kioskMenuId , kioskTempleid);
            if (string.IsNullOrEmpty(runMennu))
            {
                runMennu = "0";
            }

            int currentMenu = int.Parse(runMennu) + 1;
            string menuId = conn.PeldevioSelectField("SELECT k.kiosk_menu_id FROM kiosk_menu k "
                + string.Format("WHERE k.run_menu='{0}' AND k.department_code=(SELECT m.department_code FROM kiosk_menu m WHERE m.kiosk_menu_id='{1}');", currentMenu, SqlText(kioskMenuId)), "kiosk_menu_id");

            conn.PeldevioSqlCommand("UPDATE kiosk_menu SET run_menu=run_menu+1 WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "';" 
                + "UPDATE kiosk_menu SET run_menu=run_menu-1 WHERE kiosk_menu_id='" + SqlText(menuId) + "'; ");
        }
        /// <summary>
        /// Returns the menu's run_menu only if the menu belongs to the given template. An empty
        /// template or "0" both mean a menu without a template.
        /// </summary>
        public string GetRunMenuByKioskMenuId(string kioskMenuId , string kioskTempleid)
        {
            string strSearch = "";
            if (!string.IsNullOrEmpty(kioskTempleid)&& kioskTempleid!="0")
            {
                strSearch = " AND k.kiosk_template_id = '"+SqlText(kioskTempleid)+"'" ;
            }
            else
            {
                strSearch = "AND (k.kiosk_template_id IS NULL OR k.kiosk_template_id ='0')";
            }
            return conn.PeldevioSelectField("SELECT k.run_menu FROM kiosk_menu k WHERE k.kiosk_menu_id='" + SqlText(kioskMenuId) + "' "+ strSearch + "; ", "run_menu");
        }

        /// <summary>
        /// ใช้ข้อมูล กรณีการแก้ไข
        /// </summary>
        /// <param name="kioskMenuId"></param>
        /// <returns></returns>
        public SharedKioskMenu GetKioskMenuByKioskMenuId(string kioskMenuId)
        {
            // Returns an empty object, not null, when the id matches no row or the query fails.
            // Callers can tell by checking for an empty KioskMenuId.
            SharedKioskMenu kioskMenu = new SharedKioskMenu();

            try
            {
                SharedPttype pttype = new SharedPttype();

                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,d.department_name FROM kiosk_menu k INNER JOIN room r ON r.room_code=k.room_code LEFT JOIN department d ON d.department_code=k.department_code WHERE k.kiosk_menu_id='" + SqlText(kioskMenuId) + "' ;");
                // At most one row is expected for an id. If there were more, the last row's values
                // would win, since each row overwrites the same object.
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    kioskMenu.KioskMenuId = dr["kiosk_menu_id"].ToString();
                    kioskMenu.MenuName = dr["menu_name"].ToString();
                    kioskMenu.RoomCode = dr["room_code"].ToString();
                    kioskMenu.RoomName = dr["room_name"].ToString();
                    kioskMenu.ColorCode = dr["color_code"].ToString();
                    kioskMenu.InsuranceCode = dr["insurance_code"].ToString();
                    kioskMenu.InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString());
                    // The column is written with a capital L. DataRow lookup falls back to a
                    // case-insensitive match, so this reads the limited_service column.
                    kioskMenu.LimitedService = dr["Limited_service"].ToString();
                    kioskMenu.TimeOpen = dr["time_open"].ToString();
                    kioskMenu.TimeClose = dr["time_close"].ToString();
                    kioskMenu.OpenRegisterClinic = ConvertBool(dr["open_register_clinic"].ToString());
                    kioskMenu.DepartmentCode = dr["department_code"].ToString();
                    kioskMenu.DepartmentName = dr["department_name"].ToString();
                    kioskMenu.OpenPriority = dr["open_priority"].ToString();
                    kioskMenu.CheckVaccine = ConvertBool(dr["check_vaccine"].ToString());
                    kioskMenu.NotCategory = dr["not_catrgory"].ToString();
                    kioskMenu.Claimtypeid = dr["claim_type_id"].ToString();
                    kioskMenu.Holidays = dr["holidays"].ToString();
                    kioskMenu.ComingType = dr["coming_type"].ToString();
                    kioskMenu.ColorFont = dr["color_font"].ToString();
                    kioskMenu.Bold = ConvertBool(dr["bold"].ToString());
                    kioskMenu.Italic = ConvertBool(dr["italic"].ToString());

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return kioskMenu;
        }
        /// <summary>
        /// ใช้อ้ดงข้อมูล จาก รูปขั้น
        /// </summary>
        /// <param name="roomCode"></param>
        /// <returns></returns>
        public SharedKioskMenu GetKioskMenuByoomCode(string roomCode)
        {
            SharedKioskMenu kioskMenu = new SharedKioskMenu();

            try
            {
                SharedPttype pttype = new SharedPttype();

                // It fills fewer fields than GetKioskMenuByKioskMenuId: claim type, holidays,
                // coming type and font styling stay unset.
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.*,r.room_name,d.department_name FROM kiosk_menu k INNER JOIN room r ON r.room_code=k.room_code LEFT JOIN department d ON d.department_code=k.department_code WHERE k.room_code='" + SqlText(roomCode) + "' limit 1;");
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    kioskMenu.KioskMenuId = dr["kiosk_menu_id"].ToString();
                    kioskMenu.MenuName = dr["menu_name"].ToString();
                    kioskMenu.RoomCode = dr["room_code"].ToString();
                    kioskMenu.RoomName = dr["room_name"].ToString();
                    kioskMenu.ColorCode = dr["color_code"].ToString();
                    kioskMenu.InsuranceCode = dr["insurance_code"].ToString();
                    kioskMenu.InsuranceName = pttype.GetInsuranceNameByInsuranceCode(dr["insurance_code"].ToString());
                    kioskMenu.LimitedService = dr["Limited_service"].ToString();
                    kioskMenu.TimeOpen = dr["time_open"].ToString();
                    kioskMenu.TimeClose = dr["time_close"].ToString();
                    kioskMenu.OpenRegisterClinic = ConvertBool(dr["open_register_clinic"].ToString());
                    kioskMenu.DepartmentCode = dr["department_code"].ToString();
                    kioskMenu.DepartmentName = dr["department_name"].ToString();
                    kioskMenu.OpenPriority = dr["open_priority"].ToString();
                    kioskMenu.CheckVaccine = ConvertBool(dr["check_vaccine"].ToString());
                    kioskMenu.NotCategory = dr["not_catrgory"].ToString();

                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return kioskMenu;
        }
        /// <summary>
        /// ใช้ในการลบ
        /// </summary>
        /// <param name="kioskMenuId"></param>
        public void DeleteKioskMenuByKioskMenuId(string kioskMenuId , string kioskTemplteId)
        {
            UpdateRunMenuByKioskMenuId(kioskMenuId, kioskTemplteId);
            // The menu row and its opening-day rows are removed in one command string.
            conn.PeldevioSqlCommand("DELETE FROM kiosk_menu WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "';" + "DELETE FROM kiosk_menu_open WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "';");
        }
        /// <summary>
        /// ใช้ในการลบ
        /// </summary>
        /// <param name="kioskMenuId"></param>
        public void DeleteKioskMenuByKioskTemplte(string kioskMenuId, string kioskTemplteId)
        {
            UpdateRunMenuByKioskMenuId(kioskMenuId , kioskTemplteId);
            conn.PeldevioSqlCommand("DELETE FROM kiosk_menu WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "';" + "DELETE FROM kiosk_menu_open WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "';");
        }
        /// <summary>
        /// อัพเดท ลำดับก่อน ที่จะลบ หรือ มีการย้ายลำดับ
        /// </summary>
        /// <param name="kioskMenuId"></param>
        public void UpdateRunMenuByKioskMenuId(string kioskMenuId , string kioskTemplteId)
        {
            try
            {
                // The department is read without a template filter, while the starting run_menu
                // below respects the template. The renumbered set therefore covers the whole
                // department.
                string departmentCode = conn.PeldevioSelectField("SELECT m.department_code FROM kiosk_menu m WHERE m.kiosk_menu_id='" + SqlText(kioskMenuId) + "';", "department_code");

                string runMennu = GetRunMenuByKioskMenuId(kioskMenuId , kioskTemplteId);
                if (string.IsNullOrEmpty(runMennu))
                {
                    runMennu = "0";
                }

                // Rows are selected strictly after the menu's own position, so the menu itself is
                // left unchanged. The ORDER BY makes the new numbers follow the existing order.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT k.kiosk_menu_id FROM kiosk_menu k WHERE k.run_menu > '" + SqlText(runMennu) + "' AND k.department_code='" + SqlText(departmentCode) + "' ORDER BY k.run_menu ;");
                int currentMenu = int.Parse(runMennu);
                foreach (DataRow dr in conn.dataSql.Rows)
                {
                    // One UPDATE is sent per later menu. A failure partway through is logged, and
                    // the menus already renumbered keep their new values.
                    conn.PeldevioSqlCommand(string.Format("UPDATE kiosk_menu SET run_menu={0} WHERE kiosk_menu_id='{1}'; ", currentMenu, SqlText(dr["kiosk_menu_id"].ToString())));
                    currentMenu++;
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Only the exact text "True", as produced by a .NET bool's ToString, gives true. "true",
        /// "1", and the empty text of a DBNull all give false.
        /// </summary>
        private bool ConvertBool(string status)
        {
            if (status == "True") { return true; }
            else { return false; }
        }
        /// <summary>
        /// Null or empty input becomes an empty string. Anything else is passed through
        /// conn.ReplaceStringToSql before it is placed inside SQL text.
        /// </summary>
        private string SqlText(string value)
        {
            return string.IsNullOrEmpty(value) ? "" : conn.ReplaceStringToSql(value);
        }
        /// <summary>
        /// ใช้ในการอัพเดท
        /// </summary>
        /// <param name="menuName"></param>
        /// <param name="roomCode"></param>
        /// <param name="colorCode"></param>
        /// <param name="insuranceCode"></param>
        /// <param name="dayOpen"></param>
        /// <param name="limitService"></param>
        /// <param name="kioskMenuId"></param>
        /// <param name="departmentCode"></param>
        /// <param name="timeOpen"></param>
        /// <param name="timeClose"></param>
        /// <param name="openPriority"></param>
        public void InsertKioskMenu(string menuName, string roomCode, string colorCode, string insuranceCode, string[] dayOpen, string limitService,
            string kioskMenuId, string departmentCode, string timeOpen, string timeClose, bool openPriority, bool checkVaccine , string templateKioskId , 
            bool notChecked, string claimTypeId , bool holidays , string comingType , string colorMenuFont , bool boldChk , bool italicChk)
        {
            try
            {
                // The checks run in this order, so only the first missing item is reported: menu
                // name, room, department, and then both times.
                if (string.IsNullOrEmpty(menuName))
                {
                    throw new Exception("กรุณาระบุ ชื่อเมนู");
                }
                if (string.IsNullOrEmpty(roomCode))
                {
                    throw new Exception("กรุณาระบุ ห้องส่งตรวจ");
                }
                if (string.IsNullOrEmpty(departmentCode))
                {
                    throw new Exception("กรุณาระบุ แผนก");
                }
                if (string.IsNullOrEmpty(timeOpen) || string.IsNullOrEmpty(timeClose))
                {
                    throw new Exception("กรุณาระบุ เวลาเปิดใช้งาน");
                }

                string strSearch = "";
                // Without a template the menu is saved with kiosk_template_id 0, which the read
                // methods treat the same as NULL.
                string kioskIdTemplate = "0";  
                if (!string.IsNullOrEmpty(templateKioskId))
                {
                    kioskIdTemplate = templateKioskId;
                    // With a template, the duplicate-name check is limited to that template.
                    // Without one, a name used in any template of the department counts as taken.
                    strSearch = "AND k.kiosk_template_id = '" + SqlText(templateKioskId) + "' ";
                }

                if (string.IsNullOrEmpty(claimTypeId)) { claimTypeId = "0"; }

                // The kiosk_menu_id != clause leaves out the menu being edited, so saving an
                // unchanged name is allowed. For a new menu the id is empty and no row is
                // excluded.
                string checkName = conn.PeldevioSelectField("SELECT k.kiosk_menu_id FROM kiosk_menu k WHERE k.menu_name='" + conn.ReplaceStringToSql(menuName) + "' AND k.department_code='" + SqlText(departmentCode) + "' AND k.kiosk_menu_id !='" + SqlText(kioskMenuId) + "' "+ strSearch + ";", "kiosk_menu_id");
                if (!string.IsNullOrEmpty(checkName))
                {
                    throw new Exception("ชื่อเมนูนี้มีอยู่แล้วในแผนกนี้");
                }
                else
                {
                    // A menu saved without a colour gets colour code "blue".
                    if (string.IsNullOrEmpty(colorCode)) { colorCode = "blue"; }
                    // Writes the shared fields for kioskMenuId before the branch below, but leaves
                    // kiosk_template_id and check_vaccine untouched. C# interpolation renders the
                    // bools as the text True or False inside the SQL.
                    conn.PeldevioSqlCommand("UPDATE kiosk_menu SET menu_name='" + conn.ReplaceStringToSql(menuName) + "',room_code='" + SqlText(roomCode) + "',color_code='" + SqlText(colorCode) + "',insurance_code='" + SqlText(insuranceCode) + "',limited_service='" + SqlText(conn.ReplaceNullToZero(limitService).ToString()) + "',department_code='" + SqlText(departmentCode) + "',time_open='" + SqlText(timeOpen) + "',time_close='" + SqlText(timeClose) + "'," + $"open_priority={openPriority}," + $"not_catrgory={notChecked}, "  + "claim_type_id='" + SqlText(claimTypeId) + "'," + $"holidays={holidays}," + "coming_type='" + SqlText(comingType) + "', color_font='" + SqlText(colorMenuFont) + "', "+ $"bold={boldChk}, " + $"italic={italicChk} " + "WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "'; ");

                    string saveId;
                    if (string.IsNullOrEmpty(kioskMenuId))
                    {
                        // A new menu goes to the end of its department's order, and the number is
                        // inserted unquoted.
                        string runMenu = GetRunMenuLastPlus(departmentCode);

                        // int.Parse throws if the template id is not numeric. That error is then
                        // rethrown with its message only.
                        conn.PeldevioSqlCommand("INSERT INTO kiosk_menu(menu_name, room_code, color_code, insurance_code,run_menu,limited_service,department_code,time_open,time_close,open_priority,kiosk_template_id,check_vaccine,not_catrgory,claim_type_id,holidays,coming_type,color_font,bold,italic) "
                                        + "VALUES('" + conn.ReplaceStringToSql(menuName) + "','" + SqlText(roomCode) + "','" + SqlText(colorCode) + "','" + SqlText(insuranceCode) + "'," + runMenu + ",'" + SqlText(conn.ReplaceNullToZero(limitService).ToString()) + "','" + SqlText(departmentCode) + "','" + SqlText(timeOpen) + "','" + SqlText(timeClose) + "'," + $"{openPriority}," + $"{int.Parse(kioskIdTemplate)}," + $"{checkVaccine}," + $"{notChecked}," + "'" + SqlText(claimTypeId) + "'," + $"{holidays}," + "'" + SqlText(comingType) + "','" + SqlText(colorMenuFont) + "'," + $"{boldChk}," + $"{italicChk});");
                        // Takes the highest kiosk_menu_id as the new row's id. This assumes the
                        // insert just made produced the largest id.
                        saveId = conn.PeldevioSelectField("SELECT MAX(m.kiosk_menu_id) AS cc FROM kiosk_menu m; ", "cc");
                    }
                    else
                    {
                        conn.PeldevioSqlCommand("UPDATE kiosk_menu SET menu_name='" + conn.ReplaceStringToSql(menuName) + "',room_code='" + SqlText(roomCode) + "',color_code='" + SqlText(colorCode) + "',insurance_code='" + SqlText(insuranceCode) + "',limited_service='" + SqlText(conn.ReplaceNullToZero(limitService).ToString()) + "',department_code='" + SqlText(departmentCode) + "',time_open='" + SqlText(timeOpen) + "',time_close='" + SqlText(timeClose) + "'," + $"open_priority={openPriority}," + $"kiosk_template_id={int.Parse(kioskIdTemplate)}, " + $"check_vaccine={checkVaccine}, " + $"not_catrgory={notChecked}, " + "claim_type_id='" + SqlText(claimTypeId) + "'," + $"holidays={holidays}, " +"coming_type='" + SqlText(comingType) + "', color_font='" + SqlText(colorMenuFont) + "', " + $"bold={boldChk}, " + $"italic={italicChk} " + "WHERE kiosk_menu_id='" + SqlText(kioskMenuId) + "'; ");

                        saveId = kioskMenuId;
                    }
                    SharedKioskMenuOpen kioskMenuOpen = new SharedKioskMenuOpen();
                    // Opening days are rebuilt rather than merged: all existing rows for the menu
                    // are removed, and one row is added for each non-empty day code. A null
                    // dayOpen array throws here and is reported through the catch.
                    kioskMenuOpen.DeleteKioskMenuOpenBykioskMenuId(saveId);
                    foreach (string dayCode in dayOpen)
                    {
                        if (!string.IsNullOrEmpty(dayCode))
                        {
                            kioskMenuOpen.InsertKioskMenuOpen(saveId, dayCode);
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                // Rethrowing with ex.Message alone gives callers, for example, the validation
                // text, but not the original stack trace or exception type.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// เพื่อ check kiosk เพราะ ต้องไม่ให้ส่งข้าม แผนก แต่ยอมให้ แผนกเดียวกัน วาง kiosk ตาม ห้องต่างๆ
        /// </summary>
        /// <param name="kioskTemplateId"></param>
        /// <param name="roomCode"></param>
        /// <returns></returns>
        public string GetChecKioskMenuByKioskTemplateRoomCode(string kioskTemplateId, string roomCode)
        {
            // Returns the room code when a menu of this template already uses the room, and an
            // empty result otherwise. The caller checks the result for emptiness.
            return conn.PeldevioSelectField("SELECT room_code AS cc FROM kiosk_menu WHERE kiosk_template_id ='" + SqlText(kioskTemplateId) + "' AND room_code ='" + SqlText(roomCode) + "'", "cc");
        }
        #endregion
    }
}
