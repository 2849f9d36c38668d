/*
 * Runs the sj_lasc_gja job through the shared fixture to check each cervical screening form. A
 * test registers a woman with Reg and, where a LIS result or an image is needed, inserts rows
 * straight into the database with Scalar. Gja then posts gjaInit, gjaSave or gjaDelete with djid
 * and type. Is checks each reply by its message and hands back the reply so its data can be read,
 * and Scdj reads back what a save wrote onto the registration row. All classes in the "lasc"
 * collection share one database, so each test registers its own woman under a distinct
 * two-character suffix to keep rows apart.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLasc.Tests
{
    /// <summary>
    /// 宫颈癌筛查结果：sj_lasc_gja（各检查表单、标本编号、LIS 回写）
    /// </summary>
    [Collection("lasc")]
    public class CervicalTests
    {
        /// <summary>
        /// Shared collection fixture that builds the databases and calls jobs through the handler;
        /// it is passed in by the constructor.
        /// </summary>
        private readonly LascFixture f;

        public CervicalTests(LascFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// 登记一位妇女（石牌街道），返回 djid
        /// </summary>
        internal static string Reg(LascFixture f, string no, params string[] fields)
        {
            // These two fields replace the fixture's default address fields, because Register
            // drops any default whose name appears among the fields passed to it.
            string[] all = new[] { "jtzz_dqid=440106002001", "hkdz_dqid=440106002001" };
            // The suffix goes on both the name and a 16-character ID prefix, so each test gets its
            // own 18-character ID number. The djid of the returned registration is the key for
            // every later call.
            return (string)f.Register("筛查" + no, "4401061980052046" + no, Concat(all, fields))["djid"];
        }

        internal static string[] Concat(string[] a, params string[] b)
        {
            // The result holds a first and then b, in order. Both arrays must be non-null; an
            // empty b yields a plain copy of a.
            string[] r = new string[a.Length + b.Length];
            a.CopyTo(r, 0);
            b.CopyTo(r, a.Length);
            return r;
        }

        /// <summary>
        /// 客户端的 GMT 日期文本，相对今天 days 天
        /// </summary>
        internal static string Day(int days)
        {
            // The text is UTC in ISO 8601 form with milliseconds. For example, Day(2) is two days
            // ahead, which the refusal tests use to trigger the future-date messages, and Day(-10)
            // pushes an exam date back far enough to lock a record.
            return DateTime.UtcNow.AddDays(days).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
        }

        internal static JObject Is(string message, JObject r)
        {
            // Only the message text is compared, and a failure shows the expected and actual text
            // joined by <>. Returning r lets the caller index straight into data.
            Assert.True((string)r["message"] == message, message + " <> " + (string)r["message"]);
            return r;
        }

        private JObject Gja(string fun, string djid, string type, params string[] fields)
        {
            // djid and type always come first, before the caller's fields, so type picks which
            // form the call works on.
            return f.Call("sj_lasc_gja", fun, Concat(new[] { "djid=" + djid, "type=" + type }, fields));
        }

        private string Scdj(string djid, string col)
        {
            // col may be any SQL expression, such as a concat, over the registration row.
            // Convert.ToString turns a missing value into an empty string, so an absent row reads
            // as "".
            return Convert.ToString(f.Scalar("select " + col + " from lasc_fn.sj_lasc_scdj where djid='" + djid + "'"));
        }

        [Fact]
        public void GjaFkTakesLisDefaultsSavesReadsBackAndDeletes()
        {
            string djid = Reg(f, "01");
            // Adds a visit record tied to the registration and two lab detail rows under it.
            // gjaInit then has LIS results to prefill: the raw values III and 阳性 must come back as
            // III度 and (+).
            f.Scalar("insert into lasc_fn.sj_fybj_jzjl (yhid,jzid,daid,dwid,dyb,dybid,jzrq,zt) values ('1001','jz4601','" + djid + "','dw001','sj_lasc_scdj','" + djid + "',now(),0);"
                + "insert into lasc_fn.sj_fybj_yzjl_hyjcmx (yhid,mxid,dwid,jg,jzid,xmmc,ywsx,zt) values ('1001','mx4601','dw001','III','jz4601','清洁度','QJD',0),('1001','mx4602','dw001','阳性','jz4601','滴虫','DC',0)");
            JObject d = (JObject)Is("数据读取成功", Gja("gjaInit", djid, "gja_fk"))["data"];
            Assert.Equal("III度", (string)d["fmw_qjd"]);
            Assert.Equal("(+)", (string)d["fmw_dc"]);
            // No row was inserted for this item, yet a negative value is expected, so items
            // without a LIS result take a default.
            Assert.Equal("(-)", (string)d["fmw_jsjmj"]);
            // dataStatu false means no form is saved yet, so every value above is prefilled rather
            // than stored.
            Assert.False((bool)d["dataStatu"]);

            // jcrq is yesterday so that the lasc_rq check below can see the exam date copied onto
            // the registration.
            Is("数据提交成功", Gja("gjaSave", djid, "gja_fk", "wy=异常", "lczd=宫颈炎", "jcrid=ry001", "jcrq=" + Day(-1)));
            d = (JObject)Gja("gjaInit", djid, "gja_fk")["data"];
            Assert.True((bool)d["dataStatu"]);
            Assert.Equal("异常", (string)d["wy"]);
            // jcr is the display name looked up from jcrid ry001 in the seed data.
            Assert.Equal("张敏", (string)d["jcr"]);
            // Saving the gynaecological form writes its step into lasc_process and sets the
            // screening unit to dw001.
            Assert.Equal("[妇科检查]", Scdj(djid, "lasc_process"));
            Assert.Equal("dw001", Scdj(djid, "lasc_scdwid"));
            // Compared by local date only, because the time of day depends on when the test runs.
            Assert.Equal(DateTime.Now.AddDays(-1).Date, Convert.ToDateTime(f.Scalar("select lasc_rq from lasc_fn.sj_lasc_scdj where djid='" + djid + "'")).Date);

            Is("数据删除成功", Gja("gjaDelete", djid, "gja_fk"));
            // After the delete, init again reports no saved form.
            Assert.False((bool)Gja("gjaInit", djid, "gja_fk")["data"]["dataStatu"]);
        }

        /// <summary>
        /// Each row gives the form type, the progress mark its save must write, one field and its
        /// value to read back, and two extra fields. When f2 starts with bbbh=, the specimen number
        /// is checked as well.
        /// </summary>
        [Theory]
        [InlineData("02", "gja_hpv", "[HPV检查]", "hpv_jg", "阳性", "jc_next=否", "bbbh=HPV4602")]
        [InlineData("03", "gja_xb", "[宫颈细胞检查]", "tbs", "ASC-US", "jcdwid=dw001", "bbbh=TCT4603")]
        [InlineData("04", "gja_rs", "[染色观察]", "via", "异常", "jcdwid=dw001", "ydj=否")]
        [InlineData("05", "gja_ydj", "[阴道镜检查]", "zdjg", "CIN1", "jsjc=是", "zzbl=是")]
        [InlineData("06", "gja_bl", "[组织病理]", "blzd", "CIN2", "zdjgid=dw001", "bbbh=BL4606")]
        public void GjaFormSavesMarksProgressReadsBackAndDeletes(string no, string type, string mark, string field, string value, string f1, string f2)
        {
            string djid = Reg(f, no);
            Assert.False((bool)Is("数据读取成功", Gja("gjaInit", djid, type))["data"]["dataStatu"]);
            Is("数据提交成功", Gja("gjaSave", djid, type, field + "=" + value, f1, f2, "jcrid=ry001"));
            Assert.Equal(mark, Scdj(djid, "lasc_process"));
            if (type == "gja_ydj")
            {
                // 阴道镜带出自己的图像，不是染色观察的
                f.Scalar("insert into lasc_fn.sj_photo_img (yhid,imgid,dwid,dyb,dybid,httpurl,zt,last_modified) values ('1001','img4605r','dw001','sj_lasc_gja_rsgc','" + djid + "','http://pacs/4605.png',0,now()),"
                    + "('1001','img4605','dw001','sj_lasc_gja_ydj','" + djid + "','http://pacs/4605.jpg',0,now())");
                // Two images are inserted for this registration under different source tables.
                // imgType must be jpg, so colposcopy picks the image stored under its own table
                // and not the png from the staining table.
                Assert.Equal("jpg", (string)Gja("gjaInit", djid, type)["data"]["imgType"]);
            }
            JObject d = (JObject)Gja("gjaInit", djid, type)["data"];
            Assert.True((bool)d["dataStatu"]);
            Assert.Equal(value, (string)d[field]);
            // Substring(5) strips "bbbh=", e.g. "bbbh=HPV4602" gives HPV4602.
            if (f2.StartsWith("bbbh="))
            {
                Assert.Equal(f2.Substring(5), (string)d["bbbh"]);
            }
            Is("数据删除成功", Gja("gjaDelete", djid, type));
            // Delete must leave the form reading as unsaved.
            Assert.False((bool)Gja("gjaInit", djid, type)["data"]["dataStatu"]);
        }

        [Fact]
        public void GjaZdCompletesTheCervicalPartAndSendsTheMessage()
        {
            // Only the cervical project is selected, so finishing the cervical part finishes the
            // whole screening.
            string djid = Reg(f, "07", "lasc_sm=宫颈癌筛查");
            Is("数据提交成功", Gja("gjaSave", djid, "gja_fk", "lczd=宫颈炎", "lczd_bz=轻度"));
            Is("数据提交成功", Gja("gjaSave", djid, "gja_bl", "blzd=CIN1", "blzd_mx=随访"));
            JObject d = (JObject)Gja("gjaInit", djid, "gja_zd")["data"];
            // The diagnosis init joins the gynaecological and pathology diagnoses with a comma,
            // gynaecological first. It takes the grade from lczd_bz and the treatment from
            // blzd_mx.
            Assert.Equal("宫颈炎,CIN1", (string)d["zdjl"]);
            Assert.Equal("轻度", (string)d["zdjl_jb"]);
            Assert.Equal("随访", (string)d["zdjl_zl"]);

            Is("数据提交成功", Gja("gjaSave", djid, "gja_zd", "zdjl=宫颈炎", "zdjgid=dw001", "zdrid=ry001"));
            d = (JObject)Gja("gjaInit", djid, "gja_zd")["data"];
            Assert.True((bool)d["dataStatu"]);
            // zdjgmc is the unit name looked up from zdjgid dw001.
            Assert.Equal("天河区妇幼保健院", (string)d["zdjgmc"]);
            // Although breast screening was never selected, its completion mark is written
            // alongside the cervical one, and both lasc and lasc_gja_finish become 1.
            Assert.Equal("[乳腺癌筛查完毕][宫颈癌筛查完毕]", Scdj(djid, "lasc_process"));
            Assert.Equal("1,1", Scdj(djid, "concat(lasc,',',lasc_gja_finish)"));
            string msg = Convert.ToString(f.Scalar("select xxnr from lasc_fn.ifs_message where djid='" + djid + "'"));
            // The message row for this registration must quote the screening number scbh.
            Assert.Contains(Scdj(djid, "scbh"), msg);

            Is("数据删除成功", Gja("gjaDelete", djid, "gja_zd"));
            Assert.False((bool)Gja("gjaInit", djid, "gja_zd")["data"]["dataStatu"]);
            // Deleting the diagnosis sets both flags back to 0 and leaves only the breast mark in
            // the process text.
            Assert.Equal("0,0,[乳腺癌筛查完毕]", Scdj(djid, "concat(lasc,',',lasc_gja_finish,',',lasc_process)"));
        }

        [Fact]
        public void GjaHpvAndXbNumberTestsWhenSetAndXbCancelsColposcopy()
        {
            // Expected start of every test number issued today: 212 followed by today's yyMMdd.
            string yymmdd = "212" + DateTime.Now.ToString("yyMMdd");
            string a = Reg(f, "08"), b = Reg(f, "09");
            // Both settings are switched on only for the saves and switched off in finally, so
            // other tests on the shared database see them off even if a save throws.
            f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='True' where csdm in ('21210','21211')");
            try
            {
                // a is saved before b for each form type, so b should receive the next number.
                foreach (string djid in new[] { a, b })
                {
                    Is("数据提交成功", Gja("gjaSave", djid, "gja_hpv", "jc_next=阴道镜,否"));
                    Is("数据提交成功", Gja("gjaSave", djid, "gja_xb", "jcdwid=dw001", "ydj=否"));
                }
            }
            finally
            {
                f.Scalar("update lasc_dm.dm_xtgl_xtsz set csz='False' where csdm in ('21210','21211')");
            }
            foreach (string type in new[] { "gja_hpv", "gja_xb" })
            {
                long first = Convert.ToInt64((string)Gja("gjaInit", a, type)["data"]["jcdh"]);
                Assert.StartsWith(yymmdd, first.ToString());
                // Numbers run consecutively per form type: b's number is a's plus one, checked
                // separately for the HPV and cytology forms.
                Assert.Equal(first + 1, Convert.ToInt64((string)Gja("gjaInit", b, type)["data"]["jcdh"]));
            }
            // jc_next was saved as 阴道镜,否 but reads back empty after the cytology save with ydj=否,
            // so that later save clears the colposcopy choice.
            Assert.Equal("", (string)Gja("gjaInit", a, "gja_hpv")["data"]["jc_next"]);
        }

        [Fact]
        public void GjaRefusals()
        {
            // An unknown djid is refused by all three operations, with init using its own wording.
            Is("没有找到登记的个人信息", Gja("gjaInit", "none", "gja_fk"));
            Is("请先建立个人信息", Gja("gjaSave", "none", "gja_fk"));
            Is("请先建立个人信息", Gja("gjaDelete", "none", "gja_fk"));
            string djid = Reg(f, "10");
            // czy003 has no submit right for this job.
            Is("没有提交权限", f.CallAs("czy003", "sj_lasc_gja", "gjaSave", "djid=" + djid, "type=gja_fk"));
            Is("检查日期不能大于当前日期", Gja("gjaSave", djid, "gja_fk", "jcrq=" + Day(2)));
            Is("检查日期不能大于当前日期", Gja("gjaSave", djid, "gja_zd", "zdrq=" + Day(2)));
            Is("报告日期不能大于当前日期", Gja("gjaSave", djid, "gja_xb", "jcdwid=dw001", "bgrq=" + Day(2)));
            // A cytology save with no jcdwid is refused, and so is a staining save that names
            // dw002; only dw001 is accepted.
            Is("非本单位数据不能提交", Gja("gjaSave", djid, "gja_xb"));
            Is("非本单位数据不能提交", Gja("gjaSave", djid, "gja_rs", "jcdwid=dw002"));
            // Delete with nothing saved is refused rather than treated as success.
            Is("没有需要删除的数据", Gja("gjaDelete", djid, "gja_hpv"));

            Is("数据提交成功", Gja("gjaSave", djid, "gja_hpv", "jc_next=否", "jcrid=ry003"));
            // The HPV record names ry003 as examiner, so the caller may not delete it.
            Is("非检查人不能删除", Gja("gjaDelete", djid, "gja_hpv"));
            Is("数据提交成功", Gja("gjaSave", djid, "gja_ydj", "jcrid=ry003"));
            // For colposcopy, delete is tied to the person who entered the record.
            Is("非录入人不能删除", Gja("gjaDelete", djid, "gja_ydj"));
            Is("数据提交成功", Gja("gjaSave", djid, "gja_xb", "jcdwid=dw001"));
            // czy002 belongs to another unit, so it cannot delete a cytology record entered by
            // dw001.
            Is("非录入单位不能删除", f.CallAs("czy002", "sj_lasc_gja", "gjaDelete", "djid=" + djid, "type=gja_xb"));
            Is("数据提交成功", Gja("gjaSave", djid, "gja_bl"));
            // Pathology saved by dw001 cannot then be saved by czy002's unit.
            Is("非本单位数据不能提交", f.CallAs("czy002", "sj_lasc_gja", "gjaSave", "djid=" + djid, "type=gja_bl"));

            // 检查日期早于编辑天数（21212）且宫颈癌已完结：锁定
            Is("数据提交成功", Gja("gjaSave", djid, "gja_fk", "jcrq=" + Day(-10)));
            // Saving the diagnosis completes the cervical part. Together with the back-dated exam,
            // this makes the later save and delete calls fail.
            Is("数据提交成功", Gja("gjaSave", djid, "gja_zd", "zdjl=未见异常"));
            Is("已完结数据不能修改", Gja("gjaSave", djid, "gja_fk"));
            Is("已完结数据不能删除", Gja("gjaDelete", djid, "gja_zd"));
        }

        [Fact]
        public void LascBbhSaveAndListSpecimenNumbers()
        {
            // Both list and save check the registration before reading data.
            Is("未找到筛查登记档案信息", f.Call("sj_lasc_gja", "LascBbhList", "djid=none"));
            Is("未找到筛查登记档案信息", f.Call("sj_lasc_gja", "LascBbhSave", "djid=none", "data=[]"));
            string djid = Reg(f, "11");
            // An image stored under the HPV form's table makes the HPV specimen report png and
            // GetImages true.
            f.Scalar("insert into lasc_fn.sj_photo_img (yhid,imgid,dwid,dyb,dybid,httpurl,zt,last_modified) values ('1001','img4611','dw001','sj_lasc_gja_hpv','" + djid + "','http://pacs/4611.png',0,now())");
            string data = "data=[{\"bblx\":\"HPV\",\"bbbh\":\"H4611\"},{\"bblx\":\"TCT\",\"bbbh\":\"T4611\"},{\"bblx\":\"病理\",\"bbbh\":\"\"}]";
            Is("标本登记完成", f.Call("sj_lasc_gja", "LascBbhSave", "djid=" + djid, data));
            // The same data is saved twice; the count below shows the second save adds nothing.
            Is("标本登记完成", f.Call("sj_lasc_gja", "LascBbhSave", "djid=" + djid, data));
            // 已登记的编号不再新增
            Assert.Equal(2L, Convert.ToInt64(f.Scalar("select count(*) from lasc_fn.sj_lasc_gja_bbjl where djid='" + djid + "'")));
            JArray list = (JArray)Is("数据读取成功", f.Call("sj_lasc_gja", "LascBbhList", "djid=" + djid))["data"];
            // Three entries are listed although only two rows are stored, so a specimen type with
            // an empty number is still listed, with no image.
            Assert.Equal(3, list.Count);
            Assert.Equal("HPV,H4611,png,True|TCT,T4611,,False|病理,,,False", string.Join("|", list.Select(x =>
                x["bblx"] + "," + x["bbbh"] + "," + x["imgType"] + "," + x["GetImages"])));
            // The HPV form shows the specimen number saved through LascBbhSave.
            Assert.Equal("H4611", (string)Gja("gjaInit", djid, "gja_hpv")["data"]["bbbh"]);
        }

        [Fact]
        public void LascJzjlWriteBackFillsTheGynaecologicalExamFromLisResults()
        {
            string djid = Reg(f, "12");
            f.Scalar("insert into lasc_fn.sj_fybj_jzjl (yhid,jzid,daid,dwid,dyb,dybid,jzrq,zt) values ('1001','jz4612','" + djid + "','dw001','sj_lasc_scdj','" + djid + "',now(),0);"
                + "insert into lasc_fn.sj_fybj_yzjl_hyjcmx (yhid,mxid,dwid,jg,jzid,xmmc,ywsx,zt) values ('1001','mx4612','dw001','II度','jz4612','清洁度','QJD',0),('1001','mx4613','dw001','(+)','jz4612','假丝酵母菌','JMJ',0)");
            // The write-back call's reply is not checked; the test waits for its effect instead.
            f.Call("sj_lasc_gja", "lascJzjlWriteBack", "yhid=1001", "dwid=dw001", "jzjlList=[{\"dyb\":\"sj_lasc_scdj\",\"daid\":\"" + djid + "\"}]");
            // Polls up to 100 times at 100 ms, about ten seconds, until the gynaecological form
            // row exists, since the write-back may land after the call returns.
            for (int i = 0; i < 100 && f.Scalar("select djid from lasc_fn.sj_lasc_gja_fkjc where djid='" + djid + "'") == null; i++)
            {
                Thread.Sleep(100);
            }
            JObject d = (JObject)Gja("gjaInit", djid, "gja_fk")["data"];
            Assert.True((bool)d["dataStatu"]);
            // Fields the LIS rows do not cover take defaults: wy 正常, lczd 未见异常 and examiner "-".
            Assert.Equal("II度|(+)|正常|未见异常|-", string.Join("|", d["fmw_qjd"], d["fmw_jsjmj"], d["wy"], d["lczd"], d["jcr"]));
            // The write-back marks the same progress step as a manual save of the form.
            Assert.Equal("[妇科检查]", Scdj(djid, "lasc_process"));
        }
    }
}
