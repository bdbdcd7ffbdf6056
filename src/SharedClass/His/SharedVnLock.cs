/*
 * Manages vn_lock rows that mark a visit as held by a computer. Insert stores NOW() as the lock
 * time; rows can be looked up by visit or by computer and deleted by visit. Insert returns
 * whatever InsertTableHis returns, and GetVn returns the vn only when a lock row exists for it.
 */
using System.Windows;

namespace SharedClass.His
{
    public class SharedVnLock
    {
        private SharedConnectData conn = new SharedConnectData();

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        public string GetVnByComputerName(string computerName)
        {
            return this.conn.HisSelectField("SELECT v.vn FROM vn_lock v WHERE v.lock_computer='" + SqlText(computerName) + "'; ", "vn");
        }

        public string GetVn(string vn)
        {
            return this.conn.HisSelectField("SELECT v.vn FROM vn_lock v WHERE v.vn='" + SqlText(vn) + "'; ", "vn");
        }

        public void DeleteVnLockByVn(string vn, string computerName)
        {
            this.conn.InsertTableHis("DELETE FROM vn_lock WHERE vn='" + SqlText(vn) + "';", computerName);
        }

        public string Insert(string vn, string computerName)
        {
            return this.conn.InsertTableHis(@"INSERT INTO vn_lock(vn,lock_date_time,lock_computer) VALUES('" + SqlText(vn) + "',NOW(),'" + SqlText(computerName) + "')", computerName);
        }
    }
}
