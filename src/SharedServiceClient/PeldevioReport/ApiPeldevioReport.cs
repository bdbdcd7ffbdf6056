/*
 * Sends GET requests to the report service, whose base URL comes from the system setting
 * "service_report". The URL is looked up on first use and kept in _linkServicePeldevioReport. An
 * empty result is not kept, so every later call repeats the lookup. When no URL is available,
 * GetRestponse returns null without making a request, and it returns the raw reply without
 * checking its status.
 */
using RestSharp;
using SharedClass;
using SharedServiceClient.Peldevio;

namespace SharedServiceClient.PeldevioReport
{
    class ApiPeldevioReport
    {
        private SharedConnectData conn = new SharedConnectData();

        private string _linkServicePeldevioReport;

        private ApiSystemSetting apiSystemSetting = new ApiSystemSetting();

        private string LinkServicePeldevioReport
        {
            get
            {
                // Only a non-empty value stops later lookups; an empty or null setting is fetched
                // again on the next read.
                if (string.IsNullOrEmpty(this._linkServicePeldevioReport))
                {
                    this._linkServicePeldevioReport = this.apiSystemSetting.GetList("service_report");
                }
                return this._linkServicePeldevioReport;
            }
        }

        public IRestResponse GetRestponse(string link)
        {
            IRestResponse response = null;
            if (!string.IsNullOrEmpty(LinkServicePeldevioReport))
            {
                var client = new RestClient(LinkServicePeldevioReport + "/" + link);
                // A value of -1 sets no client-side timeout, so the call waits for the server.
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                request.AddParameter("text/plain", "", ParameterType.RequestBody);
                response = client.Execute(request);
            }
            return response;
        }
    }
}
