/*
 * Row model for sj_lasc_gja_ydj, read and written only through bBase's reflection mapping;
 * property order doesn't matter because columns are matched by name.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_gja_ydj", "djid")]
    public class sj_lasc_gja_ydj
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bz { get; set; }
        public string dwid { get; set; }
        public string jcjg { get; set; }
        public string jcr { get; set; }
        public string jcrid { get; set; }
        /// <summary>
        /// A NULL jcrq reads back as default(DateTime), not as null.
        /// </summary>
        public DateTime jcrq { get; set; }
        public string jcyyid { get; set; }
        public string jcyymc { get; set; }
        public string jjjc_yy { get; set; }
        public string jjjc_yy_sm { get; set; }
        public string jsjc { get; set; }
        public DateTime last_modified { get; set; }
        public string zdjg { get; set; }
        public string zdjg_sm { get; set; }
        public byte zt { get; set; }
        public string zzbl { get; set; }
    }
}
