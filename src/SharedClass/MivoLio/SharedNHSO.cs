/*
 * Plain data holder with one private field and a matching get/set property for each value; the
 * class has no logic or validation. By name the values fall into an unprefixed set, a parallel
 * New-prefixed set, Primary-prefixed fields and Ws-prefixed fields. Until a caller assigns them,
 * every string is null, CountSelect is 0 and both DateTime values are DateTime.MinValue.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedNhso
    {
        /// <summary>
        /// Date-named values are kept as strings, except newDateRegister and wsDateRequest, so no
        /// format is parsed or checked here.
        /// </summary>
        string birthdate;
        string cardid;
        string chat;
        /// <summary>
        /// The only integer field; nothing in this class changes it.
        /// </summary>
        int countSelect;
        string expDate;
        string fname;
        string hmain;
        string hmainName;
        string hmainOp;
        string hmainOpName;
        string hsub;
        string hsubName;
        string lname;
        string mainInscl;
        string mainInsclMain;
        string mainInsclName;
        string masterCupId;
        string nation;
        /// <summary>
        /// A DateTime cannot be null, so this field is paired with the separate
        /// newDateRegisterSpecified flag. The class does not link the two, so a caller has to set
        /// both.
        /// </summary>
        DateTime newDateRegister;
        bool newDateRegisterSpecified;
        /// <summary>
        /// The New-prefixed fields share names with the unprefixed ones, but nothing here copies
        /// values between the two sets, so each is filled on its own.
        /// </summary>
        string newExpDate;
        string newHmain;
        string newHmainName;
        string newHmainOp;
        string newHmainOpName;
        string newHsub;
        string newHsubName;
        string newMainInscl;
        string newMainInsclName;
        string newMasterCupId;
        string newPaidModel;
        string newPurchaseProvince;
        string newPurchaseProvinceName;
        string newStaffName;
        string newStartDate;
        string newSubInscl;
        string newSubInsclName;
        string newTypeRegister;
        string newTypeRegisterDesc;
        string paidModel;
        string personId;
        string primaryAmphurName;
        string primaryMoo;
        string primaryMoobanName;
        string primaryProvinceName;
        string primaryTumbonName;
        string primaryProvince;
        string purchaseProvince;
        string purchaseProvinceName;
        string sex;
        string startDate;
        string startDateSss;
        string status;
        string statusDesc;
        string subInscl;
        string subInsclName;
        string title;
        string titleName;
        string wsDataSource;
        /// <summary>
        /// Paired with wsDateRequestSpecified in the same way as newDateRegister, with no link kept
        /// between them by this class.
        /// </summary>
        DateTime wsDateRequest;
        bool wsDateRequestSpecified;
        string wsStatus;
        string wsStatusDesc;
        string wsId;
        string wsIdBatch;

        /// <summary>
        /// Returns exactly what was assigned, with no trimming or format check; the same holds for
        /// every property in the class.
        /// </summary>
        public string Birthdate
        {
            get { return birthdate; }
            set { birthdate = value; }
        }

        public string Cardid
        {
            get { return cardid; }
            set { cardid = value; }
        }

        public string Chat
        {
            get { return chat; }
            set { chat = value; }
        }

        public int CountSelect
        {
            get { return countSelect; }
            set { countSelect = value; }
        }

        public string ExpDate
        {
            get { return expDate; }
            set { expDate = value; }
        }

        public string Fname
        {
            get { return fname; }
            set { fname = value; }
        }

        public string Hmain
        {
            get { return hmain; }
            set { hmain = value; }
        }

        public string HmainName
        {
            get { return hmainName; }
            set { hmainName = value; }
        }

        public string HmainOp
        {
            get { return hmainOp; }
            set { hmainOp = value; }
        }

        public string HmainOpName
        {
            get { return hmainOpName; }
            set { hmainOpName = value; }
        }

        public string Hsub
        {
            get { return hsub; }
            set { hsub = value; }
        }

        public string HsubName
        {
            get { return hsubName; }
            set { hsubName = value; }
        }

        public string Lname
        {
            get { return lname; }
            set { lname = value; }
        }

        public string MainInscl
        {
            get { return mainInscl; }
            set { mainInscl = value; }
        }

        public string MainInsclMain
        {
            get { return mainInsclMain; }
            set { mainInsclMain = value; }
        }

        public string MainInsclName
        {
            get { return mainInsclName; }
            set { mainInsclName = value; }
        }

        public string MasterCupId
        {
            get { return masterCupId; }
            set { masterCupId = value; }
        }

        public string Nation
        {
            get { return nation; }
            set { nation = value; }
        }

        /// <summary>
        /// Reads as DateTime.MinValue until assigned; only NewDateRegisterSpecified, if callers set
        /// it, tells an assigned value from that default.
        /// </summary>
        public DateTime NewDateRegister
        {
            get { return newDateRegister; }
            set { newDateRegister = value; }
        }

        /// <summary>
        /// Defaults to false and is never changed by assigning NewDateRegister.
        /// </summary>
        public bool NewDateRegisterSpecified
        {
            get { return newDateRegisterSpecified; }
            set { newDateRegisterSpecified = value; }
        }

        public string NewExpDate
        {
            get { return newExpDate; }
            set { newExpDate = value; }
        }

        public string NewHmain
        {
            get { return newHmain; }
            set { newHmain = value; }
        }

        public string NewHmainName
        {
            get { return newHmainName; }
            set { newHmainName = value; }
        }

        public string NewHmainOp
        {
            get { return newHmainOp; }
            set { newHmainOp = value; }
        }

        public string NewHmainOpName
        {
            get { return newHmainOpName; }
            set { newHmainOpName = value; }
        }

        public string NewHsub
        {
            get { return newHsub; }
            set { newHsub = value; }
        }

        public string NewHsubName
        {
            get { return newHsubName; }
            set { newHsubName = value; }
        }

        public string NewMainInscl
        {
            get { return newMainInscl; }
            set { newMainInscl = value; }
        }

        public string NewMainInsclName
        {
            get { return newMainInsclName; }
            set { newMainInsclName = value; }
        }

        public string NewMasterCupId
        {
            get { return newMasterCupId; }
            set { newMasterCupId = value; }
        }

        public string NewPaidModel
        {
            get { return newPaidModel; }
            set { newPaidModel = value; }
        }

        public string NewPurchaseProvince
        {
            get { return newPurchaseProvince; }
            set { newPurchaseProvince = value; }
        }

        public string NewPurchaseProvinceName
        {
            get { return newPurchaseProvinceName; }
            set { newPurchaseProvinceName = value; }
        }

        public string NewStaffName
        {
            get { return newStaffName; }
            set { newStaffName = value; }
        }

        public string NewStartDate
        {
            get { return newStartDate; }
            set { newStartDate = value; }
        }

        public string NewSubInscl
        {
            get { return newSubInscl; }
            set { newSubInscl = value; }
        }

        public string NewSubInsclName
        {
            get { return newSubInsclName; }
            set { newSubInsclName = value; }
        }

        public string NewTypeRegister
        {
            get { return newTypeRegister; }
            set { newTypeRegister = value; }
        }

        public string NewTypeRegisterDesc
        {
            get { return newTypeRegisterDesc; }
            set { newTypeRegisterDesc = value; }
        }

        public string PaidModel
        {
            get { return paidModel; }
            set { paidModel = value; }
        }

        public string PersonId
        {
            get { return personId; }
            set { personId = value; }
        }

        public string PrimaryAmphurName
        {
            get { return primaryAmphurName; }
            set { primaryAmphurName = value; }
        }

        public string PrimaryMoo
        {
            get { return primaryMoo; }
            set { primaryMoo = value; }
        }

        public string PrimaryMoobanName
        {
            get { return primaryMoobanName; }
            set { primaryMoobanName = value; }
        }

        public string PrimaryProvinceName
        {
            get { return primaryProvinceName; }
            set { primaryProvinceName = value; }
        }

        public string PrimaryTumbonName
        {
            get { return primaryTumbonName; }
            set { primaryTumbonName = value; }
        }

        public string PrimaryProvince
        {
            get { return primaryProvince; }
            set { primaryProvince = value; }
        }

        public string PurchaseProvince
        {
            get { return purchaseProvince; }
            set { purchaseProvince = value; }
        }

        public string PurchaseProvinceName
        {
            get { return purchaseProvinceName; }
            set { purchaseProvinceName = value; }
        }

        public string Sex
        {
            get { return sex; }
            set { sex = value; }
        }

        public string StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public string StartDateSss
        {
            get { return startDateSss; }
            set { startDateSss = value; }
        }

        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public string StatusDesc
        {
            get { return statusDesc; }
            set { statusDesc = value; }
        }

        public string SubInscl
        {
            get { return subInscl; }
            set { subInscl = value; }
        }

        public string SubInsclName
        {
            get { return subInsclName; }
            set { subInsclName = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string TitleName
        {
            get { return titleName; }
            set { titleName = value; }
        }

        public string WsDataSource
        {
            get { return wsDataSource; }
            set { wsDataSource = value; }
        }

        /// <summary>
        /// Reads as DateTime.MinValue until assigned, like NewDateRegister.
        /// </summary>
        public DateTime WsDateRequest
        {
            get { return wsDateRequest; }
            set { wsDateRequest = value; }
        }

        /// <summary>
        /// Defaults to false and is independent of WsDateRequest.
        /// </summary>
        public bool WsDateRequestSpecified
        {
            get { return wsDateRequestSpecified; }
            set { wsDateRequestSpecified = value; }
        }

        public string WsStatus
        {
            get { return wsStatus; }
            set { wsStatus = value; }
        }

        public string WsStatusDesc
        {
            get { return wsStatusDesc; }
            set { wsStatusDesc = value; }
        }

        public string WsId
        {
            get { return wsId; }
            set { wsId = value; }
        }

        public string WsIdBatch
        {
            get { return wsIdBatch; }
            set { wsIdBatch = value; }
        }
    }
}
