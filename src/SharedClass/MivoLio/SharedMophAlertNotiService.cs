/*
 * Holds the setup for sending alerts to a notification endpoint: a SharedProviderAuthService
 * created in the constructor and the endpoint address. MophAlertNotiRequest is the request body
 * shape.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace SharedClass.MivoLio
{
    public class SharedMophAlertNotiService
    {
        private readonly SharedProviderAuthService _authService;
        private readonly string notiEndpoint = "https://alert.moph.go.th/api/v3/notification";

        public SharedMophAlertNotiService()
        {
            _authService = new SharedProviderAuthService();
        }
        }


        /// <summary>
        /// Declared at namespace level, not inside the service. Its lowercase snake_case names
        /// serialize as written under Newtonsoft.Json defaults.
        /// </summary>
        public class MophAlertNotiRequest
    {
        public string cid { get; set; }
        public string title { get; set; }
        public string message { get; set; }
        public string ref_id { get; set; }
        public string event_type { get; set; }
        public string send_datetime { get; set; }
    }
}
