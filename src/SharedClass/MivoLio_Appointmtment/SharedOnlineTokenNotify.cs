/*
 * Stores and removes one access token per cid in online_token_notify. InsertOnlineTokenNotify
 * validates its input, updates the row found for the cid or inserts a new one, and then confirms a
 * row exists. DeleteOnlineTokenNotify removes the cid's rows and confirms none are left.
 */
using SharedClass.MivoLio;

namespace SharedClass.MivoLio_Appointmtment
{
    public class SharedOnlineTokenNotify
    {
        private SharedConnectData conn = new SharedConnectData();
        private string id;
        private string access_token;
        private string cid;
        private string message;

        public string Id { get => id; set => id = value; }
        public string Access_token { get => access_token; set => access_token = value; }
        public string Cid { get => cid; set => cid = value; }
        public string Message { get => message; set => message = value; }

        /// <summary>
        /// Returns "success" or a message naming the missing input, and an empty token is reported
        /// before an empty cid. The final check only looks for some row with the cid, so it does
        /// not compare the stored token with the one passed in.
        /// </summary>
        public string InsertOnlineTokenNotify(string accessToken,string cid)
        {
            string message = "";
            if (string.IsNullOrEmpty(accessToken))
            {
                message = "ไม่พบ AccessToken";
            }
            else if (string.IsNullOrEmpty(cid))
            {
                message = "ไม่พบ CID";
            }
            else
            {
                accessToken = conn.ReplaceStringToSql(accessToken);
                cid = conn.ReplaceStringToSql(cid);
                // A non-empty id selects the update branch. Only the row with that id is changed,
                // and its cid is rewritten to the same value.
                string id_save = conn.PeldevioSelectField(
                     "SELECT id FROM online_token_notify WHERE cid ='" + cid + "'",
                     "id");
                if (string.IsNullOrEmpty(id_save))
                {
                    conn.PeldevioSqlCommand("INSERT INTO online_token_notify(access_token, cid) " +
                        "VALUES('" + accessToken + "' , '"+ cid + "');");
                    
                }
                else
                {
                    conn.PeldevioSqlCommand("UPDATE online_token_notify SET access_token='" + accessToken + "',cid='"+cid+"' WHERE id='" + id_save + "'; ");
                }


                if (!string.IsNullOrEmpty(conn.PeldevioSelectField(
                    @"SELECT id FROM online_token_notify WHERE cid='" + cid + "';",
                    "id")))
                {
                    message = "success";

                }
                else
                {
                    message = "บันทึกไม่สำเร็จ";
                }
            }

            
            return message;
        }
        /// <summary>
        /// Message is "success" only when no row for the cid remains after the delete; otherwise it
        /// stays null. The id &gt; 0 condition limits the delete to rows with positive ids.
        /// </summary>
        public SharedOnlineTokenNotify DeleteOnlineTokenNotify(string cid)
        {
            SharedOnlineTokenNotify result = new SharedOnlineTokenNotify();
            cid = conn.ReplaceStringToSql(cid);
            conn.PeldevioSqlCommand("DELETE FROM online_token_notify WHERE cid ='" + cid + "' AND id > 0;");

            if(string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT id FROM online_token_notify WHERE cid ='" + cid + "';", "id")))
            {
                result.Message = "success";
            }
            return result;
        }
    }
}
