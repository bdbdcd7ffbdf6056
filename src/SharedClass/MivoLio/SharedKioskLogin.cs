/*
 * Records which user is logged in on each kiosk computer in kiosk_login, and reads it back with a
 * LEFT JOIN to peldevio_user for the username. InsertKioskLogin sends a delete of the computer's
 * existing rows and the new insert together in one command string, so earlier rows for that
 * computer are replaced.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedKioskLogin
    {
        SharedConnectData conn = new SharedConnectData();
        private string computerName;
        private string userId;
        private string userName;

        public string ComputerName
        {
            get
            {
                return computerName;
            }

            set
            {
                computerName = value;
            }
        }

        public string UserId
        {
            get
            {
                return userId;
            }

            set
            {
                userId = value;
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }

            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Because of the LEFT JOIN, a login whose user_id has no user row still comes back, with
        /// an empty UserName. If no row matches or the query fails, every property stays null, and
        /// failures are logged.
        /// </summary>
        public SharedKioskLogin GetKioskLoginByComputerName(string computerName)
        {
            SharedKioskLogin shared = new SharedKioskLogin();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT k.* ,u.username"+
                    " FROM kiosk_login k"+
                    " LEFT JOIN peldevio_user u ON u.user_id=k.user_id "+
                    "WHERE k.computer_name='"+SqlValue(computerName)+"'; ");
                foreach (DataRow data in conn.dataSql.Rows)
                {
                    shared.ComputerName = data["computer_name"].ToString();
                    shared.UserId = data["user_id"].ToString();
                    shared.UserName = data["username"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return shared;
        }
        /// <summary>
        /// login 
        /// </summary>
        public string InsertKioskLogin(string computerName, string userId,string templateId) 
        {
            // An empty string means the login was written. An empty templateId is stored as SQL
            // NULL, and any other value is quoted.
            string resultState = "";
            if (string.IsNullOrEmpty(templateId))
            {
                templateId = "NULL";
            }
            else
            {
                templateId = "'" + SqlValue(templateId) + "'";
            }
            // Both the computer name and the user id are required. Without them no SQL runs, and
            // the fixed message below is returned.
            if (!string.IsNullOrEmpty(computerName)&&!string.IsNullOrEmpty(userId))
            {
                conn.PeldevioSqlCommand("DELETE FROM kiosk_login "+
                    "WHERE computer_name='"+SqlValue(computerName)+"';"+
                    "INSERT INTO kiosk_login(computer_name, user_id,template_id) VALUES('" + SqlValue(computerName) + "','" + SqlValue(userId) + "',"+templateId+");");
            }
            else
            {
                resultState = "ไม่พบ ComputerName หรือ user id";
            }
            return resultState;
        }

        public string GetUserNameLoginKiosk(string computerName)
        {
            // Returns only the username from the same join that GetKioskLoginByComputerName uses.
            return conn.PeldevioSelectField("SELECT u.username" +
                    " FROM kiosk_login k" +
                    " LEFT JOIN peldevio_user u ON u.user_id=k.user_id " +
                    "WHERE k.computer_name='" + SqlValue(computerName) + "'; ","username");
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }
    }
}
