/*
 * Row model for sj_lasc_rxa_rxcc, mapped by bBase property by property to columns with the same
 * names. Most properties are strings that read as "" when NULL; the byte and decimal ones stay 0
 * for a NULL column instead. The l_ and r_ properties come in pairs with the same suffixes, and
 * each is its own column in the insert and update text.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_rxa_rxcc", "djid")]
    public class sj_lasc_rxa_rxcc
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bcdh { get; set; }
        public string clyj { get; set; }
        public string dwid { get; set; }
        public string jcbw { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public string jcjg { get; set; }
        public string jcjg_sm { get; set; }
        public DateTime jcrq { get; set; }
        public string jcys { get; set; }
        public string jcysid { get; set; }
        public string l_csms { get; set; }
        public string l_csms_nz { get; set; }
        public string l_csms_rdgkz { get; set; }
        public string l_csms_zs { get; set; }
        public string l_zkms_fj { get; set; }
        public string l_zkms_tsqk { get; set; }
        public string l_zkms_yelbj { get; set; }
        public string l_zkms_zk { get; set; }
        public string l_zkms_zk_bj { get; set; }
        public string l_zkms_zk_bw { get; set; }
        public string l_zkms_zk_bytz { get; set; }
        public string l_zkms_zk_dx { get; set; }
        public string l_zkms_zk_fx { get; set; }
        public string l_zkms_zk_gh { get; set; }
        public string l_zkms_zk_hslx { get; set; }
        public string l_zkms_zk_hstz { get; set; }
        /// <summary>
        /// Convert.ChangeType turns the column value into a byte here, so a stored value outside 0
        /// to 255 would make the whole Select throw.
        /// </summary>
        public byte l_zkms_zk_sz { get; set; }
        public string l_zkms_zk_xlfb { get; set; }
        public string l_zkms_zk_xx { get; set; }
        public string l_zkms_zk_xz { get; set; }
        public string l_zkms_zk_zwzz { get; set; }
        /// <summary>
        /// Decimal column converted with Convert.ChangeType; a NULL leaves 0, so 0 and a missing
        /// value look the same to callers.
        /// </summary>
        public decimal l_zksm_zk_sz_jl { get; set; }
        /// <summary>
        /// last_modified is written as supplied; a value equal to
        /// DefaultValue.DefaultValueForNullDate goes to the database as NULL.
        /// </summary>
        public DateTime last_modified { get; set; }
        public string r_csms { get; set; }
        public string r_csms_nz { get; set; }
        public string r_csms_rdgkz { get; set; }
        public string r_csms_zs { get; set; }
        public string r_zkms_fj { get; set; }
        public string r_zkms_tsqk { get; set; }
        public string r_zkms_yelbj { get; set; }
        public string r_zkms_zk { get; set; }
        public string r_zkms_zk_bj { get; set; }
        public string r_zkms_zk_bw { get; set; }
        public string r_zkms_zk_bytz { get; set; }
        public string r_zkms_zk_dx { get; set; }
        public string r_zkms_zk_fx { get; set; }
        public string r_zkms_zk_gh { get; set; }
        public string r_zkms_zk_hslx { get; set; }
        public string r_zkms_zk_hstz { get; set; }
        /// <summary>
        /// Same byte conversion and 0 to 255 range as l_zkms_zk_sz.
        /// </summary>
        public byte r_zkms_zk_sz { get; set; }
        public string r_zkms_zk_xlfb { get; set; }
        public string r_zkms_zk_xx { get; set; }
        public string r_zkms_zk_xz { get; set; }
        public string r_zkms_zk_zwzz { get; set; }
        public decimal r_zksm_zk_sz_jl { get; set; }
        public byte zt { get; set; }
    }
}
