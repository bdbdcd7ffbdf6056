/*
 * Loads dental room entries into a combo box through an ApiRoomDental client held in a field,
 * either filtered by room code or unfiltered. Both methods overwrite the shared sharedRoomDentals
 * list with their latest fetch, so it reflects only whichever method ran last.
 */
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CalveVel.Peldevio
{
    class RoomDental
    {
        private ApiRoomDental apiRoomDental = new ApiRoomDental();
        private SharedRoomDental sharedRoomDental = new SharedRoomDental();
        private List<SharedRoomDental> sharedRoomDentals = new List<SharedRoomDental>();

        public void LoadRoomDentalCboByRoomCode(ComboBox cbo, string roomCode)
        {
            cbo.Items.Clear();
            cbo.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ComboBoxItem cb = new ComboBoxItem();
            sharedRoomDentals = apiRoomDental.GetRoomDentals(roomCode);
            foreach (var a in sharedRoomDentals)
            {
                cb = new ComboBoxItem();
                cb.Content = a.RoomName;
                // Tag holds RoomDentalId, not a room code, so the selected item identifies the
                // dental room record. The prompt stays at index 0 and is selected at the end.
                cb.Tag = a.RoomDentalId;
                cbo.Items.Insert(cTag, cb);
                cTag++;
            }

            cbo.SelectedIndex = 0;
        }

        public void LoadRoomDentalCbo(ComboBox cbo)
        {
            cbo.Items.Clear();
            cbo.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ComboBoxItem cb = new ComboBoxItem();
            // Uses the same layout as the by-code loader, but fetches every dental room.
            sharedRoomDentals = apiRoomDental.GetRoomDentalAll();
            foreach (var a in sharedRoomDentals)
            {
                cb = new ComboBoxItem();
                cb.Content = a.RoomName;
                cb.Tag = a.RoomDentalId;
                cbo.Items.Insert(cTag, cb);
                cTag++;
            }

            cbo.SelectedIndex = 0;
        }
    }
}
