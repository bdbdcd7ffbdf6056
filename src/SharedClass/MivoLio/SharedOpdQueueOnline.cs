/*
 * Records a vn in opd_queue_online at most once. An empty vn is ignored, a vn already present is
 * not inserted again, and Insert does not use the Vn property.
 */
namespace SharedClass.MivoLio
{
    public class SharedOpdQueueOnline
    {
        private SharedConnectData conn = new SharedConnectData();

        private string Escape(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

		private string vn;

		public string Vn
		{
			get { return vn; }
			set { vn = value; }
		}




		public void Insert(string vn)
		{
			if (!string.IsNullOrEmpty(vn))
			{
				if (string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT o.vn FROM opd_queue_online o WHERE o.vn='" + Escape(vn) + @"';", "vn")))
				{
					conn.PeldevioSqlCommand(@"INSERT INTO opd_queue_online(vn) VALUES('" + Escape(vn) + @"');");
				}
			}
		}
        
    }
}
