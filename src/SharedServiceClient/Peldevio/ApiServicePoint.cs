/*
 * Reads service points from the service in two different ways. GetPharmacyStatus goes through
 * ClassApi and GetListObject, which rethrows failures. GetServiePointByRoomCode builds its own
 * RestSharp GET from the base link in the settings file and logs non-OK bodies and exceptions
 * instead of throwing; in those cases it returns an empty list. Callers therefore see exceptions
 * from one method but only empty results from the other.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;
using System.Net;
using SharedClass;

namespace SharedServiceClient.Peldevio
{
    public class ApiServicePoint
    {
        SharedConnectData conn = new SharedConnectData();
        ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
        ClassApi classApi = new ClassApi();

        /// <summary>
        /// Returns an empty list unless a non-null response has status 200. Exceptions resurface as
        /// a new Exception with the same message.
        /// </summary>
        List<SharedServicePoint> GetListObject(string link)
        {
            List<SharedServicePoint> servicePoints = new List<SharedServicePoint>();
            try
            {
                var response = classApi.GetRestponse(link);
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        servicePoints = JsonConvert.DeserializeObject<List<SharedServicePoint>>(response.Content);

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return servicePoints;
        }
        /// <summary>
        /// Single-record variant of GetListObject: a default SharedServicePoint comes back on a
        /// null or non-200 response.
        /// </summary>
        SharedServicePoint GetObject(string link)
        {
            SharedServicePoint sharedServicePoint = new SharedServicePoint();
            try
            {
                var response = classApi.GetRestponse(link);
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {

                        sharedServicePoint = JsonConvert.DeserializeObject<SharedServicePoint>(response.Content); ;

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return sharedServicePoint;
        }


        public List<SharedServicePoint> GetServiePointByRoomCode(string roomCode)
        {
            List<SharedServicePoint> servicePoints = new List<SharedServicePoint>();
            try
            {
                // A local settings object is loaded here, so the class field of the same name is
                // left as it was.
                ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/ServicePointGetServiePointByRoomCode?roomCode=" + roomCode);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("text/plain", "", ParameterType.RequestBody);
                    IRestResponse response = client.Execute(request);

                    // Only 200 is parsed. Any other status, including a transport failure that
                    // RestSharp reports in the response rather than by throwing, has its body
                    // logged and leaves the list empty.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        servicePoints = JsonConvert.DeserializeObject<List<SharedServicePoint>>(response.Content);
                    }
                    else
                    {
                        conn.WriteLog(response.Content.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures in loading the settings, logging the body and parsing it; in
                // each case the method still returns the empty list.
                conn.WriteLog(ex.ToString());
            }

            return servicePoints;
        }

        public List<SharedServicePoint> GetPharmacyStatus()
        {
            return GetListObject("api/StatusGetPharmacyStatus");
        }
    }
}
