/*
 * Fetches a SharedPatient by hn, or by a search string. GetPatientByHn reloads the settings file
 * on each call and builds its own RestSharp GET. It logs instead of throwing: a non-OK reply logs
 * its body, and an exception logs its full text. In both cases the empty SharedPatient it started
 * with is returned. GetSharedPatientByHnOrCid goes through ClassApi and, on a non-OK status,
 * likewise logs the body and returns an empty SharedPatient.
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
    public class ApiPatient
    {
        private SharedConnectData conn = new SharedConnectData();

        private ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();

        private ClassApi classApi = new ClassApi();

        public SharedPatient GetPatientByHn(string hn)
        {
            SharedPatient result = new SharedPatient();
            try
            {
                // The link is reloaded on every call; if the loaded LinkServiceClient is empty, no
                // request is made and the empty patient is returned.
                apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    // The hn is joined into the query as given, e.g.
                    // ".../api/PatientGetPatientByHn?hn=123".
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/PatientGetPatientByHn?hn=" + hn);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("text/plain", "", ParameterType.RequestBody);
                    IRestResponse response = client.Execute(request);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result = JsonConvert.DeserializeObject<SharedPatient>(response.Content);
                    }
                    else
                    {
                        conn.WriteLog(response.Content.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }

        public SharedPatient GetSharedPatientByHnOrCid(string search)
        {
            SharedPatient result = new SharedPatient();
            // Errors thrown by GetRestponse are not caught here and pass to the caller.
            var response = classApi.GetRestponse("api/GetSharedPatientByHnOrCid?search=" + search);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<SharedPatient>(response.Content);
            }
            else
            {
                conn.WriteLog(response.Content.ToString());
            }
            return result;
        }
    }
}
