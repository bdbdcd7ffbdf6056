/*
 * Fetches the vn the service holds for a computer name, as a JSON string. The settings file is
 * read on every call. An empty link, a non-OK status or a logged exception all leave the initial
 * "" as the result, so callers should test for an empty string.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedServiceClient.Peldevio;
using System;
using System.Net;

namespace SharedServiceClient.His
{
    public class ApiVnLock
    {
        private SharedConnectData conn = new SharedConnectData();

        private ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();

        public string GetVnByComputerName(string computerName)
        {
            string result = "";
            try
            {
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/VnLockGetVnByComputerName?computerName=" + computerName);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("text/plain", "", ParameterType.RequestBody);
                    IRestResponse response = client.Execute(request);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The body must be a quoted JSON string; a body of "\"42\"" gives 42,
                        // while a JSON null gives null rather than "".
                        result = JsonConvert.DeserializeObject<string>(response.Content);
                    }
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
