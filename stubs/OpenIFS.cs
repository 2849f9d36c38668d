// 消息平台的替身：真正的消息平台在此无法得到；lascMessageSend 记下它要发送的消息（替身自己的表 ifs_message）。
using System;
using System.Collections;
using db;
using JDBGeneral;

namespace AppOpenIFS
{
    public static class OpenIFS
    {
        /// <summary>
        /// 发送两癌筛查结果消息
        /// </summary>
        public static void lascMessageSend(sj_lasc_scdj scdj)
        {
            CommandInfo cmd = new CommandInfo("insert into " + DbHelper._FN + ".dbo.ifs_message (yhid,djid,sjhm,xxnr,fssj) values (@yhid,@djid,@sjhm,@xxnr,@fssj)");
            cmd.Parameters.Add("@yhid", scdj.yhid);
            cmd.Parameters.Add("@djid", scdj.djid);
            cmd.Parameters.Add("@sjhm", scdj.lxdh);
            cmd.Parameters.Add("@xxnr", "您的两癌筛查（筛查编号" + scdj.scbh + "）已完成，请到" + (string.IsNullOrEmpty(scdj.lasc_scdwmc) ? scdj.djjgmc : scdj.lasc_scdwmc) + "领取筛查结果。");
            cmd.Parameters.Add("@fssj", DateTime.Now);
            DbHelper.ExecuteSqlTran(new ArrayList { cmd });
        }
    }
}
