/*
 * REST client counterpart of SharedClientService. Reads go out as GET requests with the computer
 * name in the query string and are turned into SharedClientService by ClassApi.GetObject. Updates
 * go out as PUT requests with a small JSON body whose property names the server side must match.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;

namespace SharedServiceClient.Peldevio
{
    public class ApiClientService
    {
        ClassApi classApi = new ClassApi();

        public SharedClientService GetClientServiceByComputerName(string computerName)
        {
            // The computer name is placed into the URL as is, without escaping.
            return classApi.GetObject<SharedClientService>($"api/ClientServiceGetClientServiceByComputerName?computerName={computerName}");
        }

        public SharedClientService GetClientServiceDentalByComputerName(string computerName)
        {
            return classApi.GetObject<SharedClientService>($"api/ClientServiceGetClientServiceDentalByComputerName?computerName={computerName}");
        }

        public void UpdateRoomCode(string computerName, string roomCode)
        {
            // The response from Put is discarded, so the caller cannot see whether the update
            // succeeded.
            classApi.Put("api/ClientServiceUpdateRoomCode", JsonConvert.SerializeObject(new { ComputerName = computerName, RoomCode = roomCode }));
        }

        public void UpdateServiceName(string computerName, string serviceName)
        {
            classApi.Put("api/ClientServiceUpdateServiceName", JsonConvert.SerializeObject(new { ComputerName = computerName, ServiceName = serviceName }));
        }

        public void UpdateServiceQueueId(string computerName, string serviceQueueId)
        {
            classApi.Put("api/ClientServiceUpdateServiceQueueId", JsonConvert.SerializeObject(new { ComputerName = computerName, ServiceQueueId = serviceQueueId }));
        }

        public void UpdateTemplateServiceId(string computerName, string templateServiceId)
        {
            classApi.Put("api/ClientServiceUpdateTemplateServiceId", JsonConvert.SerializeObject(new { ComputerName = computerName, TemplateServiceId = templateServiceId }));
        }

        public void UpdateUseHn(string computerName, bool useHn)
        {
            // UseHn goes as a JSON boolean, not the 1 or 0 stored in the database.
            classApi.Put("api/ClientServiceUpdateUseHn", JsonConvert.SerializeObject(new { ComputerName = computerName, UseHn = useHn }));
        }

        public void PutUpdateRoomDiagId(string computerName, string roomDiagId)
        {
            // This endpoint's name carries a Put prefix, unlike the other update routes in this
            // class.
            classApi.Put("api/ClientServicePutUpdateRoomDiagId", JsonConvert.SerializeObject(new { ComputerName = computerName, RoomDiagId = roomDiagId }));
        }
    }
}
