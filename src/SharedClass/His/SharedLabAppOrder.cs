/*
 * Loads the item lines of one lab order from lab_app_order, joins in each item's name, normal
 * value and icode from lab_items, and returns them as objects of this same class. The lookup key
 * is lab_app_order_number, the same value SharedLabAppHead exposes as LabAppOrderNumber, so a head
 * row's number can be passed here to get its items. The query text is built by concatenation after
 * EscapeSql has doubled backslashes and single quotes.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.His
{
    public class SharedLabAppOrder
    {
        /// <summary>
        /// Only the list method uses this helper, and it keeps the last result in dataSql. Each row
        /// object created by that method also builds its own helper.
        /// </summary>
        private SharedConnectData conn = new SharedConnectData();
        private String specimenCode;
        private String labItemsSubGroupCode;
        private String labItemsCode;
        private String labOrderResult;
        private String labOrderRemark;
        private String staff;
        private String confirm;
        private String labItemsName;
        private String labItemsNormalValue;
        private String icode;

        public string SpecimenCode
        {
            get
            {
                return specimenCode;
            }

            set
            {
                specimenCode = value;
            }
        }

        public string LabItemsSubGroupCode
        {
            get
            {
                return labItemsSubGroupCode;
            }

            set
            {
                labItemsSubGroupCode = value;
            }
        }

        public string LabItemsCode
        {
            get
            {
                return labItemsCode;
            }

            set
            {
                labItemsCode = value;
            }
        }

        public string LabOrderResult
        {
            get
            {
                return labOrderResult;
            }

            set
            {
                labOrderResult = value;
            }
        }

        public string LabOrderRemark
        {
            get
            {
                return labOrderRemark;
            }

            set
            {
                labOrderRemark = value;
            }
        }

        public string Staff
        {
            get
            {
                return staff;
            }

            set
            {
                staff = value;
            }
        }

        public string Confirm
        {
            get
            {
                return confirm;
            }

            set
            {
                confirm = value;
            }
        }

        public string LabItemsName
        {
            get
            {
                return labItemsName;
            }

            set
            {
                labItemsName = value;
            }
        }

        public string LabItemsNormalValue
        {
            get
            {
                return labItemsNormalValue;
            }

            set
            {
                labItemsNormalValue = value;
            }
        }

        public string Icode
        {
            get
            {
                return icode;
            }

            set
            {
                icode = value;
            }
        }

        /// <summary>
        /// Follows the same rules as in SharedLabAppHead: backslashes and single quotes are
        /// doubled, so 5'A becomes 5''A, and null becomes empty text.
        /// </summary>
        private static String EscapeSql(String value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// On an exception the error is logged and any rows already added are returned. An empty
        /// list can therefore mean either no items or a failed query.
        /// </summary>
        public List<SharedLabAppOrder> GetSharedLabAppOrdersAllByLabAppOrderNumber(String labAppOrderNumber)
        {
            List<SharedLabAppOrder> labAppOrders = new List<SharedLabAppOrder>();
            try
            {
                // The LEFT JOIN keeps order lines whose lab_items_code has no match in lab_items.
                // For those lines the three joined columns are DBNull and become empty strings in
                // the object.
                conn.dataSql = conn.HisGetDataSql(@"
                    SELECT lo.*,li.lab_items_name,li.lab_items_normal_value,li.icode 
                    FROM lab_app_order lo 
                    LEFT JOIN lab_items li ON li.lab_items_code=lo.lab_items_code 
                    WHERE lo.lab_app_order_number='" + EscapeSql(labAppOrderNumber) + @"';
                ");
                foreach(DataRow dr in conn.dataSql.Rows)
                {
                    // Each property is copied as column text through ToString, so the result and
                    // normal value are strings that callers must parse themselves.
                    labAppOrders.Add(new SharedLabAppOrder
                        {
                            LabItemsCode = dr["lab_items_code"].ToString(),
                            LabOrderResult = dr["lab_order_result"].ToString(),
                            LabOrderRemark = dr["lab_order_remark"].ToString(),
                            Staff = dr["staff"].ToString(),
                            Confirm = dr["confirm"].ToString(),
                            LabItemsName = dr["lab_items_name"].ToString(),
                            LabItemsNormalValue = dr["lab_items_normal_value"].ToString(),
                            SpecimenCode = dr["specimen_code"].ToString(),
                            Icode = dr["icode"].ToString(),
                            LabItemsSubGroupCode = dr["lab_items_sub_group_code"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog("" + ex);
            }
            return labAppOrders;
        }
    }
}
