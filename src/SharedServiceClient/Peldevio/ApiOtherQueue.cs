/*
 * Lists a room's entries by GET with the room code in the query, and sets one entry's status by
 * PUT with a JSON body of RoomCode, Qnumber and StatusId; both use the object's own ClassApi.
 */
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

        public List<SharedOtherQueue> GetOtherQueuesByRoomCode(string roomCode)
        {
            return classApi.GetObject<List<SharedOtherQueue>>($"api/OtherQueueGetOtherQueuesByRoomCode?roomCode={roomCode}");
        }

        public IRestResponse PutOtherQueueUpdateStatus(string roomCode, string qnumber, string statusId)
        {
            return classApi.Put("api/OtherQueuePutOtherQueueUpdateStatus", JsonConvert.SerializeObject(new { RoomCode = roomCode, Qnumber = qnumber, StatusId = statusId }));
        }
    }
}
