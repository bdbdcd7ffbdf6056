/*
 * Loads connection strings and related settings from peldevio_constring.json in the executing
 * assembly's directory, decrypting the encrypted values with ShareEncryptionHelper. GetFileJson
 * fills this instance and returns it. If the file is missing, or a read or decryption fails, the
 * exception is swallowed: properties already assigned keep their values and the rest keep their
 * defaults. Encrypt and Decrypt use the same fixed key and IV, so text produced by Encrypt is
 * restored by Decrypt.
 */
using System;
using System.Net.Http;
using System.Text;
using RestSharp;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Reflection;

namespace SharedClass.PeldevioSetting
{
    /// <summary>
    /// Connection settings read from peldevio_constring.json beside the assembly; every value except the
    /// flag and DbNameHis is stored encrypted.
    /// </summary>
    public class SharedPeldevioSetting
    {
        ShareEncryptionHelper shareEncryptionHelper = new ShareEncryptionHelper();

        private bool statusDbPostgreSql;
        private string dbNameHis;
        private string mySqlPeldevioConnString;
        private string mySqlHisConnString;
        private string postgreSqlHisConnString;
        private string mySqlFaceConnString;
        private string pridafenDrugOpdConnString;
        private string patientImage;
        public bool StatusDbPostgreSql {
            get { return statusDbPostgreSql; }
            set { statusDbPostgreSql = value; }
        }
        public string DbNameHis {
            get { return dbNameHis; }
            set { dbNameHis = value; }
        }
        public string MySqlPeldevioConnString {
            get { return mySqlPeldevioConnString; }
            set { mySqlPeldevioConnString = value; }
        }
        public string MySqlHisConnString {
            get { return mySqlHisConnString; }
            set { mySqlHisConnString = value; }
        }
        public string PostgreSqlHisConnString {
            get { return postgreSqlHisConnString; }
            set { postgreSqlHisConnString = value; }
        }
        public string MySqlFaceConnString {
            get { return mySqlFaceConnString; }
            set { mySqlFaceConnString = value; }
        }
        public string PridafenDrugOpdConnString {
            get { return pridafenDrugOpdConnString; }
            set { pridafenDrugOpdConnString = value; }
        }
        public string PatientImage {
            get { return patientImage; }
            set { patientImage = value; }
        }

        /// <summary>
        /// Returns this instance even when nothing could be loaded, so callers see null connection
        /// strings rather than an exception.
        /// </summary>
        public SharedPeldevioSetting GetFileJson()
        {
            try
            {
                string settingsFilePath = GetPathAssembly();
                // Appends the file name with a backslash separator.
                settingsFilePath = settingsFilePath += "\\peldevio_constring.json";
                if (File.Exists(settingsFilePath))
                {
                    using (StreamReader file = File.OpenText(settingsFilePath))
                    using (JsonTextReader reader = new JsonTextReader(file))
                    {
                        JObject o2 = (JObject)JToken.ReadFrom(reader);
                        // The flag is true only when the value is exactly "True"; a missing key
                        // gives null, and null or "true" give false.
                        StatusDbPostgreSql = (string)o2["StatusDbPostgreSql"] == "True" ? true : false;
                        DbNameHis = (string)o2["DbNameHis"];
                        // Properties are decrypted in this order, and the first failure stops the
                        // rest. A missing key passes null to Decrypt, where base64 decoding
                        // throws.
                        MySqlPeldevioConnString = shareEncryptionHelper.Decrypt((string)o2["MySqlPeldevioConnString"]);
                        MySqlHisConnString = shareEncryptionHelper.Decrypt((string)o2["MySqlHisConnString"]);
                        PostgreSqlHisConnString = shareEncryptionHelper.Decrypt((string)o2["PostgreSqlHisConnString"]);
                        MySqlFaceConnString = shareEncryptionHelper.Decrypt((string)o2["MySqlFaceConnString"]);
                        PridafenDrugOpdConnString = shareEncryptionHelper.Decrypt((string)o2["PridafenDrugOpdConnString"]);
                        PatientImage = shareEncryptionHelper.Decrypt((string)o2["PatientImage"]);
                    }
                }
            }
            catch
            {

            }
            return this;
        }

        /// <summary>
        /// Returns the directory that holds the executing assembly; GetFileJson looks for the
        /// settings file there.
        /// </summary>
        public string GetPathAssembly()
        {
            // CodeBase is a file URI; its local path is the assembly file on Windows and on Mono alike.
            return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        }

    }
    /// <summary>
    /// AES helper using Aes.Create defaults (CBC mode, PKCS7 padding). The 32-byte UTF-8 key gives
    /// AES-256, and the IV is 16 bytes.
    /// </summary>
    public class ShareEncryptionHelper
    {
        //Key and IV | 128 to 256 bits encryption
        private static readonly string key = "12345678901234567890123456789012";
        private static readonly string iv = "1234567890123456";
        /// <summary>
        /// Encrypts the UTF-8 text of plainText and returns it as base64; the same input always
        /// gives the same output because the IV is fixed.
        /// </summary>
        public string Encrypt(string plainText)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = Encoding.UTF8.GetBytes(iv);

                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (var ms = new System.IO.MemoryStream())
                {
                    using (var cs = new System.Security.Cryptography.CryptoStream(ms, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                    using (var sw = new System.IO.StreamWriter(cs))
                        sw.Write(plainText);
                    // ToArray is called after the writer and the CryptoStream are disposed,
                    // because disposing them writes the final padded block.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
        /// <summary>
        /// Reverses Encrypt by decoding base64, decrypting and reading the text. Invalid base64
        /// throws FormatException, and a wrong key or bad padding throws a CryptographicException.
        /// </summary>
        public string Decrypt(string cipherText)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = Encoding.UTF8.GetBytes(iv);

                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (var ms = new System.IO.MemoryStream(Convert.FromBase64String(cipherText)))
                using (var cs = new System.Security.Cryptography.CryptoStream(ms, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                using (var sr = new System.IO.StreamReader(cs))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
