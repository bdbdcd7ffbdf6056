/*
 * Fills a combo box with the service names belonging to one template service id, placing the
 * prompt at index 0 and selecting it. Entries are plain strings, so the chosen item carries no id,
 * and two returned services would sit at indices 1 and 2.
 */
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Windows.Controls;

namespace CalveVel.Peldevio
{
    class TemplateServiceBtn
    {
        public void LoadTemplateServiceBtnCbo(ComboBox comboBox, string templateServiceId)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiTemplateServiceBtn apiTemplateServiceBtn = new ApiTemplateServiceBtn();
            var datas = apiTemplateServiceBtn.GetTemplateServiceBtnsByTemplateServiceId(templateServiceId);
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.ServiceName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }
    }
}
