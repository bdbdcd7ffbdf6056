/*
 * Posts a finance queue call for a visit in a room with a service name. The raw response is
 * returned.
 */
using Newtonsoft.Json;
using RestSharp;

namespace SharedServiceClient.Peldevio
{
    public class ApiFinanceQueueCall
    {
        ClassApi classApi = new ClassApi();

        public IRestResponse UpdateCallQueue(string vn, string roomCode, string serviceName)
        {
            return classApi.Post("api/FinanceQueueCallUpdateCallQueue", JsonConvert.SerializeObject(new { Vn = vn, RoomCode = roomCode, ServiceName = serviceName }));
        }
    }
}
