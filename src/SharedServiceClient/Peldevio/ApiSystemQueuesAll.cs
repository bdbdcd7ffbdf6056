/*
 * Fetches every system queue record, but only after checking that the settings file holds a base
 * link. Without a link it returns an empty list without calling ClassApi.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiSystemQueuesAll
    {
        ClassApi classApi = new ClassApi();

        public List<SharedSystemQueue> GetSharedSystemQueuesAll()
        {
            List<SharedSystemQueue> systemQueues = new List<SharedSystemQueue>();
            ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
            if (!string.IsNullOrEmpty(apiPeldevioSetting.GetFileJson().LinkServiceClient))
            {
                var serponse =  classApi.GetRestponse("api/SystemQueueGetSystemQueuesAll");
                // There is no try block here, so any exception from the settings load, the request
                // or the JSON parse reaches the caller.
                if (serponse.IsSuccessful)
                {
                    systemQueues = JsonConvert.DeserializeObject<List<SharedSystemQueue>>(serponse.Content);
                }
            }
            return systemQueues;
        }
    }
}
