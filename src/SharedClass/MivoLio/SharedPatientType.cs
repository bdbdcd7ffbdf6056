/*
 * Fills a DropDownList with the rows of patient_type, ordered by patient_name_id, with
 * patient_name as the text and patient_name_id as the value.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace SharedClass.MivoLio
{
    public class SharedPatientType
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// โหลดข้อมูล ใน DropDownList
        /// </summary>
        public void LoadPatientTypekDdl(DropDownList ddl)
        {
            // The list is cleared first so loading it again does not duplicate items.
            ddl.Items.Clear();

            try
            {
                int i = 0;

                conn.dataSql = conn.PeldevioGetDataSql("SELECT w.* FROM patient_type w ORDER BY w.patient_name_id; ");

                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    // Inserting at a rising index adds items in query order, the same as
                    // appending.
                    ddl.Items.Insert(i, new ListItem(dr["patient_name"].ToString(), dr["patient_name_id"].ToString()));
                    i++;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // The error is logged in full, then rethrown as a new Exception that keeps only
                // the message.
                throw new Exception(ex.Message);
            }
        }
    }
}
