using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiLabQueue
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

        public List<SharedLabQueue> GetLabQueuesWait()
        {
            return GetObject<List<SharedLabQueue>>("api/LabQueueGetLabQueuesWait");
        }

        public SharedLabQueue GetLabQueueByHnOrQueue(string search, bool useHn)
        {
            return GetObject<SharedLabQueue>($"api/LabQueueGetLabQueueByHnOrQueue?search={search}&useHn={useHn}");
        }

        public SharedLabQueue GetLabQueueByVn(string vn)
        {
            return GetObject<SharedLabQueue>($"api/LabQueueGetLabQueueByVn?vn={vn}");
        }

        public SharedLabQueue GetSharedLabQueueByVn(string vn, string id)
        {
            return GetObject<SharedLabQueue>($"api/LabQueueGetSharedLabQueueByVn?vn={vn}&id={id}");
        }

        public List<SharedLabQueue> GetSharedLabQueueWaitByRoomAndType(string roomCode, string type, string search)
        {
            return GetObject<List<SharedLabQueue>>($"api/LabQueueGetSharedLabQueueWaitByRoomAndType?roomCode={roomCode}&type={type}&search={search}");
        }

        public IRestResponse UpdateStatusId(string vn, string statusId)
        {
            return classApi.Put("api/LabQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }

        public IRestResponse UpdateStatusIdByGenQ(string vn, string roomCode, string statusId, string id)
        {
            return classApi.Put("api/LabQueueUpdateStatusIdByGenQ", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, StatusId = statusId, Id = id }));
        }
    }
}
