/*
 * Row model for sj_fybj_yzjl_hyjcmx keyed by mxid. Its jzid column shares the name of
 * LisResultRecord's key, and every other value except last_modified and zt is a string.
 */
using System;

namespace db
{
    [DbTable("sj_fybj_yzjl_hyjcmx", "mxid")]
    public class LisResultDetail
    {
        public string yhid { get; set; }
        public string mxid { get; set; }
        public string dw { get; set; }
        public string dwid { get; set; }
        public string jg { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; }
        public string xmmc { get; set; }
        public string ywsx { get; set; }
        public byte zt { get; set; }
    }
}
