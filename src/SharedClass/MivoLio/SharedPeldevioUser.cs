/*
 * Manages login accounts in peldevio_user through SharedConnectData's Peldevio* helpers. It lists
 * and fetches active users (open='1') with their prename and group names, checks logins against
 * the conn.GetMD5 value of the password, and creates, edits, soft-deletes and re-passwords
 * accounts. InsertPeldevioUser validates its input in a fixed order, then calls the protected
 * Insert or Update depending on whether userId is empty, and confirms the write with a follow-up
 * lookup. ChangePassword follows the same pattern for the password alone. LoadImportUser copies
 * accounts over from SharedOpdUser. Results come back as message strings, with "Success" marking a
 * completed write.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    public class SharedPeldevioUser
    {
        /// <summary>
        /// The list and lookup methods put their result table in this helper's dataSql field before
        /// looping over it.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        string userId;
        string username;
        string password;
        string prenameCode;
        string prenameName;
        string fname;
        string lname;
        string groupId;
        string groupName;
        string cid;
        string fullname;
        /// <summary>
        /// Set only by CheckLoginByUsernameAndPassword; on every other instance it stays false.
        /// </summary>
        bool statusLogin;

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string PrenameCode
        {
            get { return prenameCode; }
            set { prenameCode = value; }
        }

        public string Fname
        {
            get { return fname; }
            set { fname = value; }
        }

        public string Lname
        {
            get { return lname; }
            set { lname = value; }
        }

        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        public string Cid
        {
            get { return cid; }
            set { cid = value; }
        }

        public string PrenameName
        {
            get { return prenameName; }
            set { prenameName = value; }
        }

        public string Fullname
        {
            get { return fullname; }
            set { fullname = value; }
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public bool StatusLogin
        {
            get { return statusLogin; }
            set { statusLogin = value; }
        }

        #region Function/Procedure
        /// <summary>
        /// Returns active users ordered by first name. The LEFT JOIN keeps users without a prename,
        /// while the INNER JOIN drops users whose group_id matches no group. An empty searchUser
        /// applies no filter. Otherwise the text is matched anywhere in username and fname joined
        /// with no separator, so username "nok" with fname "Sam" gives "nokSam", and the search
        /// "kSa" matches it. Errors are logged and the partial list is returned.
        /// </summary>
        public List<SharedPeldevioUser> GetPeldevioUserBySearchAll(string searchUser)
        {
            List<SharedPeldevioUser> lists = new List<SharedPeldevioUser>();
            try
            {
                string searchWhere = "";
                if (searchUser != "")
                {
                    searchWhere = " AND CONCAT(u.username,u.fname) LIKE '%" + conn.ReplaceStringToSql(searchUser) + "%' ";
                }

                conn.dataSql = conn.PeldevioGetDataSql("SELECT u.*,CONCAT(p.prename_name,u.fname,' ',u.lname) AS fullname,g.group_name,p.prename_name FROM peldevio_user u" +
                    " LEFT JOIN prename p ON p.prename_code=u.prename_code" +
                    " INNER JOIN peldevio_group_user g ON g.group_id=u.group_id" +
                    " WHERE u.open='1' " + searchWhere + " ORDER BY u.fname;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // Fullname is rebuilt here with no space after the prename, instead of being
                    // read from the query's fullname column. A NULL prename from the LEFT JOIN
                    // becomes an empty string through ToString.
                    lists.Add(new SharedPeldevioUser
                    {
                        UserId = row["user_id"].ToString(),
                        Username = row["username"].ToString(),
                        Password = row["password"].ToString(),
                        PrenameCode = row["prename_code"].ToString(),
                        PrenameName = row["prename_name"].ToString(),
                        Fname = row["fname"].ToString(),
                        Lname = row["lname"].ToString(),
                        Cid = row["cid"].ToString(),
                        GroupId = row["group_id"].ToString(),
                        GroupName = row["group_name"].ToString(),
                        Fullname = row["prename_name"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return lists;
        }

        /// <summary>
        /// If no active user matches, or the query fails, the returned instance has every string
        /// null. Each row read overwrites the same fields, so if several rows came back, the last
        /// one would win.
        /// </summary>
        public SharedPeldevioUser GetPeldevioUserByUserId(string userId)
        {
            SharedPeldevioUser user = new SharedPeldevioUser();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT u.*,CONCAT(p.prename_name,u.fname,' ',u.lname) AS fullname,g.group_name,p.prename_name FROM peldevio_user u" +
                    " LEFT JOIN prename p ON p.prename_code=u.prename_code" +
                    " INNER JOIN peldevio_group_user g ON g.group_id=u.group_id" +
                    " WHERE u.open='1' AND u.user_id='" + conn.ReplaceStringToSql(userId) + "';");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    user.UserId = row["user_id"].ToString();
                    user.Username = row["username"].ToString();
                    user.Password = row["password"].ToString();
                    user.PrenameCode = row["prename_code"].ToString();
                    user.PrenameName = row["prename_name"].ToString();
                    user.Fname = row["fname"].ToString();
                    user.Lname = row["lname"].ToString();
                    user.Cid = row["cid"].ToString();
                    user.GroupId = row["group_id"].ToString();
                    user.GroupName = row["group_name"].ToString();
                    user.Fullname = row["prename_name"].ToString() + row["fname"].ToString() + " " + row["lname"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return user;
        }

        /// <summary>
        /// A match on username and the GetMD5 value of the password sets UserId and StatusLogin
        /// true. If the username or password is empty, no query runs, and the instance comes back
        /// with UserId null and StatusLogin false. A failed lookup is logged and also leaves
        /// StatusLogin false.
        /// </summary>
        public SharedPeldevioUser CheckLoginByUsernameAndPassword(string username, string password)
        {
            SharedPeldevioUser user = new SharedPeldevioUser();
            try
            {
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                {
                    string passwordHash = conn.GetMD5(password);
                    user.UserId = conn.PeldevioSelectField("SELECT u.user_id FROM peldevio_user u WHERE u.open='1' AND u.username='" + conn.ReplaceStringToSql(username) + "' AND u.password='" + passwordHash + "';", "user_id");
                    user.StatusLogin = false;
                    if (!string.IsNullOrEmpty(user.UserId))
                    {
                        user.StatusLogin = true;
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return user;
        }

        /// <summary>
        /// Ignores open, so LoadImportUser treats the username of a soft-deleted account as already
        /// taken.
        /// </summary>
        public string GetUserIdByUsername(string userName)
        {
            return conn.PeldevioSelectField("SELECT u.user_id FROM peldevio_user u WHERE u.username='" + conn.ReplaceStringToSql(userName) + "'; ", "user_id");
        }

        /// <summary>
        /// Like GetUserIdByUsername, this and GetUserNameByUserId match users whatever their open
        /// value.
        /// </summary>
        public string GetCidByUserId(string userId)
        {
            return conn.PeldevioSelectField("SELECT u.cid FROM peldevio_user u WHERE u.user_id='" + conn.ReplaceStringToSql(userId) + "'; ", "cid");
        }

        public string GetUserNameByUserId(string userId)
        {
            return conn.PeldevioSelectField("SELECT u.username FROM peldevio_user u WHERE u.user_id='" + conn.ReplaceStringToSql(userId) + "'; ", "username");
        }

        /// <summary>
        /// Returns the message of the first failing check, so each call reports only one problem.
        /// An empty userId means create, which requires a password. A non-empty userId means edit,
        /// where an empty password keeps the stored one. The duplicate check excludes userId
        /// itself, so an edit may keep its own username. "Success" is returned only if the
        /// follow-up lookup finds the written row; otherwise the result is an empty string.
        /// </summary>
        public string InsertPeldevioUser(string username, string password, string confirmPassword, string prenameCode, string fname, string lname, string groupId, string cid, string userId)
        {
            string data = "";
            if (string.IsNullOrEmpty(prenameCode))
            {
                data = "กรุณาระบุ คำนำหน้า";
            }
            else if (string.IsNullOrEmpty(fname))
            {
                data = "กรุณาระบุ ชื่อ";
            }
            else if (string.IsNullOrEmpty(lname))
            {
                data = "กรุณาระบุ นามสกุล";
            }
            else if (string.IsNullOrEmpty(groupId))
            {
                data = "กรุณาระบุ กลุ่มงาน";
            }
            else if (string.IsNullOrEmpty(username))
            {
                data = "กรุณาระบุ Username";
            }
            else if (string.IsNullOrEmpty(password) && string.IsNullOrEmpty(userId))
            {
                data = "กรุณาระบุ Password";
            }
            else if (!string.IsNullOrEmpty(password) && password != confirmPassword)
            {
                // Reached only when a password was given and differs from confirmPassword; an edit
                // with both fields empty passes this check.
                data = "Confirm Password ไม่ถูกต้อง";
            }
            else if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT u.user_id FROM peldevio_user u WHERE u.open='1' AND u.username='" + conn.ReplaceStringToSql(username) + "' AND u.user_id!='" + conn.ReplaceStringToSql(userId ?? "") + "'; ", "user_id")))
            {
                // Reached only when no other active user has this username. The hash is used by
                // Insert, or by Update only when a new password was supplied.
                string passwordHash = conn.GetMD5(password);
                if (string.IsNullOrEmpty(userId))
                {
                    Insert(username, passwordHash, prenameCode, fname, lname, groupId, cid);
                    if (!string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT u.user_id FROM peldevio_user u WHERE u.username='" + conn.ReplaceStringToSql(username) + "' AND u.password='" + passwordHash + "';", "user_id")))
                    {
                        data = "Success";
                    }
                }
                else
                {
                    // pw is either empty or a whole "password='…'," fragment with its trailing
                    // comma, because Update splices it unchanged between the username and
                    // prename_code assignments.
                    string pw = "";
                    if (!string.IsNullOrEmpty(password) && (password == confirmPassword))
                    {
                        pw = "password='" + passwordHash + "',";
                    }
                    Update(username, pw, prenameCode, fname, lname, groupId, cid, userId);
                    // Confirms the edit by finding this id with the new username; it does not
                    // check the other fields.
                    if (!string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT u.user_id FROM peldevio_user u WHERE u.username='" + conn.ReplaceStringToSql(username) + "' AND u.user_id='" + conn.ReplaceStringToSql(userId) + "';", "user_id")))
                    {
                        data = "Success";
                    }
                }
            }
            else
            {
                data = "มี Username นี้อยู่แล้ว";
            }

            return data;
        }

        /// <summary>
        /// The password argument is inserted as the caller gives it, and a null prenameCode,
        /// groupId or cid becomes an empty string. open is not written, so whether the new row
        /// passes the open='1' filters depends on that column's default.
        /// </summary>
        protected void Insert(string userName, string password, string prenameCode, string fname, string lname, string groupId, string cid)
        {
            conn.PeldevioSqlCommand(@"INSERT INTO peldevio_user(username,password,prename_code,fname,lname,group_id,cid) VALUES(
                '" + conn.ReplaceStringToSql(userName) + @"',
                '" + password + @"',
                '" + conn.ReplaceStringToSql(prenameCode ?? "") + @"',
                '" + conn.ReplaceStringToSql(fname) + @"',
                '" + conn.ReplaceStringToSql(lname) + @"',
                '" + conn.ReplaceStringToSql(groupId ?? "") + @"',
                '" + conn.ReplaceStringToSql(cid ?? "") + @"');
            ");
        }

        /// <summary>
        /// Imports each SharedOpdUser whose LoginName is not yet any username here, active or not.
        /// Name is split on single spaces and only the first two pieces are kept: "A B C" gives
        /// fname "A" and lname "B" and drops "C". A single word leaves lname empty, and two spaces
        /// in a row produce an empty piece, so "A  B" also leaves lname empty. Every imported user
        /// gets the same fixed prename and group codes.
        /// </summary>
        public void LoadImportUser()
        {
            SharedClass.His.SharedOpdUser opdUser = new SharedClass.His.SharedOpdUser();
            List<SharedClass.His.SharedOpdUser> lists = opdUser.GetOpdUserAll();
            foreach (SharedClass.His.SharedOpdUser listOpdUser in lists)
            {
                string fname = "";
                string lname = "";
                if (!string.IsNullOrEmpty(listOpdUser.Name))
                {
                    string[] name = listOpdUser.Name.Split(' ');
                    if (name.Length > 1)
                    {
                        fname = name[0].ToString();
                        lname = name[1].ToString();
                    }
                    else if (name.Length == 1)
                    {
                        fname = name[0].ToString();
                    }
                }

                if (string.IsNullOrEmpty(GetUserIdByUsername(listOpdUser.LoginName)))
                {
                    Insert(listOpdUser.LoginName, listOpdUser.Passweb, "129", fname, lname, "2", listOpdUser.Cid);
                }
            }
        }

        /// <summary>
        /// Returns the message of the first failing check. The GetMD5 value of the old password is
        /// matched against an active row only when userId is non-empty. On a match, the new
        /// password's hash is written and "Success" is returned without re-reading the row.
        /// </summary>
        public string ChangePassword(string passwordOld, string passwordNew, string confirmPassword, string userId)
        {
            string data = "";
            if (string.IsNullOrEmpty(passwordOld))
            {
                data = "กรุณาระบุ Password เก่า";
            }
            else if (string.IsNullOrEmpty(passwordNew))
            {
                data = "กรุณาระบุ Password ใหม่";
            }
            else if (passwordNew != confirmPassword)
            {
                data = "Confirm Password ไม่ถูกต้อง";
            }
            else if (!string.IsNullOrEmpty(userId))
            {
                string password = conn.GetMD5(passwordOld);
                if (!string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT u.user_id FROM peldevio_user u WHERE u.open='1' AND u.password='" + password + "' AND u.user_id='" + conn.ReplaceStringToSql(userId) + "';", "user_id")))
                {
                    string pw = conn.GetMD5(passwordNew);
                    conn.PeldevioSqlCommand("UPDATE peldevio_user SET password='" + pw + "' WHERE user_id='" + conn.ReplaceStringToSql(userId) + "';");
                    data = "Success";
                }
                else
                {
                    data = "รหัสผ่านเก่า ไม่ถูกต้อง";
                }
            }
            else
            {
                data = "ไม่พบรหัส UserId";
            }

            return data;
        }

        /// <summary>
        /// password is either empty or a complete SET fragment ending in a comma, so the statement
        /// is well formed in both cases. A null prenameCode, groupId, cid or userId becomes an
        /// empty string.
        /// </summary>
        protected void Update(string userName, string password, string prenameCode, string fname, string lname, string groupId, string cid, string userId)
        {
            conn.PeldevioSqlCommand("UPDATE peldevio_user SET " +
                "username='" + conn.ReplaceStringToSql(userName) + "'," +
                password +
                "prename_code='" + conn.ReplaceStringToSql(prenameCode ?? "") + "'," +
                "fname='" + conn.ReplaceStringToSql(fname) + "'," +
                "lname='" + conn.ReplaceStringToSql(lname) + "'," +
                "group_id='" + conn.ReplaceStringToSql(groupId ?? "") + "'," +
                "cid='" + conn.ReplaceStringToSql(cid ?? "") + "'" +
                " WHERE user_id='" + conn.ReplaceStringToSql(userId ?? "") + "';");
        }

        /// <summary>
        /// Soft delete that sets open to 0. The user then disappears from the list, lookup and
        /// login queries that require open='1', and the username is freed for InsertPeldevioUser's
        /// duplicate check. GetUserIdByUsername still finds the row.
        /// </summary>
        public void DeletePeldevioUserByUserId(string userId)
        {
            conn.PeldevioSqlCommand("UPDATE peldevio_user SET open=0 WHERE user_id='" + conn.ReplaceStringToSql(userId) + "'; ");
        }
        #endregion
    }
}
