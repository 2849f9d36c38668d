/*
 * Holds one row of table sj_lasc_gja_fkjc for bBase, which maps it by reflection: each public
 * property is read from and written to the column with the same name, so renaming a property
 * renames the column used by every insert and update. Rows are found through the attribute's key
 * columns, and every bBase read also filters by yhid and, because zt exists, by zt=0.
 */
using System;

namespace db
{
    [DbTable("sj_lasc_gja_fkjc", "djid")]
    public class sj_lasc_gja_fkjc
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string dwid { get; set; }
        public string fj { get; set; }
        public string fj_sm { get; set; }
        public string fj_zw_l_dx { get; set; }
        public string fj_zw_l_wz { get; set; }
        public string fj_zw_l_xz { get; set; }
        public string fj_zw_r_dx { get; set; }
        public string fj_zw_r_wz { get; set; }
        public string fj_zw_r_xz { get; set; }
        public string fmw { get; set; }
        public string fmw_dc { get; set; }
        public string fmw_jdnj { get; set; }
        public string fmw_jsjmj { get; set; }
        public string fmw_qjd { get; set; }
        public string fmw_qt { get; set; }
        public string fmw_sm { get; set; }
        public string fmw_xsxb { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public string jcr { get; set; }
        public string jcrid { get; set; }
        /// <summary>
        /// jcrq and last_modified can't hold null: a NULL column leaves them at default(DateTime),
        /// and on write a value equal to DefaultValue.DefaultValueForNullDate is sent as NULL.
        /// </summary>
        public DateTime jcrq { get; set; }
        public DateTime last_modified { get; set; }
        public string lczd { get; set; }
        public string lczd_bz { get; set; }
        public string wy { get; set; }
        public string wy_sm { get; set; }
        public string yd { get; set; }
        public string yd_sm { get; set; }
        public string zg { get; set; }
        public string zg_sm { get; set; }
        public string zg_zd { get; set; }
        public string zg_zw_dx { get; set; }
        public string zg_zw_wz { get; set; }
        public string zg_zw_xz { get; set; }
        public string zgj { get; set; }
        public string zgj_sm { get; set; }
        public byte zt { get; set; }
    }
}
