/*
 * Reads and updates online_information records, which are keyed by cid and grouped by status_id,
 * through a per-instance SharedConnectData helper. GetGridInformationByStatusId returns a short
 * list (cid, name and service date) for one status. GetSharedOnlineInformationByCid fills one
 * object with every column for a cid. UpdateStatusInformation sets a record's status_id to '1'.
 * Both readers format the date column as year-month-day into an _date_service alias, and both log
 * errors instead of throwing.
 */
using SharedClass.MivoLio;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio_Appointmtment
{
    public class SharedOnlineInformation
    {
        /// <summary>
        /// Each read method overwrites conn.dataSql with its result table and then iterates that
        /// table.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private string cid;
        private string fullname;
        private string phone_edit;
        private string address_edit;
        private string occupation_edit;
        private string status_id;
        private string date;
        private string addrpart;
        private string moopart;
        private string amppart;
        private string chwpart;
        private string tmbpart;
        private string status_edit;
        private string nameadd_edit;
        private string teladd_edit;

        public string Cid { get => cid; set => cid = value; }
        public string Fullname { get => fullname; set => fullname = value; }
        public string Phone_edit { get => phone_edit; set => phone_edit = value; }
        public string Address_edit { get => address_edit; set => address_edit = value; }
        public string Occupation_edit { get => occupation_edit; set => occupation_edit = value; }
        public string Status_id { get => status_id; set => status_id = value; }
        public string Date { get => date; set => date = value; }
        public string Amppart { get => amppart; set => amppart = value; }
        public string Chwpart { get => chwpart; set => chwpart = value; }
        public string Tmbpart { get => tmbpart; set => tmbpart = value; }
        public string Status_edit { get => status_edit; set => status_edit = value; }
        public string Addrpart { get => addrpart; set => addrpart = value; }
        public string Moopart { get => moopart; set => moopart = value; }
        public string Nameadd_edit { get => nameadd_edit; set => nameadd_edit = value; }
        public string Teladd_edit { get => teladd_edit; set => teladd_edit = value; }

        /// <summary>
        /// A null or empty status defaults to '0', so calling with no status lists the rows whose
        /// status_id is '0'. Only Cid, Fullname and Date are set on each item; the other properties
        /// stay null.
        /// </summary>
        public List<SharedOnlineInformation> GetGridInformationByStatusId(string status_id)
        {
            List<SharedOnlineInformation> list = new List<SharedOnlineInformation>();
            try
            {
                if (string.IsNullOrEmpty(status_id))
                {
                    status_id = "0";
                }
                status_id = conn.ReplaceStringToSql(status_id);
                // DATE_FORMAT with '%Y-%m-%d' yields the date without any time part, and it is
                // read back through the _date_service alias rather than the raw date column.
                conn.dataSql = conn.PeldevioGetDataSql(
                   @"SELECT *, 
                DATE_FORMAT(date,'%Y-%m-%d') AS _date_service  
                FROM online_information WHERE status_id ='" + status_id + "'");
                foreach (DataRow item in conn.dataSql.Rows)
                {
                    list.Add(new SharedOnlineInformation()
                    {
                        Cid = item["cid"].ToString(),
                        Fullname = item["fullname"].ToString(),
                        Date = item["_date_service"].ToString(),
                    });
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return list;
        }
        /// <summary>
        /// If no row matches, the returned object has every property null. If several rows share
        /// the cid, each pass of the loop overwrites the fields, so the last row returned wins. A
        /// failed query also yields the blank object, because the error is only logged.
        /// </summary>
        public SharedOnlineInformation GetSharedOnlineInformationByCid(string cid)
        {
            SharedOnlineInformation information = new SharedOnlineInformation();

            try
            {
                cid = conn.ReplaceStringToSql(cid);
                conn.dataSql = conn.PeldevioGetDataSql(
                   @"SELECT *, 
                    DATE_FORMAT(date,'%Y-%m-%d') AS _date_service  
                    FROM online_information WHERE cid ='" + cid + "';");
                foreach (DataRow item in conn.dataSql.Rows)
                {
                    information.Cid = item["cid"].ToString();
                    information.Fullname = item["fullname"].ToString();
                    information.Phone_edit = item["phone_edit"].ToString();
                    information.Status_id = item["status_id"].ToString();
                    information.Date = item["_date_service"].ToString();
                    information.Chwpart = item["chwpart"].ToString();
                    information.Amppart = item["amppart"].ToString();
                    information.Tmbpart = item["tmbpart"].ToString();
                    information.Status_edit = item["status_edit"].ToString();
                    information.Address_edit = item["address_edit"].ToString();
                    information.Nameadd_edit = item["nameadd_edit"].ToString();
                    information.Teladd_edit = item["teladd_edit"].ToString();
                    information.Occupation_edit = item["occupation_edit"].ToString();
                    information.Addrpart = item["addrpart"].ToString();
                    information.Moopart = item["moopart"].ToString();
                }

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return information;
        }
        /// <summary>
        /// Sets status_id to '1' on every row with this cid. That removes those rows from the list
        /// GetGridInformationByStatusId returns for the default status '0'.
        /// </summary>
        public void UpdateStatusInformation(string cid)
        {
            cid = conn.ReplaceStringToSql(cid);
            conn.PeldevioSqlCommand("UPDATE online_information SET status_id='1' WHERE cid='" + cid + "';");
        }
    }
}
