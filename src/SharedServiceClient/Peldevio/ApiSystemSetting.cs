/*
 * Reads system settings from the service through ClassApi: the whole settings object, and two
 * single string values looked up by setting name. Each read returns its default, a new
 * SharedSystemSetting or an empty string, unless the status is exactly 200. No method here has a
 * try block. GetPharmacySystem hands the work to ClassApi.GetString.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.MivoLio;
using System.Net;
using System.Text;

namespace SharedServiceClient.Peldevio
{
    public class ApiSystemSetting
    {
        SharedConnectData conn = new SharedConnectData();
        ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();
        ClassApi classApi = new ClassApi();

        public SharedSystemSetting GetSystemSettingAll()
        {
            SharedSystemSetting sharedSystemSetting = new SharedSystemSetting();
            var response = classApi.GetRestponse("api/SystemSettingGetSystemSettingAll");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                sharedSystemSetting = JsonConvert.DeserializeObject<SharedSystemSetting>(response.Content);

            }
            return sharedSystemSetting;
        }

        public string GetStatus(string settingName)
        {
            string status = "";

            var response = classApi.GetRestponse("api/GetStatus?settingName=" + settingName);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body must be a JSON string literal: a body of "on", quotes included, yields
                // on. A JSON null yields null rather than the empty default.
                status = JsonConvert.DeserializeObject<string>(response.Content);
            }
            return status;
        }

        public string GetList(string settingName)
        {
            string value = "";

            var response = classApi.GetRestponse("api/GetList?settingName=" + settingName);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Same parsing rule as GetStatus, against the GetList endpoint.
                value = JsonConvert.DeserializeObject<string>(response.Content);
            }
            return value;
        }

        public string GetPharmacySystem()
        {
            return classApi.GetString("api/GetPharmacySystem");
        }


    }
}
