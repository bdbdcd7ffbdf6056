/*
 * Adds an ovst_finance row for a visit. It has finance_status 1 and department 'OPD', and vn and
 * pttype are passed through ReplaceStringToSql. InsertTableHis runs the statement under the
 * caller's computer name.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

namespace SharedClass.His
{
    public class SharedOvstFinance
    {
        SharedConnectData conn = new SharedConnectData();

        public void InsertOvstFinance(String vn, String pttype, String computerName)
        {
            String sql = @"INSERT INTO ovst_finance(vn,finance_status,department_type,check_pttype) VALUES(
                '" + conn.ReplaceStringToSql(vn) + @"',
                1,
                'OPD',
                '" + conn.ReplaceStringToSql(pttype) + @"');";

            conn.InsertTableHis(sql, computerName);
        }
    }
}
