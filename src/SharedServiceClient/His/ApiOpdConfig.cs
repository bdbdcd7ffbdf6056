/*
 * Fetches the hospital's SharedOpdConfig from the service. GetObject starts from an empty
 * SharedOpdConfig and replaces it only when the reply status is successful, so a failed status
 * yields that empty object. An exception from the request comes back as a new Exception that
 * carries only the original message.
 */
using Newtonsoft.Json;
using RestSharp;
using SharedClass;
using SharedClass.His;
using SharedServiceClient.Peldevio;
using System;

namespace SharedServiceClient.His
{
    public class ApiOpdConfig
    {
        private SharedConnectData conn = new SharedConnectData();

        private ClassApi classApi = new ClassApi();

        protected SharedOpdConfig GetObject(string link)
        {
            SharedOpdConfig result = new SharedOpdConfig();
            try 
            {
                var response = classApi.GetRestponse(link);
                if (response.IsSuccessful)
                {
                    result = JsonConvert.DeserializeObject<SharedOpdConfig>(response.Content);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        public SharedOpdConfig OpdConfigGetHospital()
        {
            try 
            {
                // Unlike most links in these clients, this one has no "api/" prefix.
                return GetObject("OpdConfigGetHospital");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
