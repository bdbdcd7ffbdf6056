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
        static object Run(Action action)
        {
            action();
            return null;
        }

        /// <summary>
        /// Form items of the report service for one form design, from form_items.json beside the program.
        /// </summary>
        static IEnumerable<JObject> FormItems(Func<string, string> arg)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "form_items.json")))
                .Children<JObject>().Where(i => (string)i["FormDesignId"] == arg("formDesignId"));
        }

        /// <summary>
        /// Path as the client calls it, to the SharedClass call that answers it; arg() reads a query or body value.
        /// </summary>
        static readonly Dictionary<string, Func<Func<string, string>, object>> Api = new Dictionary<string, Func<Func<string, string>, object>>(StringComparer.OrdinalIgnoreCase)
        {
            // HIS
            ["api/GetCountMedByVn"] = arg => new SharedOpitemrece().GetCountMedByVn(arg("vn")),
            ["api/GetVnStatByVn"] = arg => new SharedVnStat().GetVnStatByVn(arg("vn")),
            ["OpdConfigGetHospital"] = arg => new SharedOpdConfig().GetHospiatal(),
            ["api/GetOappByVn"] = arg => new SharedOapp().GetOappByVn(arg("vn")),
            ["api/GetOappiByOappId"] = arg => new SharedOapp().GetSharedOappByOappId(arg("oappId")),
            ["api/GetSharedSlotOappByVn"] = arg => new SharedOapp().GetSharedSlotOappByVn(arg("vn")),
            ["api/VnLockGetVnByComputerName"] = arg => new SharedVnLock().GetVnByComputerName(arg("computerName")),
            ["api/GetVnCallQueueByComputerName"] = arg => new SharedRxOperator().GetVnCallQueueByComputerName(arg("computerName"), arg("rxOperatorId")),
            ["api/PatientGetPatientByHn"] = arg => new SharedPatient().GetSharedPatientByHn(arg("hn")),
            ["api/GetSharedPatientByHnOrCid"] = arg => new SharedPatient().GetSharedPatientByHnOrCid(arg("search")),
            ["api/GetHnDigit"] = arg => new SharedSysVar().GetHnDigit(),
            ["api/GetVnAscByHn"] = arg => new SharedOvst().GetVnAscByHn(arg("hn")),
            ["GetOvstByVn"] = arg => new SharedOvst().GetSharedOvstByVn(arg("vn")),
            // The client reads one visit: the first of the day.
            ["GetVnAllByHn"] = arg => new SharedOvst().GetVnAllByHn(arg("hn")).FirstOrDefault() ?? new SharedOvst(),
            // Settings, rooms, templates
            ["api/SystemSettingGetSystemSettingAll"] = arg => new SharedSystemSetting().GetSharedSystemSettingAll(),
            ["api/GetStatus"] = arg => new SharedSystemSetting().GetStatus(arg("settingName")),
            ["api/GetList"] = arg => new SharedSystemSetting().GetList(arg("settingName")),
            ["api/GetPharmacySystem"] = arg => new SharedSystemSetting().GetPharmacySystemId(),
            ["api/TemplateServiceRoomGetCategoryNameByTemplateServiceId"] = arg => new SharedTemplateServiceRoom().GetTemplateServiceRoomGetCategoryNameByTemplateServiceId(arg("templateServiceId")),
            ["api/TemplateServiceRoomGetRoomCodeByTemplateServiceId"] = arg => new SharedTemplateServiceRoom().GetTemplateServiceRoomGetRoomCodeByTemplateServiceId(arg("templateServiceId")),
            ["api/SystemQueueGetSystemQueuesAll"] = arg => new SharedSystemQueue().GetSharedSystemQueuesAll(),
            ["api/RoomGetErRoom"] = arg => new SharedRoom().GetErRoom(),
            ["api/RoomGetLabRoom"] = arg => new SharedRoom().GetLabRoom(),
            ["api/RoomGetLabStatus"] = arg => new SharedRoom().GetLabStatus(),
            ["api/RoomGetXrayRoom"] = arg => new SharedRoom().GetXrayRoom(),
            ["api/RoomGetXrayStatus"] = arg => new SharedRoom().GetXrayStatus(),
            ["api/RoomGetFinanceRoom"] = arg => new SharedRoom().GetFinanceRoom(),
            ["api/RoomGetPharmacyRoom"] = arg => new SharedRoom().GetPharmacyRoom(),
            ["api/RoomGetRoomByRoomName"] = arg => new SharedRoom().GetRoomByRoomName(arg("roomName")),
            ["api/GetRoomDental"] = arg => new SharedRoom().GetRoomDental(),
            ["api/GetRoomAll"] = arg => new SharedRoom().GetRoomAll(),
            ["api/RoomGetTypeLabRoom"] = arg => new SharedRoom().GetTypeLabRoom(arg("roomCode")),
            ["api/RoomGetTypeXrayRoom"] = arg => new SharedRoom().GetTypeXrayRoom(arg("roomCode")),
            ["api/TemplateServiceBtnGetTemplateServiceBtnsByTemplateServiceId"] = arg => new SharedTemplateServiceBtn().GetTemplateServiceBtnsByTemplateServiceId(arg("templateServiceId")),
            ["GetRoomDiags"] = arg => new SharedRoomDiag().GetRoomDiags(arg("templateId")),
            ["api/ServicePointGetServiePointByRoomCode"] = arg => new SharedServicePoint().GetServiePointByRoomCode(arg("roomCode")),
            ["api/StatusGetPharmacyStatus"] = arg => new SharedServicePoint().GetPharmacyStatus(),
            ["api/TemplateServiceGetTemplateServicesAll"] = arg => new SharedTemplateService().GetTemplateServicesAll(),
            ["api/TemplateServiceGetTemplateServiceByTemplateName"] = arg => new SharedTemplateService().GetTemplateServiceByTemplateName(arg("templateName")),
            ["api/GetRoomDentals"] = arg => new SharedRoomDental().GetRoomDentals(arg("roomCode")),
            ["api/GetRoomDentalAll"] = arg => new SharedRoomDental().GetRoomDentalAll(),
            ["api/GetPriorityRxByPharmacyConditionId"] = arg => new SharedPriorityRx().GetPriorityRxByPharmacyConditionId(arg("pharmacyConditionId")),
            ["GetPriorityRxes"] = arg => new SharedPriorityRx().GetPriorityRxesAll(),
            ["GetPriorityRxByPharmacyRoomCode"] = arg => new SharedPriorityRx().GetPriorityRxesAllByRoomCode(arg("roomCode")),
            ["api/GetPriorityRxByPharmacyConditionIdAndRoomCode"] = arg => new SharedPriorityRx().GetPriorityRxByPharmacyConditionIdAndRoomCode(arg("pharmacyConditionId"), arg("roomCode")),
            ["api/CheckConnectGetSharedDataCheckConnect"] = arg => new SharedDataCheckConnect().GetSharedDataCheckConnect(),
            // Client service (per computer)
            ["api/ClientServiceGetClientServiceByComputerName"] = arg => new SharedClientService().GetClientServiceByComputerName(arg("computerName")),
            ["api/ClientServiceGetClientServiceDentalByComputerName"] = arg => new SharedClientService().GetClientServiceDentalByComputerName(arg("computerName")),
            ["api/ClientServiceUpdateRoomCode"] = arg => Run(() => new SharedClientService().UpdateRoomCode(arg("computerName"), arg("roomCode"))),
            ["api/ClientServiceUpdateServiceName"] = arg => Run(() => new SharedClientService().UpdateServiceName(arg("computerName"), arg("serviceName"))),
            ["api/ClientServiceUpdateServiceQueueId"] = arg => Run(() => new SharedClientService().UpdateServiceQueueId(arg("computerName"), arg("serviceQueueId"))),
            ["api/ClientServiceUpdateTemplateServiceId"] = arg => Run(() => new SharedClientService().UpdateTemplateServiceId(arg("computerName"), arg("templateServiceId"))),
            ["api/ClientServiceUpdateUseHn"] = arg => Run(() => new SharedClientService().UpdateUseHn(arg("computerName"), bool.Parse(arg("useHn")))),
            ["api/ClientServicePutUpdateRoomDiagId"] = arg => Run(() => new SharedClientService().UpdateRoomDiagId(arg("computerName"), arg("roomDiagId"))),
            // OPD
            ["api/OpdQueueGetOpdQueueByHnOrQnumber"] = arg => new SharedOpdQueue().GetOpdQueueByHnOrQnumber(arg("search"), arg("roomCode"), bool.Parse(arg("useHn"))),
            ["api/OpdQueueGetOpdQueueByVnAndRoomCode"] = arg => new SharedOpdQueue().GetSharedOpdQueueByVnAndRoomCode(arg("vn"), arg("roomCode")),
            ["api/OpdQueueGetQueueDental"] = arg => new SharedOpdQueue().GetQueueDental(arg("roomCode"), arg("search"), arg("statusId")),
            ["api/OpdQueueGetSharedOpdQueueByHnOrQueueAndTemplateServiceId"] = arg => new SharedOpdQueue().GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(arg("search"), arg("templateServiceId"), bool.Parse(arg("useHn"))),
            ["api/OpdQueueGetSharedOpdQueueByVnAndTemplateServiceId"] = arg => new SharedOpdQueue().GetSharedOpdQueueByVnAndTemplateServiceId(arg("vn"), arg("templateServiceId")),
            ["api/OpdQueueGetSharedOpdQueuesWait"] = arg => new SharedOpdQueue().GetSharedOpdQueuesWait(arg("templateServiceId"), arg("typeSlot"), arg("typeQueue"), arg("typeRoom")),
            ["api/OpdQueueUpdateStatusId"] = arg => Run(() => new SharedOpdQueue().UpdateStatusId(arg("vn"), arg("roomCode"), arg("statusId"))),
            ["api/OpdQueueCallUpdateCallQueue"] = arg => Run(() => new SharedOpdQueueCall().UpdateCallQueue(arg("vn"), arg("roomCode"), arg("templateServiceId"), arg("serviceName"))),
            ["api/OpdQueueDiagGetOpdQueueDiags"] = arg => new SharedOpdQueueDiag().GetOpdQueueDiags(arg("roomDiagId"), arg("search"), arg("statusId")),
            ["api/OpdQueueDiagPutUpdateStatus"] = arg => Run(() => new SharedOpdQueueDiag().UpdateStatus(arg("vn"), arg("statusId"))),
            ["api/OpdQueueDiagCallPostOpdQueueDiagCallCallQueue"] = arg => Run(() => new SharedOpdQueueDiagCall().Insert(arg("vn"))),
            ["api/OpdQueueDiagCallPostOpdQueueDiagCallCallQueueNext"] = arg => Run(() => new SharedOpdQueueDiagCall().InsertCallQueueNext(arg("roomDiagId"))),
            // Dental
            ["api/DentalQueueGetDentalQueueByVn"] = arg => new SharedDentalQueue().GetDentalQueueByVn(arg("vn")),
            ["api/DentalQueueGetDentalQueueDiag"] = arg => new SharedDentalQueue().GetQueueDental(arg("roomDentalId"), arg("search"), arg("statusId")),
            ["api/DentalQueueGetVnByHnOrQnumber"] = arg => new SharedDentalQueue().GetVnByHnOrQnumber(arg("search"), arg("roomDentalId"), bool.Parse(arg("useHn"))),
            ["api/DentalQueuePostInsertDentalQueue"] = arg => Run(() => new SharedDentalQueue().Insert(arg("vn"), arg("menuChildId"), arg("roomCode"))),
            ["api/DentalQueuePutUpdateStatusId"] = arg => Run(() => new SharedDentalQueue().UpdateStatusId(arg("vn"), arg("statusId"))),
            ["api/DentalQueueCallPostCallQueueDentalDiag"] = arg => Run(() => new SharedDentalQueueCall().Insert(arg("vn"), arg("roomDentalId"), arg("serviceName"))),
            // ER
            ["api/ErQueueGetErQueueByVnAndRoomCode"] = arg => new SharedErQueue().GetSharedErQueueByVnAndRoomCode(arg("vn"), arg("roomCode")),
            ["api/ErQueueGetErQueuesByRoomCode"] = arg => new SharedErQueue().GetErQueuesByRoomCode(arg("roomCode")),
            ["api/ErQueueGetSharedErQueueByHnOrQueueAndRoomCode"] = arg => new SharedErQueue().GetSharedErQueueByHnOrQueueAndRoomCode(arg("search"), arg("roomCode"), bool.Parse(arg("useHn"))),
            ["api/ErQueueUpdateStatusId"] = arg => Run(() => new SharedErQueue().UpdateStatusId(arg("vn"), arg("roomCode"), arg("statusId"))),
            ["api/ErQueueCallUpdateCallQueue"] = arg => Run(() => new SharedErQueueCall().UpdateCallQueue(arg("vn"), arg("roomCode"), arg("serviceName"))),
            // Finance
            ["api/FinanceQueueGetFinanceQueueByHnOrQueue"] = arg => new SharedFinanceQueue().GetFinanceQueueByHnOrQueue(arg("search"), bool.Parse(arg("useHn"))),
            ["api/FinanceQueueGetFinanceQueueByVn"] = arg => new SharedFinanceQueue().GetFinanceQueueByVn(arg("vn")),
            ["api/FinanceQueueGetFinanceQueuesWaitAppByRoom"] = arg => new SharedFinanceQueue().FinanceQueueGetFinanceQueuesWaitAppByRoom(arg("roomCode")),
            ["api/FinanceQueueUpdateStatusId"] = arg => Run(() => new SharedFinanceQueue().UpdateStatusId(arg("vn"), arg("statusId"))),
            ["api/FinanceQueueCallUpdateCallQueue"] = arg => Run(() => new SharedFinanceQueueCall().UpdateCallQueue(arg("vn"), arg("roomCode"), arg("serviceName"))),
            // Lab
            ["api/LabQueueGetLabQueuesWait"] = arg => new SharedLabQueue().GetLabQueuesWait(),
            ["api/LabQueueGetLabQueueByHnOrQueue"] = arg => new SharedLabQueue().GetLabQueueByHnOrQueue(arg("search"), bool.Parse(arg("useHn"))),
            ["api/LabQueueGetLabQueueByVn"] = arg => new SharedLabQueue().GetSharedLabQueueByVn(arg("vn")),
            ["api/LabQueueGetSharedLabQueueByVn"] = arg => new SharedLabQueue().GetSharedLabGenQueueByVn(arg("vn"), arg("id")),
            ["api/LabQueueGetSharedLabQueueWaitByRoomAndType"] = arg => new SharedLabQueue().GetSharedLabQueueWaitByRoomAndType(arg("roomCode"), arg("type"), arg("search")),
            ["api/LabQueueUpdateStatusId"] = arg => Run(() => new SharedLabQueue().UpdateStatusId(arg("vn"), arg("statusId"))),
            ["api/LabQueueUpdateStatusIdByGenQ"] = arg => Run(() => new SharedLabQueue().UpdateStatusIdByGenQ(arg("vn"), arg("statusId"), arg("id"))),
            ["api/LabQueueCallUpdateCallQueue"] = arg => Run(() => new SharedLabQueueCall().UpdateCallQueue(arg("vn"), arg("roomCode"), arg("serviceName"))),
            ["api/LabQueueCallUpdateCallGenQueue"] = arg => Run(() => new SharedLabQueueCall().UpdateCallGenQueue(arg("vn"), arg("roomCode"), arg("serviceName"), arg("id"))),
            // X-ray
            ["api/XrayQueueGetXrayQueuesWait"] = arg => new SharedXrayQueue().GetSharedXrayQueuesWaitApp(),
            ["api/XrayQueueGetXrayQueueByHnOrQueue"] = arg => new SharedXrayQueue().GetXrayQueueByHnOrQueue(arg("search"), bool.Parse(arg("useHn"))),
            ["api/XrayQueueGetXrayQueueByVn"] = arg => new SharedXrayQueue().GetSharedXrayQueueByVn(arg("vn")),
            ["api/XrayQueueGetXrayGenQueueByVnDesc"] = arg => new SharedXrayQueue().GetSharedXrayGenQueueByVnDesc(arg("vn")),
            ["api/XrayQueueUpdateStatusId"] = arg => Run(() => new SharedXrayQueue().UpdateStatusId(arg("vn"), arg("statusId"))),
            ["api/XrayGenQueueByHnOrQueue"] = arg => new SharedXrayQueue().GetSharedXrayGenQueueByHnOrQueue(arg("hn")),
            ["api/OpdQueueGetXrayQueueByVn"] = arg => new SharedXrayQueue().GetSharedXrayGenQueueByVn(arg("vn"), arg("id")),
            ["api/GenQueueXrayTypy"] = arg => new SharedXrayQueue().GetGenQueueXrayTypy(arg("roomCode")),
            ["api/OpdQueueGetXrayStatusGenByRoom"] = arg => new SharedXrayQueue().GetSharedXrayGenStatusByRoom(arg("roomCode"), arg("id")),
            ["api/PostInsertXrayQueue"] = arg => new SharedXrayQueue().InsertXrayGenQueue(arg("vn"), arg("priorityRxId"), arg("roomCode")),
            ["api/OpdQueueGetXrayQueueWaitByRoomAndType"] = arg => new SharedXrayQueue().GetSharedXrayQueueWaitByRoomAndType(arg("roomCode"), arg("tpye"), arg("search")),
            ["api/XrayQueueGenUpdateStatusId"] = arg => Run(() => new SharedXrayQueue().UpdateStatusIdByGenQ(arg("vn"), arg("statusId"), arg("id"))),
            ["api/XrayQueueCallUpdateCallQueue"] = arg => Run(() => new SharedXrayQueueCall().UpdateCallQueue(arg("vn"), arg("roomCode"), arg("serviceName"))),
            ["api/XrayQueueUpdateCallQueue"] = arg => Run(() => new SharedXrayQueueCall().UpdateCallGenQueue(arg("vn"), arg("roomCode"), arg("serviceName"), arg("id"))),
            // Pharmacy
            ["api/PharmacyQueueGetPharmacyQueuesByRoomCode"] = arg => new SharedPharmacyQueue().GetSharedPharmacyQueuesAll(arg("search"), arg("statusId"), arg("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueuesNkByRoomCode"] = arg => new SharedPharmacyQueue().GetSharedPharmacyQueuesNkAll(arg("search"), arg("statusId"), arg("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueuesTelbeTiaByRoomCode"] = arg => new SharedPharmacyQueue().GetSharedPharmacyQueuesAllTelbeTia(arg("search"), arg("statusId"), arg("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueueByHnOrQueue"] = arg => new SharedPharmacyQueue().GetPharmacyQueueByHnOrQueue(arg("search"), bool.Parse(arg("useHn")), arg("roomCode")),
            ["api/PharmacyQueueGetPharmacyQueueByVn"] = arg => new SharedPharmacyQueue().GetSharedPharmacyQueueByVn(arg("vn")),
            ["api/PharmacyQueueGetPharmacyGenQueuesByRoomCode"] = arg => new SharedPharmacyQueue().GetSharedPharmacyGenQueuesAll(arg("search"), arg("statusId"), arg("roomCode")),
            ["api/PharmacyQueueGetPharmacyGenQueueByHnOrQueue"] = arg => new SharedPharmacyQueue().GetPharmacyGenQueueByHnOrQueue(arg("search"), bool.Parse(arg("useHn"))),
            ["api/PharmacyQueueGetPharmacyGenQueueByVn"] = arg => new SharedPharmacyQueue().GetSharedPharmacyQueueByVnGenq(arg("vn")),
            ["api/PharmacyQueueUpdateStatusId"] = arg => Run(() => new SharedPharmacyQueue().UpdateStatusId(arg("vn"), arg("statusId"))),
            ["api/PharmacyQueueUpdateStatusIdGenq"] = arg => Run(() => new SharedPharmacyQueue().UpdateStatusIdGenq(arg("vn"), arg("statusId"))),
            ["api/PharmacyQueueCallUpdateCallQueue"] = arg => Run(() => new SharedPharmacyQueueCall().UpdateCallQueue(arg("vn"), arg("roomCode"), arg("serviceName"))),
            ["api/PharmacyQueueCallUpdateCallGenQueue"] = arg => Run(() => new SharedPharmacyQueueCall().UpdateCallQueueGen(arg("vn"), arg("roomCode"), arg("serviceName"))),
            // Pharmacy Pridafen
            ["GetPridafenQueues"] = arg => new SharedPharmacyPridafenQueue().GetPridafenQueues(),
            ["GetPridafenQueueByHnOrQueue"] = arg => new SharedPharmacyPridafenQueue().GetPridafenQueueByHnOrQueue(arg("search"), bool.Parse(arg("useHn"))),
            ["api/GetPridafenByVn"] = arg => new SharedPharmacyPridafenQueue().GetPridafenByVn(arg("vn")),
            ["PostPharmacyPridafenQueueUpdateStatusId"] = arg => Run(() => new SharedPharmacyPridafenQueue().UpdateStatusId(arg("vn"), arg("statusId"))),
            ["api/GetPharmacyQueuePridafenByVn"] = arg => new SharedPharmacyPridafenQueue().GetPharmacyQueuePridafenByVn(arg("vn")),
            ["api/PostInsertPharmacyQueueYomarch"] = arg => new SharedPharmacyPridafenQueue().InsertPharmacyQueueYomarch(arg("vn"), arg("roomMainDep"), arg("roomCode")),
            ["api/PharmacyQueueGetPharmacyPridafenQueueByHnOrQueue"] = arg => new SharedPharmacyPridafenQueue().GetPharmacyPridafenQueueByHnOrQueue(arg("search"), bool.Parse(arg("useHn"))),
            ["PostPharmacyPridafenCallInsert"] = arg => Run(() => new SharedPharmacyPridafenCall().Insert(arg("vn"), arg("serviceName"))),
            ["api/PharmacyQueuePridafenCallUpdateCallQueue"] = arg => Run(() => new SharedPharmacyPridafenCall().UpdateCallQueue(arg("vn"), arg("roomCode"), arg("serviceName"))),
            // Other
            ["api/OtherQueueGetOtherQueuesByRoomCode"] = arg => new SharedOtherQueue().GetOtherQueuesByRoomCode(arg("roomCode"), arg("search"), arg("statusId")),
            ["api/OtherQueuePutOtherQueueUpdateStatus"] = arg => Run(() => new SharedOtherQueue().UpdateStatus(arg("roomCode"), arg("qnumber"), arg("statusId"))),
            ["api/OtherQueueCallPostOtherQueueCallInsert"] = arg => Run(() => new SharedOtherQueueCall().Insert(arg("roomCode"), arg("qnumber"), new SharedOtherQueue().GetQueueByQunmber(arg("roomCode"), arg("qnumber")).QueueType, arg("serviceName"))),
            ["api/OtherQueueCallPostOtherQueueCallQueueNext"] = arg => Run(() => new SharedOtherQueueCall().CallQueueNext(arg("roomCode"), arg("serviceName"))),
            // Report service (link: system setting service_report)
            ["GetFormItemsByFormDesignId"] = arg => FormItems(arg),
            ["GetFormItemsByFormDesignIdAndPage"] = arg => FormItems(arg).Where(i => (string)i["Page"] == arg("page") && ((string)i["Vn"] ?? arg("vn")) == arg("vn")),
            ["GetPageByFormDesignId"] = arg => FormItems(arg).GroupBy(i => (string)i["Page"]).Select(g => g.First()),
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

        static void Answer(HttpListenerContext context)
        {
            string text = "";
            Func<Func<string, string>, object> call;
            if (Api.TryGetValue(context.Request.Url.AbsolutePath.Trim('/'), out call))
            {
                try
                {
                    var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    JObject json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                    text = JsonConvert.SerializeObject(call(n => query[n] ?? (string)json.GetValue(n, StringComparison.OrdinalIgnoreCase)));
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    context.Response.StatusDescription = ex.Message.Replace("\r", " ").Replace("\n", " ");
                    text = ex.Message;
                }
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
