/*
 * Expands a short name prefix to its long form from provis_pname, falling back to the input
 * itself.
 */
using System;

namespace SharedClass.His
{
    public class SharedPname
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Null or empty input skips the query and is returned as is. When the lookup finds nothing
        /// or throws, the error is logged and the input comes back unchanged.
        /// </summary>
        public string GetFullPNameByShortName(string shortName)
        {
            string hosPName = "";
            try
            {
                if(!string.IsNullOrEmpty(shortName))
                {
                    hosPName = conn.HisSelectField("SELECT p.provis_pname_long_name AS cc FROM provis_pname p where p.provis_pname_short_name = '" + shortName.Replace("\\", "\\\\").Replace("'", "''") + "';", "cc");
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            if (!string.IsNullOrEmpty(hosPName))
            {
                return hosPName;
            }
            else
            {
                return shortName;
            }
        }


    }
}
