/*
 * Integration tests for the breast screening functions of sj_lasc_rxa, run through the shared
 * LascFixture in collection "lasc" with helpers from CervicalTests. Each test registers its own
 * person with a distinct number. It then calls rxaInit, rxaSave and rxaDelete for the forms rx_cz,
 * rx_cc, rx_mb and rx_zd. It checks the returned messages, the progress text and completion flags
 * in sj_lasc_scdj, and side tables read straight by SQL. One test turns system settings on and
 * always turns them back off.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppLasc.Tests.CervicalTests;

namespace AppLasc.Tests
{
    /// <summary>
    /// 乳腺癌筛查结果：sj_lasc_rxa（触诊、彩超、钼靶、诊断）
    /// </summary>
    [Collection("lasc")]
    public class BreastTests
    {
        private readonly LascFixture f;

        public BreastTests(LascFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// The field list always starts with djid and type, followed by any extra "name=value"
        /// pairs.
        /// </summary>
        private JObject Rxa(string fun, string djid, string type, params string[] fields)
        {
            return f.Call("sj_lasc_rxa", fun, Concat(new[] { "djid=" + djid, "type=" + type }, fields));
        }

        /// <summary>
        /// 完整的乳腺诊断字段，overrides 按名替换
        /// </summary>
        private JObject Zd(string czyid, string djid, params string[] overrides)
        {
            string[] fields = { "bljc=已做", "bljcdwid=dw001", "blzdrid=ry001", "bljcrq=" + Day(-1), "zdjl=乳腺增生", "ctnm=未获得", "ptnm=未获得",
                "zdjgid=dw001", "zdrid=ry001", "zdrq=" + Day(-1), "zfqk=已随访", "zlqk=不需要" };
            // An override replaces the default with the same name. For example, "zdjl=" empties
            // 乳腺增生. An override whose name is not among the defaults is dropped.
            fields = fields.Select(x => overrides.FirstOrDefault(o => o.Split('=')[0] == x.Split('=')[0]) ?? x).ToArray();
            // Saves as the given operator, so refusal cases can use other operators.
            return f.CallAs(czyid, "sj_lasc_rxa", "rxaSave", Concat(new[] { "djid=" + djid, "type=rx_zd" }, fields));
        }

        private string Scdj(string djid, string col)
        {
            // djid is put straight into the SQL text; it comes from Reg, not from test data.
            return Convert.ToString(f.Scalar("select " + col + " from lasc_fn.sj_lasc_scdj where djid='" + djid + "'"));
        }

        /// <summary>
        /// Each row gives the registration number, the form type, the expected progress mark, one
        /// field and value to read back, and the person field to set.
        /// </summary>
        [Theory]
        [InlineData("21", "rx_cz", "[乳腺触诊]", "l_zk", "有", "jcysid=ry001")]
        [InlineData("22", "rx_cc", "[乳腺彩超]", "jcjg", "异常", "jcysid=ry001")]
        [InlineData("23", "rx_mb", "[乳腺X钼靶]", "l_fl", "4A类", "bgrid=ry001")]
        public void RxaFormSavesMarksProgressReadsBackAndDeletes(string no, string type, string mark, string field, string value, string person)
        {
            string djid = Reg(f, no);
            // Before any save, the form reports no data.
            Assert.False((bool)Is("数据读取成功", Rxa("rxaInit", djid, type))["data"]["dataStatu"]);
            // 再次保存不重复记进度
            for (int i = 0; i < 2; i++)
            {
                Is("数据提交成功", Rxa("rxaSave", djid, type, field + "=" + value, person, "jcrq=" + Day(-1)));
            }
            Assert.Equal(mark, Scdj(djid, "lasc_process"));
            JObject d = (JObject)Rxa("rxaInit", djid, type)["data"];
            Assert.True((bool)d["dataStatu"]);
            Assert.Equal(value, (string)d[field]);
            // rx_mb keeps its person as bgr, and the other forms keep theirs as jcys.
            Assert.Equal("张敏", (string)(d["jcys"] ?? d["bgr"]));
            if (type == "rx_cz")
            {
                // 触诊同时建立两癌筛查的就诊记录
                Assert.Equal(1L, Convert.ToInt64(f.Scalar("select count(*) from lasc_fn.sj_fybj_jzjl where daid='" + djid + "'")));
                // The rx_cc form reads back the l_zk value saved with rx_cz.
                Assert.Equal("有", (string)Rxa("rxaInit", djid, "rx_cc")["data"]["l_zk"]);
            }
            Is("数据删除成功", Rxa("rxaDelete", djid, type));
            // After the delete, the form is empty again.
            Assert.False((bool)Rxa("rxaInit", djid, type)["data"]["dataStatu"]);
        }

        [Fact]
        public void RxZdCompletesTheBreastPartAfterTheCervicalOneAndSendsTheMessage()
        {
            string djid = Reg(f, "24");
            Is("数据提交成功", Rxa("rxaSave", djid, "rx_cz", "jcysid=ry001"));
            Is("数据提交成功", f.Call("sj_lasc_gja", "gjaSave", "djid=" + djid, "type=gja_zd", "zdjl=未见异常"));
            // The cervical diagnosis adds its completion mark after the palpation mark.
            Assert.Equal("[乳腺触诊][宫颈癌筛查完毕]", Scdj(djid, "lasc_process"));
            Assert.False((bool)Rxa("rxaInit", djid, "rx_zd")["data"]["dataStatu"]);
            // 没有诊断结论也未失访：不完结
            Is("数据提交成功", Zd("czy001", djid, "bljc=未做", "zdjl="));
            // The save succeeds, but the completion flag stays 0 and the progress text is
            // unchanged.
            Assert.Equal("0,[乳腺触诊][宫颈癌筛查完毕]", Scdj(djid, "concat(lasc_rxa_finish,',',lasc_process)"));

            Is("数据提交成功", Zd("czy001", djid));
            JObject d = (JObject)Rxa("rxaInit", djid, "rx_zd")["data"];
            Assert.True((bool)d["dataStatu"]);
            Assert.Equal("乳腺增生|天河区妇幼保健院|张敏", string.Join("|", d["zdjl"], d["bljcdwmc"], d["zdr"]));
            // A full diagnosis replaces the breast marks with the breast completion mark and puts
            // it first.
            Assert.Equal("[乳腺癌筛查完毕][宫颈癌筛查完毕]", Scdj(djid, "lasc_process"));
            Assert.Equal("1,1", Scdj(djid, "concat(lasc,',',lasc_rxa_finish)"));
            // Completion also logs a message to the registered phone number and writes a follow-up
            // record.
            Assert.Equal("13900000000", Convert.ToString(f.Scalar("select sjhm from lasc_fn.ifs_message where djid='" + djid + "'")));
            Assert.Equal("复诊,已随访", Convert.ToString(f.Scalar("select concat(sffs,',',sfqk) from lasc_fn.sj_lasc_sfdj where djid='" + djid + "'")));

            Is("数据删除成功", Rxa("rxaDelete", djid, "rx_zd"));
            Assert.False((bool)Rxa("rxaInit", djid, "rx_zd")["data"]["dataStatu"]);
            // 删除诊断：不再完结，进度回到宫颈癌完毕与最后的乳腺检查
            Assert.Equal("0,0,[宫颈癌筛查完毕][乳腺触诊]", Scdj(djid, "concat(lasc,',',lasc_rxa_finish,',',lasc_process)"));
        }

        [Fact]
        public void RxCcAndMbNumberExamsWhenSet()
        {
            // The expected number prefix: for example, "212" followed by today's yyMMdd.
            string code = "212" + DateTime.Now.ToString("yyMMdd");
            string a = Reg(f, "25"), b = Reg(f, "26");
            // Settings 21208 and 21209 turn numbering on. finally turns them off again even if a
            // save fails, so other tests in the shared database see them off.
            f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='True' where csdm in ('21208','21209')");
            try
            {
                foreach (string djid in new[] { a, b })
                {
                    Is("数据提交成功", Rxa("rxaSave", djid, "rx_cc"));
                    Is("数据提交成功", Rxa("rxaSave", djid, "rx_mb"));
                }
            }
            finally
            {
                f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='False' where csdm in ('21208','21209')");
            }
            foreach (string[] t in new[] { new[] { "rx_cc", "bcdh" }, new[] { "rx_mb", "jcdh" } })
            {
                // Each type has its own sequence: b was saved right after a for that type, so its
                // number is a's plus one.
                long first = Convert.ToInt64((string)Rxa("rxaInit", a, t[0])["data"][t[1]]);
                Assert.StartsWith(code, first.ToString());
                Assert.Equal(first + 1, Convert.ToInt64((string)Rxa("rxaInit", b, t[0])["data"][t[1]]));
            }
        }

        [Fact]
        public void RxaRefusals()
        {
            // An unknown djid is refused by all three functions.
            Is("没有找到登记的个人信息", Rxa("rxaInit", "none", "rx_cz"));
            Is("请先建立个人信息", Rxa("rxaSave", "none", "rx_cz"));
            Is("请先建立个人信息", Rxa("rxaDelete", "none", "rx_cz"));
            string djid = Reg(f, "27");
            // czy003 lacks the "permit" right, which AppCheckOperator reports as 没有提交权限.
            Is("没有提交权限", f.CallAs("czy003", "sj_lasc_rxa", "rxaSave", "djid=" + djid, "type=rx_cz"));
            Is("检查日期不能大于当前日期", Rxa("rxaSave", djid, "rx_cz", "jcrq=" + Day(2)));
            Is("检查日期不能大于当前日期", Rxa("rxaSave", djid, "rx_mb", "bgrq=" + Day(2)));
            Is("没有需要删除的数据", Rxa("rxaDelete", djid, "rx_cc"));
            // Each pair is an expected message and one override that breaks the otherwise valid
            // diagnosis.
            string[][] zd = {
                new[] { "病理检查机构不能为空", "bljcdwid=" }, new[] { "病理报告人不能为空", "blzdrid=" },
                new[] { "病理检查日期不能为空", "bljcrq=" }, new[] { "病理检查日期不能大于当前日期", "bljcrq=" + Day(2) },
                new[] { "诊断不能为空", "zdjl=" }, new[] { "cTNM分期不能为空", "ctnm=分期" }, new[] { "pTNM分期不能为空", "ptnm=分期" },
                new[] { "病理诊断机构不能为空", "zdjgid=" }, new[] { "诊断人不能为空", "zdrid=" },
                new[] { "病理诊断日期不能为空", "zdrq=" }, new[] { "病理诊断日期不能大于当前日期", "zdrq=" + Day(2) } };
            foreach (string[] c in zd)
            {
                Is(c[0], Zd("czy001", djid, c[1]));
            }

            // The check is saved with another person as examiner, so the default operator cannot
            // delete it.
            Is("数据提交成功", Rxa("rxaSave", djid, "rx_cz", "jcysid=ry003"));
            Is("非检查人不能删除", Rxa("rxaDelete", djid, "rx_cz"));
            // czy002 belongs to another unit.
            Is("非本单位数据不能提交", f.CallAs("czy002", "sj_lasc_rxa", "rxaSave", "djid=" + djid, "type=rx_cz"));
            Is("数据提交成功", Rxa("rxaSave", djid, "rx_mb", "bgrid=ry003"));
            Is("非报告人不能删除", Rxa("rxaDelete", djid, "rx_mb"));
            Is("数据提交成功", Zd("czy001", djid, "zdrid=ry003"));
            Is("非诊断人不能删除", Rxa("rxaDelete", djid, "rx_zd"));
            Is("非本单位数据不能提交", Zd("czy002", djid));

            // 触诊日期早于编辑天数（21212）且乳腺癌已完结：锁定；宫颈癌未完结时只记乳腺筛查完毕
            string old = Reg(f, "28");
            // Ten days back is older than the edit window set by 21212.
            Is("数据提交成功", Rxa("rxaSave", old, "rx_cz", "jcrq=" + Day(-10)));
            Is("数据提交成功", Zd("czy001", old));
            Assert.Equal("[乳腺触诊][乳腺筛查完毕]", Scdj(old, "lasc_process"));
            // The cervical part is not finished, so lasc stays False and only the breast
            // completion mark is added.
            Assert.Equal("False", Scdj(old, "lasc"));
            Is("已完结数据不能操作", Rxa("rxaSave", old, "rx_cz"));
            Is("已完结数据不能删除", Rxa("rxaDelete", old, "rx_zd"));
        }
    }
}
