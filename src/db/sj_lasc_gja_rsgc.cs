/*
 * Row model for sj_lasc_gja_rsgc; AddSql names every property as a column, so any property added
 * here needs a matching column or inserts fail.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_gja_rsgc", "djid")]
    public class sj_lasc_gja_rsgc
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string dwid { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public string jcr { get; set; }
        public string jcrid { get; set; }
        public DateTime jcrq { get; set; }
        public DateTime last_modified { get; set; }
        /// <summary>
        /// via, vili and their _1 to _4 variants are separate string columns, each read as "" when
        /// NULL.
        /// </summary>
        public string via { get; set; }
        public string via_1 { get; set; }
        public string via_2 { get; set; }
        public string via_3 { get; set; }
        public string via_4 { get; set; }
        public string vili { get; set; }
        public string vili_1 { get; set; }
        public string vili_2 { get; set; }
        public string vili_3 { get; set; }
        public string vili_4 { get; set; }
        public string ydj { get; set; }
        public byte zt { get; set; }
    }
}
