/*
 * Shows data linked to a template service id in combo boxes in two ways, one listing category
 * names and the other listing room names. Both clear the box, insert the prompt at index 0, append
 * plain strings from index 1 and select the prompt.
 */
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Windows.Controls;

namespace CalveVel.Peldevio
{
    class TemplateServiceRoom
    {
        public void LoadTemplateServiceRoomCbo(ComboBox comboBox, string templateServiceId)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiTemplateServiceRoom apiTemplateServiceRoom = new ApiTemplateServiceRoom();
            var datas = apiTemplateServiceRoom.GetTemplateServiceRoomGetCategoryNameByTemplateServiceId(templateServiceId);
            foreach (var data in datas)
            {
                // Only the category name is kept, so the display holds no ids and selection maps
                // back by index.
                comboBox.Items.Insert(cTag, data.CategoryName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }

        public void LoadTemplateServiceRoomsCbo(ComboBox comboBox, string templateServiceId)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiTemplateServiceRoom apiTemplateServiceRoom = new ApiTemplateServiceRoom();
            // Uses the same template id with a different API call. Each entry is the RoomName with
            // no room code attached, so callers need the index or the name to find the room.
            var datas = apiTemplateServiceRoom.GetTemplateServiceRoomGetRoomCodeByTemplateServiceId(templateServiceId);
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.RoomName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }
    }
}
