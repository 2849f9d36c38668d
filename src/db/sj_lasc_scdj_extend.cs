/*
 * Row model for sj_lasc_scdj_extend; bBase reads it by yhid and zt=0, and ghrq and last_modified
 * read back as default(DateTime) when the column is NULL.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_scdj_extend", "djid")]
    public class sj_lasc_scdj_extend
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bz { get; set; }
        public string dwid { get; set; }
        public string ghid { get; set; }
        public DateTime ghrq { get; set; }
        public string ksid { get; set; }
        public string ksmc { get; set; }
        public DateTime last_modified { get; set; }
        public string patientid { get; set; }
        public byte zt { get; set; }
    }
}
