/*
 * Holds an access token, its refresh token and its local expiry time, and counts it as expired
 * five minutes early.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedProviderToken
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpireAt { get; set; }

        public bool IsExpired()
        {
            // refresh ล่วงหน้า 5 นาที
            return DateTime.Now.AddMinutes(5) >= ExpireAt;
        }
    }
}
