/*
 * Row model for sj_fybj_grxx keyed by grid, filled by grxxSave from request fields of the same
 * names. csrq and last_modified are non-nullable DateTime, so an unset value is DateTime.MinValue.
 * The ycs_cc, ycs_yc and yjs_cc bytes hold 0–255, yjs_jj is a bool, and new rows get zt 0.
 */
using System;

namespace db
{
    [DbTable("sj_fybj_grxx", "grid")]
    public class PersonalInfo
    {
        public string yhid { get; set; }
        public string grid { get; set; }
        public DateTime csrq { get; set; }
        public string dwid { get; set; }
        public string gj { get; set; }
        public string hjfl { get; set; }
        public string hkdz { get; set; }
        public string hkdz_dqid { get; set; }
        public string hyzk { get; set; }
        public string jtzz { get; set; }
        public string jtzz_dqid { get; set; }
        public DateTime last_modified { get; set; }
        public string lxdh { get; set; }
        public string mz { get; set; }
        public string sfz_hm { get; set; }
        public string sfz_lx { get; set; }
        public string whcd { get; set; }
        public string xm { get; set; }
        public byte ycs_cc { get; set; }
        public byte ycs_yc { get; set; }
        public byte yjs_cc { get; set; }
        public bool yjs_jj { get; set; }
        public string yjs_jq { get; set; }
        public string yjs_l { get; set; }
        public string yjs_s { get; set; }
        public string yjs_tj { get; set; }
        public string yjs_xk { get; set; }
        public string yjs_zq { get; set; }
        public byte zt { get; set; }
    }
}
