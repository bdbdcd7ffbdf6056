/*
 * Lets the operator choose which queue system this computer serves and opens the matching window.
 * The constructor first checks the server connection. Only on success does it fill SystemQueueCbo
 * from the server's system list and preselect the system already registered for this machine.
 * ConfirmBtn_Click stores the chosen system id for this computer through ApiClientService. It then
 * switches on that id to open one of the queue windows, hands it the chosen display text, and
 * closes this selection window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Management;
using CalveVel.Peldevio;
using System.IO.Pipes;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for SelectQueue.xaml
    /// </summary>
    public partial class SelectQueue : System.Windows.Window
    {
        SharedClass.SharedConnectData conn = new SharedClass.SharedConnectData();
        private Peldevio.SystemSetting systemSetting = new Peldevio.SystemSetting();
        public SelectQueue()
        {
            InitializeComponent();
            try
            {
                SharedServiceClient.Peldevio.ApiCheckConnect api = new SharedServiceClient.Peldevio.ApiCheckConnect();
                SharedClass.MivoLio.SharedDataCheckConnect sharedDataCheckConnect = api.GetSharedDataCheckConnect();
                // On failure the server's message is shown, or a fixed one when it sent none, and
                // the combo box is not filled.
                if (sharedDataCheckConnect.Status)
                {
                    this.LoadSystemQueueCbo();
                    // Only the part before the first dot is used, so a machine name like
                    // "WS01.ward.local" is looked up as "WS01".
                    string[] ComputerName = System.Environment.MachineName.Split('.');
                    SharedServiceClient.Peldevio.ApiClientService apiClientService = new SharedServiceClient.Peldevio.ApiClientService();
                    SharedClass.MivoLio.SharedClientService sharedClientService = apiClientService.GetClientServiceByComputerName(ComputerName[0].ToString());
                    // An empty ComputerName means this machine has no registration, and nothing is
                    // preselected.
                    if (!string.IsNullOrEmpty(sharedClientService.ComputerName))
                    {
                        SystemQueueCbo.Text = sharedClientService.SystemName;
                    }
                }
                else if (string.IsNullOrEmpty(sharedDataCheckConnect.Message))
                {
                    MessageBox.Show("ไม่สามารถติดต่อ SERVER ได้");
                }
                else
                {
                    MessageBox.Show(sharedDataCheckConnect.Message);
                }

                
            }
            catch (Exception ex)
            {
                // Errors from the connection check, the list load and the lookup all land here;
                // the error is logged and shown.
                conn.WriteLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }

        }


        protected void LoadSystemQueueCbo()
        {
            // Index 0 always holds the placeholder, so real systems start at 1 and
            // ConfirmBtn_Click treats SelectedIndex 0 as no choice.
            SystemQueueCbo.Items.Clear();
            int index = 1;
            SystemQueueCbo.Items.Insert(0, "กรุณาเลือก");
            try
            {
                SharedServiceClient.His.ApiOpdConfig apiOpdConfig = new SharedServiceClient.His.ApiOpdConfig();
                apiOpdConfig.OpdConfigGetHospital();
                SharedServiceClient.Peldevio.ApiSystemSetting apiSystemSetting = new SharedServiceClient.Peldevio.ApiSystemSetting();
                string opd_service_point = apiSystemSetting.GetStatus("opd_service_point");
                SharedServiceClient.Peldevio.ApiSystemQueuesAll apiSystemQueuesAll = new SharedServiceClient.Peldevio.ApiSystemQueuesAll();
                foreach (var item in apiSystemQueuesAll.GetSharedSystemQueuesAll())
                {
                    ComboBoxItem itmsys = new ComboBoxItem();
                    // Tag holds the SystemQueueId that ConfirmBtn_Click switches on; Content is
                    // the name shown and passed on to the next window.
                    itmsys.Tag = item.SystemQueueId;
                    itmsys.Content = item.SystemName;
                     // System id "10" is listed only when pharmacy_system_id is "9"; every other
                     // id fails the first test, passes the second, and is listed.
                     if (apiSystemSetting.GetList("pharmacy_system_id") == "9" && item.SystemQueueId == "10")
                    {
                        SystemQueueCbo.Items.Insert(index, itmsys);
                        index++;
                        
                    }
                     else if ((item.SystemQueueId != "10") || (item.SystemQueueId == "11" && opd_service_point == "1"))
                    {
                        SystemQueueCbo.Items.Insert(index, itmsys);
                        index++;
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors here are shown but not logged; systems added before the failure stay in
                // the list.
                MessageBox.Show(ex.Message);
            }
        }

        private void ConfirmBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SystemQueueCbo.SelectedIndex > 0)
            {
                ComboBoxItem itemSelect = (ComboBoxItem)SystemQueueCbo.SelectedItem;
                string currentTag = itemSelect.Tag.ToString();
                string currentTxt = itemSelect.Content.ToString();

                SharedServiceClient.Peldevio.ApiClientService apiClientService = new SharedServiceClient.Peldevio.ApiClientService();
                // The selection is saved before the switch, so it is stored even for an id with no
                // case below.
                apiClientService.UpdateServiceQueueId(ClassTod.ComputerName,currentTag);
                // Each case shows the new window before closing this one, so a window stays open
                // throughout; with WPF's default OnLastWindowClose shutdown mode, closing first
                // could end the application.
                switch (currentTag)
                {
                    case "1":
                        OpdQueue opdQueue = new OpdQueue();
                        opdQueue.SystemQueueTxtb.Text = currentTxt;

                        opdQueue.Show();
                        this.Close();
                        break;
                    case "2":
                        ErQueue erQueue = new ErQueue();
                        erQueue.SystemQueueTxtb.Text = currentTxt;
                        erQueue.Show();
                        this.Close();
                        break;
                    case "3":
                        LabQueue labQueue = new LabQueue();
                        labQueue.SystemQueueTxtb.Text = currentTxt;
                        labQueue.Show();
                        this.Close();
                        break;
                    case "4":
                        XrayQueue xrayQueue = new XrayQueue();
                        xrayQueue.SystemQueueTxtb.Text = currentTxt;
                        xrayQueue.Show();
                        this.Close();
                        break;
                    case "5":
                        FinanceQueue financeQueue = new FinanceQueue();
                        financeQueue.SystemQueueTxtb.Text = currentTxt;
                        financeQueue.Show();
                        this.Close();
                        break;
                    case "6":
                        // PharmacySystem picks the pharmacy window. The hospital-code test must
                        // stay ahead of the plain "14" test, because that branch would otherwise
                        // take every "14" case. Any other setting falls back to PharmacyQueue.
                        if (systemSetting.PharmacySystem == "13")
                        {
                            PharmacyQueueNk pharmacyQueueNk = new PharmacyQueueNk();
                            pharmacyQueueNk.SystemQueueTxtb.Text = currentTxt;
                            pharmacyQueueNk.Show();
                            this.Close();
                        }
                        else if (systemSetting.PharmacySystem == "14" && conn.HospitalCode == "10823")
                        {
                            PharmacyPeltenex pharmacyPeltenex = new PharmacyPeltenex();
                            pharmacyPeltenex.SystemQueueTxtb.Text = currentTxt;
                            pharmacyPeltenex.Show();
                            this.Close();
                        }
                        else if (systemSetting.PharmacySystem == "14")
                        {
                            PharmacyTelbeTia pharmacyTelbeTia = new PharmacyTelbeTia();
                            pharmacyTelbeTia.SystemQueueTxtb.Text = currentTxt;
                            pharmacyTelbeTia.Show();
                            this.Close();
                        }
                        else
                        {
                            PharmacyQueue pharmacyQueue = new PharmacyQueue();
                            pharmacyQueue.SystemQueueTxtb.Text = currentTxt;
                            pharmacyQueue.Show();
                            this.Close();
                        }
                        break;
                    case "7":
                        DentalQueueSc dentalQueueSc = new DentalQueueSc();
                        dentalQueueSc.SystemQueueTxtb.Text = currentTxt;
                        dentalQueueSc.Show();
                        this.Close();
                        break;
                    case "8":
                        DentalQueueDiag dentalQueueDx = new DentalQueueDiag();
                        dentalQueueDx.SystemQueueTxtb.Text = currentTxt;
                        dentalQueueDx.Show();
                        this.Close();
                        break;
                    case "9":
                        OtherQueueForm otherQueueForm = new OtherQueueForm();
                        otherQueueForm.SystemQueueTxtb.Text = currentTxt;
                        otherQueueForm.Show();
                        this.Close();
                        break;
                    case "10":
                        // This window receives the text in ServicePointDetailTxtb instead of
                        // SystemQueueTxtb.
                        PharmacyCallPridafen pharmacyCallPridafen = new PharmacyCallPridafen();

                         
                        pharmacyCallPridafen.ServicePointDetailTxtb.Text = currentTxt;
                        pharmacyCallPridafen.Show();
                        this.Close();

                        break;
                    case "11":
                        PageOpdDiag pageOpdDiag = new PageOpdDiag();

                        pageOpdDiag.SystemQueueTxtb.Text = currentTxt;
                        pageOpdDiag.Show();
                        this.Close();
                        break;
                    case "12":
                        LabGenQueue labGenQueue = new LabGenQueue();
                        labGenQueue.SystemQueueTxtb.Text = currentTxt;
                        labGenQueue.Show();
                        this.Close();
                        break;
                    case "13":
                        XrayGenQueue xrayGenQueue = new XrayGenQueue();
                        xrayGenQueue.SystemQueueTxtb.Text = currentTxt;
                        xrayGenQueue.Show();
                        this.Close();
                        break;
                    case "14":
                        PharmacyGenQueue pharmacyGenQueue = new PharmacyGenQueue();
                        pharmacyGenQueue.SystemQueueTxtb.Text = currentTxt;
                        pharmacyGenQueue.Show();
                        this.Close();
                        break;

                    // Unknown ids open nothing, and this window stays open.
                    default:
                        break;
                }
            }
            else
            {
                MessageBox.Show("กรุณาเลือกระบบคิว");
            }
        }

    }
}
