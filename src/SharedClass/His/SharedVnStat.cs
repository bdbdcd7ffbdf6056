/*
 * Reads and writes vn_stat rows keyed by vn; the two payment checks return "Y" or "N" strings.
 */
namespace SharedClass.His
{
    public class SharedVnStat
    {
        private SharedConnectData conn = new SharedConnectData();

        public string GetVnStatByVn(string vn)
        {
            return conn.HisSelectField("SELECT v.vn FROM vn_stat v WHERE v.vn=@p0;", "vn", vn);
        }

        public string CheckStatusPaymoneyByVn(string vn)
        {
            // Returns "N" only when the row shows paid_money above rcpt_money; for example, paid
            // 500 and received 300 gives "N". A settled visit, or a vn with no vn_stat row, gives
            // "Y".
            return string.IsNullOrEmpty(conn.HisSelectField("SELECT v.vn FROM vn_stat v WHERE v.vn=@p0 AND v.paid_money>v.rcpt_money;", "vn", vn)) ? "Y" : "N";
        }

        public string CheckStatusPaymoneyAndPttype(string vn)
        {
            // Runs the same check, but an outstanding amount counts only when the visit's pttype
            // has paidst '01' or '03'; every other pttype gives "Y".
            return string.IsNullOrEmpty(conn.HisSelectField("SELECT v.vn FROM vn_stat v INNER JOIN pttype p ON p.pttype=v.pttype WHERE v.vn=@p0 AND v.paid_money>v.rcpt_money AND p.paidst IN('01','03');", "vn", vn)) ? "Y" : "N";
        }

        public void InsertVnStat(string vn, string hn, string pttype, string departmentCode, string vstDate, string hospitalCode, string hospMain, string hospSub,
            string cardId, string expireDate, string startDate, string computerName, string insuranceInProvince)
        {
            // Empty expiry or start dates are passed as null instead of an empty string.
            conn.InsertTableHis("INSERT INTO vn_stat(vn,hn,pttype,spclty,vstdate,hcode,hospmain,hospsub,pttypeno,pttype_expire,pttype_begin,pttype_in_province) VALUES(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11);", computerName,
                vn, hn, pttype, departmentCode, vstDate, hospitalCode, hospMain, hospSub, cardId,
                string.IsNullOrEmpty(expireDate) ? null : expireDate, string.IsNullOrEmpty(startDate) ? null : startDate, insuranceInProvince);
        }
    }
}
