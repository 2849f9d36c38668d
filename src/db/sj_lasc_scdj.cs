/*
 * Row model for sj_lasc_scdj, mixing string, bool, byte, decimal and DateTime properties. bBase
 * converts each column with Convert.ChangeType and leaves non-string properties at their defaults
 * on NULL, so a NULL flag reads as false, a NULL byte or decimal as 0 and a NULL date as
 * default(DateTime).
 */
using System;

namespace db
{
    [DbTable("sj_lasc_scdj", "djid")]
    public class sj_lasc_scdj
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public byte czrk { get; set; }
        public string djjgid { get; set; }
        public string djjgmc { get; set; }
        public string djr { get; set; }
        public string djrid { get; set; }
        public DateTime djrq { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        /// <summary>
        /// groupid is an ordinary column here, overwritten by UpdateSql like any other; it is the
        /// key name only in sj_lasc_group's attribute.
        /// </summary>
        public string groupid { get; set; }
        public bool gzs { get; set; }
        public string hyzk { get; set; }
        /// <summary>
        /// jhnl and czrk are bytes, so a stored value above 255 would make Select throw.
        /// </summary>
        public byte jhnl { get; set; }
        public string jtsr { get; set; }
        public string larztj { get; set; }
        public bool lasc { get; set; }
        public bool lasc_gja { get; set; }
        public bool lasc_gja_finish { get; set; }
        public string lasc_process { get; set; }
        public DateTime lasc_rq { get; set; }
        public bool lasc_rxa { get; set; }
        public bool lasc_rxa_finish { get; set; }
        public string lasc_scdwid { get; set; }
        public string lasc_scdwmc { get; set; }
        public string lasc_sm { get; set; }
        public DateTime last_modified { get; set; }
        public string lxdh { get; set; }
        public string rylx { get; set; }
        public string scbh { get; set; }
        public string sclx { get; set; }
        public decimal tgcl_sg { get; set; }
        public decimal tgcl_tz { get; set; }
        public string wjqk { get; set; }
        public string ylfyly { get; set; }
        public byte zt { get; set; }
        public string zxqs_ha { get; set; }
        public string zxqs_ha_gx { get; set; }
        public string zxqs_ha_mc { get; set; }
        public string zxzxqk { get; set; }
        public string zy { get; set; }
        public string zy_mx { get; set; }
    }
}
