/*
 * Sends pharmacy queue call updates to the service whose base address comes from the JSON settings
 * file. Both methods reload the settings into the shared field. If the base link is empty they
 * stop with a null result. Otherwise they POST a hand-built JSON body holding the visit number,
 * room code and service name, and return the raw RestSharp response. Exceptions are logged rather
 * than thrown, so callers see null both when no link is configured and when something fails before
 * the response is assigned.
 */
using RestSharp;
using SharedClass;
using System;

namespace SharedServiceClient.Peldevio
{
    public class ApiPharmacyQueueCall
    {
        /// <summary>
        /// Used here only to write caught exceptions to the log.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();
        /// <summary>
        /// Reloaded through GetFileJson at the start of every call, so it holds whatever settings
        /// the most recent call loaded.
        /// </summary>
        ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();

        public RestSharp.IRestResponse UpdateCallQueue(string vn, string roomCode,
            string serviceName)
        {
            RestSharp.IRestResponse restSharp = null;
            try
            {
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/PharmacyQueueCallUpdateCallQueue");
                    client.Timeout = -1;
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("Content-Type", "application/json");
                    request.AddParameter("application/json", "{\"Vn\": \"" + vn + "\",\"RoomCode\":\"" + roomCode + "\",\"ServiceName\":\"" + serviceName + "\",}", ParameterType.RequestBody);
                    // RestSharp's Execute reports transport failures inside the returned response
                    // instead of throwing, so a non-null result does not mean success and the
                    // caller must check the status itself.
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
        /// Identical to UpdateCallQueue apart from the endpoint path, including the null result
        /// when the link is empty or an exception is logged.
        /// </summary>
        public RestSharp.IRestResponse UpdateCallGenQueue(string vn, string roomCode, 
            string serviceName)
        {
            RestSharp.IRestResponse restSharp = null;
            try
            {
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/PharmacyQueueCallUpdateCallGenQueue");
                    client.Timeout = -1;
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("Content-Type", "application/json");
                    request.AddParameter("application/json", "{\"Vn\": \"" + vn + "\",\"RoomCode\":\"" + roomCode + "\",\"ServiceName\":\"" + serviceName + "\",}", ParameterType.RequestBody);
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
