/*
 * Row model for sj_fybj_yzjl_yxjc keyed by yxid, with a jzid column named like LisResultRecord's
 * key and yxjl and yxlr strings.
 */
using System;

namespace db
{
    [DbTable("sj_fybj_yzjl_yxjc", "yxid")]
    public class sj_fybj_yzjl_yxjc
    {
        public string yhid { get; set; }
        public string yxid { get; set; }
        public string dwid { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; }
        public string yxjl { get; set; }
        public string yxlr { get; set; }
        public byte zt { get; set; }
    }
}
