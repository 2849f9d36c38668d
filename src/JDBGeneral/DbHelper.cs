/*
 * Runs SQL against a SQL Server connection opened for each call and disposed before returning.
 * Query fills a DataSet, QueryArr turns its first table into a JSON array, GetSingle reads one
 * scalar, and ExecuteSqlTran runs a batch in one transaction. Each of them builds its command
 * through Command, which copies a CommandInfo's parameters onto the DbCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JDBGeneral
{
    /// <summary>
    /// 数据库访问（连接与命令文本经由 SQL Server 替身）
    /// </summary>
    public static class DbHelper
    {
        /// <summary>
        /// 代码库（dm_*）
        /// </summary>
        public static string _DM = ConfigurationManager.AppSettings["_DM"] ?? "lasc_dm";
        /// <summary>
        /// 业务库（sj_*、日志、视图、过程）
        /// </summary>
        public static string _FN = ConfigurationManager.AppSettings["_FN"] ?? "lasc_fn";

        public static DataSet Query(string sql)
        {
            return Query(new CommandInfo(sql));
        }

        public static DataSet Query(CommandInfo info)
        {
            using (DbConnection conn = SqlServerStandIn.Open())
            using (DbCommand cmd = Command(conn, info, null))
            {
                DataSet ds = new DataSet();
                SqlServerStandIn.Adapter(cmd).Fill(ds);
                return ds;
            }
        }

        public static JArray QueryArr(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return new JArray();
            }
            // Reading Tables[0] throws if the query returns no result set; each row becomes a JSON
            // object keyed by column name.
            return JArray.Parse(JsonConvert.SerializeObject(Query(sql).Tables[0]));
        }

        public static object GetSingle(string sql)
        {
            return GetSingle(new CommandInfo(sql));
        }

        public static object GetSingle(CommandInfo info)
        {
            using (DbConnection conn = SqlServerStandIn.Open())
            using (DbCommand cmd = Command(conn, info, null))
            {
                object obj = cmd.ExecuteScalar();
                // A missing row and a SQL NULL both come back as null, so callers test for one
                // value.
                return obj == null || obj == DBNull.Value ? null : obj;
            }
        }

        /// <summary>
        /// 在一个事务中执行 SQL 文本与 CommandInfo
        /// </summary>
        public static int ExecuteSqlTran(ArrayList list)
        {
            int rows = 0;
            using (DbConnection conn = SqlServerStandIn.Open())
            using (DbTransaction tran = conn.BeginTransaction())
            {
                foreach (object item in list)
                {
                    // Plain strings are wrapped without parameters; null or any other item type
                    // stops the batch.
                    CommandInfo info = item as CommandInfo ?? (item is string ? new CommandInfo((string)item) : null);
                    if (info == null)
                    {
                        // Throwing here disposes the transaction without Commit, so commands
                        // already run in this batch are not committed.
                        throw new ArgumentException("不能执行的命令：" + (item == null ? "null" : item.GetType().Name));
                    }
                    using (DbCommand cmd = Command(conn, info, tran))
                    {
                        // The returned total sums the rows each statement reports as affected.
                        rows += cmd.ExecuteNonQuery();
                    }
                }
                // Commit is reached only after every command succeeds; any exception leaves the
                // whole batch uncommitted.
                tran.Commit();
            }
            return rows;
        }

        private static DbCommand Command(DbConnection conn, CommandInfo info, DbTransaction tran)
        {
            // Passing tran enlists the command in the open transaction; Query and GetSingle pass
            // null.
            DbCommand cmd = SqlServerStandIn.Command(conn, info.CommandText, tran);
            foreach (KeyValuePair<string, object> p in info.Parameters)
            {
                DbParameter par = cmd.CreateParameter();
                par.ParameterName = p.Key;
                // ADO.NET sends SQL NULL only for DBNull.Value, so a null value is swapped for it.
                par.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(par);
            }
            return cmd;
        }
    }
}
