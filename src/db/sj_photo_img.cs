/*
 * Row model for sj_photo_img, keyed by imgid; its string columns, imgbase included, are read into
 * the model on every bBase Select, with NULL becoming "".
 */
using System;

namespace db
{
    [DbTable("sj_photo_img", "imgid")]
    public class sj_photo_img
    {
        public string yhid { get; set; }
        public string imgid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string httpurl { get; set; }
        public string imgbase { get; set; }
        public DateTime last_modified { get; set; }
        public byte zt { get; set; }
    }
}
