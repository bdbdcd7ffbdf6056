/*
 * Carries a queue type and a room name as plain settable strings, with no logic.
 */
namespace SharedClass.MivoLio
{
    public class SharedDataPrintSlip
    {
        private string queueType;
        private string roomName;

        public string QueueType { get => queueType; set => queueType = value; }
        public string RoomName { get => roomName; set => roomName = value; }
    }
}
