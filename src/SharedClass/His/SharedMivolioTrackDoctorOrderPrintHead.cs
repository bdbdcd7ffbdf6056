/*
 * Holds a single connection helper field and exposes no other members.
 */
namespace SharedClass.His
{
    public class SharedMivolioTrackDoctorOrderPrintHead
    {
        private SharedConnectData conn = new SharedConnectData();
    }
}
