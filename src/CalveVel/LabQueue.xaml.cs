/*
 * Lab service-point screen built on QueueWindow. Lab rooms fill the room list, while the queue
 * list, lookups and status updates go to the lab queue services without a room. Only a call passes
 * roomCode, together with the chosen service point. The barcode button hands the room code and
 * service point to the scan window and closes this one.
 */
using CalveVel.Peldevio;
using RestSharp;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;

namespace CalveVel
{
    /// <summary>Interaction logic for LabQueue.xaml</summary>
    public partial class LabQueue : QueueWindow
    {
        private ApiLabQueue apiLabQueue = new ApiLabQueue();

        protected override void LoadRoomCbo()
        {
            new Room().LoadRoomLabCbo(RoomCbo);
        }

        protected override void LoadQueueItems()
        {
            // The lab queue is one list for all rooms; the room is where a call sends the patient.
            foreach (SharedLabQueue item in apiLabQueue.GetLabQueuesWait())
            {
                // Each row carries its colour code, which AddQueueItem maps to a text colour.
                AddQueueItem(item.Vn, item.Hn, item.QueueType + " " + item.Fullname, item.ColorCode, item.StatusId);
            }
        }

        protected override string GetVnByHnOrQueue(string search, bool useHn)
        {
            return apiLabQueue.GetLabQueueByHnOrQueue(search, useHn).Vn;
        }

        protected override string GetStatusIdByVn(string vn)
        {
            return apiLabQueue.GetLabQueueByVn(vn).StatusId;
        }

        protected override IRestResponse UpdateCallQueue(string vn, string servicePointName)
        {
            // roomCode is the room chosen here; QueueWindow checks that a service point is chosen
            // before this runs.
            return new ApiLabQueueCall().UpdateCallQueue(vn, roomCode, servicePointName);
        }

        protected override IRestResponse UpdateStatusId(string vn, string statusId)
        {
            // Status changes send only the Vn and the new status, with no room.
            return apiLabQueue.UpdateStatusId(vn, statusId);
        }

        private void OpenCallScanBarcodeLabBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The scan window is built only when a room and service point are chosen; this screen
            // then closes.
            OpenWindow(() =>
            {
                ScanBarcodeLab scanBarcodeLab = new ScanBarcodeLab();
                scanBarcodeLab.ServicePoint.Text = " จุดบริการ : " + RoomCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                // ScanBarcodeLab reads the room code from RoomServiceCbo.
                scanBarcodeLab.RoomServiceCbo.Text = roomCode;
                scanBarcodeLab.ServicePointCbo.Text = ServicePointCbo.Text;
                return scanBarcodeLab;
            });
        }
    }
}
