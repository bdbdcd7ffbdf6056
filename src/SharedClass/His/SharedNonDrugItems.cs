/*
 * Looks up nondrugitems rows by icode through a per-instance connection helper. Depending on the
 * method, it returns a price chosen by price type with income and paidst, or just the icode and
 * paidst. SharedLabOrder.InsertLabOrder uses GetPriceByIcode to price each charged lab item.
 */
namespace SharedClass.His
{
    using System;

    public class SharedNonDrugItems
    {
        private SharedConnectData conn = new SharedConnectData();
        string icode, price, inCome, paidst;
        public string Price { get => price; set => price = value; }
        public string InCome { get => inCome; set => inCome = value; }
        public string Paidst { get => paidst; set => paidst = value; }
        public string Icode { get => icode; set => icode = value; }

        /// <summary>
        /// priceType "2" reads column price3, "1" reads price2, and any other value, including
        /// null, reads price. Price and income are trimmed, but paidst is not. If several rows
        /// match, the last one wins, and with no match all fields stay null. Example: priceType "1"
        /// on a row whose price2 is " 50 " gives Price "50".
        /// </summary>
        public SharedNonDrugItems GetPriceByIcode(string icode,string priceType)
        {
            var sh = new SharedNonDrugItems { };
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT n.* FROM nondrugitems n WHERE n.icode='" + icode + @"';");
                foreach (System.Data.DataRow r in conn.dataSql.Rows)
                {
                    if (priceType == "2")
                    {
                        sh.Price = r["price3"].ToString().Trim();
                    }
                    else if (priceType == "1")
                    {
                        sh.Price = r["price2"].ToString().Trim();
                    }
                    else
                    {
                        sh.Price = r["price"].ToString().Trim();
                    }
                    sh.InCome = r["income"].ToString().Trim();
                    sh.Paidst = r["paidst"].ToString();
                }
            }
            catch (Exception ex)
            {
                // The method name is appended to the log entry, and the partly filled object is
                // still returned.
                conn.WriteLog(ex.ToString() + " >>> GetPriceByIcode");
            }
            return sh;
        }

        /// <summary>
        /// Fills only Icode and Paidst, leaving Price and InCome null. An unknown icode returns an
        /// object with every field null.
        /// </summary>
        public SharedNonDrugItems GetNonDrugItemsByIcode(string _icode)
        {
            var result = new SharedNonDrugItems { };
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT n.* FROM nondrugitems n WHERE n.icode='" + _icode + @"'; ");
                foreach(System.Data.DataRow r in conn.dataSql.Rows)
                {
                    result.Icode = r["icode"].ToString();
                    result.Paidst = r["paidst"].ToString();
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
