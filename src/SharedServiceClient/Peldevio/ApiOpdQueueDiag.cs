using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiOpdQueueDiag
    {
        ClassApi classApi = new ClassApi();

        /// <summary>
        /// A non-success status throws with its description.
        /// </summary>
        T GetObject<T>(string link)
        {
            IRestResponse response = classApi.GetRestponse(link);
            if (!response.IsSuccessful)
            {
                throw new Exception(response.StatusDescription);
            }
            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        public List<SharedOpdQueueDiag> GetOpdQueueDiags(string roomDiagId)
        {
            return GetObject<List<SharedOpdQueueDiag>>($"api/OpdQueueDiagGetOpdQueueDiags?roomDiagId={roomDiagId}");
        }

        public void PutUpdateStatus(string vn, string statusId)
        {
            classApi.Put("api/OpdQueueDiagPutUpdateStatus", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }
    }
}
