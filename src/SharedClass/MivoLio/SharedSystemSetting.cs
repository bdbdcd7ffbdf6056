/*
 * Reads and writes application settings kept as rows of a system_setting table. Each row is keyed
 * by setting_name and holds its value in a list column for text or a status column for flags.
 * Single values come from one-field lookups through the instance's SharedConnectData. GetHospital,
 * GetSharedSystemSettingAll and the two board getters run a query into conn.dataSql and copy
 * matching rows onto a fresh SharedSystemSetting, which then serves as a plain value holder.
 * Writes build SQL text by concatenation or string.Format, with text passed through SqlText and,
 * in UpdateStatus, quoting chosen by SqlStatus.
 */
using System;
using System.Data;
using System.Globalization;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// Each instance owns its own connection helper. The getters that return a SharedSystemSetting
    /// create a new instance and fill it instead of changing the one they are called on, so callers
    /// must read values from the returned object.
    /// </summary>
    public class SharedSystemSetting
    {
        /// <summary>
        /// Each method here that calls PeldevioGetDataSql stores its result in conn.dataSql. After
        /// any such call the table reflects only the latest query run on this instance.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Filled from the list column of the hospital_code row, both by GetHospital and by
        /// GetSharedSystemSettingAll, and written back as the first value of
        /// UpdateSystemSettingAll.
        /// </summary>
        string hospitalCode;
        public string HospitalCode
        {
            get { return hospitalCode; }
            set { hospitalCode = value; }
        }

        /// <summary>
        /// Filled from hospital_name's list column by the same two loaders as HospitalCode.
        /// </summary>
        string hospitalName;
        public string HospitalName
        {
            get { return hospitalName; }
            set { hospitalName = value; }
        }

        /// <summary>
        /// Set from regist_room's list by GetSharedSystemSettingAll. GetRoomRegister reads the same
        /// row straight from the table and does not touch this field.
        /// </summary>
        string registRoom;
        public string RegistRoom
        {
            get { return registRoom; }
            set { registRoom = value; }
        }

        string registUser;
        public string RegistUser
        {
            get { return registUser; }
            set { registUser = value; }
        }

        /// <summary>
        /// Loaded from the hosxp_version row's list and written back as the third value of
        /// UpdateSystemSettingAll.
        /// </summary>
        string hosxpVersion;
        public string HosxpVersion
        {
            get { return hosxpVersion; }
            set { hosxpVersion = value; }
        }

        /// <summary>
        /// Loaded from path_copy's list column. GetPathCopy reads the same row directly.
        /// </summary>
        string pathCopy;
        public string PathCopy
        {
            get { return pathCopy; }
            set { pathCopy = value; }
        }

        /// <summary>
        /// Kept in the ip_public row's list column. UpdateSystemSettingAll does not write that row;
        /// UpdateIpPublic does.
        /// </summary>
        string ipPublic;
        public string IpPublic
        {
            get { return ipPublic; }
            set { ipPublic = value; }
        }

        /// <summary>
        /// Loaded from sound_system's list. UpdateSystemSettingAll writes its soundSystemId
        /// argument into that row, and GetSoundSystem reads the row without going through this
        /// field.
        /// </summary>
        string soundSystem;
        public string SoundSystem
        {
            get { return soundSystem; }
            set { soundSystem = value; }
        }

        string pharmacySystemId;
        public string PharmacySystemId
        {
            get { return pharmacySystemId; }
            set { pharmacySystemId = value; }
        }

        /// <summary>
        /// Holds the raw status text of check_holiday as a string, not a bool, so callers compare
        /// text. UpdateSystemSettingAll writes this row from a bool argument.
        /// </summary>
        string checkHoliday;
        public string CheckHoliday
        {
            get { return checkHoliday; }
            set { checkHoliday = value; }
        }

        string financeSystemId;
        public string FinanceSystemId
        {
            get { return financeSystemId; }
            set { financeSystemId = value; }
        }

        string pharmacyBoardId;
        public string PharmacyBoardId
        {
            get { return pharmacyBoardId; }
            set { pharmacyBoardId = value; }
        }

        /// <summary>
        /// Shared by GetPharmacyBoard and GetErBoard, each filling it from the board_name column of
        /// its own joined board table. GetSharedSystemSettingAll leaves it unset.
        /// </summary>
        string boardName;
        public string BoardName
        {
            get { return boardName; }
            set { boardName = value; }
        }

        /// <summary>
        /// Raw status text of success_auto, kept as a string like CheckHoliday.
        /// </summary>
        string successAuto;
        public string SuccessAuto
        {
            get { return successAuto; }
            set { successAuto = value; }
        }

        string notUpdateErRegist;
        public string NotUpdateErRegist
        {
            get { return notUpdateErRegist; }
            set { notUpdateErRegist = value; }
        }

        string erBoardId;
        public string ErBoardId
        {
            get { return erBoardId; }
            set { erBoardId = value; }
        }

        string opdSystemId;
        public string OpdSystemId
        {
            get { return opdSystemId; }
            set { opdSystemId = value; }
        }

        /// <summary>
        /// Text read from qnumber_width's list. Values saved through UpdateSystemSettingAll are
        /// capped at "4" and become "1" when empty.
        /// </summary>
        string qnumberWidth;
        public string QnumberWidth
        {
            get { return qnumberWidth; }
            set { qnumberWidth = value; }
        }

        string opdBoardId;
        public string OpdBoardId
        {
            get { return opdBoardId; }
            set { opdBoardId = value; }
        }

        /// <summary>
        /// Backed by the pharmacy_queue_width row, not a row named after the property. The same cap
        /// of 4 and default of 1 apply when it is saved.
        /// </summary>
        string widthQueueRx;
        public string WidthQueueRx
        {
            get { return widthQueueRx; }
            set { widthQueueRx = value; }
        }

        string openBoardCallAll;
        public string OpenBoardCallAll
        {
            get { return openBoardCallAll; }
            set { openBoardCallAll = value; }
        }

        string openQueueOther;
        public string OpenQueueOther
        {
            get { return openQueueOther; }
            set { openQueueOther = value; }
        }

        string formDesignQueueOther;
        public string FormDesignQueueOther
        {
            get { return formDesignQueueOther; }
            set { formDesignQueueOther = value; }
        }

        string splitFullname;
        public string SplitFullname
        {
            get { return splitFullname; }
            set { splitFullname = value; }
        }

        string readSoundNumber;
        public string ReadSoundNumber
        {
            get { return readSoundNumber; }
            set { readSoundNumber = value; }
        }

        string convertPname;
        public string ConvertPname
        {
            get { return convertPname; }
            set { convertPname = value; }
        }

        string dentalBoardSc;
        public string DentalBoardSc
        {
            get { return dentalBoardSc; }
            set { dentalBoardSc = value; }
        }

        string dentalBoardDiag;
        public string DentalBoardDiag
        {
            get { return dentalBoardDiag; }
            set { dentalBoardDiag = value; }
        }

        string serviceReport;
        public string ServiceReport
        {
            get { return serviceReport; }
            set { serviceReport = value; }
        }

        string formDesignPharmacy;
        public string FormDesignPharmacy
        {
            get { return formDesignPharmacy; }
            set { formDesignPharmacy = value; }
        }

        string erEmergency;
        public string ErEmergency
        {
            get { return erEmergency; }
            set { erEmergency = value; }
        }

        /// <summary>
        /// Raw status text of the cut_zero_hn row; the row name and the property name differ in
        /// spelling.
        /// </summary>
        string cutZerohn;
        public string CutZerohn
        {
            get { return cutZerohn; }
            set { cutZerohn = value; }
        }

        string inputRightNumber;
        public string InputRightNumber
        {
            get { return inputRightNumber; }
            set { inputRightNumber = value; }
        }

        /// <summary>
        /// True only when close_change_insurance's status text is exactly "1", as decided by
        /// GetStatusBoolean.
        /// </summary>
        bool closeChangeInsurance;
        public bool CloseChangeInsurance
        {
            get { return closeChangeInsurance; }
            set { closeChangeInsurance = value; }
        }

        bool opdServicePoint;
        public bool OpdServicePoint
        {
            get { return opdServicePoint; }
            set { opdServicePoint = value; }
        }

        /// <summary>
        /// Kept as the raw status text of the SmartCardPrintTwo row, although
        /// UpdateSystemSettingAll takes this setting as a bool.
        /// </summary>
        string smartCardPrintTwo;
        public string SmartCardPrintTwo
        {
            get { return smartCardPrintTwo; }
            set { smartCardPrintTwo = value; }
        }

        /// <summary>
        /// Cache behind PharmacySystem; it stays null until the property is first read.
        /// </summary>
        string _pharmacySystem;
        public string PharmacySystem
        {
            get
            {
                // An empty result is not cached. While the pharmacy_system_id list is empty or
                // missing, every read of the property queries the table again.
                if (string.IsNullOrEmpty(_pharmacySystem))
                {
                    // The lookup runs through a separate new instance with its own
                    // SharedConnectData rather than this instance's conn.
                    SharedSystemSetting con = new SharedSystemSetting();
                    _pharmacySystem = con.GetList("pharmacy_system_id");
                }

                return _pharmacySystem;
            }
        }

        /// <summary>
        /// Cache behind StatusOpdSystemId. It is separate from OpdSystemId, which only
        /// GetSharedSystemSettingAll fills, so the two can hold different values if the row changes
        /// between reads.
        /// </summary>
        string _statusOpdSystemId;
        public string StatusOpdSystemId
        {
            get
            {
                // Same lazy rule as PharmacySystem, but the query goes through this instance's own
                // GetList. An empty value is fetched again on the next read.
                if (string.IsNullOrEmpty(_statusOpdSystemId))
                {
                    _statusOpdSystemId = GetList("opd_system_id");
                }

                return _statusOpdSystemId;
            }
        }

        bool checkPttypeRefer;
        public bool CheckPttypeRefer
        {
            get { return checkPttypeRefer; }
            set { checkPttypeRefer = value; }
        }

        bool xrayNoSuccessAuto;
        public bool XrayNoSuccessAuto
        {
            get { return xrayNoSuccessAuto; }
            set { xrayNoSuccessAuto = value; }
        }

        /// <summary>
        /// Filled from the status text of the row named DpmColor; the row name and the property
        /// name differ.
        /// </summary>
        string domColor;
        public string DomColor
        {
            get { return domColor; }
            set { domColor = value; }
        }

        bool openHn;
        public bool OpenHn
        {
            get { return openHn; }
            set { openHn = value; }
        }

        /// <summary>
        /// Raw status text of the SettingStatusEr row, although it is saved from a bool argument.
        /// </summary>
        string settingStatusEr;
        public string SettingStatusEr
        {
            get { return settingStatusEr; }
            set { settingStatusEr = value; }
        }

        /// <summary>
        /// Raw status text of the kioskformtwo row, matched in that exact lower-case spelling when
        /// loading.
        /// </summary>
        string kioskFormTwo;
        public string KioskFormTwo
        {
            get { return kioskFormTwo; }
            set { kioskFormTwo = value; }
        }

        bool checkVaccine;
        public bool CheckVaccine
        {
            get { return checkVaccine; }
            set { checkVaccine = value; }
        }

        bool notShowPageNhso;
        public bool NotShowPageNhso
        {
            get { return notShowPageNhso; }
            set { notShowPageNhso = value; }
        }

        bool notNhso;
        public bool NotNhso
        {
            get { return notNhso; }
            set { notNhso = value; }
        }

        /// <summary>
        /// Raw status text of kiosk_login, kept as a string while UpdateSystemSettingAll writes it
        /// from a bool.
        /// </summary>
        string kioskLogin;
        public string KioskLogin
        {
            get { return kioskLogin; }
            set { kioskLogin = value; }
        }

        bool faceDetection;
        public bool FaceDetection
        {
            get { return faceDetection; }
            set { faceDetection = value; }
        }

        /// <summary>
        /// Loaded from face_path_image's list column and saved through SqlText.
        /// </summary>
        string facePathImage;
        public string FacePathImage
        {
            get { return facePathImage; }
            set { facePathImage = value; }
        }

        bool authenCode;
        public bool AuthenCode
        {
            get { return authenCode; }
            set { authenCode = value; }
        }

        bool checkGenKeyOvst;
        public bool CheckGenKeyOvst
        {
            get { return checkGenKeyOvst; }
            set { checkGenKeyOvst = value; }
        }

        /// <summary>
        /// Read from the status flag of the NotCheckPttypeStatus row. That row's list column holds
        /// an inverted Y or N copy written by UpdateSystemSettingAll.
        /// </summary>
        bool notCheckPttypeStatus;
        public bool NotCheckPttypeStatus
        {
            get { return notCheckPttypeStatus; }
            set { notCheckPttypeStatus = value; }
        }

        bool kioskMenuByRoomCode;
        public bool KioskMenuByRoomCode
        {
            get { return kioskMenuByRoomCode; }
            set { kioskMenuByRoomCode = value; }
        }

        bool queueListShowHn;
        public bool QueueListShowHn
        {
            get { return queueListShowHn; }
            set { queueListShowHn = value; }
        }

        bool visitBefore;
        public bool VisitBefore
        {
            get { return visitBefore; }
            set { visitBefore = value; }
        }

        bool alterKiosk;
        public bool AlterKiosk
        {
            get { return alterKiosk; }
            set { alterKiosk = value; }
        }

        bool notSent_Expiredate;
        public bool NotSent_Expiredate
        {
            get { return notSent_Expiredate; }
            set { notSent_Expiredate = value; }
        }

        /// <summary>
        /// Filled from the kiosk_set_token row; the property name and the row name differ.
        /// </summary>
        bool setKioskNhso;
        public bool SetKioskNhso
        {
            get { return setKioskNhso; }
            set { setKioskNhso = value; }
        }

        /// <summary>
        /// The claim URL and token values below come from list columns and are saved through
        /// ReplaceStringToSql directly.
        /// </summary>
        string urlApiClaim;
        public string UrlApiClaim
        {
            get { return urlApiClaim; }
            set { urlApiClaim = value; }
        }

        string tokenClaim;
        public string TokenClaim
        {
            get { return tokenClaim; }
            set { tokenClaim = value; }
        }

        string urlApiPeldevioClaim;
        public string UrlApiPeldevioClaim
        {
            get { return urlApiPeldevioClaim; }
            set { urlApiPeldevioClaim = value; }
        }

        bool genTokenNhsoAuto;
        public bool GenTokenNhsoAuto
        {
            get { return genTokenNhsoAuto; }
            set { genTokenNhsoAuto = value; }
        }

        bool runMenuKiosk;
        public bool RunMenuKiosk
        {
            get { return runMenuKiosk; }
            set { runMenuKiosk = value; }
        }

        bool checkNhso;
        public bool CheckNhso
        {
            get { return checkNhso; }
            set { checkNhso = value; }
        }

        bool checkRunMenuKiosk;
        public bool CheckRunMenuKiosk
        {
            get { return checkRunMenuKiosk; }
            set { checkRunMenuKiosk = value; }
        }

        bool claimChk;
        public bool ClaimChk
        {
            get { return claimChk; }
            set { claimChk = value; }
        }

        /// <summary>
        /// Read from the status column of connection_lab_track. UpdateIpLabTrack writes that row's
        /// list column, and UpdateSystemSettingAll writes its status from the final argument.
        /// </summary>
        string connectionLabTrack;
        public string ConnectionLabTrack
        {
            get { return connectionLabTrack; }
            set { connectionLabTrack = value; }
        }

        /// <summary>
        /// Reads the path_copy list with a fixed query. What comes back for a missing row depends
        /// on PeldevioSelectField.
        /// </summary>
        public string GetPathCopy()
        {
            return conn.PeldevioSelectField("SELECT s.list FROM system_setting s WHERE s.setting_name='path_copy'; ", "list");
        }

        /// <summary>
        /// Paired with UpdateInsurancePayment, which writes the same insurance_payment list value.
        /// </summary>
        public string GetInsurancePayment()
        {
            return conn.PeldevioSelectField("SELECT s.list FROM system_setting s WHERE s.setting_name='insurance_payment'; ", "list");
        }

        public SharedSystemSetting GetHospital()
        {
            // A fresh instance is filled and returned. Only HospitalCode and HospitalName are set;
            // every other property keeps its default.
            SharedSystemSetting systemSetting = new SharedSystemSetting();

            try
            {
                // string.Format gets no arguments, so the text passes through unchanged. Any
                // braces added to this query would have to be doubled or the call throws.
                conn.dataSql = conn.PeldevioGetDataSql(string.Format(
                    @"SELECT s.list,s.setting_name FROM system_setting s WHERE s.setting_name IN('hospital_code','hospital_name') ;"));

                // Rows are applied in the order returned. If a setting name appeared twice, the
                // later row would overwrite the earlier value.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    switch (row["setting_name"].ToString())
                    {
                        case "hospital_code": systemSetting.HospitalCode = row["list"].ToString(); break;
                        case "hospital_name": systemSetting.HospitalName = row["list"].ToString(); break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers receive whatever was filled
                // before the failure, possibly nulls.
                conn.WriteLog(ex.ToString());
            }

            return systemSetting;
        }

        public string GetRoomRegister()
        {
            return conn.PeldevioSelectField("SELECT s.list FROM system_setting s WHERE s.setting_name='regist_room'; ", "list");
        }

        /// <summary>
        /// Loads every row in one query and dispatches on setting_name, so a single round trip
        /// fills the whole holder.
        /// </summary>
        public SharedSystemSetting GetSharedSystemSettingAll()
        {
            SharedSystemSetting systemSetting = new SharedSystemSetting();

            try
            {
                // s.* brings both the list and status columns, because some settings below read
                // one and some read the other.
                conn.dataSql = conn.PeldevioGetDataSql("SELECT s.* FROM system_setting s;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // A switch on a string compares exactly and case-sensitively. Setting names
                    // must match the casing shown, and rows with any other name are skipped
                    // without error.
                    switch (row["setting_name"].ToString())
                    {
                        // Names, paths, ids and designs come from the list column as text. A null
                        // column turns into an empty string through DBNull's ToString.
                        case "regist_room": systemSetting.RegistRoom = row["list"].ToString(); break;
                        case "regist_user": systemSetting.RegistUser = row["list"].ToString(); break;
                        case "hosxp_version": systemSetting.HosxpVersion = row["list"].ToString(); break;
                        case "path_copy": systemSetting.PathCopy = row["list"].ToString(); break;
                        case "hospital_code": systemSetting.HospitalCode = row["list"].ToString(); break;
                        case "hospital_name": systemSetting.HospitalName = row["list"].ToString(); break;
                        case "ip_public": systemSetting.IpPublic = row["list"].ToString(); break;
                        case "sound_system": systemSetting.SoundSystem = row["list"].ToString(); break;
                        case "pharmacy_system_id": systemSetting.PharmacySystemId = row["list"].ToString(); break;
                        // check_holiday and the other flags kept as strings copy the status
                        // column's raw text with no conversion.
                        case "check_holiday": systemSetting.CheckHoliday = row["status"].ToString(); break;
                        case "finance_system_id": systemSetting.FinanceSystemId = row["list"].ToString(); break;
                        case "pharmacy_board_id": systemSetting.PharmacyBoardId = row["list"].ToString(); break;
                        case "success_auto": systemSetting.SuccessAuto = row["status"].ToString(); break;
                        case "not_update_er_regist": systemSetting.NotUpdateErRegist = row["status"].ToString(); break;
                        case "service_report": systemSetting.ServiceReport = row["list"].ToString(); break;
                        case "form_design_pharmacy": systemSetting.FormDesignPharmacy = row["list"].ToString(); break;
                        case "er_emergency": systemSetting.ErEmergency = row["list"].ToString(); break;
                        case "cut_zero_hn": systemSetting.CutZerohn = row["status"].ToString(); break;
                        case "opd_system_id": systemSetting.OpdSystemId = row["list"].ToString(); break;
                        case "er_board_id": systemSetting.ErBoardId = row["list"].ToString(); break;
                        case "qnumber_width": systemSetting.QnumberWidth = row["list"].ToString(); break;
                        case "opd_board_id": systemSetting.OpdBoardId = row["list"].ToString(); break;
                        // pharmacy_queue_width feeds WidthQueueRx, so renaming either side breaks
                        // the pairing.
                        case "pharmacy_queue_width": systemSetting.WidthQueueRx = row["list"].ToString(); break;
                        case "open_board_call_all": systemSetting.OpenBoardCallAll = row["status"].ToString(); break;
                        case "open_queue_other": systemSetting.OpenQueueOther = row["status"].ToString(); break;
                        case "form_design_queue_other": systemSetting.FormDesignQueueOther = row["list"].ToString(); break;
                        case "split_fullname": systemSetting.SplitFullname = row["status"].ToString(); break;
                        case "read_sound_number": systemSetting.ReadSoundNumber = row["status"].ToString(); break;
                        case "convert_pname": systemSetting.ConvertPname = row["list"].ToString(); break;
                        case "dental_board_sc": systemSetting.DentalBoardSc = row["list"].ToString(); break;
                        case "dental_board_diag": systemSetting.DentalBoardDiag = row["list"].ToString(); break;
                        case "input_right_number": systemSetting.InputRightNumber = row["status"].ToString(); break;
                        // GetStatusBoolean turns the status text into a bool. "1" gives true; "0",
                        // the empty text of a null column, or anything else gives false.
                        case "close_change_insurance": systemSetting.CloseChangeInsurance = GetStatusBoolean(row["status"].ToString()); break;
                        case "opd_service_point": systemSetting.OpdServicePoint = GetStatusBoolean(row["status"].ToString()); break;
                        case "check_pttype_refer": systemSetting.CheckPttypeRefer = GetStatusBoolean(row["status"].ToString()); break;
                        case "xray_no_success_auto": systemSetting.XrayNoSuccessAuto = GetStatusBoolean(row["status"].ToString()); break;
                        // Several keys from here on use mixed casing, such as SmartCardPrintTwo,
                        // DpmColor and kioskformtwo. They must match the stored names character
                        // for character.
                        case "SmartCardPrintTwo": systemSetting.SmartCardPrintTwo = row["status"].ToString(); break;
                        case "open_hn": systemSetting.OpenHn = GetStatusBoolean(row["status"].ToString()); break;
                        case "DpmColor": systemSetting.DomColor = row["status"].ToString(); break;
                        case "SettingStatusEr": systemSetting.SettingStatusEr = row["status"].ToString(); break;
                        case "kioskformtwo": systemSetting.KioskFormTwo = row["status"].ToString(); break;
                        case "check_vaccine": systemSetting.CheckVaccine = GetStatusBoolean(row["status"].ToString()); break;
                        case "not_show_page_nhso": systemSetting.NotShowPageNhso = GetStatusBoolean(row["status"].ToString()); break;
                        case "NotNhso": systemSetting.NotNhso = GetStatusBoolean(row["status"].ToString()); break;
                        case "kiosk_login": systemSetting.KioskLogin = row["status"].ToString(); break;
                        case "face_detection": systemSetting.FaceDetection = GetStatusBoolean(row["status"].ToString()); break;
                        case "face_path_image": systemSetting.FacePathImage = row["list"].ToString(); break;
                        case "authen_code": systemSetting.AuthenCode = GetStatusBoolean(row["status"].ToString()); break;
                        case "CheckGenKeyOvst": systemSetting.CheckGenKeyOvst = GetStatusBoolean(row["status"].ToString()); break;
                        case "NotCheckPttypeStatus": systemSetting.NotCheckPttypeStatus = GetStatusBoolean(row["status"].ToString()); break;
                        case "KioskMenuByRoomCode": systemSetting.KioskMenuByRoomCode = GetStatusBoolean(row["status"].ToString()); break;
                        case "queuelist_show_hn": systemSetting.QueueListShowHn = GetStatusBoolean(row["status"].ToString()); break;
                        case "visitbefore": systemSetting.VisitBefore = GetStatusBoolean(row["status"].ToString()); break;
                        case "alterkiosk": systemSetting.AlterKiosk = GetStatusBoolean(row["status"].ToString()); break;
                        case "notsent_expiredate": systemSetting.NotSent_Expiredate = GetStatusBoolean(row["status"].ToString()); break;
                        // The kiosk_set_token row fills SetKioskNhso.
                        case "kiosk_set_token": systemSetting.SetKioskNhso = GetStatusBoolean(row["status"].ToString()); break;
                        case "TokenClaim": systemSetting.TokenClaim = row["list"].ToString(); break;
                        case "UrlApiClaim": systemSetting.UrlApiClaim = row["list"].ToString(); break;
                        case "UrlApiPeldevioClaim": systemSetting.UrlApiPeldevioClaim = row["list"].ToString(); break;
                        case "runMenuKiosk": systemSetting.RunMenuKiosk = GetStatusBoolean(row["status"].ToString()); break;
                        case "CheckNhso": systemSetting.CheckNhso = GetStatusBoolean(row["status"].ToString()); break;
                        case "checkRunMenuKiosk": systemSetting.CheckRunMenuKiosk = GetStatusBoolean(row["status"].ToString()); break;
                        case "claimChk": systemSetting.ClaimChk = GetStatusBoolean(row["status"].ToString()); break;
                        // connection_lab_track is read from status here, while UpdateIpLabTrack
                        // writes its list column.
                        case "connection_lab_track": systemSetting.ConnectionLabTrack = row["status"].ToString(); break;
                    }
                }
            }
            catch(Exception ex)
            {
                // As in GetHospital, a failure is logged and the partly filled holder is still
                // returned.
                conn.WriteLog(ex.ToString());
            }

            return systemSetting;
        }

        /// <summary>
        /// Strict comparison: only the exact text "1" yields true. For example, " 1", "true", "2"
        /// and "" all yield false. Being protected, it is also usable by derived classes.
        /// </summary>
        protected bool GetStatusBoolean(string _status)
        {
            bool status = false;
            if(_status == "1")
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        /// Null or empty input is returned unchanged and never reaches ReplaceStringToSql; other
        /// text passes through that helper before being placed inside quotes. A null result becomes
        /// an empty string when concatenated or formatted, so the SQL receives ''.
        /// </summary>
        private string SqlText(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

        /// <summary>
        /// Chooses whether UpdateStatus writes its value bare or quoted.
        /// </summary>
        private string SqlStatus(string value)
        {
            bool flag;
            decimal number;
            // A value is left bare if any of three tests passes: bool.TryParse accepts it, it
            // parses as a plain decimal with an optional sign and point under invariant culture
            // (no thousands separators or exponent), or it equals NULL in any casing. For example,
            // "1" gives 1, "-2.5" gives -2.5, "null" gives null, while "1,000" and "abc" fall
            // through to quoting. A null value fails every test.
            if (bool.TryParse(value, out flag)
                || decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number)
                || string.Equals(value, "NULL", StringComparison.OrdinalIgnoreCase))
            {
                // The bare value is trimmed before insertion.
                return value.Trim();
            }
            // Everything else is quoted after SqlText. A null input ends up as '' because null
            // concatenates as empty.
            return "'" + SqlText(value) + "'";
        }

        /// <summary>
        /// Because of the status='1' filter, a row is found only when the sound_vaja flag is set.
        /// Otherwise the result is whatever PeldevioSelectField gives for no row.
        /// </summary>
        public string GetStatusSoundVaja()
        {
            return conn.PeldevioSelectField("SELECT s.status FROM system_setting s WHERE s.setting_name='sound_vaja' AND s.status='1'; ", "status");
        }

        /// <summary>
        /// Reads the sound_system list directly, the same value GetSharedSystemSettingAll stores in
        /// SoundSystem.
        /// </summary>
        public string GetSoundSystem()
        {
            return conn.PeldevioSelectField("SELECT s.list FROM system_setting s WHERE s.setting_name='sound_system'; ", "list");
        }

        /// <summary>
        /// Works as an existence test: when a row with that name exists, the same name is echoed
        /// back.
        /// </summary>
        public string GetSettingNameBySettingName(string settingName)
        {
            return conn.PeldevioSelectField("SELECT s.setting_name FROM system_setting s WHERE s.setting_name='" + SqlText(settingName) + "'; ", "setting_name");
        }

        /// <summary>
        /// Returns the raw status text of check_holiday, matching what the CheckHoliday property
        /// holds after a full load.
        /// </summary>
        public string GetStatusCheckHoliday()
        {
            return conn.PeldevioSelectField("SELECT s.status FROM system_setting s WHERE s.setting_name='check_holiday'; ", "status");
        }

        public string GetPharmacySystemId()
        {
            return conn.PeldevioSelectField("SELECT s.list FROM system_setting s WHERE s.setting_name='pharmacy_system_id'; ", "list");
        }

        public string GetFinanceSystemId()
        {
            return conn.PeldevioSelectField("SELECT s.list FROM system_setting s WHERE s.setting_name='finance_system_id'; ", "list");
        }

        /// <summary>
        /// Joins the pharmacy_board_id setting's list value to pharmacy_board, so the result
        /// carries the configured board's id and name.
        /// </summary>
        public SharedSystemSetting GetPharmacyBoard()
        {
            SharedSystemSetting pharmacyBoard = new SharedSystemSetting();
            try
            {
                // Both s.* and b.* land in one DataTable. The two columns read below come from the
                // board side of the join.
                conn.dataSql = conn.PeldevioGetDataSql(
                    @"
                    SELECT s.*,b.* 
                    FROM system_setting s 
                    INNER JOIN pharmacy_board b ON b.pharmacy_board_id=s.list
                    WHERE s.setting_name='pharmacy_board_id'; ");

                // With an inner join, no row comes back when list is empty or names no board, so
                // both properties stay null. With several matching boards, the last row wins.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    pharmacyBoard.PharmacyBoardId = row["pharmacy_board_id"].ToString();
                    pharmacyBoard.BoardName = row["board_name"].ToString();
                }
            }
            catch(Exception ex)
            {
                // Failures are logged, and the empty or partial holder is returned.
                conn.WriteLog(ex.ToString());
            }

            return pharmacyBoard;
        }

        /// <summary>
        /// Same shape as GetPharmacyBoard, joining the er_board_id setting to er_board.
        /// </summary>
        public SharedSystemSetting GetErBoard()
        {
            SharedSystemSetting erBoard = new SharedSystemSetting();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(
                    @"
                    SELECT s.*,b.* 
                    FROM system_setting s 
                    INNER JOIN er_board b ON b.er_board_id=s.list
                    WHERE s.setting_name='er_board_id';");

                // No match leaves ErBoardId and BoardName null; with several rows, the last one is
                // kept.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    erBoard.ErBoardId = row["er_board_id"].ToString();
                    erBoard.BoardName = row["board_name"].ToString();
                }
            }
            catch(Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return erBoard;
        }

        /// <summary>
        /// Generic status lookup by name, with the name passed through SqlText before it is quoted.
        /// </summary>
        public string GetStatus(string settingName)
        {
            return conn.PeldevioSelectField("SELECT s.status FROM system_setting s WHERE s.setting_name='" + SqlText(settingName) + "'; ", "status");
        }

        /// <summary>
        /// Generic list lookup by name, used by the PharmacySystem and StatusOpdSystemId getters.
        /// </summary>
        public string GetList(string settingName)
        {
            return conn.PeldevioSelectField("SELECT s.list FROM system_setting s WHERE s.setting_name='" + SqlText(settingName) + "'; ", "list");
        }

        /// <summary>
        /// Overwrites only the insurance_payment row's list column; GetInsurancePayment reads it
        /// back.
        /// </summary>
        public void UpdateInsurancePayment(string insuranceCode)
        {
            conn.PeldevioSqlCommand("UPDATE system_setting SET list='" + SqlText(insuranceCode) + "' WHERE setting_name='insurance_payment';");
        }

        /// <summary>
        /// Writes every editable setting as one batch of UPDATE statements sent in a single
        /// command. The 64 placeholders, {0} to {63}, are filled by position, so the argument list
        /// after the SQL must stay in the same order as the statements. A statement whose
        /// setting_name has no row updates nothing.
        /// </summary>
        public void UpdateSystemSettingAll(string hospitalCode, string hospitalName, string hosxpVersion, string pathCopy, string registRoom, string registUser, string soundSystemId, string pharmacySystemId, bool checkHoliday, string financeSystemId, string pharmacyBoardId, bool successAuto, string opdSystemId, bool notUpdateErRegist, string serviceReport, string formDesignPharmacy, string erEmergency, bool cutZroHn, string erBoardId, string qnumberWidth, string opdBoardId, string widthQueueRx, bool openBoardCallQueueAll, bool openQueueOther, string formDesignQueueOther, bool splitFullname, bool readSoundNumber, string convertPname, string dentalBoardSc, string dentalBoardDiag, bool inputRightNumber, bool closeChangeInsurance, bool opdServicePoint, bool checkPttypeRefer, bool xrayNoSuccessAuto, bool smartCardPrintTwo, bool openHn, bool dpmcolor, bool settingStatusEr, bool kioskFormTwo, bool checkVaccine, bool notShowPageNhso , bool kioskLogin , bool notnhso , bool faceDetection , string facePathImage , bool authenCode , bool genKey , bool NotCheckPttypeStatus , bool KioskMenuByRoomCode , bool QueueListShowHn , bool visitBefore , bool alterKiosk , bool notsent_expiredate , bool setKioskNhso, string urlApiClaim , string tokenClaim , string urlApiPeldevioClaim, bool runMenuKiosk, bool CheckNhso , bool checkRunMenuKiosk, bool claimChk , string peldevioHosAndPeldevioSetIpDdl)
        {
            try
            {

                // Example: "7" becomes "4", "3" and "0" stay as given, and null or empty becomes
                // "1". A non-numeric value makes int.Parse throw, and the catch below turns that
                // into a plain Exception before any SQL is sent.
                if (!string.IsNullOrEmpty(qnumberWidth))
                {
                    if (int.Parse(qnumberWidth) > 4)
                    {
                        qnumberWidth = "4";
                    }
                }
                else
                {
                    qnumberWidth = "1";
                }

                // The same clamp and default as qnumberWidth, applied to the pharmacy queue width.
                if (!string.IsNullOrEmpty(widthQueueRx))
                {
                    if (int.Parse(widthQueueRx) > 4)
                    {
                        widthQueueRx = "4";
                    }
                }
                else
                {
                    widthQueueRx = "1";
                }

                string IsNotCheckPttypeStatus;
                // The list column gets "Y" when the flag is false and "N" when it is true, the
                // opposite of the status value written from the same argument in the next
                // statement.
                if (!NotCheckPttypeStatus) IsNotCheckPttypeStatus = "Y"; else IsNotCheckPttypeStatus = "N";


                // string.Format renders bool arguments as the words True or False, placed unquoted
                // after status=. Text goes into list inside quotes after SqlText, except that
                // serviceReport, formDesignPharmacy and the three claim values go straight to
                // ReplaceStringToSql. The clamped widths are inserted as they stand. The final
                // statement quotes its value, status='{63}', and takes it from the last argument.
                conn.PeldevioSqlCommand(string.Format(
                @"
                UPDATE system_setting SET list='{0}' WHERE setting_name='hospital_code';
                UPDATE system_setting SET list='{1}' WHERE setting_name='hospital_name';
                UPDATE system_setting SET list='{2}' WHERE setting_name='hosxp_version';
                UPDATE system_setting SET list='{3}' WHERE setting_name='path_copy';
                UPDATE system_setting SET list='{4}' WHERE setting_name='regist_room';
                UPDATE system_setting SET list='{5}' WHERE setting_name='regist_user';
                UPDATE system_setting SET list='{6}' WHERE setting_name='sound_system';
                UPDATE system_setting SET list='{7}' WHERE setting_name='pharmacy_system_id';
                UPDATE system_setting SET status={8} WHERE setting_name='check_holiday';
                UPDATE system_setting SET list='{9}' WHERE setting_name='finance_system_id';
                UPDATE system_setting SET list='{10}' WHERE setting_name='pharmacy_board_id';
                UPDATE system_setting SET status={11} WHERE setting_name='success_auto';
                UPDATE system_setting SET list='{12}' WHERE setting_name='opd_system_id';
                UPDATE system_setting SET status={13} WHERE setting_name='not_update_er_regist';
                UPDATE system_setting SET list='{14}' WHERE setting_name='service_report';
                UPDATE system_setting SET list='{15}' WHERE setting_name='form_design_pharmacy';
                UPDATE system_setting SET list='{16}' WHERE setting_name='er_emergency';
                UPDATE system_setting SET status={17} WHERE setting_name='cut_zero_hn';
                UPDATE system_setting SET list='{18}' WHERE setting_name='er_board_id';
                UPDATE system_setting SET list='{19}' WHERE setting_name='qnumber_width';
                UPDATE system_setting SET list='{20}' WHERE setting_name='opd_board_id';
                UPDATE system_setting SET list='{21}' WHERE setting_name='pharmacy_queue_width';
                UPDATE system_setting SET status={22} WHERE setting_name='open_board_call_all';
                UPDATE system_setting SET status={23} WHERE setting_name='open_queue_other';
                UPDATE system_setting SET list='{24}' WHERE setting_name='form_design_queue_other';
                UPDATE system_setting SET status={25} WHERE setting_name='split_fullname';
                UPDATE system_setting SET status={26} WHERE setting_name='read_sound_number';
                UPDATE system_setting SET list='{27}' WHERE setting_name='convert_pname';
                UPDATE system_setting SET list='{28}' WHERE setting_name='dental_board_sc';
                UPDATE system_setting SET list='{29}' WHERE setting_name='dental_board_diag';
                UPDATE system_setting SET status={30} WHERE setting_name='input_right_number';
                UPDATE system_setting SET status={31} WHERE setting_name='close_change_insurance';
                UPDATE system_setting SET status={32} WHERE setting_name='opd_service_point';
                UPDATE system_setting SET status={33} WHERE setting_name='check_pttype_refer';
                UPDATE system_setting SET status={34} WHERE setting_name='xray_no_success_auto';
				UPDATE system_setting SET status={35} WHERE setting_name='SmartCardPrintTwo';
				UPDATE system_setting SET status={36} WHERE setting_name='DpmColor';
                UPDATE system_setting SET status={37} WHERE setting_name='open_hn';
                UPDATE system_setting SET status={38} WHERE setting_name='SettingStatusEr';
                UPDATE system_setting SET status={39} WHERE setting_name='kioskformtwo';
                UPDATE system_setting SET status={40} WHERE setting_name='check_vaccine';
                UPDATE system_setting SET status={41} WHERE setting_name='not_show_page_nhso';
                UPDATE system_setting SET status={42} WHERE setting_name='kiosk_login';
                UPDATE system_setting SET status={43} WHERE setting_name='NotNhso';
                UPDATE system_setting SET status={44} WHERE setting_name='face_detection';
                UPDATE system_setting SET list='{45}' WHERE setting_name='face_path_image';
                UPDATE system_setting SET status={46} WHERE setting_name='authen_code';
                UPDATE system_setting SET status={47} WHERE setting_name='CheckGenKeyOvst';
                UPDATE system_setting SET list='{48}' WHERE setting_name='NotCheckPttypeStatus';
                UPDATE system_setting SET status={49} WHERE setting_name='NotCheckPttypeStatus';
                UPDATE system_setting SET status={50} WHERE setting_name='KioskMenuByRoomCode';
                UPDATE system_setting SET status={51} WHERE setting_name='queuelist_show_hn';
                UPDATE system_setting SET status={52} WHERE setting_name='visitbefore';
                UPDATE system_setting SET status={53} WHERE setting_name='alterkiosk';
                UPDATE system_setting SET status={54} WHERE setting_name='notsent_expiredate';
                UPDATE system_setting SET status={55} WHERE setting_name='kiosk_set_token';
                UPDATE system_setting SET list='{56}' WHERE setting_name='UrlApiClaim';
                UPDATE system_setting SET list='{57}' WHERE setting_name='TokenClaim';
                UPDATE system_setting SET list='{58}' WHERE setting_name='UrlApiPeldevioClaim';
                UPDATE system_setting SET status={59} WHERE setting_name='runMenuKiosk';
                UPDATE system_setting SET status={60} WHERE setting_name='CheckNhso';
                UPDATE system_setting SET status={61} WHERE setting_name='CheckRunMenuKiosk';
                UPDATE system_setting SET status={62} WHERE setting_name='claimChk';
                UPDATE system_setting SET status='{63}' WHERE setting_name='connection_lab_track';
                ",
                SqlText(hospitalCode), SqlText(hospitalName), SqlText(hosxpVersion), SqlText(pathCopy), SqlText(registRoom), SqlText(registUser),SqlText(soundSystemId),SqlText(pharmacySystemId),
                checkHoliday , SqlText(financeSystemId) , SqlText(pharmacyBoardId) , successAuto,SqlText(opdSystemId),
                notUpdateErRegist,
                conn.ReplaceStringToSql(serviceReport),
                conn.ReplaceStringToSql(formDesignPharmacy),
                SqlText(erEmergency), cutZroHn, SqlText(erBoardId),qnumberWidth,SqlText(opdBoardId),widthQueueRx,
                openBoardCallQueueAll,openQueueOther,
                SqlText(formDesignQueueOther),
                splitFullname,readSoundNumber,SqlText(convertPname),SqlText(dentalBoardSc),SqlText(dentalBoardDiag),inputRightNumber,
                closeChangeInsurance,
                opdServicePoint,
                checkPttypeRefer,
                xrayNoSuccessAuto,
                smartCardPrintTwo,
                dpmcolor,
                openHn,
                settingStatusEr,
                kioskFormTwo,
                checkVaccine,
                notShowPageNhso,
                kioskLogin,notnhso, faceDetection,
                SqlText(facePathImage),
                authenCode,
                genKey,
                IsNotCheckPttypeStatus, NotCheckPttypeStatus, KioskMenuByRoomCode, 
                QueueListShowHn, visitBefore, alterKiosk, notsent_expiredate, setKioskNhso,
                conn.ReplaceStringToSql(urlApiClaim),
                conn.ReplaceStringToSql(tokenClaim), conn.ReplaceStringToSql(urlApiPeldevioClaim), runMenuKiosk, 
                CheckNhso, checkRunMenuKiosk, claimChk, SqlText(peldevioHosAndPeldevioSetIpDdl)));
            }
            catch (System.Exception ex)
            {
                // Callers see a plain Exception carrying the original message; the inner
                // exception's type and stack trace are not attached.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Only the ip_public list is written; UpdateSystemSettingAll leaves this row alone.
        /// </summary>
        public void UpdateIpPublic(string ipPublic)
        {
            conn.PeldevioSqlCommand("UPDATE system_setting SET list='" + SqlText(ipPublic) + "' WHERE setting_name='ip_public'; ");
        }

        /// <summary>
        /// SqlStatus decides the quoting. For example, UpdateStatus("x", "1") writes status=1,
        /// while UpdateStatus("x", "on") writes status='on'.
        /// </summary>
        public void UpdateStatus(string settingName , string status)
        {
            conn.PeldevioSqlCommand("UPDATE system_setting SET status=" + SqlStatus(status) + " WHERE setting_name='" + SqlText(settingName) + "'; ");
        }

        public void InsertSettingName(string settingName , string description , string list)
        {
            // Adds a row without first checking whether the name already exists;
            // GetSettingNameBySettingName can test that. No status value is supplied.
            conn.PeldevioSqlCommand("INSERT INTO system_setting(setting_name,description,list) VALUES('" + SqlText(settingName) + "','" + SqlText(description) + "','" + SqlText(list) + "');");
        }

        /// <summary>
        /// Chooses between insert and update by looking at the description of the fixed
        /// InStopNhsoPg row, while the statement itself targets the settingName argument.
        /// </summary>
        public void InsertSettingNameInStopNhsoPg(string settingName, string description)
        {
            string OldDdl_InStopNhso = conn.PeldevioSelectField(@"SELECT description FROM system_setting WHERE setting_name ='InStopNhsoPg'", "description");
            // A null or empty stored description, including no row at all if PeldevioSelectField
            // yields null or empty for that case, leads to an insert; anything else leads to an
            // update.
            if(OldDdl_InStopNhso == null || OldDdl_InStopNhso == "" )
            {
               conn.PeldevioSqlCommand("INSERT INTO system_setting(setting_name,description) VALUES('" + SqlText(settingName) + "','" + SqlText(description) + "');");
            }
            else
            {
               conn.PeldevioSqlCommand("UPDATE system_setting SET description='" + SqlText(description) + "' WHERE setting_name='"+ SqlText(settingName) + "'; ");
            }
        }

        /// <summary>
        /// Same pattern as the method above, keyed on the description of the fixed InOapp row.
        /// </summary>
        public void InsertSettingNameInOapp(string settingName, string description)
        {
            string oldInOappDescription = conn.PeldevioSelectField(@"SELECT description FROM system_setting WHERE setting_name ='InOapp'", "description");
            // A null or empty description inserts a new row; otherwise the description of the
            // settingName row is updated.
            if (oldInOappDescription == null || oldInOappDescription == "")
            {
                conn.PeldevioSqlCommand("INSERT INTO system_setting(setting_name,description) VALUES('" + SqlText(settingName) + "','" + SqlText(description) + "');");
            }
            else
            {
                conn.PeldevioSqlCommand("UPDATE system_setting SET description='" + SqlText(description) + "' WHERE setting_name='" + SqlText(settingName) + "'; ");
            }
        }



        /// <summary>
        /// Writes the list column of connection_lab_track. GetSharedSystemSettingAll reads that
        /// row's status column, so this value can be read back with
        /// GetList("connection_lab_track").
        /// </summary>
        public void UpdateIpLabTrack(string IpLabTrack)
        {
            conn.PeldevioSqlCommand("UPDATE system_setting SET list='" + SqlText(IpLabTrack) + "' WHERE setting_name='connection_lab_track'; ");
        }





    }
}
