/*
 * Loads an operator record and checks the operator's rights on tables. LoadCzy reads the operator
 * by id and can put the operator under another department given by the caller. AppCheckOperator
 * counts matching rows in the rights table dm_xtgl_czyqx. When there is none, it fills the
 * caller's code and message and returns false.
 */
using System.Collections.Generic;
using db;
using JDBGeneral;
using JGeneral;

namespace dbll
{
    /// <summary>
    /// 操作员与权限
    /// </summary>
    public class bLoginCzy : bBase<loginCzy>
    {
        /// <summary>
        /// Operation codes mapped to the Chinese words used in the "no right" message; a code not
        /// in this map is shown as it is.
        /// </summary>
        private static readonly Dictionary<string, string> _czmc = new Dictionary<string, string>
        {
            { "browse", "浏览" }, { "add", "新增" }, { "edit", "修改" }, { "delete", "删除" }, { "permit", "提交" }, { "total", "统计" }
        };

        /// <summary>
        /// 按操作员编号读取操作员，czy_ksid 不为空时取该科室
        /// </summary>
        public static loginCzy LoadCzy(string czyid, string czy_ksid)
        {
            CommandInfo cmd = new CommandInfo(string.Empty);
            cmd.Parameters.Add("@czyid", czyid);
            List<loginCzy> list = Select(cmd, "czyid=@czyid");
            // If more than one row matches, the first one returned is used; no match gives null
            // and the department step is skipped.
            loginCzy czy = list.Count > 0 ? list[0] : null;
            if (czy != null && !string.IsNullOrEmpty(czy_ksid))
            {
                dm_xtgl_dwdm_bmks ks = bDmxtgldwdmbmks.GetModel(czy.yhid, czy_ksid, czy.dwid);
                // ksid is always replaced by the given department, even when the department lookup
                // finds nothing; in that case the stored department name is kept beside the new
                // id.
                czy.ksid = czy_ksid;
                czy.ksmc = ks == null ? czy.ksmc : ks.mc;
            }
            return czy;
        }

        /// <summary>
        /// 检查操作员对表的操作权限，无权限时设置返回码和信息
        /// </summary>
        public static bool AppCheckOperator(loginCzy czy, string table, string operation, ref string strCode, ref string strMsg)
        {
            CommandInfo cmd = new CommandInfo("select count(*) from " + DbHelper._DM + ".dbo.dm_xtgl_czyqx where czyid=@czyid and bm=@bm and czfs=@czfs");
            cmd.Parameters.Add("@czyid", czy.czyid);
            cmd.Parameters.Add("@bm", table);
            cmd.Parameters.Add("@czfs", operation);
            // One or more matching rights rows grant the operation; strCode and strMsg are left
            // untouched on success.
            if (System.Convert.ToInt32(DbHelper.GetSingle(cmd)) > 0)
            {
                return true;
            }
            strCode = StatusCode._400;
            // For example, operation "edit" gives 没有修改权限, while an unmapped code such as "export"
            // gives 没有export权限.
            strMsg = "没有" + (_czmc.ContainsKey(operation) ? _czmc[operation] : operation) + "权限";
            return false;
        }
    }
}
