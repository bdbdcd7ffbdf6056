/*
 * Obtains OAuth tokens from a token endpoint by form-posting either an authorization code or a
 * refresh token with fixed client credentials, and keeps the latest token in the
 * provider_oauth_token MySQL table. Both request methods parse the JSON reply into a
 * SharedProviderToken, set its expiry from expires_in against local time, and save it before
 * returning. GetValidAccessTokenAsync reads the newest stored row and refreshes it when it is
 * within five minutes of expiry. A token must already have been stored, normally by
 * RequestNewTokenAsync, before GetValidAccessTokenAsync can succeed. Each database method opens
 * its own connection from SharedConnectData.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SharedClass.MivoLio
{
    public class SharedProviderAuthService
    {
        /// <summary>
        /// Both grant types post to this single endpoint.
        /// </summary>
        private readonly string tokenEndpoint =
        "https://healthid.moph.go.th/oauth/token";

        /// <summary>
        /// Sent in the form body of every token request, alongside the grant-specific fields.
        /// </summary>
        private readonly string clientId = "YOUR_CLIENT_ID";
        private readonly string clientSecret = "YOUR_CLIENT_SECRET";
        private readonly string redirectUri = "YOUR_REDIRECT_URI";

        /// <summary>
        /// Exchanges an authorization code for a token by posting grant_type authorization_code
        /// with the code, redirect URI and client credentials as form fields. A non-success status
        /// throws with the raw response body in the message. On success the token is written to the
        /// database before it is returned.
        /// </summary>
        public async Task<SharedProviderToken> RequestNewTokenAsync(string authorizationCode)
        {

            using (var client = new HttpClient())
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "authorization_code" },
                    { "code", authorizationCode },
                    { "redirect_uri", redirectUri },
                    { "client_id", clientId },
                    { "client_secret", clientSecret }
                });

                var response = await client.PostAsync(tokenEndpoint, content);

                var json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception("RequestNewToken failed : " + json);
                }

                // Fields are read dynamically from the parsed JSON; an expires_in of 3600 gives an
                // ExpireAt one hour after the local DateTime.Now.
                dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(json);

                var token = new SharedProviderToken
                {
                    AccessToken = data.access_token,
                    RefreshToken = data.refresh_token,
                    ExpireAt = DateTime.Now.AddSeconds(
                    (int)data.expires_in)
                };

                SaveToken(token);

                return token;
            }
        }

        /// <summary>
        /// Same flow as RequestNewTokenAsync, but posts grant_type refresh_token with the given
        /// refresh token and no redirect URI. The stored refresh token is replaced by whatever
        /// refresh_token the reply carries.
        /// </summary>
        public async Task<SharedProviderToken> RefreshTokenAsync(string refreshToken)
        {
            using (var client = new HttpClient())
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "refresh_token" },
                    { "refresh_token", refreshToken },
                    { "client_id", clientId },
                    { "client_secret", clientSecret }
                });

                var response = await client.PostAsync(tokenEndpoint, content);

                var json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception("RefreshToken failed : " + json);
                }

                dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(json);

                var token = new SharedProviderToken
                {
                    AccessToken = data.access_token,
                    RefreshToken = data.refresh_token,
                    ExpireAt = DateTime.Now.AddSeconds(
                        (int)data.expires_in)
                };

                SaveToken(token);

                return token;
            }
        }

        /// <summary>
        /// Returns an access token that is valid for at least five more minutes. It loads the
        /// newest stored token and throws if there is none. When that token is expired it refreshes
        /// through RefreshTokenAsync, which also overwrites the stored row.
        /// </summary>
        public async Task<string> GetValidAccessTokenAsync()
        {
            var token = GetStoredToken();

            if (token == null)
            {
                throw new Exception(
                    "Provider token not found");
            }

            if (token.IsExpired())
            {
                token =
                    await RefreshTokenAsync(
                        token.RefreshToken);
            }

            return token.AccessToken;
        }
        /// <summary>
        /// Keeps the table holding one logical token. If any row exists, the UPDATE, which has no
        /// WHERE clause, rewrites every row; otherwise a single row is inserted.
        /// </summary>
        private void SaveToken(
        SharedProviderToken token)
        {
            using (var conn =
                new MySql.Data.MySqlClient.MySqlConnection(
                    new SharedConnectData()
                    .MySqlPeldevioConnString))
            {
                conn.Open();

                string checkSql =
                "SELECT COUNT(*) FROM provider_oauth_token";

                string sql;

                int count;
                using (var checkCmd =
                    new MySql.Data.MySqlClient.MySqlCommand(
                        checkSql,
                        conn))
                {
                    count =
                        Convert.ToInt32(
                            checkCmd.ExecuteScalar());
                }

                if (count > 0)
                {
                    sql =
                    @"UPDATE provider_oauth_token
                        SET access_token = @access_token,
                        refresh_token = @refresh_token,
                        expire_at = @expire_at";
                }
                else
                {
                    sql =
                    @"INSERT INTO provider_oauth_token
                        (access_token, refresh_token, expire_at)
                        VALUES (@access_token, @refresh_token, @expire_at)";
                }

                using (var cmd =
                    new MySql.Data.MySqlClient.MySqlCommand(
                        sql,
                        conn))
                {
                    cmd.Parameters.AddWithValue(
                        "@access_token",
                        token.AccessToken);

                    cmd.Parameters.AddWithValue(
                        "@refresh_token",
                        token.RefreshToken);

                    // ExpireAt is local time, because both the request methods and IsExpired use
                    // DateTime.Now.
                    cmd.Parameters.AddWithValue(
                        "@expire_at",
                        token.ExpireAt);

                    cmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Reads the row with the highest id, or returns null when the table is empty.
        /// GetValidAccessTokenAsync turns that null into an exception.
        /// </summary>
        private SharedProviderToken GetStoredToken()
        {
            SharedProviderToken result = null;

            using (var conn =
                new MySql.Data.MySqlClient.MySqlConnection(
                    new SharedConnectData()
                    .MySqlPeldevioConnString))
            {
                conn.Open();

                string sql =
                @"
                    SELECT access_token, refresh_token, expire_at
                    FROM provider_oauth_token
                    ORDER BY id DESC
                    LIMIT 1";

                using (var cmd =
                    new MySql.Data.MySqlClient.MySqlCommand(
                        sql,
                        conn))
                using (var reader =
                    cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        result = new SharedProviderToken
                        {
                            AccessToken =
                                reader["access_token"]
                                .ToString(),

                            RefreshToken =
                                reader["refresh_token"]
                                .ToString(),

                            ExpireAt =
                                Convert.ToDateTime(
                                    reader["expire_at"])
                        };
                    }
                }
            }

            return result;
        }
    }
}
