/*
 * Ends or forwards one visit, as a dialog that DentalQueueSc fills in and shows. The opener sets
 * Vn and RoomCode after construction and fills RoomDentalCbo, and both buttons check those fields
 * before any server call. Finishing asks for a Yes confirmation and then sets the visit's status
 * in the room to "3". Forwarding posts the visit with the selected entry's Tag to the dental queue
 * API. Either action closes the dialog on success and shows the server reply otherwise.
 */
using SharedServiceClient.Peldevio;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for DentalSendQueue.xaml
    /// </summary>
    public partial class DentalSendQueue : Window
    {
        /// <summary>
        /// Public fields assigned by the opener after the constructor runs. They stay null until
        /// then, which the checks in both handlers catch.
        /// </summary>
        public string Vn;
        public string RoomCode;
        ApiDentalQueue apiDentalQueue = new ApiDentalQueue();

        public DentalSendQueue()
        {
            InitializeComponent();
        }

        private void UpdateSuccessBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(RoomCode))
                {
                    MessageBox.Show("ไม่พบ ห้อง");
                }
                else if (string.IsNullOrEmpty(Vn))
                {
                    MessageBox.Show("ไม่พบ Vn");
                }
                else
                {
                    MessageBoxResult result = MessageBox.Show("Are you sure?", "กรุณายืนยันอีกครั้ง", MessageBoxButton.YesNo);
                    // Any answer other than Yes leaves the visit unchanged and keeps the dialog
                    // open.
                    if (result == MessageBoxResult.Yes)
                    {
                        //update status waits_id = 3 สำเร็จ
                        SharedServiceClient.Peldevio.ApiOpdQueue apiOpdQueue = new SharedServiceClient.Peldevio.ApiOpdQueue();
                        var response = apiOpdQueue.UpdateStatusId(Vn, RoomCode, "3");
                        if (response.IsSuccessful)
                        {
                            this.Close();
                        }
                        else
                        {
                            MessageBox.Show(response.Content.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void ConfirmBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(RoomCode))
                {
                    MessageBox.Show("ไม่พบ ห้อง");
                }
                else if (string.IsNullOrEmpty(Vn))
                {
                    MessageBox.Show("ไม่พบ Vn");
                }
                else if (RoomDentalCbo.SelectedIndex > 0)
                {
                    string menuChildId = ((ComboBoxItem)RoomDentalCbo.SelectedItem).Tag.ToString();
                    var response = apiDentalQueue.PostInsertDentalQueue(Vn, menuChildId, RoomCode);
                    if (response.IsSuccessful)
                    {
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show(response.StatusDescription);
                    }
                }
                else
                {
                    MessageBox.Show("กรุณาเลือกห้อง");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
