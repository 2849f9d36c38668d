/*
 * Row model for dm_xtgl_xzdq keyed by dqid, with sjdqid and arrdqid as further code strings, the
 * sheng, shi, xian, xiang and cun strings, and an int xzjb.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_xzdq", "dqid")]
    public class dm_xtgl_xzdq
    {
        public string yhid { get; set; }
        public string dqid { get; set; }
        public string arrdqid { get; set; }
        public string cun { get; set; }
        public string dqmc { get; set; }
        public DateTime last_modified { get; set; }
        public string sheng { get; set; }
        public string shi { get; set; }
        public string sjdqid { get; set; }
        public string xian { get; set; }
        public string xiang { get; set; }
        public int xzjb { get; set; }
        public byte zt { get; set; }
    }
}
