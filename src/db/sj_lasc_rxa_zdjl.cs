/*
 * Row model for sj_lasc_rxa_zdjl. Besides last_modified it carries two DateTime values, bljcrq and
 * zdrq; bBase leaves each at default(DateTime) when the column is NULL and sends it as NULL when
 * it equals DefaultValue.DefaultValueForNullDate. The ctnm and ptnm groups are parallel string
 * columns, each read as "" when NULL.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_rxa_zdjl", "djid")]
    public class sj_lasc_rxa_zdjl
    {
        public string yhid { get; set; }
        /// <summary>
        /// djid is left out of UpdateSql's SET list and used with yhid in its WHERE, so Update
        /// can't change it.
        /// </summary>
        public string djid { get; set; }
        public string bljc { get; set; }
        public string bljcdwid { get; set; }
        public string bljcdwmc { get; set; }
        public DateTime bljcrq { get; set; }
        public string blzdr { get; set; }
        public string blzdrid { get; set; }
        public string bz { get; set; }
        public string ctnm { get; set; }
        public string ctnm_fq { get; set; }
        public string ctnm_m { get; set; }
        public string ctnm_n { get; set; }
        public string ctnm_t { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; }
        public string ptnm { get; set; }
        public string ptnm_fq { get; set; }
        public string ptnm_m { get; set; }
        public string ptnm_n { get; set; }
        public string ptnm_t { get; set; }
        public string zdjgid { get; set; }
        public string zdjgmc { get; set; }
        public string zdjl { get; set; }
        public string zdjl_mx { get; set; }
        public string zdr { get; set; }
        public string zdrid { get; set; }
        public DateTime zdrq { get; set; }
        public string zfqk { get; set; }
        public string zlqk { get; set; }
        public byte zt { get; set; }
    }
}
