/*
 * Builds a private pair of MySQL databases for each test process, named with the process id. It
 * pipes schema.sql and seed.sql to the mysql client with every lasc_dm. and lasc_fn. prefix
 * rewritten, then points DbHelper at the new names. CallAs builds a query string, runs LascHandler
 * against an in-memory HttpContext and parses the JSON written to the response; Call and Register
 * add defaults on top of it. Scalar runs SQL with the same prefix rewrite. xUnit creates one
 * fixture for the "lasc" collection and calls Dispose after its tests to drop both databases.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using AppLasc;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLasc.Tests
{
    /// <summary>
    /// 把 sql/ 装入本次测试自己的两个库，并像程序一样经由 LascHandler 调用作业
    /// </summary>
    public class LascFixture : IDisposable
    {
        /// <summary>
        /// The process id in the name keeps concurrent runs on one server from touching each
        /// other's data.
        /// </summary>
        public readonly string Dm = "lasc_dm_t" + Process.GetCurrentProcess().Id;
        public readonly string Fn = "lasc_fn_t" + Process.GetCurrentProcess().Id;

        public LascFixture()
        {
            // Four levels up from the build output folder is where sql/ is looked for.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            // Drops leftovers from an earlier run first, then creates the login and grants it
            // every database whose name starts with lasc_. The backslash makes _ literal in the
            // grant pattern, so the new lasc_dm_t and lasc_fn_t databases are covered.
            string sql = "drop database if exists " + Dm + "; drop database if exists " + Fn + ";"
                + "create database " + Dm + " character set utf8mb4; create database " + Fn + " character set utf8mb4;"
                + "create user if not exists 'lasc'@'localhost' identified by 'lasc'; create user if not exists 'lasc'@'127.0.0.1' identified by 'lasc';"
                + "grant all on `lasc\\_%`.* to 'lasc'@'localhost'; grant all on `lasc\\_%`.* to 'lasc'@'127.0.0.1';\n"
                + File.ReadAllText(Path.Combine(root, "sql/schema.sql")) + "\n" + File.ReadAllText(Path.Combine(root, "sql/seed.sql"));
            // The rewrite applies to the whole script, so a schema and seed written against the
            // fixed names land in this run's databases.
            Mysql(sql.Replace("lasc_dm.", Dm + ".").Replace("lasc_fn.", Fn + "."));
            DbHelper._DM = Dm;
            DbHelper._FN = Fn;
            SqlServerStandIn.ConnectionString = "Server=127.0.0.1;Port=3306;User ID=lasc;Password=lasc;CharSet=utf8mb4";
        }

        public void Dispose()
        {
            Mysql("drop database if exists " + Dm + "; drop database if exists " + Fn + ";");
        }

        private static void Mysql(string sql)
        {
            // Uses the mysql client found on PATH with its default login. The script goes in on
            // stdin and stderr is captured for the failure message.
            ProcessStartInfo psi = new ProcessStartInfo("mysql") { RedirectStandardInput = true, RedirectStandardError = true, UseShellExecute = false };
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(sql);
                // Closing stdin ends the script so that mysql can exit.
                p.StandardInput.Close();
                // stderr is read to the end before WaitForExit, so a full error pipe cannot stall
                // the child process.
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("mysql: " + err);
            }
        }

        /// <summary>
        /// 以操作员 czyid 调用 cls.fun，字段为 "名=值"
        /// </summary>
        public JObject CallAs(string czyid, string cls, string fun, params string[] fields)
        {
            // Each field is split at its first '=' and only the value is URL-encoded. A field
            // without '=' makes IndexOf return -1, and Substring then throws.
            string query = string.Join("&", new[] { "cls=" + cls, "fun=" + fun, "czyid=" + czyid }
                .Concat(fields.Select(f => f.Substring(0, f.IndexOf('=')) + "=" + HttpUtility.UrlEncode(f.Substring(f.IndexOf('=') + 1)))));
            // Fixes the culture on the thread the handler runs on, so any culture-dependent
            // formatting in replies does not vary with the machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("zh-CN");
            StringWriter writer = new StringWriter();
            HttpContext context = new HttpContext(new HttpRequest("lasc.ashx", "http://127.0.0.1/lasc.ashx", query), new HttpResponse(writer));
            // The handler writes its reply through the response into writer.
            new LascHandler().ProcessRequest(context);
            return JObject.Parse(writer.ToString());
        }

        /// <summary>
        /// 以种子中的操作员 czy001 调用
        /// </summary>
        public JObject Call(string cls, string fun, params string[] fields)
        {
            return CallAs("czy001", cls, fun, fields);
        }

        /// <summary>
        /// 经 lascDjSaveCallBack 登记一位妇女（地区普查，现住地址五山街道），返回登记数据；fields 覆盖默认字段
        /// </summary>
        public JObject Register(string xm, string sfz_hm, params string[] fields)
        {
            // Defaults describe a complete registration so callers pass only what differs.
            string[] defaults = { "xm=" + xm, "sfz_hm=" + sfz_hm, "sfz_lx=居民身份证", "csrq=1980-05-20T00:00:00.000Z", "lxdh=13900000000",
                "jtzz_dqid=440106001001", "hkdz_dqid=440106001001", "sclx=地区普查", "lasc_sm=宫颈癌筛查,乳腺癌筛查", "rylx=农村妇女" };
            string[] names = fields.Select(x => x.Substring(0, x.IndexOf('='))).ToArray();
            // Any default whose name appears among fields is dropped and fields are appended. For
            // example, lasc_sm= replaces the two-project default with an empty value.
            JObject r = Call("sj_lasc_scdj", "lascDjSaveCallBack", defaults.Where(d => !names.Contains(d.Substring(0, d.IndexOf('=')))).Concat(fields).ToArray());
            // Registration must succeed; otherwise the test fails showing the handler's message.
            Assert.True((string)r["message"] == "数据提交成功", (string)r["message"]);
            return (JObject)r["data"];
        }

        public object Scalar(string sql)
        {
            // Applies the same prefix rewrite as the setup script, so tests can write SQL with the
            // fixed database names.
            return DbHelper.GetSingle(sql.Replace("lasc_dm.", Dm + ".").Replace("lasc_fn.", Fn + "."));
        }
    }

    /// <summary>
    /// Every test class naming "lasc" shares this one fixture instance, and xUnit does not run
    /// those classes in parallel with each other.
    /// </summary>
    [CollectionDefinition("lasc")]
    public class LascCollection : ICollectionFixture<LascFixture> { }
}
