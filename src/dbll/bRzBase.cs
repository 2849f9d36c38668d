/*
 * Builds, but does not run, the insert command for one row of the shared operation log. Callers
 * add it to the same transaction list as the change it records.
 */
using System;
using db;
using JDBGeneral;
using Newtonsoft.Json;

namespace dbll
{
    /// <summary>
    /// 操作日志：所有表写同一张日志表 rz_czrz
    /// </summary>
    public class bRzBase
    {
        public static CommandInfo WrieteRzSql(object model, loginCzy czy, string czfs, string czms)
        {
            CommandInfo cmd = new CommandInfo("insert into " + DbHelper._FN + ".dbo.rz_czrz (yhid,rzid,bm,czfs,czms,nr,czyid,czy,dwid,czsj) values (@yhid,@rzid,@bm,@czfs,@czms,@nr,@czyid,@czy,@dwid,@czsj)");
            cmd.Parameters.Add("@yhid", czy.yhid);
            // Format "N" gives 32 hex digits with no hyphens.
            cmd.Parameters.Add("@rzid", Guid.NewGuid().ToString("N"));
            // The table name comes from the model type's DbTable attribute; a null model leaves bm
            // null.
            cmd.Parameters.Add("@bm", model == null ? null : ((DbTable)model.GetType().GetCustomAttributes(typeof(DbTable), false)[0]).Name);
            cmd.Parameters.Add("@czfs", czfs);
            cmd.Parameters.Add("@czms", czms);
            // The whole model is stored as JSON; a null model is written as the text "null".
            cmd.Parameters.Add("@nr", JsonConvert.SerializeObject(model));
            cmd.Parameters.Add("@czyid", czy.czyid);
            cmd.Parameters.Add("@czy", czy.xm);
            cmd.Parameters.Add("@dwid", czy.dwid);
            cmd.Parameters.Add("@czsj", DateTime.Now);
            return cmd;
        }
    }
}
