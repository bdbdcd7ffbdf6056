/*
 * Posts lab queue call updates as JSON bodies through the one ClassApi the object holds; each
 * method names its path and returns the RestSharp response unchanged.
 */
using Newtonsoft.Json;
using RestSharp;

namespace SharedServiceClient.Peldevio
{
    public class ApiLabQueueCall
    {
        ClassApi classApi = new ClassApi();

        /// <summary>
        /// Differs from UpdateCallQueue only in that it also sends TemplateServiceId and Id, to a
        /// separate path.
        /// </summary>
        public IRestResponse UpdateCallGenQueue(string vn, string roomCode, string templateServiceId, string serviceName, string id)
        {
            return classApi.Post("api/LabQueueCallUpdateCallGenQueue", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, TemplateServiceId = templateServiceId, ServiceName = serviceName, Id = id }));
        }

        public IRestResponse UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            return classApi.Post("api/LabQueueCallUpdateCallQueue", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, ServiceName = serviceName }));
        }
    }
}
