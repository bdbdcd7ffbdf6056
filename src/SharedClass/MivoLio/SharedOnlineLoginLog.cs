/*
 * Checks a mobile-app login against the patient records and, on success, appends a row to
 * online_login_log. The returned object carries the login flag, the patient's CID and HN, a doctor
 * flag and a message.
 */
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using SharedClass.His;

namespace SharedClass.MivoLio
{
    public class SharedOnlineLoginLog
    {
        SharedConnectData conn = new SharedConnectData();
        private bool statusLogin;     
        private string statusDoctor;    
        private string cid;
        private string hn;
        private string message;

        public bool StatusLogin { get => statusLogin; set => statusLogin = value; }
        public string StatusDoctor { get => statusDoctor; set => statusDoctor = value; }
        public string Cid { get => cid; set => cid = value; }
        public string Hn { get => hn; set => hn = value; }
        public string Message { get => message; set => message = value; }

        private static string EscapeSql(string value)
        {
            return string.IsNullOrEmpty(value) ? value : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// Success depends only on GetLoginByCid returning a non-empty Cid. StatusDoctor is "Y"
        /// when the patient has a DoctorCode and "N" otherwise. A failed login writes no log row
        /// and leaves Cid, Hn and StatusDoctor unset.
        /// </summary>
        public SharedOnlineLoginLog CheckLogin(string userName, string password)
        {
            SharedOnlineLoginLog sharedOnlineLoginLog = new SharedOnlineLoginLog();
            SharedPatient sharedPatient = new SharedPatient();
            sharedPatient = sharedPatient.GetLoginByCid(userName, password);
            if (!string.IsNullOrEmpty(sharedPatient.Cid))
            {
                sharedOnlineLoginLog.StatusLogin = true;
                sharedOnlineLoginLog.Cid = sharedPatient.Cid;
                sharedOnlineLoginLog.Hn = sharedPatient.Hn;
                sharedOnlineLoginLog.Message = "success";
                if (!string.IsNullOrEmpty(sharedPatient.DoctorCode))
                {
                    sharedOnlineLoginLog.StatusDoctor = "Y";
                }
                else
                {
                    sharedOnlineLoginLog.StatusDoctor = "N";
                }
                // The cid column receives userName, not the Cid returned by the lookup. The status
                // column receives the message "success", and notify_status starts at 0.
                conn.PeldevioSqlCommand(@"INSERT INTO online_login_log(hn, cid, system, status, date, time,notify_status) VALUES('" + EscapeSql(sharedPatient.Hn) + "','" + EscapeSql(userName) + "','APP_MOBILE','" + EscapeSql(sharedOnlineLoginLog.Message) + "',CURDATE(),CURTIME(),0);");
            }
            else
            {
                sharedOnlineLoginLog.StatusLogin = false;
                sharedOnlineLoginLog.Message = "false";
            }
            return sharedOnlineLoginLog;
        }
    }
}
