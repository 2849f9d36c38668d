/*
 * Row model for sj_lasc_rxa_rxmb, filled by bBase through reflection and written back through
 * AddSql or UpdateSql, which both list every property as a column.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_rxa_rxmb", "djid")]
    public class sj_lasc_rxa_rxmb
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bgr { get; set; }
        public string bgrid { get; set; }
        public DateTime bgrq { get; set; }
        public string bz { get; set; }
        public string clyj { get; set; }
        public string dwid { get; set; }
        public string jcdh { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public string l_fl { get; set; }
        public string l_zk { get; set; }
        public string l_zk_bw { get; set; }
        /// <summary>
        /// Byte column read with Convert.ChangeType; a NULL leaves 0 and a value over 255 would
        /// make Select throw.
        /// </summary>
        public byte l_zk_bw_sz { get; set; }
        /// <summary>
        /// Decimal column; a NULL reads as 0.
        /// </summary>
        public decimal l_zk_bw_sz_jl { get; set; }
        public string l_zk_dx { get; set; }
        public string l_zk_jgwl { get; set; }
        public string l_zk_kygh { get; set; }
        public string l_zk_qt { get; set; }
        public DateTime last_modified { get; set; }
        public string r_fl { get; set; }
        public string r_zk { get; set; }
        public string r_zk_bw { get; set; }
        /// <summary>
        /// r_ twin of l_zk_bw_sz with the same byte range.
        /// </summary>
        public byte r_zk_bw_sz { get; set; }
        public decimal r_zk_bw_sz_jl { get; set; }
        public string r_zk_dx { get; set; }
        public string r_zk_jgwl { get; set; }
        public string r_zk_kygh { get; set; }
        public string r_zk_qt { get; set; }
        public byte zt { get; set; }
    }
}
