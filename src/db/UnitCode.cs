/*
 * Row model for dm_xtgl_dwdm keyed by dwid, with a dqid string, an int xzjb and a byte zt.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_dwdm", "dwid")]
    public class UnitCode
    {
        public string yhid { get; set; }
        public string dwid { get; set; }
        public string dqid { get; set; }
        public DateTime last_modified { get; set; }
        public string lxdh { get; set; }
        public string mc { get; set; }
        public int xzjb { get; set; }
        public byte zt { get; set; }
    }
}
