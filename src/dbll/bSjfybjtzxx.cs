/*
 * Builds notices and deletes them. tzxxSave makes one unread notice per recipient and puts the
 * insert commands in sqlList and the log commands in logList; it runs nothing, so the caller
 * chooses the transaction. Delete removes the given notices for good, in one transaction, and
 * returns what ExecuteSqlTran returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using db;
using JDBGeneral;

namespace dbll
{
    /// <summary>
    /// 通知信息
    /// </summary>
    public class bSjfybjtzxx : bBase<sj_fybj_tzxx>
    {
        /// <summary>
        /// 给每位接收人生成一条通知：新增语句加入 sqlList，日志加入 logList，由调用方执行
        /// </summary>
        public static void tzxxSave(loginCzy czy, string type, string dyb, string dybid, string title, string content, List<StaffCode> recipients, ArrayList sqlList, ArrayList logList)
        {
            // An empty recipient list adds nothing to either list.
            foreach (StaffCode ry in recipients)
            {
                sj_fybj_tzxx model = new sj_fybj_tzxx();
                model.yhid = czy.yhid;
                // Each notice gets its own id from the sender's unit.
                model.tzid = JImportData.GetTableid(czy.dwid);
                model.type = type;
                model.dyb = dyb;
                model.dybid = dybid;
                model.title = title;
                model.content = content;
                // The notice's unit is the recipient's unit, not the sender's.
                model.dwid = ry.dwid;
                model.jsr = ry.xm;
                model.jsrid = ry.ryid;
                model.fsr = czy.xm;
                model.fsrid = czy.ryid;
                model.fsrq = DateTime.Now;
                model.ydbz = false;
                model.zt = 0;
                model.last_modified = DateTime.Now;

                sqlList.Add(AddSql(model));
                // The log row uses the title as its description, with operation "add".
                logList.Add(bRzBase.WrieteRzSql(model, czy, "add", title));//日志记录
            }
        }

        /// <summary>
        /// 立即删除通知
        /// </summary>
        public static int Delete(List<sj_fybj_tzxx> list)
        {
            ArrayList sqlList = new ArrayList();
            foreach (sj_fybj_tzxx model in list)
            {
                // Rows are matched by yhid and tzid only; other fields of the passed models are
                // ignored.
                CommandInfo cmd = new CommandInfo("delete from " + TableName + " where yhid=@yhid and tzid=@tzid");
                cmd.Parameters.Add("@yhid", model.yhid);
                cmd.Parameters.Add("@tzid", model.tzid);
                sqlList.Add(cmd);
            }
            return DbHelper.ExecuteSqlTran(sqlList);
        }
    }
}
