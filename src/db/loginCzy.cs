/*
 * Operator model mapped to dm_xtgl_czy by czyid. The shown services read its yhid, dwid, ksid and
 * ksmc to scope lookups and fill new rows.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_czy", "czyid")]
    public class loginCzy
    {
        public string yhid { get; set; }
        public string czyid { get; set; }
        public int czyjb { get; set; }
        public string dqid { get; set; }
        public string dwid { get; set; }
        public string dwmc { get; set; }
        public string ksid { get; set; }
        public string ksmc { get; set; }
        public string ryid { get; set; }
        public string xm { get; set; }
    }
}
