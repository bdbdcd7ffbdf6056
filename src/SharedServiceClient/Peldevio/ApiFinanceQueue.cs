/*
 * REST client for the finance queue. Lookups by HN or queue number, or by visit number, return
 * single entries. The room lookup returns the list of waiting entries. The status update is a PUT
 * that returns the raw response.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiFinanceQueue
    {
        ClassApi classApi = new ClassApi();

        public SharedFinanceQueue GetFinanceQueueByHnOrQueue(string search, bool useHn)
        {
            // useHn goes as "True" or "False" and decides how search is matched.
            return classApi.GetObject<SharedFinanceQueue>($"api/FinanceQueueGetFinanceQueueByHnOrQueue?search={search}&useHn={useHn}");
        }

        public SharedFinanceQueue GetFinanceQueueByVn(string vn)
        {
            return classApi.GetObject<SharedFinanceQueue>($"api/FinanceQueueGetFinanceQueueByVn?vn={vn}");
        }

        public List<SharedFinanceQueue> GetFinanceQueuesWaitAppByRoom(string roomCode)
        {
            return classApi.GetObject<List<SharedFinanceQueue>>($"api/FinanceQueueGetFinanceQueuesWaitAppByRoom?roomCode={roomCode}");
        }

        public IRestResponse UpdateStatusId(string vn, string statusId)
        {
            // Unlike the ER version, no room code is sent, so the status is changed by visit
            // number alone.
            return classApi.Put("api/FinanceQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }
    }
}
