using System.Collections.Generic;

using System.Data;

using System;

namespace SharedClass.His
{
    /// <summary>
    /// Row model and lookup service for the thaiaddress table. Provinces, districts and
    /// subdistricts share one table and are told apart by codetype '1', '2' and '3'.
    /// </summary>
    public class SharedThaiAddress
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Doubles backslashes and single quotes so a name can sit inside a single-quoted SQL
        /// literal, e.g. a\b'c becomes a\\b''c. Null comes back as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Which fields are set depends on the method that built the instance. Each single lookup
        /// fills its own code/name pair, and each list method sets Name plus one part code.
        /// </summary>
        private string provinceCode;
        private string provinceName;
        private string aumphurCode;
        private string aumphurName;
        private string tambonCode;
        private string tambonName;
        private string name;
        private string chwpart;
        private string amppart;
        private string tmbpart;

        public string ProvinceCode
        {
            get
            {
                return this.provinceCode;
            }

            set
            {
                this.provinceCode = value;
            }
        }

        public string ProvinceName
        {
            get
            {
                return this.provinceName;
            }

            set
            {
                this.provinceName = value;
            }
        }

        public string AumphurCode
        {
            get
            {
                return this.aumphurCode;
            }

            set
            {
                this.aumphurCode = value;
            }
        }

        public string AumphurName
        {
            get
            {
                return this.aumphurName;
            }

            set
            {
                this.aumphurName = value;
            }
        }

        public string TambonCode
        {
            get
            {
                return this.tambonCode;
            }

            set
            {
                this.tambonCode = value;
            }
        }

        public string TambonName
        {
            get
            {
                return this.tambonName;
            }

            set
            {
                this.tambonName = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string Chwpart
        {
            get
            {
                return this.chwpart;
            }

            set
            {
                this.chwpart = value;
            }
        }

        public string Amppart
        {
            get
            {
                return this.amppart;
            }

            set
            {
                this.amppart = value;
            }
        }

        public string Tmbpart
        {
            get
            {
                return this.tmbpart;
            }

            set
            {
                this.tmbpart = value;
            }
        }

        /// <summary>
        /// Returns all provinces (codetype '1') ordered by addressid, with only Name and Chwpart
        /// set. On a failure the error is logged and the rows read so far are returned, possibly
        /// none.
        /// </summary>
        public List<SharedThaiAddress> GetThaiaddressChwpartAll()
        {
            List<SharedThaiAddress> dataSource = new List<SharedThaiAddress>();
            try
            {
                // The result table is kept on the shared connection object, and the loop reads the
                // table that this call just stored there.
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT name,chwpart FROM thaiaddress WHERE codetype ='1' ORDER BY addressid");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    dataSource.Add(new SharedThaiAddress()
                    {
                        Name = row["name"].ToString(),
                        Chwpart = row["chwpart"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return dataSource;
        }

        /// <summary>
        /// Districts (codetype '2') of one province, with only Name and Amppart set. There is no
        /// ORDER BY, so row order is whatever the database returns.
        /// </summary>
        public List<SharedThaiAddress> GetThaiaddressAmppartByChwpart(string chwpart)
        {
            List<SharedThaiAddress> dataSource = new List<SharedThaiAddress>();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                   SELECT name,amppart FROM thaiaddress WHERE chwpart ='" + chwpart + "' AND codetype ='2'");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    dataSource.Add(new SharedThaiAddress()
                    {
                        Name = row["name"].ToString(),
                        Amppart = row["amppart"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return dataSource;
        }

        /// <summary>
        /// Subdistricts (codetype '3') within one province and district, with only Name and Tmbpart
        /// set. Failures are logged and yield whatever was read.
        /// </summary>
        public List<SharedThaiAddress> GetThaiaddressTmbpartByChwpartAndAmppart(string chwpart, string amppart)
        {
            List<SharedThaiAddress> dataSource = new List<SharedThaiAddress>();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                  SELECT name,tmbpart FROM thaiaddress WHERE chwpart='" + chwpart + "' AND amppart ='" + amppart + "' AND codetype ='3'");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    dataSource.Add(new SharedThaiAddress()
                    {
                        Name = row["name"].ToString(),
                        Tmbpart = row["tmbpart"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return dataSource;
        }

        /// <summary>
        /// Never returns null. When no row matches or the query fails, ProvinceCode and
        /// ProvinceName stay unset.
        /// </summary>
        public SharedThaiAddress GetProvinceByCode(string provinceCode)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart='" + provinceCode + @"' AND t.codetype='1' 
                ");

                // Each row overwrites the previous one, so when several rows match, the last one
                // wins.
                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.ProvinceCode = row["chwpart"].ToString();
                    data.ProvinceName = row["name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }

        /// <summary>
        /// Fills AumphurCode and AumphurName from the last codetype '2' row matching both codes.
        /// Both stay unset on no match.
        /// </summary>
        public SharedThaiAddress GetAumphurByCode(string provinceCode, string aumphurCode)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart='" + provinceCode + @"' AND t.amppart='" + aumphurCode + @"' AND t.codetype='2' ;
                ");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.AumphurCode = row["amppart"].ToString();
                    data.AumphurName = row["name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }

        /// <summary>
        /// The name is escaped and compared exactly. Unlike GetAumphurCodeByName, no "อำเภอ" prefix
        /// is stripped, so the caller must pass the stored text.
        /// </summary>
        public SharedThaiAddress GetAumphurByAumphurName(string provinceCode, string aumphurName)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart='" + provinceCode + @"' AND t.name='" + EscapeSql(aumphurName) + @"' AND t.codetype='2' ;
                ");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.AumphurCode = row["amppart"].ToString();
                    data.AumphurName = row["name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }

        /// <summary>
        /// Fills TambonCode and TambonName from the last codetype '3' row matching all three codes.
        /// Both stay unset on no match.
        /// </summary>
        public SharedThaiAddress GetTambonByCode(string provinceCode, string aumphurCode, string tambonCode)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart='" + provinceCode + @"' AND t.amppart='" + aumphurCode + @"' AND t.tmbpart='" + tambonCode + @"' AND t.codetype='3' ;
                ");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.TambonCode = row["tmbpart"].ToString();
                    data.TambonName = row["name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }

        /// <summary>
        /// Exact name match within the given province and district, with no prefix stripped. Only
        /// the name is escaped.
        /// </summary>
        public SharedThaiAddress GetTambonByTambonName(string provinceCode, string aumphurCode, string tambonName)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart='" + provinceCode + @"' AND t.amppart='" + aumphurCode + @"' AND t.name='" + EscapeSql(tambonName) + @"' AND t.codetype='3' ;
                ");

                foreach (DataRow row in this.conn.dataSql.Rows)
                {
                    data.TambonCode = row["tmbpart"].ToString();
                    data.TambonName = row["name"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }

            return data;
        }

        /// <summary>
        /// provinceCode -- ระบุรหัส 2 หลัก
        /// </summary>
        public string GetProvinceNameByProvinceCode(string provinceCode)
        {
            // What comes back when no province row matches is decided by HisSelectField.
            return this.conn.HisSelectField("SELECT t.name FROM thaiaddress t WHERE t.chwpart='" + provinceCode + "' AND t.codetype='1'; ", "name");
        }

        /// <summary>
        /// provinceCode -- ระบุรหัส 2 หลัก
        /// aumphurCode -- ระบุรหัส 2 หลัก
        /// </summary>
        public string GetAumphurNameByAumphurCode(string provinceCode, string aumphurCode)
        {
            return this.conn.HisSelectField(@"
                SELECT t.name FROM thaiaddress t 
                WHERE t.chwpart='" + provinceCode + "' AND t.amppart='" + aumphurCode + @"' AND t.codetype='2'; ", "name");
        }

        /// <summary>
        /// provinceCode -- ระบุรหัส 2 หลัก
        /// aumphurCode -- ระบุรหัส 2 หลัก
        /// tambonCode -- ระบุรหัส 2 หลัก
        /// </summary>
        public string GetTambonNameByTambonCode(string provinceCode, string aumphurCode, string tambonCode)
        {
            return this.conn.HisSelectField(@"
                SELECT t.name 
                FROM thaiaddress t 
                WHERE t.chwpart='" + provinceCode + "' AND t.amppart='" + aumphurCode + @"' 
                AND t.tmbpart='" + tambonCode + @"' AND t.codetype='3'; ", "name");
        }

        /// <summary>
        /// Removes every "จังหวัด" from the name first, so a name given with that prefix still
        /// matches the bare stored name. Provinces are picked by amppart '00' and tmbpart '00'
        /// rather than by codetype. A null provinceName throws here, because Replace runs before
        /// EscapeSql.
        /// </summary>
        public string GetProvinceCodeByName(string provinceName)
        {
            return this.conn.HisSelectField(@"SELECT t.chwpart FROM thaiaddress t 
                WHERE t.name='" + EscapeSql(provinceName.Replace("จังหวัด", "")) + @"' AND t.amppart='00' AND t.tmbpart='00'; ", "chwpart");
        }

        /// <summary>
        /// Strips "อำเภอ" and picks district rows by tmbpart '00' within the province. A null name
        /// throws.
        /// </summary>
        public string GetAumphurCodeByName(string aumphur, string provinceCode)
        {
            return this.conn.HisSelectField(@"SELECT t.amppart FROM thaiaddress t 
                WHERE t.name='" + EscapeSql(aumphur.Replace("อำเภอ", "")) + @"' AND t.chwpart='" + provinceCode + @"' AND t.tmbpart='00'; ", "amppart");
        }

        /// <summary>
        /// Strips "ตำบล" and, unlike the two methods above, filters by codetype '3'. A null name
        /// throws.
        /// </summary>
        public string GetTambonCodeByName(string tambon, string provinceCode, string aumphurCode)
        {
            return this.conn.HisSelectField(@"SELECT t.tmbpart FROM thaiaddress t 
                WHERE t.name='" + EscapeSql(tambon.Replace("ตำบล", "")) + "' AND t.chwpart='" + provinceCode + "' AND t.amppart='" + aumphurCode + @"' AND t.codetype='3'; ", "tmbpart");
        }
    }
}
