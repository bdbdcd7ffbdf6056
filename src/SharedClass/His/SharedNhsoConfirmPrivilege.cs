/*
 * Marks a confirm-privilege row, found by its nhso_seq, as cancelled, storing the database time,
 * the cancel response JSON and the staff code.
 */
namespace SharedClass.His
{
    public class SharedNhsoConfirmPrivilege
    {
        private SharedConnectData conn = new SharedConnectData();

        public void UpdateNhsoConfirmPrivilegeCancel(long claimSeq, string responseJson, string officerDoctorCode)
        {
            conn.HisSqlCommand("UPDATE nhso_confirm_privilege SET nhso_cancel_datetime=NOW(),nhso_cancel_response=@p0,nhso_cancel_staff=@p1 WHERE nhso_seq=@p2;", responseJson, officerDoctorCode, claimSeq);
        }
    }
}
