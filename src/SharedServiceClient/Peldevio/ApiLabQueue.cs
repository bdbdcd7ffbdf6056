/*
 * REST client for the lab queue. GET lookups return waiting lists or single entries, either by
 * visit number alone or by visit number with an id. Two PUT status updates return the raw
 * response: one by visit number, one by visit, room and id.
 */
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

        public List<SharedLabQueue> GetLabQueuesWait()
        {
            // Takes no filter, so it returns every waiting entry the server reports.
            return classApi.GetObject<List<SharedLabQueue>>("api/LabQueueGetLabQueuesWait");
        }

        public SharedLabQueue GetLabQueueByHnOrQueue(string search, bool useHn)
        {
            return classApi.GetObject<SharedLabQueue>($"api/LabQueueGetLabQueueByHnOrQueue?search={search}&useHn={useHn}");
        }

        public SharedLabQueue GetLabQueueByVn(string vn)
        {
            return classApi.GetObject<SharedLabQueue>($"api/LabQueueGetLabQueueByVn?vn={vn}");
        }

        public SharedLabQueue GetSharedLabQueueByVn(string vn, string id)
        {
            // Adds id to the visit number, for lookups where one visit has several lab entries.
            return classApi.GetObject<SharedLabQueue>($"api/LabQueueGetSharedLabQueueByVn?vn={vn}&id={id}");
        }

        public List<SharedLabQueue> GetSharedLabQueueWaitByRoomAndType(string roomCode, string type, string search)
        {
            // All three values are placed in the query string without escaping, so an empty search
            // is sent as an empty parameter.
            return classApi.GetObject<List<SharedLabQueue>>($"api/LabQueueGetSharedLabQueueWaitByRoomAndType?roomCode={roomCode}&type={type}&search={search}");
        }

        public IRestResponse UpdateStatusId(string vn, string statusId)
        {
            // Updates by visit number alone, while UpdateStatusIdByGenQ narrows it to one room and
            // id.
            return classApi.Put("api/LabQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }

        public IRestResponse UpdateStatusIdByGenQ(string vn, string roomCode, string statusId, string id)
        {
            // Sends room code and id with the visit number, so only the matching lab entry's
            // status changes.
            return classApi.Put("api/LabQueueUpdateStatusIdByGenQ", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, StatusId = statusId, Id = id }));
        }
    }
}
