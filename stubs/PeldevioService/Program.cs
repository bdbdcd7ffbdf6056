// Stand-in for the hospital's queue web service: answers the calls of SharedServiceClient through SharedClass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SharedClass.His;
using SharedClass.MivoLio;
using SharedClass.MivoLio.Pridafen;

namespace PeldevioService
{
    class Program
    {
        static object V(Action action)
        {
            action();
            return null;
        }

        /// <summary>
        /// Form items of the report service for one form design, from form_items.json beside the program.
        /// </summary>
        static IEnumerable<JObject> FormItems(Func<string, string> a)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "form_items.json")))
                .Children<JObject>().Where(i => (string)i["FormDesignId"] == a("formDesignId"));
        }

        /// <summary>
        /// Path as the client calls it, to the SharedClass call that answers it; a() reads a query or body value.
        /// </summary>
        static readonly Dictionary<string, Func<Func<string, string>, object>> Api = new Dictionary<string, Func<Func<string, string>, object>>(StringComparer.OrdinalIgnoreCase)
        {
            // HIS
            ["api/GetCountMedByVn"] = a => new SharedOpitemrece().GetCountMedByVn(a("vn")),
            ["api/GetVnStatByVn"] = a => new SharedVnStat().GetVnStatByVn(a("vn")),
            ["OpdConfigGetHospital"] = a => new SharedOpdConfig().GetHospiatal(),
            ["api/GetOappByVn"] = a => new SharedOapp().GetOappByVn(a("vn")),
            ["api/GetOappiByOappId"] = a => new SharedOapp().GetSharedOappByOappId(a("oappId")),
            ["api/GetSharedSlotOappByVn"] = a => new SharedOapp().GetSharedSlotOappByVn(a("vn")),
            ["api/VnLockGetVnByComputerName"] = a => new SharedVnLock().GetVnByComputerName(a("computerName")),
            ["api/GetVnCallQueueByComputerName"] = a => new SharedRxOperator().GetVnCallQueueByComputerName(a("computerName"), a("rxOperatorId")),
            ["api/PatientGetPatientByHn"] = a => new SharedPatient().GetSharedPatientByHn(a("hn")),
            ["api/GetSharedPatientByHnOrCid"] = a => new SharedPatient().GetSharedPatientByHnOrCid(a("search")),
            ["api/GetHnDigit"] = a => new SharedSysVar().GetHnDigit(),
            ["api/GetVnAscByHn"] = a => new SharedOvst().GetVnAscByHn(a("hn")),
            ["GetOvstByVn"] = a => new SharedOvst().GetSharedOvstByVn(a("vn")),
            // The client reads one visit: the first of the day.
            ["GetVnAllByHn"] = a => new SharedOvst().GetVnAllByHn(a("hn")).FirstOrDefault() ?? new SharedOvst(),
            // Settings, rooms, templates
            ["api/SystemSettingGetSystemSettingAll"] = a => new SharedSystemSetting().GetSharedSystemSettingAll(),
            ["api/GetStatus"] = a => new SharedSystemSetting().GetStatus(a("settingName")),
            ["api/GetList"] = a => new SharedSystemSetting().GetList(a("settingName")),
            ["api/GetPharmacySystem"] = a => new SharedSystemSetting().GetPharmacySystemId(),
            ["api/TemplateServiceRoomGetCategoryNameByTemplateServiceId"] = a => new SharedTemplateServiceRoom().GetTemplateServiceRoomGetCategoryNameByTemplateServiceId(a("templateServiceId")),
            ["api/TemplateServiceRoomGetRoomCodeByTemplateServiceId"] = a => new SharedTemplateServiceRoom().GetTemplateServiceRoomGetRoomCodeByTemplateServiceId(a("templateServiceId")),
            ["api/SystemQueueGetSystemQueuesAll"] = a => new SharedSystemQueue().GetSharedSystemQueuesAll(),
            ["api/RoomGetErRoom"] = a => new SharedRoom().GetErRoom(),
            ["api/RoomGetLabRoom"] = a => new SharedRoom().GetLabRoom(),
            ["api/RoomGetLabStatus"] = a => new SharedRoom().GetLabStatus(),
            ["api/RoomGetXrayRoom"] = a => new SharedRoom().GetXrayRoom(),
            ["api/RoomGetXrayStatus"] = a => new SharedRoom().GetXrayStatus(),
            ["api/RoomGetFinanceRoom"] = a => new SharedRoom().GetFinanceRoom(),
            ["api/RoomGetPharmacyRoom"] = a => new SharedRoom().GetPharmacyRoom(),
            ["api/RoomGetRoomByRoomName"] = a => new SharedRoom().GetRoomByRoomName(a("roomName")),
            ["api/GetRoomDental"] = a => new SharedRoom().GetRoomDental(),
            ["api/GetRoomAll"] = a => new SharedRoom().GetRoomAll(),
            ["api/RoomGetTypeLabRoom"] = a => new SharedRoom().GetTypeLabRoom(a("roomCode")),
            ["api/RoomGetTypeXrayRoom"] = a => new SharedRoom().GetTypeXrayRoom(a("roomCode")),
            ["api/TemplateServiceBtnGetTemplateServiceBtnsByTemplateServiceId"] = a => new SharedTemplateServiceBtn().GetTemplateServiceBtnsByTemplateServiceId(a("templateServiceId")),
            ["GetRoomDiags"] = a => new SharedRoomDiag().GetRoomDiags(a("templateId")),
            ["api/ServicePointGetServiePointByRoomCode"] = a => new SharedServicePoint().GetServiePointByRoomCode(a("roomCode")),
            ["api/StatusGetPharmacyStatus"] = a => new SharedServicePoint().GetPharmacyStatus(),
            ["api/TemplateServiceGetTemplateServicesAll"] = a => new SharedTemplateService().GetTemplateServicesAll(),
            ["api/TemplateServiceGetTemplateServiceByTemplateName"] = a => new SharedTemplateService().GetTemplateServiceByTemplateName(a("templateName")),
            ["api/GetRoomDentals"] = a => new SharedRoomDental().GetRoomDentals(a("roomCode")),
            ["api/GetRoomDentalAll"] = a => new SharedRoomDental().GetRoomDentalAll(),
            ["api/GetPriorityRxByPharmacyConditionId"] = a => new SharedPriorityRx().GetPriorityRxByPharmacyConditionId(a("pharmacyConditionId")),
            ["GetPriorityRxes"] = a => new SharedPriorityRx().GetPriorityRxesAll(),
            ["GetPriorityRxByPharmacyRoomCode"] = a => new SharedPriorityRx().GetPriorityRxesAllByRoomCode(a("roomCode")),
            ["api/GetPriorityRxByPharmacyConditionIdAndRoomCode"] = a => new SharedPriorityRx().GetPriorityRxByPharmacyConditionIdAndRoomCode(a("pharmacyConditionId"), a("roomCode")),
            ["api/CheckConnectGetSharedDataCheckConnect"] = a => new SharedDataCheckConnect().GetSharedDataCheckConnect(),
            // Client service (per computer)
            ["api/ClientServiceGetClientServiceByComputerName"] = a => new SharedClientService().GetClientServiceByComputerName(a("computerName")),
            ["api/ClientServiceGetClientServiceDentalByComputerName"] = a => new SharedClientService().GetClientServiceDentalByComputerName(a("computerName")),
            ["api/ClientServiceUpdateRoomCode"] = a => V(() => new SharedClientService().UpdateRoomCode(a("computerName"), a("roomCode"))),
            ["api/ClientServiceUpdateServiceName"] = a => V(() => new SharedClientService().UpdateServiceName(a("computerName"), a("serviceName"))),
            ["api/ClientServiceUpdateServiceQueueId"] = a => V(() => new SharedClientService().UpdateServiceQueueId(a("computerName"), a("serviceQueueId"))),
            ["api/ClientServiceUpdateTemplateServiceId"] = a => V(() => new SharedClientService().UpdateTemplateServiceId(a("computerName"), a("templateServiceId"))),
            ["api/ClientServiceUpdateUseHn"] = a => V(() => new SharedClientService().UpdateUseHn(a("computerName"), bool.Parse(a("useHn")))),
            ["api/ClientServicePutUpdateRoomDiagId"] = a => V(() => new SharedClientService().UpdateRoomDiagId(a("computerName"), a("roomDiagId"))),
            // OPD
            ["api/OpdQueueGetOpdQueueByHnOrQnumber"] = a => new SharedOpdQueue().GetOpdQueueByHnOrQnumber(a("search"), a("roomCode"), bool.Parse(a("useHn"))),
            ["api/OpdQueueGetOpdQueueByVnAndRoomCode"] = a => new SharedOpdQueue().GetSharedOpdQueueByVnAndRoomCode(a("vn"), a("roomCode")),
            ["api/OpdQueueGetQueueDental"] = a => new SharedOpdQueue().GetQueueDental(a("roomCode"), a("search"), a("statusId")),
            ["api/OpdQueueGetSharedOpdQueueByHnOrQueueAndTemplateServiceId"] = a => new SharedOpdQueue().GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(a("search"), a("templateServiceId"), bool.Parse(a("useHn"))),
            ["api/OpdQueueGetSharedOpdQueueByVnAndTemplateServiceId"] = a => new SharedOpdQueue().GetSharedOpdQueueByVnAndTemplateServiceId(a("vn"), a("templateServiceId")),
            ["api/OpdQueueGetSharedOpdQueuesWait"] = a => new SharedOpdQueue().GetSharedOpdQueuesWait(a("templateServiceId"), a("typeSlot"), a("typeQueue"), a("typeRoom")),
            ["api/OpdQueueUpdateStatusId"] = a => V(() => new SharedOpdQueue().UpdateStatusId(a("vn"), a("roomCode"), a("statusId"))),
            ["api/OpdQueueCallUpdateCallQueue"] = a => V(() => new SharedOpdQueueCall().UpdateCallQueue(a("vn"), a("roomCode"), a("templateServiceId"), a("serviceName"))),
            ["api/OpdQueueDiagGetOpdQueueDiags"] = a => new SharedOpdQueueDiag().GetOpdQueueDiags(a("roomDiagId"), a("search"), a("statusId")),
            ["api/OpdQueueDiagPutUpdateStatus"] = a => V(() => new SharedOpdQueueDiag().UpdateStatus(a("vn"), a("statusId"))),
            ["api/OpdQueueDiagCallPostOpdQueueDiagCallCallQueue"] = a => V(() => new SharedOpdQueueDiagCall().Insert(a("vn"))),
            ["api/OpdQueueDiagCallPostOpdQueueDiagCallCallQueueNext"] = a => V(() => new SharedOpdQueueDiagCall().InsertCallQueueNext(a("roomDiagId"))),
            // Dental
            ["api/DentalQueueGetDentalQueueByVn"] = a => new SharedDentalQueue().GetDentalQueueByVn(a("vn")),
            ["api/DentalQueueGetDentalQueueDiag"] = a => new SharedDentalQueue().GetQueueDental(a("roomDentalId"), a("search"), a("statusId")),
            ["api/DentalQueueGetVnByHnOrQnumber"] = a => new SharedDentalQueue().GetVnByHnOrQnumber(a("search"), a("roomDentalId"), bool.Parse(a("useHn"))),
            ["api/DentalQueuePostInsertDentalQueue"] = a => V(() => new SharedDentalQueue().Insert(a("vn"), a("menuChildId"), a("roomCode"))),
            ["api/DentalQueuePutUpdateStatusId"] = a => V(() => new SharedDentalQueue().UpdateStatusId(a("vn"), a("statusId"))),
            ["api/DentalQueueCallPostCallQueueDentalDiag"] = a => V(() => new SharedDentalQueueCall().Insert(a("vn"), a("roomDentalId"), a("serviceName"))),
            // ER
            ["api/ErQueueGetErQueueByVnAndRoomCode"] = a => new SharedErQueue().GetSharedErQueueByVnAndRoomCode(a("vn"), a("roomCode")),
            ["api/ErQueueGetErQueuesByRoomCode"] = a => new SharedErQueue().GetErQueuesByRoomCode(a("roomCode")),
            ["api/ErQueueGetSharedErQueueByHnOrQueueAndRoomCode"] = a => new SharedErQueue().GetSharedErQueueByHnOrQueueAndRoomCode(a("search"), a("roomCode"), bool.Parse(a("useHn"))),
            ["api/ErQueueUpdateStatusId"] = a => V(() => new SharedErQueue().UpdateStatusId(a("vn"), a("roomCode"), a("statusId"))),
            ["api/ErQueueCallUpdateCallQueue"] = a => V(() => new SharedErQueueCall().UpdateCallQueue(a("vn"), a("roomCode"), a("serviceName"))),
            // Finance
            ["api/FinanceQueueGetFinanceQueueByHnOrQueue"] = a => new SharedFinanceQueue().GetFinanceQueueByHnOrQueue(a("search"), bool.Parse(a("useHn"))),
            ["api/FinanceQueueGetFinanceQueueByVn"] = a => new SharedFinanceQueue().GetFinanceQueueByVn(a("vn")),
            ["api/FinanceQueueGetFinanceQueuesWaitAppByRoom"] = a => new SharedFinanceQueue().FinanceQueueGetFinanceQueuesWaitAppByRoom(a("roomCode")),
            ["api/FinanceQueueUpdateStatusId"] = a => V(() => new SharedFinanceQueue().UpdateStatusId(a("vn"), a("statusId"))),
            ["api/FinanceQueueCallUpdateCallQueue"] = a => V(() => new SharedFinanceQueueCall().UpdateCallQueue(a("vn"), a("roomCode"), a("serviceName"))),
            // Lab
            ["api/LabQueueGetLabQueuesWait"] = a => new SharedLabQueue().GetLabQueuesWait(),
            ["api/LabQueueGetLabQueueByHnOrQueue"] = a => new SharedLabQueue().GetLabQueueByHnOrQueue(a("search"), bool.Parse(a("useHn"))),
            ["api/LabQueueGetLabQueueByVn"] = a => new SharedLabQueue().GetSharedLabQueueByVn(a("vn")),
            ["api/LabQueueGetSharedLabQueueByVn"] = a => new SharedLabQueue().GetSharedLabGenQueueByVn(a("vn"), a("id")),
            ["api/LabQueueGetSharedLabQueueWaitByRoomAndType"] = a => new SharedLabQueue().GetSharedLabQueueWaitByRoomAndType(a("roomCode"), a("type"), a("search")),
            ["api/LabQueueUpdateStatusId"] = a => V(() => new SharedLabQueue().UpdateStatusId(a("vn"), a("statusId"))),
            ["api/LabQueueUpdateStatusIdByGenQ"] = a => V(() => new SharedLabQueue().UpdateStatusIdByGenQ(a("vn"), a("statusId"), a("id"))),
            ["api/LabQueueCallUpdateCallQueue"] = a => V(() => new SharedLabQueueCall().UpdateCallQueue(a("vn"), a("roomCode"), a("serviceName"))),
            ["api/LabQueueCallUpdateCallGenQueue"] = a => V(() => new SharedLabQueueCall().UpdateCallGenQueue(a("vn"), a("roomCode"), a("serviceName"), a("id"))),
            // X-ray
            ["api/XrayQueueGetXrayQueuesWait"] = a => new SharedXrayQueue().GetSharedXrayQueuesWaitApp(),
            ["api/XrayQueueGetXrayQueueByHnOrQueue"] = a => new SharedXrayQueue().GetXrayQueueByHnOrQueue(a("search"), bool.Parse(a("useHn"))),
            ["api/XrayQueueGetXrayQueueByVn"] = a => new SharedXrayQueue().GetSharedXrayQueueByVn(a("vn")),
            ["api/XrayQueueGetXrayGenQueueByVnDesc"] = a => new SharedXrayQueue().GetSharedXrayGenQueueByVnDesc(a("vn")),
            ["api/XrayQueueUpdateStatusId"] = a => V(() => new SharedXrayQueue().UpdateStatusId(a("vn"), a("statusId"))),
            ["api/XrayGenQueueByHnOrQueue"] = a => new SharedXrayQueue().GetSharedXrayGenQueueByHnOrQueue(a("hn")),
            ["api/OpdQueueGetXrayQueueByVn"] = a => new SharedXrayQueue().GetSharedXrayGenQueueByVn(a("vn"), a("id")),
            ["api/GenQueueXrayTypy"] = a => new SharedXrayQueue().GetGenQueueXrayTypy(a("roomCode")),
            ["api/OpdQueueGetXrayStatusGenByRoom"] = a => new SharedXrayQueue().GetSharedXrayGenStatusByRoom(a("roomCode"), a("id")),
            ["api/PostInsertXrayQueue"] = a => new SharedXrayQueue().InsertXrayGenQueue(a("vn"), a("priorityRxId"), a("roomCode")),
            ["api/OpdQueueGetXrayQueueWaitByRoomAndType"] = a => new SharedXrayQueue().GetSharedXrayQueueWaitByRoomAndType(a("roomCode"), a("tpye"), a("search")),
            ["api/XrayQueueGenUpdateStatusId"] = a => V(() => new SharedXrayQueue().UpdateStatusIdByGenQ(a("vn"), a("statusId"), a("id"))),
            ["api/XrayQueueCallUpdateCallQueue"] = a => V(() => new SharedXrayQueueCall().UpdateCallQueue(a("vn"), a("roomCode"), a("serviceName"))),
            ["api/XrayQueueUpdateCallQueue"] = a => V(() => new SharedXrayQueueCall().UpdateCallGenQueue(a("vn"), a("roomCode"), a("serviceName"), a("id"))),
            // Pharmacy
            ["api/PharmacyQueueGetPharmacyQueuesByRoomCode"] = a => new SharedPharmacyQueue().GetSharedPharmacyQueuesAll(a("search"), a("statusId"), a("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueuesNkByRoomCode"] = a => new SharedPharmacyQueue().GetSharedPharmacyQueuesNkAll(a("search"), a("statusId"), a("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueuesTelbeTiaByRoomCode"] = a => new SharedPharmacyQueue().GetSharedPharmacyQueuesAllTelbeTia(a("search"), a("statusId"), a("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueueByHnOrQueue"] = a => new SharedPharmacyQueue().GetPharmacyQueueByHnOrQueue(a("search"), bool.Parse(a("useHn")), a("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueueByVn"] = a => new SharedPharmacyQueue().GetSharedPharmacyQueueByVn(a("vn")),
            ["api/PharmacyQueueGetPharmacyGenQueuesByRoomCode"] = a => new SharedPharmacyQueue().GetSharedPharmacyGenQueuesAll(a("search"), a("statusId"), a("roomCode")),
            ["api/PharmacyQueueGetPharmacyGenQueueByHnOrQueue"] = a => new SharedPharmacyQueue().GetPharmacyGenQueueByHnOrQueue(a("search"), bool.Parse(a("useHn"))),
            ["api/PharmacyQueueGetPharmacyGenQueueByVn"] = a => new SharedPharmacyQueue().GetSharedPharmacyQueueByVnGenq(a("vn")),
            ["api/PharmacyQueueUpdateStatusId"] = a => V(() => new SharedPharmacyQueue().UpdateStatusId(a("vn"), a("statusId"))),
            ["api/PharmacyQueueUpdateStatusIdGenq"] = a => V(() => new SharedPharmacyQueue().UpdateStatusIdGenq(a("vn"), a("statusId"))),
            ["api/PharmacyQueueCallUpdateCallQueue"] = a => V(() => new SharedPharmacyQueueCall().UpdateCallQueue(a("vn"), a("roomCode"), a("serviceName"))),
            ["api/PharmacyQueueCallUpdateCallGenQueue"] = a => V(() => new SharedPharmacyQueueCall().UpdateCallQueueGen(a("vn"), a("roomCode"), a("serviceName"))),
            // Pharmacy Pridafen
            ["GetPridafenQueues"] = a => new SharedPharmacyPridafenQueue().GetPridafenQueues(),
            ["GetPridafenQueueByHnOrQueue"] = a => new SharedPharmacyPridafenQueue().GetPridafenQueueByHnOrQueue(a("search"), bool.Parse(a("useHn"))),
            ["api/GetPridafenByVn"] = a => new SharedPharmacyPridafenQueue().GetPridafenByVn(a("vn")),
            ["PostPharmacyPridafenQueueUpdateStatusId"] = a => V(() => new SharedPharmacyPridafenQueue().UpdateStatusId(a("vn"), a("statusId"))),
            ["api/GetPharmacyQueuePridafenByVn"] = a => new SharedPharmacyPridafenQueue().GetPharmacyQueuePridafenByVn(a("vn")),
            ["api/PostInsertPharmacyQueueYomarch"] = a => new SharedPharmacyPridafenQueue().InsertPharmacyQueueYomarch(a("vn"), a("roomMainDep"), a("roomCode")),
            ["api/PharmacyQueueGetPharmacyPridafenQueueByHnOrQueue"] = a => new SharedPharmacyPridafenQueue().GetPharmacyPridafenQueueByHnOrQueue(a("search"), bool.Parse(a("useHn"))),
            ["PostPharmacyPridafenCallInsert"] = a => V(() => new SharedPharmacyPridafenCall().Insert(a("vn"), a("serviceName"))),
            ["api/PharmacyQueuePridafenCallUpdateCallQueue"] = a => V(() => new SharedPharmacyPridafenCall().UpdateCallQueue(a("vn"), a("roomCode"), a("serviceName"))),
            // Other
            ["api/OtherQueueGetOtherQueuesByRoomCode"] = a => new SharedOtherQueue().GetOtherQueuesByRoomCode(a("roomCode"), a("search"), a("statusId")),
            ["api/OtherQueuePutOtherQueueUpdateStatus"] = a => V(() => new SharedOtherQueue().UpdateStatus(a("roomCode"), a("qnumber"), a("statusId"))),
            ["api/OtherQueueCallPostOtherQueueCallInsert"] = a => V(() => new SharedOtherQueueCall().Insert(a("roomCode"), a("qnumber"), new SharedOtherQueue().GetQueueByQunmber(a("roomCode"), a("qnumber")).QueueType, a("serviceName"))),
            ["api/OtherQueueCallPostOtherQueueCallQueueNext"] = a => V(() => new SharedOtherQueueCall().CallQueueNext(a("roomCode"), a("serviceName"))),
            // Report service (link: system setting service_report)
            ["GetFormItemsByFormDesignId"] = a => FormItems(a),
            ["GetFormItemsByFormDesignIdAndPage"] = a => FormItems(a).Where(i => (string)i["Page"] == a("page") && ((string)i["Vn"] ?? a("vn")) == a("vn")),
            ["GetPageByFormDesignId"] = a => FormItems(a).GroupBy(i => (string)i["Page"]).Select(g => g.First()),
        };

        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("PeldevioService stand-in on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                Answer(listener.GetContext());
            }
        }

        static void Answer(HttpListenerContext c)
        {
            string text = "";
            Func<Func<string, string>, object> call;
            if (Api.TryGetValue(c.Request.Url.AbsolutePath.Trim('/'), out call))
            {
                try
                {
                    var query = HttpUtility.ParseQueryString(c.Request.Url.Query);
                    string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    JObject json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                    text = JsonConvert.SerializeObject(call(n => query[n] ?? (string)json.GetValue(n, StringComparison.OrdinalIgnoreCase)));
                }
                catch (Exception ex)
                {
                    c.Response.StatusCode = 500;
                    c.Response.StatusDescription = ex.Message.Replace("\r", " ").Replace("\n", " ");
                    text = ex.Message;
                }
            }
            else
            {
                c.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            c.Response.ContentType = "application/json; charset=utf-8";
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }
    }
}
