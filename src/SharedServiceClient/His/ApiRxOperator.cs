/*
 * Fetches a SharedRxOperator for a computer name and rxOperatorId. The settings file is reloaded
 * on every call. When the link is empty or the status is not OK, the new empty SharedRxOperator is
 * returned unchanged. Only exceptions are logged; a non-OK status is not. A failed call and an
 * empty record therefore look the same to the caller.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.His;
using SharedServiceClient.Peldevio;
using System;
using System.Net;

namespace SharedServiceClient.His
{
    public class ApiRxOperator
    {
        private SharedConnectData conn = new SharedConnectData();
        private ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();

        public SharedRxOperator GetVnCallQueueByComputerName(string computerName, string rxOperatorId)
        {
            SharedRxOperator result = new SharedRxOperator();
            try
            {
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    // Both values are joined into the query string as given, e.g.
                    // "computerName=PC01&rxOperatorId=5".
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/GetVnCallQueueByComputerName?computerName=" + computerName + "&rxOperatorId=" + rxOperatorId);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("text/plain", "", ParameterType.RequestBody);
                    IRestResponse response = client.Execute(request);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result = JsonConvert.DeserializeObject<SharedRxOperator>(response.Content);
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
