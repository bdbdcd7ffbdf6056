/*
 * Reads and updates OPD queue records through the one ClassApi created with the object. The six
 * readers put their arguments into the query string of a relative URL and let GetObject turn the
 * answer into a SharedOpdQueue or a list of them. UpdateStatusId instead sends a JSON body by PUT.
 * Nothing is checked or cached here, so each call goes out again.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiOpdQueue
    {
        ClassApi classApi = new ClassApi();

        /// <summary>
        /// useHn goes into the query as True or False, the text that bool formatting gives; search
        /// and roomCode go in as they are passed.
        /// </summary>
        public SharedOpdQueue GetOpdQueueByHnOrQnumber(string search, string roomCode, bool useHn)
        {
            return classApi.GetObject<SharedOpdQueue>($"api/OpdQueueGetOpdQueueByHnOrQnumber?search={search}&roomCode={roomCode}&useHn={useHn}");
        }

        public SharedOpdQueue GetOpdQueueByVnAndRoomCode(string vn, string roomCode)
        {
            return classApi.GetObject<SharedOpdQueue>($"api/OpdQueueGetOpdQueueByVnAndRoomCode?vn={vn}&roomCode={roomCode}");
        }

        public List<SharedOpdQueue> GetQueueDental(string roomCode)
        {
            return classApi.GetObject<List<SharedOpdQueue>>($"api/OpdQueueGetQueueDental?roomCode={roomCode}");
        }

        public SharedOpdQueue GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(string search, string templateServiceId, bool useHn)
        {
            return classApi.GetObject<SharedOpdQueue>($"api/OpdQueueGetSharedOpdQueueByHnOrQueueAndTemplateServiceId?search={search}&templateServiceId={templateServiceId}&useHn={useHn}");
        }

        public SharedOpdQueue GetSharedOpdQueueByVnAndTemplateServiceId(string vn, string templateServiceId)
        {
            return classApi.GetObject<SharedOpdQueue>($"api/OpdQueueGetSharedOpdQueueByVnAndTemplateServiceId?vn={vn}&templateServiceId={templateServiceId}");
        }

        public List<SharedOpdQueue> GetSharedOpdQueuesWait(string templateServiceId, string typeSlot, string typeQueue, string typeRoom)
        {
            return classApi.GetObject<List<SharedOpdQueue>>($"api/OpdQueueGetSharedOpdQueuesWait?templateServiceId={templateServiceId}&typeSlot={typeSlot}&typeQueue={typeQueue}&typeRoom={typeRoom}");
        }

        /// <summary>
        /// Sends Vn, RoomCode and StatusId as JSON keys. A null argument is written as JSON null
        /// rather than left out.
        /// </summary>
        public IRestResponse UpdateStatusId(string vn, string roomCode, string statusId)
        {
            return classApi.Put("api/OpdQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, StatusId = statusId }));
        }
    }
}
