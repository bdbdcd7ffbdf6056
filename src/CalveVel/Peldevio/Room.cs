/*
 * Fills WPF combo boxes with room lists fetched through an ApiRoom client, with one method per
 * room category or lookup. Every method clears the box, puts a fixed prompt string at index 0,
 * appends one entry per returned room, then selects the prompt. A caller reading SelectedIndex
 * must treat 0 as nothing chosen and subtract one to reach the position in the returned list. Most
 * methods add bare room names, while the dental and all-rooms loaders wrap each name in a
 * ComboBoxItem whose Tag holds the room code.
 */
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Linq;
using System.Windows.Controls;

namespace CalveVel.Peldevio
{
    class Room
    {
        public void LoadRoomErCbo(ComboBox comboBox)
        {
            // Clearing first keeps repeated calls from stacking duplicate entries under a second
            // prompt.
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            // cTag starts at 1 because index 0 is taken by the prompt, so three returned rooms
            // land at indices 1, 2 and 3 in the order the API gives them.
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetErRoom();
            foreach (var data in datas)
            {
                // Only the name string is stored, so the selected item carries no room code and
                // callers must map back by index or name.
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            // Selecting index 0 leaves the prompt showing, and an empty result leaves the prompt
            // as the only item.
            comboBox.SelectedIndex = 0;
        }

        public void LoadRoomLabCbo(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetLabRoom();
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }

        public void LoadRoomXrayCbo(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetXrayRoom();
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }

        public void LoadRoomFinanceCbo(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetFinanceRoom();
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }

        public void LoadRoomPharmacyCbo(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetPharmacyRoom();
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }

        public void LoadRoomDentalCbo(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            // Unlike the other loaders, dental rooms are sorted by RoomName before insertion, so
            // positions follow name order rather than API order.
            var datas = apiRoom.GetRoomDental().OrderBy(o => (o.RoomName)).ToList();
            ComboBoxItem ComboBoxItem;
            foreach (var data in datas)
            {
                ComboBoxItem = new ComboBoxItem();
                ComboBoxItem.Content = data.RoomName;
                // Tag carries RoomCode so a caller can read the code from the selected
                // ComboBoxItem instead of matching on display text.
                ComboBoxItem.Tag = data.RoomCode;
                comboBox.Items.Insert(cTag, ComboBoxItem);
                cTag++;
            }

            comboBox.SelectedIndex = 0;
        }

        public void LoadRoomAllCbo(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int i = 1;

            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetRoomAll();

            foreach (var data in datas)
            {
                ComboBoxItem cb = new ComboBoxItem();
                // Uses the same Tag and Content pattern as the dental loader, but keeps the API's
                // order without sorting.
                cb.Tag = data.RoomCode;
                cb.Content = data.RoomName;
                comboBox.Items.Insert(i, cb);
                i++;
            }

            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// roomCode narrows which lab rooms the API returns, and the result is shown as plain names
        /// like the other string-only loaders.
        /// </summary>
        public void LoadRoomTypeLabCbo(ComboBox comboBox, string roomCode)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetTypeLabRoom(roomCode);
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Works like the lab variant, but passes roomCode to GetTypeXrayRoom.
        /// </summary>
        public void LoadRoomTypeXrayCbo(ComboBox comboBox, string roomCode)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiRoom apiRoom = new ApiRoom();
            var datas = apiRoom.GetTypeXrayRoom(roomCode);
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }
    }
}
