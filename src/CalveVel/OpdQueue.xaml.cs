/*
 * OPD service-point screen built on QueueWindow that works by template service rather than by
 * room. The chosen template service decides which service points, rooms and categories are
 * offered. Its id, kept in the inherited roomCode, scopes every list and lookup request. Calls and
 * status updates first fetch the queue by Vn and template service, then send the room stored on
 * that queue. The chosen template service is saved per computer and restored when the screen
 * opens.
 */
using CalveVel.Peldevio;
using RestSharp;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>Interaction logic for OpdQueue.xaml</summary>
    public partial class OpdQueue : QueueWindow
    {
        private ApiOpdQueue apiOpdQueue = new ApiOpdQueue();

        // The OPD screen works by template service where the others work by room.
        private string templateServiceId { get => roomCode; set => roomCode = value; }

        protected override void LoadRoomCbo()
        {
            // Only the template services are filled here; RoomCbo and CategoryCbo stay empty until
            // one is chosen.
            new TemplateService().LoadTemplateServiceCbo(TemplateServiceCbo);
        }

        protected override void RestoreRoom(SharedClientService data)
        {
            // A saved TemplateServiceId decides whether to restore; the list is matched by
            // TemplateName, and ServiceName selects the service point.
            if (!string.IsNullOrEmpty(data.TemplateServiceId))
            {
                SelectRoom(TemplateServiceCbo, data.TemplateName, data.ServiceName);
            }
        }

        private void TemplateServiceCbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Cleared first, so if the lookup below throws, no stale id keeps scoping the
                // list.
                templateServiceId = "";
                // Index 0 is the placeholder; picking it empties the dependent lists.
                if (TemplateServiceCbo.SelectedIndex > 0)
                {
                    ApiTemplateService apiTemplateService = new ApiTemplateService();
                    templateServiceId = apiTemplateService.GetTemplateServiceByTemplateName(TemplateServiceCbo.SelectedItem.ToString()).TemplateServiceId;
                    // Saved against this computer's name, so RestoreRoom can bring the choice back
                    // next time.
                    apiClientService.UpdateTemplateServiceId(ClassTod.ComputerName, templateServiceId);

                    TemplateServiceBtn templateServiceBtn = new TemplateServiceBtn();
                    templateServiceBtn.LoadTemplateServiceBtnCbo(ServicePointCbo, templateServiceId);
                    TemplateServiceRoom templateServiceRoom = new TemplateServiceRoom();
                    templateServiceRoom.LoadTemplateServiceRoomsCbo(RoomCbo, templateServiceId);
                    templateServiceRoom.LoadTemplateServiceRoomCbo(CategoryCbo, templateServiceId);
                }
                else
                {
                    ServicePointCbo.Items.Clear();
                    RoomCbo.Items.Clear();
                    CategoryCbo.Items.Clear();
                }
                // Runs on both branches; with an empty id the list is only cleared.
                LoadListQueue();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// SlotChk's state is sent as the text of a bool: "True" when checked, and "False"
        /// otherwise, including when its state is unset.
        /// </summary>
        protected override void LoadQueueItems()
        {
            // RoomCbo and CategoryCbo narrow the list; their placeholder "กรุณาเลือก" means all.
            foreach (SharedOpdQueue item in apiOpdQueue.GetSharedOpdQueuesWait(templateServiceId, (SlotChk.IsChecked == true).ToString(), CategoryCbo.Text, RoomCbo.Text))
            {
                AddQueueItem(item.Vn, item.Hn, item.QueueType + " " + item.Fullname, item.ColorCode, item.StatusId);
            }
        }

        protected override string GetVnByHnOrQueue(string search, bool useHn)
        {
            return apiOpdQueue.GetSharedOpdQueueByHnOrQueueAndTemplateServiceId(search, templateServiceId, useHn).Vn;
        }

        protected override string GetStatusIdByVn(string vn)
        {
            return apiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId).StatusId;
        }

        protected override IRestResponse UpdateCallQueue(string vn, string servicePointName)
        {
            // The call is sent with the room recorded on the queue itself, not a room chosen in
            // this window.
            SharedOpdQueue item = apiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
            return new ApiOpdQueueCall().UpdateCallQueue(item.Vn, item.RoomCode, templateServiceId, servicePointName);
        }

        protected override IRestResponse UpdateStatusId(string vn, string statusId)
        {
            // As with a call, the room comes from the queue found by Vn within this template
            // service.
            SharedOpdQueue item = apiOpdQueue.GetSharedOpdQueueByVnAndTemplateServiceId(vn, templateServiceId);
            return apiOpdQueue.UpdateStatusId(item.Vn, item.RoomCode, statusId);
        }

        private void OpenCallHisBtn_Click(object sender, RoutedEventArgs e)
        {
            // OpdCallHis receives the template service id where the other screens pass a room
            // code.
            OpenWindow(() =>
            {
                OpdCallHis opdCallHis = new OpdCallHis();
                opdCallHis.ServicePointDetailTxtb.Text = "จุดบริการ " + TemplateServiceCbo.Text + " ช่อง " + ServicePointCbo.Text;
                opdCallHis.templateServiceId = templateServiceId;
                opdCallHis.servicePointName = ServicePointCbo.Text;
                opdCallHis.systemQueue = SystemQueueTxtb.Text;
                return opdCallHis;
            });
        }

        private void OpenCallScanBarcodeOpdBtn_Click(object sender, RoutedEventArgs e)
        {
            // Built only once a template service and service point are chosen; this screen then
            // closes.
            OpenWindow(() =>
            {
                ScanBarcodeOpd scanBarcodeOpd = new ScanBarcodeOpd();
                scanBarcodeOpd.ServicePoint.Text = " จุดบริการ : " + TemplateServiceCbo.Text + " ช่อง : " + ServicePointCbo.Text;
                // ScanBarcodeOpd reads the template service id from TemplateServiceCbo.
                scanBarcodeOpd.TemplateServiceCbo.Text = templateServiceId;
                scanBarcodeOpd.ServicePointCbo.Text = ServicePointCbo.Text;
                return scanBarcodeOpd;
            });
        }
    }
}
