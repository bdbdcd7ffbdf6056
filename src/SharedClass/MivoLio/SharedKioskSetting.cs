/*
 * Reads and writes per-computer kiosk display flags in the kiosk_setting table, keyed by
 * computer_name. GetSharedKioskSetting maps the row to three boolean properties,
 * UpdateKioskSetting writes the states of three web CheckBox controls back as '1' or '0', and
 * InsertKioskSetting creates the row those updates need, since an UPDATE for a computer with no
 * row changes nothing.
 */
using System;
using System.Data;
using SharedClass;
using System.Web.UI.WebControls;

namespace SharedClass.MivoLio
{
     public class SharedKioskSetting
     {
          /// <summary>
          /// Own connection helper per instance; its dataSql field holds the last query result.
          /// </summary>
          SharedConnectData conn = new SharedConnectData();
          private bool btnShow;
          private bool nhsoShow;
          private bool nhsoMap;
          private string computer_Name;

          public bool BtnShow
          {
               get
               {
                    return btnShow;
               }

               set
               {
                    btnShow = value;
               }
          }

          public bool NhsoShow
          {
               get
               {
                    return nhsoShow;
               }

               set
               {
                    nhsoShow = value;
               }
          }

          public string Computer_Name
          {
               get
               {
                    return computer_Name;
               }

               set
               {
                    computer_Name = value;
               }
          }
          public bool NhsoMap
          {
               get
               {
                    return nhsoMap;
               }

               set
               {
                    nhsoMap = value;
               }
          }

          /// <summary>
          /// Doubles backslashes and single quotes for use inside a quoted SQL literal; null passes
          /// through unchanged.
          /// </summary>
          private static string EscapeSql(string value)
          {
               return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
          }

          /// <summary>
          /// With no matching row the flags stay false and Computer_Name stays null; if several
          /// rows match, the last one read wins.
          /// </summary>
          public SharedKioskSetting GetSharedKioskSetting(string computerName)
          {
               SharedKioskSetting sharedKioskSetting = new SharedKioskSetting();
               try
               {
                    conn.dataSql = conn.PeldevioGetDataSql(@"SELECT k.* FROM kiosk_setting k where k.computer_name='" + EscapeSql(computerName) + "';");
                    foreach (DataRow row in conn.dataSql.Rows)
                    {
                         // These direct casts need the columns to arrive as boxed bool; DBNull or
                         // another type throws InvalidCastException, which is logged and leaves
                         // the remaining properties at their defaults.
                         sharedKioskSetting.BtnShow = (bool)row["btn_show"];
                         sharedKioskSetting.NhsoShow = (bool)row["nhso_show"];
                         sharedKioskSetting.NhsoMap = (bool)row["nhso_map"];
                         sharedKioskSetting.Computer_Name = row["computer_name"].ToString();
                    }
               }
               catch (Exception e)
               {
                    conn.WriteLog(e.ToString());
               }
               return sharedKioskSetting;
          }

          /// <summary>
          /// Only the exact string "1" gives true; "true", "True", null and anything else give
          /// false.
          /// </summary>
          protected bool GetStatusBoolean(string _status)
          {
               bool bl_status = false;
               if (_status == "1")
               {
                    bl_status = true;
               }
               return bl_status;
          }

          public void UpdateKioskSetting(string computerName, CheckBox btnkiosk, CheckBox nhsoShow, CheckBox nhsoMap)
          {
               // Checked.ToString() yields "True" or "False", so a ticked box becomes "1" and an
               // unticked one "0". A null CheckBox throws here, and nothing is caught.
               string sBtnShow = btnkiosk.Checked.ToString() == "True" ? "1" : "0";
               string sNhsoShow = nhsoShow.Checked.ToString() == "True" ? "1" : "0";
               string snhsoMap = nhsoMap.Checked.ToString() == "True" ? "1" : "0";
               conn.PeldevioSqlCommand("UPDATE `kiosk_setting`SET `btn_show` = '" + sBtnShow + "',`nhso_show` ='" + sNhsoShow + "',`nhso_map` ='" + snhsoMap + "' WHERE `computer_name` ='" + EscapeSql(computerName) + "';");

          }
          /// <summary>
          /// Only computer_name is supplied, so the flag columns hold the table's defaults until
          /// UpdateKioskSetting runs.
          /// </summary>
          public void InsertKioskSetting(string computerName)
          {
               conn.PeldevioSqlCommand("INSERT INTO `kiosk_setting` (`computer_name`)VALUES('" + EscapeSql(computerName) + "');");
          }

     }
}
