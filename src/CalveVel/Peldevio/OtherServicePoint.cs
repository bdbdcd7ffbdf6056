/*
 * Fills a combo box with a room's other service points, listed after a placeholder.
 */
using SharedClass.MivoLio;
using System.Windows.Controls;

namespace CalveVel.Peldevio
{
    class OtherServicePoint
    {
        public void LoadOtherServicePointCbo(ComboBox comboBox, string roomCode)
        {
            comboBox.Items.Clear();
            comboBox.Items.Insert(0, "กรุณาเลือก");
            // cTag is the next free index after the placeholder, so the points land in returned
            // order from index 1.
            int cTag = 1;
            SharedOtherServicePoint sharedOtherServicePoint = new SharedOtherServicePoint();
            foreach (var data in sharedOtherServicePoint.GetOtherServicePointsAll(roomCode))
            {
                comboBox.Items.Insert(cTag, data.ServicePoint);
                cTag++;
            }
            // Selection goes back to the placeholder after each fill.
            comboBox.SelectedIndex = 0;
        }
    }
}
