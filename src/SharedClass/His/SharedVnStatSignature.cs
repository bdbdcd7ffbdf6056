/*
 * Stores four signatures for a visit, read from the ovst, opitemrece, opdscreen and lab head
 * lookups, as one vn_stat_signature row.
 */
namespace SharedClass.His
{
    public class SharedVnStatSignature
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertVnStatSignature(string vn, string computerName)
        {
            // All four lookups run before the insert, so the row holds their values at call time.
            conn.InsertTableHis("INSERT INTO vn_stat_signature(vn,ovst_signature,opitemrece_signature,opdscreen_signature,lab_head_signature) VALUES(@p0,@p1,@p2,@p3,@p4);", computerName,
                vn, new SharedOvst().GetOvstSignature(vn), new SharedOpitemrece().GetOpitemreceSignature(vn), new SharedOpdScreen().GetOpdScreenSignature(vn), new SharedLabHead().GetLabHeadSignature(vn));
        }
    }
}
