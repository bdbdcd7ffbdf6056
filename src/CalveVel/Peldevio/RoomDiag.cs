/*
 * Fills a combo box with diagnosis rooms for a template id, tagging each item with its RoomDiagId.
 * Any exception is written to the log through SharedConnectData instead of propagating to the
 * caller.
 */
using System;
using System.Windows.Controls;
using SharedClass;
using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;

namespace CalveVel.Peldevio
{
    class RoomDiag
    {
        SharedConnectData conn = new SharedConnectData();
        private ApiRoomDiag apiRoomDiag = new ApiRoomDiag();

        public void LoadRoomDiag(ComboBox cbo, string templateId)
        {
            try
            {
                cbo.Items.Clear();
                // No prompt entry is added here, so insertion starts at 0 and no item is selected
                // afterwards.
                int cTag = 0;
                var roomDiags = apiRoomDiag.GetSharedRoomDiags(templateId);
                foreach (var a in roomDiags)
                {
                    ComboBoxItem cb = new ComboBoxItem();
                    cb.Tag = a.RoomDiagId;
                    cb.Content = a.RoomName;
                    cbo.Items.Insert(cTag, cb);
                    cTag++;
                }
            }
            catch (Exception ex)
            {
                // The box was already cleared, so a failure partway through leaves only the items
                // inserted before it.
                conn.WriteLog(ex.ToString());
            }
            
        }
    }
}
