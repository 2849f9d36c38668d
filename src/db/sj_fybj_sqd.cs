/*
 * Row model for sj_fybj_sqd keyed by sqdh. It has the same daid, dyb, dybid and grid link columns
 * as LisResultRecord, sj_fybj_sqdmx rows carry a matching sqdh, and sqrq is a non-nullable
 * DateTime.
 */
using System;

namespace db
{
    [DbTable("sj_fybj_sqd", "sqdh")]
    public class sj_fybj_sqd
    {
        public string yhid { get; set; }
        public string sqdh { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string grid { get; set; }
        public string ksid { get; set; }
        public DateTime last_modified { get; set; }
        public string mkid { get; set; }
        public string sqddm { get; set; }
        public string sqdlx { get; set; }
        public string sqdmc { get; set; }
        public DateTime sqrq { get; set; }
        public byte zt { get; set; }
    }
}
