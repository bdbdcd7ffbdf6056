/*
 * Lists diagnosis-room queue entries by room and sets the status of an entry, both through the one
 * ClassApi the object holds.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;

namespace SharedServiceClient.Peldevio
{
    public class ApiOpdQueueDiag
    {
        ClassApi classApi = new ClassApi();

        public List<SharedOpdQueueDiag> GetOpdQueueDiags(string roomDiagId)
        {
            return classApi.GetObject<List<SharedOpdQueueDiag>>($"api/OpdQueueDiagGetOpdQueueDiags?roomDiagId={roomDiagId}");
        }

        /// <summary>
        /// Returns nothing: the response of Put is not passed on to the caller.
        /// </summary>
        public void PutUpdateStatus(string vn, string statusId)
        {
            classApi.Put("api/OpdQueueDiagPutUpdateStatus", JsonConvert.SerializeObject(new { Vn = vn, StatusId = statusId }));
        }
    }
}
