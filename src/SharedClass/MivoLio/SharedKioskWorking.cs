/*
 * Stores a working-status flag for each computer in kiosk_working. Both insert methods delete the
 * computer's rows and insert a new one in a single command string: one fixes the flag at false,
 * the other uses the caller's value. GetByComputerName reads the flag back as text.
 */
using System;

namespace SharedClass.MivoLio
{
    public class SharedKioskWorking
    {
        SharedConnectData conn = new SharedConnectData();
        private string computerName;
        private bool status;

        public string ComputerName
        {
            get
            {
                return computerName;
            }

            set
            {
                computerName = value;
            }
        }

        public bool Status
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
            }
        }

        public string GetByComputerName(string computerName)
        {
            return conn.PeldevioSelectField("SELECT status_working FROM kiosk_working WHERE computer_name ='" + SqlValue(computerName) + "'", "status_working");
        }

        private string SqlValue(string value)
        {
            return string.IsNullOrEmpty(value) ? value : conn.ReplaceStringToSql(value);
        }

        public void InsertKioskWorkingByCompute(string computerName)
        {
            try
            {
                // The bool formats as False or True and goes into the SQL unquoted. Errors are
                // logged, not thrown.
                conn.PeldevioSqlCommand(string.Format("DELETE FROM kiosk_working WHERE computer_name='{0}';" +
                                "INSERT INTO kiosk_working" +
                                "(computer_name,status_working) VALUES(" +
                                "'{1}'," +
                                "{2});",SqlValue(computerName), SqlValue(computerName), false));

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }

        public void InsertKioskWorking(string computerName,bool statusRead)
        {
            try
            {
                conn.PeldevioSqlCommand(string.Format("DELETE FROM kiosk_working WHERE computer_name='{0}'; " +
                "INSERT INTO kiosk_working (computer_name, status_working) VALUES(" +
                "'{1}'," +
                "{2});" +
                "",SqlValue(computerName),SqlValue(computerName), statusRead));

            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
        }
    }
}
