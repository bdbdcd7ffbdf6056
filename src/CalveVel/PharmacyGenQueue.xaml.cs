using CalveVel.Peldevio;
using RestSharp;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CalveVel
{
    /// <summary>Interaction logic for PharmacyGenQueue.xaml</summary>
    public partial class PharmacyGenQueue : QueueWindow
    {
        private ApiPharmacyQueue apiPharmacyQueue = new ApiPharmacyQueue();

        protected override void LoadRoomCbo()
        {
            new Room().LoadRoomPharmacyCbo(RoomCbo);
        }

        protected override void ClearRoomTypes()
        {
            ServiceTypeCbo.Items.Clear();
        }

        protected override void LoadRoomTypes()
        {
            // The types are the room's priority categories, the category each gen queue is given.
            ServiceTypeCbo.Items.Add("กรุณาเลือก");
            ApiPriorityRx apiPriorityRx = new ApiPriorityRx();
            foreach (SharedPriorityRx priorityRx in apiPriorityRx.GetPriorityRxByPharmacyRoomCode(roomCode))
            {
                ServiceTypeCbo.Items.Add(priorityRx.CategoryName);
            }
            ServiceTypeCbo.SelectedIndex = 0;
        }

        private void ServiceTypeCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadListQueue();
        }

        protected override void LoadQueueItems()
        {
            // Text in the search box also filters the list, as in the lab and x-ray gen-queue screens.
            foreach (SharedPharmacyQueue item in apiPharmacyQueue.GetPharmacyGenQueuesByRoomCode(roomCode, SearchPtTxtb.Text))
            {
                // Index 0 of ServiceTypeCbo is the placeholder and shows every type.
                if (ServiceTypeCbo.SelectedIndex > 0 && item.CategoryName != ServiceTypeCbo.SelectedItem.ToString())
                {
                    continue;
                }
                AddQueueItem(item.Vn, item.Hn, item.QueueType + " " + item.Fullname, null, item.StatusId);
            }
        }

        // Vn of the gen queue typed in SearchPtTxtb (an HN or a queue number).
        protected override string GetVnByHnOrQueue(string search, bool useHn)
        {
            return apiPharmacyQueue.GetPharmacyGenQueueByHnOrQueue(search, useHn).Vn;
        }

        protected override string GetStatusIdByVn(string vn)
        {
            return apiPharmacyQueue.GetPharmacyGenQueueByVn(vn).StatusId;
        }

        protected override IRestResponse UpdateCallQueue(string vn, string servicePointName)
        {
            return new ApiPharmacyQueueCall().UpdateCallGenQueue(vn, roomCode, servicePointName);
        }

        protected override IRestResponse UpdateStatusId(string vn, string statusId)
        {
            return apiPharmacyQueue.UpdateStatusIdGenq(vn, statusId);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadListQueue();
        }

        protected override void SearchPtTxtb_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadListQueue();
            }
        }
    }
}
