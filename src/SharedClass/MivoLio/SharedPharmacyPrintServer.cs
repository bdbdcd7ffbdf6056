/*
 * Maintains pharmacy_print_server, a list of print server names: it lists, counts, looks up,
 * inserts and deletes names, and can render all names as one quoted, comma-separated string. With
 * no access modifier the class is internal to its assembly. Insert signals bad input by throwing,
 * while the list readers log exceptions and return what they read.
 */
using System;
using System.Collections.Generic;

namespace SharedClass.MivoLio
{
    class SharedPharmacyPrintServer
    {
        SharedConnectData conn = new SharedConnectData();
        private string printServer;
        public string PrintServer { get => printServer; set => printServer = value; }

        public List<SharedPharmacyPrintServer> GetPharmacyPrintServers()
        {
            List<SharedPharmacyPrintServer> result = new List<SharedPharmacyPrintServer>();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT s.* FROM pharmacy_print_server s ORDER BY s.print_server;");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    result.Add(new SharedPharmacyPrintServer()
                    {
                        PrintServer = dr["print_server"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return result;
        }

        public int CountPrintServer()
        {
            // int.Parse runs outside any try, so a non-numeric result from PeldevioSelectField
            // reaches the caller as an exception.
            return int.Parse(conn.PeldevioSelectField(@"SELECT COUNT(*) AS cc FROM pharmacy_print_server p;", "cc"));
        }

        public string GetPrintServer(string printServer)
        {
            printServer = conn.ReplaceStringToSql(printServer);
            // Serves as an existence check by returning the stored name when it is present.
            return conn.PeldevioSelectField(@"SELECT s.print_server FROM pharmacy_print_server s WHERE s.print_server='" + printServer + "'; ", "print_server");
        }

        public string GetPrintServerString()
        {
            // The '' seed is returned when the table is empty, so the result is never an empty
            // string.
            string printServer = "''";
            try
            {
                int r = 0;
                conn.dataSql = conn.PeldevioGetDataSql(@"SELECT s.* FROM pharmacy_print_server s ORDER BY s.print_server;");
                foreach (System.Data.DataRow dr in conn.dataSql.Rows)
                {
                    // Rows A and B produce 'A','B'; each value passes through ReplaceStringToSql
                    // first, and an exception partway returns the list built so far.
                    string value = conn.ReplaceStringToSql(dr["print_server"].ToString());
                    // r counts rows so that only the first value is written without a leading
                    // comma.
                    if (r == 0)
                    {
                        printServer = "'" + value + "'";
                    }
                    else
                    {
                        printServer += ",'" + value + "'";
                    }
                    r++;
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return printServer;
        }

        public void Insert(string printServer)
        {
            try
            {
                printServer = conn.ReplaceStringToSql(printServer);
                // Emptiness is tested after ReplaceStringToSql; an empty or already stored name
                // throws, and anything else is inserted.
                if (string.IsNullOrEmpty(printServer))
                {
                    throw new Exception("กรุณาระบุ PrintServer");
                }
                else if (!string.IsNullOrEmpty(conn.PeldevioSelectField(@"SELECT p.print_server FROM pharmacy_print_server p WHERE p.print_server='" + printServer + "'; ", "print_server")))
                {
                    throw new Exception("มีรายการนี้อยู่แล้ว");
                }
                else
                {
                    conn.PeldevioSqlCommand("INSERT INTO pharmacy_print_server(print_server) VALUES('" + printServer + "');");
                }
            }catch(Exception ex)
            {
                // Rethrowing as a new Exception keeps only the message, so callers lose the
                // original type and stack trace, including database errors from the insert.
                throw new Exception(ex.Message);
            }
        }
        public void Delete(string printServer)
        {
            printServer = conn.ReplaceStringToSql(printServer);
            // Deletes by exact name; a name that is not stored affects no rows.
            conn.PeldevioSqlCommand(@"DELETE FROM pharmacy_print_server WHERE print_server='" + printServer + "'; ");
        }
    }
}
