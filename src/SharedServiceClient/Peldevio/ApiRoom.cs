/*
 * Fetches room lists and single rooms for the different departments from the service via ClassApi.
 * Each public method only picks an endpoint path, adding a query value where needed, and delegates
 * to GetListObject or GetObject. Both helpers follow one rule: deserialize only when a response
 * came back with status 200, and otherwise return a fresh empty default. Exceptions from the fetch
 * or from JSON parsing are rethrown as a new Exception with the original message, so callers must
 * handle them.
 */
using Newtonsoft.Json;
using SharedClass;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;
using System.Net;

namespace SharedServiceClient.Peldevio
{
    public class ApiRoom
    {
        SharedConnectData conn = new SharedConnectData();
        ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
        ClassApi classApi = new ClassApi();

        /// <summary>
        /// Returns an empty list when the response is null or its status is anything but 200 OK. A
        /// 200 whose body is the JSON null yields null instead of the empty list.
        /// </summary>
        List<SharedRoom> GetListObject(string link)
        {
            List<SharedRoom> rooms = new List<SharedRoom>();
            try
            {

                
                var response = classApi.GetRestponse(link);
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        rooms = JsonConvert.DeserializeObject<List<SharedRoom>>(response.Content);

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return rooms;
        }
        /// <summary>
        /// Same rule as GetListObject for a single room: a default SharedRoom comes back unless the
        /// status is exactly 200, so a 201 or 204 is treated the same as a failure.
        /// </summary>
        SharedRoom GetObject(string link)
        {
            SharedRoom sharedRoom = new SharedRoom();
            try
            {
                var response = classApi.GetRestponse(link);
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {

                        sharedRoom = JsonConvert.DeserializeObject<SharedRoom>(response.Content); ;

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return sharedRoom;
        }

        public List<SharedRoom> GetErRoom()
        {
            return GetListObject("api/RoomGetErRoom");
        }

        public List<SharedRoom> GetLabRoom()
        {
            return GetListObject("api/RoomGetLabRoom");
        }

        public List<SharedRoom> GetLabStatus()
        {
            return GetListObject("api/RoomGetLabStatus");
        }

        public List<SharedRoom> GetXrayRoom()
        {
            return GetListObject("api/RoomGetXrayRoom");
        }

        public List<SharedRoom> GetXrayStatus()
        {
            return GetListObject("api/RoomGetXrayStatus");
        }

        public List<SharedRoom> GetFinanceRoom()
        {
            return GetListObject("api/RoomGetFinanceRoom");
        }
        
        public List<SharedRoom> GetPharmacyRoom()
        {
            return GetListObject("api/RoomGetPharmacyRoom");
        }

        public SharedRoom GetRoomByRoomName(string roomName)
        {
            return GetObject("api/RoomGetRoomByRoomName?roomName=" + roomName);
        }

        public List<SharedRoom> GetRoomDental()
        {
            return GetListObject("api/GetRoomDental");
        }
       
        public List<SharedRoom> GetRoomAll()
        {
            return GetListObject("api/GetRoomAll");
        }
        /// <summary>
        /// Unlike the other list calls, this one and GetTypeXrayRoom filter by a room code passed
        /// in the query string.
        /// </summary>
        public List<SharedRoom> GetTypeLabRoom(string roomCode)
        {
            return GetListObject("api/RoomGetTypeLabRoom?roomCode=" + roomCode);
        }

        public List<SharedRoom> GetTypeXrayRoom(string roomCode)
        {
            return GetListObject("api/RoomGetTypeXrayRoom?roomCode=" + roomCode);
        }

    }
}
