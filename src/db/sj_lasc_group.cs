/*
 * Row model for sj_lasc_group, whose attribute names groupid rather than djid, so GetModel and
 * UpdateSql match rows on groupid.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_group", "groupid")]
    public class sj_lasc_group
    {
        public string yhid { get; set; }
        public string groupid { get; set; }
        public string dwid { get; set; }
        public string groupType { get; set; }
        public string groupname { get; set; }
        public DateTime last_modified { get; set; }
        public int nf { get; set; }
        public byte zt { get; set; }
    }
}
