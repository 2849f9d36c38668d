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
        private readonly LascFixture f;

        public RegistrationTests(LascFixture fixture)
        {
            f = fixture;
        }

        private JObject Dj(string fun, params string[] fields)
        {
            return f.Call("sj_lasc_scdj", fun, fields);
        }

        /// <summary>
        /// 登记保存的回答消息（地区普查，出生 1980-05-20）
        /// </summary>
        private string SaveMsg(string czyid, params string[] fields)
        {
            string[] defaults = { "xm=登记拒绝", "sfz_lx=居民身份证", "csrq=1980-05-20T00:00:00.000Z", "jtzz_dqid=440106001000", "hkdz_dqid=440106001000", "sclx=地区普查", "lasc_sm=宫颈癌筛查,乳腺癌筛查" };
            string[] names = fields.Select(x => x.Substring(0, x.IndexOf('='))).ToArray();
            return (string)f.CallAs(czyid, "sj_lasc_scdj", "lascDjSaveCallBack", defaults.Where(d => !names.Contains(d.Substring(0, d.IndexOf('=')))).Concat(fields).ToArray())["message"];
        }

        /// <summary>
        /// 经乳腺触诊与乳腺诊断完成乳腺癌筛查
        /// </summary>
        private void FinishRxa(string djid)
        {
            Assert.Equal("数据提交成功", (string)f.Call("sj_lasc_rxa", "rxaSave", "djid=" + djid, "type=rx_cz", "jcrq=2024-01-02T00:00:00.000Z", "jcysid=ry001")["message"]);
            Assert.Equal("数据提交成功", (string)f.Call("sj_lasc_rxa", "rxaSave", "djid=" + djid, "type=rx_zd", "bljc=未做", "zdjl=未见异常", "zdrq=2024-01-03T00:00:00.000Z", "zdjgid=dw001", "zdrid=ry001")["message"]);
        }

        [Fact]
        public void LascDjSaveCallBackRegistersAWomanInHerAreaGroup()
        {
            JObject scdj = f.Register("陈秀英", "440106198005200021");
            Assert.StartsWith("440106001000", (string)scdj["scbh"]);
            Assert.True((bool)scdj["lasc_gja"] && (bool)scdj["lasc_rxa"]);
            Assert.Equal("五山街道", (string)f.Scalar("select groupname from lasc_fn.sj_lasc_group where groupid='" + (string)scdj["groupid"] + "'"));
            Assert.Equal("陈秀英", (string)f.Scalar("select xm from lasc_fn.sj_fybj_grxx where grid='" + (string)scdj["grid"] + "'"));

            // 住在村（社区）一级的妇女也按乡镇归团
            JObject cun = f.Register("林晓燕", "440106198005200048", "jtzz_dqid=440106001002");
            Assert.Equal("4401060010020001", (string)cun["scbh"]);
            Assert.Equal("五山街道", (string)f.Scalar("select groupname from lasc_fn.sj_lasc_group where groupid='" + (string)cun["groupid"] + "'"));

            // 修改：同一登记，联系电话改变
            JObject edit = Dj("lascDjSaveCallBack", "djid=" + (string)scdj["djid"], "grid=" + (string)scdj["grid"], "sclx=地区普查", "lxdh=13911112222");
            Assert.Equal("数据提交成功", (string)edit["message"]);
            Assert.Equal((string)scdj["scbh"], (string)edit["data"]["scbh"]);
            Assert.Equal("13911112222", (string)f.Scalar("select lxdh from lasc_fn.sj_lasc_scdj where djid='" + (string)scdj["djid"] + "'"));
        }

        [Fact]
        public void LascDjSaveCallBackRefusals()
        {
            Assert.Equal("地区普查筛查年龄在35-60之间", SaveMsg("czy001", "csrq=2000-01-01T00:00:00.000Z"));
            Assert.Equal("现住地址必须选择到乡镇级", SaveMsg("czy001", "jtzz_dqid=440106000000"));
            Assert.Equal("请选择团体信息", SaveMsg("czy001", "sclx=团体体检"));

            JObject scdj = f.Register("何静", "440106198005200064");
            Assert.Equal("已有登记数据不能重复登记", SaveMsg("czy001", "grid=" + (string)scdj["grid"]));
            Assert.Equal("非登记机构不能修改", SaveMsg("czy002", "djid=" + (string)scdj["djid"], "grid=" + (string)scdj["grid"]));

            FinishRxa((string)scdj["djid"]);
            Assert.Equal("已筛查不能修改个人信息", SaveMsg("czy001", "djid=" + (string)scdj["djid"], "grid=" + (string)scdj["grid"]));
            Assert.Equal("已完结数据不能删除", (string)Dj("lascDelete", "djid=" + (string)scdj["djid"])["message"]);
        }
    }
}
