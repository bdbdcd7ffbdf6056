/*
 * Reads and updates entries of the Pridafen pharmacy queue held by the service. Reads go through
 * two helpers. GetList parses a list and falls back to an empty list when the status is not
 * successful. GetObject requires exactly 200 OK and otherwise throws with the status description.
 * Writes post hand-built JSON through ClassApi.Post, which throws on a non-success status. Errors
 * reach callers as a new Exception carrying only the message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio.Pridafen;

namespace SharedServiceClient.Peldevio.Pridafen
{
    public class ApiPharmacyPridafenQueue
    {
        ClassApi classApi = new ClassApi();
        /// <summary>
        /// An unsuccessful reply yields an empty list rather than an error; a JSON body of null
        /// gives null instead.
        /// </summary>
        protected List<SharedPharmacyPridafenQueue> GetList(string link)
        {
            List<SharedPharmacyPridafenQueue> result = new List<SharedPharmacyPridafenQueue>();
            try
            {
                var response = classApi.GetRestponse(link);
                if (response.IsSuccessful)
                {
                    result = JsonConvert.DeserializeObject<List<SharedPharmacyPridafenQueue>>(response.Content);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        protected SharedPharmacyPridafenQueue GetObject(string link)
        {
            SharedPharmacyPridafenQueue result = new SharedPharmacyPridafenQueue();
            try
            {
                var response = classApi.GetRestponse(link);
                // Only 200 counts as success here; another success code such as 204 also throws,
                // with its description as the message.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    result = JsonConvert.DeserializeObject<SharedPharmacyPridafenQueue>(response.Content);
                }
                else
                {
                    throw new Exception(response.StatusDescription);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        public List<SharedPharmacyPridafenQueue> GetPridafenQueues()
        {
            try
            {
                return GetList("GetPridafenQueues");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public SharedPharmacyPridafenQueue GetPridafenQueueByHnOrQueue(string search, bool useHn)
        {
            try
            {
                // useHn is formatted by bool.ToString, so the query reads useHn=True or
                // useHn=False.
                return GetObject(string.Format("GetPridafenQueueByHnOrQueue?search={0}&useHn={1}", search, useHn));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string GetVnPridafenByVn(string vn)
        {
            // GetString needs the body to be a JSON string and throws on a non-success status.
            return classApi.GetString("api/GetPridafenByVn?vn=" + vn);
        }

        public void PostPharmacyPridafenQueueUpdateStatusId(string vn, string statusId)
        {
            try
            {
                // For vn "123" and statusId "2", the body is {"Vn":"123","StatusId":"2"}.
                classApi.Post("PostPharmacyPridafenQueueUpdateStatusId", "{\"Vn\":\"" + vn + "\",\"StatusId\":\"" + statusId + "\"}");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public SharedPharmacyPridafenQueue GetPharmacyQueuePridafenByVn(string vn)
        {
            return GetObject("api/GetPharmacyQueuePridafenByVn?vn=" + vn);
        }

        public string PostInsertPharmacyQueueYomarch(string vn, string roomMainDep, string roomCode)
        {
            try
            {
                // For vn "123", roomMainDep "D1" and roomCode "R1", the body is {"Vn" :
                // "123","RoomMainDep" : "D1","RoomCode" : "R1" }.
                var response = classApi.Post("api/PostInsertPharmacyQueueYomarch", "{\"Vn\" : \"" + vn + "\"," +
                    "\"RoomMainDep\" : \"" + roomMainDep + "\"," +
                    "\"RoomCode\" : \"" + roomCode + "\"" +
                    " }");
                // Post already throws on a non-success status, so this branch separates 200, whose
                // JSON string body is returned, from other success codes, for which the status
                // description is returned instead.
                if(response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<string>(response.Content);
                }
                return response.StatusDescription;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public SharedPharmacyPridafenQueue GetPharmacyPridafenQueueByHnOrQueue(string search, bool useHn)
        {
            // Returns the same type as GetPridafenQueueByHnOrQueue but uses the
            // "api/PharmacyQueue..." route; a non-200 reply throws through GetObject.
            return GetObject(string.Format("api/PharmacyQueueGetPharmacyPridafenQueueByHnOrQueue?search={0}&useHn={1}", search, useHn));
        }
    }
}
