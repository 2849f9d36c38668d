/*
 * Reads, lists, prepares, saves and soft-deletes follow-up records that hang off a registration
 * record, driven by parameters from the HttpRequest held by the instance. Each public method sets
 * strCode and strMsg, appends any payload to _json, and returns all three through
 * JString.CallBackCode. strCode starts at the 400 status and moves to 200 only on success paths,
 * so an early return, a validation message or a caught exception all come back as 400 with strMsg
 * holding the reason. Writes are gathered as SQL strings in an ArrayList and run together through
 * DbHelper.ExecuteSqlTran. _json is never cleared, so a second call on the same instance would
 * return the first call's payload followed by its own.
 */
using db;
using dbll;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace AppLasc
{
    /// <summary>
    /// State here is per instance: the constructor binds one request and one operator, and
    /// whichever public method runs then mutates the status fields and the payload builder.
    /// </summary>
    public class sj_lasc_sfdj
    {
        /// <summary>
        /// Operator whose yhid scopes every service lookup; its ryid and dwid also supply defaults
        /// and are compared against a record's follower and institution in save and delete.
        /// </summary>
        private loginCzy Czy;
        /// <summary>
        /// Source of every parameter; the HttpRequest indexer returns null for a key that is
        /// absent, which the null checks below rely on.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Reset to the 400 status in the constructor and passed by ref into the permission checks,
        /// which may overwrite it.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Payload text handed to CallBackCode after trailing commas are trimmed; it stays empty on
        /// every failure path.
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// A non-null _Czy must be a loginCzy or the cast throws; when it is null the operator is
        /// loaded from the czyid and czy_ksid request parameters instead.
        /// </summary>
        public sj_lasc_sfdj(HttpRequest res, object _Czy)
        {
            //设置全局
            this.requst = res;
            // Failure is the default status, so any path that never reaches an explicit 200
            // assignment reports 400.
            this.strCode = JGeneral.StatusCode._400;
            this.strMsg = string.Empty;
            if (_Czy != null)
            {
                this.Czy = (loginCzy) _Czy;
            }
            else
            {
                //查询当前操作员
                this.Czy = dbll.bLoginCzy.LoadCzy(this.requst["czyid"], this.requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlSafe(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null is returned as null, which string interpolation and
            // concatenation then render as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 获取筛查确认列表
        /// <summary>
        /// 获取筛查确认列表
        /// </summary>
        /// <returns></returns>
        public string lascSfSearch()
        {
            // Any exception, from the query or from a date conversion, is caught below, so the
            // method always returns a CallBackCode result rather than throwing.
            try
            {
                // Requires the browse operation; on refusal AppCheckOperator has already filled
                // strCode and strMsg through ref, and the result goes back with an empty payload.
                if (!dbll.bLoginCzy.AppCheckOperator(this.Czy, "sj_lasc_sfdj", "browse", ref strCode, ref strMsg))
                {
                    return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                }

                //链接数据表生成
                StringBuilder str = new StringBuilder();

                // Each fragment starts with " and " so fragments chain after the fixed "where 1=1"
                // of the final query; a parameter that is missing or empty adds nothing.
                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    // This and the other like filters match anywhere in the column through the
                    // surrounding % signs, while sfjgid, sclx and groupid below need an exact
                    // match.
                    str.Append($" and xm like '%{SqlSafe(requst["xm"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["sfjgid"]))
                {
                    str.Append($" and sfjgid ='{SqlSafe(requst["sfjgid"])}'");
                }
                if (!string.IsNullOrEmpty(requst["sclx"]))
                {
                    str.Append($" and sclx ='{SqlSafe(requst["sclx"])}'");
                }
                if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                {
                    str.Append($" and sfz_hm like '%{SqlSafe(requst["sfz_hm"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["groupid"]))
                {
                    str.Append($" and groupid='{SqlSafe(requst["groupid"])}'");
                }
                if (!string.IsNullOrEmpty(requst["groupname"]))
                {
                    str.Append($" and groupname like '%{SqlSafe(requst["groupname"])}%'");
                }
                // dqlx picks which columns the shortened dqid is matched against as a prefix; a
                // missing or unrecognised dqlx falls through the switch and adds no area filter at
                // all.
                string dqid = requst["dqid"];
                string dqlx = requst["dqlx"];
                string strDqid = SqlSafe(JString.ShorDqid(dqid));
                switch (dqlx)
                {
                    case "hkdz":
                        str.Append($" and hkdz_dqid like '{strDqid}%'");
                        break;
                    case "jtzz":
                        str.Append($" and jtzz_dqid like '{strDqid}%'");
                        break;
                    case "sfdz":
                        str.Append($" and dqid like '{strDqid}%'");
                        break;
                    // "or" keeps a row when any one of the three columns starts with the prefix;
                    // "and" keeps it only when all three do.
                    case "or":
                        str.Append($" and (dqid like '{strDqid}%' or jtzz_dqid like '{strDqid}%' or hkdz_dqid like '{strDqid}%')");
                        break;
                    case "and":
                        str.Append($" and (dqid like '{strDqid}%' and jtzz_dqid like '{strDqid}%' and hkdz_dqid like '{strDqid}%')");
                        break;
                }
                // sfrq is expected as "start,end" and either half may be empty, so ",X" sets only
                // an upper bound and "X" or "X," only a lower one.
                if (!string.IsNullOrEmpty(requst["sfrq"]))
                {
                    // Split always returns at least one element, so index 0 is always present;
                    // index 1 exists only when a comma is present, and any parts after a second
                    // comma are ignored.
                    var str_sfrq1 = requst["sfrq"].Split(',').Length > 0 ? requst["sfrq"].Split(',')[0] : "";
                    var str_sfrq2 = requst["sfrq"].Split(',').Length > 1 ? requst["sfrq"].Split(',')[1] : "";
                    // The upper bound is the converted end day plus one day, compared with "<", so
                    // any time of day on the end day still matches; e.g. an end of day D gives
                    // sfrq < D+1 at midnight.
                    if (!string.IsNullOrEmpty(str_sfrq1)) { str.Append($" and sfrq>='{JString.GMTToLocal(str_sfrq1).ToString("yyyy-MM-dd")}'"); }
                    if (!string.IsNullOrEmpty(str_sfrq2)) { str.Append($" and sfrq<'{JString.GMTToLocal(str_sfrq2).AddDays(1).ToString("yyyy-MM-dd")}'"); }
                }
                // Same "start,end" handling and inclusive end day as sfrq, applied to lasc_rq.
                if (!string.IsNullOrEmpty(requst["lasc_rq"]))
                {
                    var str_lasc_rq1 = requst["lasc_rq"].Split(',').Length > 0 ? requst["lasc_rq"].Split(',')[0] : "";
                    var str_lasc_rq2 = requst["lasc_rq"].Split(',').Length > 1 ? requst["lasc_rq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(str_lasc_rq1)) { str.Append($" and lasc_rq>='{JString.GMTToLocal(str_lasc_rq1).ToString("yyyy-MM-dd")}'"); }
                    if (!string.IsNullOrEmpty(str_lasc_rq2)) { str.Append($" and lasc_rq<'{JString.GMTToLocal(str_lasc_rq2).AddDays(1).ToString("yyyy-MM-dd")}'"); }
                }
                // Both age bounds are inclusive and are sent as quoted literals.
                if (!string.IsNullOrEmpty(requst["nl1"])) { str.Append($" and nl>='{SqlSafe(requst["nl1"])}'"); }
                if (!string.IsNullOrEmpty(requst["nl2"])) { str.Append($" and nl<='{SqlSafe(requst["nl2"])}'"); }

                //查询结果返回
                string strSql = $"select * from {DbHelper._FN}.dbo.vw_lasc_scdj where 1=1 {str} order by sfrq asc";
                // The query reads the vw_lasc_scdj view in the database named by DbHelper._FN,
                // ordered by sfrq ascending, and only the first table of the result set is used.
                DataTable dt = DbHelper.Query(strSql).Tables[0];
                dt.Dispose();
                JArray List = new JArray();
                // With no rows the empty JArray is kept, so the grid conversion still receives a
                // valid array.
                if (dt.Rows.Count > 0)
                {
                    // Json.NET serialises a DataTable as an array of objects keyed by column name,
                    // one object per row.
                    List = JArray.Parse(JsonConvert.SerializeObject(dt));
                }
                // The output of JString.JarrayToDataGrid becomes the payload as it stands.
                _json.Append(JString.JarrayToDataGrid(List));
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                // strCode stays at 400 here; only the message, passed through JString.ReplaceAll,
                // reaches the caller.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            //返回查询结果
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 随访列表数据
        /// <summary>
        /// 获取随访确认列表
        /// </summary>
        /// <returns></returns>
        public string lascSfList()
        {
            try
            {
                JArray sfllist = new JArray();
                // Loads the follow-ups of one registration, newest first, scoped by the operator's
                // yhid; a missing djid renders as djid='' and only matches rows with an empty
                // djid.
                List<db.sj_lasc_sfdj> searList = dbll.ScreeningFollowUpService.GetModelFilter(this.Czy.yhid, " and djid='" + SqlSafe(this.requst["djid"]) + "' order by sfrq desc");
                if (searList.Count > 0)
                {
                    //将数据表序列化输出
                    sfllist = JArray.Parse(JsonConvert.SerializeObject(searList));
                    // Numbers follow the descending date order, so xh 1 is the most recent
                    // follow-up; e.g. three records get xh 1, 2 and 3 from newest to oldest.
                    int num = 1;
                    //添加序号
                    foreach (JObject dataItem in sfllist)
                    {
                        dataItem.Add("xh", num);
                        num++;//自增
                    }
                }

                // Success is reported even when nothing matched, in which case the payload is
                // "[]".
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据读取成功";
                //返回数据
                this._json.Append(JsonConvert.SerializeObject(sfllist));

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            //返回查询结果
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 初始化随访信息
        /// <summary>
        /// 初始化随访信息
        /// </summary>
        /// <returns></returns>
        public string lascSfInit()
        {
            try
            {
                // The registration must exist; otherwise the message below is returned with code
                // 400 and no payload.
                db.sj_lasc_scdj Model = dbll.ScreeningRegistrationService.GetModel(this.Czy.yhid, this.requst["djid"]);
                if (Model != null)
                {
                    // If this lookup returns null, reading xm further down throws, and the catch
                    // returns the exception message with code 400.
                    db.PersonalInfo grxxModel = dbll.PersonalInfoService.GetModel(this.Czy.yhid, Model.grid);
                    // A missing or unknown sfid gives null here, and the branch below builds an
                    // unsaved record filled with defaults for the form.
                    db.sj_lasc_sfdj sfModel = dbll.ScreeningFollowUpService.GetModel(this.Czy.yhid, this.requst["sfid"]);
                    //新增
                    if (sfModel == null)
                    {
                        // The default date, follower and institution come from the current time
                        // and the operator; nothing is written to the database here, as persisting
                        // is left to lascSfSave.
                        sfModel = new db.sj_lasc_sfdj();
                        sfModel.sfrq = DateTime.Now;
                        sfModel.sfrid = this.Czy.ryid;
                        sfModel.sfjgid = this.Czy.dwid;
                        sfModel.sffs = "电话";
                        sfModel.sfqk = "已随访";
                        sfModel.rxa_bljc = "已做";
                        sfModel.rxa_jszl = "不详";
                        sfModel.gja_jszl = "不详";
                        sfModel.qtzl_sfqk = "已随访";
                        sfModel.qtzl_jszl = "不详";
                       
                    }

                    //签入个人信息
                    JObject sfJObject = JObject.Parse(JsonConvert.SerializeObject(sfModel));
                    // Fields outside the follow-up model are added for the form: a value from the
                    // personal record, one from the registration, and two flags that are always
                    // true.
                    sfJObject.Add("xm", grxxModel.xm);
                    sfJObject.Add("lxdh", Model.lxdh);
                    sfJObject.Add("rxa_bb",true);
                    sfJObject.Add("gja_bb", true);
                    // Both diagnosis lookups use the registration's djid; when either record is
                    // missing its zdjl value is sent as an empty string instead.
                    db.sj_lasc_gja_zdjl gjazdjlmodel = dbll.CervicalDiagnosisService.GetModel(this.Czy.yhid, Model.djid);
                    db.sj_lasc_rxa_zdjl rxazdjlmodel = dbll.BreastDiagnosisService.GetModel(this.Czy.yhid, Model.djid);
                    string rxa_zdjg = string.Empty;
                    string gja_zdjg = string.Empty;
                    if (gjazdjlmodel != null)
                    {
                        gja_zdjg =gjazdjlmodel .zdjl ;
                    }
                    if (rxazdjlmodel != null)
                    {
                        rxa_zdjg = rxazdjlmodel.zdjl;
                    }
                    sfJObject.Add("rxa_zdjg", rxa_zdjg);
                    sfJObject.Add("gja_zdjg", gja_zdjg);
                    // StringBuilder.Append(object) calls JObject.ToString(), which produces
                    // indented JSON.
                    _json.Append(sfJObject);
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    strMsg = "请先登记个人信息";
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            //返回查询结果
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 保存页面信息
        /// <summary>
        /// 保存页面信息
        /// </summary>
        /// <returns></returns>
        public string lascSfSave()
        {
            try
            {
                // Whether an sfid was sent decides which operation name the permission check is
                // asked for.
                bool isAdd = string.IsNullOrEmpty(requst["sfid"]) ? true : false;
                if (!dbll.bLoginCzy.AppCheckOperator(this.Czy, "sj_lasc_sfdj", JString.boolToCzfs(isAdd), ref strCode, ref strMsg))
                {
                    return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                }
                // Saving also requires the registration identified by djid to exist.
                db.sj_lasc_scdj Model = dbll.ScreeningRegistrationService.GetModel(this.Czy.yhid, this.requst["djid"]);
                if (Model != null)
                {
                    ArrayList sqlArray = new ArrayList();
                    // An sfid that matches no record also lands in the add branch, where isAdd is
                    // set to true so the record is inserted rather than updated.
                    db.sj_lasc_sfdj sfModel = dbll.ScreeningFollowUpService.GetModel(this.Czy.yhid, this.requst["sfid"]);
                    //新增
                    if (sfModel == null)
                    {
                        isAdd = true;
                        sfModel = new db.sj_lasc_sfdj();
                        sfModel.yhid = this.Czy.yhid;
                        // A new key comes from JImportData.GetTableid using the operator's dwid;
                        // djid, dwid and yhid are copied from the registration and the operator.
                        sfModel.sfid = JImportData.GetTableid(this.Czy.dwid);
                        sfModel.djid = Model.djid;
                        sfModel.dwid = this.Czy.dwid;
                        sfModel.zt = 0;
                        // The follower id comes from the request when present; the follower's
                        // display name is filled only when the staff lookup finds that id.
                        sfModel.sfrid = this.requst["sfrid"] == null ? sfModel.sfrid : Convert.ToString(this.requst["sfrid"]);
                        db.StaffCode sfModelRyl = dbll.StaffCodeService.GetModel(this.Czy.yhid, sfModel.sfrid);
                        if (sfModelRyl != null)
                        {
                            sfModel.sfr = sfModelRyl.xm;
                        }
                        // New records always take the operator's institution, so the institution
                        // check below can only fail for existing records.
                        sfModel.sfjgid = this.Czy.dwid;
                        sfModel.sfjgmc = this.Czy.dwmc;
                    }
                    //修改
                    else
                    {
                        // The edit log SQL is produced before the request values are copied onto
                        // sfModel, and it is queued ahead of the update.
                        sqlArray.Add(dbll.OperationLogService.WrieteRzSql(sfModel, this.Czy, "edit", "两癌筛查随访登记更新"));
                    }
                    // String fields change whenever their parameter is present, even as an empty
                    // string, so sending "" clears a field; date fields change only for a
                    // non-empty value converted by GMTToLocal, so an empty date keeps the stored
                    // one.
                    sfModel.last_modified = DateTime.Now;
                    sfModel.sfrq = (this.requst["sfrq"] != null && !string.IsNullOrEmpty(this.requst["sfrq"])) ? JString.GMTToLocal(this.requst["sfrq"]) : sfModel.sfrq;
                    sfModel.sffs = this.requst["sffs"] == null ? sfModel.sffs : Convert.ToString(this.requst["sffs"]);
                    sfModel.sfqk = this.requst["sfqk"] == null ? sfModel.sfqk : Convert.ToString(this.requst["sfqk"]);
                    sfModel.rxa_bljc = this.requst["rxa_bljc"] == null ? sfModel.rxa_bljc : Convert.ToString(this.requst["rxa_bljc"]);
                    sfModel.rxa_bljcjgmc = this.requst["rxa_bljcjgmc"] == null ? sfModel.rxa_bljcjgmc : Convert.ToString(this.requst["rxa_bljcjgmc"]);
                    sfModel.rxa_bljgjgid= this.requst["rxa_bljgjgid"] == null ? sfModel.rxa_bljgjgid: Convert.ToString(this.requst["rxa_bljgjgid"]);
                    sfModel.rxa_blzdr= this.requst["rxa_blzdr"] == null ? sfModel.rxa_blzdr : Convert.ToString(this.requst["rxa_blzdr"]);
                    sfModel.rxa_blzdrid = this.requst["rxa_blzdrid"] == null ? sfModel.rxa_blzdrid : Convert.ToString(this.requst["rxa_blzdrid"]);
                    sfModel.rxa_bljcrq =(this.requst["rxa_bljcrq"] != null && !string.IsNullOrEmpty(this.requst["rxa_bljcrq"])) ? JString.GMTToLocal(this.requst["rxa_bljcrq"]) :sfModel.rxa_bljcrq;
                    sfModel.rxa_jszl = this.requst["rxa_jszl"] == null ? sfModel.rxa_jszl : Convert.ToString(this.requst["rxa_jszl"]);
                    sfModel.rxa_jszl_ff= this.requst["rxa_jszl_ff"] == null ? sfModel.rxa_jszl_ff : Convert.ToString(this.requst["rxa_jszl_ff"]);
                    sfModel.rxa_jszl_dwmc = this.requst["rxa_jszl_dwmc"] == null ? sfModel.rxa_jszl_dwmc : Convert.ToString(this.requst["rxa_jszl_dwmc"]);
                    sfModel.rxa_jszl_rq = (this.requst["rxa_jszl_rq"] != null && !string.IsNullOrEmpty(this.requst["rxa_jszl_rq"])) ? JString.GMTToLocal(this.requst["rxa_jszl_rq"]) : sfModel.rxa_jszl_rq;
                    sfModel.rxa_jszl_bz = this.requst["rxa_jszl_bz"] == null ? sfModel.rxa_jszl_bz : Convert.ToString(this.requst["rxa_jszl_bz"]);

                    sfModel.gja_jszl = this.requst["gja_jszl"] == null ? sfModel.gja_jszl : Convert.ToString(this.requst["gja_jszl"]);
                    sfModel.gja_jszl_ff = this.requst["gja_jszl_ff"] == null ? sfModel.gja_jszl_ff : Convert.ToString(this.requst["gja_jszl_ff"]);
                    sfModel.gja_jszl_dwmc = this.requst["gja_jszl_dwmc"] == null ? sfModel.gja_jszl_dwmc : Convert.ToString(this.requst["gja_jszl_dwmc"]);
                    sfModel.gja_jszl_rq = (this.requst["gja_jszl_rq"] != null && !string.IsNullOrEmpty(this.requst["gja_jszl_rq"])) ? JString.GMTToLocal(this.requst["gja_jszl_rq"]) : sfModel.gja_jszl_rq;
                    sfModel.gja_jszl_bz = this.requst["gja_jszl_bz"] == null ? sfModel.gja_jszl_bz : Convert.ToString(this.requst["gja_jszl_bz"]);

                    sfModel.qtzl_sfqk = this.requst["qtzl_sfqk"] == null ? sfModel.qtzl_sfqk : Convert.ToString(this.requst["qtzl_sfqk"]);
                    sfModel.qtzl_jszl= this.requst["qtzl_jszl"] == null ? sfModel.qtzl_jszl : Convert.ToString(this.requst["qtzl_jszl"]);
                    sfModel.qtzl_jszl_bz = this.requst["qtzl_jszl_bz"] == null ? sfModel.qtzl_jszl_bz : Convert.ToString(this.requst["qtzl_jszl_bz"]);
                    sfModel.sfbz= this.requst["sfbz"] == null ? sfModel.sfbz : Convert.ToString(this.requst["sfbz"]);
                    sfModel.xcsfrq = (this.requst["xcsfrq"] != null && !string.IsNullOrEmpty(this.requst["xcsfrq"])) ? JString.GMTToLocal(this.requst["xcsfrq"]) : sfModel.xcsfrq;
                    

                    // The checks run in order and only the first failure is reported: a date after
                    // now, then an institution that differs from the operator's, then a duplicate
                    // on the same day.
                    if (DateTime.Compare(sfModel.sfrq, DateTime.Now) > 0)
                    {
                        strMsg = "随访时间不能大于当前时间";
                    }
                    else if (sfModel.sfjgid != Czy.dwid)
                    {
                        strMsg = "非随访机构不能操作";
                    }
                    else
                    {
                        // Looks for another active (zt=0) record for the same registration and
                        // follower on the same calendar day; sfid<> excludes the record being
                        // edited. E.g. sfrq at 15:30 on day D searches the range from D at 00:00
                        // up to D+1 at 00:00.
                        var items = DbHelper.GetSingle($"select * from {DbHelper._FN}.dbo.sj_lasc_sfdj where zt=0 and djid='{SqlSafe(sfModel.djid)}' and sfrq>='{sfModel.sfrq:yyyy-MM-dd}' and sfrq<'{sfModel.sfrq.AddDays(1):yyyy-MM-dd}' and sfrid='{SqlSafe(sfModel.sfrid)}' and sfid<>'{SqlSafe(sfModel.sfid)}'");
                        if (items != null)
                        {
                            strMsg = "当天已有随访记录";
                        }
                    }

                    //保存检查数据
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // The save goes ahead only if strMsg is still empty, which also requires
                        // that the permission check left it empty.
                        if (isAdd)
                        {
                            // An insert queues the insert first and then its add log; an edit
                            // queues only the update, since its log was queued earlier.
                            sqlArray.Add(dbll.ScreeningFollowUpService.AddSql(sfModel));
                            sqlArray.Add(dbll.OperationLogService.WrieteRzSql(sfModel, this.Czy, "add", "两癌筛查随访登记"));
                        }
                        else
                        {
                            sqlArray.Add(dbll.ScreeningFollowUpService.UpdateSql(sfModel));
                        }
                        // All queued statements run in one transaction; if it throws, the catch
                        // returns code 400 and the payload stays empty.
                        DbHelper.ExecuteSqlTran(sqlArray);
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "数据提交成功";
                        // The returned model includes the generated sfid, which a caller can send
                        // back as sfid for later edits.
                        _json.Append(JsonConvert.SerializeObject(sfModel));
                    }
                }
                else
                {
                    strMsg = "请先登记个人信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            //返回查询结果
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 根据随访id删除单个随访记录
        /// <summary>
        /// 根据随访id删除单个随访记录
        /// </summary>
        /// <returns></returns>
        public string lascSfDelete()
        {
            try
            {
                // Requires the delete operation; on refusal strCode and strMsg come from
                // AppCheckOperator.
                if (!dbll.bLoginCzy.AppCheckOperator(this.Czy, "sj_lasc_sfdj", "delete", ref strCode, ref strMsg))
                {
                    return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                }
                ArrayList sqlArray = new ArrayList();
                db.sj_lasc_scdj Model = dbll.ScreeningRegistrationService.GetModel(this.Czy.yhid, this.requst["djid"]);
                if (Model != null)
                {
                    db.sj_lasc_sfdj sfModel = dbll.ScreeningFollowUpService.GetModel(this.Czy.yhid, this.requst["sfid"]);
                    // If sfid matches no record, neither strMsg nor strCode is set, so the caller
                    // gets 400 with an empty message.
                    if (sfModel != null)
                    {
                       
                        // Only the operator whose ryid equals the record's follower id may delete
                        // it.
                        if (sfModel.sfrid != Czy.ryid)
                        {
                            strMsg = "非随访人不能删除";
                        }
                        else
                        {
                            // Deletion is soft: the log is queued first, then zt is set to 1 and
                            // the row is updated, and the zt=0 filter of the same-day check in
                            // lascSfSave then ignores it.
                            sqlArray.Add(dbll.OperationLogService.WrieteRzSql(sfModel, this.Czy, "delete", "两癌筛查随访删除"));
                            sfModel.zt = 1;
                            sfModel.last_modified = DateTime.Now;
                            sqlArray.Add(dbll.ScreeningFollowUpService.UpdateSql(sfModel));
                            DbHelper.ExecuteSqlTran(sqlArray);
                            strCode = JGeneral.StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                    }
                }
                else
                {
                    strMsg = "请先登记个人信息";
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            //返回查询结果
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
    }
}
