/*
 * Handles a test request form (申请单) that belongs to one business record. SqdLoad finds the newest
 * active form for the same user, unit, module, person, source table and row, and form type. If
 * there is none, SqdNew builds a new form from a template in memory only. SqdSave writes the form
 * header, a log row and its items in one transaction. SqdJson gives every method the same JSON
 * shape: the form fields plus "add" and "mxList". The helper classes read saved items, void them,
 * and read template items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using db;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dbll
{
    /// <summary>
    /// 检验申请单
    /// </summary>
    public class bSjfybjsqd : bBase<sj_fybj_sqd>
    {
        /// <summary>
        /// 申请单初始化：有申请单时取出，没有时按模板新建（未保存，add 为 true）
        /// </summary>
        public static JObject SqdInit(loginCzy czy, string sqdlx, string grid, string daid, string dyb, string dybid, DateTime djrq, string mkid, dm_xtgl_fybj_sqd template)
        {
            // The form is looked up by the same key that SqdSave and SqdPrint use, so all three
            // see the same form.
            sj_fybj_sqd sqd = SqdLoad(czy, sqdlx, grid, dyb, dybid, mkid);
            if (sqd != null)
            {
                // An existing form is returned with its active items from the database and
                // add=false.
                return SqdJson(sqd, bSjfybjsqdmx.mxLoad(sqd.yhid, sqd.sqdh), false);
            }
            // This form is never saved here. Its sqdh is not kept either: a later SqdSave that
            // finds no form calls SqdNew again and gets a new number.
            sqd = SqdNew(czy, sqdlx, grid, daid, dyb, dybid, mkid, template);
            List<sj_fybj_sqdmx> mxList = new List<sj_fybj_sqdmx>();
            // Only code, name, specimen type and order are copied from the template items; no ids
            // are set because nothing is written.
            foreach (dm_xtgl_fybj_sqdmx x in bDmxtglfybjsqdmx.mxLoad(template.yhid, template.sqdid))
            {
                sj_fybj_sqdmx mx = new sj_fybj_sqdmx();
                mx.sqdh = sqd.sqdh;
                mx.xmdm = x.xmdm;
                mx.xmmc = x.xmmc;
                mx.bbzl = x.bbzl;
                mx.xh = x.xh;
                mxList.Add(mx);
            }
            return SqdJson(sqd, mxList, true);
        }

        /// <summary>
        /// 申请单保存：没有申请单时新建，明细按 mxList 重写
        /// </summary>
        public static JObject SqdSave(loginCzy czy, string sqdlx, string grid, string daid, string dyb, string dybid, DateTime djrq, string mkid, dm_xtgl_fybj_sqd template, JArray mxList)
        {
            ArrayList list = new ArrayList();
            sj_fybj_sqd sqd = SqdLoad(czy, sqdlx, grid, dyb, dybid, mkid);
            // add decides both insert versus update and the operation written to the log.
            bool add = sqd == null;
            if (add)
            {
                sqd = SqdNew(czy, sqdlx, grid, daid, dyb, dybid, mkid, template);
                list.Add(AddSql(sqd));
            }
            else
            {
                // Only last_modified is changed on an existing header; the template and the other
                // arguments do not alter it.
                sqd.last_modified = DateTime.Now;
                list.Add(UpdateSql(sqd));
            }
            // The log command goes into the same list, so it commits or rolls back with the form.
            list.Add(OperationLogService.WrieteRzSql(sqd, czy, JString.boolToCzfs(add), "两癌检验申请单保存"));//日志记录

            // Old items are voided (zt=1) before the new inserts in the list. The void only
            // touches zt=0 rows, so putting it after the inserts would void the new items too.
            list.Add(bSjfybjsqdmx.DeleteSql(sqd.yhid, sqd.sqdh));
            List<sj_fybj_sqdmx> mxs = new List<sj_fybj_sqdmx>();
            foreach (JToken item in mxList)
            {
                sj_fybj_sqdmx mx = new sj_fybj_sqdmx();
                mx.yhid = sqd.yhid;
                mx.mxid = JImportData.GetTableid(czy.dwid);
                mx.dwid = sqd.dwid;
                mx.sqdh = sqd.sqdh;
                mx.xmdm = (string)item["xmdm"];
                mx.xmmc = (string)item["xmmc"];
                mx.bbzl = (string)item["bbzl"];
                mx.tmh = (string)item["tmh"];
                // Items are renumbered 1..n in array order. The barcode tmh is taken from the
                // client, and a missing key gives null.
                mx.xh = mxs.Count + 1;
                mx.zt = 0;
                mx.last_modified = DateTime.Now;
                list.Add(bSjfybjsqdmx.AddSql(mx));
                mxs.Add(mx);
            }
            // Header, log, void and all item inserts commit together, or none of them do.
            DbHelper.ExecuteSqlTran(list);

            // The items built here are returned instead of being read back, so they carry the new
            // numbering.
            return SqdJson(sqd, mxs, add);
        }

        /// <summary>
        /// 申请单打印：已保存的申请单及明细，加姓名、年龄
        /// </summary>
        public static JObject SqdPrint(loginCzy czy, string sqdlx, string grid, string daid, string dyb, string dybid, DateTime djrq, string mkid, dm_xtgl_fybj_sqd template)
        {
            sj_fybj_sqd sqd = SqdLoad(czy, sqdlx, grid, dyb, dybid, mkid);
            if (sqd == null)
            {
                // Printing needs a saved form; an unsaved template form from SqdInit is not
                // enough.
                throw new Exception("请先保存申请单");
            }
            JObject json = SqdJson(sqd, bSjfybjsqdmx.mxLoad(sqd.yhid, sqd.sqdh), false);
            PersonalInfo grxx = PersonalInfoService.GetModel(czy.yhid, grid);
            if (grxx != null)
            {
                string jhny = string.Empty, unit = string.Empty;
                int old = 0;
                // Age is worked out from the birth date to the registration date djrq. Only the
                // text result jhny is sent, as "nl"; old and unit are not used.
                JString.GetYzNlYl("nl", grxx.csrq, djrq, ref jhny, ref old, ref unit);
                json.Add("xm", grxx.xm);
                // When no personal record is found, the JSON has no xm or nl keys at all.
                json.Add("nl", jhny);
            }
            return json;
        }

        /// <summary>
        /// 本单位该业务记录最新的申请单
        /// </summary>
        private static sj_fybj_sqd SqdLoad(loginCzy czy, string sqdlx, string grid, string dyb, string dybid, string mkid)
        {
            CommandInfo cmd = new CommandInfo(string.Empty);
            cmd.Parameters.Add("@yhid", czy.yhid);
            cmd.Parameters.Add("@dwid", czy.dwid);
            cmd.Parameters.Add("@mkid", mkid);
            cmd.Parameters.Add("@grid", grid);
            cmd.Parameters.Add("@dyb", dyb);
            cmd.Parameters.Add("@dybid", dybid);
            cmd.Parameters.Add("@sqdlx", sqdlx);
            // Only active forms (zt=0) match, newest sqrq first, so the latest of several forms
            // wins.
            List<sj_fybj_sqd> list = Select(cmd, "yhid=@yhid and zt=0 and dwid=@dwid and mkid=@mkid and grid=@grid and dyb=@dyb and dybid=@dybid and sqdlx=@sqdlx order by sqrq desc");
            return list.Count > 0 ? list[0] : null;
        }

        private static sj_fybj_sqd SqdNew(loginCzy czy, string sqdlx, string grid, string daid, string dyb, string dybid, string mkid, dm_xtgl_fybj_sqd template)
        {
            sj_fybj_sqd sqd = new sj_fybj_sqd();
            sqd.yhid = czy.yhid;
            sqd.sqdh = JImportData.GetTableid(czy.dwid);
            sqd.dwid = czy.dwid;
            // The template's department is used when it has one; otherwise the operator's current
            // department is used.
            sqd.ksid = string.IsNullOrEmpty(template.ksid) ? czy.ksid : template.ksid;
            sqd.grid = grid;
            sqd.daid = daid;
            sqd.dyb = dyb;
            sqd.dybid = dybid;
            sqd.mkid = mkid;
            sqd.sqdlx = sqdlx;
            sqd.sqdmc = template.sqdmc;
            sqd.sqddm = template.sqddm;
            sqd.sqrq = DateTime.Now;
            sqd.zt = 0;
            sqd.last_modified = DateTime.Now;
            return sqd;
        }

        private static JObject SqdJson(sj_fybj_sqd sqd, List<sj_fybj_sqdmx> mxList, bool add)
        {
            // The model is serialised and parsed back to get a JObject that can take the extra
            // keys.
            JObject json = JObject.Parse(JsonConvert.SerializeObject(sqd));
            json.Add("add", add);
            json.Add("mxList", JArray.Parse(JsonConvert.SerializeObject(mxList)));
            return json;
        }
    }

    /// <summary>
    /// 检验申请单明细
    /// </summary>
    public class bSjfybjsqdmx : bBase<sj_fybj_sqdmx>
    {
        /// <summary>
        /// 分组标本：申请单明细的标本种类数（每组一个条码）
        /// </summary>
        public static int groupNumberLoad(string yhid, string dwid, string sqdh)
        {
            // Counts distinct specimen types among active items: for example, types 血, 血, 尿 give
            // 2. Null types are not counted by count(distinct).
            CommandInfo cmd = new CommandInfo("select count(distinct bbzl) from " + TableName + " where yhid=@yhid and dwid=@dwid and sqdh=@sqdh and zt=0");
            cmd.Parameters.Add("@yhid", yhid);
            cmd.Parameters.Add("@dwid", dwid);
            cmd.Parameters.Add("@sqdh", sqdh);
            return Convert.ToInt32(DbHelper.GetSingle(cmd));
        }

        public static List<sj_fybj_sqdmx> mxLoad(string yhid, string sqdh)
        {
            CommandInfo cmd = new CommandInfo(string.Empty);
            cmd.Parameters.Add("@yhid", yhid);
            cmd.Parameters.Add("@sqdh", sqdh);
            // Returns active items in print order xh.
            return Select(cmd, "yhid=@yhid and sqdh=@sqdh and zt=0 order by xh");
        }

        /// <summary>
        /// 作废申请单原有的明细
        /// </summary>
        public static CommandInfo DeleteSql(string yhid, string sqdh)
        {
            // A soft delete: rows stay with zt=1 and a fresh last_modified. The command is only
            // returned, for the caller's transaction.
            CommandInfo cmd = new CommandInfo("update " + TableName + " set zt=1, last_modified=@last_modified where yhid=@yhid and sqdh=@sqdh and zt=0");
            cmd.Parameters.Add("@yhid", yhid);
            cmd.Parameters.Add("@sqdh", sqdh);
            cmd.Parameters.Add("@last_modified", DateTime.Now);
            return cmd;
        }
    }

    /// <summary>
    /// 申请单模板项目
    /// </summary>
    public class bDmxtglfybjsqdmx : bBase<dm_xtgl_fybj_sqdmx>
    {
        public static List<dm_xtgl_fybj_sqdmx> mxLoad(string yhid, string sqdid)
        {
            CommandInfo cmd = new CommandInfo(string.Empty);
            cmd.Parameters.Add("@yhid", yhid);
            cmd.Parameters.Add("@sqdid", sqdid);
            // Returns only active template items, in template order.
            return Select(cmd, "yhid=@yhid and sqdid=@sqdid and zt=0 order by xh");
        }
    }
}
