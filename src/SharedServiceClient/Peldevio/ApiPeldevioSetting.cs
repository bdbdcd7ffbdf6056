using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SharedClass.PeldevioSetting;

namespace SharedServiceClient.Peldevio
{
    /// <summary>
    /// Address of the client web service, read from peldevio_service.json beside the assembly when the
    /// object is created; the value is stored encrypted.
    /// </summary>
    public class ApiPeldevioSetting
    {
        SharedPeldevioSetting sharedPeldevioSetting = new SharedPeldevioSetting();
        ShareEncryptionHelper shareEncryptionHelper = new ShareEncryptionHelper();

        private string linkServiceClient;
        public string LinkServiceClient {
            get { return linkServiceClient; }
            set { linkServiceClient = value; }
        }

        public ApiPeldevioSetting()
        {
            GetFileJson();
        }

        /// <summary>
        /// A missing file, bad JSON or a failed decrypt is swallowed and leaves the link as it was.
        /// </summary>
        public ApiPeldevioSetting GetFileJson()
        {
            try
            {
                string settingsFilePath = Path.Combine(sharedPeldevioSetting.GetPathAssembly(), "peldevio_service.json");
                if (File.Exists(settingsFilePath))
                {
                    using (StreamReader file = File.OpenText(settingsFilePath))
                    using (JsonTextReader reader = new JsonTextReader(file))
                    {
                        JObject o2 = (JObject)JToken.ReadFrom(reader);
                        LinkServiceClient = shareEncryptionHelper.Decrypt((string)o2["LinkServiceClient"]);
                    }
                }
            }
            catch
            {

            }
            return this;
        }
    }
}
