/*
 * Returns the count the service reports for a vn through ClassApi.GetInt, which throws on a
 * non-success status.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass.His;
using SharedServiceClient.Peldevio;

namespace SharedServiceClient.His
{
    public class ApiOpitemrece
    {
        private ClassApi classApi = new ClassApi();

        public int GetCountMedByVn(string vn)
        {
            return classApi.GetInt("api/GetCountMedByVn?vn=" + vn);
        }
    }
}
