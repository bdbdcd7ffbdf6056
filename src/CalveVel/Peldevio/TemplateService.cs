/*
 * Fills a combo box with every template service name, with the prompt at index 0 selected and
 * names appended from index 1 in API order. Only names are stored, so a selection maps back to the
 * data by its index minus one.
 */
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using System.Windows.Controls;

namespace CalveVel.Peldevio
{
    class TemplateService
    {
        public void LoadTemplateServiceCbo(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            int cTag = 1;
            ApiTemplateService apiTemplateService = new ApiTemplateService();
            var datas = apiTemplateService.GetTemplateServicesAll();
            foreach (var data in datas)
            {
                comboBox.Items.Insert(cTag, data.TemplateName);
                cTag++;
            }
            comboBox.SelectedIndex = 0;
        }
    }
}
