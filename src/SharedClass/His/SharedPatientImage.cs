/*
 * Loads a patient's stored picture by hospital number and returns it as a Base64 string inside a
 * new SharedPatientImage. Both lookups run the same query with the number escaped by
 * EscapeSqlLiteral. They differ only in which connection call runs it: HisGetDataSql, or
 * MyGetDataSql with conn.PatientImage. Each result table is stored in the shared conn.dataSql
 * field before it is read. Errors are logged and swallowed, so when nothing is found or the query
 * fails the caller gets an object whose Image is null.
 */
using System;
using System.Data;

namespace SharedClass.His
{
    public class SharedPatientImage
    {
        private SharedConnectData conn = new SharedConnectData();

        private string _image;
        public string Image
        {
            get { return this._image; }
            set { this._image = value; }
        }

        public SharedPatientImage GetImageByHn(string hn)
        {
            SharedPatientImage sharedPatientImage = new SharedPatientImage();

            try
            {
                conn.dataSql = conn.HisGetDataSql("SELECT i.image FROM patient_image i WHERE i.hn='" + EscapeSqlLiteral(hn) + "';");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    // A DBNull image converts to an empty string and is skipped, leaving Image
                    // null. If several rows match, the last non-empty one wins.
                    if (!string.IsNullOrEmpty(row["image"].ToString()))
                    {
                        byte[] barrImage1 = (byte[])row["image"];
                        sharedPatientImage.Image = Convert.ToBase64String(barrImage1);
                    }
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedPatientImage;
        }


        public SharedPatientImage GetPtImageByHn(string hn)
        {
            SharedPatientImage sharedPatientImage = new SharedPatientImage();
            try
            {
                conn.dataSql = conn.MyGetDataSql("SELECT i.image FROM patient_image i WHERE i.hn='" + EscapeSqlLiteral(hn) + "';",conn.PatientImage);

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    if (!string.IsNullOrEmpty(row["image"].ToString()))
                    {
                        byte[] barrImage1 = (byte[])row["image"];
                        sharedPatientImage.Image = Convert.ToBase64String(barrImage1);
                    }
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return sharedPatientImage;
        }

        /// <summary>
        /// Null passes through unchanged. Otherwise backslashes and then single quotes are doubled,
        /// so O'Brien becomes O''Brien.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

    }
}
