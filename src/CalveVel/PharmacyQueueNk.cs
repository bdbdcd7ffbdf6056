using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Collections.Generic;

namespace CalveVel
{
    /// <summary>SelectQueue's pharmacy screen for PharmacySystem 13: PharmacyQueue listing the room's queues through the NK list.</summary>
    public class PharmacyQueueNk : PharmacyQueue
    {
        protected override List<SharedPharmacyQueue> GetPharmacyQueues(ApiPharmacyQueue api)
        {
            return api.GetPharmacyQueuesNkByRoomCode(roomCode);
        }
    }
}
