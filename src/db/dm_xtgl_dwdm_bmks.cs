/*
 * Row model for dm_xtgl_dwdm_bmks whose DbTable attribute lists both ksid and dwid as key columns.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_dwdm_bmks", "ksid", "dwid")]
    public class dm_xtgl_dwdm_bmks
    {
        public string yhid { get; set; }
        public string ksid { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; }
        public string mc { get; set; }
        public byte zt { get; set; }
    }
}
