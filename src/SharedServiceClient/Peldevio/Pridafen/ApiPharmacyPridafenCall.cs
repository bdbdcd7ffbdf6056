/*
 * Sends queue-call requests for a vn to the service. PostPharmacyPridafenCallInsert posts through
 * ClassApi and passes its errors on as a new Exception. UpdateCallQueue reloads the settings file,
 * builds its own POST, logs any exception and returns the raw reply or null. Both build the JSON
 * body by placing the values between quotes as given, with no escaping.
 */
using System;
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio.Pridafen;

namespace SharedServiceClient.Peldevio.Pridafen
{
    /// <summary>
    /// Queue-call requests for the Pridafen pharmacy queue.
    /// </summary>
    public class ApiPharmacyPridafenCall
    {
        private SharedConnectData conn = new SharedConnectData();

        private ClassApi classApi = new ClassApi();

        private SharedPharmacyPridafenCall sharedPharmacyPridafenCall = new SharedPharmacyPridafenCall();

        private ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();

        public void PostPharmacyPridafenCallInsert(string vn, string serviceName)
        {
            try
            {
                // For vn "123" and serviceName "A", the body is {"Vn":"123","ServiceName":"A"}.
                // The link has no "api/" prefix.
                classApi.Post("PostPharmacyPridafenCallInsert", "{\"Vn\":\"" + vn + "\",\"ServiceName\":\"" + serviceName + "\"}");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public IRestResponse UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            IRestResponse result = null;
            try
            {
                // Unlike ClassApi, this method reloads the link from the settings file before each
                // request.
                this.apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/PharmacyQueuePridafenCallUpdateCallQueue");
                    client.Timeout = -1;
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("Content-Type", "application/json");
                    // For vn "123", roomCode "R1" and serviceName "A", the body is {"Vn":
                    // "123","RoomCode":"R1","ServiceName":"A",}.
                    request.AddParameter("application/json", "{\"Vn\": \"" + vn + "\",\"RoomCode\":\"" + roomCode + "\",\"ServiceName\":\"" + serviceName + "\",}", ParameterType.RequestBody);
                    // No status check is made: a failed reply is returned as is, and null comes
                    // back when the link is empty or an exception was logged.
                    result = client.Execute(request);
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }
    }
}
