/*
 * Returns one setting value, preferring the row for the given dwid over the row with an empty
 * dwid.
 */
using JDBGeneral;

namespace dbll
{
    /// <summary>
    /// 系统设置：先取单位的设置，没有时取用户的设置（dwid 为空）
    /// </summary>
    public static class LocalSystemSettingService
    {
        public static string getDqz(string yhid, string dwid, string code)
        {
            // order by dwid desc puts a non-empty dwid before '': with rows for dwid X and '', X
            // wins; with only the '' row, that row is returned.
            CommandInfo cmd = new CommandInfo("select top 1 csz from " + DbHelper._DM + ".dbo.dm_xtgl_xtsz where yhid=@yhid and csdm=@csdm and (dwid=@dwid or dwid='') order by dwid desc");
            cmd.Parameters.Add("@yhid", yhid);
            cmd.Parameters.Add("@dwid", dwid);
            cmd.Parameters.Add("@csdm", code);
            object value = DbHelper.GetSingle(cmd);
            return value == null ? null : value.ToString();
        }
    }
}
