/*
 * Inserts visit_pttype rows for a visit and later stamps authentication and claim codes onto them.
 * InsertVisitPttype first refreshes claim data by visit and citizen ID, but only when the
 * authen_code setting is "1". It then derives the secondary hospital and right number, and picks
 * an INSERT column layout by the configured hospital code. UpdateClaimVisitPttype reads the stored
 * claim for the visit and writes its authen code into visit_pttype with a per-hospital column set.
 * Both methods reach the database only through the SharedConnectData instance held in conn.
 */
namespace SharedClass.His
{
    public class SharedVisitPttype
    {
        private SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Every path inserts one main row with pttype_number 1 and contract_id 0. Hospital 10819
        /// adds further fixed rows after it.
        /// </summary>
        public void InsertVisitPttype(string vn, string pttype, string startDate, string expireDate, string hospitalMain, string hospitalSub, string pttypeNo, string computerName, string cid)
        {
            var sharedSystemSetting = new SharedClass.MivoLio.SharedSystemSetting();

            string statusNhsoAuthCode = sharedSystemSetting.GetStatus("authen_code");

            // These hold SQL fragments ready to splice: either the bare word NULL or an escaped
            // value already wrapped in quotes, so the INSERTs below embed them without adding
            // quotes of their own.
            string claimDataCode = "NULL";
            string claimDataType = "NULL";

            // Claim lookups run only when the authen_code status is exactly "1". Otherwise both
            // claim fragments stay NULL.
            if (statusNhsoAuthCode == "1")
            {
                var NhsoClaimType = new SharedClass.MivoLio.SharedClaimType();
                var NhsoClaimTypeLog = new SharedClass.MivoLio.SharedClaimTypeLog();

                // UpdateVn and Save are called before GetByCid, so the log is read by citizen ID
                // only after both have run.
                NhsoClaimType.UpdateVn(vn, cid);
                NhsoClaimTypeLog.Save(cid);

                NhsoClaimTypeLog = NhsoClaimTypeLog.GetByCid(cid);

                // An empty Cid on the returned log leaves both fragments as NULL. A log with an
                // empty code or empty type also falls back to NULL for that fragment alone.
                if (!string.IsNullOrEmpty(NhsoClaimTypeLog.Cid))
                {
                    claimDataCode = !string.IsNullOrEmpty(NhsoClaimTypeLog.ClaimCode) ? "'" + EscapeSql(NhsoClaimTypeLog.ClaimCode) + "'" : "NULL";
                    claimDataType = !string.IsNullOrEmpty(NhsoClaimTypeLog.ClaimType) ? "'" + EscapeSql(NhsoClaimTypeLog.ClaimType) + "'" : "NULL";
                }
            }
            var Hospital = new SharedOpdConfig();
            Hospital = Hospital.GetHospiatal();
            var Patient = new SharedClass.His.SharedPatient();

            // The patient is fetched only to supply Cid as a fallback right number for hospital
            // 10920.
            Patient = Patient.GetSharedPatientByVn(vn);

            string hospitalSubTemp = "";
            string patientRight = "";
            //check hospital 
            if (Hospital.HospitalCode == "10920")
            {
                // For hospital 10920 with pttype "34", a blank hospsub falls back to hospmain and
                // a blank pttypeno falls back to the patient's Cid. For example, pttype "34",
                // hospitalSub "" and hospitalMain "11111" give hospsub "11111". All other
                // hospitals pass hospitalSub and pttypeNo through unchanged.
                if (string.IsNullOrEmpty(hospitalSub) && pttype == "34")
                {
                    hospitalSubTemp = hospitalMain;
                }
                else
                {
                    hospitalSubTemp = hospitalSub;
                }
                if (string.IsNullOrEmpty(pttypeNo) && pttype == "34")
                {
                    patientRight = Patient.Cid;
                }
                else
                {
                    patientRight = pttypeNo;
                }
            }
            else
            {
                hospitalSubTemp = hospitalSub;
                patientRight = pttypeNo;
            }

            // Escaping comes after the fallback choice because the empty checks above must see the
            // raw values. startDate and expireDate instead go through ReplaceInsertStringNull
            // inside each statement.
            vn = EscapeSql(vn);
            hospitalMain = EscapeSql(hospitalMain);
            hospitalSubTemp = EscapeSql(hospitalSubTemp);
            patientRight = EscapeSql(patientRight);


            //validate hospital - for insert visit_pttype
            if (Hospital.HospitalCode == "11382" || Hospital.HospitalCode == "10973")
            {
                // Hospitals 11382 and 10973 write only Auth_Code, filled from the claim code
                // fragment, and then return.
                this.conn.InsertTableHis(@"
                INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                contract_id,Auth_Code) VALUES(
                '" + vn + @"',
                '" + pttype + @"',
                " + this.conn.ReplaceInsertStringNull(startDate) + @",
                " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                '" + hospitalMain + @"',
                '" + hospitalSubTemp + @"',
                '" + patientRight + @"',
                1,
                0,
                " + claimDataCode + ");", computerName);
                return;
            }

            if (Hospital.HospitalCode == "11036")
            {
                // Hospital 11036 also stamps Auth_DateTime with the value GetNowUsDbHis returns
                // just before the insert. It fills Auth_Code from the claim code and Claim_Code
                // from the claim type.
                string currentDateTime = this.conn.GetNowUsDbHis();

                this.conn.InsertTableHis(@"
                    INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                    contract_id,Auth_Code,Claim_Code,Auth_DateTime) VALUES(
                    '" + vn + @"',
                    '" + pttype + @"',
                    " + this.conn.ReplaceInsertStringNull(startDate) + @",
                    " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                    '" + hospitalMain + @"',
                    '" + hospitalSubTemp + @"',
                    '" + patientRight + @"',
                    1,
                    0,
                    " + claimDataCode + @",
                    " + claimDataType + @",
                    " + this.conn.ReplaceInsertStringNull(currentDateTime) + ");", computerName);
                return;
            }

            if (Hospital.HospitalCode == "11039")
            {
                // Hospital 11039 puts the claim code fragment into Claim_Code and leaves Auth_Code
                // out of the column list.
                this.conn.InsertTableHis(@"
                    INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                    contract_id,Claim_Code) VALUES(
                    '" + vn + @"',
                    '" + pttype + @"',
                    " + this.conn.ReplaceInsertStringNull(startDate) + @",
                    " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                    '" + hospitalMain + @"',
                    '" + hospitalSubTemp + @"',
                    '" + patientRight + @"',
                    1,
                    0,
                    " + claimDataCode + ");", computerName);
                return;
            }

            if (Hospital.HospitalCode == "13816")
            {
                // Hospital 13816 puts the claim type fragment in Auth_Code and the claim code
                // fragment in Claim_Code.
                this.conn.InsertTableHis(@"
                    INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                    contract_id,Auth_Code,Claim_Code) VALUES(
                    '" + vn + @"',
                    '" + pttype + @"',
                    " + this.conn.ReplaceInsertStringNull(startDate) + @",
                    " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                    '" + hospitalMain + @"',
                    '" + hospitalSubTemp + @"',
                    '" + patientRight + @"',
                    1,
                    0,
                    " + claimDataType + @",
                    " + claimDataCode + ");", computerName);
                return;
            }

            if (Hospital.HospitalCode == "11216")
            {
                // Hospital 11216 uses project_code in place of Claim_Code, and that column
                // receives the claim type fragment.
                this.conn.InsertTableHis(@"
                        INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                        contract_id,Auth_Code,project_code) VALUES(
                        '" + vn + @"',
                        '" + pttype + @"',
                        " + this.conn.ReplaceInsertStringNull(startDate) + @",
                        " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                        '" + hospitalMain + @"',
                        '" + hospitalSubTemp + @"',
                        '" + patientRight + @"',
                        1,
                        0,
                        " + claimDataCode + @",
                        " + claimDataType + ");", computerName);
                return;
            }

            if (Hospital.HospitalCode == "11326")
            {
                // Hospital 11326 writes the claim code fragment to both Auth_Code and Claim_Code.
                this.conn.InsertTableHis(@"
                        INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                        contract_id,Auth_Code,Claim_Code) VALUES(
                        '" + vn + @"',
                        '" + pttype + @"',
                        " + this.conn.ReplaceInsertStringNull(startDate) + @",
                        " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                        '" + hospitalMain + @"',
                        '" + hospitalSubTemp + @"',
                        '" + patientRight + @"',
                        1,
                        0,
                        " + claimDataCode + @",
                        " + claimDataCode + ");", computerName);
                return;
            }

            if (Hospital.HospitalCode == "10819")
            {
                this.conn.InsertTableHis(@"
                    INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                    contract_id,Auth_Code,Claim_Code) VALUES(
                    '" + vn + @"',
                    '" + pttype + @"',
                    " + this.conn.ReplaceInsertStringNull(startDate) + @",
                    " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                    '" + hospitalMain + @"',
                    '" + hospitalSubTemp + @"',
                    '" + patientRight + @"',
                    1,
                    0,
                    " + claimDataCode + @",
                    " + claimDataType + ");", computerName);

                // After the main row, hospital 10819 always adds a fixed second row with pttype A8
                // at pttype_number 2. That row carries no dates or hospitals.
                this.conn.InsertTableHis(@"
                    INSERT INTO visit_pttype(vn, pttype, pttype_number) VALUES(
                    '" + vn + @"',
                    'A8',
                     2);", computerName);

                // A third fixed row, pttype 10 at number 3, is added only when the main pttype is
                // 99 or 95. The return here and reaching the end of the branch both end the
                // method.
                if (pttype == "99" || pttype == "95")
                {
                    this.conn.InsertTableHis(@"
                          INSERT INTO visit_pttype(vn, pttype, pttype_number) VALUES(
                          '" + vn + @"',
                          '10',
                          3);", computerName);
                    return;
                }
            }
            else
            {
                // Every hospital code not matched above takes this default layout, with Auth_Code
                // from the claim code and Claim_Code from the claim type.
                this.conn.InsertTableHis(@"
                        INSERT INTO visit_pttype(vn, pttype, begin_date, expire_date, hospmain, hospsub, pttypeno, pttype_number,
                        contract_id,Auth_Code,Claim_Code) VALUES(
                        '" + vn + @"',
                        '" + pttype + @"',
                        " + this.conn.ReplaceInsertStringNull(startDate) + @",
                        " + this.conn.ReplaceInsertStringNull(expireDate) + @",
                        '" + hospitalMain + @"',
                        '" + hospitalSubTemp + @"',
                        '" + patientRight + @"',
                        1,
                        0,
                        " + claimDataCode + @",
                        " + claimDataType + ");", computerName);
            }
        }

        /// <summary>
        /// Copies the stored claim's authenCode into every visit_pttype row of the visit. The
        /// hospital code on conn selects the column set here, whereas InsertVisitPttype uses the
        /// OPD config.
        /// </summary>
        public void UpdateClaimVisitPttype(string vn, string claimCode, string claimServiceCode)
        {
            SharedClass.MivoLio.SharedNhsoClaim nhsoClaim = new SharedClass.MivoLio.SharedNhsoClaim();

            nhsoClaim = nhsoClaim.GetNhsoClaimByVn(vn);

            // Each matched hospital code writes its own column set and returns. Hospital 11261
            // fills auth_code and claim_code and sets a fixed pttype_note.
            if (this.conn.HospitalCode == "11261") // Claim_Code 
            {
                this.conn.HisSqlCommand("UPDATE visit_pttype SET auth_code = '" + nhsoClaim.authenCode + "',claim_code ='" + nhsoClaim.authenCode + "',pttype_note='PG0060001' WHERE vn='" + EscapeSql(vn) + "';");
                return;
            }

            if (this.conn.HospitalCode == "10876")
            {
                // Hospital 10876 records invoiceDate as Auth_DateTime instead of setting
                // claim_code.
                this.conn.HisSqlCommand("UPDATE visit_pttype SET auth_code = '" + nhsoClaim.authenCode + "',Auth_DateTime = '" + nhsoClaim.invoiceDate + "',pttype_note = 'PG0060001' WHERE vn='" + EscapeSql(vn) + "';");
                return;

            }

            if (this.conn.HospitalCode == "11129")
            {
                // Hospital 11129 sets auth_code, claim_code and Auth_DateTime together with the
                // fixed pttype_note.
                this.conn.HisSqlCommand("UPDATE visit_pttype SET auth_code = '" + nhsoClaim.authenCode + "',claim_code = '" + nhsoClaim.authenCode + "',Auth_DateTime = '" + nhsoClaim.invoiceDate + "',pttype_note = 'PG0060001' WHERE vn='" + EscapeSql(vn) + "';");
                return;

            }

            if (this.conn.HospitalCode == "10807")
            {
                // Hospital 10807 writes only auth_code and Auth_DateTime, with no pttype_note.
                this.conn.HisSqlCommand("UPDATE visit_pttype SET auth_code = '" + nhsoClaim.authenCode + "',Auth_DateTime = '" + nhsoClaim.invoiceDate + "' WHERE vn='" + EscapeSql(vn) + "';");

                return;

            }
            else
            {
                // All other hospitals take pttype_note from the claimServiceCode argument and set
                // confirm_and_locked to Y.
                this.conn.HisSqlCommand(@"UPDATE visit_pttype SET auth_code = '" + nhsoClaim.authenCode + @"',claim_code = '" + nhsoClaim.authenCode + @"',pttype_note = '" + EscapeSql(claimServiceCode) + @"',confirm_and_locked = 'Y'  WHERE vn='" + EscapeSql(vn) + @"';");

            }
        }

        /// <summary>
        /// Backslashes are doubled before quotes are doubled, so the quote step adds no new
        /// backslashes. For example, O'Brien\ becomes O''Brien\\. A null input returns null, and
        /// string concatenation then turns it into an empty quoted value.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
