/*
 * Loads service point names for a room code into a combo box in two variants. Both share the same
 * API call and differ only in the prompt entry and the final selection.
 */
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Windows.Controls;

namespace CalveVel.Peldevio
{
    class ServicePoint
    {
        public void LoadServicePointCboByRoomCode(ComboBox comboBox, string roomCode)
        {
            comboBox.Items.Clear();
            // The prompt occupies index 0, names follow from 1, and the prompt is selected at the
            // end.
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiServicePoint apiServicePoint = new ApiServicePoint();
            var datas = apiServicePoint.GetServiePointByRoomCode(roomCode);
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.ServiceName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }

        public void LoadServicePointCboByRoomCode2(ComboBox comboBox, string roomCode)
        {
            comboBox.Items.Clear();
            // This variant adds no prompt and leaves SelectedIndex untouched, so the first service
            // name sits at index 0.
            int cTag = 0;
            ApiServicePoint apiServicePoint = new ApiServicePoint();
            var datas = apiServicePoint.GetServiePointByRoomCode(roomCode);
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.ServiceName);
                cTag++;
            }
        }
    }
}
