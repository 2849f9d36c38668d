/*
 * Row model for sj_lasc_sfdj, keyed by sfid in its attribute, so GetModel takes an sfid and
 * UpdateSql matches on yhid and sfid. djid is an ordinary column here: UpdateSql rewrites it from
 * the model, and it can be used in a GetModelFilter condition.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_sfdj", "sfid")]
    public class sj_lasc_sfdj
    {
        public string yhid { get; set; }
        public string sfid { get; set; }
        public string djid { get; set; }
        public string dwid { get; set; }
        public string gja_jszl { get; set; }
        public string gja_jszl_bz { get; set; }
        public string gja_jszl_dwmc { get; set; }
        public string gja_jszl_ff { get; set; }
        /// <summary>
        /// Six DateTime properties, this one, last_modified, rxa_bljcrq, rxa_jszl_rq, sfrq and
        /// xcsfrq, each go out as NULL when equal to DefaultValue.DefaultValueForNullDate and come
        /// back as default(DateTime) from a NULL column.
        /// </summary>
        public DateTime gja_jszl_rq { get; set; }
        public DateTime last_modified { get; set; }
        public string qtzl_jszl { get; set; }
        public string qtzl_jszl_bz { get; set; }
        public string qtzl_sfqk { get; set; }
        public string rxa_bljc { get; set; }
        public string rxa_bljcjgmc { get; set; }
        public DateTime rxa_bljcrq { get; set; }
        public string rxa_bljgjgid { get; set; }
        public string rxa_blzdr { get; set; }
        public string rxa_blzdrid { get; set; }
        public string rxa_jszl { get; set; }
        public string rxa_jszl_bz { get; set; }
        public string rxa_jszl_dwmc { get; set; }
        public string rxa_jszl_ff { get; set; }
        public DateTime rxa_jszl_rq { get; set; }
        public string sfbz { get; set; }
        public string sffs { get; set; }
        public string sfjgid { get; set; }
        public string sfjgmc { get; set; }
        public string sfqk { get; set; }
        public string sfr { get; set; }
        public string sfrid { get; set; }
        public DateTime sfrq { get; set; }
        public DateTime xcsfrq { get; set; }
        public byte zt { get; set; }
    }
}
