using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiErQueue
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

        public SharedErQueue GetErQueueByVnAndRoomCode(string vn, string roomCode)
        {
            return GetObject<SharedErQueue>($"api/ErQueueGetErQueueByVnAndRoomCode?vn={vn}&roomCode={roomCode}");
        }

        public List<SharedErQueue> GetErQueuesByRoomCode(string roomCode)
        {
            return GetObject<List<SharedErQueue>>($"api/ErQueueGetErQueuesByRoomCode?roomCode={roomCode}");
        }

        public SharedErQueue GetSharedErQueueByHnOrQueueAndRoomCode(string search, string roomCode, bool useHn)
        {
            return GetObject<SharedErQueue>($"api/ErQueueGetSharedErQueueByHnOrQueueAndRoomCode?search={search}&roomCode={roomCode}&useHn={useHn}");
        }

        public IRestResponse UpdateStatusId(string vn, string roomCode, string statusId)
        {
            return classApi.Put("api/ErQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, StatusId = statusId }));
        }
    }
}
