using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiOtherQueue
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

        public List<SharedOtherQueue> GetOtherQueuesByRoomCode(string roomCode)
        {
            return GetObject<List<SharedOtherQueue>>($"api/OtherQueueGetOtherQueuesByRoomCode?roomCode={roomCode}");
        }

        public IRestResponse PutOtherQueueUpdateStatus(string roomCode, string qnumber, string statusId)
        {
            return classApi.Put("api/OtherQueuePutOtherQueueUpdateStatus", JsonConvert.SerializeObject(new { RoomCode = roomCode, Qnumber = qnumber, StatusId = statusId }));
        }
    }
}
