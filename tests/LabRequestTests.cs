/*
 * Covers the lab request jobs on sj_lasc_scdj. lascSqdInit builds a form from the unit's template,
 * lascSqdSave stores the form the client sends back, lascSqdPrint returns the saved form with
 * personal details, and lascLisDataLoad copies LIS results into the registration's visit record.
 * SaveNew chains init, save and print in that order, because print refuses until a form is saved.
 * Results are checked in the reply and by direct SQL on the form, detail, barcode and result
 * tables.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLasc.Tests
{
    /// <summary>
    /// 检验申请单：sj_lasc_scdj 的 lascSqdInit、lascSqdSave、lascSqdPrint、lascLisDataLoad
    /// </summary>
    [Collection("lasc")]
    public class LabRequestTests
    {
        private readonly LascFixture f;

        public LabRequestTests(LascFixture fixture)
        {
            f = fixture;
        }

        private JObject Sqd(string fun, string djid, params string[] fields)
        {
            // djid always leads the fields, so the job gets the registration first.
            return f.Call("sj_lasc_scdj", fun, new[] { "djid=" + djid }.Concat(fields).ToArray());
        }

        /// <summary>
        /// 按初始化的申请单（模板项目）保存，返回打印的申请单
        /// </summary>
        private JObject SaveNew(string djid)
        {
            // The init object goes back unchanged, so the saved items are the template's.
            JObject init = (JObject)Sqd("lascSqdInit", djid)["data"];
            // sqdData is always sent as a one-element JSON array holding the form.
            Assert.Equal("数据提交成功", (string)Sqd("lascSqdSave", djid, "sqdData=" + new JArray(init).ToString(Formatting.None))["message"]);
            return (JObject)Sqd("lascSqdPrint", djid)["data"];
        }

        private void Setting21215(string csz)
        {
            // Writes the setting straight to the table. Callers restore "False" in finally because
            // all tests share the database.
            f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='" + csz + "' where csdm='21215'");
        }

        [Fact]
        public void LascSqdInitGivesANewFormWithTheTemplateItems()
        {
            string djid = (string)f.Register("林淑珍", "440106198005200701")["djid"];
            JObject r = Sqd("lascSqdInit", djid);
            Assert.Equal("200", (string)r["statusCode"]);
            JObject sqd = (JObject)r["data"];
            // add true marks a form that has not been saved yet.
            Assert.True((bool)sqd["add"]);
            Assert.Equal("两癌筛查检验申请单", (string)sqd["sqdmc"]);
            Assert.Equal("初筛", (string)sqd["sqdlx"]);
            // The template items appear in this order.
            Assert.Equal(new[] { "HPV检测", "宫颈液基薄层细胞学检查", "白带常规" }, sqd["mxList"].Select(x => (string)x["xmmc"]).ToArray());
            Assert.Null(sqd["groupNumber"]);
            // Init alone writes no form row.
            Assert.Null(f.Scalar("select sqdh from lasc_fn.sj_fybj_sqd where dybid='" + djid + "'"));
        }

        [Fact]
        public void LascSqdSaveStoresTheFormThatInitThenReturns()
        {
            string djid = (string)f.Register("郑美华", "440106198005200702")["djid"];
            JObject init = (JObject)Sqd("lascSqdInit", djid)["data"];
            // Removes the TCT item before saving, so the stored items follow the client's list and
            // not the template.
            init["mxList"] = new JArray(init["mxList"].Where(x => (string)x["xmdm"] != "TCT"));
            JObject r = Sqd("lascSqdSave", djid, "sqdData=" + new JArray(init).ToString(Formatting.None));
            Assert.Equal("200", (string)r["statusCode"]);
            Assert.Equal("数据提交成功", (string)r["message"]);

            JObject sqd = (JObject)Sqd("lascSqdInit", djid)["data"];
            // Once saved, init returns the stored form with add false and only the kept items.
            Assert.False((bool)sqd["add"]);
            Assert.Equal(new[] { "HPV检测", "白带常规" }, sqd["mxList"].Select(x => (string)x["xmmc"]).ToArray());
            // 再次保存改写明细，不另建申请单；另一类型是另一张申请单
            sqd["mxList"] = new JArray(sqd["mxList"].Take(1));
            Sqd("lascSqdSave", djid, "sqdData=" + new JArray(sqd).ToString(Formatting.None));
            // There is still one form for the registration and only one live detail row, so the
            // removed items no longer have zt=0.
            Assert.Equal(1L, f.Scalar("select count(*) from lasc_fn.sj_fybj_sqd where dybid='" + djid + "'"));
            Assert.Equal(1L, f.Scalar("select count(*) from lasc_fn.sj_fybj_sqdmx where sqdh='" + (string)sqd["sqdh"] + "' and zt=0"));
            // Asking for type 复查 gives a new form (add true) because only the 初筛 form exists.
            Assert.True((bool)Sqd("lascSqdInit", djid, "sqdlx=复查")["data"]["add"]);
        }

        [Fact]
        public void LascSqdPrintGivesTheSavedFormWithNameAndAge()
        {
            string djid = (string)f.Register("钱玉兰", "440106198005200703")["djid"];
            // Print before any save is refused with a message rather than an empty form.
            Assert.Equal("请先保存申请单", (string)Sqd("lascSqdPrint", djid)["message"]);
            JObject sqd = SaveNew(djid);
            Assert.Equal("钱玉兰", (string)sqd["xm"]);
            // Age is text ending in 岁.
            Assert.EndsWith("岁", (string)sqd["nl"]);
            Assert.Equal("LASC01", (string)sqd["sqddm"]);
            Assert.Equal(3, sqd["mxList"].Count());
        }

        [Fact]
        public void WithGroupedSpecimensANewFormGetsABarcodePerSpecimenType()
        {
            string djid = (string)f.Register("孙桂芳", "440106198005200704")["djid"];
            Setting21215("True");
            try
            {
                JObject sqd = SaveNew(djid);
                // With setting 21215 on, the three template items fall into two groups, giving two
                // barcode rows. The two cervical tests share one barcode under specimen kind
                // 宫颈脱落细胞.
                Assert.Equal(2, (int)sqd["groupNumber"]);
                string sqdh = (string)sqd["sqdh"];
                Assert.Equal(2L, f.Scalar("select count(*) from lasc_fn.his_lis_tm where sqdh='" + sqdh + "'"));
                Assert.Equal("HPV检测,宫颈液基薄层细胞学检查", (string)f.Scalar("select xmmc from lasc_fn.his_lis_tm where sqdh='" + sqdh + "' and bbzl='宫颈脱落细胞'"));
                // Each item carries its group's barcode tmh, giving exactly two distinct non-empty
                // values.
                Assert.Equal(2, sqd["mxList"].Select(x => (string)x["tmh"]).Where(t => !string.IsNullOrEmpty(t)).Distinct().Count());
                // Init on the saved form reports the same group count.
                Assert.Equal(2, (int)Sqd("lascSqdInit", djid)["data"]["groupNumber"]);
                // 已有的申请单再保存不再生成条码
                Sqd("lascSqdSave", djid, "sqdData=" + new JArray(sqd).ToString(Formatting.None));
                // Saving an existing form again adds no barcode rows.
                Assert.Equal(2L, f.Scalar("select count(*) from lasc_fn.his_lis_tm where sqdh='" + sqdh + "'"));
            }
            finally
            {
                Setting21215("False");
            }
        }

        [Fact]
        public void RequestJobsNeedTheRegistrationAndTheUnitsTemplate()
        {
            string djid = (string)f.Register("吴秀兰", "440106198005200705")["djid"];
            // An unknown registration is refused before any template lookup.
            Assert.Equal("未找到对应的数据", (string)Sqd("lascSqdInit", "nosuchdj")["message"]);
            JObject init = (JObject)Sqd("lascSqdInit", djid)["data"];
            // 五山街道社区卫生服务中心（czy002）没有申请单模板
            foreach (string fun in new[] { "lascSqdInit", "lascSqdPrint", "lascSqdSave" })
            {
                // czy002 runs all three jobs, each sent the same fields; every one fails with 400
                // because its unit has no template.
                JObject r = f.CallAs("czy002", "sj_lasc_scdj", fun, "djid=" + djid, "sqdData=" + new JArray(init).ToString(Formatting.None));
                Assert.Equal("400", (string)r["statusCode"]);
                Assert.Equal("未找到设置的申请单模板", (string)r["message"]);
            }
            // None of the refused calls stored a form.
            Assert.Null(f.Scalar("select sqdh from lasc_fn.sj_fybj_sqd where dybid='" + djid + "'"));
        }

        [Fact]
        public void LascLisDataLoadCopiesTheLisResultsOfTheNewestForm()
        {
            string djid = (string)f.Register("冯丽娟", "440106198005200706")["djid"];
            // The registration is checked first, then the existence of a saved form.
            Assert.Equal("没有找到对应的档案信息", (string)Sqd("lascLisDataLoad", "nosuchdj")["message"]);
            Assert.Equal("没有找到对应的申请单信息", (string)Sqd("lascLisDataLoad", djid)["message"]);
            string sqdh = (string)SaveNew(djid)["sqdh"];
            JObject r = Sqd("lascLisDataLoad", djid);
            // The form exists but no result rows carry its number yet.
            Assert.Equal("400", (string)r["statusCode"]);
            Assert.Equal("LIS中没有该申请单的检验结果", (string)r["message"]);

            // Adds three results keyed by the form number. The raw 阳性 later appears as (+) on the
            // gynaecological form.
            f.Scalar("insert into lasc_fn.his_lis_jg (sqdh,ywsx,xmmc,jg,dw) values ('" + sqdh + "','QJD','清洁度','III度',''),('"
                + sqdh + "','DC','滴虫','阳性',''),('" + sqdh + "','HPV','HPV检测','阴性','')");
            r = Sqd("lascLisDataLoad", djid);
            Assert.Equal("200", (string)r["statusCode"]);
            Assert.Equal("检验结果读取成功", (string)r["message"]);
            Sqd("lascLisDataLoad", djid);
            // 结果在登记的就诊记录下，按 gjaFkjcInit 的条件（jzid、yhid、dwid）可取到，重读不重复
            string jzid = (string)f.Scalar("select jzid from lasc_fn.sj_fybj_jzjl where daid='" + djid + "' and dyb='sj_lasc_scdj' and dybid='" + djid + "' and zt=0");
            // Three live result rows, one per inserted result, even after the second load.
            Assert.Equal(3L, f.Scalar("select count(*) from lasc_fn.sj_fybj_yzjl_hyjcmx where jzid='" + jzid + "' and yhid='1001' and dwid='dw001' and zt=0"));
            Assert.Equal("III度", (string)f.Scalar("select jg from lasc_fn.sj_fybj_yzjl_hyjcmx where jzid='" + jzid + "' and ywsx='QJD' and zt=0"));
            // gjaInit on the gynaecological form picks up the copied values and converts them to
            // its own wording.
            JObject fk = (JObject)f.Call("sj_lasc_gja", "gjaInit", "djid=" + djid, "type=gja_fk")["data"];
            Assert.Equal("III度", (string)fk["fmw_qjd"]);
            Assert.Equal("(+)", (string)fk["fmw_dc"]);
        }
    }
}
