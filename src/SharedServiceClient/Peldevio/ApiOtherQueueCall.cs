/*
 * Posts calls for the other queues through ClassApi: one for a given queue number in a room, and
 * one that names only the room. Each sends the service name and returns the RestSharp response.
 */
using Newtonsoft.Json;
using RestSharp;

namespace SharedServiceClient.Peldevio
{
    public class ApiOtherQueueCall
    {
        ClassApi classApi = new ClassApi();

        public IRestResponse PostOtherQueueCallInsert(string roomCode, string qnumber, string serviceName)
        {
            return classApi.Post("api/OtherQueueCallPostOtherQueueCallInsert", JsonConvert.SerializeObject(new { RoomCode = roomCode, Qnumber = qnumber, ServiceName = serviceName }));
        }

        public IRestResponse PostOtherQueueCallQueueNext(string roomCode, string serviceName)
        {
            return classApi.Post("api/OtherQueueCallPostOtherQueueCallQueueNext", JsonConvert.SerializeObject(new { RoomCode = roomCode, ServiceName = serviceName }));
        }
    }
}
