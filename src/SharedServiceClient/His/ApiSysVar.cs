/*
 * Returns the integer the service gives for "api/GetHnDigit", through ClassApi.GetInt.
 */
using SharedServiceClient.Peldevio;

namespace SharedServiceClient.His
{
    public class ApiSysVar
    {
        private ClassApi classApi = new ClassApi();

        public int GetHnDigit()
        {
            return classApi.GetInt("api/GetHnDigit");
        }
    }
}
