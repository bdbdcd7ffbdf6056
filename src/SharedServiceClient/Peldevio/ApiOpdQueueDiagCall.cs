/*
 * Posts diagnosis-room queue calls, either for one visit by Vn or for the next queue of a room by
 * RoomDiagId. Both methods drop the response that ClassApi returns, so callers get no status.
 */
using Newtonsoft.Json;

namespace SharedServiceClient.Peldevio
{
    public class ApiOpdQueueDiagCall
    {
        ClassApi classApi = new ClassApi();

        public void PostOpdQueueDiagCallCallQueue(string vn)
        {
            classApi.Post("api/OpdQueueDiagCallPostOpdQueueDiagCallCallQueue", JsonConvert.SerializeObject(new { Vn = vn }));
        }

        public void PostOpdQueueDiagCallCallQueueNext(string roomDiagId)
        {
            classApi.Post("api/OpdQueueDiagCallPostOpdQueueDiagCallCallQueueNext", JsonConvert.SerializeObject(new { RoomDiagId = roomDiagId }));
        }
    }
}
