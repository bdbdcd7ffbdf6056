/*
 * Reads the rooms linked to a template service through two endpoints that take the same
 * templateServiceId and return the same SharedTemplateServiceRoom list type. Each method loads the
 * settings file, skips the call when the base link is empty, sends a GET built straight with
 * RestSharp and deserializes only a 200 response. An empty list can therefore mean no
 * configuration, a failed request or an empty result. Nothing is caught, so settings or JSON
 * errors propagate to the caller.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using System.Collections.Generic;
using System.Net;

namespace SharedServiceClient.Peldevio
{
    public class ApiTemplateServiceRoom
    {
        SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Queries the category-name endpoint; the fields filled in each returned row are whatever
        /// that endpoint's JSON supplies.
        /// </summary>
        public List<SharedTemplateServiceRoom> GetTemplateServiceRoomGetCategoryNameByTemplateServiceId(string templateServiceId)
        {
            List<SharedTemplateServiceRoom> sharedTemplateServices = new List<SharedTemplateServiceRoom>();
            ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
            apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
            if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
            {
                var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/TemplateServiceRoomGetCategoryNameByTemplateServiceId?templateServiceId=" + templateServiceId);
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                request.AddParameter("text/plain", "", ParameterType.RequestBody);
                IRestResponse response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    sharedTemplateServices = JsonConvert.DeserializeObject<List<SharedTemplateServiceRoom>>(response.Content);
                }
            }

            return sharedTemplateServices;
        }

        /// <summary>
        /// Same flow as the category-name lookup, against the room-code endpoint.
        /// </summary>
        public List<SharedTemplateServiceRoom> GetTemplateServiceRoomGetRoomCodeByTemplateServiceId(string templateServiceId)
        {
            List<SharedTemplateServiceRoom> sharedTemplateServices = new List<SharedTemplateServiceRoom>();
            ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
            apiPeldevioSetting = apiPeldevioSetting.GetFileJson();
            if (!string.IsNullOrEmpty(apiPeldevioSetting.LinkServiceClient))
            {
                var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/api/TemplateServiceRoomGetRoomCodeByTemplateServiceId?templateServiceId=" + templateServiceId);
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                request.AddParameter("text/plain", "", ParameterType.RequestBody);
                // Execute reports connection failures in the response instead of throwing, so they
                // fall through to the empty list below.
                IRestResponse response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    sharedTemplateServices = JsonConvert.DeserializeObject<List<SharedTemplateServiceRoom>>(response.Content);
                }
            }

            return sharedTemplateServices;
        }

    }
}
