using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLasc.Tests
{
    /// <summary>
    /// 统计：sj_lasc_scdj 的 lascSctz、lascSftz、lascScqk、lascTjfx、mzzxDataLoad
    /// </summary>
    [Collection("lasc")]
    public class StatisticsTests
    {
        private readonly LascFixture f;

        public StatisticsTests(LascFixture fixture)
        {
            f = fixture;
        }

        private static readonly string Yesterday = DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-ddTHH:mm:ss.000Z");

        private void Save(string cls, string fun, string djid, params string[] fields)
        {
            JObject r = f.Call(cls, fun, fields.Concat(new[] { "djid=" + djid }).ToArray());
            Assert.True("数据提交成功" == (string)r["message"], fun + " " + fields[0] + ": " + r["message"]);
        }

        /// <summary>
        /// 经各作业登记两位妇女（身份证号含 "44010619800520" + code）：
        /// 甲 宫颈癌全程（HPV16 阳性、LSIL、VIA 异常、低级别病变）并结案，乳腺彩超左 4 级右 3 级、钼靶左 4 类右 3 类（建议活检）未结案，随访一次（均接受治疗）；
        /// 乙 妇科检查与 HPV 阴性，乳腺彩超、钼靶 1 级/1 类，乳腺诊断未见异常（乳腺结案，自动生成随访）
        /// </summary>
        private string[] TwoWomen(string code)
        {
            string jia = (string)f.Register("统" + code + "甲", "44010619800520" + code + "21", "lasc_process=")["djid"];
            string yi = (string)f.Register("统" + code + "乙", "44010619800520" + code + "22", "lasc_process=")["djid"];
            string jc = "jcrq=" + Yesterday, gja = "sj_lasc_gja", rxa = "sj_lasc_rxa";
            Save(gja, "gjaSave", jia, "type=gja_fk", "lczd=未见异常", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_hpv", "hpv_jg=阳性", "hpv_fx=16", "jc_next=阴道镜", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_xb", "qcfs=液基/薄层细胞学检查", "bsfj=I级", "tbs=低度鳞状上皮内病变（LSIL）", "ydj=是", "jcdwid=dw001", "bgrid=ry001", "bgrq=" + Yesterday);
            Save(gja, "gjaSave", jia, "type=gja_rs", "via=异常或可疑癌(有白色反应)", "vili=未见异常(染成深褐色)", "ydj=是", "jcdwid=dw001", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_ydj", "jsjc=是", "jcjg=满意", "zdjg=低级别病变", "zzbl=是", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_bl", "blzd=低级别病变(原CINI)", "zdjgid=dw001", "zdrid=ry001", "zdrq=" + Yesterday);
            Save(gja, "gjaSave", jia, "type=gja_zd", "zdjl=低级别病变(原CINI)", "zdjgid=dw001", "zdrid=ry001", "zdrq=" + Yesterday);
            Save(rxa, "rxaSave", jia, "type=rx_cz", "cbzd=乳腺肿块", "jc_next=乳腺彩超", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", jia, "type=rx_cc", "l_zkms_fj=4级", "r_zkms_fj=3级", "clyj=建议钼靶", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", jia, "type=rx_mb", "l_fl=4类", "r_fl=3类", "clyj=建议活检", "bgrid=ry001", "bgrq=" + Yesterday);
            Save("sj_lasc_sfdj", "lascSfSave", jia, "sfrid=ry001", "sfrq=" + Yesterday, "sffs=电话", "sfqk=已随访", "rxa_jszl=是", "gja_jszl=是");
            Save(gja, "gjaSave", yi, "type=gja_fk", "lczd=未见异常", jc, "jcrid=ry001");
            Save(gja, "gjaSave", yi, "type=gja_hpv", "hpv_jg=阴性", "jc_next=否", jc, "jcrid=ry001");
            Save(rxa, "rxaSave", yi, "type=rx_cz", "cbzd=未见异常", "jc_next=乳腺彩超", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", yi, "type=rx_cc", "l_zkms_fj=1级", "r_zkms_fj=1级", "clyj=定期检查", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", yi, "type=rx_mb", "l_fl=1类", "r_fl=1类", "clyj=定期检查随访", "bgrid=ry001", "bgrq=" + Yesterday);
            Save(rxa, "rxaSave", yi, "type=rx_zd", "bljc=未做", "zdjl=未见异常", "zlqk=不需要", "zdjgid=dw001", "zdrid=ry001", "zdrq=" + Yesterday);
            return new[] { jia, yi };
        }

        private JArray Rows(string fun, params string[] fields)
        {
            JObject r = f.Call("sj_lasc_scdj", fun, fields);
            Assert.True("数据获取成功" == (string)r["message"], fun + " " + string.Join("&", fields) + ": " + r["message"]);
            return (JArray)r["data"];
        }

        [Fact]
        public void LascSctzListsEachPartsLedgerWithItsResultsUnderEveryFilter()
        {
            string[] dj = TwoWomen("61");
            string sfz = "sfz_hm=4401061980052061";
            JArray gja = Rows("lascSctz", "type=gja_sctz", sfz);
            Assert.Equal(new[] { "阳性", "阴性" }, gja.Select(x => (string)x["hpv_jg"]).ToArray());
            Assert.Equal(new[] { "低度鳞状上皮内病变（LSIL）", null }, gja.Select(x => (string)x["tbs"]).ToArray());
            Assert.Equal(new[] { "低级别病变(原CINI)", null }, gja.Select(x => (string)x["zdjl"]).ToArray());
            JArray rxa = Rows("lascSctz", "type=rxa_sctz", sfz);
            Assert.Equal(new[] { "4级", "1级" }, rxa.Select(x => (string)x["l_zkms_fj"]).ToArray());
            Assert.Equal(new[] { null, "未见异常" }, rxa.Select(x => (string)x["zdjl"]).ToArray());

            string groupid = (string)f.Scalar("select groupid from lasc_fn.sj_lasc_scdj where djid='" + dj[0] + "'");
            string day = DateTime.UtcNow.AddDays(-2).ToString("yyyy-MM-ddTHH:mm:ss.000Z") + "," + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.000Z");
            string later = DateTime.UtcNow.AddDays(5).ToString("yyyy-MM-ddTHH:mm:ss.000Z") + ",";
            var filters = new Dictionary<string[], int>
            {
                { new[] { "xm=统61甲" }, 1 }, { new[] { "djjgid=dw001", "lasc_scdwid=dw001", "sclx=地区普查", "rylx=农村妇女" }, 2 },
                { new[] { "groupid=" + groupid, "groupname=五山" }, 2 }, { new[] { "lasc_scdwid=dw002" }, 0 },
                { new[] { "dqid=440106001000", "dqlx=hkdz" }, 2 }, { new[] { "dqid=440106001000", "dqlx=jtzz" }, 2 },
                { new[] { "dqid=440106000000", "dqlx=djdz" }, 2 }, { new[] { "dqid=440106001000", "dqlx=djdz" }, 0 },
                { new[] { "dqid=440106002000", "dqlx=or" }, 0 }, { new[] { "dqid=440106000000", "dqlx=and" }, 2 },
                { new[] { "djrq=" + day, "lasc_rq=" + day }, 2 }, { new[] { "lasc_rq=" + later }, 0 },
            };
            foreach (string type in new[] { "type=gja_sctz", "type=rxa_sctz" })
            {
                foreach (var filter in filters)
                {
                    Assert.True(filter.Value == Rows("lascSctz", filter.Key.Concat(new[] { type, sfz }).ToArray()).Count, type + " " + string.Join("&", filter.Key));
                }
            }
            JObject r = f.Call("sj_lasc_scdj", "lascSctz", "type=scqk", sfz);
            Assert.Equal("400", (string)r["statusCode"]);
            Assert.Equal("没有指定的操作类型", (string)r["message"]);
        }
    }
}
