/*
 * Fetches SharedOapp records by vn or by oapp id through ClassApi.GetRestponse and deserializes
 * the reply body. None of the three methods checks the status code, so whatever body the service
 * sends is passed straight to the deserializer.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.His;
using SharedServiceClient.Peldevio;

namespace SharedServiceClient.His
{
    public class ApiOapp
    {
        private ClassApi classApi = new ClassApi();

        public SharedOapp GetOappByVn(string vn)
        {
            // The value is appended to the query string as given, with no URL encoding.
            IRestResponse _response = classApi.GetRestponse("api/GetOappByVn?vn=" + vn);
            return JsonConvert.DeserializeObject<SharedOapp>(_response.Content);
        }

        public SharedOapp GetOappiByOappId(string oappId)
        {
            IRestResponse _response = classApi.GetRestponse("api/GetOappiByOappId?oappId=" + oappId);
            return JsonConvert.DeserializeObject<SharedOapp>(_response.Content);
        }

        public SharedOapp GetSharedSlotOappByVn(string vn)
        {
            IRestResponse _response = classApi.GetRestponse("api/GetSharedSlotOappByVn?vn=" + vn);
            return JsonConvert.DeserializeObject<SharedOapp>(_response.Content);
        }
    }
}
