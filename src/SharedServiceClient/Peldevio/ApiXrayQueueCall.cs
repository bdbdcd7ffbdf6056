/*
 * Posts x-ray queue call updates to the service at the base link read from the settings file. Both
 * methods reload settings and return null without sending anything when the link is empty.
 * Otherwise they build the JSON body by string concatenation and return the raw RestSharp
 * response. Any exception is logged and also yields null.
 */
using RestSharp;
using SharedClass;
using System;

namespace SharedServiceClient.Peldevio
{
    public class ApiXrayQueueCall
    {
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Replaced by the loaded settings in UpdateCallQueue; UpdateCallGenQueue loads into its
        /// own local copy instead.
        /// </summary>
        ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();

        public RestSharp.IRestResponse UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            RestSharp.IRestResponse restSharp = null;
            try
            {
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                // An empty or missing link skips the request and leaves the null result.
                if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/XrayQueueCallUpdateCallQueue");
                    client.Timeout = -1;
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("Content-Type", "application/json");
                    request.AddParameter("application/json", "{\"Vn\": \"" + vn + "\",\"RoomCode\":\"" + roomCode + "\",\"ServiceName\":\"" + serviceName + "\",}", ParameterType.RequestBody);
                    // A non-null result only means a request was attempted. Execute reports
                    // network errors in the response, so callers must check its status.
                    restSharp = client.Execute(request);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return restSharp;
        }

        /// <summary>
        /// The body adds an Id field to Vn, RoomCode and ServiceName, and the request goes to a
        /// different endpoint than UpdateCallQueue.
        /// </summary>
        public RestSharp.IRestResponse UpdateCallGenQueue(string vn, string roomCode, string templateServiceId, string serviceName, string id)
        {
            RestSharp.IRestResponse restSharp = null;
            try
            {
                ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/XrayQueueUpdateCallQueue");
                    client.Timeout = -1;
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("Content-Type", "application/json");
                    request.AddParameter("application/json", "{\"Vn\": \"" + vn + "\",\"RoomCode\":\"" + roomCode + "\",\"ServiceName\":\"" + serviceName + "\",\"Id\":\"" + id + "\",}", ParameterType.RequestBody);
                    restSharp = client.Execute(request);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return restSharp;
        }
    }
}
