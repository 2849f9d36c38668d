/*
 * Row model for dm_xtgl_fybj_sqdmx keyed by mxid, with an sqdid column matching dm_xtgl_fybj_sqd's
 * key and an int xh.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_fybj_sqdmx", "mxid")]
    public class dm_xtgl_fybj_sqdmx
    {
        public string yhid { get; set; }
        public string mxid { get; set; }
        public string bbzl { get; set; }
        public DateTime last_modified { get; set; }
        public string sqdid { get; set; }
        public int xh { get; set; }
        public string xmdm { get; set; }
        public string xmmc { get; set; }
        public byte zt { get; set; }
    }
}
