/*
 * Posts an OPD queue call as a JSON body of Vn, RoomCode, TemplateServiceId and ServiceName
 * through ClassApi, and returns the RestSharp response.
 */
using Newtonsoft.Json;
using RestSharp;

namespace SharedServiceClient.Peldevio
{
    public class ApiOpdQueueCall
    {
        ClassApi classApi = new ClassApi();

        public IRestResponse UpdateCallQueue(string vn, string roomCode, string templateServiceId, string serviceName)
        {
            return classApi.Post("api/OpdQueueCallUpdateCallQueue", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, TemplateServiceId = templateServiceId, ServiceName = serviceName }));
        }
    }
}
