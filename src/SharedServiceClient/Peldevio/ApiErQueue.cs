/*
 * REST client for the ER queue, keyed by visit number and room code. GETs are deserialised through
 * ClassApi.GetObject, and the status update returns the raw response.
 */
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

        public SharedErQueue GetErQueueByVnAndRoomCode(string vn, string roomCode)
        {
            return classApi.GetObject<SharedErQueue>($"api/ErQueueGetErQueueByVnAndRoomCode?vn={vn}&roomCode={roomCode}");
        }

        public List<SharedErQueue> GetErQueuesByRoomCode(string roomCode)
        {
            return classApi.GetObject<List<SharedErQueue>>($"api/ErQueueGetErQueuesByRoomCode?roomCode={roomCode}");
        }

        public SharedErQueue GetSharedErQueueByHnOrQueueAndRoomCode(string search, string roomCode, bool useHn)
        {
            // useHn is interpolated as "True" or "False" and selects how search is read. No value
            // is URL-encoded.
            return classApi.GetObject<SharedErQueue>($"api/ErQueueGetSharedErQueueByHnOrQueueAndRoomCode?search={search}&roomCode={roomCode}&useHn={useHn}");
        }

        public IRestResponse UpdateStatusId(string vn, string roomCode, string statusId)
        {
            // The status is set for the visit in one room, so the same visit can differ between
            // rooms.
            return classApi.Put("api/ErQueueUpdateStatusId", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, StatusId = statusId }));
        }
    }
}
