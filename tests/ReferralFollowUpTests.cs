/*
 * Checks referrals and follow-ups through the shared fixture. Referrals use lascZzInit,
 * lascZzSave, lascZzSearch and lascZzStatus on sj_lasc_scdj; follow-ups use lascSfInit,
 * lascSfSave, lascSfList, lascSfSearch and lascSfDelete on sj_lasc_sfdj. Ok asserts both the
 * message and status 200, and No asserts the message and a status other than 200. ZzSave and
 * SfSave send a full set of default fields that each call may override by name. Results are read
 * back through Zzid, Tzxx and direct SQL, with czy001 acting as referrer and czy002 acting for
 * receiving unit dw002.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLasc.Tests
{
    /// <summary>
    /// 转介（sj_lasc_zz，区妇幼 dw001 转往社区 dw002）与随访（sj_lasc_sfdj）
    /// </summary>
    [Collection("lasc")]
    public class ReferralFollowUpTests
    {
        private readonly LascFixture f;
        /// <summary>
        /// One minute in the past so the date and time are not after the server's current time.
        /// </summary>
        private static readonly string Now = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
        /// <summary>
        /// Two days ahead, so the value is in the future whatever the time of day.
        /// </summary>
        private static readonly string Tomorrow = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");

        public ReferralFollowUpTests(LascFixture fixture)
        {
            f = fixture;
        }

        private static void Ok(JObject r, string msg)
        {
            // A failure prints the whole reply, not just the message.
            Assert.True((string)r["message"] == msg, r.ToString());
            Assert.Equal("200", (string)r["statusCode"]);
        }

        private static void No(JObject r, string msg)
        {
            Assert.Equal(msg, (string)r["message"]);
            // Only a non-200 status is required, since refusals may use different codes.
            Assert.NotEqual("200", (string)r["statusCode"]);
        }

        /// <summary>
        /// 登记（不勾选筛查项目，两部分诊断都可保存而不完结）并保存宫颈癌、乳腺癌诊断
        /// </summary>
        private JObject RegisterWithDiagnoses(string xm, string sfz_hm)
        {
            JObject scdj = f.Register(xm, sfz_hm, "lasc_sm=");
            string djid = (string)scdj["djid"];
            // The cervical diagnosis carries a second disease in zdjl_jb and an empty zdjl_zl.
            Ok(f.Call("sj_lasc_gja", "gjaSave", "djid=" + djid, "type=gja_zd", "zdjl=宫颈上皮内瘤变", "zdjl_jb=宫颈炎", "zdjl_zl=",
                "zdrq=" + Now, "zdjgid=dw001", "zdrid=ry001"), "数据提交成功");
            // The breast diagnosis detail 左侧 in zdjl_mx becomes the 补充 part of the referral text.
            Ok(f.Call("sj_lasc_rxa", "rxaSave", "djid=" + djid, "type=rx_zd", "bljc=未做", "zdjl=乳腺增生", "zdjl_mx=左侧",
                "zdrq=" + Now, "zdjgid=dw001", "zdrid=ry001", "zlqk=不需要", "zfqk=已随访"), "数据提交成功");
            return scdj;
        }

        private JObject ZzSave(string czyid, JObject scdj, params string[] fields)
        {
            // These defaults form a valid referral from ry001 to dw002.
            string[] defaults = { "djid=" + (string)scdj["djid"], "grid=" + (string)scdj["grid"], "bqzd=宫颈上皮内瘤变", "zjrq=" + Now, "zjysid=ry001", "zjlxrid=ry001", "zjlxdh=020-80000001", "zrdwid=dw002" };
            string[] names = fields.Select(x => x.Substring(0, x.IndexOf('='))).ToArray();
            // Uses the same override rule as Register: a named field replaces its default and the
            // rest are kept.
            return f.CallAs(czyid, "sj_lasc_scdj", "lascZzSave", defaults.Where(d => !names.Contains(d.Substring(0, d.IndexOf('=')))).Concat(fields).ToArray());
        }

        private string Zzid(string djid)
        {
            // Returns the live (zt=0), not-yet-handled (js=0) referral, or null when there is
            // none.
            return (string)f.Scalar("select zzid from lasc_fn.sj_lasc_zz where zt=0 and js=0 and djid='" + djid + "'");
        }

        private long Tzxx(string zzid, string jsrid, string title)
        {
            // Counts notices for one referral, recipient and title.
            return Convert.ToInt64(f.Scalar("select count(*) from lasc_fn.sj_fybj_tzxx where dyb='sj_lasc_zz' and dybid='" + zzid + "' and jsrid='" + jsrid + "' and title='" + title + "'"));
        }

        [Fact]
        public void LascZzInitBuildsTheReferralFromBothDiagnoses()
        {
            JObject scdj = RegisterWithDiagnoses("周转介", "440106198005200113");
            JObject r = f.Call("sj_lasc_scdj", "lascZzInit", "grid=" + (string)scdj["grid"], "djid=" + (string)scdj["djid"]);
            Ok(r, "数据读取成功");
            JObject d = (JObject)r["data"];
            // bqzd joins, in order, the cervical result, its other disease, the breast result and
            // the breast detail.
            Assert.Equal("宫颈癌筛查：宫颈上皮内瘤变,其他疾病:宫颈炎,乳腺癌筛查：乳腺增生,补充:左侧", (string)d["bqzd"]);
            Assert.Equal("周转介", (string)d["xm"]);
            Assert.Equal("张敏", (string)d["zjys"]);
            Assert.Equal("13800000001", (string)d["zjlxdh"]);
            Assert.Equal("天河区妇幼保健院", (string)d["zjdwmc"]);
            // Age must be whole years as Age computes them from the registered birth date.
            Assert.Equal(Age(), (string)d["nl"]);
            // An unknown djid is refused, with no grid sent.
            No(f.Call("sj_lasc_scdj", "lascZzInit", "djid=none"), "请先登记个人信息");
        }

        private static string Age()
        {
            DateTime now = DateTime.Now, csrq = new DateTime(1980, 5, 20);
            // Whole years, minus one if this year's birthday has not come yet. For example, the
            // day before the birthday gives the plain year difference less one.
            return (now.Year - csrq.Year - (now < csrq.AddYears(now.Year - csrq.Year) ? 1 : 0)) + "岁";
        }

        [Fact]
        public void LascZzSaveRecordsTheReferralAndNotifiesTheReceivingUnit()
        {
            JObject scdj = f.Register("吴转介", "440106198005200121");
            string djid = (string)scdj["djid"];
            Ok(ZzSave("czy001", scdj), "数据提交成功");
            string zzid = Zzid(djid);
            // The receiving unit's name is filled in from zrdwid.
            Assert.Equal("五山街道社区卫生服务中心", (string)f.Scalar("select zrdwmc from lasc_fn.sj_lasc_zz where zzid='" + zzid + "'"));
            // Only the receiving unit's staff ry002 gets the notice; the referrer ry001 does not.
            Assert.Equal(1, Tzxx(zzid, "ry002", "两癌筛查转介提醒"));
            Assert.Equal(0, Tzxx(zzid, "ry001", "两癌筛查转介提醒"));
            Assert.Contains("吴转介在", (string)f.Scalar("select content from lasc_fn.sj_fybj_tzxx where dybid='" + zzid + "'"));

            // 修改本转介
            Ok(ZzSave("czy001", scdj, "zzid=" + zzid, "bqzd=宫颈炎"), "数据提交成功");
            // Saving with zzid updates that referral instead of adding one.
            Assert.Equal("宫颈炎", (string)f.Scalar("select bqzd from lasc_fn.sj_lasc_zz where zzid='" + zzid + "'"));
        }

        [Fact]
        public void LascZzSaveRefusals()
        {
            JObject scdj = f.Register("郑转介", "440106198005200131");
            string djid = (string)scdj["djid"];
            No(ZzSave("czy001", new JObject { ["djid"] = "none" }), "请先登记个人信息");
            // An unknown staff id fails as if the field were empty, so ids must resolve to staff.
            No(ZzSave("czy001", scdj, "zjysid=nobody"), "转介医生不能为空");
            No(ZzSave("czy001", scdj, "zjlxrid=nobody"), "转介联系人不能为空");
            No(ZzSave("czy001", scdj, "zjlxdh="), "转介联系电话不能为空");
            No(ZzSave("czy001", scdj, "zrdwid=nounit"), "转入单位不能为空");
            No(ZzSave("czy001", scdj, "zjrq=" + Tomorrow), "转介日期不能大于当前日期");
            Ok(ZzSave("czy001", scdj), "数据提交成功");
            // czy002 did not make the referral, so it may not edit it.
            No(ZzSave("czy002", scdj, "zzid=" + Zzid(djid)), "非转介人不能操作");
            // While one referral waits, a new one is refused.
            No(ZzSave("czy001", scdj), "当前已有待接收的转介记录");
            // This check comes before staff validation, since a bad zjysid still gets the same
            // message.
            No(ZzSave("czy001", scdj, "zjysid=nobody"), "当前已有待接收的转介记录");
        }

        [Fact]
        public void LascZzSearchFiltersReferrals()
        {
            JObject scdj = f.Register("冯转介查", "440106198005200141");
            Ok(ZzSave("czy001", scdj), "数据提交成功");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Each query must find exactly this referral. sfz_hm matches a tail of the ID and dqid
            // a leading part of the area code, while dqlx picks which address is compared or
            // combines two addresses with and/or.
            string[][] hits = {
                new[] { "xm=冯转介" }, new[] { "djid=" + (string)scdj["djid"] }, new[] { "value=440106198005200141" },
                new[] { "xm=冯转介", "zjdwid=dw001", "zrdwid=dw002", "js=0", "scbh=" + (string)scdj["scbh"], "sfz_hm=198005200141" },
                new[] { "xm=冯转介", "dqlx=zjdz", "dqid=440106", "zjrq=" + today + "," + today },
                new[] { "xm=冯转介", "dqlx=and", "dqid=440106" }, new[] { "xm=冯转介", "dqlx=jtzz", "dqid=440106001" },
                new[] { "xm=冯转介", "dqlx=hkdz", "dqid=440106001" }, new[] { "xm=冯转介", "dqlx=or", "dqid=440106001" } };
            foreach (string[] q in hits)
            {
                JObject r = f.Call("sj_lasc_scdj", "lascZzSearch", q);
                Ok(r, "数据获取成功");
                JArray rows = (JArray)r["data"];
                Assert.True(rows.Count == 1, string.Join("&", q));
                // Rows are numbered from 1 in xh.
                Assert.Equal(1, (int)rows[0]["xh"]);
                Assert.Equal("冯转介查", (string)rows[0]["xm"]);
            }
            // Each query must find nothing: received flag 1, the wrong receiving unit, another
            // area, dates from tomorrow, and a lasc_rq range this unscreened registration does not
            // match.
            string[][] misses = { new[] { "xm=冯转介", "js=1" }, new[] { "xm=冯转介", "zrdwid=dw001" }, new[] { "xm=冯转介", "dqlx=zjdz", "dqid=440106002" },
                new[] { "xm=冯转介", "zjrq=" + Tomorrow + "," }, new[] { "xm=冯转介", "lasc_rq=" + today + "," + today } };
            foreach (string[] q in misses)
            {
                Assert.True(((JArray)f.Call("sj_lasc_scdj", "lascZzSearch", q)["data"]).Count == 0, string.Join("&", q));
            }
        }

        /// <summary>
        /// 登记并由 czy001 转介到 dw002，返回转介 id
        /// </summary>
        private string Referral(string xm, string sfz_hm)
        {
            JObject scdj = f.Register(xm, sfz_hm);
            Ok(ZzSave("czy001", scdj), "数据提交成功");
            return Zzid((string)scdj["djid"]);
        }

        private JObject ZzStatus(string czyid, string zzid, string type, params string[] fields)
        {
            return f.CallAs(czyid, "sj_lasc_scdj", "lascZzStatus", new[] { "zzid=" + zzid, "type=" + type }.Concat(fields).ToArray());
        }

        [Fact]
        public void LascZzStatusBackRefusesOnceForTheReceivingUnitAndTellsTheReferrer()
        {
            // An unknown zzid is refused before any unit check.
            No(ZzStatus("czy002", "none", "back"), "没有找到对应的转介信息");
            string zzid = Referral("褚拒收", "440106198005200151");
            // Only the receiving unit may refuse.
            No(ZzStatus("czy001", zzid, "back"), "非接收单位不能拒收");
            Ok(ZzStatus("czy002", zzid, "back", "js_sm=不在辖区"), "数据处理完成");
            // Refusal stores status, receiver name, staff id, reason and department on the row and
            // sets js to 1.
            Assert.Equal("拒收李芳ry002不在辖区妇保门诊", (string)f.Scalar("select concat(js_status,js_ys,js_ryid,js_sm,js_ksmc) from lasc_fn.sj_lasc_zz where js=1 and zzid='" + zzid + "'"));
            Assert.Equal(1, Tzxx(zzid, "ry001", "两癌筛查转介拒绝提醒"));
            // The notice to the referrer gives the time as year/month/day without leading zeros.
            Assert.Matches(@"^褚拒收的转介申请已于\d{4}/\d{1,2}/\d{1,2} \d{1,2}:\d{2}:\d{2}由五山街道社区卫生服务中心妇保门诊的李芳拒收$",
                (string)f.Scalar("select content from lasc_fn.sj_fybj_tzxx where dybid='" + zzid + "' and jsrid='ry001'"));
            // Refusal also sets js to 1, so a second refusal gets the already-received message.
            No(ZzStatus("czy002", zzid, "back"), "已接收,不能重复拒收");
        }

        [Fact]
        public void LascZzStatusReciveAcceptsOnceForTheReceivingUnitAndTellsTheReferrer()
        {
            string zzid = Referral("卫接收", "440106198005200191");
            No(ZzStatus("czy001", zzid, "recive"), "非接收单位不能接收");
            Ok(ZzStatus("czy002", zzid, "recive"), "数据接收完成");
            Assert.Equal("接收李芳ry002妇保门诊", (string)f.Scalar("select concat(js_status,js_ys,js_ryid,js_ksmc) from lasc_fn.sj_lasc_zz where js=1 and zzid='" + zzid + "'"));
            Assert.Equal(1, Tzxx(zzid, "ry001", "两癌筛查转介接收提醒"));
            No(ZzStatus("czy002", zzid, "recive"), "已接收,不能重复接收");
            // An accepted referral counts as finished, so the referrer can no longer delete it.
            No(ZzStatus("czy001", zzid, "delete"), "已完结转介数据不能删除");
        }

        [Fact]
        public void LascZzStatusDeleteIsForTheReferrerAndRemovesTheNotices()
        {
            string zzid = Referral("蒋删除", "440106198005200202");
            // The receiving unit may not delete, and its notice stays in place.
            No(ZzStatus("czy002", zzid, "delete"), "非转介人不能删除");
            Assert.Equal(1, Tzxx(zzid, "ry002", "两癌筛查转介提醒"));
            Ok(ZzStatus("czy001", zzid, "delete"), "数据删除完成");
            // Delete is soft: the row stays with zt set to 1, and the referral's notices are
            // removed.
            Assert.Equal(1, Convert.ToInt32(f.Scalar("select zt from lasc_fn.sj_lasc_zz where zzid='" + zzid + "'")));
            Assert.Equal(0, Tzxx(zzid, "ry002", "两癌筛查转介提醒"));
        }

        private JObject SfSave(string czyid, string djid, params string[] fields)
        {
            // Defaults describe a complete follow-up dated today by ry001.
            string[] defaults = { "djid=" + djid, "sfrid=ry001", "sfrq=" + DateTime.Today.ToString("yyyy-MM-dd"), "sffs=电话", "sfqk=已随访", "rxa_jszl=不详", "gja_jszl=已治疗" };
            string[] names = fields.Select(x => x.Substring(0, x.IndexOf('='))).ToArray();
            return f.CallAs(czyid, "sj_lasc_sfdj", "lascSfSave", defaults.Where(d => !names.Contains(d.Substring(0, d.IndexOf('=')))).Concat(fields).ToArray());
        }

        [Fact]
        public void LascSfInitGivesNewFollowUpDefaultsAndBothDiagnoses()
        {
            JObject scdj = RegisterWithDiagnoses("蒋随访", "440106198005200161");
            JObject r = f.Call("sj_lasc_sfdj", "lascSfInit", "djid=" + (string)scdj["djid"]);
            Ok(r, "数据获取成功");
            JObject d = (JObject)r["data"];
            // A new follow-up defaults to phone, followed up, the caller as recorder, the caller's
            // unit, and the woman's name and phone.
            Assert.Equal("电话|已随访|ry001|dw001|蒋随访|13900000000", string.Join("|", new[] { "sffs", "sfqk", "sfrid", "sfjgid", "xm", "lxdh" }.Select(k => (string)d[k])));
            Assert.Equal("乳腺增生", (string)d["rxa_zdjg"]);
            Assert.Equal("宫颈上皮内瘤变", (string)d["gja_zdjg"]);
            No(f.Call("sj_lasc_sfdj", "lascSfInit", "djid=none"), "请先登记个人信息");
        }

        [Fact]
        public void LascSfSaveAndLascSfListRecordAndListFollowUps()
        {
            string djid = (string)f.Register("沈随访", "440106198005200171")["djid"];
            JObject r = SfSave("czy001", djid);
            Ok(r, "数据提交成功");
            // The reply carries the saved record, with the recorder's name looked up from sfrid.
            Assert.Equal("张敏|dw001", (string)r["data"]["sfr"] + "|" + (string)r["data"]["sfjgid"]);
            r = f.Call("sj_lasc_sfdj", "lascSfList", "djid=" + djid);
            Ok(r, "数据读取成功");
            Assert.Equal((string)r["data"][0]["sfid"], (string)f.Scalar("select sfid from lasc_fn.sj_lasc_sfdj where zt=0 and djid='" + djid + "'"));
            Assert.Equal(1, (int)r["data"][0]["xh"]);
            // An unknown djid gives an empty list, not a refusal.
            Assert.Empty((JArray)f.Call("sj_lasc_sfdj", "lascSfList", "djid=none")["data"]);
        }

        [Fact]
        public void LascSfSearchFindsRegistrationsByTheirLatestFollowUp()
        {
            string djid = (string)f.Register("杨随访", "440106198005200211")["djid"];
            string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), today = DateTime.Today.ToString("yyyy-MM-dd");
            Ok(SfSave("czy001", djid, "sfrq=" + yesterday, "gja_jszl=不详"), "数据提交成功");
            string sfid = (string)SfSave("czy001", djid)["data"]["sfid"];
            JObject r = f.Call("sj_lasc_sfdj", "lascSfSearch", "xm=杨随访", "sfjgid=dw001", "sfrq=" + today + "," + today, "sclx=地区普查", "dqlx=jtzz", "dqid=440106001", "nl1=30", "nl2=60");
            Ok(r, "数据获取成功");
            // Two follow-ups exist, but the search returns one row: today's latest record, with
            // 已治疗.
            Assert.Equal(1, (int)r["data"]["total"]);
            Assert.Equal(sfid + "|已治疗", (string)r["data"]["rows"][0]["sfid"] + "|" + (string)r["data"]["rows"][0]["gja_jszl"]);
            // Another unit's filter excludes the row.
            Assert.Equal(0, (int)f.Call("sj_lasc_sfdj", "lascSfSearch", "xm=杨随访", "sfjgid=dw002")["data"]["total"]);
            // A range covering only yesterday finds nothing, because yesterday's record is not the
            // latest.
            Assert.Equal(0, (int)f.Call("sj_lasc_sfdj", "lascSfSearch", "xm=杨随访", "sfrq=" + yesterday + "," + yesterday)["data"]["total"]);
        }

        [Fact]
        public void LascSfDeleteIsForTheRecorderOnly()
        {
            string djid = (string)f.Register("秦随访", "440106198005200221")["djid"];
            string sfid = (string)SfSave("czy001", djid)["data"]["sfid"];
            No(f.Call("sj_lasc_sfdj", "lascSfDelete", "djid=none", "sfid=" + sfid), "请先登记个人信息");
            // An unknown sfid is refused with an empty message.
            No(f.Call("sj_lasc_sfdj", "lascSfDelete", "djid=" + djid, "sfid=none"), "");
            No(f.CallAs("czy002", "sj_lasc_sfdj", "lascSfDelete", "djid=" + djid, "sfid=" + sfid), "非随访人不能删除");
            Ok(f.Call("sj_lasc_sfdj", "lascSfDelete", "djid=" + djid, "sfid=" + sfid), "数据删除成功");
            Assert.Empty((JArray)f.Call("sj_lasc_sfdj", "lascSfList", "djid=" + djid)["data"]);
        }

        [Fact]
        public void LascSfSaveRefusals()
        {
            string djid = (string)f.Register("韩随访", "440106198005200181")["djid"];
            // czy003 has no add right for follow-ups.
            No(SfSave("czy003", djid), "没有新增权限");
            No(SfSave("czy001", "none"), "请先登记个人信息");
            No(SfSave("czy001", djid, "sfrq=" + Tomorrow), "随访时间不能大于当前时间");
            string sfid = (string)SfSave("czy001", djid)["data"]["sfid"];
            // A second new record on the same day is refused, but editing that record through sfid
            // is allowed.
            No(SfSave("czy001", djid), "当天已有随访记录");
            Ok(SfSave("czy001", djid, "sfid=" + sfid, "sfbz=复查"), "数据提交成功");
            // czy002's unit did not record the follow-up, so it may not change it.
            No(SfSave("czy002", djid, "sfid=" + sfid), "非随访机构不能操作");
        }
    }
}
