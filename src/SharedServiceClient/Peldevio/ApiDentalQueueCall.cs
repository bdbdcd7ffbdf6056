/*
 * Asks the server, over POST, to call a dental patient by visit number to a dental room under a
 * service name. The raw response is returned.
 */
using Newtonsoft.Json;
using RestSharp;

namespace SharedServiceClient.Peldevio
{
    public class ApiDentalQueueCall
    {
        ClassApi classApi = new ClassApi();

        public IRestResponse PostCallQueueDentalDiag(string vn, string roomDentalId, string serviceName)
        {
            return classApi.Post("api/DentalQueueCallPostCallQueueDentalDiag", JsonConvert.SerializeObject(new { Vn = vn, RoomDentalId = roomDentalId, ServiceName = serviceName }));
        }
    }
}
