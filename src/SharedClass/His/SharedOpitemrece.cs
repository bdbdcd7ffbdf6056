/*
 * Reads and writes opitemrece, the per-visit item and charge rows. It covers drug-usage text for
 * an item, a patient's latest drug list, price sums, a content signature, status checks, and
 * insertion of fee items. InsertOpitemrece is the single write path. It skips an item the visit
 * already has, optionally skips one already charged that day, and then writes the detail row, an
 * opitemrece_summary row through SharedOpitemreceSummary and an income row through SharedInCoth.
 * CheckInsertHosxpVersion3 and CheckInsertHosxpVersion4 decide which fee items a visit gets from
 * its patient type, room or department and hospital code, and send each one through
 * InsertOpitemrece.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace SharedClass.His
{
    public class SharedOpitemrece
    {
        /// <summary>
        /// String fields hold raw DataRow.ToString values, so quantities and dates stay text.
        /// </summary>
        string vn, hn, icode, vstdate, doctor, name,
            qty, code, drugusage, name1, name2, name3,
            shortlist, ename1, ename2, ename3;
        /// <summary>
        /// The price properties are not filled by any query in this class.
        /// </summary>
        double priceIncome, priceUc, pricePaid;


        SharedConnectData conn = new SharedConnectData();
        public string Vn { get => vn; set => vn = value; }
        public string Hn { get => hn; set => hn = value; }
        public string Icode { get => icode; set => icode = value; }
        public string Vstdate { get => vstdate; set => vstdate = value; }
        public string Doctor { get => doctor; set => doctor = value; }
        public string Name { get => name; set => name = value; }
        public string Code { get => code; set => code = value; }
        public string Name1 { get => name1; set => name1 = value; }
        public string Name2 { get => name2; set => name2 = value; }
        public string Name3 { get => name3; set => name3 = value; }
        public string Shortlist { get => shortlist; set => shortlist = value; }
        public string Ename1 { get => ename1; set => ename1 = value; }
        public string Ename2 { get => ename2; set => ename2 = value; }
        public string Ename3 { get => ename3; set => ename3 = value; }
        public string Qty { get => qty; set => qty = value; }
        public string Drugusage { get => drugusage; set => drugusage = value; }
        public double PriceIncome { get => priceIncome; set => priceIncome = value; }
        public double PriceUc { get => priceUc; set => priceUc = value; }
        public double PricePaid { get => pricePaid; set => pricePaid = value; }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, and leaves null as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into the inside of a quoted SQL IN list. Each part is
        /// trimmed, loses its surrounding single quotes and is escaped, and the parts are joined
        /// with "','". The caller adds the outer quotes, so "a, 'b'" becomes a','b and then
        /// IN('a','b'). Null returns null.
        /// </summary>
        private static string SqlTextList(string values)
        {
            if (values == null)
            {
                return null;
            }
            string[] parts = values.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = SqlText(parts[i].Trim().Trim('\''));
            }
            return string.Join("','", parts);
        }

        /// <summary>
        /// Reads the drugusage texts for an item's drugusage code. Because of the LEFT JOIN, an
        /// item without a matching usage still gives one object with empty fields. An unknown icode
        /// gives an empty list.
        /// </summary>
        public List<SharedOpitemrece> GetSharedDrugitemsByIcode(string icode)
        {
            List<SharedOpitemrece> item = new List<SharedOpitemrece>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"SELECT d.code,d.name1,d.name2,d.name3,d.shortlist,d.ename1,d.ename2,d.ename3 
                        FROM drugitems nd
                        LEFT JOIN drugusage d ON d.drugusage = nd.drugusage
                        WHERE nd.icode = '" + SqlText(icode) + @"' 
                        ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.Add(new SharedOpitemrece
                    {
                        Code = row["code"].ToString(),
                        Name1 = row["name1"].ToString(),
                        Name2 = row["name2"].ToString(),
                        Name3 = row["name3"].ToString(),
                        Shortlist = row["shortlist"].ToString(),
                        Ename1 = row["ename1"].ToString(),
                        Ename2 = row["ename2"].ToString(),
                        Ename3 = row["ename3"].ToString()
                    });
                }

            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return item;
        }

        /// <summary>
        /// Works in two steps. It first finds the latest vstdate on which the patient has sub_type
        /// '1' items, then loads all such rows from that date with their drug names.
        /// </summary>
        public List<SharedOpitemrece> GetSharedOpitemreceByHn(string hn)
        {
            List<SharedOpitemrece> item = new List<SharedOpitemrece>();
            try
            {
                string vstdate = "";

                // With a null or empty hn, vstdate stays "" and the second query filters on that
                // empty date.
                if (!string.IsNullOrEmpty(hn))
                {
                    vstdate = conn.HisSelectField(@"SELECT DATE_FORMAT(vstdate ,'%Y-%m-%d') AS _vstdate_date FROM opitemrece WHERE hn ='" + SqlText(hn) + @"' AND sub_type ='1' ORDER BY vstdate DESC LIMIT 1;", "_vstdate_date");
                }
                conn.dataSql = conn.HisGetDataSql(@"
                        SELECT o.vn,o.hn,o.icode,DATE_FORMAT(o.vstdate ,'%Y-%m-%d') AS _vstdate_date,o.doctor,nd.name,o.qty,o.drugusage
                        FROM opitemrece o 
                        LEFT JOIN drugitems nd ON nd.icode = o.icode
                        WHERE o.hn ='" + SqlText(hn) + @"' AND o.sub_type ='1'
                        AND o.vstdate ='" + SqlText(vstdate) + @"'
                        ORDER BY o.vstdate DESC;");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.Add(new SharedOpitemrece
                    {
                        Vn = row["vn"].ToString(),
                        Hn = row["hn"].ToString(),
                        Icode = row["icode"].ToString(),
                        Vstdate = row["_vstdate_date"].ToString(),
                        Doctor = row["doctor"].ToString(),
                        Name = row["name"].ToString(),
                        Qty = row["qty"].ToString(),
                        Drugusage = row["drugusage"].ToString()
                    });
                }
            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return item;
        }


        /// <summary>
        /// Sums sum_price over the visit's rows whose paidst is 01 or 03, then cuts off the
        /// decimals as text: "1250.75" gives "1250". A null or empty result gives "0".
        /// </summary>
        public string GetSumPriceByVn(string vn)
        {
            string sum = conn.HisSelectField(@"SELECT SUM(sum_price) AS cc 
               FROM opitemrece 
               WHERE vn='" + SqlText(vn) + @"' AND paidst IN('01','03');", "cc");

            if (sum == "" || sum == null)
            {
                sum = "0";
            }
            return sum.Split('.')[0].ToString();
        }

        /// <summary>
        /// hosGuid is a comma-separated list expanded by SqlTextList. Unlike GetSumPriceByVn, the
        /// result is returned without substituting zero.
        /// </summary>
        public string GetSumPriceByInHosGuid(string hosGuid)
        {
            return conn.HisSelectField(@"SELECT SUM(o.sum_price) AS cc FROM opitemrece o WHERE o.hos_guid IN('" + SqlTextList(hosGuid) + "');", "cc");
        }

        /// <summary>
        /// Uses the same signature scheme as opdscreen, but with four 8-character slices of each
        /// row's md5 (characters 1, 9, 17 and 25), so the result is four concatenated sums. It
        /// returns "" on PostgreSQL or on error.
        /// </summary>
        public string GetOpitemreceSignature(string vn)
        {
            string res = "";
            if (!conn.StatusDbPostgreSql)
            {
                SharedOvst shareOvst = new SharedOvst();
                string columnAll = shareOvst.GetColumnsAllByTable("opitemrece");

                try
                {

                    conn.dataSql = conn.HisGetDataSql(@"SELECT  CONCAT(sum(CONV(SUBSTRING(md5(concat_ws(" + columnAll + @")), 1,8),16,10)) , sum(CONV(SUBSTRING(md5(concat_ws(" + columnAll + @")), 9,8),16,10)), sum(CONV(SUBSTRING(md5(concat_ws(" + columnAll + @")), 17,8),16,10)), sum(CONV(SUBSTRING(md5(concat_ws(" + columnAll + @")), 25,8),16,10))) AS sig FROM opitemrece WHERE vn='" + SqlText(vn) + @"';");

                    foreach (DataRow row in conn.dataSql.Rows)
                    {
                        // Skips an empty sig, which is what SUM over zero rows yields, so a visit
                        // without items leaves the result "".
                        if (!string.IsNullOrEmpty(row["sig"].ToString()))
                        {
                            Byte[] tmpSig = (Byte[])row["sig"];
                            res = System.Text.Encoding.UTF8.GetString(tmpSig).ToString().Trim();
                        }

                    }
                }
                catch (Exception ex)
                {
                    conn.WriteLog(ex.ToString());
                }
                
            }

            return res;
        }

        /// <summary>
        /// "Y" when the visit has at least one sub_type '1' row, otherwise "N".
        /// </summary>
        public string GetStatusSubTypeByVn(string vn)
        {
            if (!string.IsNullOrEmpty(conn.HisSelectField(@"SELECT o.vn FROM opitemrece o WHERE o.vn='" + SqlText(vn) + @"' AND o.sub_type='1' LIMIT 1;", "vn")))
            {
                return "Y";
            }
            else
            {
                return "N";
            }

        }

        /// <summary>
        /// Counts the visit's sub_type '1' rows with qty above '0'. An empty result counts as 0,
        /// and non-integer text would make int.Parse throw.
        /// </summary>
        public int GetCountMedByVn(string vn)
        {
            string cc = conn.HisSelectField(@"SELECT COUNT(*) AS cc FROM opitemrece o WHERE o.vn='" + SqlText(vn) + @"' AND o.sub_type='1' AND o.qty >'0'; ", "cc");
            if (string.IsNullOrEmpty(cc))
            {
                cc = "0";
            }

            return int.Parse(cc);
        }

        /// <summary>
        /// Lists today's visits (CURDATE) for the patient that have sub_type '1' items with
        /// positive quantity. GROUP BY gives one entry per vn.
        /// </summary>
        public List<SharedOpitemrece> GetVnAllByHn(string hn)
        {
            List<SharedOpitemrece> item = new List<SharedOpitemrece>();
            try
            {
                conn.dataSql = conn.HisGetDataSql(@"
                        SELECT o.vn 
                        FROM opitemrece o 
                        WHERE o.hn='" + SqlText(hn) + @"' AND o.qty > '0' AND o.sub_type='1' AND o.vstdate=CURDATE()
                        GROUP BY o.vn;
                ");
                foreach (DataRow row in conn.dataSql.Rows)
                {
                    item.Add(new SharedOpitemrece
                    {
                        Vn = row["vn"].ToString()
                    });
                }
            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return item;

        }

        /// <summary>
        /// Returns the icode when the patient already has this item dated today on any visit.
        /// InsertOpitemrece uses this to charge some patient types only once per day.
        /// </summary>
        public string GetIcodeChargeDfPerday(string icode, string hn)
        {
            return conn.HisSelectField(@"SELECT o.icode 
                FROM opitemrece o 
                WHERE o.hn='" + SqlText(hn) + @"' AND o.vstdate=CURDATE() AND o.icode='" + SqlText(icode) + @"';", "icode");
        }


        /// <summary>
        /// Inserts one charge line for a visit. It does nothing when the same vn already has this
        /// icode or when icode is empty.
        /// </summary>
        public void InsertOpitemrece(string icode, string pttype,
            string vn, string hn, string hospitalCode,
            string itemType, string depCode, string staff, string visitDate,
            string visitTime, string computerName, string hosGuuId, string price, string income
            , string paidst)
        {
            if (string.IsNullOrEmpty(conn.HisSelectField(@"SELECT o.icode FROM opitemrece o WHERE o.vn='" + SqlText(vn) + @"' AND o.icode='" + SqlText(icode) + @"';", "icode")))
            {
                if (!string.IsNullOrEmpty(icode))
                {
                    bool chargeMed = true;
                    SharedPttype pttypeDtl = new SharedPttype();
                    // For a patient type whose ChargeDfPerday is "Y", an item already charged to
                    // this hn today, on any visit, is not charged again.
                    if (pttypeDtl.GetPttypeByPttypeCode(pttype).ChargeDfPerday == "Y")
                    {
                        if (!string.IsNullOrEmpty(GetIcodeChargeDfPerday(icode, hn)))
                        {
                            chargeMed = false;
                        }
                    }

                    if (chargeMed == true)
                    {
                        // Both Check methods pass "", so each inserted line normally gets a fresh
                        // GUID.
                        if (string.IsNullOrEmpty(hosGuuId))
                        {
                            hosGuuId = conn.GetUuId();
                        }
                        // The normalised price is used both as unitprice and as sum_price, since
                        // qty is fixed at 1.
                        price = conn.ReplaceNullToZero(price);

                        // The row is written with fixed values qty 1, sub_type '3' and item_type
                        // 'U', with rxdate and rxtime equal to the visit date and time.
                        conn.InsertTableHis(@"INSERT INTO opitemrece (hos_guid, vn, hn, an, icode, qty, drugusage, `idr`, iperday, " +
                                     " iperdose, recetime, unitprice, vstdate, vsttime, doctor, rxdate, rxtime, sp_use, hcode, " +
                                     "`print`, dep_code, finance_number, discount, use_right, node_id, order_no, `sub_type`, pttype, income, remain, item_type, staff, doctor_lock, paidst, item_no, last_modified, sum_price, cost, stock_department_id) " +
                                     "VALUES ('" + SqlText(hosGuuId) + "', '" + SqlText(vn) + @"', '" + SqlText(hn) + "', NULL, '" + SqlText(icode) + @"', 1, '', 'N/A', 0, 0, NULL, '" + SqlText(price) + @"', '" + SqlText(visitDate) + "', '" + SqlText(visitTime) +
                                     "', '', '" + SqlText(visitDate) + "', '" + SqlText(visitTime) + "', NULL, '" + SqlText(hospitalCode) + @"', NULL, '" + SqlText(depCode) +
                                     "', NULL, 0, NULL, '', NULL, '3', '" + SqlText(pttype) + "','" + SqlText(income) + @"', NULL, 'U', '" + SqlText(staff) + @"', NULL, '" + SqlText(paidst) + @"', NULL, NULL, '" + SqlText(price) + @"', NULL, NULL);", computerName);

                        // The summary and income rows reuse the same vn, icode, income and price.
                        // The summary insert has its own duplicate check on vn and icode.
                        SharedOpitemreceSummary sumOpitemSum = new SharedOpitemreceSummary();
                        sumOpitemSum.InsertOpitemreceSummary(vn, icode, visitDate, income, price, computerName);

                        SharedClass.His.SharedInCoth sharedInCoth = new SharedInCoth();
                        sharedInCoth.InsertInCoth(vn, income, paidst, visitDate, visitTime, hn, pttype, price, computerName);


                    }
                }

            }


        }

        /// <summary>
        /// Decides the automatic fee items for a visit. It first loads the patient type and room,
        /// and then lets hospital-code rules and the NHSO check switch DoctorFee to "N". After that
        /// it inserts the doctor-fee item, FeeCode and FeeCode2, and finally the extra
        /// hospital-specific items. None of these rules sets DoctorFee back to "Y", so every
        /// override only removes the doctor fee.
        /// </summary>
        public void CheckInsertHosxpVersion3(string pttypeCode, string vn, string hn,
            string hospitalCode, string roomCode, string staff, string visitDate,
            string visitTime, string computerName, string kioskMunuDpmCode,string kioskMenuId)
        {
            SharedPttype pttypeDtl = new SharedPttype();
            pttypeDtl = pttypeDtl.GetPttypeByPttypeCode(pttypeCode);

            SharedClass.MivoLio.SharedRoom rmDtl = new MivoLio.SharedRoom();
            rmDtl = rmDtl.GetRoomByRoomCode(roomCode);

            if (conn.HospitalCode == "10864")
            {
                if (roomCode == "022" || roomCode == "031" || roomCode == "066" || roomCode == "099")
                {
                    pttypeDtl.DoctorFee = "N";
                }
            }
            if (conn.HospitalCode == "11411")
            {
                if(rmDtl.DepartmentCode == "12" || rmDtl.DepartmentCode == "17" || rmDtl.DepartmentCode == "14")
                {
                    pttypeDtl.DoctorFee = "N";
                }
            }

            // This is an else-if chain, so at most one of these four hospital rules applies in one
            // call.
            if (conn.HospitalCode == "11153" && kioskMunuDpmCode == "15")
            {
                pttypeDtl.DoctorFee = "N";
            }else if(conn.HospitalCode == "11088" && kioskMunuDpmCode == "26")
            {
                pttypeDtl.DoctorFee = "N";
            }else if(conn.HospitalCode == "10806" && rmDtl.DepartmentCode == "37")
            {
                pttypeDtl.DoctorFee = "N";
            }else if(conn.HospitalCode == "11068")
            {
                if(rmDtl.DepartmentCode == "33" || rmDtl.DepartmentCode == "16" || kioskMunuDpmCode == "33" || kioskMunuDpmCode == "16")
                {
                    pttypeDtl.DoctorFee = "N";
                }
            }

            MivoLio.Pridafen.SharedKioskCheckDoctorFee skCheckDoctirFee = new MivoLio.Pridafen.SharedKioskCheckDoctorFee();
            // Any non-empty result from GetCheckNhso for this kiosk menu and patient type also
            // turns the doctor fee off.
            if (!string.IsNullOrEmpty(skCheckDoctirFee.GetCheckNhso(kioskMenuId, pttypeCode)))
            {
                pttypeDtl.DoctorFee = "N";
            }


            if (pttypeDtl.DoctorFee == "Y")
            {
                SharedSysVar sysvar = new SharedSysVar();
                // The doctor-fee item code comes from GetDoctorFeeIcodeInTimeOutTime. It is priced
                // with the patient type's PriceType and paid as pttypeDtl.Paidst. An empty code
                // inserts nothing.
                SharedSysVar sysvarIcode = sysvar.GetDoctorFeeIcodeInTimeOutTime();
                if (!string.IsNullOrEmpty(sysvarIcode.Icode))
                {
                    SharedNonDrugItems nondrugIcode = new SharedNonDrugItems();
                    nondrugIcode = nondrugIcode.GetPriceByIcode(sysvarIcode.Icode, pttypeDtl.PriceType);
                    InsertOpitemrece(sysvarIcode.Icode, pttypeCode, vn, hn, hospitalCode, "U", roomCode, staff, visitDate, visitTime,
                computerName, "", nondrugIcode.Price, nondrugIcode.InCome, pttypeDtl.Paidst);
                }


            }


            if (!string.IsNullOrEmpty(pttypeDtl.FeeCode))
            {
                SharedNonDrugItems nondrug = new SharedNonDrugItems();
                nondrug = nondrug.GetPriceByIcode(pttypeDtl.FeeCode, pttypeDtl.PriceType);
                // FeeCode falls back to the patient type's Paidst when FeeCodePaidst is empty.
                // FeeCode2 below uses FeeCode2Paidst exactly as stored.
                pttypeDtl.FeeCodePaidst = string.IsNullOrEmpty(pttypeDtl.FeeCodePaidst) ? pttypeDtl.Paidst : pttypeDtl.FeeCodePaidst;
                InsertOpitemrece(pttypeDtl.FeeCode, pttypeCode, vn, hn, hospitalCode, "U", roomCode, staff, visitDate, visitTime,
                    computerName, "", nondrug.Price, nondrug.InCome, pttypeDtl.FeeCodePaidst);
            }

            if (!string.IsNullOrEmpty(pttypeDtl.FeeCode2))
            {
                SharedNonDrugItems nondrug = new SharedNonDrugItems();
                nondrug = nondrug.GetPriceByIcode(pttypeDtl.FeeCode2, pttypeDtl.PriceType);
                 InsertOpitemrece(pttypeDtl.FeeCode2, pttypeCode, vn, hn, hospitalCode, "U", roomCode, staff, visitDate, visitTime,
                    computerName, "", nondrug.Price, nondrug.InCome, pttypeDtl.FeeCode2Paidst);
            }

            if (conn.HospitalCode == "11411")
            {
                if (roomCode == "101" || roomCode == "069")
                {
                    string vsttype = "";
                    // vsttype is "O" only when the current time falls within the time range of
                    // visit_type 'O'. Otherwise it is whatever HisSelectField returns for no row.
                    vsttype = conn.HisSelectField(@"SELECT v.visit_type FROM visit_type v WHERE v.visit_type='O' AND CURRENT_TIME() BETWEEN v.time_range_begin AND v.time_range_end;", "visit_type");

                    SharedSysVar sysvar = new SharedSysVar();
                    SharedSysVar sysvarIcode = sysvar.GetDoctorFeeIcodeInTimeOutTime();

                    // The extra item is added either inside the 'O' time range or when the
                    // currently resolved doctor-fee code equals the listed code. Its paidst is
                    // fixed at "03".
                    if (vsttype == "O" || sysvarIcode.Icode== "3004504")
                    {
                        string icode = "3005749";
                        SharedNonDrugItems nondrug = new SharedNonDrugItems();
                        nondrug = nondrug.GetPriceByIcode(icode, pttypeDtl.PriceType);
                        InsertOpitemrece(icode, pttypeCode, vn, hn, hospitalCode, "U", roomCode, staff, visitDate, visitTime,
                      computerName, "", nondrug.Price, nondrug.InCome, "03");
                    }
                }
            }

            if (conn.HospitalCode == "10822")
            {
                string vsttype = "";
                vsttype = conn.HisSelectField(@"SELECT v.visit_type FROM visit_type v WHERE v.visit_type='O' AND CURRENT_TIME() BETWEEN v.time_range_begin AND v.time_range_end;", "visit_type");

                SharedSysVar sysvar = new SharedSysVar();
                SharedSysVar sysvarIcode = sysvar.GetDoctorFeeIcodeInTimeOutTime();

                // The extra item here depends only on the 'O' time range, and its paidst is also
                // fixed at "03".
                if (vsttype == "O")
                {
                    string icode = "3008520";
                    SharedNonDrugItems nondrug = new SharedNonDrugItems();
                    nondrug = nondrug.GetPriceByIcode(icode, pttypeDtl.PriceType);
                    InsertOpitemrece(icode, pttypeCode, vn, hn, hospitalCode, "U", roomCode, staff, visitDate, visitTime,
                  computerName, "", nondrug.Price, nondrug.InCome, "03");
                }
            }


        }

        /// <summary>
        /// Inserts each service-charge row configured for the patient type through
        /// InsertOpitemrece, after hospital-specific adjustments. The whole loop is inside one try
        /// block, so an exception stops the remaining rows and is only logged.
        /// </summary>
        public void CheckInsertHosxpVersion4(string pttype, string vn, string hn,
            string hospitalCode, string depCode, string staff, string curDate,
            string curTime, string computer)
        {
            try
            {
                SharedPttype pttypeDtl = new SharedPttype();
                pttypeDtl = pttypeDtl.GetPttypeByPttypeCode(pttype);

                SharedPttypeServiceCharge pserveChg = new SharedPttypeServiceCharge();
                foreach (SharedPttypeServiceCharge row in pserveChg.GetSharedPttypeServiceChargesByPttypeAndVisitType(pttype))
                {

                    // DoctorFee is set to "N" for these departments before the skip check below.
                    // It is repeated on each pass, which does not change the outcome.
                    if (conn.HospitalCode == "11382")
                    {
                        if (depCode == "013" || depCode == "015" || depCode == "011")
                        {
                            pttypeDtl.DoctorFee = "N";
                        }
                    }


                    // Overrides the price by the row's VisitType, "250" for O and "150" for Y.
                    // This changes only the in-memory row passed to the insert.
                    if(conn.HospitalCode == "10819" && depCode == "007" && row.VisitType == "O")
                    {
                        row.Price = "250";
                    }else if(conn.HospitalCode == "10819" && depCode == "007" && row.VisitType == "Y")
                    {
                        row.Price = "150";
                    }

                    // When the doctor fee is off, only the service-charge row whose icode equals
                    // the current doctor-fee icode is skipped. The other rows are still inserted.
                    if (conn.HospitalCode == "11382" && pttypeDtl.DoctorFee == "N")
                    {
                        SharedSysVar sysvar = new SharedSysVar();
                        SharedSysVar sysvarIcode = sysvar.GetDoctorFeeIcodeInTimeOutTime();
                        if (!string.IsNullOrEmpty(sysvarIcode.Icode) && row.Icode == sysvarIcode.Icode)
                        {
                            continue;
                        }
                    }

                    // The row's own Pttype and Paidst are passed, together with the patient type's
                    // PriceType in the itemType slot.
                    InsertOpitemrece(row.Icode, row.Pttype, vn, hn, hospitalCode, pttypeDtl.PriceType, depCode, staff, curDate, curTime
                        , computer, "", row.Price, row.Income, row.Paidst);
                }
            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }


        }
   
        /// <summary>
        /// Returns "N" for an empty vn or after an error. Otherwise it returns the query result,
        /// which is "Y" when any row of the visit is marked as printed.
        /// </summary>
        public string GetStatusPrintByVnHosxp4(string vn)
        {
            string prints = "N";
            try
            {
                if (!string.IsNullOrEmpty(vn))
                {
                    prints = conn.HisSelectField(@"SELECT o.print FROM opitemrece o WHERE o.vn = '" + SqlText(vn) + @"' AND o.print ='Y';", "print");
                }
            }catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }

            return prints;
        }




    }



}
