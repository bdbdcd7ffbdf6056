/*
 * Pharmacy service-point screen built on QueueWindow. Pharmacy rooms fill the room list, and the
 * chosen roomCode scopes the queue list, the HN-or-queue lookup and each call. The list comes
 * through the virtual GetPharmacyQueues, which derived screens override to read other lists while
 * keeping the same lookups and updates. The barcode button hands the room and service point to the
 * scan window.
 */
using CalveVel.Peldevio;
using RestSharp;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Collections.Generic;

namespace CalveVel
{
    /// <summary>Interaction logic for PharmacyQueue.xaml</summary>
    public partial class PharmacyQueue : QueueWindow
    {
        /// <summary>
        /// Created once per window and passed to GetPharmacyQueues, so overrides use the same
        /// client.
        /// </summary>
        private ApiPharmacyQueue apiPharmacyQueue = new ApiPharmacyQueue();

        protected override void LoadRoomCbo()
        {
            new Room().LoadRoomPharmacyCbo(RoomCbo);
        }

        protected override void LoadQueueItems()
        {
            foreach (SharedPharmacyQueue item in GetPharmacyQueues(apiPharmacyQueue))
            {
                AddQueueItem(item.Vn, item.Hn, item.QueueType + " " + item.Fullname, item.ColorCode, item.StatusId);
            }
        }

        // The room's queues; PharmacyQueueNk and PharmacyTelbeTia list them through their own calls.
        protected virtual List<SharedPharmacyQueue> GetPharmacyQueues(ApiPharmacyQueue api)
        {
            return api.GetPharmacyQueuesByRoomCode(roomCode);
        }

        protected override string GetVnByHnOrQueue(string search, bool useHn)
        {
            // Unlike the status lookup below, this search is limited to the chosen room.
            return apiPharmacyQueue.GetPharmacyQueueByHnOrQueue(search, useHn, roomCode).Vn;
        }

        protected override string GetStatusIdByVn(string vn)
        {
            return apiPharmacyQueue.GetPharmacyQueueByVn(vn).StatusId;
        }

        protected override IRestResponse UpdateCallQueue(string vn, string servicePointName)
        {
            return new ApiPharmacyQueueCall().UpdateCallQueue(vn, roomCode, servicePointName);
        }

        protected override IRestResponse UpdateStatusId(string vn, string statusId)
        {
            // Status changes send only the Vn and the new status; the room is not passed.
            return apiPharmacyQueue.UpdateStatusId(vn, statusId);
        }

        private void OpenCallScanBarcodePharmacyBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The scan window is built only once a room and service point are chosen; this screen
            // then closes.
            OpenWindow(() =>
            {
                ScanBarcodePharmacy scanBarcodePharmacy = new ScanBarcodePharmacy();
                scanBarcodePharmacy.ServicePoint.Text = " จุดบริการ : " + RoomCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                // ScanBarcodePharmacy calls with the room code in RoomServiceCbo and searches within RoomCode.
                scanBarcodePharmacy.RoomServiceCbo.Text = roomCode;
                scanBarcodePharmacy.RoomCode = roomCode;
                scanBarcodePharmacy.ServicePointCbo.Text = ServicePointCbo.Text;
                return scanBarcodePharmacy;
            });
        }
    }
}
