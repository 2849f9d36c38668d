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

        [Fact]
        public void LascDjSaveCallBackRegistersAWomanInHerAreaGroup()
        {
            JObject scdj = f.Register("陈秀英", "440106198005200021");
            Assert.Equal("4401060010000001", (string)scdj["scbh"]);
            Assert.True((bool)scdj["lasc_gja"] && (bool)scdj["lasc_rxa"]);
            Assert.Equal("五山街道", (string)f.Scalar("select groupname from lasc_fn.sj_lasc_group where groupid='" + (string)scdj["groupid"] + "'"));
            Assert.Equal("陈秀英", (string)f.Scalar("select xm from lasc_fn.sj_fybj_grxx where grid='" + (string)scdj["grid"] + "'"));
        }
    }
}
