/*
 * Copies the services of a lab application order into a lab order and bills any items they carry.
 * Each fetched row gets a new serial id and a new GUID and is inserted into lab_order_service.
 * Rows with an icode are then priced and passed to InsertOpitemrece with the same GUID, which
 * links the two records. Errors are logged through the shared connection and rethrown.
 */
namespace SharedClass.His
{
    using System;

    public class SharedLabOrderService
    {
        private SharedConnectData conn = new SharedConnectData();

        public void InsertLabOrderService(
            string labAppOrderNumber,
            string labOrderNumber,
            string vn,
            string hn,
            string computerName,
            string pttypeCode,
            string hospitalCode,
            string roomCode,
            string staff,
            string visitDate,
            string visitTime
        )
        {
            try
            {
                var shp = new SharedPttype();
                // Looked up once before the loop because its PriceType and Paidst are reused for
                // every row.
                shp = shp.GetPttypeByPttypeCode(pttypeCode);

                var shnd = new SharedNonDrugItems { };
                var sho = new SharedOpitemrece { };
                var shs = new SharedSerial { };

                var splaos = new SharedLabAppOrderService { };
                // If this returns no rows, nothing is inserted.
                var rows = splaos.GetSharedLabAppOrderServicesAllByLabAppOrderNumber(labAppOrderNumber);
                foreach (var r in rows)
                {
                    // A fresh serial is drawn for each row, keyed by computerName.
                    var labOrServierId = shs.GetSerialNumber("lab_order_service_id", computerName);
                    // This GUID is written to opi_guid and also handed to InsertOpitemrece, so
                    // both rows can be matched later.
                    var opiGuId = conn.GetUuId();
                    conn.InsertTableHis(
                        @"INSERT INTO lab_order_service(lab_order_service_id, 
                        lab_order_number, lab_order_type, lab_code, 
                        lab_name, price,opi_guid,icode, vn, department) 
                        VALUES( 
                        " + labOrServierId + @",
                        " + labOrderNumber + @",
                        '" + QuoteText(r.LabOrderType) + @"',
                        " + r.LabCode + @",
                        '" + QuoteText(r.LabName) + @"',
                        " + conn.ReplaceInsertIntNull(r.Price) + @",
                        '" + opiGuId + @"',
                        '" + r.Icode + @"',
                        '" + vn + @"',
                        '" + QuoteText(r.Department) + @"');
                    ", computerName);
                    // A row with a null or empty Icode gets only its lab_order_service record.
                    if (!string.IsNullOrEmpty(r.Icode))
                    {
                        // Reassigned on each row, so Price and InCome always belong to the current
                        // Icode.
                        shnd = shnd.GetPriceByIcode(r.Icode, shp.PriceType);
                        sho.InsertOpitemrece(
                            r.Icode, pttypeCode, vn, hn,
                            hospitalCode, "", roomCode, staff,
                            visitDate, visitTime, computerName, opiGuId,
                            shnd.Price, shnd.InCome, shp.Paidst
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        private static string QuoteText(string value)
        {
            // Doubles backslashes and single quotes so the text fits inside a quoted SQL literal,
            // e.g. O'Neil becomes O''Neil; null stays null.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
