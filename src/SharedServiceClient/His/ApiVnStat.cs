/*
 * Returns the string the service gives for a vn through ClassApi.GetString, which throws on a
 * non-success status.
 */
using RestSharp;
using SharedServiceClient.Peldevio;
using System.Text;

namespace SharedServiceClient.His
{
    public class ApiVnStat
    {
        private ClassApi classApi = new ClassApi();

        public string GetVnStatByVn(string vn)
        {
            return classApi.GetString("api/GetVnStatByVn?vn=" + vn);
        }
    }
}
