/*
 * Reads service templates by building RestSharp GET requests directly against the base link from
 * the settings file, not through ClassApi. Both methods reload the settings per call and skip the
 * request when the link is empty. They deserialize only a 200 response; otherwise they return an
 * empty list or a default SharedTemplateService. Nothing is caught, so settings-loading and JSON
 * parsing errors reach the caller.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using System.Collections.Generic;
using System.Net;

namespace SharedServiceClient.Peldevio
{
    public class ApiTemplateService
    {
        SharedConnectData conn = new SharedConnectData();

        public List<SharedTemplateService> GetTemplateServicesAll()
        {
            List<SharedTemplateService> sharedTemplateServices = new List<SharedTemplateService>();
            ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
            apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
            if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
            {
                var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/TemplateServiceGetTemplateServicesAll");
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                request.AddParameter("text/plain", "", ParameterType.RequestBody);
                // Execute does not throw on a network failure; the status code is then not OK and
                // the empty list is returned.
                IRestResponse response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    sharedTemplateServices = JsonConvert.DeserializeObject<List<SharedTemplateService>>(response.Content);
                }
            }

            return sharedTemplateServices;
        }

        public SharedTemplateService GetTemplateServiceByTemplateName(string templateName)
        {
            SharedTemplateService sharedTemplateServices = new SharedTemplateService();
            ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
            apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
            if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
            {
                // An empty link and a non-200 status both leave the new default object, so the
                // result is not null unless a 200 body is the JSON null.
                var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/TemplateServiceGetTemplateServiceByTemplateName?templateName=" + templateName);
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                request.AddParameter("text/plain", "", ParameterType.RequestBody);
                IRestResponse response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    sharedTemplateServices = JsonConvert.DeserializeObject<SharedTemplateService>(response.Content);
                }
            }

            return sharedTemplateServices;
        }
    }
}
