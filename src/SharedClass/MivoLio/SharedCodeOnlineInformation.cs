/*
 * Stores and reads one online_information row per cid through a SharedConnectData instance.
 * InserCodeOnlineInformation first looks the cid up and then either inserts a new row or rewrites
 * the existing one, so repeated calls for the same cid keep updating the row that lookup finds.
 * Both paths stamp the current database date and time and reset status_id to '1'.
 * GetStatusIdOnlineInformation reads that status back. Both methods return a fresh instance
 * carrying the result and leave the instance they are called on unchanged, apart from its
 * connection's dataSql.
 */
using System;
using System.Data;
using SharedClass;
namespace SharedClass.MivoLio
{
    public class SharedCodeOnlineInformation
    {
        /// <summary>
        /// Each instance owns its own connection helper; every query stores its result table in the
        /// helper's dataSql field, replacing the previous one.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        private string cid;
        private string fullname;
        private string phone_edit;
        private string address_edit;
        private string occupation_edit;
        private string status_id;
        private string status_edit;
        private string message;

        public string Cid
        {
            get
            {
                return cid;
            }

            set
            {
                cid = value;
            }
        }

        public string Fullname
        {
            get
            {
                return fullname;
            }

            set
            {
                fullname = value;
            }
        }

        public string Phone_edit
        {
            get
            {
                return phone_edit;
            }

            set
            {
                phone_edit = value;
            }
        }

        public string Address_edit
        {
            get
            {
                return address_edit;
            }

            set
            {
                address_edit = value;
            }
        }

        public string Occupation_edit
        {
            get
            {
                return occupation_edit;
            }

            set
            {
                occupation_edit = value;
            }
        }

        public string Status_id
        {
            get
            {
                return status_id;
            }

            set
            {
                status_id = value;
            }
        }

        public string Status_edit
        {
            get
            {
                return status_edit;
            }

            set
            {
                status_edit = value;
            }
        }

        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }

        /// <summary>
        /// Doubles every backslash and every single quote so the value can sit inside a
        /// single-quoted SQL literal, for example O'Neil becomes O''Neil and a\b becomes a\\b; null
        /// is returned unchanged, and concatenating it then yields an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// statusEdit comes before occupationEdit in the parameter list, so callers must pass them
        /// in this order. Nothing is caught here, so a failing lookup or command reaches the
        /// caller; Message is set to "success" in both branches whenever no exception occurs,
        /// whatever the command returns.
        /// </summary>
        public SharedCodeOnlineInformation InserCodeOnlineInformation(string cid,string fullname,string phoneEdit,string addressEdit,string statusEdit, string occupationEdit,string Chwpart, string Amppart,string Tmbpart,string Addrpart,string Moopart)
        {
            SharedCodeOnlineInformation sharedCodeOnlineInformation = new SharedCodeOnlineInformation();
            // A null or empty result from the lookup chooses the insert path; any found cid
            // chooses the update path.
            if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT cid FROM online_information WHERE cid = '" + EscapeSql(cid) + "'", "cid")))
            {
                conn.PeldevioSqlCommand("INSERT INTO online_information(cid, fullname, date, time, status_id,phone_edit,address_edit,status_edit,occupation_edit,chwpart,amppart,tmbpart,addrpart,moopart) VALUES('" + EscapeSql(cid) + "','" + EscapeSql(fullname) + "',CURDATE(),CURTIME(),'1','" + EscapeSql(phoneEdit) + "','" + EscapeSql(addressEdit) + "','" + EscapeSql(statusEdit) + "','" + EscapeSql(occupationEdit) + "','" + EscapeSql(Chwpart) + "','" + EscapeSql(Amppart) + "','" + EscapeSql(Tmbpart) + "','" + EscapeSql(Addrpart) + "','" + EscapeSql(Moopart) + "');");

                sharedCodeOnlineInformation.Message = "success";
            }
            else 
            {
                // Rewrites every editable column of the existing row, including cid with its own
                // value, and refreshes date, time and status_id just as the insert does.
                conn.PeldevioSqlCommand(@"UPDATE online_information SET
                cid = '" + EscapeSql(cid) + @"', 
                fullname = '" + EscapeSql(fullname) + @"', 
                date = CURDATE(), 
                time = CURTIME(), 
                status_id = '1', 
                phone_edit = '" + EscapeSql(phoneEdit) + @"',
                address_edit = '" + EscapeSql(addressEdit) + @"',
                status_edit = '" + EscapeSql(statusEdit) + @"',
                occupation_edit = '" + EscapeSql(occupationEdit) + @"',
                chwpart = '" + EscapeSql(Chwpart) + @"' ,
                amppart = '" + EscapeSql(Amppart) + @"' ,
                tmbpart = '" + EscapeSql(Tmbpart) + @"', 
                addrpart = '" + EscapeSql(Addrpart) + @"', 
                moopart = '" + EscapeSql(Moopart) + @"'
                WHERE cid = '" + EscapeSql(cid) + "';");

                sharedCodeOnlineInformation.Message = "success";
            }

            return sharedCodeOnlineInformation;
        }

        /// <summary>
        /// Status_id stays null when no row matches or the query fails; failures are logged through
        /// the connection and not rethrown.
        /// </summary>
        public SharedCodeOnlineInformation GetStatusIdOnlineInformation(string cid)
        {
            SharedCodeOnlineInformation SharedCodeOnlineInformation = new SharedCodeOnlineInformation();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                   SELECT status_id FROM online_information WHERE  cid ='"+EscapeSql(cid)+@"' LIMIT 1; 
                ");
                // LIMIT 1 means this loop runs at most once.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    SharedCodeOnlineInformation.Status_id = row["status_id"].ToString();
                }
            }
            catch (Exception e)
            {
                conn.WriteLog(e.ToString());
            }
            return SharedCodeOnlineInformation;
        }
    }
}
