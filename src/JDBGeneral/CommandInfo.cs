/*
 * Pairs SQL text with named parameter values, which DbHelper copies onto each command.
 */
using System.Collections.Generic;

namespace JDBGeneral
{
    /// <summary>
    /// 带参数的 SQL 命令，由 DbHelper.ExecuteSqlTran 在事务中执行
    /// </summary>
    public class CommandInfo
    {
        public string CommandText;
        /// <summary>
        /// Names include the @ prefix used in the SQL; adding the same name twice throws
        /// ArgumentException.
        /// </summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public CommandInfo(string commandText)
        {
            CommandText = commandText;
        }
    }
}
