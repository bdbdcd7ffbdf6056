/*
 * Exposes the pharmacy system setting, fetching it from ApiSystemSetting on first read and caching
 * it per instance.
 */
using SharedServiceClient.Peldevio;

namespace CalveVel.Peldevio
{
    class SystemSetting
    {
        private ApiSystemSetting apiSystemSetting = new ApiSystemSetting();

        private string _pharmacySystem;

        public string PharmacySystem
        {
            get
            {
                // Null or empty counts as not loaded, so an empty API result triggers a fresh
                // fetch on every read.
                if(string.IsNullOrEmpty(_pharmacySystem))
                {
                    _pharmacySystem = apiSystemSetting.GetPharmacySystem();
                }

                return _pharmacySystem;
            }
        }
    }
}
