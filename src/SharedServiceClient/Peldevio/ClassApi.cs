/*
 * Wraps RestSharp calls to the service whose base URL is LinkServiceClient from
 * ApiPeldevioSetting, joining that URL and a relative link with "/". GetRestponse returns the raw
 * reply. GetObject, GetString and GetInt parse a JSON body into a type, and Post and Put send a
 * caller-built JSON string. When LinkServiceClient is empty, no request is made: GetRestponse,
 * Post and Put return null, GetString returns "" and GetInt returns 0. Apart from GetObject, every
 * method catches errors and rethrows them as a new Exception holding only the message; GetInt,
 * Post and Put also log before throwing.
 */
using System;
using RestSharp;
using Newtonsoft.Json;
using SharedClass;

namespace SharedServiceClient.Peldevio
{
    class ClassApi
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// LinkServiceClient is read from this instance as constructed; nothing in this class calls
        /// GetFileJson.
        /// </summary>
        private ApiPeldevioSetting apiPeldevioSetting = new ApiPeldevioSetting();

        /// <summary>
        /// Returns the reply without checking its status, so callers must test IsSuccessful or
        /// StatusCode; RestSharp reports transport failures in the response rather than throwing.
        /// </summary>
        public IRestResponse GetRestponse(string link)
        {
            IRestResponse response = null;
            try
            {
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/" + link);
                    // A value of -1 sets no client-side timeout, so the call waits until the
                    // server answers or the connection fails.
                    client.Timeout = -1;
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("text/plain", "", ParameterType.RequestBody);
                    response = client.Execute(request);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return response;
        }

        /// <summary>
        /// Reads the reply into T; a non-success status throws with its description.
        /// </summary>
        public T GetObject<T>(string link)
        {
            IRestResponse response = GetRestponse(link);
            // If the status is not successful, the caller gets an Exception whose message is the
            // HTTP status description, e.g. "Not Found" for 404.
            if (!response.IsSuccessful)
            {
                throw new Exception(response.StatusDescription);
            }
            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        /// <summary>
        /// Expects the body to be a JSON string literal; a body of "\"A\"" gives A.
        /// </summary>
        public string GetString(string link)
        {
            string result = "";
            try
            {
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/" + link);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("text/plain", "", ParameterType.RequestBody);
                    IRestResponse response = client.Execute(request);
                    if (response.IsSuccessful)
                    {
                        result = JsonConvert.DeserializeObject<string>(response.Content);
                    }
                    else
                    {
                        // This is thrown inside the try, so the catch rewraps it and the caller
                        // still sees the status description as the message.
                        throw new Exception(response.StatusDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// A body of 7 gives 7; a body that is not a JSON number makes DeserializeObject throw, and
        /// the catch rewraps that message.
        /// </summary>
        public int GetInt(string link)
        {
            int result = 0;
            try
            {
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/" + link);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("text/plain", "", ParameterType.RequestBody);
                    IRestResponse response = client.Execute(request);
                    if (response.IsSuccessful)
                    {
                        result = JsonConvert.DeserializeObject<int>(response.Content);
                    }
                    else
                    {
                        // The log line joins the description and the link, e.g. "Not
                        // Found===api/GetHnDigit".
                        conn.WriteLog(response.StatusDescription + "===" + link);
                        throw new Exception(response.StatusDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Sends parameter as the raw JSON body without building or checking it, so the caller must
        /// pass well-formed JSON. A reply is returned only when it succeeded.
        /// </summary>
        public IRestResponse Post(string link, string parameter)
        {
            IRestResponse result = null;
            try
            {
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/" + link);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("Content-Type", "application/json");
                    request.AddParameter("application/json", parameter, ParameterType.RequestBody);
                    result = client.Execute(request);
                    if (!result.IsSuccessful)
                    {
                        // This is thrown inside the try, so the catch below logs it together with
                        // the link before rethrowing.
                        throw new Exception(result.StatusDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString()+"==="+link);
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Works like Post but sends PUT; its log line has no link appended.
        /// </summary>
        public IRestResponse Put(string link, string parameter)
        {
            IRestResponse result = null;
            try
            {
                if (!string.IsNullOrEmpty(this.apiPeldevioSetting.LinkServiceClient))
                {
                    var client = new RestClient(apiPeldevioSetting.LinkServiceClient + "/" + link);
                    client.Timeout = -1;
                    var request = new RestRequest(Method.PUT);
                    request.AddHeader("Content-Type", "application/json");
                    request.AddParameter("application/json", parameter, ParameterType.RequestBody);
                    result = client.Execute(request);
                    if (!result.IsSuccessful)
                    {
                        throw new Exception(result.StatusDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                throw new Exception(ex.Message);
            }
            return result;
        }
    }
}
