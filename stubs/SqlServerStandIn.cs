// SQL Server 替身：本程序为 SQL Server 编写（T-SQL，<库>.dbo.<对象>），此处无 SQL Server，
// 故以 MariaDB（MySqlConnector）代之，并把程序发出的 T-SQL 改写为 MariaDB 语法。
// 只改写程序用到的写法；DbHelper 的连接和命令文本都经由这里。
using System;
using System.Configuration;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace JDBGeneral
{
    public static class SqlServerStandIn
    {
        public static string ConnectionString = ConfigurationManager.AppSettings["ConnectionString"]
            ?? "Server=127.0.0.1;Port=3306;User ID=lasc;Password=lasc;CharSet=utf8mb4";

        private const RegexOptions I = RegexOptions.IgnoreCase;

        public static DbConnection Open()
        {
            MySqlConnection conn = new MySqlConnection(ConnectionString);
            conn.Open();
            using (MySqlCommand cmd = conn.CreateCommand())
            {
                // [key] 方括号标识符；单引号加倍即转义，与 T-SQL 一致
                cmd.CommandText = "set sql_mode = concat(@@sql_mode, ',MSSQL,NO_BACKSLASH_ESCAPES')";
                cmd.ExecuteNonQuery();
            }
            return conn;
        }

        public static DbCommand Command(DbConnection conn, string sql, DbTransaction tran)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.Transaction = tran;
            cmd.CommandText = Rewrite(sql);
            return cmd;
        }

        public static DbDataAdapter Adapter(DbCommand cmd)
        {
            return new MySqlDataAdapter((MySqlCommand)cmd);
        }

        /// <summary>
        /// T-SQL 改写为 MariaDB
        /// </summary>
        public static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\b(\w+)\.dbo\.", "$1.", I);
            sql = Regex.Replace(sql, @"\bconvert\(\s*varchar\s*,\s*(\w+)\s*\)\s*\+\s*(\w+)", "concat($1,$2)", I);
            sql = Convert(sql);
            sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", I);
            sql = Regex.Replace(sql, @"\bdateadd\s*\(\s*(\w+)\s*,\s*(-?\s*\w+)\s*,\s*getdate\(\)\s*\)", "date_add(now(), interval $2 $1)", I);
            sql = Regex.Replace(sql, @"\bgetdate\(\)", "now()", I);
            sql = Regex.Replace(sql, @"\bnewid\(\)", "uuid()", I);
            sql = Regex.Replace(sql, @",\s*\*\s+from\s+([\w.]+)", ", $1.* from $1", I);
            sql = Regex.Replace(sql, @"^\s*delete\s+(?!from\b)", "delete from ", I);
            Match m = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s+", I);
            if (m.Success)
            {
                sql = "select " + sql.Substring(m.Length) + " limit " + m.Groups[1].Value;
            }
            m = Regex.Match(sql, @"^\s*exec\s+([\w.]+)\s*(.*)$", I | RegexOptions.Singleline);
            if (m.Success)
            {
                sql = "call " + m.Groups[1].Value + "(" + m.Groups[2].Value + ")";
            }
            return sql;
        }

        /// <summary>
        /// convert(类型, 表达式) -> cast(表达式 as 类型)；bit 用函数 convert_bit，结果为 tinyint(1)，读出为 bool
        /// </summary>
        private static string Convert(string sql)
        {
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            Regex start = new Regex(@"\bconvert\s*\(\s*(\w+)\s*,", I);
            Match m = start.Match(sql, pos);
            while (m.Success)
            {
                int depth = 1, i = m.Index + m.Length;
                for (; i < sql.Length && depth > 0; i++)
                {
                    if (sql[i] == '(') depth++;
                    else if (sql[i] == ')') depth--;
                }
                string expr = Convert(sql.Substring(m.Index + m.Length, i - 1 - m.Index - m.Length)).Trim();
                string type = m.Groups[1].Value.ToLower();
                sb.Append(sql, pos, m.Index - pos);
                if (type == "bit")
                {
                    sb.Append(DbHelper._FN + ".convert_bit(" + expr + ")");
                }
                else
                {
                    // Every type ending in "int" becomes signed, a 64-bit integer. A value too
                    // large for tinyint, smallint or int passes here, where SQL Server's convert
                    // raises an overflow error. A char type with no length becomes char with no
                    // limit, while SQL Server's convert to varchar with no length cuts the value
                    // at 30 characters.
                    string t = type.EndsWith("int") ? "signed" : type.Contains("char") ? "char" : type;
                    sb.Append("cast(" + expr + " as " + t + ")");
                }
                pos = i;
                m = start.Match(sql, pos);
            }
            return sb.Append(sql.Substring(pos)).ToString();
        }
    }
}
