/*
 * Row model for sj_sign_img, keyed by signid; unlike the other models here it has no dwid
 * property, so bBase neither reads nor writes a dwid column for it.
 */
using System;

namespace db
{
    [DbTable("sj_sign_img", "signid")]
    public class sj_sign_img
    {
        public string yhid { get; set; }
        public string signid { get; set; }
        public string cjr { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string fwdm { get; set; }
        public string grid { get; set; }
        public DateTime last_modified { get; set; }
        public string txsm { get; set; }
        public string url { get; set; }
        public byte zt { get; set; }
    }
}
