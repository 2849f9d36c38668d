/*
 * Integration tests for the sj_lasc_scdj service. They run through the shared LascFixture, which
 * sends a function name plus "name=value" field strings and returns a JSON object with message and
 * data. Each test registers women through f.Register and then exercises one area: registration
 * save and its refusals, searches and workbenches, init and delete, groups, printing, history, and
 * visit records. Results are checked by the returned message text and by reading rows back with
 * f.Scalar SQL. Tests that change a row of lasc_dm.dm_xtgl_xtsz put the default back in a finally
 * block, because every class in the "lasc" collection shares the same database.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLasc.Tests
{
    /// <summary>
    /// 筛查登记：sj_lasc_scdj
    /// </summary>
    [Collection("lasc")]
    public class RegistrationTests
    {
        /// <summary>
        /// xUnit passes in the one fixture instance that the "lasc" collection shares, so rows
        /// written here stay visible to later tests.
        /// </summary>
        private readonly LascFixture f;

        public RegistrationTests(LascFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Calls sj_lasc_scdj through f.Call, which takes no operator id; the tests use f.CallAs
        /// when a specific operator such as czy002 matters.
        /// </summary>
        private JObject Dj(string fun, params string[] fields)
        {
            return f.Call("sj_lasc_scdj", fun, fields);
        }

        /// <summary>
        /// 登记保存的回答消息（地区普查，出生 1980-05-20）
        /// </summary>
        private string SaveMsg(string czyid, params string[] fields)
        {
            // Minimal valid area-survey registration. The birth date 1980-05-20 keeps the age
            // inside the 35-60 window, so only the field a caller overrides can trigger a refusal.
            string[] defaults = { "xm=登记拒绝", "sfz_lx=居民身份证", "csrq=1980-05-20T00:00:00.000Z", "jtzz_dqid=440106001001", "hkdz_dqid=440106001001", "sclx=地区普查", "lasc_sm=宫颈癌筛查,乳腺癌筛查" };
            // Each caller field must contain '='. Otherwise IndexOf returns -1 and Substring(0,
            // -1) throws ArgumentOutOfRangeException.
            string[] names = fields.Select(x => x.Substring(0, x.IndexOf('='))).ToArray();
            // Defaults whose name the caller supplied are dropped, then the caller's fields are
            // appended. For example, SaveMsg("czy001", "csrq=2000-01-01...") sends the six other
            // defaults plus the new birth date. Only the message is returned, because the tests
            // compare refusal texts.
            return (string)f.CallAs(czyid, "sj_lasc_scdj", "lascDjSaveCallBack", defaults.Where(d => !names.Contains(d.Substring(0, d.IndexOf('=')))).Concat(fields).ToArray())["message"];
        }

        /// <summary>
        /// 经乳腺触诊与乳腺诊断完成乳腺癌筛查
        /// </summary>
        private void FinishRxa(string djid)
        {
            // Palpation (rx_cz) is saved before diagnosis (rx_zd). The refusal test relies on this
            // completed breast part so that later edits and deletion of the registration are
            // blocked.
            Assert.Equal("数据提交成功", (string)f.Call("sj_lasc_rxa", "rxaSave", "djid=" + djid, "type=rx_cz", "jcrq=2024-01-02T00:00:00.000Z", "jcysid=ry001")["message"]);
            Assert.Equal("数据提交成功", (string)f.Call("sj_lasc_rxa", "rxaSave", "djid=" + djid, "type=rx_zd", "bljc=未做", "zdjl=未见异常", "zdrq=2024-01-03T00:00:00.000Z", "zdjgid=dw001", "zdrid=ry001")["message"]);
        }

        [Fact]
        public void LascDjSaveCallBackRegistersAWomanInHerAreaGroup()
        {
            // With the default lasc_sm listing both screenings, both cancer flags are set, and the
            // screening number begins with the village-level current-address id.
            JObject scdj = f.Register("陈秀英", "440106198005200021");
            Assert.StartsWith("440106001001", (string)scdj["scbh"]);
            Assert.True((bool)scdj["lasc_gja"] && (bool)scdj["lasc_rxa"]);
            Assert.Equal("五山街道", (string)f.Scalar("select groupname from lasc_fn.sj_lasc_group where groupid='" + (string)scdj["groupid"] + "'"));
            Assert.Equal("陈秀英", (string)f.Scalar("select xm from lasc_fn.sj_fybj_grxx where grid='" + (string)scdj["grid"] + "'"));

            // 同一乡镇另一村（社区）的妇女，团体也以乡镇命名
            JObject cun = f.Register("林晓燕", "440106198005200048", "jtzz_dqid=440106001002");
            // A woman from another village of the same township gets a number made of that village
            // id plus a four-digit sequence. The test expects 0001 there, because no earlier test
            // registers in that village.
            Assert.Equal("4401060010020001", (string)cun["scbh"]);
            Assert.Equal("五山街道", (string)f.Scalar("select groupname from lasc_fn.sj_lasc_group where groupid='" + (string)cun["groupid"] + "'"));

            // 修改：同一登记，联系电话改变
            JObject edit = Dj("lascDjSaveCallBack", "djid=" + (string)scdj["djid"], "grid=" + (string)scdj["grid"], "sclx=地区普查", "lxdh=13911112222");
            Assert.Equal("数据提交成功", (string)edit["message"]);
            Assert.Equal((string)scdj["scbh"], (string)edit["data"]["scbh"]);
            Assert.Equal("13911112222", (string)f.Scalar("select lxdh from lasc_fn.sj_lasc_scdj where djid='" + (string)scdj["djid"] + "'"));
        }

        [Fact]
        public void LascDjSaveCallBackGroupsByTheRegisteredAddressWhenSetTo()
        {
            // Setting 21203 to hkdz makes grouping and numbering follow the registered address
            // instead of the current address (jtzz). The finally block restores jtzz.
            f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='hkdz' where csdm='21203'");
            try
            {
                JObject a = f.Register("韩春梅", "440106198005200322", "hkdz_dqid=440106002001");
                JObject b = f.Register("韩春兰", "440106198005200349", "hkdz_dqid=440106002001");
                Assert.StartsWith("440106002001", (string)a["scbh"]);
                // Both women share a registered-address village, so they land in the same group
                // even though their current addresses come from the defaults.
                Assert.Equal((string)a["groupid"], (string)b["groupid"]);
                Assert.Equal("石牌街道", (string)f.Scalar("select groupname from lasc_fn.sj_lasc_group where groupid='" + (string)b["groupid"] + "'"));
                // Under the hkdz setting, a registered-address id that stops at county level is
                // refused.
                Assert.Equal("户口地址必须选择到村级", SaveMsg("czy001", "hkdz_dqid=440106"));
            }
            finally
            {
                f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='jtzz' where csdm='21203'");
            }
        }

        [Fact]
        public void LascDjSaveCallBackRefusals()
        {
            // A birth year of 2000 puts the age well under 35, so the area-survey age window
            // refuses it.
            Assert.Equal("地区普查筛查年龄在35-60之间", SaveMsg("czy001", "csrq=2000-01-01T00:00:00.000Z"));
            // A current-address id that stops above village level is refused under the default
            // jtzz setting.
            Assert.Equal("现住地址必须选择到村级", SaveMsg("czy001", "jtzz_dqid=440106001"));
            // A group-examination save without a groupid is refused.
            Assert.Equal("请选择团体信息", SaveMsg("czy001", "sclx=团体体检"));

            JObject scdj = f.Register("何静", "440106198005200064");
            // Saving again for the same grid is refused while the earlier registration stands.
            Assert.Equal("已有登记数据不能重复登记", SaveMsg("czy001", "grid=" + (string)scdj["grid"]));
            // 去年的登记不妨碍今年再登记
            f.Scalar("update lasc_fn.sj_lasc_scdj set djrq=date_sub(djrq, interval 1 year) where djid='" + (string)scdj["djid"] + "'");
            // Once the earlier registration's djrq is moved back one year, the same grid can
            // register again, so that older registration no longer counts as a duplicate.
            Assert.Equal("数据提交成功", SaveMsg("czy001", "grid=" + (string)scdj["grid"]));
            // An edit by operator czy002 is refused with the non-registering-organization message.
            Assert.Equal("非登记机构不能修改", SaveMsg("czy002", "djid=" + (string)scdj["djid"], "grid=" + (string)scdj["grid"]));

            // Completing the breast part makes the registration count as screened and finished,
            // which drives the two refusals below.
            FinishRxa((string)scdj["djid"]);
            Assert.Equal("已筛查不能修改个人信息", SaveMsg("czy001", "djid=" + (string)scdj["djid"], "grid=" + (string)scdj["grid"]));
            Assert.Equal("已完结数据不能删除", (string)Dj("lascDelete", "djid=" + (string)scdj["djid"])["message"]);
        }
        /// <summary>
        /// The HIS rows inserted below stay in lasc_fn.his_patient. Only setting 21216 is reset
        /// afterwards.
        /// </summary>
        [Fact]
        public void LascDjSearchListsRegistrationsAndTheWorkbenches()
        {
            JObject a = f.Register("郑丽华", "440106198005200101");
            JObject b = f.Register("郑丽萍", "440106198005200128", "lasc_sm=乳腺癌筛查");
            // A name prefix plus a county-level area id on the current address (dqlx=jtzz) matches
            // exactly the two women registered above.
            JObject search = Dj("lascDjSearch", "xm=郑丽", "dqid=440106", "dqlx=jtzz");
            Assert.Equal("数据获取成功", (string)search["message"]);
            Assert.Equal(2, (int)search["data"]["total"]);
            // The first row is expected to be the woman registered first.
            JObject row = (JObject)search["data"]["rows"][0];
            Assert.Equal("郑丽华", (string)row["xm"]);
            Assert.Equal("五山街道", (string)row["groupname"]);
            // Expected age is current year minus 1980, less one before 20 May. A run in the 45th
            // year after 1980 but before 20 May gives 44.
            Assert.Equal(System.DateTime.Now.Year - 1980 - (System.DateTime.Now < new System.DateTime(System.DateTime.Now.Year, 5, 20) ? 1 : 0), (int)row["nl"]);
            Assert.Equal("", (string)row["url"]);
            // Searching by value with a screening number returns exactly that one registration.
            Assert.Equal(1, (int)Dj("lascDjSearch", "value=" + (string)b["scbh"])["data"]["total"]);

            JObject hs = (JObject)Dj("lascDjSearch", "type=hsgzz", "xm=郑丽")["data"];
            // While setting 21216 is off, the nurse workbench (hsgzz) returns no HIS registered
            // patients.
            Assert.Empty((JArray)hs["ghList"]);

            // 叫号工作站：进度为空以外的记录；挂号对接开启时带出 HIS 挂号病人（年龄在范围内，医生站只看本人）
            Assert.Equal("数据提交成功", (string)Dj("lascBsSave", "djid=" + (string)a["djid"], "xwrid=ry001", "xwdwid=dw001")["message"]);
            Assert.Equal("数据提交成功", (string)Dj("lascBsSave", "djid=" + (string)b["djid"], "xwrid=ry001", "xwdwid=dw001")["message"]);
            // Setting 21216 to True turns on HIS registration docking. It is reset in finally.
            f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='True' where csdm='21216'");
            // p01 carries the first woman's id number as contactid. p02 has no id number and a
            // 1990 birthday. p03 has a 2010 birthday. p01 and p03 have one doctor name, p02
            // another.
            f.Scalar("insert into lasc_fn.his_patient (patientid,registerid,number,name,xh,contactid,birtday,phonenumber,registertime,doctorname,departmentsname) values "
                + "('p01','g01','k01','郑丽华','1','440106198005200101','1980-05-20','13900000000',now(),'张敏','妇女保健科'),"
                + "('p02','g02','k02','郑丽娟','2','','1990-01-01','13900000001',now(),'王丽','妇女保健科'),"
                + "('p03','g03','k03','郑丽君','3','','2010-01-01','13900000002',now(),'张敏','妇女保健科')");
            try
            {
                hs = (JObject)Dj("lascDjSearch", "type=hsgzz", "xm=郑丽")["data"];
                Assert.Equal(2, ((JArray)hs["dscList"]).Count);
                Assert.Equal(2, (int)hs["dscList"][1]["xh"]);
                // p03 is left out by its birthday. p01 is linked to the first woman's registration
                // through the id number, so it carries her screening number.
                Assert.Equal(new[] { "p01", "p02" }, hs["ghList"].Select(x => (string)x["patientid"]).ToArray());
                Assert.Equal((string)a["scbh"], (string)hs["ghList"][0]["scbh"]);

                JObject ys = (JObject)Dj("lascDjSearch", "type=ysgzz", "xm=郑丽")["data"];
                // The doctor workbench (ysgzz) keeps only p01; p03 shares its doctor name but is
                // already excluded by age.
                Assert.Equal(new[] { "p01" }, ys["ghList"].Select(x => (string)x["patientid"]).ToArray());
                JObject r = (JObject)ys["dscList"][0];
                // A workbench row carries per-examination flags and an image list for the
                // registration.
                Assert.True((bool)r["rxa_cc"] && (bool)r["rxa_mb"] && !(bool)r["gja_xb"] && !(bool)r["gja_bl"]);
                Assert.Empty((JArray)r["imgList"]);

                // 从挂号病人登记：写入扩展行，挂号列表按 patientid 带出其登记
                JObject c = f.Register("郑丽娟", "440106199001010024", "csrq=1990-01-01T00:00:00.000Z", "patientid=p02", "ghid=g02", "bz=门诊挂号");
                // Registering with patientid and ghid writes a row to sj_lasc_scdj_extend, keyed
                // by djid and patientid.
                Assert.Equal("g02", (string)f.Scalar("select ghid from lasc_fn.sj_lasc_scdj_extend where djid='" + (string)c["djid"] + "' and patientid='p02'"));
                hs = (JObject)Dj("lascDjSearch", "type=hsgzz", "xm=郑丽")["data"];
                // The HIS row for p02 now carries the new registration's screening number, found
                // through the extension row.
                Assert.Equal((string)c["scbh"], (string)hs["ghList"][1]["scbh"]);
            }
            finally
            {
                // Turns HIS docking back off so later searches see empty ghList again.
                f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='False' where csdm='21216'");
            }
        }

        [Fact]
        public void LascDdjSearchListsWomenWithoutARegistration()
        {
            JObject a = f.Register("吴桂芳", "440106198005200144");
            JObject b = f.Register("吴桂兰", "440106198005200160");
            // Deleting the first woman's registration leaves her personal record without any
            // registration.
            Assert.Equal("数据删除完成", (string)Dj("lascDelete", "djid=" + (string)a["djid"])["message"]);
            JArray rows = (JArray)Dj("lascDdjSearch")["data"]["rows"];
            // Only the deleted woman's record appears, with a null djid. The second woman still
            // has a registration and is not listed.
            JToken row = rows.Single(x => ((string)x["xm"]).StartsWith("吴桂"));
            Assert.Equal("吴桂芳", (string)row["xm"]);
            Assert.Equal(JTokenType.Null, row["djid"].Type);
        }

        [Fact]
        public void LascDjInitLoadMsgBySfzAndLascDelete()
        {
            // jhnl is stored and returned by lascDjInit. The age nl comes back as text ending in
            // the age unit.
            JObject a = f.Register("周美玲", "440106198005200187", "jhnl=22");
            JObject init = (JObject)Dj("lascDjInit", "djid=" + (string)a["djid"])["data"];
            Assert.Equal("周美玲", (string)init["xm"]);
            Assert.Equal((string)a["scbh"], (string)init["scbh"]);
            Assert.Equal(22, (int)init["jhnl"]);
            Assert.EndsWith("岁", (string)init["nl"]);
            // Without a djid, init returns a blank form. It echoes the supplied name, defaults
            // sclx to area survey, and gives the current-address ancestor area ids as a
            // comma-separated chain.
            JObject empty = Dj("lascDjInit", "xm=新妇女");
            Assert.Equal("数据读取成功", (string)empty["message"]);
            Assert.Equal("新妇女", (string)empty["data"]["xm"]);
            Assert.Equal("地区普查", (string)empty["data"]["sclx"]);
            Assert.Equal("440000,440100,440106", (string)empty["data"]["jtzz_arrdqid"]);

            JObject found = Dj("loadMsgBySfz", "sfz_hm=440106198005200187");
            // loadMsgBySfz reports "1" with the registration when the id number matches and "0"
            // when none does.
            Assert.Equal("1", (string)found["message"]);
            Assert.Equal((string)a["djid"], (string)found["data"]["djid"]);
            Assert.Equal("0", (string)Dj("loadMsgBySfz", "sfz_hm=440106198005209999")["message"]);

            // Only the registering operator may delete; czy002 is refused. A second delete by
            // czy001 finds nothing to remove.
            Assert.Equal("非登记人不能删除", (string)f.CallAs("czy002", "sj_lasc_scdj", "lascDelete", "djid=" + (string)a["djid"])["message"]);
            Assert.Equal("数据删除完成", (string)Dj("lascDelete", "djid=" + (string)a["djid"])["message"]);
            Assert.Equal("没有找到对应的数据", (string)Dj("lascDelete", "djid=" + (string)a["djid"])["message"]);
        }

        [Fact]
        public void LascGroupSaveAndListAndAGroupRegistration()
        {
            // A save without groupid creates a new group typed as group examination.
            JObject g = (JObject)Dj("lascGroupSave", "groupname=华南理工大学教职工")["data"];
            Assert.Equal("团体体检", (string)g["groupType"]);
            JArray list = (JArray)Dj("lascGroupList", "groupType=团体体检")["data"];
            Assert.Contains(list, x => (string)x["groupid"] == (string)g["groupid"] && (string)x["groupname"] == "华南理工大学教职工");

            JObject scdj = f.Register("孙雅琴", "440106198005200209", "sclx=团体体检", "groupid=" + (string)g["groupid"]);
            Assert.Equal((string)g["groupid"], (string)scdj["groupid"]);
            // Renaming by groupid is visible in search at once, since the row's groupname follows
            // the group.
            Assert.Equal("数据提交成功", (string)Dj("lascGroupSave", "groupid=" + (string)g["groupid"], "groupname=华南理工大学教工")["message"]);
            Assert.Equal("华南理工大学教工", (string)Dj("lascDjSearch", "sfz_hm=440106198005200209")["data"]["rows"][0]["groupname"]);

            // An empty group name is refused, and so is a new group whose name already exists.
            Assert.Equal("团体名称不能为空", (string)Dj("lascGroupSave", "groupname=")["message"]);
            Assert.Equal("华南理工大学教工已存在,请修订团体名称", (string)Dj("lascGroupSave", "groupname=华南理工大学教工")["message"]);
        }

        [Fact]
        public void LascGzrSignGzsPrintAndLascPrint()
        {
            JObject a = f.Register("钱淑贞", "440106198005200225");
            // Signing the informed consent sets gzs to 1. An unknown djid yields the
            // record-not-found message.
            Assert.Equal("数据提交成功", (string)Dj("lascGzrSign", "djid=" + (string)a["djid"])["message"]);
            Assert.Equal(1, System.Convert.ToInt32(f.Scalar("select gzs from lasc_fn.sj_lasc_scdj where djid='" + (string)a["djid"] + "'")));
            Assert.Equal("没有找到档案信息", (string)Dj("lascGzrSign", "djid=none")["message"]);

            JObject gzs = Dj("lascGzsPrint", "djid=" + (string)a["djid"]);
            Assert.Equal("数据读取完成", (string)gzs["message"]);
            Assert.Equal("钱淑贞", (string)gzs["data"]["xm"]);
            // The consent print derives the age band 35-60 and the county name from the
            // registration.
            Assert.Equal("35-60", (string)gzs["data"]["nljd"]);
            Assert.Equal("天河区", (string)gzs["data"]["dqmc"]);
            // Operator czy002 gets the same area name, so the name comes from the registration,
            // not from the caller.
            Assert.Equal("天河区", (string)f.CallAs("czy002", "sj_lasc_scdj", "lascGzsPrint", "djid=" + (string)a["djid"])["data"]["dqmc"]);
            Assert.Equal("请先登记筛查对象信息", (string)Dj("lascGzsPrint", "djid=none")["message"]);

            // Each requested type becomes a key under data. lasc_zjk comes back null for this
            // registration, and the trailing comma causes no failure.
            JObject print = Dj("lascPrint", "types=lasc_gzs,lasc_gja_hpv_gzs,lasc_zjk,", "djid=" + (string)a["djid"]);
            Assert.Equal("数据读取成功", (string)print["message"]);
            Assert.Equal((string)a["scbh"], (string)print["data"]["lasc_gzs"]["scbh"]);
            Assert.Equal("钱淑贞", (string)print["data"]["lasc_gja_hpv_gzs"]["xm"]);
            Assert.Equal("张敏", (string)print["data"]["lasc_gja_hpv_gzs"]["gzr"]);
            Assert.Null(print["data"]["lasc_zjk"]);
            Assert.Equal("没有找到对应的档案信息", (string)Dj("lascPrint", "types=lasc_gzs", "djid=none")["message"]);
        }

        [Fact]
        public void LascBsInitSaveAndDelete()
        {
            JObject a = f.Register("冯玉梅", "440106198005200241");
            string djid = "djid=" + (string)a["djid"];
            JObject init = (JObject)Dj("lascBsInit", djid)["data"];
            // A fresh history form carries defaults (yjs_cc 13, not using contraception) and ry001
            // as interviewer.
            Assert.Equal(13, (int)init["yjs_cc"]);
            Assert.Equal("未避孕", (string)init["bs_gja_byff"]);
            Assert.Equal("ry001", (string)init["xwrid"]);

            // An empty interviewer is refused, and so is an unknown unit id, before anything is
            // stored.
            Assert.Equal("询问人不能为空", (string)Dj("lascBsSave", djid, "xwrid=", "xwdwid=dw001")["message"]);
            Assert.Equal("询问单位不能为空", (string)Dj("lascBsSave", djid, "xwrid=ry001", "xwdwid=none")["message"]);
            Assert.Equal("数据提交成功", (string)Dj("lascBsSave", djid, "xwrid=ry001", "xwdwid=dw001", "bs_gja_byff=避孕套", "yjs_jq=6")["message"]);
            init = (JObject)Dj("lascBsInit", djid)["data"];
            Assert.Equal("避孕套", (string)init["bs_gja_byff"]);
            Assert.Equal("6", (string)init["yjs_jq"]);
            Assert.Equal("张敏", (string)init["xwr"]);
            // Saving a history sets the registration's lasc_process to the history stage.
            Assert.Equal("病史登记", (string)f.Scalar("select lasc_process from lasc_fn.sj_lasc_scdj where " + djid.Replace("=", "='") + "'"));
            Assert.Equal("没有找到登记信息", (string)Dj("lascBsSave", "djid=none")["message"]);
            Assert.Equal("还没登记个人信息", (string)Dj("lascBsInit", "djid=none")["message"]);

            // Only the interviewer may delete. After one delete, another finds no history, and an
            // unknown djid finds no registration.
            Assert.Equal("非询问人不能删除", (string)f.CallAs("czy002", "sj_lasc_scdj", "lascBsDelete", djid)["message"]);
            Assert.Equal("数据删除成功", (string)Dj("lascBsDelete", djid)["message"]);
            Assert.Equal("没有对应的病史信息", (string)Dj("lascBsDelete", djid)["message"]);
            Assert.Equal("没有找到对应的登记信息", (string)Dj("lascBsDelete", "djid=none")["message"]);

            JObject jj = f.Register("冯玉兰", "440106198005200268", "lasc_process=拒绝");
            // A registration saved with lasc_process 拒绝 (refused) cannot have a history.
            Assert.Equal("拒检档案不需要维护病史", (string)Dj("lascBsSave", "djid=" + (string)jj["djid"], "xwrid=ry001", "xwdwid=dw001")["message"]);
        }

        [Fact]
        public void LascJzjlMakesOneVisitRecordPerRegistration()
        {
            JObject a = f.Register("褚秀兰", "440106198005200284");
            JObject b = f.Register("褚秀梅", "440106198005200306");
            // Counts visit records whose source table is sj_lasc_scdj and whose daid is one of the
            // two registrations.
            string sql = "select count(*) from lasc_fn.sj_fybj_jzjl where dyb='sj_lasc_scdj' and daid in ('" + (string)a["djid"] + "','" + (string)b["djid"] + "')";
            // The djid list starts with an empty entry and still yields one record per
            // registration.
            Assert.Equal("就诊信息生成完成", (string)Dj("lascJzjl", "djid=," + (string)a["djid"] + "," + (string)b["djid"])["message"]);
            Assert.Equal(2, System.Convert.ToInt32(f.Scalar(sql)));
            Assert.Equal("就诊信息生成完成", (string)Dj("lascJzjl", "djid=" + (string)a["djid"])["message"]);
            // Calling again for an already covered registration adds no second record.
            Assert.Equal(2, System.Convert.ToInt32(f.Scalar(sql)));
            // The visit record stores the doctor's name.
            Assert.Equal("张敏", (string)f.Scalar("select ys from lasc_fn.sj_fybj_jzjl where daid='" + (string)b["djid"] + "'"));
        }
    }
}
