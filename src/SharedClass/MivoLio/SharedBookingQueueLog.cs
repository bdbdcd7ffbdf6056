/*
 * Holds a SharedConnectData instance and declares no other members.
 */
namespace SharedClass.MivoLio
{
    public class SharedBookingQueueLog
    {
        SharedConnectData conn = new SharedConnectData();
    }
}
