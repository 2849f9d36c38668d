/*
 * Row model for sj_lasc_gja_gjxb; bBase sets its string properties to empty strings when the
 * column is NULL, so callers see "" rather than null.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_gja_gjxb", "djid")]
    public class sj_lasc_gja_gjxb
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bgr { get; set; }
        public string bgrid { get; set; }
        public DateTime bgrq { get; set; }
        public string bsfj { get; set; }
        public string dwid { get; set; }
        public string jcdh { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public DateTime last_modified { get; set; }
        public string qcfs { get; set; }
        public string tbs { get; set; }
        public string ydj { get; set; }
        /// <summary>
        /// Because zt is present, bBase reads and updates touch only rows where it is 0.
        /// </summary>
        public byte zt { get; set; }
    }
}
