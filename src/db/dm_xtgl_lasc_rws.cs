/*
 * Row model for dm_xtgl_lasc_rws keyed by rwid. rwzs is a long while wczs is an int, rw_pq_xzjb is
 * a byte and rw_pqrw is a bool. The DateTime columns are non-nullable, so unset ones read as
 * DateTime.MinValue, and dm_xtgl_lasc_rws_mx rows share the rwid column.
 */
using System;

namespace db
{
    [DbTable("dm_xtgl_lasc_rws", "rwid")]
    public class dm_xtgl_lasc_rws
    {
        public string yhid { get; set; }
        public string rwid { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; }
        public string mkid { get; set; }
        public int nf { get; set; }
        public DateTime rw_jssj { get; set; }
        public DateTime rw_kssj { get; set; }
        public byte rw_pq_xzjb { get; set; }
        public string rw_pq_xzjbmc { get; set; }
        public bool rw_pqrw { get; set; }
        public string rw_zddwid { get; set; }
        public string rw_zddwmc { get; set; }
        public string rw_zdr { get; set; }
        public string rw_zdrid { get; set; }
        public DateTime rw_zdrq { get; set; }
        public string rwmc { get; set; }
        public long rwzs { get; set; }
        public int wczs { get; set; }
        public byte zt { get; set; }
    }
}
