/*
 * Row model for dm_xtgl_sjzdxm keyed by xmid, with xh as an int and zt as a byte, and no logic.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_sjzdxm", "xmid")]
    public class DictionaryItem
    {
        public string yhid { get; set; }
        public string xmid { get; set; }
        public DateTime last_modified { get; set; }
        public string mc { get; set; }
        public int xh { get; set; }
        public string zdlbid { get; set; }
        public byte zt { get; set; }
    }
}
