/*
 * Generic table access driven by reflection: each closed bBase<T> reads T's DbTable attribute and
 * properties once, builds SQL text from them, and maps rows back by column name. GetModel and
 * GetModelFilter add the yhid and zt=0 filters and then call Select. AddSql and UpdateSql only
 * build CommandInfo objects filled through Values; Update is the one that runs a command
 * immediately.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using db;
using eroStandComm;
using JDBGeneral;

namespace dbll
{
    /// <summary>
    /// 数据表的通用访问：表名与主键取自模型的 DbTable，dm_* 在代码库，其余在业务库；NULL 字符串读为空串
    /// </summary>
    public class bBase<T> where T : new()
    {
        /// <summary>
        /// Evaluated once per T; a model without a DbTable attribute makes the [0] index throw,
        /// surfacing as a TypeInitializationException on first use.
        /// </summary>
        private static readonly DbTable _table = (DbTable)typeof(T).GetCustomAttributes(typeof(DbTable), false)[0];
        private static readonly PropertyInfo[] _props = typeof(T).GetProperties();
        private static readonly bool _hasZt = _props.Any(p => p.Name == "zt");

        protected static string TableName
        {
            // Names starting with dm_ go to DbHelper._DM and all others to DbHelper._FN; for
            // example, sj_lasc_scdj becomes _FN + ".dbo.sj_lasc_scdj".
            get { return (_table.Name.StartsWith("dm_") ? DbHelper._DM : DbHelper._FN) + ".dbo." + _table.Name; }
        }

        /// <summary>
        /// 按主键取有效记录，没有时为 null
        /// </summary>
        public static T GetModel(string yhid, params string[] keys)
        {
            CommandInfo cmd = new CommandInfo(string.Empty);
            string where = string.Empty;
            for (int i = 0; i < _table.Keys.Length; i++)
            {
                where += " and " + _table.Keys[i] + "=@k" + i;
                // keys needs at least one entry per key column in the attribute, and extra entries
                // are ignored; for the single key djid this adds " and djid=@k0".
                cmd.Parameters.Add("@k" + i, keys[i]);
            }
            return Select(cmd, yhid, where).FirstOrDefault();
        }

        /// <summary>
        /// 有效记录加调用方的条件（可带 order by）
        /// </summary>
        public static List<T> GetModelFilter(string yhid, string filter)
        {
            // filter is raw SQL appended after "yhid=@yhid and zt=0 ", so it must be empty or
            // begin with "and" or "order by".
            return Select(new CommandInfo(string.Empty), yhid, filter);
        }

        private static List<T> Select(CommandInfo cmd, string yhid, string filter)
        {
            cmd.Parameters["@yhid"] = yhid;
            return Select(cmd, "yhid=@yhid" + (_hasZt ? " and zt=0" : "") + " " + filter);
        }

        public static List<T> Select(CommandInfo cmd, string where)
        {
            cmd.CommandText = "select * from " + TableName + " where " + where;
            DataTable dt = DbHelper.Query(cmd).Tables[0];
            List<T> list = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                T model = new T();
                foreach (PropertyInfo p in _props)
                {
                    // A missing or NULL column sets strings to "" and leaves other types at their
                    // defaults.
                    if (dt.Columns.Contains(p.Name) && row[p.Name] != DBNull.Value)
                    {
                        p.SetValue(model, Convert.ChangeType(row[p.Name], p.PropertyType));
                    }
                    else if (p.PropertyType == typeof(string))
                    {
                        p.SetValue(model, string.Empty);
                    }
                }
                list.Add(model);
            }
            return list;
        }

        public static CommandInfo AddSql(T model)
        {
            CommandInfo cmd = Values(model);
            cmd.CommandText = "insert into " + TableName + " (" + string.Join(",", _props.Select(p => p.Name))
                + ") values (" + string.Join(",", _props.Select(p => "@" + p.Name)) + ")";
            return cmd;
        }

        public static CommandInfo UpdateSql(T model)
        {
            // yhid and the key columns form the WHERE clause and are left out of SET, so Update
            // can't change them.
            string[] keys = new[] { "yhid" }.Concat(_table.Keys).ToArray();
            CommandInfo cmd = Values(model);
            cmd.CommandText = "update " + TableName + " set "
                + string.Join(",", _props.Where(p => !keys.Contains(p.Name)).Select(p => p.Name + "=@" + p.Name))
                + " where " + string.Join(" and ", keys.Select(k => k + "=@" + k)) + (_hasZt ? " and zt=0" : "");
            return cmd;
        }

        /// <summary>
        /// 立即更新
        /// </summary>
        public static int Update(T model)
        {
            return DbHelper.ExecuteSqlTran(new System.Collections.ArrayList { UpdateSql(model) });
        }

        private static CommandInfo Values(T model)
        {
            CommandInfo cmd = new CommandInfo(string.Empty);
            foreach (PropertyInfo p in _props)
            {
                object v = p.GetValue(model);
                // A DateTime equal to DefaultValue.DefaultValueForNullDate is sent as null, so
                // that value is stored as NULL.
                cmd.Parameters.Add("@" + p.Name, v is DateTime && (DateTime)v == DefaultValue.DefaultValueForNullDate ? null : v);
            }
            return cmd;
        }
    }
}
