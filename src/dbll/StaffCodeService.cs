/*
 * Lists active staff in one unit who hold a given permission code, through a subquery on
 * dm_xtgl_ryqx.
 */
using System.Collections.Generic;
using db;
using JDBGeneral;

namespace dbll
{
    /// <summary>
    /// 人员
    /// </summary>
    public class StaffCodeService : bBase<StaffCode>
    {
        /// <summary>
        /// 单位中持有某权限代码的人员
        /// </summary>
        public static List<StaffCode> ryidListLoad(string code, string yhid, string dwid)
        {
            CommandInfo cmd = new CommandInfo(string.Empty);
            cmd.Parameters.Add("@yhid", yhid);
            cmd.Parameters.Add("@dwid", dwid);
            cmd.Parameters.Add("@qxdm", code);
            // The public Select adds no filters, so yhid and zt=0 are written out here; @yhid
            // serves both the outer query and the subquery.
            return Select(cmd, "yhid=@yhid and zt=0 and dwid=@dwid and ryid in (select ryid from " + DbHelper._DM + ".dbo.dm_xtgl_ryqx where yhid=@yhid and qxdm=@qxdm)");
        }
    }
}
