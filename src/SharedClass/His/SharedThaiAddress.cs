/*
 * Reads one thaiaddress table whose rows sit at three levels, told apart by codetype '1', '2' and
 * '3' and keyed by chwpart, amppart and tmbpart. It turns those rows into SharedThaiAddress
 * objects or single strings. The list methods form a cascade: a chwpart from the first list feeds
 * the amppart query, and both codes then feed the tmbpart query. Lookups run both ways, from code
 * to name and from name to code. The DataTable-based methods store each result in conn.dataSql
 * before reading it. They log and swallow exceptions, so callers get an empty or partly filled
 * result instead of an error.
 */
using System.Collections.Generic;

using System.Data;

using System;

namespace SharedClass.His
{
    public class SharedThaiAddress
    {
        /// <summary>
        /// Every SharedThaiAddress creates its own SharedConnectData, including each object built
        /// as a query result. Each DataTable query overwrites dataSql, so the rows a loop reads are
        /// those of the latest query run on this instance.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Doubles each backslash and each single quote so a value can sit inside a quoted SQL
        /// literal. For example, O'Neil becomes O''Neil and a\b becomes a\\b. Null comes back as
        /// null. Only GetProvinceCodeByName uses it, because that is the one query built by string
        /// concatenation.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Each query method fills only the pair it selects, such as Name with one code or a code
        /// with its name. Every other field stays null, so a result object is never a full address.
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
        /// Returns every codetype '1' row as Name and Chwpart, ordered by addressid. If the query
        /// or a row read fails, the exception is logged and the list keeps only the rows added
        /// before the failure.
        /// </summary>
        public List<SharedThaiAddress> GetThaiaddressChwpartAll()
        {
            List<SharedThaiAddress> dataSource = new List<SharedThaiAddress>();
            try
            {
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
        /// Second step of the cascade: returns the codetype '2' rows under one chwpart, with Name
        /// and Amppart set. There is no ORDER BY, so the database decides the order. An unmatched
        /// chwpart gives an empty list.
        /// </summary>
        public List<SharedThaiAddress> GetThaiaddressAmppartByChwpart(string chwpart)
        {
            List<SharedThaiAddress> dataSource = new List<SharedThaiAddress>();
            try
            {
                // The trailing arguments line up in order with @p0, @p1 and so on; here chwpart
                // fills @p0.
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                   SELECT name,amppart FROM thaiaddress WHERE chwpart =@p0 AND codetype ='2'", chwpart);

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
        /// Third step of the cascade: returns the codetype '3' rows matching both codes, as Name
        /// and Tmbpart.
        /// </summary>
        public List<SharedThaiAddress> GetThaiaddressTmbpartByChwpartAndAmppart(string chwpart, string amppart)
        {
            List<SharedThaiAddress> dataSource = new List<SharedThaiAddress>();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                  SELECT name,tmbpart FROM thaiaddress WHERE chwpart=@p0 AND amppart =@p1 AND codetype ='3'", chwpart, amppart);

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
        /// Fills ProvinceCode and ProvinceName from the codetype '1' row for the code. If several
        /// rows match, the loop keeps the last one's values. If none match or the query fails, the
        /// caller gets a fresh object with null fields, so check for null rather than expect an
        /// exception.
        /// </summary>
        public SharedThaiAddress GetProvinceByCode(string provinceCode)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart=@p0 AND t.codetype='1' 
                ", provinceCode);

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
        /// Same pattern one level down; the query needs both codes and sets only AumphurCode and
        /// AumphurName. The last matching row wins.
        /// </summary>
        public SharedThaiAddress GetAumphurByCode(string provinceCode, string aumphurCode)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart=@p0 AND t.amppart=@p1 AND t.codetype='2' ;
                ", provinceCode, aumphurCode);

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
        /// Name-to-code lookup within one province. The name must equal the stored text exactly.
        /// Unlike GetAumphurCodeByName, no prefix word is removed first.
        /// </summary>
        public SharedThaiAddress GetAumphurByAumphurName(string provinceCode, string aumphurName)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart=@p0 AND t.name=@p1 AND t.codetype='2' ;
                ", provinceCode, aumphurName);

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
        /// Fills TambonCode and TambonName from the codetype '3' row matching all three codes. The
        /// last match wins, and no match leaves both fields null.
        /// </summary>
        public SharedThaiAddress GetTambonByCode(string provinceCode, string aumphurCode, string tambonCode)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart=@p0 AND t.amppart=@p1 AND t.tmbpart=@p2 AND t.codetype='3' ;
                ", provinceCode, aumphurCode, tambonCode);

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
        /// Name-based variant of GetTambonByCode, again with an exact name match and no prefix
        /// stripping.
        /// </summary>
        public SharedThaiAddress GetTambonByTambonName(string provinceCode, string aumphurCode, string tambonName)
        {
            SharedThaiAddress data = new SharedThaiAddress();
            try
            {
                this.conn.dataSql = this.conn.HisGetDataSql(@"
                    SELECT t.* 
                    FROM thaiaddress t 
                    WHERE t.chwpart=@p0 AND t.amppart=@p1 AND t.name=@p2 AND t.codetype='3' ;
                ", provinceCode, aumphurCode, tambonName);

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
            // HisSelectField takes the SQL, the column to read and then the parameters. There is
            // no try/catch here, so failure and no-row handling are whatever that helper does.
            return this.conn.HisSelectField("SELECT t.name FROM thaiaddress t WHERE t.chwpart=@p0 AND t.codetype='1'; ", "name", provinceCode);
        }

        /// <summary>
        /// provinceCode -- ระบุรหัส 2 หลัก
        /// aumphurCode -- ระบุรหัส 2 หลัก
        /// </summary>
        public string GetAumphurNameByAumphurCode(string provinceCode, string aumphurCode)
        {
            return this.conn.HisSelectField(@"
                SELECT t.name FROM thaiaddress t 
                WHERE t.chwpart=@p0 AND t.amppart=@p1 AND t.codetype='2'; ", "name", provinceCode, aumphurCode);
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
                WHERE t.chwpart=@p0 AND t.amppart=@p1 
                AND t.tmbpart=@p2 AND t.codetype='3'; ", "name", provinceCode, aumphurCode, tambonCode);
        }

        /// <summary>
        /// Removes the Thai word for province wherever it occurs in the name, escapes the result
        /// and inlines it as a literal. The row is chosen by amppart='00' and tmbpart='00' rather
        /// than by codetype. provinceName must not be null, because Replace runs on it before any
        /// query.
        /// </summary>
        public string GetProvinceCodeByName(string provinceName)
        {
            return this.conn.HisSelectField(@"SELECT t.chwpart FROM thaiaddress t 
                WHERE t.name='" + EscapeSql(provinceName.Replace("จังหวัด", "")) + @"' AND t.amppart='00' AND t.tmbpart='00'; ", "chwpart");
        }

        /// <summary>
        /// Strips the Thai word for district from the name, then looks within the province for a
        /// row with tmbpart '00'. codetype is not checked; the tmbpart condition does that
        /// narrowing. Note that the name comes before the province code, unlike the parameter order
        /// of the other methods.
        /// </summary>
        public string GetAumphurCodeByName(string aumphur, string provinceCode)
        {
            return this.conn.HisSelectField(@"SELECT t.amppart FROM thaiaddress t 
                WHERE t.name=@p0 AND t.chwpart=@p1 AND t.tmbpart='00'; ", "amppart", aumphur.Replace("อำเภอ", ""), provinceCode);
        }

        /// <summary>
        /// Strips the Thai word for subdistrict and matches codetype '3' under both codes. As in
        /// the two methods above, a null name throws before the query runs.
        /// </summary>
        public string GetTambonCodeByName(string tambon, string provinceCode, string aumphurCode)
        {
            return this.conn.HisSelectField(@"SELECT t.tmbpart FROM thaiaddress t 
                WHERE t.name=@p0 AND t.chwpart=@p1 AND t.amppart=@p2 AND t.codetype='3'; ", "tmbpart", tambon.Replace("ตำบล", ""), provinceCode, aumphurCode);
        }
    }
}
