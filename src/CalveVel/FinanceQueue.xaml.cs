/*
 * Finance service-point screen built on QueueWindow. It fills the room list with finance rooms and
 * lists the waiting queues of the chosen room. Lookups, calls and status changes go to the finance
 * queue services, with the current roomCode where a room is needed. Its two buttons leave this
 * screen for the call-history or barcode-scan window, handing over the room and service point
 * chosen here.
 */
using CalveVel.Peldevio;
using RestSharp;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;

namespace CalveVel
{
    /// <summary>Interaction logic for FinanceQueue.xaml</summary>
    public partial class FinanceQueue : QueueWindow
    {
        /// <summary>
        /// One client serves the list, the lookups and the status updates; each call goes through a
        /// new ApiFinanceQueueCall instead.
        /// </summary>
        private ApiFinanceQueue apiFinanceQueue = new ApiFinanceQueue();

        protected override void LoadRoomCbo()
        {
            new Room().LoadRoomFinanceCbo(RoomCbo);
        }

        protected override void LoadQueueItems()
        {
            // Only the queues of roomCode are listed; LoadListQueue calls this only once roomCode
            // is set.
            foreach (SharedFinanceQueue item in apiFinanceQueue.GetFinanceQueuesWaitAppByRoom(roomCode))
            {
                // No colour code is passed, so finance rows keep the default text colour.
                AddQueueItem(item.Vn, item.Hn, item.QueueType + " " + item.Fullname, null, item.StatusId);
            }
        }

        protected override string GetVnByHnOrQueue(string search, bool useHn)
        {
            return apiFinanceQueue.GetFinanceQueueByHnOrQueue(search, useHn).Vn;
        }

        protected override string GetStatusIdByVn(string vn)
        {
            return apiFinanceQueue.GetFinanceQueueByVn(vn).StatusId;
        }

        protected override IRestResponse UpdateCallQueue(string vn, string servicePointName)
        {
            return new ApiFinanceQueueCall().UpdateCallQueue(vn, roomCode, servicePointName);
        }

        protected override IRestResponse UpdateStatusId(string vn, string statusId)
        {
            return apiFinanceQueue.UpdateStatusId(vn, statusId);
        }

        private void OpenCallHisBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // OpenWindow runs this factory only when a room and service point are chosen, then
            // closes this screen.
            OpenWindow(() =>
            {
                FinanceCallHis financeCallHis = new FinanceCallHis();
                financeCallHis.ServicePointDetailTxtb.Text = "จุดบริการ " + RoomCbo.Text + " ช่อง " + ServicePointCbo.Text;
                financeCallHis.RoomCode = roomCode;
                financeCallHis.ServicePointName = ServicePointCbo.Text;
                // The history window receives the room code, service point and system queue text
                // from this screen.
                financeCallHis.SystemQueue = SystemQueueTxtb.Text;
                return financeCallHis;
            });
        }

        private void OpenCallScanBarcodeFiBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenWindow(() =>
            {
                ScanBarcodeFi scanBarcodeFi = new ScanBarcodeFi();
                scanBarcodeFi.ServicePoint.Text = " จุดบริการ : " + RoomCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                // ScanBarcodeFi reads the room code from RoomServiceCbo.
                scanBarcodeFi.RoomServiceCbo.Text = roomCode;
                scanBarcodeFi.ServicePointCbo.Text = ServicePointCbo.Text;
                return scanBarcodeFi;
            });
        }
    }
}
