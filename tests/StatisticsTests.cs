/*
 * Statistics tests for sj_lasc_scdj. TwoWomen builds a known pair of registrations by saving every
 * examination stage through the cervical, breast and follow-up services; the tests then check the
 * ledgers, follow-up statistics, progress table, group analysis and dashboard against that pair.
 * Other tests leave rows in the shared database, so each test either filters on an id-number
 * prefix unique to it (codes 61 to 65) or compares counts taken before and after the pair is
 * added. Date fields are sent as UTC ISO strings, with a range written as "start,end" and an open
 * end allowed.
 */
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
        /// <summary>
        /// xUnit passes in the one fixture instance that the "lasc" collection shares.
        /// </summary>
        private readonly LascFixture f;

        public StatisticsTests(LascFixture fixture)
        {
            f = fixture;
        }

        // 页面的日期为本地零点
        private static readonly string Yesterday = DateTime.Today.AddDays(-1).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.000Z");

        /// <summary>
        /// djid goes after the caller's fields. The failure text names the function and its first
        /// field, so every call must pass at least one field, or fields[0] throws.
        /// </summary>
        private void Save(string cls, string fun, string djid, params string[] fields)
        {
            JObject r = f.Call(cls, fun, fields.Concat(new[] { "djid=" + djid }).ToArray());
            Assert.True("数据提交成功" == (string)r["message"], fun + " " + fields[0] + ": " + r["message"]);
        }

        // 登记在石牌街道（石牌街道团体），不占五山街道的筛查编号
        private static readonly string[] Address = { "jtzz_dqid=440106002001", "hkdz_dqid=440106002001" };

        /// <summary>
        /// 经各作业登记两位妇女（身份证号含 "44010619800520" + code）：
        /// 甲 宫颈癌全程（HPV16 阳性、LSIL、VIA 异常、低级别病变）并结案，乳腺彩超左 4 级右 3 级、钼靶左 4 类右 3 类（建议活检）未结案，随访一次（均接受治疗）；
        /// 乙 妇科检查、HPV 阴性、细胞学未见异常，乳腺彩超、钼靶 1 级/1 类，乳腺诊断未见异常（乳腺结案，自动生成随访）
        /// </summary>
        private string[] TwoWomen(string code)
        {
            // The id number is prefix, code, then 21 or 22, giving 18 characters; for code "61"
            // the first woman's id ends in "6121". The shared Address puts both women in another
            // township's group.
            string jia = (string)f.Register("统" + code + "甲", "44010619800520" + code + "21", Address)["djid"];
            string yi = (string)f.Register("统" + code + "乙", "44010619800520" + code + "22", Address)["djid"];
            // One exam date, yesterday's local midnight, is shared by every stage, so "last two
            // days" filters include all of them.
            string jc = "jcrq=" + Yesterday, gja = "sj_lasc_gja", rxa = "sj_lasc_rxa";
            // Cervical stages for the first woman, in workflow order: gynecological exam, HPV
            // positive type 16, LSIL cytology, abnormal VIA, colposcopy, pathology, then
            // diagnosis.
            Save(gja, "gjaSave", jia, "type=gja_fk", "lczd=未见异常", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_hpv", "hpv_jg=阳性", "hpv_fx=16", "jc_next=阴道镜", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_xb", "qcfs=液基/薄层细胞学检查", "bsfj=I级", "tbs=低度鳞状上皮内病变（LSIL）", "ydj=是", "jcdwid=dw001", "bgrid=ry001", "bgrq=" + Yesterday);
            Save(gja, "gjaSave", jia, "type=gja_rs", "via=异常或可疑癌(有白色反应)", "vili=未见异常(染成深褐色)", "ydj=是", "jcdwid=dw001", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_ydj", "jsjc=是", "jcjg=满意", "zdjg=低级别病变", "zzbl=是", jc, "jcrid=ry001");
            Save(gja, "gjaSave", jia, "type=gja_bl", "blzd=低级别病变(原CINI)", "zdjgid=dw001", "zdrid=ry001", "zdrq=" + Yesterday);
            Save(gja, "gjaSave", jia, "type=gja_zd", "zdjl=低级别病变(原CINI)", "zdjgid=dw001", "zdrid=ry001", "zdrq=" + Yesterday);
            // Breast stages for the first woman stop at the mammogram. With no rx_zd save, her
            // breast part stays unfinished and has no diagnosis.
            Save(rxa, "rxaSave", jia, "type=rx_cz", "cbzd=乳腺肿块", "jc_next=乳腺彩超", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", jia, "type=rx_cc", "l_zkms_fj=4级", "r_zkms_fj=3级", "clyj=建议钼靶", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", jia, "type=rx_mb", "l_fl=4类", "r_fl=3类", "clyj=建议活检", "bgrid=ry001", "bgrq=" + Yesterday);
            Save("sj_lasc_sfdj", "lascSfSave", jia, "sfrid=ry001", "sfrq=" + Yesterday, "sffs=电话", "sfqk=已随访", "rxa_jszl=是", "gja_jszl=是");
            Save(gja, "gjaSave", yi, "type=gja_fk", "lczd=未见异常", jc, "jcrid=ry001");
            Save(gja, "gjaSave", yi, "type=gja_hpv", "hpv_jg=阴性", "jc_next=否", jc, "jcrid=ry001");
            Save(gja, "gjaSave", yi, "type=gja_xb", "qcfs=液基/薄层细胞学检查", "bsfj=I级", "tbs=未见上皮内病变细胞和恶性细胞", "ydj=否", "jcdwid=dw001", "bgrid=ry001", "bgrq=" + Yesterday);
            Save(rxa, "rxaSave", yi, "type=rx_cz", "cbzd=未见异常", "jc_next=乳腺彩超", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", yi, "type=rx_cc", "l_zkms_fj=1级", "r_zkms_fj=1级", "clyj=定期检查", jc, "jcysid=ry001");
            Save(rxa, "rxaSave", yi, "type=rx_mb", "l_fl=1类", "r_fl=1类", "clyj=定期检查随访", "bgrid=ry001", "bgrq=" + Yesterday);
            // The second woman's breast diagnosis completes her breast part.
            Save(rxa, "rxaSave", yi, "type=rx_zd", "bljc=未做", "zdjl=未见异常", "zlqk=不需要", "zdjgid=dw001", "zdrid=ry001", "zdrq=" + Yesterday);
            return new[] { jia, yi };
        }

        /// <summary>
        /// Asserts the list-success message and casts data to JArray. A response whose data is an
        /// object would throw on the cast.
        /// </summary>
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
            // The first 16 characters shared by both women's id numbers, so only this test's pair
            // is returned.
            string sfz = "sfz_hm=4401061980052061";
            JArray gja = Rows("lascSctz", "type=gja_sctz", sfz);
            Assert.Equal(new[] { "阳性", "阴性" }, gja.Select(x => (string)x["hpv_jg"]).ToArray());
            Assert.Equal(new[] { "低度鳞状上皮内病变（LSIL）", "未见上皮内病变细胞和恶性细胞" }, gja.Select(x => (string)x["tbs"]).ToArray());
            // The second woman has no cervical diagnosis, so her zdjl is null. Below, the first
            // woman's breast zdjl is null for the same reason.
            Assert.Equal(new[] { "低级别病变(原CINI)", null }, gja.Select(x => (string)x["zdjl"]).ToArray());
            JArray rxa = Rows("lascSctz", "type=rxa_sctz", sfz);
            Assert.Equal(new[] { "4级", "1级" }, rxa.Select(x => (string)x["l_zkms_fj"]).ToArray());
            Assert.Equal(new[] { null, "未见异常" }, rxa.Select(x => (string)x["zdjl"]).ToArray());

            string groupid = (string)f.Scalar("select groupid from lasc_fn.sj_lasc_scdj where djid='" + dj[0] + "'");
            // Range from two days ago to now, covering both the registration date and the stage
            // dates. later has only a start five days ahead, so nothing matches.
            string day = DateTime.UtcNow.AddDays(-2).ToString("yyyy-MM-ddTHH:mm:ss.000Z") + "," + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.000Z");
            string later = DateTime.UtcNow.AddDays(5).ToString("yyyy-MM-ddTHH:mm:ss.000Z") + ",";
            // Each key is a set of filter fields and each value the expected row count. The
            // dictionary is only enumerated, so array reference keys never need to compare equal.
            var filters = new Dictionary<string[], int>
            {
                { new[] { "xm=统61甲" }, 1 }, { new[] { "djjgid=dw001", "lasc_scdwid=dw001", "sclx=地区普查", "rylx=农村妇女" }, 2 },
                { new[] { "groupid=" + groupid, "groupname=石牌" }, 2 }, { new[] { "lasc_scdwid=dw002" }, 0 },
                { new[] { "dqid=440106002", "dqlx=hkdz" }, 2 }, { new[] { "dqid=440106002", "dqlx=jtzz" }, 2 },
                { new[] { "dqid=440106", "dqlx=djdz" }, 2 }, { new[] { "dqid=440106002", "dqlx=djdz" }, 0 },
                { new[] { "dqid=440106001", "dqlx=or" }, 0 }, { new[] { "dqid=440106", "dqlx=and" }, 2 },
                { new[] { "djrq=" + day, "lasc_rq=" + day }, 2 }, { new[] { "lasc_rq=" + later }, 0 },
            };
            // Every filter set runs against both ledgers, with the type and the id-number prefix
            // appended.
            foreach (string type in new[] { "type=gja_sctz", "type=rxa_sctz" })
            {
                foreach (var filter in filters)
                {
                    Assert.True(filter.Value == Rows("lascSctz", filter.Key.Concat(new[] { type, sfz }).ToArray()).Count, type + " " + string.Join("&", filter.Key));
                }
            }
            JObject r = f.Call("sj_lasc_scdj", "lascSctz", "type=scqk", sfz);
            // A type the ledger does not handle returns status "400" with the unknown-operation
            // message.
            Assert.Equal("400", (string)r["statusCode"]);
            Assert.Equal("没有指定的操作类型", (string)r["message"]);
        }
        /// <summary>
        /// Every breast follow-up filter value, split on single spaces. GjaTypes below lists the
        /// cervical ones.
        /// </summary>
        private static readonly string[] RxaTypes = "jwjsgjc jars csscrs csljrs csyjrs csejrs cssjrs cssijrs cswjrs rxscrs rxljrs rxyjrs rxejrs rxsjrs rxsijrs rxwjrs rxxwzn rxdgnrtzn rxqt bljcrs blscrs bdxzs xyywa dgywa jrxdga jrxxya qtexzn yfqrs hdfqrs lqrs yqrs eaqrs ebqrs sqjysrs sfrs zlrs".Split(' ');
        private static readonly string[] GjaTypes = "jwjsgjc jars zcrs bsbgrs bseajysrs tbsbgrs ascus asch lsil hsil scc agc gjgxxbab rxsjrs gjywa tbsxa rsgcsc rsgcyc ydjycrs ydjscrs ydjyckyrs szdgrrs dcxydy jsjmj jrsy nylxgjy gjxr ydjqt zgjl qtlxjb zzblrs zzbljcrs djbbb gjbbb ais wxjra zzbljra zzblqtzl sfrs zlrs".Split(' ');

        private string[] Names(JArray rows)
        {
            return rows.Select(x => (string)x["xm"]).ToArray();
        }

        [Fact]
        public void LascSftzCountsFollowUpStatisticsOfBothPartsForEveryFilterValue()
        {
            TwoWomen("62");
            string sfz = "sfz_hm=4401061980052062", jia = "统62甲", yi = "统62乙";
            // Expected names per filter in order, first woman first. Comparison uses
            // SequenceEqual, so row order matters. The jwjsgjc value is expected to match neither
            // woman.
            var rxa = new Dictionary<string, string[]>
            {
                { "xm=统62", new[] { jia, yi } }, { "rxa_type=jars", new[] { yi } }, { "rxa_type=csscrs", new[] { jia, yi } }, { "rxa_type=cssijrs", new[] { jia } },
                { "rxa_type=csyjrs", new[] { yi } }, { "rxa_type=rxsjrs", new[] { jia } }, { "rxa_type=rxyjrs", new[] { yi } }, { "rxa_type=bljcrs", new[] { jia } },
                { "rxa_type=sfrs", new[] { jia, yi } }, { "rxa_type=zlrs", new[] { jia } }, { "rxa_type=jwjsgjc", new string[0] },
                { "sfjgid=dw001", new[] { jia, yi } }, { "dqlx=sfdz", new[] { jia, yi } },
            };
            var gja = new Dictionary<string, string[]>
            {
                { "xm=统62", new[] { jia, yi } }, { "gja_type=jars", new[] { jia } }, { "gja_type=tbsbgrs", new[] { jia, yi } }, { "gja_type=lsil", new[] { jia } },
                { "gja_type=rsgcyc", new[] { jia } }, { "gja_type=ydjycrs", new[] { jia } }, { "gja_type=zzblrs", new[] { jia } }, { "gja_type=djbbb", new[] { jia } },
                { "gja_type=sfrs", new[] { jia, yi } }, { "gja_type=zlrs", new[] { jia } }, { "gjayc=true", new[] { jia } }, { "gjayc=false", new[] { jia, yi } },
            };
            foreach (var c in rxa)
            {
                // Breast follow-up queries also pass the county id; the cervical ones below do
                // not.
                Assert.True(c.Value.SequenceEqual(Names(Rows("lascSftz", "type=rxa_sftz", sfz, c.Key, "dqid=440106"))), "rxa_sftz " + c.Key);
            }
            foreach (var c in gja)
            {
                Assert.True(c.Value.SequenceEqual(Names(Rows("lascSftz", "type=gja_sftz", sfz, c.Key))), "gja_sftz " + c.Key);
            }
            // The follow-up save recorded treatment acceptance, which the cervical follow-up row
            // returns.
            Assert.Equal("是", (string)Rows("lascSftz", "type=gja_sftz", sfz, "xm=" + jia)[0]["gja_jszl"]);
            string days = DateTime.UtcNow.AddDays(-2).ToString("yyyy-MM-ddTHH:mm:ss.000Z") + "," + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.000Z");
            // Both women fall inside a follow-up-date and stage-date range covering the last two
            // days.
            Assert.Equal(2, Rows("lascSftz", "type=rxa_sftz", sfz, "sfrq=" + days, "lasc_rq=" + days).Count);
            string before = DateTime.Today.AddDays(-2).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.000Z");
            // A range that starts and ends at local midnight two days ago falls before every
            // record, so it returns nothing.
            Assert.Empty(Rows("lascSftz", "type=rxa_sftz", sfz, "lasc_rq=" + before + "," + before));
            Assert.Empty(Rows("lascSftz", "type=rxa_sftz", sfz, "sfrq=" + DateTime.UtcNow.AddDays(5).ToString("yyyy-MM-ddTHH:mm:ss.000Z") + ","));
            // 每个筛选值都能执行（视图含各条件所用的列）
            foreach (string t in RxaTypes)
            {
                // Only success is asserted. This checks that each filter value runs, not its
                // counts.
                Rows("lascSftz", "type=rxa_sftz", sfz, "rxa_type=" + t);
            }
            foreach (string t in GjaTypes)
            {
                Rows("lascSftz", "type=gja_sftz", sfz, "gja_type=" + t);
            }
        }

        [Fact]
        public void LascScqkShowsWhichExaminationsEachWomanHasDone()
        {
            TwoWomen("63");
            // The district-level registration-address filter together with the unit and id prefix
            // returns exactly the pair.
            JArray rows = Rows("lascScqk", "sfz_hm=4401061980052063", "lasc_scdwid=dw001", "dqid=440106", "dqlx=djdz");
            Assert.Equal(new[] { "统63甲", "统63乙" }, Names(rows));
            string[] cols = { "fkjc", "hpv", "hpv_yx", "gjxb", "rsgc_yc", "ydj", "blzd_yc", "gja_zdjl", "lasc_gja_finish", "rxcz", "rxcc_yc", "rxmb_yc", "rxa_zdjl", "lasc_rxa_finish", "sf" };
            // The first woman is 1 in every column except breast diagnosis and breast finish,
            // because her breast part stops at the mammogram.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 1 }, cols.Select(c => (int)rows[0][c]).ToArray());
            Assert.Equal(new[] { 1, 1, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 1, 1, 1 }, cols.Select(c => (int)rows[1][c]).ToArray());
        }

        private static JObject TjfxRow(JArray rows, string groupid)
        {
            // Returns the group's row by tjid, or an empty object when the group is absent.
            // Reading a column from that object gives null, which the caller turns into 0.
            return rows.Cast<JObject>().SingleOrDefault(x => (string)x["tjid"] == groupid) ?? new JObject();
        }

        [Fact]
        public void LascTjfxCountsByGroupAndListsThePeopleBehindACount()
        {
            string[] cols = { "djrs", "scrs", "wcrs", "hpv", "hpv_yx", "gjxb_yc", "blzd_yc", "rxcc", "rxcc_yc", "rxa_zdjl", "sf" };
            // Four variants: the cervical table, the breast table narrowed by group name, the
            // cervical table with state=1, and a unit that neither woman belongs to.
            string[][] calls = { new[] { "type=gja" }, new[] { "type=rxa", "groupname=石牌" }, new[] { "type=gja", "state=1" }, new[] { "type=gja", "lasc_scdwid=dw002" } };
            // Baselines are taken before the pair exists, because other tests may already have
            // rows in the same group.
            JArray[] before = calls.Select(c => Rows("lascTjfx", c.Concat(new[] { "tjlb=group" }).ToArray())).ToArray();
            string[] dj = TwoWomen("64");
            string groupid = (string)f.Scalar("select groupid from lasc_fn.sj_lasc_scdj where djid='" + dj[0] + "'");
            // Per column difference after minus before. For example, djrs going from 3 to 5 gives
            // 2, and a group missing beforehand counts as 0.
            int[][] added = calls.Select((c, i) => cols.Select(k => ((int?)TjfxRow(Rows("lascTjfx", c.Concat(new[] { "tjlb=group" }).ToArray()), groupid)[k] ?? 0)
                - ((int?)TjfxRow(before[i], groupid)[k] ?? 0)).ToArray()).ToArray();
            Assert.Equal(new[] { 2, 2, 1, 2, 1, 1, 1, 2, 1, 1, 2 }, added[0]);
            Assert.Equal(new[] { 2, 2, 1, 2, 1, 1, 1, 2, 1, 1, 2 }, added[1]);
            // state=1 adds one woman, whose breast diagnosis count is 0; the first woman, whose
            // cervical part is finished, fits that row.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1 }, added[2]);
            Assert.Equal(new int[cols.Length], added[3]);
            string future = DateTime.UtcNow.AddDays(3).ToString("yyyy-MM-ddTHH:mm:ss.000Z") + "," + DateTime.UtcNow.AddDays(9).ToString("yyyy-MM-ddTHH:mm:ss.000Z");
            // A stage-date range three to nine days ahead holds no group rows.
            Assert.Empty(Rows("lascTjfx", "type=gja", "tjlb=group", "lasc_rq=" + future));

            // lx=view lists the people behind one count; here only the HPV-positive woman is among
            // them.
            string[] hpvYx = Names(Rows("lascTjfx", "lx=view", "type=gja", "tjlb=hpv_yx", "dqid=440106002", "groupname=石牌街道"));
            Assert.Contains("统64甲", hpvYx);
            Assert.DoesNotContain("统64乙", hpvYx);
            // Breast completion (wcrs) lists the second woman, whose breast part is finished, and
            // not the first.
            string[] rxaWc = Names(Rows("lascTjfx", "lx=view", "type=rxa", "tjlb=wcrs"));
            Assert.Contains("统64乙", rxaWc);
            Assert.DoesNotContain("统64甲", rxaWc);
        }

        /// <summary>
        /// czyid has a default, yet callers that pass fields must also pass it, because the params
        /// array comes after it.
        /// </summary>
        private JObject Mzzx(string type, string czyid = "czy001", params string[] fields)
        {
            JObject r = f.CallAs(czyid, "sj_lasc_scdj", "mzzxDataLoad", fields.Concat(new[] { "type=" + type }).ToArray());
            Assert.True("数据获取成功" == (string)r["message"], type + ": " + r["message"]);
            return (JObject)r["data"];
        }

        private static int Sum(JObject chart, string part, string key, string name)
        {
            // For key "name", matching entries' "value" fields are summed; for any other key,
            // their "count" fields. Summing tolerates repeated labels in a chart.
            return chart[part].Where(x => (string)x[key] == name).Sum(x => (int)x[key == "name" ? "value" : "count"]);
        }

        [Fact]
        public void MzzxDataLoadCountsTheDashboardFiguresOfNewRecords()
        {
            // Dashboard baselines are taken first, because totals include every record in the
            // database.
            JObject tol0 = Mzzx("datatatol"), line0 = Mzzx("linechart");
            TwoWomen("65");
            JObject tol1 = Mzzx("datatatol"), line1 = Mzzx("linechart");
            // The pair adds two registrations and one finished breast part and one finished
            // cervical part.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { "djwc", "rxa_dwc", "gja_dwc" }.Select(k => (int)tol1[k] - (int)tol0[k]).ToArray());
            // A start date of tomorrow counts no registrations. A range from 2000 to today equals
            // the unfiltered total.
            Assert.Equal(0, (int)Mzzx("datatatol", "czy001", "rq1=" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"))["djwc"]);
            Assert.Equal((int)tol1["djwc"], (int)Mzzx("datatatol", "czy001", "rq1=2000-01-01", "rq2=" + DateTime.Today.ToString("yyyy-MM-dd"))["djwc"]);
            // Each entry is chart part, key name, label and expected increase.
            var items = new[] { new[] { "linedata", "name", "筛查人数", "2" }, new[] { "linedata", "name", "HPV阳性", "1" }, new[] { "linedata", "name", "TCT阳性", "1" },
                new[] { "linedata", "name", "VIA/VILI阳性", "1" }, new[] { "linedata", "name", "病理诊断阳性", "1" }, new[] { "linedata", "name", "乳腺筛查阳性", "1" },
                new[] { "pieone", "item", "未见异常", "1" }, new[] { "pieone", "item", "浸润性导管癌", "0" }, new[] { "pietwo", "item", "HPV阴性", "1" },
                new[] { "pietwo", "item", "HPV16", "1" }, new[] { "pietwo", "item", "HPV18", "0" }, new[] { "piethree", "item", "%低度鳞状上皮内病变（LSIL）", "1" },
                new[] { "piethree", "item", "未见上皮内病变细胞和恶性细胞", "1" } };
            foreach (string[] i in items)
            {
                Assert.True(int.Parse(i[3]) == Sum(line1, i[0], i[1], i[2]) - Sum(line0, i[0], i[1], i[2]), i[2]);
            }
            // The waiting list keeps the pair in registration order once other rows are filtered
            // out.
            Assert.Equal(new[] { "统65甲", "统65乙" }, Mzzx("dsclb")["rows"].Select(x => (string)x["xm"]).Where(x => x.StartsWith("统65")).ToArray());

            // 转介到社区卫生服务中心，接收人李芳（ry002，操作员 czy002）得到提醒；其他类型的通知来自其他系统，直接写入一条
            JObject bing = f.Register("统65丙", "440106198005206523", Address);
            // A referral to unit dw002 makes a reminder for its receiving person, which operator
            // czy002 then sees.
            JObject zz = f.Call("sj_lasc_scdj", "lascZzSave", "djid=" + (string)bing["djid"], "grid=" + (string)bing["grid"], "bqzd=乳腺肿块",
                "zjrq=" + Yesterday, "zjysid=ry001", "zjlxrid=ry001", "zjlxdh=020-80000001", "zrdwid=dw002");
            Assert.Equal("数据提交成功", (string)zz["message"]);
            // The msg-type notification is inserted directly for the same receiver.
            f.Scalar("insert into lasc_fn.sj_fybj_tzxx (yhid,tzid,jsrid,type,title,fsrq,zt) values ('1001','tz6502','ry002','msg','筛查结果65',now(),0)");
            JObject tz = Mzzx("tzxxdata", "czy002");
            // Referral reminders arrive in tipsdata and msg-type notices only in msgdata.
            Assert.Contains(tz["tipsdata"], x => (string)x["title"] == "两癌筛查转介提醒" && ((string)x["content"]).StartsWith("统65丙"));
            Assert.DoesNotContain(tz["tipsdata"], x => (string)x["title"] == "筛查结果65");
            Assert.Equal(new[] { "筛查结果65" }, tz["msgdata"].Select(x => (string)x["title"]).ToArray());
        }
    }
}
