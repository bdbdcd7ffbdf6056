using Newtonsoft.Json;
using SharedClass.MivoLio;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    /// <summary>
    /// Its calls do not check the status code, so a non-OK body is still
    /// deserialized.
    /// </summary>
    public class ApiRoomDental
    {

        ClassApi classApi = new ClassApi();

        public List<SharedRoomDental> GetRoomDentals(string roomCode)
        {
            return JsonConvert.DeserializeObject<List<SharedRoomDental>>(classApi.GetRestponse("api/GetRoomDentals?roomCode="+roomCode).Content);
        }
        public List<SharedRoomDental> GetRoomDentalAll()
        {
            return JsonConvert.DeserializeObject<List<SharedRoomDental>>(classApi.GetRestponse("api/GetRoomDentalAll").Content);
        }

    }
}
