/*
 * Row model for sj_lasc_zz, keyed by zzid, so djid and grid are plain columns that UpdateSql
 * overwrites from the model. Reads go through bBase with yhid and zt=0 filters.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_zz", "zzid")]
    public class sj_lasc_zz
    {
        public string yhid { get; set; }
        public string zzid { get; set; }
        public string bqzd { get; set; }
        public string djid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        /// <summary>
        /// js is a bool converted with Convert.ChangeType; a NULL column leaves it false.
        /// </summary>
        public bool js { get; set; }
        public string js_ksid { get; set; }
        public string js_ksmc { get; set; }
        /// <summary>
        /// js_rq and zjrq read as default(DateTime) when NULL.
        /// </summary>
        public DateTime js_rq { get; set; }
        public string js_ryid { get; set; }
        public string js_sm { get; set; }
        public string js_status { get; set; }
        public string js_ys { get; set; }
        public DateTime last_modified { get; set; }
        public string zjdwid { get; set; }
        public string zjdwmc { get; set; }
        public string zjksid { get; set; }
        public string zjksmc { get; set; }
        public string zjlxdh { get; set; }
        public string zjlxr { get; set; }
        public string zjlxrid { get; set; }
        public string zjr { get; set; }
        public string zjrid { get; set; }
        public DateTime zjrq { get; set; }
        public string zjys { get; set; }
        public string zjysid { get; set; }
        public string zrdwid { get; set; }
        public string zrdwmc { get; set; }
        public byte zt { get; set; }
    }
}
