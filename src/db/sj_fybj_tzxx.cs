/*
 * Row model for sj_fybj_tzxx keyed by tzid. It has dyb and dybid link columns like
 * LisResultRecord's, string title, content and type columns, a bool ydbz, and a non-nullable
 * DateTime fsrq.
 */
using System;

namespace db
{
    [DbTable("sj_fybj_tzxx", "tzid")]
    public class sj_fybj_tzxx
    {
        public string yhid { get; set; }
        public string tzid { get; set; }
        public string content { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string fsr { get; set; }
        public string fsrid { get; set; }
        public DateTime fsrq { get; set; }
        public string jsr { get; set; }
        public string jsrid { get; set; }
        public DateTime last_modified { get; set; }
        public string title { get; set; }
        public string type { get; set; }
        public bool ydbz { get; set; }
        public byte zt { get; set; }
    }
}
