/*
 * Writes one exception row at once, in its own transaction, separate from any work being rolled
 * back. A null operator leaves the user, operator and unit columns null.
 */
using System;
using System.Collections;
using db;
using JDBGeneral;

namespace dbll
{
    /// <summary>
    /// 异常日志
    /// </summary>
    public static class bRzexcption
    {
        public static void WriteExcption(string method, Exception ex, loginCzy czy)
        {
            CommandInfo cmd = new CommandInfo("insert into " + DbHelper._FN + ".dbo.rz_exception (yhid,ff,nr,czyid,dwid,czsj) values (@yhid,@ff,@nr,@czyid,@dwid,@czsj)");
            cmd.Parameters.Add("@yhid", czy == null ? null : czy.yhid);
            cmd.Parameters.Add("@ff", method);
            // ToString keeps the exception type, message, inner exceptions and stack trace, not
            // only the message.
            cmd.Parameters.Add("@nr", ex.ToString());
            cmd.Parameters.Add("@czyid", czy == null ? null : czy.czyid);
            cmd.Parameters.Add("@dwid", czy == null ? null : czy.dwid);
            cmd.Parameters.Add("@czsj", DateTime.Now);
            DbHelper.ExecuteSqlTran(new ArrayList { cmd });
        }
    }
}
