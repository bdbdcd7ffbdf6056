using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Collections.Generic;

namespace CalveVel
{
    /// <summary>SelectQueue's pharmacy screen for PharmacySystem 14 at other hospitals: PharmacyQueue listing the room's queues through the TelbeTia list.</summary>
    public class PharmacyTelbeTia : PharmacyQueue
    {
        protected override List<SharedPharmacyQueue> GetPharmacyQueues(ApiPharmacyQueue api)
        {
            return api.GetPharmacyQueuesTelbeTiaByRoomCode(roomCode);
        }
    }
}
