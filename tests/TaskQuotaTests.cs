/*
 * Exercises the dm_lasc_rws actions through the shared lasc fixture: each test calls an action
 * with key=value arguments, checks statusCode, message or data in the returned JSON, then reads
 * the tables directly through Scalar to confirm what was or was not stored. NewTask is the common
 * setup: it saves a task for 2026 and returns its generated rwid, which later calls use to address
 * that task. Each test uses its own task names, so the lookups by name in the shared database find
 * a single row.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLasc.Tests
{
    /// <summary>
    /// 任务数设置：dm_lasc_rws 的 rwsTree、rwsSave、rwsGrid、rwsMxSave
    /// </summary>
    [Collection("lasc")]
    public class TaskQuotaTests
    {
        private readonly LascFixture f;

        public TaskQuotaTests(LascFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Asserts that the save succeeded before looking up rwid by rwmc, so a failed save stops
        /// the test here. The zxsd value gives the start and end of the period.
        /// </summary>
        private string NewTask(string rwmc, string rwzs, string xzjb)
        {
            JObject r = f.Call("dm_lasc_rws", "rwsSave", "nf=2026", "rwmc=" + rwmc, "zxsd=2026-01-01T00:00:00.000Z,2026-12-31T00:00:00.000Z", "rwzs=" + rwzs, "rw_pq_xzjb=" + xzjb);
            Assert.Equal("数据提交成功", (string)r["message"]);
            return (string)f.Scalar("select rwid from lasc_dm.dm_xtgl_lasc_rws where rwmc='" + rwmc + "'");
        }

        [Fact]
        public void RwsSaveCreatesTaskThatRwsTreeListsUnderItsName()
        {
            string rwid = NewTask("宫颈癌筛查任务", "100", "");
            JObject r = f.Call("dm_lasc_rws", "rwsTree");
            Assert.Equal("200", (string)r["statusCode"]);
            JObject node = r["data"].Cast<JObject>().Single(n => (string)n["title"] == "宫颈癌筛查任务");
            JObject leaf = (JObject)node["children"].Single();
            Assert.Equal(rwid, (string)leaf["key"]);
            Assert.Equal(true, (bool)leaf["isLeaf"]);
            // The leaf title is the year nf followed by the name: "2026" + "宫颈癌筛查任务".
            Assert.Equal("2026宫颈癌筛查任务", (string)leaf["title"]);
            Assert.Equal(100, (long)leaf["rwzs"]);
            // The end comes from the second zxsd value. It is taken as UTC before the date is
            // compared, so the local time zone of the parsed DateTime cannot move it to another
            // day.
            Assert.Equal(new DateTime(2026, 12, 31), ((DateTime)leaf["rw_jssj"]).ToUniversalTime().Date);
        }

        [Fact]
        public void ChangingTheLevelFillsTheAreaRowsThatRwsGridLists()
        {
            string rwid = NewTask("乳腺癌筛查任务", "100", "5");
            // Saving with an existing rwid updates the level from 5 to 6. The grid then lists the
            // area rows at that level, and the stored level name becomes 村级.
            Assert.Equal("数据提交成功", (string)f.Call("dm_lasc_rws", "rwsSave", "rwid=" + rwid, "rw_pq_xzjb=6")["message"]);
            JObject r = f.Call("dm_lasc_rws", "rwsGrid", "rwid=" + rwid);
            Assert.Equal("200", (string)r["statusCode"]);
            Assert.Equal(new[] { "华工社区", "茶山社区", "石牌村" }, r["data"]["rows"].Select(x => (string)x["dqmc"]).ToArray());
            Assert.Equal("村级", (string)f.Scalar("select rw_pq_xzjbmc from lasc_dm.dm_xtgl_lasc_rws where rwid='" + rwid + "'"));
        }

        [Fact]
        public void RwsMxSaveSetsAreaQuotaWithinTheTotal()
        {
            string rwid = NewTask("两癌地区任务", "100", "6");
            JObject r = f.Call("dm_lasc_rws", "rwsMxSave", "rwid=" + rwid, "dqid=440106001001", "rws=60");
            Assert.Equal("数据提交成功", (string)r["message"]);
            Assert.Equal(60, (int)r["data"]["rows"].Single(x => (string)x["dqid"] == "440106001001")["rws"]);

            // 70 replaces the earlier 60 instead of adding to it, since Single() finds one row.
            // The next call asks for 70 + 40 = 110 against a total of 100 and is refused.
            r = f.Call("dm_lasc_rws", "rwsMxSave", "rwid=" + rwid, "dqid=440106001001", "rws=70");
            Assert.Equal("数据提交成功", (string)r["message"]);
            Assert.Equal(70, (int)r["data"]["rows"].Single()["rws"]);
            Assert.Equal("片区任务数汇总大于总任务数", (string)f.Call("dm_lasc_rws", "rwsMxSave", "rwid=" + rwid, "dqid=440106001002", "rws=40")["message"]);
            // 单个地区超过总数时，汇总检查的信息覆盖“地区任务数不能大于总任务数”
            Assert.Equal("片区任务数汇总大于总任务数", (string)f.Call("dm_lasc_rws", "rwsMxSave", "rwid=" + rwid, "dqid=440106002001", "rws=101")["message"]);
            // A refused save leaves no detail row behind.
            Assert.Null(f.Scalar("select rws from lasc_dm.dm_xtgl_lasc_rws_mx where rwid='" + rwid + "' and dqid='440106002001'"));
            Assert.Equal("没有找到对应的任务计划", (string)f.Call("dm_lasc_rws", "rwsMxSave", "rwid=none", "dqid=440106001002", "rws=1")["message"]);
        }

        [Fact]
        public void RwsSaveRefusesZeroTotalAndDuplicateName()
        {
            Assert.Equal("任务数必须大于0", (string)f.Call("dm_lasc_rws", "rwsSave", "nf=2026", "rwmc=空任务", "rwzs=0")["message"]);
            NewTask("重复任务", "10", "");
            JObject r = f.Call("dm_lasc_rws", "rwsSave", "nf=2026", "rwmc=重复任务", "rwzs=20");
            Assert.Equal("400", (string)r["statusCode"]);
            Assert.Equal("今年已待完成任务存在", (string)r["message"]);
        }

        [Fact]
        public void OperatorWithoutTheRightIsRefused()
        {
            JObject r = f.CallAs("czy003", "dm_lasc_rws", "rwsSave", "nf=2026", "rwmc=无权任务", "rwzs=5");
            Assert.Equal("400", (string)r["statusCode"]);
            Assert.Equal("没有新增权限", (string)r["message"]);
            // The refusal writes nothing, so no task with this name exists.
            Assert.Null(f.Scalar("select rwid from lasc_dm.dm_xtgl_lasc_rws where rwmc='无权任务'"));
        }
    }
}
