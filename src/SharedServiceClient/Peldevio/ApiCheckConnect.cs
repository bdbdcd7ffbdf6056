/*
 * Checks the queue service over REST and returns the same SharedDataCheckConnect shape as the
 * direct database check. A missing response, an HTTP failure or an exception each set Message and
 * leave Status false. Only a successful reply is taken from the server as is.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.MivoLio;
using System;

namespace SharedServiceClient.Peldevio
{
    public class ApiCheckConnect
    {
        ClassApi classApi = new ClassApi();

        /// <summary>
        /// Status is true only when the service answers and reaches its database; otherwise Message
        /// says why.
        /// </summary>
        public SharedDataCheckConnect GetSharedDataCheckConnect()
        {
            SharedDataCheckConnect result = new SharedDataCheckConnect();
            try
            {
                IRestResponse response = classApi.GetRestponse("api/CheckConnectGetSharedDataCheckConnect");
                // A null response is reported as server settings not being found.
                if (response == null)
                {
                    result.Message = "ไม่พบการตั้งค่า SERVER";
                }
                else if (response.IsSuccessful)
                {
                    // The server's object replaces result entirely, Status and Message included.
                    result = JsonConvert.DeserializeObject<SharedDataCheckConnect>(response.Content);
                }
                else
                {
                    // Uses the transport error text when there is one, otherwise the HTTP status
                    // description.
                    result.Message = "ไม่สามารถติดต่อ SERVER ได้ " + (response.ErrorMessage ?? response.StatusDescription);
                }
            }
            catch (Exception ex)
            {
                // Covers any exception in the request or in deserialising the reply.
                result.Message = ex.Message;
            }
            return result;
        }
    }
}
