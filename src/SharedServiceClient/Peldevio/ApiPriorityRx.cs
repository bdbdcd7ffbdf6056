/*
 * Reads priority prescription records from the service through ClassApi and turns the JSON into
 * SharedPriorityRx objects. The list lookups go through GetList, which returns an empty list
 * unless the response is successful. The single-record lookups deserialize the body directly with
 * no status check, so an error body is still parsed as a record. Failures in the list path are
 * rethrown as a plain Exception carrying only the original message.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiPriorityRx
    {
        ClassApi classApi = new ClassApi();

        protected List<SharedPriorityRx> GetList(string link)
        {
            List<SharedPriorityRx> priorityRxes = new List<SharedPriorityRx>();
            try
            {
                var response = classApi.GetRestponse(link);
                // IsSuccessful accepts any 2xx status, so a 204 also reaches the deserializer (an
                // empty body then yields null). Any other status leaves the empty list.
                if (response.IsSuccessful)
                {
                    priorityRxes = JsonConvert.DeserializeObject<List<SharedPriorityRx>>(response.Content);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return priorityRxes;
        }
        public SharedPriorityRx GetPriorityRxByPharmacyConditionId(string pharmacyConditionId)
        {
            // No status check or try block: whatever body comes back is deserialized, and parse
            // errors reach the caller unchanged.
            return JsonConvert.DeserializeObject<SharedPriorityRx>(classApi.GetRestponse("api/GetPriorityRxByPharmacyConditionId?pharmacyConditionId=" + pharmacyConditionId).Content);
        }
        public List<SharedPriorityRx> GetPriorityRxes()
        {
            try
            {
                return GetList("GetPriorityRxes");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public List<SharedPriorityRx> GetPriorityRxByPharmacyRoomCode(string roomCode)
        {
            try
            {
                return GetList("GetPriorityRxByPharmacyRoomCode?roomCode=" + roomCode);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public SharedPriorityRx GetPriorityRxByPharmacyConditionIdAndRoomCode(string pharmacyConditionId, string roomCode)
        {
            // Both values are joined into the query string as given, for example
            // pharmacyConditionId=5&roomCode=R1.
            return JsonConvert.DeserializeObject<SharedPriorityRx>(classApi.GetRestponse("api/GetPriorityRxByPharmacyConditionIdAndRoomCode?pharmacyConditionId=" + pharmacyConditionId + "&roomCode=" + roomCode).Content);
        }
    }
}
