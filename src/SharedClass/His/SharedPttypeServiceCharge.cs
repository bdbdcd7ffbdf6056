/*
 * Lists the entries configured in pttype_service_charge for an insurance type and the current
 * visit type. The visit type comes from two other classes. If SharedHolidayDate returns a date,
 * today counts as a holiday and the type is fixed to 'O'. Otherwise
 * SharedVisitType.GetVisitTypeIOY supplies it, defaulting to 'Y'. Each row becomes a
 * SharedPttypeServiceCharge holding string values.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedPttypeServiceCharge
    {
        private SharedConnectData conn = new SharedConnectData();

        private string pttypeServiceChargeId;

        public string PttypeServiceChargeId
        {
            get { return this.pttypeServiceChargeId; }
            set { this.pttypeServiceChargeId = value; }
        }
        private string pttype;

        public string Pttype
        {
            get { return this.pttype; }
            set { this.pttype = value; }
        }
        private string icode;

        public string Icode
        {
            get { return this.icode; }
            set { this.icode = value; }
        }
        private string price;

        public string Price
        {
            get { return this.price; }
            set { this.price = value; }
        }
        private string paidst;

        public string Paidst
        {
            get { return this.paidst; }
            set { this.paidst = value; }
        }
        private string income;

        public string Income
        {
            get { return this.income; }
            set { this.income = value; }
        }
        /// <summary>
        /// Holds the visit_type code the row was selected by, for example 'O' on holidays.
        /// </summary>
        private string visitType;

        public string VisitType
        {
            get { return this.visitType; }
            set { this.visitType = value; }
        }



        /// <summary>
        /// Only the insurance type is passed in; the visit type is worked out inside. Any failure
        /// is logged, and the list gathered so far is returned, possibly empty.
        /// </summary>
        public List<SharedPttypeServiceCharge> GetSharedPttypeServiceChargesByPttypeAndVisitType(string pttype)
        {

            List<SharedPttypeServiceCharge> ls = new List<SharedPttypeServiceCharge>();

            try
            {
                SharedVisitType sharedVisitType = new SharedVisitType();
                SharedHolidayDate sharedHolidayDate = new SharedHolidayDate();

                // Any non-empty holiday result switches to the holiday query, whatever the time of
                // day.
                if (!string.IsNullOrEmpty(sharedHolidayDate.GetDateHoliday()))//เป็นวันหยุด
                {
                    conn.dataSql = conn.HisGetDataSql(@"
                            SELECT p.* 
                            FROM pttype_service_charge p 
                            WHERE p.pttype='" + conn.ReplaceStringToSql(pttype) + @"' AND p.visit_type='O';
                            ");
                }
                else
                {
                    string visitTypeIOY = sharedVisitType.GetVisitTypeIOY();

                    // An empty result falls back to 'Y', so the query never runs with
                    // visit_type=''.
                    if (string.IsNullOrEmpty(visitTypeIOY))
                    {
                        visitTypeIOY = "Y";
                    }

                    conn.dataSql = conn.HisGetDataSql(@"
                        SELECT p.* 
                        FROM pttype_service_charge p 
                        WHERE p.pttype='" + conn.ReplaceStringToSql(pttype) + @"' AND visit_type='" + visitTypeIOY + @"';
                        ");
                }



                // Numeric columns such as price stay as text, and NULL columns become empty
                // strings. No ORDER BY is given, so the list follows whatever order the database
                // returns.
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    ls.Add(new SharedPttypeServiceCharge
                    {
                        PttypeServiceChargeId = row["pttype_service_charge_id"].ToString(),
                        Pttype = row["pttype"].ToString(),
                        Icode = row["icode"].ToString(),
                        Price = row["price"].ToString(),
                        Paidst = row["paidst"].ToString(),
                        Income = row["income"].ToString(),
                        VisitType = row["visit_type"].ToString(),

                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return ls;
        }
    }
}
