/*
 * Reads and updates x-ray queue entries through ClassApi. Reads go through GetListObject and
 * GetObject, which deserialize a 200 response and turn any other status into an exception carrying
 * the status description. They then catch and log that exception, so on failure callers get an
 * empty list or a default object. Status updates go out as PUT calls with hand-built JSON bodies
 * and return the raw response. PostInsertXrayQueue POSTs a new entry and returns either the
 * server's string or the status description.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;
using System.Net;

namespace SharedServiceClient.Peldevio
{
    public class ApiXrayQueue
    {
        SharedConnectData conn = new SharedConnectData();
        ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
        ClassApi classApi = new ClassApi();

        List<SharedXrayQueue> GetListObject(string link)
        {
            List<SharedXrayQueue> xrayQueues = new List<SharedXrayQueue>();
            try
            {
                var response = classApi.GetRestponse(link);
                // Throwing here routes a non-200 status into the catch below, which logs the
                // status description; the caller still gets the empty default list.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    xrayQueues = JsonConvert.DeserializeObject<List<SharedXrayQueue>>(response.Content);
                }
                else
                {
                    throw new Exception(response.StatusDescription);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return xrayQueues;
        }

        /// <summary>
        /// Single-entry counterpart of GetListObject: a failure is logged and a new SharedXrayQueue
        /// is returned rather than an exception.
        /// </summary>
        SharedXrayQueue GetObject(string link)
        {
            SharedXrayQueue xrayQueue = new SharedXrayQueue();
            try
            {
                var response = classApi.GetRestponse(link);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    xrayQueue = JsonConvert.DeserializeObject<SharedXrayQueue>(response.Content);
                }
                else
                {
                    throw new Exception(response.StatusDescription);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return xrayQueue;
        }

        public List<SharedXrayQueue> GetXrayQueuesWait()
        {
            return GetListObject("api/XrayQueueGetXrayQueuesWait");
        }

        public SharedXrayQueue GetXrayQueueByHnOrQueue(string search, bool useHn)
        {
            // The interpolation formats useHn as True or False, so the query reads, for example,
            // search=123&useHn=True.
            return GetObject($"api/XrayQueueGetXrayQueueByHnOrQueue?search={search}&useHn={useHn}");

        }

        public SharedXrayQueue GetXrayQueueByVn(string vn)
        {
            return GetObject("api/XrayQueueGetXrayQueueByVn?vn=" + vn);
        }

        public SharedXrayQueue GetXrayGenQueueByVnDesc(string vn)
        {
            return GetObject("api/XrayQueueGetXrayGenQueueByVnDesc?vn=" + vn);

        }

        public RestSharp.IRestResponse UpdateStatusId(string vn, string statusId)
        {
            // Returns whatever ClassApi.Put returns, with no status check; the caller decides
            // whether the update succeeded.
            return classApi.Put("api/XrayQueueUpdateStatusId", "{\"Vn\": \"" + vn + "\",\"StatusId\":\"" + statusId + "\",}");
        }

        public SharedXrayQueue GetSharedXrayGenQueueByHnOrQueue(string hn)
        {
            return GetObject("api/XrayGenQueueByHnOrQueue?hn=" + hn);
        }

        public SharedXrayQueue GetSharedXrayQueueByVn(string vn, string id)
        {
            return GetObject("api/OpdQueueGetXrayQueueByVn?vn=" + vn + "&id=" + id);
        }

        public List<SharedXrayQueue> GetGenQueueXrayTypy(string roomCode)
        {
            return GetListObject("api/GenQueueXrayTypy?roomCode=" + roomCode);
        }

        public SharedXrayQueue GetSharedXrayStatusGenByRoom(string roomCode, string id)
        {
            return GetObject("api/OpdQueueGetXrayStatusGenByRoom?roomCode=" + roomCode + "&id=" + id);
        }

        public string PostInsertXrayQueue(string vn, string priorityId, string roomCode)
        {
            try
            {
                IRestResponse response = classApi.Post("api/PostInsertXrayQueue", "{\"Vn\" : \"" + vn + "\",\"PriorityRxId\" : \"" + priorityId + "\",\"RoomCode\" : \"" + roomCode + "\" }");

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // On 200 the body is parsed as a JSON string. On any other status the status
                    // description is returned instead, so callers get a string in both cases and
                    // cannot tell them apart by type.
                    return JsonConvert.DeserializeObject<string>(response.Content);
                }
                return response.StatusDescription;
            }
            catch (Exception ex)
            {
                // Exceptions, for example from parsing a body that is not a JSON string, are
                // rethrown as a new Exception with only the message, unlike the logging readers
                // above.
                throw new Exception(ex.Message);
            }
        }

        public List<SharedXrayQueue> GetSharedXrayQueueWaitByRoomAndType(string roomCode, string type, string Search)
        {
           
            return GetListObject("api/OpdQueueGetXrayQueueWaitByRoomAndType?roomCode=" + roomCode + "&tpye=" + type + "&search=" + Search);
        }

        public RestSharp.IRestResponse UpdateGenQueueStatusId(string vn, string roomCode, string statusId, string id)
        {
            // Like UpdateStatusId but also sends RoomCode and Id in the body; the raw response is
            // returned unchecked.
            return classApi.Put("api/XrayQueueGenUpdateStatusId", "{\"Vn\": \"" + vn + "\",\"RoomCode\":\"" + roomCode + "\",\"StatusId\":\"" + statusId + "\",\"Id\":\"" + id + "\",}");
        }
    }
}
