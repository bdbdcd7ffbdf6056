/*
 * REST client for the dental queue. GET calls look up queue entries by visit number, by dental
 * room, or by HN or queue number, and are deserialised through ClassApi.GetObject. POST and PUT
 * calls send JSON bodies and hand back the raw response for the caller to check.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiDentalQueue
    {
        ClassApi classApi = new ClassApi();

        public SharedDentalQueue GetDentalQueueByVn(string vn)
        {
            return classApi.GetObject<SharedDentalQueue>($"api/DentalQueueGetDentalQueueByVn?vn={vn}");
        }

        public List<SharedDentalQueue> GetDentalQueueDiag(string roomDentalId)
        {
            return classApi.GetObject<List<SharedDentalQueue>>($"api/DentalQueueGetDentalQueueDiag?roomDentalId={roomDentalId}");
        }

        public SharedDentalQueue GetVnByHnOrQnumber(string search, string roomDentalId, bool useHn)
        {
            // useHn is written into the URL as "True" or "False", which tells the server whether
            // search holds an HN or a queue number.
            return classApi.GetObject<SharedDentalQueue>($"api/DentalQueueGetVnByHnOrQnumber?search={search}&roomDentalId={roomDentalId}&useHn={useHn}");
        }

        public IRestResponse PostInsertDentalQueue(string vn, string menuChildId, string roomCode)
        {
            // Unlike ApiClientService, this returns the response so callers can inspect success
            // and content.
            return classApi.Post("api/DentalQueuePostInsertDentalQueue", JsonConvert.SerializeObject(new { Vn = vn, MenuChildId = menuChildId, RoomCode = roomCode }));
        }

        public IRestResponse PutUpdateStatusId(string vn, string statusId)
        {
            return classApi.Put("api/DentalQueuePutUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }
    }
}
