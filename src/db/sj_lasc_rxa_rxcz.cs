/*
 * Row model for sj_lasc_rxa_rxcz. bBase reads it with yhid=@yhid and zt=0 ahead of any caller
 * filter, and UpdateSql sets every property except yhid and the key columns, so an update writes
 * back all l_ and r_ fields, including any the caller left as "".
 */
using System;

namespace db
{
    [DbTable("sj_lasc_rxa_rxcz", "djid")]
    public class sj_lasc_rxa_rxcz
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string cbzd { get; set; }
        public string cbzd_sm { get; set; }
        public string dwid { get; set; }
        public string jc_next { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        /// <summary>
        /// jcrq and last_modified read as default(DateTime) from a NULL column, and the
        /// DefaultValueForNullDate value is written as NULL.
        /// </summary>
        public DateTime jcrq { get; set; }
        public string jcys { get; set; }
        public string jcysid { get; set; }
        public string l_fr { get; set; }
        public string l_pf { get; set; }
        public string l_rt { get; set; }
        public string l_rxtt { get; set; }
        public string l_sgslbj { get; set; }
        public string l_xt { get; set; }
        public string l_ylbj { get; set; }
        public string l_yy { get; set; }
        public string l_zk { get; set; }
        public string l_zk_bm { get; set; }
        public string l_zk_by { get; set; }
        public string l_zk_dx { get; set; }
        public string l_zk_hdd { get; set; }
        public string l_zk_xz { get; set; }
        public string l_zk_yd { get; set; }
        public DateTime last_modified { get; set; }
        public string r_fr { get; set; }
        public string r_pf { get; set; }
        public string r_rt { get; set; }
        public string r_rxtt { get; set; }
        public string r_sgslbj { get; set; }
        public string r_xt { get; set; }
        public string r_ylbj { get; set; }
        public string r_yy { get; set; }
        public string r_zk { get; set; }
        public string r_zk_bm { get; set; }
        public string r_zk_by { get; set; }
        public string r_zk_dx { get; set; }
        public string r_zk_hdd { get; set; }
        public string r_zk_xz { get; set; }
        public string r_zk_yd { get; set; }
        /// <summary>
        /// Update can change zt from 0, but its WHERE requires zt=0, so once changed the row is
        /// skipped by later bBase reads and updates.
        /// </summary>
        public byte zt { get; set; }
    }
}
