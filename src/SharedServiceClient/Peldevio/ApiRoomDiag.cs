/*
 * Loads the diagnosis rooms for one template by asking ClassApi for a JSON list and deserializing
 * it when the response is successful.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    /// <summary>
    /// Fetches the diagnosis rooms that belong to a template.
    /// </summary>
    public class ApiRoomDiag
    {
        SharedConnectData conn = new SharedConnectData();
        ClassApi classApi = new ClassApi();

        /// <summary>
        /// An unsuccessful response leaves the empty list. Request or parse errors are rethrown as
        /// a new Exception that keeps only the message.
        /// </summary>
        protected List<SharedRoomDiag> GetList(string link)
        {
            List<SharedRoomDiag> roomDiags = new List<SharedRoomDiag>();
            try
            {
                var response = classApi.GetRestponse(link);
                // IsSuccessful covers every 2xx status, not just 200.
                if (response.IsSuccessful)
                {
                    roomDiags = JsonConvert.DeserializeObject<List<SharedRoomDiag>>(response.Content);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return roomDiags;
        }
        public List<SharedRoomDiag> GetSharedRoomDiags(string templateId)
        {
            return GetList("GetRoomDiags?templateId=" + templateId);
        }
        
    }
}
