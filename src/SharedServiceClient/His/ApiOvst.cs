/*
 * Looks up SharedOvst records by hn or vn. Each public method builds a query link and passes it to
 * GetObject. GetObject parses the body when the status is successful and otherwise returns an
 * empty SharedOvst. Request errors are rethrown as a new Exception holding only the message, and
 * each public method wraps them once more in the same way. The class is internal, so only code in
 * this assembly can call it.
 */
using RestSharp;
using System;
using Newtonsoft.Json;
using SharedClass.His;
using SharedServiceClient.Peldevio;

namespace SharedServiceClient.His
{
    class ApiOvst
    {
        private ClassApi classApi = new ClassApi();

        protected SharedOvst GetObject(string link)
        {
            SharedOvst result = new SharedOvst();
            try
            {
                var response = classApi.GetRestponse(link);
                if (response.IsSuccessful)
                {
                    result = JsonConvert.DeserializeObject<SharedOvst>(response.Content);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        public SharedOvst GetVnAscByHn(string hn)
        {
            try
            {
                return GetObject("api/GetVnAscByHn?hn=" + hn);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public SharedOvst GetOvstByVn(string vn)
        {
            try
            {
                // Unlike GetVnAscByHn, this link and the one below have no "api/" prefix.
                return GetObject("GetOvstByVn?vn=" + vn);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public SharedOvst GetVnAllByHn(string hn)
        {
            try
            {
                return GetObject("GetVnAllByHn?hn=" + hn);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
