/*
 * Row model for sj_lasc_bsxw keyed by djid, carrying grid, dwid and a long run of bs_ and jws_
 * columns. Most of those columns are strings, often paired with a _bz string; a few are bytes
 * limited to 0–255, and one is an int. xwrq, yjs_mcyj and last_modified are non-nullable DateTime,
 * so an unset value is DateTime.MinValue rather than null.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_bsxw", "djid")]
    public class sj_lasc_bsxw
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bs_gja_bdyc { get; set; }
        public string bs_gja_byff { get; set; }
        /// <summary>
        /// bs_gja_byff_byy and bs_gja_byff_jyq are bytes beside the bs_gja_byff string, so values
        /// above 255 cannot be stored in them.
        /// </summary>
        public byte bs_gja_byff_byy { get; set; }
        public byte bs_gja_byff_jyq { get; set; }
        public string bs_gja_byff_qt { get; set; }
        public string bs_gja_xjcx { get; set; }
        public byte bs_rxa_brs_y { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public string jws_gja_cinyx { get; set; }
        public string jws_gja_cinyx_bz { get; set; }
        public string jws_gja_gja { get; set; }
        public string jws_gja_gja_bz { get; set; }
        public string jws_gja_gjxbxyx_jg { get; set; }
        /// <summary>
        /// The only int among the jws_ columns.
        /// </summary>
        public int jws_gja_gjxbxyx_yf { get; set; }
        public string jws_gja_hpvyx { get; set; }
        public string jws_gja_hpvyx_bz { get; set; }
        public string jws_gja_jzzls { get; set; }
        public string jws_gja_jzzls_bz { get; set; }
        public string jws_gja_jzzls_gx { get; set; }
        public string jws_gja_qtzl { get; set; }
        public string jws_gja_qtzl_bz { get; set; }
        public string jws_gja_sc { get; set; }
        public string jws_gja_szdgr { get; set; }
        public string jws_gja_szdgr_bz { get; set; }
        public string jws_rxa_jszl { get; set; }
        public string jws_rxa_jszl_bz { get; set; }
        public string jws_rxa_jzzls { get; set; }
        public string jws_rxa_jzzls_bz { get; set; }
        public string jws_rxa_jzzls_gx { get; set; }
        public string jws_rxa_qt { get; set; }
        public string jws_rxa_rxa { get; set; }
        public string jws_rxa_rxa_bz { get; set; }
        public string jws_rxa_rxbk { get; set; }
        public string jws_rxa_rxbk_bz { get; set; }
        public string jws_rxa_rxhj { get; set; }
        public string jws_rxa_rxhj_bljg { get; set; }
        public string jws_rxa_rxhj_bz { get; set; }
        /// <summary>
        /// jws_rxa_rxhj_cs and jws_rxa_sss_cs are the two byte columns in the jws_rxa group.
        /// </summary>
        public byte jws_rxa_rxhj_cs { get; set; }
        public string jws_rxa_sc { get; set; }
        public string jws_rxa_sclr { get; set; }
        public string jws_rxa_scnf { get; set; }
        public string jws_rxa_sss { get; set; }
        public string jws_rxa_sss_bljg { get; set; }
        public string jws_rxa_sss_bz { get; set; }
        public byte jws_rxa_sss_cs { get; set; }
        public DateTime last_modified { get; set; }
        public string xwdwid { get; set; }
        public string xwdwmc { get; set; }
        public string xwr { get; set; }
        public string xwrid { get; set; }
        public DateTime xwrq { get; set; }
        public DateTime yjs_mcyj { get; set; }
        public byte zt { get; set; }
    }
}
