/*
 * Row model for dm_xtgl_rydm keyed by ryid, carrying dwid, xm, lxdh and a byte zt.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_rydm", "ryid")]
    public class StaffCode
    {
        public string yhid { get; set; }
        public string ryid { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; }
        public string lxdh { get; set; }
        public string xm { get; set; }
        public byte zt { get; set; }
    }
}
