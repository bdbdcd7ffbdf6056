/*
 * Posts an ER queue call for a visit in a room with a service name, returning the raw response.
 */
using Newtonsoft.Json;
using RestSharp;

namespace SharedServiceClient.Peldevio
{
    public class ApiErQueueCall
    {
        ClassApi classApi = new ClassApi();

        public IRestResponse UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            return classApi.Post("api/ErQueueCallUpdateCallQueue", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, ServiceName = serviceName }));
        }
    }
}
