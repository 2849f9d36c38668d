/*
 * Row model for sj_lasc_gja_blzd keyed by djid alone, with blzd and blzd_mx strings, the zdjgid,
 * zdjgmc, zdr and zdrid strings, and a non-nullable DateTime zdrq.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_gja_blzd", "djid")]
    public class sj_lasc_gja_blzd
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string blzd { get; set; }
        public string blzd_mx { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; }
        public string zdjgid { get; set; }
        public string zdjgmc { get; set; }
        public string zdr { get; set; }
        public string zdrid { get; set; }
        public DateTime zdrq { get; set; }
        public byte zt { get; set; }
    }
}
