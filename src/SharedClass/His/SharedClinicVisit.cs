/*
 * Adds clinic_visit rows for a visit by copying the patient's clinicmember rows: one row per
 * clinic the hn belongs to, and none if it belongs to no clinic.
 */
namespace SharedClass.His
{
    public class SharedClinicVisit
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertClinicVisit(string hn, string vn, string computerName)
        {
            conn.InsertTableHis("INSERT INTO clinic_visit(vn,clinic,hn) SELECT @p0,c.clinic,c.hn FROM clinicmember c WHERE c.hn=@p1;", computerName, vn, hn);
        }
    }
}
