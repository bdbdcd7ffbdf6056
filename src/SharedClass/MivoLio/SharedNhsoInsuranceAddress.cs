/*
 * Manages rows of the nhso_insurance_address table, each tying an NHSO insurance id to a province,
 * amphur, tambon and moo plus an insurance code. Readers run a query through the shared connection
 * helper and copy each DataRow into a new instance. The list reader also fills in display names
 * through SharedThaiAddress and SharedPttype lookups. InsertInsuranceAddress validates input,
 * looks for an existing row at the same location and then inserts or updates, and Import feeds
 * kiosk address rows through it. SQL is built by concatenation with every argument passed through
 * SqlValue first, and reader failures are logged rather than thrown.
 */
using MySqlConnector;
using Npgsql;
using SharedClass.His;
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedNhsoInsuranceAddress
    {
        private string nhsoInsuranceAddressId; //nhso_insurance_address_id
        private string nhsoInsuranceId; //nhso_insurance_id
        private string provinceCode; //province_code
        private string provinceName; //province_name
        private string amphurCode; //amphur_code
        private string amphurName; //amphur_name
        private string tambonCode; //tambon_code
        private string tambonName; //tambon_name
        private string moo;
        private string insuranceCode; //insurance_code
        private string insuranceName; //insurance_name

        public string NhsoInsuranceId { get => nhsoInsuranceId; set => nhsoInsuranceId = value; }
        public string ProvinceCode { get => provinceCode; set => provinceCode = value; }
        public string ProvinceName { get => provinceName; set => provinceName = value; }
        public string AmphurCode { get => amphurCode; set => amphurCode = value; }
        public string AmphurName { get => amphurName; set => amphurName = value; }
        public string TambonCode { get => tambonCode; set => tambonCode = value; }
        public string TambonName { get => tambonName; set => tambonName = value; }
        public string Moo { get => moo; set => moo = value; }
        public string InsuranceCode { get => insuranceCode; set => insuranceCode = value; }
        public string InsuranceName { get => insuranceName; set => insuranceName = value; }
        public string NhsoInsuranceAddressId { get => nhsoInsuranceAddressId; set => nhsoInsuranceAddressId = value; }

        /// <summary>
        /// Each instance owns its own connection helper; readers store their result table in
        /// conn.dataSql and then iterate it, so a later query on the same instance replaces that
        /// table.
        /// </summary>
        SharedConnectData conn = new SharedConnectData();

        /// <summary>
        /// Doubles each backslash and each single quote so a value can sit between quotes in the
        /// SQL text, e.g. O'Neil becomes O''Neil and a\b becomes a\\b. Null is returned as null,
        /// which string concatenation turns into an empty string, so a null argument compares
        /// against ''.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns every address of one insurance, sorted by province, amphur, tambon and moo. No
        /// rows gives an empty list; an exception is logged and the rows added before it are still
        /// returned.
        /// </summary>
        public List<SharedNhsoInsuranceAddress> GetSharedNhsoInsuranceAddressesByNhsoInsuranceId(string nhsoInsuranceId)
        {
            List<SharedNhsoInsuranceAddress> sharedNhsoInsuranceAddresses = new List<SharedNhsoInsuranceAddress>();
            try
            {
                // Name lookup helpers, created once per call and reused for every row.
                SharedThaiAddress sharedThaiAddress = new SharedThaiAddress();
                SharedPttype sharedPttype = new SharedPttype();
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT a.* 
                    FROM nhso_insurance_address a 
                    WHERE a.nhso_insurance_id='" + SqlValue(nhsoInsuranceId) + @"' 
                    ORDER BY a.province_code, a.amphur_code, a.tambon_code, a.moo;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    // Each name lookup takes the codes above it in the hierarchy: the amphur name
                    // needs province and amphur codes, the tambon name needs all three, and the
                    // insurance name comes from insurance_code alone.
                    sharedNhsoInsuranceAddresses.Add(new SharedNhsoInsuranceAddress
                    {
                        NhsoInsuranceAddressId = r["nhso_insurance_address_id"].ToString(),
                        NhsoInsuranceId = r["nhso_insurance_id"].ToString(),
                        ProvinceCode = r["province_code"].ToString(),
                        ProvinceName = sharedThaiAddress.GetProvinceNameByProvinceCode(r["province_code"].ToString()),
                        AmphurCode = r["amphur_code"].ToString(),
                        AmphurName = sharedThaiAddress.GetAumphurNameByAumphurCode(r["province_code"].ToString(), r["amphur_code"].ToString()),
                        TambonCode = r["tambon_code"].ToString(),
                        TambonName = sharedThaiAddress.GetTambonNameByTambonCode(r["province_code"].ToString(), r["amphur_code"].ToString(), r["tambon_code"].ToString()),
                        Moo = r["moo"].ToString(),
                        InsuranceCode = r["insurance_code"].ToString(),
                        InsuranceName = sharedPttype.GetInsuranceNameByInsuranceCode(r["insurance_code"].ToString())
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoInsuranceAddresses;
        }

        /// <summary>
        /// Fills codes only, so the name properties stay null. The result is never null: with no
        /// matching row every field is null, so callers can test NhsoInsuranceAddressId. If several
        /// rows matched, the last would win because each pass overwrites the same object.
        /// </summary>
        public SharedNhsoInsuranceAddress GetNhsoInsuranceAddressById(string nhsoInsuranceAddressId)
        {
            SharedNhsoInsuranceAddress sharedNhsoInsuranceAddress = new SharedNhsoInsuranceAddress();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT a.* 
                    FROM nhso_insurance_address a 
                    WHERE a.nhso_insurance_address_id='" + SqlValue(nhsoInsuranceAddressId) + @"' ;
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedNhsoInsuranceAddress.NhsoInsuranceAddressId = r["nhso_insurance_address_id"].ToString();
                    sharedNhsoInsuranceAddress.NhsoInsuranceId = r["nhso_insurance_id"].ToString();
                    sharedNhsoInsuranceAddress.ProvinceCode = r["province_code"].ToString();
                    sharedNhsoInsuranceAddress.AmphurCode = r["amphur_code"].ToString();
                    sharedNhsoInsuranceAddress.TambonCode = r["tambon_code"].ToString();
                    sharedNhsoInsuranceAddress.Moo = r["moo"].ToString();
                    sharedNhsoInsuranceAddress.InsuranceCode = r["insurance_code"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoInsuranceAddress;
        }

        /// <summary>
        /// Finds the address of one insurance at a given location and returns an empty object when
        /// none matches. Moo is compared after CAST AS UNSIGNED on both sides, so a stored '03'
        /// matches an argument of '3'. As in GetNhsoInsuranceAddressById, only codes are copied.
        /// </summary>
        public SharedNhsoInsuranceAddress GetSharedNhsoInsuranceAddressCheck(string nhsoInsuranceId, string provinceCode, string aumphurCode, string tambonCode, string moo)
        {
            SharedNhsoInsuranceAddress sharedNhsoInsuranceAddress = new SharedNhsoInsuranceAddress();
            try
            {
                conn.dataSql = conn.PeldevioGetDataSql(@"
                    SELECT a.* 
                    FROM nhso_insurance_address a 
                    WHERE a.nhso_insurance_id='" + SqlValue(nhsoInsuranceId) + @"' AND a.province_code='" + SqlValue(provinceCode) + @"' 
                    AND a.amphur_code='" + SqlValue(aumphurCode) + @"' AND a.tambon_code='" + SqlValue(tambonCode) + @"' 
                    AND CAST(a.moo AS UNSIGNED)=CAST('" + SqlValue(moo) + @"' AS UNSIGNED); 
                ");
                foreach (DataRow r in conn.dataSql.Rows)
                {
                    sharedNhsoInsuranceAddress.NhsoInsuranceAddressId = r["nhso_insurance_address_id"].ToString();
                    sharedNhsoInsuranceAddress.NhsoInsuranceId = r["nhso_insurance_id"].ToString();
                    sharedNhsoInsuranceAddress.ProvinceCode = r["province_code"].ToString();
                    sharedNhsoInsuranceAddress.AmphurCode = r["amphur_code"].ToString();
                    sharedNhsoInsuranceAddress.TambonCode = r["tambon_code"].ToString();
                    sharedNhsoInsuranceAddress.Moo = r["moo"].ToString();
                    sharedNhsoInsuranceAddress.InsuranceCode = r["insurance_code"].ToString();
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return sharedNhsoInsuranceAddress;
        }

        /// <summary>
        /// Checks the fields in a fixed order and returns a Thai prompt for the first one that is
        /// null or empty. It returns an empty string once the write has been issued, without
        /// reporting the outcome of the SQL command. The passed nhsoInsuranceAddressId only picks
        /// the row to update when no row already exists at the same insurance and location.
        /// </summary>
        public string InsertInsuranceAddress(string provinceCode, string aumphurCode, string tambonCode, string moo, string insuranceCode, string nhsoInsuranceId, string nhsoInsuranceAddressId)
        {
            string result = "";
            if (string.IsNullOrEmpty(provinceCode))
            {
                result = "กรุณาเลือก จังหวัด";
            }
            else if (string.IsNullOrEmpty(aumphurCode))
            {
                result = "กรุณาเลือก อำเภอ";
            }
            else if (string.IsNullOrEmpty(tambonCode))
            {
                result = "กรุณาเลือก ตำบล";
            }
            else if (string.IsNullOrEmpty(moo))
            {
                result = "กรุณาระบุ หมู่";
            }
            else if (string.IsNullOrEmpty(insuranceCode))
            {
                result = "กรุณาระบุ สิทธิ";
            }
            else if (string.IsNullOrEmpty(nhsoInsuranceId))
            {
                result = "ไม่พบรหัส nhsoInsuranceId";
            }
            else
            {
                // Moo is matched as text here, not numerically as in
                // GetSharedNhsoInsuranceAddressCheck, so '3' and '03' count as different
                // locations.
                string tempNhsoInsuranceAddressId = conn.PeldevioSelectField(@"
                    SELECT a.nhso_insurance_address_id 
                    FROM nhso_insurance_address a 
                    WHERE a.nhso_insurance_id='" + SqlValue(nhsoInsuranceId) + @"' AND a.province_code='" + SqlValue(provinceCode) + @"' 
                    AND a.amphur_code='" + SqlValue(aumphurCode) + @"' AND a.tambon_code='" + SqlValue(tambonCode) + @"' AND a.moo='" + SqlValue(moo) + @"';", "nhso_insurance_address_id");
                // An existing row at this location wins over the argument: passing id 12 for a
                // location already stored as row 7 updates row 7, so this method does not insert
                // the same location twice.
                if (!string.IsNullOrEmpty(tempNhsoInsuranceAddressId))
                {
                    nhsoInsuranceAddressId = tempNhsoInsuranceAddressId;
                }

                // No id from either source means a new row; the INSERT leaves
                // nhso_insurance_address_id out of its column list.
                if (string.IsNullOrEmpty(nhsoInsuranceAddressId))
                {
                    conn.PeldevioSqlCommand(@"
                        INSERT INTO nhso_insurance_address(nhso_insurance_id, province_code, amphur_code, tambon_code, moo, insurance_code) VALUES(
                        '" + SqlValue(nhsoInsuranceId) + @"',
                        '" + SqlValue(provinceCode) + @"',
                        '" + SqlValue(aumphurCode) + @"',
                        '" + SqlValue(tambonCode) + @"',
                        '" + SqlValue(moo) + @"',
                        '" + SqlValue(insuranceCode) + @"'
                        );
                    ");
                }
                else
                {
                    // The update rewrites location and insurance code but leaves nhso_insurance_id
                    // as stored.
                    conn.PeldevioSqlCommand(@"
                        UPDATE nhso_insurance_address SET 
                        province_code='" + SqlValue(provinceCode) + @"',
                        amphur_code='" + SqlValue(aumphurCode) + @"',
                        tambon_code='" + SqlValue(tambonCode) + @"',
                        moo='" + SqlValue(moo) + @"',
                        insurance_code='" + SqlValue(insuranceCode) + @"' 
                        WHERE nhso_insurance_address_id='" + SqlValue(nhsoInsuranceAddressId) + @"';
                    ");
                }
            }
            return result;
        }

        /// <summary>
        /// Copies kiosk address settings read with conString into this table. Each kiosk row's
        /// MainInscl and SubInscl are mapped to an NHSO insurance, and rows without a match are
        /// skipped. Locations not yet stored are passed to InsertInsuranceAddress with an empty id,
        /// so it inserts them. The kiosk Pttype becomes the insurance code, and validation messages
        /// are discarded, so rows missing a field are skipped silently.
        /// </summary>
        public void Import(string conString)
        {
            SharedNhsoInsurance sharedNhsoInsurance = new SharedNhsoInsurance();
            SharedKioskNhsoPttypeAddr sharedKioskNhsoPttypeAddr = new SharedKioskNhsoPttypeAddr();
            List<SharedKioskNhsoPttypeAddr> sharedKioskNhsoPttypeAddrs = sharedKioskNhsoPttypeAddr.GetKioskNhsoPttypeAddrsAll(conString);
            foreach (SharedKioskNhsoPttypeAddr r in sharedKioskNhsoPttypeAddrs)
            {
                // The returned instance replaces the variable and makes the next row's lookup.
                sharedNhsoInsurance = sharedNhsoInsurance.GetNhsoByMainInsclAndSubInscl(r.MainInscl, r.SubInscl);
                if (!string.IsNullOrEmpty(sharedNhsoInsurance.NhsoInsuranceId))
                {
                    string tempNhsoInsuranceAddress = conn.PeldevioSelectField(@"
                        SELECT a.nhso_insurance_address_id 
                        FROM nhso_insurance_address a 
                        WHERE a.nhso_insurance_id='" + SqlValue(sharedNhsoInsurance.NhsoInsuranceId) + @"' AND a.province_code='" + SqlValue(r.Province) + @"' 
                        AND a.amphur_code='" + SqlValue(r.Amphur) + @"' 
                        AND a.tambon_code='" + SqlValue(r.Tambon) + @"' 
                        AND a.moo='" + SqlValue(r.Moo) + @"';", "nhso_insurance_address_id");
                    // Same text match on moo as in InsertInsuranceAddress, which repeats this
                    // check before writing.
                    if (string.IsNullOrEmpty(tempNhsoInsuranceAddress))
                    {
                        InsertInsuranceAddress(r.Province, r.Amphur, r.Tambon, r.Moo, r.Pttype, sharedNhsoInsurance.NhsoInsuranceId, "");
                    }
                }
            }
        }

        public void DeleteAddress(string nhsoInsuranceAddressId)
        {
            conn.PeldevioSqlCommand("DELETE FROM nhso_insurance_address WHERE nhso_insurance_address_id='" + SqlValue(nhsoInsuranceAddressId) + "'; ");
        }

        public void DeleteAddressByNhsoInsuranceId(string nhsoInsuranceId)
        {
            // Removes every address row of one insurance whose id is not '0'.
            conn.PeldevioSqlCommand("DELETE FROM nhso_insurance_address WHERE nhso_insurance_address_id<>'0' AND nhso_insurance_id='" + SqlValue(nhsoInsuranceId) + "'; ");
        }
    }
}
