using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
        public readonly string Dm = "lasc_dm_t" + Process.GetCurrentProcess().Id;
        public readonly string Fn = "lasc_fn_t" + Process.GetCurrentProcess().Id;

        public LascFixture()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            string sql = "drop database if exists " + Dm + "; drop database if exists " + Fn + ";"
                + "create database " + Dm + " character set utf8mb4; create database " + Fn + " character set utf8mb4;"
                + "create user if not exists 'lasc'@'localhost' identified by 'lasc'; create user if not exists 'lasc'@'127.0.0.1' identified by 'lasc';"
                + "grant all on `lasc\\_%`.* to 'lasc'@'localhost'; grant all on `lasc\\_%`.* to 'lasc'@'127.0.0.1';\n"
                + File.ReadAllText(Path.Combine(root, "sql/schema.sql")) + "\n" + File.ReadAllText(Path.Combine(root, "sql/seed.sql"));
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
            ProcessStartInfo psi = new ProcessStartInfo("mysql") { RedirectStandardInput = true, RedirectStandardError = true, UseShellExecute = false };
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(sql);
                p.StandardInput.Close();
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
            string query = string.Join("&", new[] { "cls=" + cls, "fun=" + fun, "czyid=" + czyid }
                .Concat(fields.Select(f => f.Substring(0, f.IndexOf('=')) + "=" + HttpUtility.UrlEncode(f.Substring(f.IndexOf('=') + 1)))));
            StringWriter writer = new StringWriter();
            HttpContext context = new HttpContext(new HttpRequest("lasc.ashx", "http://127.0.0.1/lasc.ashx", query), new HttpResponse(writer));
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

        public object Scalar(string sql)
        {
            return DbHelper.GetSingle(sql.Replace("lasc_dm.", Dm + ".").Replace("lasc_fn.", Fn + "."));
        }
    }

    [CollectionDefinition("lasc")]
    public class LascCollection : ICollectionFixture<LascFixture> { }
}
