/*
 * Looks up a person's coverage record by pid from a remote right-search API and flattens it.
 * GetRightSearch reads a bearer access token and a refresh token from a local text file, calls the
 * API, and deserializes the JSON body into a new instance. NormalizeData then copies fields from
 * the newest entry in Funds onto the top-level properties. On a 401 the method asks NhsoAuthClient
 * for new tokens, rewrites the token file and calls itself again with a higher retry count. The
 * nested classes give the shapes of the response and of the refresh result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace SharedClass.MivoLio
{
    /// <summary>
    /// Serves both as the deserialization target for the right-search JSON and as the service that
    /// fetches it, so GetRightSearch returns a different instance from the one it is called on.
    /// </summary>
    public class SharedCheckEligibility
    {
        /// <summary>
        /// Used for logging in GetRightSearch; NormalizeData and the nested auth client create
        /// their own SharedConnectData instances for their logs.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        public string CheckDate { get; set; }
        public string Pid { get; set; }
        public string Tname { get; set; }
        public string Fname { get; set; }
        public string Lname { get; set; }
        public Nation NationInfo { get; set; }
        public string BirthDate { get; set; }
        public Sex SexInfo { get; set; }
        public string DeathDate { get; set; }
        /// <summary>
        /// Lower-case startDateTime and expireDateTime exist alongside StartDateTime and
        /// ExpireDateTime. NormalizeData writes only the capitalized pair, so these keep whatever
        /// deserialization put in them.
        /// </summary>
        public string startDateTime { get; set; }
        public string expireDateTime { get; set; }
        public string CardId { get; set; }
        /// <summary>
        /// Each entry is one coverage record, and NormalizeData reads only the one with the
        /// greatest transDate.
        /// </summary>
        public List<Fund> Funds { get; set; }
        public MainInscl MainInsclInfo { get; set; }
        public SubInscl SubInsclInfo { get; set; }
        public string StartDateTime { get; set; }
        public string ExpireDateTime { get; set; }
        public string PaidModel { get; set; }
        public Hosp HospMainOp { get; set; }
        public Hosp HospSub { get; set; }
        public Hosp HospMain { get; set; }
        public Province PurchaseProvince { get; set; }
        public Department DepartmentInfo { get; set; }
        /// <summary>
        /// Relation is not copied from Fund.relation by NormalizeData, so it holds only what
        /// deserialization sets.
        /// </summary>
        public string Relation { get; set; }

        /// <summary>
        /// Fills the top-level coverage properties from the newest Fund. A field is overwritten
        /// only when the fund supplies it, so a missing fund value leaves the deserialized
        /// top-level value in place. Errors are logged and swallowed, keeping whatever was set
        /// before the failure.
        /// </summary>
        public void NormalizeData()
        {
            try
            {
                if (Funds != null && Funds.Count > 0) // เช็คว่ามีข้อมูล Funds
                {
                    // transDate is a string, so the order is by text, not by time. This picks the
                    // newest only when dates are written in a sortable form, as in 2024-03-01
                    // sorting above 2023-12-31. The LINQ sort is stable, so among equal transDates
                    // the first in the list wins.
                    Fund latestFund = Funds.OrderByDescending(f => f.transDate).FirstOrDefault(); // เรียงข้อมูลตาม transDate

                    // ตรวจสอบแต่ละฟิลด์จาก Fund แรกสุด และกำหนดค่าใน Pull Data
                    if (latestFund.mainInscl != null)
                    {
                        // Copies into new objects rather than sharing the fund's instances, so
                        // later changes to Funds do not alter these properties.
                        this.MainInsclInfo = new MainInscl
                        {
                            id = latestFund.mainInscl.id,
                            name = latestFund.mainInscl.name
                        };
                    }
                    if (latestFund.subInscl != null)
                    {
                        this.SubInsclInfo = new SubInscl
                        {
                            id = latestFund.subInscl.id,
                            name = latestFund.subInscl.name
                        };
                    }
                    // HospMain prefers the fund's hospMain and falls back to hospMainOp.
                    // HospMainOp below is still set from hospMainOp on its own, so both can end up
                    // holding the same hospital.
                    if (latestFund.hospMain != null)
                    {
                        this.HospMain = new Hosp
                        {
                            hcode = latestFund.hospMain.hcode,
                            hname = latestFund.hospMain.hname
                        };
                    }
                    else if (latestFund.hospMainOp != null)
                    {
                        this.HospMain = new Hosp
                        {
                            hcode = latestFund.hospMainOp.hcode,
                            hname = latestFund.hospMainOp.hname
                        };
                    }
                    // HospSub follows the same rule: hospSub first, then hospSubOp.
                    if (latestFund.hospSub != null)
                    {
                        this.HospSub = new Hosp
                        {
                            hcode = latestFund.hospSub.hcode,
                            hname = latestFund.hospSub.hname
                        };
                    }
                    else if (latestFund.hospSubOp != null)
                    {
                        this.HospSub = new Hosp
                        {
                            hcode = latestFund.hospSubOp.hcode,
                            hname = latestFund.hospSubOp.hname
                        };
                    }

                    if (latestFund.hospMainOp != null)
                    {
                        this.HospMainOp = new Hosp
                        {
                            hcode = latestFund.hospMainOp.hcode,
                            hname = latestFund.hospMainOp.hname
                        };
                    }

                    // StartDateTime falls back to transDate when the fund has no start.
                    // ExpireDateTime has no fallback and keeps its prior value.
                    if (!string.IsNullOrEmpty(latestFund.startDateTime))
                    {
                        this.StartDateTime = latestFund.startDateTime;
                    }
                    else if (!string.IsNullOrEmpty(latestFund.transDate)) // ใช้ transDate เป็นค่าสำรอง
                    {
                        this.StartDateTime = latestFund.transDate;
                    }

                    if (!string.IsNullOrEmpty(latestFund.expireDateTime))
                    {
                        this.ExpireDateTime = latestFund.expireDateTime;
                    }

                    if (!string.IsNullOrEmpty(latestFund.paidModel))
                    {
                        this.PaidModel = latestFund.paidModel;
                    }

                    if (latestFund.purchaseProvince != null)
                    {
                        this.PurchaseProvince = new Province
                        {
                            id = latestFund.purchaseProvince.id,
                            name = latestFund.purchaseProvince.name
                        };
                    }

                    if (latestFund.departmentInfo != null)
                    {
                        this.DepartmentInfo = new Department
                        {
                            id = latestFund.departmentInfo.id,
                            name = latestFund.departmentInfo.name
                        };
                    }

                    // When Funds has entries, CardId falls back to Pid if the fund carries no card
                    // id, so it ends up empty only if Pid is empty too.
                    if (!string.IsNullOrEmpty(latestFund.cardId))
                    {
                        this.CardId = latestFund.cardId;
                    }
                    else
                    {
                        this.CardId = this.Pid; // ใช้ Pid แทน CardId
                    }
                }
                else
                {
                    // With no funds nothing is overwritten; the instance keeps its deserialized
                    // values and the call only logs.
                    SharedConnectData conn = new SharedConnectData();
                    conn.WriteLog("[NormalizeData] Funds ว่าง ไม่มีข้อมูลสิทธิ");
                }
            }
            catch (Exception ex)
            {
               SharedConnectData conn =  new SharedConnectData();
               conn.WriteLog("[NormalizeData] Error => " + ex.Message);
            }
        }


        /// <summary>
        /// Fetches and normalizes the record for pid, blocking on each async call. Returns null
        /// when the token file has no access token, when a 401 cannot be resolved by a refresh, or
        /// when retryCount exceeds 2. Returns an empty new instance for other HTTP errors or
        /// exceptions, and the filled instance on success.
        /// </summary>
        public SharedCheckEligibility GetRightSearch(string pid, int retryCount = 0)
        {
            SharedCheckEligibility rightData = new SharedCheckEligibility();
            try
            {
                // retryCount counts refreshes already done. Trace: call 0 gets a 401, refreshes
                // and calls with 1; call 1 does the same into 2; call 2 refreshes into 3, which
                // stops here. That gives at most three API calls and three refreshes before null.
                if (retryCount > 2)
                {
                    conn.WriteLog("[GetRightSearch] Refresh token เกินจำนวนครั้งที่กำหนด (2 ครั้ง)");
                    return null;
                }

                string tokenPath = @"C:\NHSO_Token\token.txt";
                string accessToken = "";
                string refreshToken = "";

                // The file is read fresh on every call, including recursive ones, which is how a
                // retry picks up the token written just before it. Each line is key=value, and a
                // later matching line overwrites an earlier one. A missing file throws into the
                // outer catch.
                foreach (string line in File.ReadAllLines(tokenPath))
                {
                    if (line.StartsWith("access-token="))
                        accessToken = line.Replace("access-token=", "").Trim();
                    else if (line.StartsWith("refresh-token="))
                        refreshToken = line.Replace("refresh-token=", "").Trim();
                }

                if (string.IsNullOrEmpty(accessToken))
                {
                    conn.WriteLog("access-token ว่างในไฟล์ token.txt");
                    return null;
                }

                // A new handler and client are created and disposed on each call, with a 30-second
                // timeout.
                using (var handler = new HttpClientHandler())
                {
                    handler.AllowAutoRedirect = true;

                    using (HttpClient client = new HttpClient(handler))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        client.DefaultRequestHeaders.Clear();
                        // Host is set to the same host as the request URL below.
                        client.DefaultRequestHeaders.Host = "srm.nhso.go.th";
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Accept", "*/*");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "PostmanRuntime/7.49.0");
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                        string enhancedUrl = $"https://srm.nhso.go.th/api/ucws/v1/right-search?pid={pid}";

                        // Blocking with .Result; a timeout or network failure surfaces as an
                        // AggregateException and lands in the outer catch.
                        HttpResponseMessage response = client.GetAsync(enhancedUrl).Result;

                        string responseBody = "";
                        // A failure while reading the body is ignored, leaving it empty.
                        try
                        {
                            responseBody = response.Content.ReadAsStringAsync().Result;
                        }
                        catch { }

                        if (response.IsSuccessStatusCode)
                        {
                            // The deserialized object, not this instance, is normalized and
                            // returned.
                            SharedCheckEligibility data = JsonConvert.DeserializeObject<SharedCheckEligibility>(responseBody);
                            data.NormalizeData();
                            rightData = data;
                        }
                        else
                        {
                            // ✅ token หมดอายุ (401 Unauthorized)
                            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                // Only a 401 reaches this refresh path; other statuses are logged
                                // below.
                                conn.WriteLog("Token หมดอายุ => เริ่มกระบวนการ refresh");

                                // Without a refresh token there is nothing to retry with.
                                if (string.IsNullOrEmpty(refreshToken))
                                {
                                    conn.WriteLog("ไม่พบ refresh-token ในไฟล์ token.txt");
                                    return null;
                                }

                                try
                                {
                                    NhsoAuthClient authClient = new NhsoAuthClient();
                                    // Blocks on the async refresh. That call already writes the
                                    // token file itself on success, and the write below then
                                    // replaces it.
                                    AuthResponse tokenData = authClient.GetNewAccessTokenAsync(refreshToken).Result;

                                    if (tokenData != null && !string.IsNullOrEmpty(tokenData.access_token))
                                    {
                                        // Rewrites the file in the key=value format the reader
                                        // above expects. If the refresh returned no new refresh
                                        // token, the old one is kept so a later 401 can still
                                        // refresh.
                                        File.WriteAllText(tokenPath,
                                            $"access-token={tokenData.access_token}\r\nrefresh-token={(string.IsNullOrEmpty(tokenData.refresh_token) ? refreshToken : tokenData.refresh_token)}");

                                        // The recursive call that follows rereads the file, so the
                                        // new access token is used; its result, including null, is
                                        // returned unchanged.
                                        conn.WriteLog($"Refresh token สำเร็จ เขียนกลับไฟล์แล้ว (รอบ {retryCount + 1})");

                                        // 🔁 ลองเรียกใหม่หลัง refresh สำเร็จ
                                        return GetRightSearch(pid, retryCount + 1);
                                    }
                                    else
                                    {
                                        conn.WriteLog("Refresh token ไม่ได้ access_token ใหม่ (response ว่าง)");
                                        return null;
                                    }
                                }
                                catch (Exception exRefresh)
                                {
                                    conn.WriteLog("Refresh token error => " + exRefresh.Message);
                                    return null;
                                }
                            }
                            else
                            {
                                // Non-401 failures return the empty instance created at the top,
                                // not null.
                                conn.WriteLog($"[Other Error] => {response.StatusCode}");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text, then control falls through to return the empty
                // instance.
                conn.WriteLog("[GetRightSearch] Exception => " + ex.ToString());
            }

            return rightData;
        }



        public class Nation
        {
            public string id { get; set; }
            public string name { get; set; }
        }

        public class Sex
        {
            public string id { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// One coverage entry in Funds. Its dates are strings, so NormalizeData compares them as
        /// text.
        /// </summary>
        public class Fund
        {
            public string transDate { get; set; }
            public string fundType { get; set; }
            public MainInscl mainInscl { get; set; }
            public SubInscl subInscl { get; set; }
            public string paidModel { get; set; }
            public Hosp hospMainOp { get; set; }
            public Hosp hospSubOp { get; set; }
            public Hosp hospMain { get; set; }
            public Hosp hospSub { get; set; }
            public Province purchaseProvince { get; set; }
            public Department departmentInfo { get; set; }
            public string startDateTime { get; set; }
            public string expireDateTime { get; set; }
            public string relation { get; set; }
            public string cardId { get; set; }
        }

        public class MainInscl
        {
            public string id { get; set; }
            public string name { get; set; }
        }

        public class SubInscl
        {
            public string id { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// A hospital code and name pair; NormalizeData copies both fields into new Hosp objects.
        /// </summary>
        public class Hosp
        {
            public string hcode { get; set; }
            public string hname { get; set; }
        }

        public class Province
        {
            public string id { get; set; }
            public string name { get; set; }
        }

        public class Department
        {
            public string id { get; set; }
            public string name { get; set; }
        }


        /// <summary>
        /// Exchanges a refresh token for new tokens with a form POST, and stores them in the same
        /// token file that GetRightSearch reads.
        /// </summary>
        public class NhsoAuthClient
        {
            private readonly HttpClient _client;
            private readonly string _refreshUrl;
            private SharedConnectData conn = new SharedConnectData();

            public NhsoAuthClient()
            {
                _client = new HttpClient();
                _refreshUrl = "https://srmportal.nhso.go.th/api/scard/access-token";
            }

            /// <summary>
            /// Returns the parsed tokens, or null on a timeout, transport error, non-success
            /// status, a response with no access token, or any exception. On success it also
            /// overwrites the token file before returning.
            /// </summary>
            public async Task<AuthResponse> GetNewAccessTokenAsync(string refreshToken)
            {
                SharedConnectData conn = new SharedConnectData();

                try
                {
                    // A fresh client with gzip/deflate decompression, so the Accept-Encoding
                    // header below matches what the handler can decode.
                    HttpClient client = new HttpClient(new HttpClientHandler
                    {
                        AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
                    });
                    client.Timeout = TimeSpan.FromSeconds(15);

                    using (client)
                    {
                        client.DefaultRequestHeaders.Clear();

                        // ⚠️ Cookie อาจ expire อยู่แล้ว แต่ยังอยู่ใน header ของคุณ
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Cookie",
                            "NSXLB.93a3aea7-a838-42b2-80a0-604a16d61efb.fccf2466-6d83-4920-8e04-cb79c304de5d=YOUR_LB_COOKIE_VALUE; _renarde_flash=e30=\r\n");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent",
                            "PostmanRuntime/7.49.0");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Accept", "*/*");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Encoding", "gzip, deflate");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Connection", "keep-alive");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Host", "srmportal.nhso.go.th");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type",
                            "application/x-www-form-urlencoded");
                        client.DefaultRequestHeaders.TryAddWithoutValidation("Postman-Token", Guid.NewGuid().ToString());

                        // Trimmed again; a null token stays null.
                        refreshToken = refreshToken?.Trim();
                        // FormUrlEncodedContent encodes the pair as refresh_token=value and sets
                        // its own application/x-www-form-urlencoded Content-Type on the content.
                        FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("refresh_token", refreshToken)
                        });

                        HttpResponseMessage response;
                        try
                        {
                            // Set before the first request, because HttpClient accepts Timeout
                            // changes only until it sends; this 10 seconds replaces the 15 set
                            // earlier.
                            client.Timeout = TimeSpan.FromSeconds(10);

                            client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type",
                                "application/x-www-form-urlencoded");

                            // ✅ ใช้ .Wait(15000) แทน .Wait()
                            Task<HttpResponseMessage> postTask =
                                client.PostAsync("https://srmportal.nhso.go.th/api/scard/access-token", content);
                            // Waits at most 15 seconds, and with the 10-second client timeout the
                            // task normally ends first. If the task ends faulted or cancelled,
                            // Wait throws an AggregateException, which the general catch below
                            // handles.
                            postTask.Wait(15000); // รอสูงสุด 15 วินาที

                            // If the task is still running after the wait, the request is
                            // abandoned and null is returned.
                            if (!postTask.IsCompleted)
                            {
                                conn.WriteLog("PostAsync ไม่จบภายใน 15 วิ — อาจถูก block โดย load balancer หรือ cookie หมดอายุ");
                                return null;
                            }

                            response = postTask.Result;
                        }
                        catch (TaskCanceledException timeoutEx)
                        {
                            conn.WriteLog("Timeout ระหว่าง POST => " + timeoutEx.Message);
                            return null;
                        }
                        catch (HttpRequestException httpReqEx)
                        {
                            conn.WriteLog("Request error => " + httpReqEx.Message);
                            return null;
                        }
                        catch (Exception ex2)
                        {
                            conn.WriteLog("Exception ระหว่าง POST => " + ex2.Message);
                            return null;
                        }

                        string responseBody = await response.Content.ReadAsStringAsync();

                        if (!response.IsSuccessStatusCode)
                        {
                            conn.WriteLog("Refresh token error: " + response.StatusCode.ToString());
                            return null;
                        }

                        // The body is parsed as plain key=value lines, the same format as the
                        // token file. CR and LF both split, and blank entries are dropped.
                        // Example: a body of access-token=abc, CRLF, refresh-token=def yields
                        // access_token abc and refresh_token def.
                        string[] lines = responseBody.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                        AuthResponse result = new AuthResponse();

                        foreach (string line in lines)
                        {
                            if (line.StartsWith("access-token="))
                                result.access_token = line.Replace("access-token=", "").Trim();
                            else if (line.StartsWith("refresh-token="))
                                result.refresh_token = line.Replace("refresh-token=", "").Trim();
                        }

                        // Logs only whether each token is present, not its value.
                        conn.WriteLog("[NhsoAuthClient] access_token=" + (string.IsNullOrEmpty(result.access_token) ? "ว่าง" : "มีค่า"));
                        conn.WriteLog("[NhsoAuthClient] refresh_token=" + (string.IsNullOrEmpty(result.refresh_token) ? "ว่าง" : "มีค่า"));

                        // ✅ เช็คก่อน write
                        if (result == null || string.IsNullOrEmpty(result.access_token))
                        {
                            // A missing access token returns null before any file write, so the
                            // existing token file is left as it was.
                            conn.WriteLog("ไม่พบ access_token ใน response JSON");
                            return null;
                        }

                        // Writes the refresh token as parsed, even when it is empty;
                        // GetRightSearch then rewrites the file and keeps the old refresh token in
                        // that case.
                        File.WriteAllText(@"C:\NHSO_Token\token.txt",
                            $"access-token={result.access_token}\r\nrefresh-token={result.refresh_token}");
                        conn.WriteLog("[NhsoAuthClient] Refresh สำเร็จ เขียน token.txt ใหม่แล้ว");

                        return result;
                    }
                }
                catch (Exception ex)
                {
                    conn.WriteLog("[NhsoAuthClient] Exception => " + ex.Message);
                    return null;
                }
            }

        }

        /// <summary>
        /// JsonProperty maps hyphenated JSON names onto these fields. GetNewAccessTokenAsync
        /// instead fills access_token and refresh_token by hand, leaving token_type and expires_in
        /// at their defaults.
        /// </summary>
        public class AuthResponse
        {
            [JsonProperty("access-token")]
            public string access_token { get; set; }

            [JsonProperty("refresh-token")]
            public string refresh_token { get; set; }

            public string token_type { get; set; }
            public int expires_in { get; set; }
        }


    }

}
