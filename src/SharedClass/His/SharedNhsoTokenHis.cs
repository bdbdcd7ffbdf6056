/*
 * Reads cid and token pairs from the HIS database and chooses the query path by the connection
 * helper's StatusDbPostgreSql flag. GetNhsoToken reads nhso_token, and on the non-PostgreSQL path
 * it takes only rows whose update_datetime starts with the current date, newest first.
 * GetTbNhsoToken reads rows of tb_nhso_token whose token_status is 'Y' and maps user_id to Cid and
 * smctoken to Token. Each call creates its own connection helper, and on errors it logs them and
 * returns an empty or partial list.
 */
namespace SharedClass.His
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    internal class SharedNhsoTokenHis
    {
        private string cid, token;
        public string Cid { get => cid; set => cid = value; }
        public string Token { get => token; set => token = value; }

        public List<SharedNhsoTokenHis> GetNhsoToken()
        {
            var conn = new SharedConnectData { };
            var result = new List<SharedNhsoTokenHis>();
            try
            {
                // On PostgreSQL every nhso_token row is returned, with no date filter or ordering.
                if (conn.StatusDbPostgreSql)
                {
                    conn.dataSql = conn.PostHisGetDataSql(@"SELECT nt.cid,nt.token FROM nhso_token nt;");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        result.Add(new SharedNhsoTokenHis
                        {
                            Cid = r["cid"].ToString(),
                            Token = r["token"].ToString()
                        });
                    }
                }
                else
                {
                    // The date string is matched as a prefix of update_datetime with LIKE, so its
                    // format must match how that column renders as text. Example: if the date
                    // string is "2-1-1" (placeholder text), a row whose update_datetime text
                    // begins with "2-1-1" is included.
                    var curDate = conn.GetCurDateUsDbHis();
                    conn.dataSql = conn.HisGetDataSql(@"SELECT nt.cid,nt.token FROM nhso_token nt WHERE nt.update_datetime LIKE '" + curDate + "%' ORDER BY nt.update_datetime DESC;");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        result.Add(new SharedNhsoTokenHis
                        {
                            Cid = r["cid"].ToString(),
                            Token = r["token"].ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }

        public List<SharedNhsoTokenHis> GetTbNhsoToken()
        {
            var conn = new SharedConnectData { };
            var result = new List<SharedNhsoTokenHis>();
            try
            {
                if (conn.StatusDbPostgreSql)
                {
                    // Only rows with token_status 'Y' are read on both paths, and this one has no
                    // ordering.
                    conn.dataSql = conn.PostHisGetDataSql(@"SELECT nt.user_id,nt.smctoken FROM tb_nhso_token nt WHERE nt.token_status = 'Y';");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        // user_id is stored in Cid and smctoken in Token, so the result has the
                        // same shape as GetNhsoToken's.
                        result.Add(new SharedNhsoTokenHis
                        {
                            Cid = r["user_id"].ToString(),
                            Token = r["smctoken"].ToString()
                        });
                    }
                }
                else
                {
                    conn.GetCurDateUsDbHis();
                    // Rows come newest log_datetime first, so the first entry is the most recently
                    // logged active token.
                    conn.dataSql = conn.HisGetDataSql(@"SELECT nt.user_id,nt.smctoken FROM tb_nhso_token nt WHERE nt.token_status = 'Y' ORDER BY nt.log_datetime DESC;");
                    foreach (DataRow r in conn.dataSql.Rows)
                    {
                        result.Add(new SharedNhsoTokenHis
                        {
                            Cid = r["user_id"].ToString(),
                            Token = r["smctoken"].ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }

    }
}
