/*
 * Serves requests for yearly task counts. It reads task definitions as a two-level tree, lists the
 * per-region detail rows of one task, saves a task, and saves one region's count. Each public
 * method builds SQL from request values and the logged-in operator, writes into the shared _json
 * buffer and strCode/strMsg, and returns them wrapped by JString.CallBackCode. The constructor
 * must run first, because it resolves the operator and the _topxzjb limit that rwsSave uses.
 * Exceptions are caught and their message is returned; the code stays 400 unless a step had
 * already set 200.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using db;
using dbll;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppLasc
{
    public class dm_lasc_rws
    {
        /// <summary>
        /// Operator whose yhid, dwid, ryid, czyjb and dqid scope every query and check below.
        /// </summary>
        private loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Set to 400 by the constructor and switched to 200 only on success paths, so any early
        /// exit reports 400.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Accumulates payload text across calls on the same instance; each return trims trailing
        /// commas before wrapping.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Overwritten in the constructor; rwsSave rejects operators whose czyjb is greater than
        /// this value.
        /// </summary>
        private int _topxzjb=4;

        public dm_lasc_rws(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                // With no operator object passed in, the operator is loaded from the czyid and
                // czy_ksid request values.
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }

            // Reads setting "109005" for the operator's yhid and dwid; a non-numeric value throws
            // here, outside any method's try block.
            _topxzjb = Convert.ToInt32(LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "109005"));
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Root nodes are the distinct active task names of module 211. Each root's key is the
        /// GetChineseSpell value of its title, and its pid is "-1". Children are that name's rows,
        /// newest nf first, each marked as a leaf, with pid set to the root key and the year
        /// prefixed to the title.
        /// </summary>
        public string rwsTree()
        {
            try
            {
                DataTable p = DbHelper.Query("select distinct rwmc as title from " + DbHelper._DM + ".dbo.dm_xtgl_lasc_rws where  zt=0 and yhid='" + Czy.yhid + "' and mkid='211'").Tables[0];
                DataTable q = new DataTable();
                JArray json = new JArray();
                if (p.Rows.Count > 0)
                {
                    // Round-tripping through JSON turns each DataTable row into a JObject whose
                    // properties are the column names, so nodes can be extended.
                    json = JArray.Parse(JsonConvert.SerializeObject(p));
                    foreach (JObject jo in json)
                    {
                        string value = JString.GetChineseSpell(jo["title"].ToString());
                        jo.Add("key", value);
                        jo.Add("pid", "-1");
                        JArray json2 = new JArray();
                        // The aliased key, isLeaf, pid and title columns come before *, so every
                        // other task column is also carried on each child node.
                        q = DbHelper.Query("select rwid as [key],convert(bit,1) as isLeaf,'" + SqlText(value) + "' as pid,convert(varchar,nf)+rwmc as title,* from " + DbHelper._DM + ".dbo.dm_xtgl_lasc_rws where  zt=0 and yhid='" + Czy.yhid + "' and mkid='211' and rwmc='" + SqlText(jo["title"]) + "' order by nf desc").Tables[0];
                        if (q.Rows.Count > 0)
                        {
                            json2 = JArray.Parse(JsonConvert.SerializeObject(q));
                        }
                        // A root whose query returns no rows still gets an empty children array.
                        jo.Add("children", json2);
                    }
                }
                p.Dispose();
                // q is a fresh empty table when there were no roots, so this dispose never sees
                // null.
                q.Dispose();
                _json.Append(JsonConvert.SerializeObject(json));
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// Returns the detail rows of the requested rwid. dqid is matched by LIKE prefix from
        /// GetDqid_xq, so every region under the operator's area is included, ordered by dqid.
        /// </summary>
        public string rwsGrid()
        {
            try
            {
                string rwid = requst["rwid"];
                DataTable p = DbHelper.Query("select * from " + DbHelper._DM + ".dbo.vw_xtgl_lasc_rws_mx where zt=0 and yhid='" + Czy.yhid + "' and rwid='" + SqlText(rwid) + "' and dqid like '" + JString.GetDqid_xq(Czy.czyjb, Czy.dqid) + "%' order by dqid asc").Tables[0];
                p.Dispose();
                strCode = StatusCode._200;
                _json.Append(JString.DataTableToDataGrid(p));
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// Creates or updates a task. The permission check uses "add" or "edit" depending only on
        /// whether rwid was sent, and IsNew is then reset from whether the row exists. For example,
        /// a sent rwid with no stored row is checked as an edit but saved as a new task with a
        /// fresh rwid.
        /// </summary>
        public string rwsSave() {
            try
            {
                bool IsNew = true;
                string rwid = requst["rwid"];
                if (!string.IsNullOrEmpty(rwid))
                {
                    IsNew = false;
                }

                string czfs = JString.boolToCzfs(IsNew);
                // On refusal, AppCheckOperator fills strCode and strMsg through ref, and those
                // values are returned unchanged.
                if (bLoginCzy.AppCheckOperator(Czy, "dm_xtgl_lasc_rws", czfs, ref strCode, ref strMsg))
                {
                    ArrayList alSql = new ArrayList();
                    // Stays 0 for new tasks, so the detail-row rebuild further down only ever runs
                    // for existing tasks.
                    byte oldxzjb = 0;
                    dm_xtgl_lasc_rws model = bDmxtgllascrws.GetModel(Czy.yhid, rwid);
                    if (model == null)
                    {
                        model = new dm_xtgl_lasc_rws();
                        model.yhid = Czy.yhid;
                        model.rwid = JImportData.GetTableid(Czy.dwid);
                        model.mkid = "211";
                        model.rw_zdrq = DateTime.Now;
                        model.rw_zddwid = Czy.dwid;
                        model.rw_zddwmc = Czy.dwmc;
                        model.rw_zdr = Czy.xm;
                        model.rw_zdrid = Czy.ryid;
                        model.dwid = Czy.dwid;
                        model.zt = 0;

                        IsNew = true;
                    }
                    else
                    {
                        oldxzjb = model.rw_pq_xzjb;
                        // The change log is queued ahead of the update and built before any
                        // request value is applied to the model.
                        alSql.Add(bRzdmxtgllascrws.WrieteRzSql(model, Czy, "edit", "任务数变更"));

                        IsNew = false;
                    }

                    // Each field keeps its stored value when its request value is missing or
                    // empty; rwmc is tested only for null, so an empty rwmc clears the name.
                    model.nf = requst["nf"] == null || string.IsNullOrEmpty(requst["nf"]) ? model.nf : Convert.ToInt32(requst["nf"]);
                    model.rwmc = requst["rwmc"] == null ? model.rwmc : Convert.ToString(requst["rwmc"]);
                    if (!string.IsNullOrEmpty(requst["zxsd"]))
                    {
                        // zxsd carries "start,end". Without a comma only the start is set, and an
                        // empty part keeps the old value; both parts go through
                        // JString.GMTToLocal.
                        string kssj = requst["zxsd"].Split(',').Length == 0 ? "" : requst["zxsd"].Split(',')[0];
                        string jssj = requst["zxsd"].Split(',').Length > 1 ? requst["zxsd"].Split(',')[1] : "";
                        model.rw_kssj = string.IsNullOrEmpty(kssj) ? model.rw_kssj : JString.GMTToLocal(kssj);
                        model.rw_jssj = string.IsNullOrEmpty(jssj) ? model.rw_jssj : JString.GMTToLocal(jssj);
                    }
                    model.rwzs = requst["rwzs"] == null || string.IsNullOrEmpty(requst["rwzs"]) ? model.rwzs : Convert.ToInt64(requst["rwzs"]);
                    model.rw_pqrw = requst["rw_pqrw"] == null || string.IsNullOrEmpty(requst["rw_pqrw"]) ? model.rw_pqrw : Convert.ToBoolean(requst["rw_pqrw"]);
                    model.rw_pq_xzjb = requst["rw_pq_xzjb"] == null || string.IsNullOrEmpty(requst["rw_pq_xzjb"]) ? model.rw_pq_xzjb : Convert.ToByte(requst["rw_pq_xzjb"]);
                    // Any level other than the byte default turns area assignment on and names
                    // levels 2 to 6; other levels leave rw_pq_xzjbmc as it was.
                    if (model.rw_pq_xzjb != DefaultValue.DefaultValueForByte)
                    {
                        model.rw_pqrw = true;
                        switch (model.rw_pq_xzjb)
                        {
                            case 2:
                                model.rw_pq_xzjbmc = "省级";
                                break;
                            case 3:
                                model.rw_pq_xzjbmc = "市级";
                                break;
                            case 4:
                                model.rw_pq_xzjbmc = "县级";
                                break;
                            case 5:
                                model.rw_pq_xzjbmc = "乡级";
                                break;
                            case 6:
                                model.rw_pq_xzjbmc = "村级";
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        model.rw_pqrw = false;
                    }
                    model.last_modified = DateTime.Now;

                    // The checks run in order and only the first failure sets strMsg. For a new
                    // task rw_zdrid was just set to the operator, so the creator check passes.
                    // Example: czyjb 5 with _topxzjb 4 is refused.
                    if (model.wczs != DefaultValue.DefaultValueForInt)
                    {
                        strMsg = "已完成的任务不能变更";
                    }
                    else if (model.rwzs < 1)
                    {
                        strMsg = "任务数必须大于0";
                    }
                    else if (model.rw_zdrid != Czy.ryid)
                    {
                        strMsg = "非任务制定人不能操作";
                    }
                    else if (Czy.czyjb > _topxzjb)
                    {
                        strMsg = "任务数设置只能由最高级管理员设置";
                    }
                    // Runs even after a failed check, and its message then replaces the earlier
                    // one. It finds another active task with the same name, module and year.
                    object nf = DbHelper.GetSingle("select rwid from " + DbHelper._DM + ".dbo.dm_xtgl_lasc_rws where rwmc='" + SqlText(model.rwmc) + "' and mkid='" + model.mkid + "' and zt=0 and yhid='" + Czy.yhid + "' and nf='" + model.nf.ToString() + "' and rwid<>'" + SqlText(model.rwid) + "'");
                    if (nf != null)
                    {
                        strMsg = "今年已待完成任务存在";
                    }

                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (IsNew)
                        {
                            alSql.Add(bDmxtgllascrws.AddSql(model));
                            // New tasks are logged after their insert, whereas edits were logged
                            // before the update.
                            alSql.Add(bRzdmxtgllascrws.WrieteRzSql(model, Czy, "add", "任务数设置"));
                        }
                        else
                        {
                            alSql.Add(bDmxtgllascrws.UpdateSql(model));
                        }

                        // When an existing task's level changes, all its detail rows are deleted.
                        // They are recreated with zero counts from active regions at the new level
                        // within the operator's dqid prefix. For example, a change from 3 to 4
                        // replaces city rows with county rows.
                        if (oldxzjb != 0)
                        {
                            if (oldxzjb != model.rw_pq_xzjb)
                            {
                                alSql.Add("delete " + DbHelper._DM + ".dbo.dm_xtgl_lasc_rws_mx where rwid='" + SqlText(model.rwid) + "'");
                                alSql.Add("insert into " + DbHelper._DM + ".dbo.dm_xtgl_lasc_rws_mx select distinct yhid,'" + SqlText(model.rwid) + "' as rwid,dqid,0 as rws,null as wcs,0 as zt,GETDATE() as last_modified from " + DbHelper._DM + ".dbo.dm_xtgl_xzdq where zt=0 and dqid like '" + JString.GetDqid_xq(Czy.czyjb, Czy.dqid) + "%' and xzjb='" + model.rw_pq_xzjb.ToString() + "' and yhid='" + Czy.yhid + "'");
                            }
                        }

                        // All queued statements, including log and rebuild, go to one
                        // ExecuteSqlTran call.
                        DbHelper.ExecuteSqlTran(alSql);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// Sets one region's count for a task, always checked as an "edit" permission. The parent
        /// task must exist, the count must not exceed rwzs, and the sum over all regions must not
        /// exceed rwzs either.
        /// </summary>
        public string rwsMxSave()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "dm_xtgl_lasc_rws", "edit", ref strCode, ref strMsg))
                {
                    string rwid = requst["rwid"];
                    string dqid = requst["dqid"];
                    // A missing rws converts to 0; non-numeric text throws and ends up in the
                    // catch.
                    int rws = Convert.ToInt32(requst["rws"]);
                    bool IsNew = false;
                    ArrayList alSql = new ArrayList();

                    dm_xtgl_lasc_rws modeldm_xtgl_lasc_rws = bDmxtgllascrws.GetModel(Czy.yhid, rwid);
                    if (modeldm_xtgl_lasc_rws != null)
                    {
                        dm_xtgl_lasc_rws_mx model = bDmxtgllascrwsmx.GetModel(Czy.yhid, rwid, dqid);
                        if (model == null)
                        {
                            model = new dm_xtgl_lasc_rws_mx();
                            model.yhid = Czy.yhid;
                            model.rwid = rwid;
                            model.dqid = dqid;
                            model.zt = 0;
                            model.last_modified = DateTime.Now;

                            IsNew = true;
                        }
                        else
                        {
                            IsNew = false;
                            alSql.Add(bRzdmxtgllascrwsmx.WrieteRzSql(model, Czy, "edit", "地区任务数据更新"));
                        }

                        model.rws = requst["rws"] == null || string.IsNullOrEmpty(requst["rws"]) ? model.rws : Convert.ToInt32(requst["rws"]);

                        if(rws>modeldm_xtgl_lasc_rws.rwzs)
                        {
                            strMsg = "地区任务数不能大于总任务数";
                        }
                        // This region's stored row is excluded so an update replaces its old count
                        // instead of adding to it. Example: rwzs 100, other regions 70, rws 40
                        // gives 110 and is refused.
                        object sums = DbHelper.GetSingle("select isnull(SUM(rws),0) as number from " + DbHelper._DM + ".dbo.dm_xtgl_lasc_rws_mx  where rwid='" + SqlText(model.rwid) + "' and dqid<>'"+ SqlText(model.dqid)+"'");
                        int rwsum = model.rws + Convert.ToInt32(sums);
                        if (rwsum>modeldm_xtgl_lasc_rws.rwzs)
                        {
                            strMsg = "片区任务数汇总大于总任务数";
                        }
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            
                            if (IsNew)
                            {
                                alSql.Add(bDmxtgllascrwsmx.AddSql(model));
                                alSql.Add(bRzdmxtgllascrwsmx.WrieteRzSql(model, Czy, "add", "地区任务数据新增"));
                            }
                            else
                            {
                                alSql.Add(bDmxtgllascrwsmx.UpdateSql(model));
                            }
                            DbHelper.ExecuteSqlTran(alSql);
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                            // After saving, all detail rows of the task are returned without the
                            // region-prefix filter that rwsGrid applies.
                            DataTable p = DbHelper.Query("select * from " + DbHelper._DM + ".dbo.vw_xtgl_lasc_rws_mx where zt=0 and yhid='" + Czy.yhid + "' and rwid='" + SqlText(model.rwid) + "' order by dqid asc").Tables[0];
                            p.Dispose();
                            _json.Append(JString.DataTableToDataGrid(p));
                        }
                    }
                    else
                    {
                        // Reached when rwid names no task for this yhid; strCode stays as the
                        // permission check left it.
                        strMsg = "没有找到对应的任务计划";
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
    }
}
