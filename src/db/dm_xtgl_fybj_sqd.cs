/*
 * Row model for dm_xtgl_fybj_sqd keyed by sqdid; dm_xtgl_fybj_sqdmx rows carry a matching sqdid
 * column, and sj_fybj_sqd reuses the sqddm and sqdmc names.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_fybj_sqd", "sqdid")]
    public class dm_xtgl_fybj_sqd
    {
        public string yhid { get; set; }
        public string sqdid { get; set; }
        public string bz { get; set; }
        public string dwid { get; set; }
        public string ksid { get; set; }
        public DateTime last_modified { get; set; }
        public string mkid { get; set; }
        public string sqddm { get; set; }
        public string sqdmc { get; set; }
        public byte zt { get; set; }
    }
}
