/*
 * Row model for sj_lasc_gja_bbjl whose DbTable attribute lists djid, bblx and bbbh as keys, so one
 * djid can appear on several rows; apart from last_modified and zt, all columns are strings.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_gja_bbjl", "djid", "bblx", "bbbh")]
    public class sj_lasc_gja_bbjl
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bblx { get; set; }
        public string bbbh { get; set; }
        public string bzsm { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; }
        public string repidea { get; set; }
        public string seeinfo { get; set; }
        public string xtbh { get; set; }
        public byte zt { get; set; }
    }
}
