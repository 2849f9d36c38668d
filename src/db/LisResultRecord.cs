/*
 * Row model for sj_fybj_jzjl keyed by jzid. jzjlSaveByLasc fills it, setting daid and dybid to a
 * registration's djid, dyb to sj_lasc_scdj, and zt to 0, which is the value it searches for.
 */
using System;

namespace db
{
    [DbTable("sj_fybj_jzjl", "jzid")]
    public class LisResultRecord
    {
        public string yhid { get; set; }
        public string jzid { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string grid { get; set; }
        public DateTime jzrq { get; set; }
        public string ksid { get; set; }
        public string ksmc { get; set; }
        public DateTime last_modified { get; set; }
        public string ys { get; set; }
        public string ysid { get; set; }
        public byte zt { get; set; }
    }
}
