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

        /// <summary>
        /// A non-success status throws with its description.
        /// </summary>
        T GetObject<T>(string link)
        {
            IRestResponse response = classApi.GetRestponse(link);
            if (!response.IsSuccessful)
            {
                throw new Exception(response.StatusDescription);
            }
            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        public SharedFinanceQueue GetFinanceQueueByHnOrQueue(string search, bool useHn)
        {
            return GetObject<SharedFinanceQueue>($"api/FinanceQueueGetFinanceQueueByHnOrQueue?search={search}&useHn={useHn}");
        }

        public SharedFinanceQueue GetFinanceQueueByVn(string vn)
        {
            return GetObject<SharedFinanceQueue>($"api/FinanceQueueGetFinanceQueueByVn?vn={vn}");
        }

        public List<SharedFinanceQueue> GetFinanceQueuesWaitAppByRoom(string roomCode)
        {
            return GetObject<List<SharedFinanceQueue>>($"api/FinanceQueueGetFinanceQueuesWaitAppByRoom?roomCode={roomCode}");
        }

        public IRestResponse UpdateStatusId(string vn, string statusId)
        {
            return classApi.Put("api/FinanceQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }
    }
}
