/*
 * Row model for sj_lasc_gja_hpv; UpdateSql matches it on yhid plus the attribute's key columns,
 * which it leaves out of the SET list, so Update can't change them.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_gja_hpv", "djid")]
    public class sj_lasc_gja_hpv
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bz { get; set; }
        public string dwid { get; set; }
        public string hpv_fx { get; set; }
        public string hpv_jg { get; set; }
        public string hpv_lx { get; set; }
        public string jc_next { get; set; }
        public string jcdh { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public string jcr { get; set; }
        public string jcrid { get; set; }
        public DateTime jcrq { get; set; }
        /// <summary>
        /// bBase copies last_modified from the model as given; nothing there stamps the current
        /// time.
        /// </summary>
        public DateTime last_modified { get; set; }
        public byte zt { get; set; }
    }
}
