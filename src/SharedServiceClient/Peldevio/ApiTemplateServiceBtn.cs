/*
 * Fetches the buttons defined for one template service with a direct RestSharp GET against the
 * base link from the settings file. It returns an empty list when that link is empty or the
 * response status is not 200.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using System.Collections.Generic;
using System.Net;

namespace SharedServiceClient.Peldevio
{
    public class ApiTemplateServiceBtn
    {

        public List<SharedTemplateServiceBtn> GetTemplateServiceBtnsByTemplateServiceId(string templateServiceId)
        {
            List<SharedTemplateServiceBtn> sharedTemplateServices = new List<SharedTemplateServiceBtn>();
            ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
            // Settings are reloaded on each call. An exception from that load, or from parsing the
            // body, is not caught here and reaches the caller.
            apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
            if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
            {
                var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/TemplateServiceBtnGetTemplateServiceBtnsByTemplateServiceId?templateServiceId=" + templateServiceId);
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                request.AddParameter("text/plain", "", ParameterType.RequestBody);
                IRestResponse response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    sharedTemplateServices = JsonConvert.DeserializeObject<List<SharedTemplateServiceBtn>>(response.Content);
                }
            }

            return sharedTemplateServices;
        }


    }
}
