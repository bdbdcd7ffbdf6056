/*
 * Looks up opduser accounts in the HIS database: it lists all users, maps a citizen ID to a
 * display name or login name and back, and finds an officer's doctor code. The single-field
 * lookups return whatever HisSelectField yields for the named column. GetOpdUserAll has no
 * try/catch, so a database error reaches the caller. GetOfficerDoctorCode logs errors and returns
 * an empty object instead.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedOpdUser
    {
        string loginName, name, passweb, cid, officerDoctorCode;
        SharedConnectData conn = new SharedConnectData();

        public string LoginName { get => loginName; set => loginName = value; }
        public string Name { get => name; set => name = value; }
        public string Passweb { get => passweb; set => passweb = value; }
        public string Cid { get => cid; set => cid = value; }
        public string OfficerDoctorCode { get => officerDoctorCode; set => officerDoctorCode = value; }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, and leaves null as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Loads every opduser row, including passweb, into new objects. OfficerDoctorCode is not
        /// filled here.
        /// </summary>
        public List<SharedOpdUser> GetOpdUserAll()
        {
            List<SharedOpdUser> item = new List<SharedOpdUser>();
            conn.dataSql = conn.HisGetDataSql(@"SELECT o.* FROM opduser o;");
            foreach (DataRow row in conn.dataSql.Rows)
            {
                item.Add(new SharedOpdUser
                {
                    LoginName = row["loginname"].ToString(),
                    Name = row["name"].ToString(),
                    Passweb = row["passweb"].ToString(),
                    Cid = row["cid"].ToString()
                });
            }
            return item;
        }

        public string GetOpdUsrtNameByCId(string cid)
        {
            return conn.HisSelectField(@"SELECT o.name FROM opduser o WHERE o.cid='" + SqlText(cid) + @"';", "name");
        }

        public string GetCidByUserName(string userName)
        {
            // The cid here comes from the doctor table through o.doctorcode, not from opduser.
            // Because of the LEFT JOIN, a login with no matching doctor yields a NULL cid.
            // GetCidByLoginUserName reads opduser.cid directly instead.
            return conn.HisSelectField(@"SELECT d.cid FROM opduser o LEFT JOIN doctor d ON o.doctorcode = d.code WHERE o.loginname = '" + SqlText(userName) + "';", "cid");
        }

        public string GetOpdUsrtLoginNameByCId(string cid)
        {
            return conn.HisSelectField(@"SELECT o.loginname FROM opduser o WHERE o.cid='" + SqlText(cid) + @"';", "loginname");
        }

        public string GetCidByLoginUserName(string userName)
        {
            return conn.HisSelectField(@"SELECT o.cid FROM opduser o WHERE o.loginname = '" + SqlText(userName) + "';", "cid");
        }

        /// <summary>
        /// Joins officer to opduser on the citizen ID. If several officer rows match, the last one
        /// read overwrites the earlier ones. With no match, OfficerDoctorCode stays null.
        /// </summary>
        public SharedOpdUser GetOfficerDoctorCode(string cid)
        {
            SharedOpdUser result = new SharedOpdUser();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT oc.officer_doctor_code FROM officer oc 
                    INNER JOIN opduser o ON o.cid = oc.officer_cid
                    AND o.cid ='"+SqlText(cid)+@"'");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    result.OfficerDoctorCode = row["officer_doctor_code"].ToString();
                }
            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return result;
        }



    }
}
