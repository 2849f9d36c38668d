/*
 * Row model for dm_xtgl_lasc_rws_mx keyed by rwid together with dqid, with int rws and wcs
 * columns.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_lasc_rws_mx", "rwid", "dqid")]
    public class dm_xtgl_lasc_rws_mx
    {
        public string yhid { get; set; }
        public string rwid { get; set; }
        public string dqid { get; set; }
        public int rws { get; set; }
        public int wcs { get; set; }
        public byte zt { get; set; }
        public DateTime last_modified { get; set; }
    }
}
