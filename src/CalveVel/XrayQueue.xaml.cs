/*
 * X-ray service-point screen built on QueueWindow. X-ray rooms fill the room list, while the queue
 * list, lookups and status updates go to the x-ray queue services without a room. Only a call
 * passes roomCode, together with the chosen service point. The barcode button hands the room code
 * and service point to the scan window and closes this one.
 */
using CalveVel.Peldevio;
using RestSharp;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;

namespace CalveVel
{
    /// <summary>Interaction logic for XrayQueue.xaml</summary>
    public partial class XrayQueue : QueueWindow
    {
        private ApiXrayQueue apiXrayQueue = new ApiXrayQueue();

        protected override void LoadRoomCbo()
        {
            new Room().LoadRoomXrayCbo(RoomCbo);
        }

        protected override void LoadQueueItems()
        {
            // The x-ray queue is one list for all rooms; the room is where a call sends the patient.
            foreach (SharedXrayQueue item in apiXrayQueue.GetXrayQueuesWait())
            {
                // Each row carries its colour code, which AddQueueItem maps to a text colour.
                AddQueueItem(item.Vn, item.Hn, item.QueueType + " " + item.Fullname, item.ColorCode, item.StatusId);
            }
        }

        protected override string GetVnByHnOrQueue(string search, bool useHn)
        {
            return apiXrayQueue.GetXrayQueueByHnOrQueue(search, useHn).Vn;
        }

        protected override string GetStatusIdByVn(string vn)
        {
            return apiXrayQueue.GetXrayQueueByVn(vn).StatusId;
        }

        protected override IRestResponse UpdateCallQueue(string vn, string servicePointName)
        {
            // roomCode is the room chosen here; QueueWindow checks that a service point is chosen
            // before this runs.
            return new ApiXrayQueueCall().UpdateCallQueue(vn, roomCode, servicePointName);
        }

        protected override IRestResponse UpdateStatusId(string vn, string statusId)
        {
            // Status changes send only the Vn and the new status, with no room.
            return apiXrayQueue.UpdateStatusId(vn, statusId);
        }

        private void OpenCallScanBarcodeXrayBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The scan window is built only when a room and service point are chosen; this screen
            // then closes.
            OpenWindow(() =>
            {
                ScanBarcodeXray scanBarcodeXray = new ScanBarcodeXray();
                scanBarcodeXray.ServicePoint.Text = " จุดบริการ : " + RoomCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                // ScanBarcodeXray reads the room code from RoomServiceCbo.
                scanBarcodeXray.RoomServiceCbo.Text = roomCode;
                scanBarcodeXray.ServicePointCbo.Text = ServicePointCbo.Text;
                return scanBarcodeXray;
            });
        }
    }
}
