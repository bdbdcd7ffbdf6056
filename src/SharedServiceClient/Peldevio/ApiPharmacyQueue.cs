/*
 * Reads and updates pharmacy queue entries through the one ClassApi the object holds. The eight
 * readers put their arguments into the query string of a GET and let GetObject build a
 * SharedPharmacyQueue or a list of them. The two updaters PUT a JSON body of Vn and StatusId.
 * Several methods have a twin with Gen or Genq in the path that differs only in the path and in
 * which arguments it sends.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiPharmacyQueue
    {
        ClassApi classApi = new ClassApi();

        public List<SharedPharmacyQueue> GetPharmacyQueuesByRoomCode(string roomCode)
        {
            return classApi.GetObject<List<SharedPharmacyQueue>>($"api/PharmacyQueueGetPharmacyQueuesByRoomCode?roomCode={roomCode}");
        }

        /// <summary>
        /// Same room-code query as GetPharmacyQueuesByRoomCode, sent to the Nk path.
        /// </summary>
        public List<SharedPharmacyQueue> GetPharmacyQueuesNkByRoomCode(string roomCode)
        {
            return classApi.GetObject<List<SharedPharmacyQueue>>($"api/PharmacyQueueGetPharmacyQueuesNkByRoomCode?roomCode={roomCode}");
        }

        /// <summary>
        /// Same room-code query again, sent to the TelbeTia path.
        /// </summary>
        public List<SharedPharmacyQueue> GetPharmacyQueuesTelbeTiaByRoomCode(string roomCode)
        {
            return classApi.GetObject<List<SharedPharmacyQueue>>($"api/PharmacyQueueGetPharmacyQueuesTelbeTiaByRoomCode?roomCode={roomCode}");
        }

        /// <summary>
        /// useHn appears in the query as True or False. Unlike the Gen version, this one also sends
        /// roomCode.
        /// </summary>
        public SharedPharmacyQueue GetPharmacyQueueByHnOrQueue(string search, bool useHn, string roomCode)
        {
            return classApi.GetObject<SharedPharmacyQueue>($"api/PharmacyQueueGetPharmacyQueueByHnOrQueue?search={search}&useHn={useHn}&roomCode={roomCode}");
        }

        public SharedPharmacyQueue GetPharmacyQueueByVn(string vn)
        {
            return classApi.GetObject<SharedPharmacyQueue>($"api/PharmacyQueueGetPharmacyQueueByVn?vn={vn}");
        }

        /// <summary>
        /// Adds a search value to the room-code query; the list readers without Gen do not send
        /// one.
        /// </summary>
        public List<SharedPharmacyQueue> GetPharmacyGenQueuesByRoomCode(string roomCode, string search)
        {
            return classApi.GetObject<List<SharedPharmacyQueue>>($"api/PharmacyQueueGetPharmacyGenQueuesByRoomCode?roomCode={roomCode}&search={search}");
        }

        public SharedPharmacyQueue GetPharmacyGenQueueByHnOrQueue(string search, bool useHn)
        {
            return classApi.GetObject<SharedPharmacyQueue>($"api/PharmacyQueueGetPharmacyGenQueueByHnOrQueue?search={search}&useHn={useHn}");
        }

        public SharedPharmacyQueue GetPharmacyGenQueueByVn(string vn)
        {
            return classApi.GetObject<SharedPharmacyQueue>($"api/PharmacyQueueGetPharmacyGenQueueByVn?vn={vn}");
        }

        public IRestResponse UpdateStatusId(string vn, string statusId)
        {
            return classApi.Put("api/PharmacyQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }

        /// <summary>
        /// Same body as UpdateStatusId, sent to the Genq path.
        /// </summary>
        public IRestResponse UpdateStatusIdGenq(string vn, string statusId)
        {
            return classApi.Put("api/PharmacyQueueUpdateStatusIdGenq", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }
    }
}
