/*
 * Loads, saves and soft-deletes four kinds of breast screening record attached to one screening
 * registration, chosen by the request's "type" value (rx_cz palpation, rx_cc ultrasound, rx_mb
 * mammography, rx_zd diagnosis). Each public entry point reads the registration by djid, hands it
 * to a per-type private helper, and returns the JSON envelope built by CallBackCode from strCode,
 * strMsg and _json. Save and delete helpers do not write anything themselves: they append SQL to a
 * data list, which runs as one transaction, and to an audit list, which runs afterwards on a
 * background task. The registration's lasc_process tag string and its finish flags are shared
 * state that several helpers update. The operator Czy and the request captured in the constructor
 * feed every call.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace AppLasc
{
    /// <summary>
    /// 乳腺癌筛查
    /// </summary>
    public class sj_lasc_rxa
    {
        /// <summary>
        /// Resolves the operator in one of two ways: it casts the passed object to db.loginCzy, or
        /// it loads the operator from the request's czyid and czy_ksid values. It then reads the
        /// unit setting with key "21212" to size the edit window. A non-empty value is parsed with
        /// Convert.ToInt32 and one day is added, so "5" gives _editDay 6. A non-numeric value
        /// throws FormatException out of the constructor, because nothing here catches it. An empty
        /// or missing value leaves the default of 3.
        /// </summary>
        public sj_lasc_rxa(HttpRequest res, object _Czy)
        {
            requst = res;
            // Every reply starts as 400 with an empty message; only the success branches of the
            // public methods move it to 200.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                // The cast throws InvalidCastException if the caller passes an object of any other
                // type.
                Czy = (db.loginCzy)_Czy;
            }
            else
            {
                Czy = dbll.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
            string dqz = dbll.LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21212");//乳腺癌筛查编辑天数
            if (!string.IsNullOrEmpty(dqz))
            {
                _editDay = Convert.ToInt32(dqz)+1;
            }
        }

        /// <summary>
        /// Operator context for every call: yhid scopes each lookup, dwid and ryid drive the unit
        /// and ownership checks, and dwmc and xm fill templates and generated records.
        /// </summary>
        private db.loginCzy Czy;

        /// <summary>
        /// The HttpRequest indexer searches the query string, form, cookies and server variables in
        /// turn, so a field counts as absent (null) only when none of them carries it.
        /// </summary>
        private HttpRequest requst;

        private string strCode = string.Empty;

        private string strMsg = string.Empty;

        /// <summary>
        /// Only rxaInit appends to this builder; rxaSave and rxaDelete send it unchanged, so their
        /// data part is always empty.
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        //编辑天数
        private int _editDay = 3;

        //SQL文本转义
        private static string SqlText(object value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal in the
            // hand-built filter strings below. Convert.ToString turns a null object into an empty
            // string.
            return Convert.ToString(value).Replace("'", "''");
        }

        #region 新农合

        /// <summary>
        /// 乳腺癌筛查初始化
        /// </summary>
        /// <returns></returns>
        public string rxaInit()
        {
            // Looks up the registration by djid and builds one JSON object for the requested tab.
            // An unknown type still reports success, with an empty object "{}". A missing
            // registration leaves status 400 with the not-found message.
            try
            {
                JObject jObject = new JObject();

                db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                if (scdj != null)
                {
                    // Each case returns a fresh JObject, so the empty one created above is only
                    // used when no case matches.
                    switch (requst["type"])//编辑类型
                    {
                        case "rx_cz":
                            jObject = rxaRxczInit(scdj);//触诊编辑初始化
                            break;
                        case "rx_cc":
                            jObject = rxaRxccInit(scdj);//彩超编辑初始化
                            break;
                        case "rx_mb":
                            jObject = rxaRxmbInit(scdj);//钼靶编辑初始化
                            break;
                        case "rx_zd":
                            jObject = rxaRxzdInit(scdj);//诊断编辑初始化
                            break;
                        default:
                            break;
                    }

                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(Newtonsoft.Json.JsonConvert.SerializeObject(jObject));
                }
                else
                {
                    strMsg = "没有找到登记的个人信息";
                }
            }
            catch (Exception E)
            {
                // Any exception from a helper or from serialization becomes the reply message;
                // strCode keeps whatever value it held at that moment.
                strMsg = JGeneral.JString.ReplaceAll(E.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Returns the stored palpation record. When none exists, it returns an unsaved template
        /// prefilled with normal findings for both sides, today as the exam date, and the operator
        /// as examiner and unit. The model is serialized and reparsed into a JObject so extra keys
        /// can be added. The presence flag goes out twice: as "rxcz" and as "dataStatu", the key
        /// every tab shares.
        /// </summary>
        private JObject rxaRxczInit(db.sj_lasc_scdj scdj)
        {
            JObject jObject = new JObject();

            db.sj_lasc_rxa_rxcz rxcz = dbll.bSjlascrxarxcz.GetModel(Czy.yhid, scdj.djid);
            //乳腺触诊存在标记
            bool bStatu = true;

            if (rxcz == null)
            {
                bStatu = false;
                rxcz = new db.sj_lasc_rxa_rxcz();
                rxcz.djid = scdj.djid;
                rxcz.l_rxtt = "无";
                rxcz.l_pf = "正常";
                rxcz.l_rt = "正常";
                rxcz.l_yy = "无";
                rxcz.l_zk = "无";
                rxcz.l_xt = "正常";
                rxcz.l_fr = "无";
                rxcz.l_ylbj = "未触及";
                rxcz.l_sgslbj = "未触及";

                rxcz.r_rxtt = "无";
                rxcz.r_pf = "正常";
                rxcz.r_rt = "正常";
                rxcz.r_yy = "无";
                rxcz.r_zk = "无";
                rxcz.r_xt = "正常";
                rxcz.r_fr = "无";
                rxcz.r_ylbj = "未触及";
                rxcz.r_sgslbj = "未触及";
                rxcz.cbzd = "未见异常";

                rxcz.jc_next="否";
                rxcz.jcrq = DateTime.Now;
                rxcz.jcysid = Czy.ryid;
                rxcz.jcdwid = Czy.dwid;
                rxcz.jcdwmc = Czy.dwmc;
            }

            jObject = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(rxcz));
            // Photos are matched by owning table name and by dybid equal to the registration id.
            // Only the first row returned is used as "img", so with several photos the choice
            // follows the order GetModelFilter returns.
            List<db.sj_photo_img> lstRxczImg = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_rxa_rxcz' and dybid='" + SqlText(scdj.djid) + "'");
            if (lstRxczImg.Count > 0)
            {
                jObject.Add("img", lstRxczImg[0].httpurl);
            }

            jObject.Add("rxcz", bStatu);
            jObject.Add("dataStatu", bStatu);

            return jObject;
        }

        /// <summary>
        /// Builds the ultrasound tab like the palpation one, with defaults for both sides. It then
        /// adds context from other records: the palpation preliminary diagnosis and mass findings,
        /// and the imaging content and conclusion of the first visit record linked to this
        /// registration. The template also sets yhid and dwid, because the visit lookups below
        /// filter on rxcc.yhid and rxcc.dwid.
        /// </summary>
        private JObject rxaRxccInit(db.sj_lasc_scdj scdj)
        {
            JObject jObject = new JObject();

            db.sj_lasc_rxa_rxcc rxcc = dbll.bSjlascrxarxcc.GetModel(Czy.yhid, scdj.djid);
            //乳腺彩超存在标记
            bool bStatu = true;

            if (rxcc == null)
            {
                bStatu = false;
                rxcc = new db.sj_lasc_rxa_rxcc();
                rxcc.yhid = Czy.yhid;
                rxcc.dwid = Czy.dwid;
                rxcc.djid = scdj.djid;

                rxcc.l_csms = "未见异常";
                rxcc.l_csms_zs = "未见增生";
                rxcc.l_csms_rdgkz = "未见扩张";
                rxcc.l_csms_nz = "无";
                rxcc.l_zkms_zk = "无";

                rxcc.r_csms = "未见异常";
                rxcc.r_csms_zs = "未见增生";
                rxcc.r_csms_rdgkz = "未见扩张";
                rxcc.r_csms_nz = "无";
                rxcc.r_zkms_zk = "无";

                rxcc.l_zkms_fj = "1级";
                rxcc.r_zkms_fj = "1级";

                rxcc.jcbw = "乳腺";
                rxcc.jcjg = "未见异常";

                rxcc.clyj = "定期检查";

                rxcc.jcrq = DateTime.Now;
                rxcc.jcysid = Czy.ryid;
                rxcc.jcdwid = Czy.dwid;
                rxcc.jcdwmc = Czy.dwmc;
            }

            jObject = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(rxcc));

            // Fallbacks used when no palpation record exists: an empty diagnosis, "无" for both
            // mass fields, and brxcz false.
            string lczd = string.Empty;//乳腺临床诊断
            string l_zk = "无";//左侧乳腺占块
            string r_zk = "无";//右侧乳腺占块
            bool bczzd = false;//乳腺触诊存在标记
            // Palpation is read afresh on every call, whether or not an ultrasound record exists,
            // so this tab always shows the current palpation results.
            db.sj_lasc_rxa_rxcz rxcz = dbll.bSjlascrxarxcz.GetModel(Czy.yhid, scdj.djid);
            if (rxcz != null)
            {
                bczzd = true;
                lczd = rxcz.cbzd;
                l_zk = rxcz.l_zk;
                r_zk = rxcz.r_zk;
            }
            jObject.Add("brxcz", bczzd);
            jObject.Add("lczd", lczd);

            jObject.Add("l_zk", l_zk);
            jObject.Add("r_zk", r_zk);

            jObject.Add("rxcc", bStatu);
            jObject.Add("dataStatu", bStatu);

            List<db.sj_photo_img> lstRxccImg = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_rxa_rxcc' and dybid='" + SqlText(scdj.djid) + "'");
            if (lstRxccImg.Count > 0)
            {
                jObject.Add("img", lstRxccImg[0].httpurl);
            }

            // Visit records are found by daid and dybid, both equal to the registration id, with
            // dyb 'sj_lasc_scdj'. For a stored ultrasound record, yhid and dwid come from that
            // record rather than from the operator. yxlr and yxjl are added only when both a visit
            // and an imaging row under its jzid exist, so the client may receive neither key.
            List<db.LisResultRecord> lstJzjl = dbll.bSjfybjjzjl.GetModelFilter(rxcc.yhid, " and daid='" + SqlText(rxcc.djid) + "' and dyb='sj_lasc_scdj' and dybid='" + SqlText(rxcc.djid) + "' and yhid='" + SqlText(rxcc.yhid) + "'");
            if (lstJzjl.Count > 0)
            {
                List<db.sj_fybj_yzjl_yxjc> lstYxjc = dbll.bSjfybjyzjlyxjc.GetModelFilter(Czy.yhid, " and jzid='" + SqlText(lstJzjl[0].jzid) + "' and yhid='" + SqlText(rxcc.yhid) + "' and dwid='" + SqlText(rxcc.dwid) + "'");
                if (lstYxjc.Count > 0)
                {
                    jObject.Add("yxlr", lstYxjc[0].yxlr);
                    jObject.Add("yxjl", lstYxjc[0].yxjl);
                }
            }

            return jObject;
        }

        /// <summary>
        /// Mammography tab, same pattern as the others. The template starts both sides at category
        /// "0类" with no masses, and stamps today as the report date and the operator as reporter
        /// and unit. The flag goes out as "rxmb" and "dataStatu", and the first photo of table
        /// sj_lasc_rxa_rxmb goes out as "img".
        /// </summary>
        private JObject rxaRxmbInit(db.sj_lasc_scdj scdj)
        {
            JObject jObject = new JObject();

            db.sj_lasc_rxa_rxmb rxmb = dbll.bSjlascrxarxmb.GetModel(Czy.yhid, scdj.djid);
            //乳腺钼靶存在标记
            bool bStatu = true;
            if (rxmb == null)
            {
                bStatu = false;
                rxmb = new db.sj_lasc_rxa_rxmb();
                rxmb.djid = scdj.djid;
                rxmb.l_fl = "0类";
                rxmb.l_zk = "无";
                rxmb.r_fl = "0类";
                rxmb.r_zk = "无";
                rxmb.clyj = requst["clyj"] == null ? rxmb.clyj : Convert.ToString(requst["clyj"]);
                rxmb.clyj = "定期检查随访";
                rxmb.bgrq = DateTime.Now;
                rxmb.bgrid = Czy.ryid;
                rxmb.jcdwid = Czy.dwid;
                rxmb.jcdwmc = Czy.dwmc;
            }

            jObject = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(rxmb));
            jObject.Add("rxmb", bStatu);
            jObject.Add("dataStatu", bStatu);

            List<db.sj_photo_img> lstRxmbImg = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_rxa_rxmb' and dybid='" + SqlText(scdj.djid) + "'");
            if (lstRxmbImg.Count > 0)
            {
                jObject.Add("img", lstRxmbImg[0].httpurl);
            }

            return jObject;
        }

        /// <summary>
        /// Loads the diagnosis record, or a template whose pathology and diagnosis dates are now
        /// and whose pathology unit, diagnosing unit and both persons are the operator. No photo or
        /// cross-record data is added; "bzdjl" and "dataStatu" carry the presence flag.
        /// </summary>
        private JObject rxaRxzdInit(db.sj_lasc_scdj scdj)
        {
            JObject jObject = new JObject();

            bool bzdjl = true;//诊断记录存在标记

            db.sj_lasc_rxa_zdjl rxzd = dbll.BreastDiagnosisService.GetModel(Czy.yhid, scdj.djid);
            if (rxzd == null)
            {
                bzdjl = false;
                rxzd = new db.sj_lasc_rxa_zdjl();
                rxzd.djid = scdj.djid;
                rxzd.zfqk = "已随访";
                rxzd.bljc = "已做";
                rxzd.ctnm = "未获得";
                rxzd.ptnm = "未获得";
                rxzd.zdjl = "未见异常";
                rxzd.zlqk = "不需要";
                rxzd.bljcrq = DateTime.Now;
                rxzd.blzdrid = Czy.ryid;
                rxzd.bljcdwid = Czy.dwid;
                rxzd.zdrq = DateTime.Now;
                rxzd.zdjgid = Czy.dwid;
                rxzd.zdrid = Czy.ryid;
            }


            jObject = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(rxzd));
            jObject.Add("bzdjl", bzdjl);
            jObject.Add("dataStatu", bzdjl);

            return jObject;
        }

        /// <summary>
        /// 乳腺癌筛查提交
        /// </summary>
        /// <returns></returns>
        public string rxaSave()
        {
            // Save flow: a permission check, the registration lookup, the edit-window check, then
            // one helper per type that fills two lists. When AppCheckOperator returns false, the
            // reply uses whatever code and message it wrote through the ref parameters. A helper
            // returns a message only when validation fails; an empty message means its lists are
            // ready to run.
            try
            {
                //修改权限验证
                if (dbll.bLoginCzy.AppCheckOperator(Czy, "sj_lasc_rxa", "permit", ref strCode, ref strMsg))
                {
                    db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);//检查筛查登记牌
                    if (scdj != null)
                    {
                        string type = requst["type"];//编辑类型

                        // An unset registration date (the null-date sentinel) is replaced by now.
                        // That puts the deadline in the future, so such a registration never hits
                        // the lock below.
                        DateTime scdjrq = scdj.lasc_rq == eroStandComm.DefaultValue.DefaultValueForNullDate ? DateTime.Now : scdj.lasc_rq;
                        // Saving is locked only when both conditions hold: the breast screening is
                        // finished, and now is at or past lasc_rq plus _editDay days. With
                        // _editDay 3 and lasc_rq at 10:00 on day D, saves are refused from 10:00
                        // on day D+3. An unfinished registration stays editable however old it is.
                        if (DateTime.Compare(DateTime.Now, scdjrq.AddDays(_editDay)) >= 0 && scdj.lasc_rxa_finish)
                        {
                            strMsg = "已完结数据不能操作";
                        }
                        else
                        {
                            // List collects the data SQL and ListRz the audit SQL. Both are filled
                            // by the helper, and nothing is written until the helper returns an
                            // empty message.
                            ArrayList List = new ArrayList();
                            ArrayList ListRz = new ArrayList();

                            bool brxasc = false;//新增标志

                            switch (type)//编辑类型
                            {
                                case "rx_cz":
                                    strMsg = rxaRxczSave(scdj, List, ListRz, out brxasc);//乳腺癌触诊保存
                                    break;
                                case "rx_cc":
                                    strMsg = rxaRxccSave(scdj, List, ListRz, out brxasc);//乳腺癌彩超保存
                                    break;
                                case "rx_mb":
                                    strMsg = rxaRxmbSave(scdj, List, ListRz, out brxasc);//乳腺癌钼靶保存
                                    break;
                                case "rx_zd":
                                    bool bfinish = false;//完结标志
                                    strMsg = rxaRxzdSave(scdj, List, ListRz, out brxasc, out bfinish);//乳腺癌诊断保存
                                    break;
                                default:
                                    break;
                            }

                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // All data statements run as one transaction. If it throws, the
                                // outer catch turns the exception into the reply and the audit
                                // batch is never started.
                                JDBGeneral.DbHelper.ExecuteSqlTran(List);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据提交成功";

                                if (ListRz.Count > 0)
                                {
                                    // Audit rows run on a background task that is not awaited,
                                    // separately from the data transaction. A failure there is
                                    // only recorded through WriteExcption under "rxaSave" and does
                                    // not change the reply already prepared.
                                    Task task = new Task(() =>
                                    {
                                        try
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex)
                                        {
                                            dbll.bRzexcption.WriteExcption("rxaSave", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        strMsg = "请先建立个人信息";
                    }
                }
            }
            catch (Exception E)
            {
                strMsg = JGeneral.JString.ReplaceAll(E.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }

        /// <summary>
        /// Loads or creates the palpation record, applies the request fields, validates, then
        /// queues the insert or update together with the registration progress and visit-record
        /// writes. A new record takes its identity fields from the operator and sets _brxasc. For
        /// an existing one, the "edit" audit row is queued first, while the model still holds its
        /// stored values.
        /// </summary>
        private string rxaRxczSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _brxasc)
        {
            _brxasc = false;

            string strMsg = string.Empty;

            db.sj_lasc_rxa_rxcz rxcz = dbll.bSjlascrxarxcz.GetModel(Czy.yhid, scdj.djid);
            if (rxcz == null)
            {
                rxcz = new db.sj_lasc_rxa_rxcz();
                rxcz.yhid = Czy.yhid;
                rxcz.djid = scdj.djid;
                rxcz.dwid = Czy.dwid;
                rxcz.zt = 0;
                rxcz.jcdwid = Czy.dwid;
                rxcz.jcdwmc = Czy.dwmc;
                _brxasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascrxarxcz.WrieteRzSql(rxcz, Czy, "edit", "乳腺触诊数据更新"));
            }

            // Text fields follow one rule: a key absent from the request keeps the current value,
            // while a key that is present but empty overwrites it with an empty string.
            rxcz.l_rxtt = requst["l_rxtt"] == null ? rxcz.l_rxtt : Convert.ToString(requst["l_rxtt"]);
            rxcz.l_pf = requst["l_pf"] == null ? rxcz.l_pf : Convert.ToString(requst["l_pf"]);
            rxcz.l_rt = requst["l_rt"] == null ? rxcz.l_rt : Convert.ToString(requst["l_rt"]);
            rxcz.l_yy = requst["l_yy"] == null ? rxcz.l_yy : Convert.ToString(requst["l_yy"]);
            rxcz.l_xt = requst["l_xt"] == null ? rxcz.l_xt : Convert.ToString(requst["l_xt"]);
            rxcz.l_zk = requst["l_zk"] == null ? rxcz.l_zk : Convert.ToString(requst["l_zk"]);
            rxcz.l_zk_dx = requst["l_zk_dx"] == null ? rxcz.l_zk_dx : Convert.ToString(requst["l_zk_dx"]);
            rxcz.l_zk_xz = requst["l_zk_xz"] == null ? rxcz.l_zk_xz : Convert.ToString(requst["l_zk_xz"]);
            rxcz.l_zk_yd = requst["l_zk_yd"] == null ? rxcz.l_zk_yd : Convert.ToString(requst["l_zk_yd"]);
            rxcz.l_zk_by = requst["l_zk_by"] == null ? rxcz.l_zk_by : Convert.ToString(requst["l_zk_by"]);
            rxcz.l_zk_bm = requst["l_zk_bm"] == null ? rxcz.l_zk_bm : Convert.ToString(requst["l_zk_bm"]);
            rxcz.l_zk_hdd = requst["l_zk_hdd"] == null ? rxcz.l_zk_hdd : Convert.ToString(requst["l_zk_hdd"]);
            rxcz.l_fr = requst["l_fr"] == null ? rxcz.l_fr : Convert.ToString(requst["l_fr"]);
            rxcz.l_ylbj = requst["l_ylbj"] == null ? rxcz.l_ylbj : Convert.ToString(requst["l_ylbj"]);
            rxcz.l_sgslbj = requst["l_sgslbj"] == null ? rxcz.l_sgslbj : Convert.ToString(requst["l_sgslbj"]);

            rxcz.r_rxtt = requst["r_rxtt"] == null ? rxcz.r_rxtt : Convert.ToString(requst["r_rxtt"]);
            rxcz.r_pf = requst["r_pf"] == null ? rxcz.r_pf : Convert.ToString(requst["r_pf"]);
            rxcz.r_rt = requst["r_rt"] == null ? rxcz.r_rt : Convert.ToString(requst["r_rt"]);
            rxcz.r_yy = requst["r_yy"] == null ? rxcz.r_yy : Convert.ToString(requst["r_yy"]);
            rxcz.r_xt = requst["r_xt"] == null ? rxcz.r_xt : Convert.ToString(requst["r_xt"]);
            rxcz.r_zk = requst["r_zk"] == null ? rxcz.r_zk : Convert.ToString(requst["r_zk"]);
            rxcz.r_zk_dx = requst["r_zk_dx"] == null ? rxcz.r_zk_dx : Convert.ToString(requst["r_zk_dx"]);
            rxcz.r_zk_xz = requst["r_zk_xz"] == null ? rxcz.r_zk_xz : Convert.ToString(requst["r_zk_xz"]);
            rxcz.r_zk_yd = requst["r_zk_yd"] == null ? rxcz.r_zk_yd : Convert.ToString(requst["r_zk_yd"]);
            rxcz.r_zk_by = requst["r_zk_by"] == null ? rxcz.r_zk_by : Convert.ToString(requst["r_zk_by"]);
            rxcz.r_zk_bm = requst["r_zk_bm"] == null ? rxcz.r_zk_bm : Convert.ToString(requst["r_zk_bm"]);
            rxcz.r_zk_hdd = requst["r_zk_hdd"] == null ? rxcz.r_zk_hdd : Convert.ToString(requst["r_zk_hdd"]);
            rxcz.r_fr = requst["r_fr"] == null ? rxcz.r_fr : Convert.ToString(requst["r_fr"]);
            rxcz.r_ylbj = requst["r_ylbj"] == null ? rxcz.r_ylbj : Convert.ToString(requst["r_ylbj"]);
            rxcz.r_sgslbj = requst["r_sgslbj"] == null ? rxcz.r_sgslbj : Convert.ToString(requst["r_sgslbj"]);

            rxcz.cbzd = requst["cbzd"] == null ? rxcz.cbzd : Convert.ToString(requst["cbzd"]);
            rxcz.cbzd_sm = requst["cbzd_sm"] == null ? rxcz.cbzd_sm : Convert.ToString(requst["cbzd_sm"]);
            rxcz.jc_next = requst["jc_next"] == null ? rxcz.jc_next : Convert.ToString(requst["jc_next"]);
            // Dates follow a different rule: an absent or empty jcrq keeps whatever the model
            // already holds, and a supplied value is converted with GMTToLocal.
            rxcz.jcrq = requst["jcrq"] != null && !string.IsNullOrEmpty(requst["jcrq"]) ? JGeneral.JString.GMTToLocal(requst["jcrq"]) : rxcz.jcrq;
            rxcz.jcysid = requst["jcysid"] == null ? rxcz.jcysid : Convert.ToString(requst["jcysid"]);
            // The display name jcys is refreshed only when the request's jcysid matches a staff
            // row; otherwise the previous name stays.
            db.StaffCode rydm = dbll.StaffCodeService.GetModel(Czy.yhid, requst["jcysid"]);
            if (rydm != null)
            {
                rxcz.jcys = rydm.xm;
            }
            rxcz.last_modified = DateTime.Now;

            // An exam date later than now is rejected first. Otherwise, a record whose examining
            // unit differs from the operator's unit is rejected. Only one message is ever set.
            if (DateTime.Compare(rxcz.jcrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (rxcz.jcdwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能提交";
            }

            //乳腺触诊数据提交
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_brxasc)
                {
                    // A new record also gets an "add" audit row; an existing one already received
                    // its "edit" row before the changes were applied.
                    List.Add(dbll.bSjlascrxarxcz.AddSql(rxcz));
                    ListRz.Add(dbll.bRzsjlascrxarxcz.WrieteRzSql(rxcz, Czy, "add", "乳腺触诊数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascrxarxcz.UpdateSql(rxcz));
                }

                // Registration progress is touched only when lasc_rxa is already set on it. The
                // screening date and screening unit follow the palpation only while breast
                // screening is unfinished, and the unit only fills an empty value. The tag is
                // refreshed on every save.
                if (scdj.lasc_rxa)
                {
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "乳腺触诊数据提交"));
                    if (!scdj.lasc_rxa_finish)
                    {
                        scdj.lasc_rxa = true;
                        if (scdj.lasc_rq != rxcz.jcrq)
                        {
                            scdj.lasc_rq = rxcz.jcrq;
                        }
                        if (string.IsNullOrEmpty(scdj.lasc_scdwid))
                        {
                            scdj.lasc_scdwid = rxcz.jcdwid;
                            scdj.lasc_scdwmc = rxcz.jcdwmc;
                        }
                    }
                    // Removing and then appending keeps a single copy of the tag and moves it to
                    // the end: "[X][乳腺触诊][Y]" becomes "[X][Y][乳腺触诊]".
                    scdj.lasc_process = scdj.lasc_process.Replace("[乳腺触诊]", "") + "[乳腺触诊]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }

                //更新或新增两癌筛查的就诊记录
                AppYcf.sj_fybj_jzjl cls = new AppYcf.sj_fybj_jzjl(requst, Czy);

                bool _bAdd = false;//就诊记录新建标志
                // jzjlSaveByLasc reports through _bAdd whether a visit record has to be created,
                // and only that new record is queued here. The call runs on every successful
                // palpation save, whether the palpation record is new or not.
                db.LisResultRecord jzjl = cls.jzjlSaveByLasc(scdj, rxcz.jcys, rxcz.jcysid, ref _bAdd);

                if (_bAdd)
                {
                    List.Add(dbll.bSjfybjjzjl.AddSql(jzjl));
                    ListRz.Add(dbll.bRzsjfybjjzjl.WrieteRzSql(jzjl, Czy, "add", "两癌筛查新建就诊记录"));
                }
            }
            return strMsg;
        }

        /// <summary>
        /// The ultrasound save follows the palpation pattern, with extra numeric fields and an
        /// optionally generated bcdh number. It does not touch visit records. Registration progress
        /// changes only when the ultrasound record is first created.
        /// </summary>
        private string rxaRxccSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _brxasc)
        {
            _brxasc = false;

            string strMsg = string.Empty;

            db.sj_lasc_rxa_rxcc rxcc = dbll.bSjlascrxarxcc.GetModel(Czy.yhid, scdj.djid);
            if (rxcc == null)
            {
                rxcc = new db.sj_lasc_rxa_rxcc();
                rxcc.yhid = Czy.yhid;
                rxcc.djid = scdj.djid;
                rxcc.dwid = Czy.dwid;
                rxcc.zt = 0;
                rxcc.jcdwid = Czy.dwid;
                rxcc.jcdwmc = Czy.dwmc;
                _brxasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascrxarxcc.WrieteRzSql(rxcc, Czy, "edit", "乳腺彩超数据更新"));
            }

            rxcc.l_csms = requst["l_csms"] == null ? rxcc.l_csms : Convert.ToString(requst["l_csms"]);
            rxcc.l_csms_zs = requst["l_csms_zs"] == null ? rxcc.l_csms_zs : Convert.ToString(requst["l_csms_zs"]);
            rxcc.l_csms_rdgkz = requst["l_csms_rdgkz"] == null ? rxcc.l_csms_rdgkz : Convert.ToString(requst["l_csms_rdgkz"]);
            rxcc.l_csms_nz = requst["l_csms_nz"] == null ? rxcc.l_csms_nz : Convert.ToString(requst["l_csms_nz"]);
            rxcc.l_zkms_zk = requst["l_zkms_zk"] == null ? rxcc.l_zkms_zk : Convert.ToString(requst["l_zkms_zk"]);
            rxcc.l_zkms_zk_bw = requst["l_zkms_zk_bw"] == null ? rxcc.l_zkms_zk_bw : Convert.ToString(requst["l_zkms_zk_bw"]);
            rxcc.l_zkms_zk_xx = requst["l_zkms_zk_xx"] == null ? rxcc.l_zkms_zk_xx : Convert.ToString(requst["l_zkms_zk_xx"]);
            // Numeric fields treat an empty value like an absent one and keep the stored value.
            // Convert.ToByte throws OverflowException above 255 and FormatException on non-numeric
            // text, and Convert.ToDecimal throws likewise on bad text. The outer catch in rxaSave
            // then returns that message, and nothing is written.
            rxcc.l_zkms_zk_sz = requst["l_zkms_zk_sz"] != null && !string.IsNullOrEmpty(requst["l_zkms_zk_sz"]) ? Convert.ToByte(requst["l_zkms_zk_sz"]) : rxcc.l_zkms_zk_sz;
            rxcc.l_zksm_zk_sz_jl = requst["l_zksm_zk_sz_jl"] != null && !string.IsNullOrEmpty(requst["l_zksm_zk_sz_jl"]) ? Convert.ToDecimal(requst["l_zksm_zk_sz_jl"]) : rxcc.l_zksm_zk_sz_jl;
            rxcc.l_zkms_zk_dx = requst["l_zkms_zk_dx"] == null ? rxcc.l_zkms_zk_dx : Convert.ToString(requst["l_zkms_zk_dx"]);
            rxcc.l_zkms_zk_xz = requst["l_zkms_zk_xz"] == null ? rxcc.l_zkms_zk_xz : Convert.ToString(requst["l_zkms_zk_xz"]);
            rxcc.l_zkms_zk_fx = requst["l_zkms_zk_fx"] == null ? rxcc.l_zkms_zk_fx : Convert.ToString(requst["l_zkms_zk_fx"]);
            rxcc.l_zkms_zk_bj = requst["l_zkms_zk_bj"] == null ? rxcc.l_zkms_zk_bj : Convert.ToString(requst["l_zkms_zk_bj"]);
            rxcc.l_zkms_zk_hslx = requst["l_zkms_zk_hslx"] == null ? rxcc.l_zkms_zk_hslx : Convert.ToString(requst["l_zkms_zk_hslx"]);
            rxcc.l_zkms_zk_hstz = requst["l_zkms_zk_hstz"] == null ? rxcc.l_zkms_zk_hstz : Convert.ToString(requst["l_zkms_zk_hstz"]);
            rxcc.l_zkms_zk_xlfb = requst["l_zkms_zk_xlfb"] == null ? rxcc.l_zkms_zk_xlfb : Convert.ToString(requst["l_zkms_zk_xlfb"]);
            rxcc.l_zkms_zk_bytz = requst["l_zkms_zk_bytz"] == null ? rxcc.l_zkms_zk_bytz : Convert.ToString(requst["l_zkms_zk_bytz"]);
            rxcc.l_zkms_zk_gh = requst["l_zkms_zk_gh"] == null ? rxcc.l_zkms_zk_gh : Convert.ToString(requst["l_zkms_zk_gh"]);
            rxcc.l_zkms_zk_zwzz = requst["l_zkms_zk_zwzz"] == null ? rxcc.l_zkms_zk_zwzz : Convert.ToString(requst["l_zkms_zk_zwzz"]);
            rxcc.l_zkms_tsqk = requst["l_zkms_tsqk"] == null ? rxcc.l_zkms_tsqk : Convert.ToString(requst["l_zkms_tsqk"]);
            rxcc.l_zkms_yelbj = requst["l_zkms_yelbj"] == null ? rxcc.l_zkms_yelbj : Convert.ToString(requst["l_zkms_yelbj"]);
            rxcc.l_zkms_fj = requst["l_zkms_fj"] == null ? rxcc.l_zkms_fj : Convert.ToString(requst["l_zkms_fj"]);

            rxcc.r_csms = requst["r_csms"] == null ? rxcc.r_csms : Convert.ToString(requst["r_csms"]);
            rxcc.r_csms_zs = requst["r_csms_zs"] == null ? rxcc.r_csms_zs : Convert.ToString(requst["r_csms_zs"]);
            rxcc.r_csms_rdgkz = requst["r_csms_rdgkz"] == null ? rxcc.r_csms_rdgkz : Convert.ToString(requst["r_csms_rdgkz"]);
            rxcc.r_csms_nz = requst["r_csms_nz"] == null ? rxcc.r_csms_nz : Convert.ToString(requst["r_csms_nz"]);
            rxcc.r_zkms_zk = requst["r_zkms_zk"] == null ? rxcc.r_zkms_zk : Convert.ToString(requst["r_zkms_zk"]);
            rxcc.r_zkms_zk_bw = requst["r_zkms_zk_bw"] == null ? rxcc.r_zkms_zk_bw : Convert.ToString(requst["r_zkms_zk_bw"]);
            rxcc.r_zkms_zk_xx = requst["r_zkms_zk_xx"] == null ? rxcc.r_zkms_zk_xx : Convert.ToString(requst["r_zkms_zk_xx"]);
            rxcc.r_zkms_zk_sz = requst["r_zkms_zk_sz"] != null && !string.IsNullOrEmpty(requst["r_zkms_zk_sz"]) ? Convert.ToByte(requst["r_zkms_zk_sz"]) : rxcc.r_zkms_zk_sz;
            rxcc.r_zksm_zk_sz_jl = requst["r_zksm_zk_sz_jl"] != null && !string.IsNullOrEmpty(requst["r_zksm_zk_sz_jl"]) ? Convert.ToDecimal(requst["r_zksm_zk_sz_jl"]) : rxcc.r_zksm_zk_sz_jl;
            rxcc.r_zkms_zk_dx = requst["r_zkms_zk_dx"] == null ? rxcc.r_zkms_zk_dx : Convert.ToString(requst["r_zkms_zk_dx"]);
            rxcc.r_zkms_zk_xz = requst["r_zkms_zk_xz"] == null ? rxcc.r_zkms_zk_xz : Convert.ToString(requst["r_zkms_zk_xz"]);
            rxcc.r_zkms_zk_fx = requst["r_zkms_zk_fx"] == null ? rxcc.r_zkms_zk_fx : Convert.ToString(requst["r_zkms_zk_fx"]);
            rxcc.r_zkms_zk_bj = requst["r_zkms_zk_bj"] == null ? rxcc.r_zkms_zk_bj : Convert.ToString(requst["r_zkms_zk_bj"]);
            rxcc.r_zkms_zk_hslx = requst["r_zkms_zk_hslx"] == null ? rxcc.r_zkms_zk_hslx : Convert.ToString(requst["r_zkms_zk_hslx"]);
            rxcc.r_zkms_zk_hstz = requst["r_zkms_zk_hstz"] == null ? rxcc.r_zkms_zk_hstz : Convert.ToString(requst["r_zkms_zk_hstz"]);
            rxcc.r_zkms_zk_xlfb = requst["r_zkms_zk_xlfb"] == null ? rxcc.r_zkms_zk_xlfb : Convert.ToString(requst["r_zkms_zk_xlfb"]);
            rxcc.r_zkms_zk_bytz = requst["r_zkms_zk_bytz"] == null ? rxcc.r_zkms_zk_bytz : Convert.ToString(requst["r_zkms_zk_bytz"]);
            rxcc.r_zkms_zk_gh = requst["r_zkms_zk_gh"] == null ? rxcc.r_zkms_zk_gh : Convert.ToString(requst["r_zkms_zk_gh"]);
            rxcc.r_zkms_zk_zwzz = requst["r_zkms_zk_zwzz"] == null ? rxcc.r_zkms_zk_zwzz : Convert.ToString(requst["r_zkms_zk_zwzz"]);
            rxcc.r_zkms_tsqk = requst["r_zkms_tsqk"] == null ? rxcc.r_zkms_tsqk : Convert.ToString(requst["r_zkms_tsqk"]);
            rxcc.r_zkms_yelbj = requst["r_zkms_yelbj"] == null ? rxcc.r_zkms_yelbj : Convert.ToString(requst["r_zkms_yelbj"]);
            rxcc.r_zkms_fj = requst["r_zkms_fj"] == null ? rxcc.r_zkms_fj : Convert.ToString(requst["r_zkms_fj"]);

            #region 编号分批配置
            // Setting "21208" decides whether a new record submitted without a bcdh gets a
            // generated number; only the exact strings "True" or "true" enable it. In every other
            // path, bcdh takes the request's value, or keeps the stored one when the key is
            // absent.
            string bhfppz = dbll.LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21208");
            if (_brxasc)
            {
                if (bhfppz == "True" || bhfppz == "true")
                {
                    if (string.IsNullOrEmpty(requst["bcdh"]))
                    {
                        // The prefix is "212" followed by today's yyMMdd. The query takes the
                        // largest numeric bcdh with that prefix among this unit's live (zt=0)
                        // ultrasound rows and adds one. If today's highest number ends in 00007,
                        // the new one ends in 00008. With no rows today, the sequence starts at
                        // 00001.
                        string code = "212" + DateTime.Now.ToString("yyMMdd");
                        object _max = JDBGeneral.DbHelper.GetSingle("select top 1 bcdh from " + JDBGeneral.DbHelper._FN + ".dbo.sj_lasc_rxa_rxcc where jcdwid='" + SqlText(Czy.dwid) + "' and bcdh like '" + code + "%' and zt=0 order by convert(bigint,bcdh) desc");
                        if (_max != null)
                        {
                            long max = Convert.ToInt64(_max);
                            max++;
                            rxcc.bcdh = max.ToString();
                        }
                        else
                        {
                            rxcc.bcdh = code + "00001";
                        }
                    }
                    else
                    {
                        rxcc.bcdh = requst["bcdh"] == null ? rxcc.bcdh : Convert.ToString(requst["bcdh"]);
                    }
                }
                else
                {
                    rxcc.bcdh = requst["bcdh"] == null ? rxcc.bcdh : Convert.ToString(requst["bcdh"]);
                }
            }
            else
            {
                rxcc.bcdh = requst["bcdh"] == null ? rxcc.bcdh : Convert.ToString(requst["bcdh"]);
            }
            #endregion
            rxcc.jcbw = requst["jcbw"] == null ? rxcc.jcbw : Convert.ToString(requst["jcbw"]);
            rxcc.jcjg = requst["jcjg"] == null ? rxcc.jcjg : Convert.ToString(requst["jcjg"]);
            rxcc.jcjg_sm = requst["jcjg_sm"] == null ? rxcc.jcjg_sm : Convert.ToString(requst["jcjg_sm"]);
            rxcc.clyj = requst["clyj"] == null ? rxcc.clyj : Convert.ToString(requst["clyj"]);

            rxcc.jcrq = requst["jcrq"] != null && !string.IsNullOrEmpty(requst["jcrq"]) ? JGeneral.JString.GMTToLocal(requst["jcrq"]) : rxcc.jcrq;
            rxcc.jcysid = requst["jcysid"] == null ? rxcc.jcysid : Convert.ToString(requst["jcysid"]);
            db.StaffCode rydm = dbll.StaffCodeService.GetModel(Czy.yhid, requst["jcysid"]);
            if (rydm != null)
            {
                rxcc.jcys = rydm.xm;
            }

            rxcc.last_modified = DateTime.Now;

            // These are the same date and unit checks as in palpation, applied to jcrq and jcdwid
            // after the request values are in.
            if (DateTime.Compare(rxcc.jcrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (rxcc.jcdwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能提交";
            }

            //乳腺超声数据提交
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_brxasc)
                {
                    List.Add(dbll.bSjlascrxarxcc.AddSql(rxcc));
                    ListRz.Add(dbll.bRzsjlascrxarxcc.WrieteRzSql(rxcc, Czy, "add", "乳腺彩超数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascrxarxcc.UpdateSql(rxcc));
                }

                // Progress changes only on first creation, and only while the registration has
                // lasc_rxa set and is not finished. Later edits leave lasc_process alone.
                if ((!scdj.lasc_rxa_finish) && scdj.lasc_rxa && _brxasc)
                {
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "筛查进度变化"));
                    scdj.lasc_process = scdj.lasc_process.Replace("[乳腺彩超]", "") + "[乳腺彩超]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }

        /// <summary>
        /// The mammography save mirrors the ultrasound one, with three differences. It uses bgrq
        /// and bgrid as report date and reporter. It generates jcdh under setting "21209". It
        /// accepts the record when either its examining unit or its owning unit is the operator's
        /// unit.
        /// </summary>
        private string rxaRxmbSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _brxasc)
        {
            _brxasc = false;

            string strMsg = string.Empty;

            db.sj_lasc_rxa_rxmb rxmb = dbll.bSjlascrxarxmb.GetModel(Czy.yhid, scdj.djid);
            if (rxmb == null)
            {
                rxmb = new db.sj_lasc_rxa_rxmb();
                rxmb.yhid = Czy.yhid;
                rxmb.djid = scdj.djid;
                rxmb.dwid = Czy.dwid;
                rxmb.zt = 0;
                rxmb.jcdwid = Czy.dwid;
                rxmb.jcdwmc = Czy.dwmc;
                _brxasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascrxarxmb.WrieteRzSql(rxmb, Czy, "edit", "乳腺钼靶数据更新"));
            }

            rxmb.l_fl = requst["l_fl"] == null ? rxmb.l_fl : Convert.ToString(requst["l_fl"]);
            rxmb.l_zk = requst["l_zk"] == null ? rxmb.l_zk : Convert.ToString(requst["l_zk"]);
            rxmb.l_zk_dx = requst["l_zk_dx"] == null ? rxmb.l_zk_dx : Convert.ToString(requst["l_zk_dx"]);
            rxmb.l_zk_bw = requst["l_zk_bw"] == null ? rxmb.l_zk_bw : Convert.ToString(requst["l_zk_bw"]);
            rxmb.l_zk_bw_sz = requst["l_zk_bw_sz"] != null && !string.IsNullOrEmpty(requst["l_zk_bw_sz"]) ? Convert.ToByte(requst["l_zk_bw_sz"]) : rxmb.l_zk_bw_sz;
            rxmb.l_zk_bw_sz_jl = requst["l_zk_bw_sz_jl"] != null && !string.IsNullOrEmpty(requst["l_zk_bw_sz_jl"]) ? Convert.ToDecimal(requst["l_zk_bw_sz_jl"]) : rxmb.l_zk_bw_sz_jl;
            rxmb.l_zk_kygh = requst["l_zk_kygh"] == null ? rxmb.l_zk_kygh : Convert.ToString(requst["l_zk_kygh"]);
            rxmb.l_zk_jgwl = requst["l_zk_jgwl"] == null ? rxmb.l_zk_jgwl : Convert.ToString(requst["l_zk_jgwl"]);
            rxmb.l_zk_qt = requst["l_zk_qt"] == null ? rxmb.l_zk_qt : Convert.ToString(requst["l_zk_qt"]);

            rxmb.r_fl = requst["r_fl"] == null ? rxmb.r_fl : Convert.ToString(requst["r_fl"]);
            rxmb.r_zk = requst["r_zk"] == null ? rxmb.r_zk : Convert.ToString(requst["r_zk"]);
            rxmb.r_zk_dx = requst["r_zk_dx"] == null ? rxmb.r_zk_dx : Convert.ToString(requst["r_zk_dx"]);
            rxmb.r_zk_bw = requst["r_zk_bw"] == null ? rxmb.r_zk_bw : Convert.ToString(requst["r_zk_bw"]);
            rxmb.r_zk_bw_sz = requst["r_zk_bw_sz"] != null && !string.IsNullOrEmpty(requst["r_zk_bw_sz"]) ? Convert.ToByte(requst["r_zk_bw_sz"]) : rxmb.r_zk_bw_sz;
            rxmb.r_zk_bw_sz_jl = requst["r_zk_bw_sz_jl"] != null && !string.IsNullOrEmpty(requst["r_zk_bw_sz_jl"]) ? Convert.ToDecimal(requst["r_zk_bw_sz_jl"]) : rxmb.r_zk_bw_sz_jl;
            rxmb.r_zk_kygh = requst["r_zk_kygh"] == null ? rxmb.r_zk_kygh : Convert.ToString(requst["r_zk_kygh"]);
            rxmb.r_zk_jgwl = requst["r_zk_jgwl"] == null ? rxmb.r_zk_jgwl : Convert.ToString(requst["r_zk_jgwl"]);
            rxmb.r_zk_qt = requst["r_zk_qt"] == null ? rxmb.r_zk_qt : Convert.ToString(requst["r_zk_qt"]);

            rxmb.clyj = requst["clyj"] == null ? rxmb.clyj : Convert.ToString(requst["clyj"]);
            rxmb.bz = requst["bz"] == null ? rxmb.bz : Convert.ToString(requst["bz"]);
            #region 编号分批
            string bhfppz = dbll.LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21209");
            if (_brxasc)
            {
                if (bhfppz == "True" || bhfppz == "true")
                {
                    if (string.IsNullOrEmpty(requst["jcdh"]))
                    {
                        string code = "212" + DateTime.Now.ToString("yyMMdd");
                        // Numbering works as for bcdh in the ultrasound save, but over this unit's
                        // live mammography rows. The "212" prefix is shared, while each table
                        // keeps its own sequence.
                        object _max = JDBGeneral.DbHelper.GetSingle("select top 1 jcdh from "+JDBGeneral.DbHelper._FN+".dbo.sj_lasc_rxa_rxmb where jcdwid='" + SqlText(Czy.dwid) + "' and jcdh like '" + code + "%' and zt=0 order by convert(bigint,jcdh) desc");
                        if (_max != null)
                        {
                            long max = Convert.ToInt64(_max);
                            max++;
                            rxmb.jcdh = max.ToString();
                        }
                        else
                        {
                            rxmb.jcdh = code + "00001";
                        }
                    }
                    else
                    {
                        rxmb.jcdh = requst["jcdh"] == null ? rxmb.jcdh : Convert.ToString(requst["jcdh"]);
                    }
                }
                else
                {
                    rxmb.jcdh = requst["jcdh"] == null ? rxmb.jcdh : Convert.ToString(requst["jcdh"]);
                }
            }
            else
            {
                rxmb.jcdh = requst["jcdh"] == null ? rxmb.jcdh : Convert.ToString(requst["jcdh"]);
            }
            #endregion
            rxmb.clyj = requst["clyj"] == null ? rxmb.clyj : Convert.ToString(requst["clyj"]);

            rxmb.bgrq = requst["bgrq"] != null && !string.IsNullOrEmpty(requst["bgrq"]) ? JGeneral.JString.GMTToLocal(requst["bgrq"]) : rxmb.bgrq;
            rxmb.bgrid = requst["bgrid"] == null ? rxmb.bgrid : Convert.ToString(requst["bgrid"]);
            // The reporter name bgr is refreshed from the request's bgrid only when a staff row
            // matches.
            db.StaffCode rydm = dbll.StaffCodeService.GetModel(Czy.yhid, requst["bgrid"]);
            if (rydm != null)
            {
                rxmb.bgr = rydm.xm;
            }
            rxmb.last_modified = DateTime.Now;

            // A report date after now fails first. The unit check fails only when both jcdwid and
            // dwid differ from the operator's unit.
            if (DateTime.Compare(rxmb.bgrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (rxmb.jcdwid != Czy.dwid && rxmb.dwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能提交";
            }

            //乳腺X射线数据提交
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_brxasc)
                {
                    List.Add(dbll.bSjlascrxarxmb.AddSql(rxmb));
                    ListRz.Add(dbll.bRzsjlascrxarxmb.WrieteRzSql(rxmb, Czy, "add", "乳腺钼靶数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascrxarxmb.UpdateSql(rxmb));
                }

                if ((!scdj.lasc_rxa_finish) && scdj.lasc_rxa && _brxasc)
                {
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "筛查进度变化"));
                    // The tag written here, "[乳腺X钼靶]", is the same text rxaRxzdDelete restores
                    // while a mammography record remains.
                    scdj.lasc_process = scdj.lasc_process.Replace("[乳腺X钼靶]", "") + "[乳腺X钼靶]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }

        /// <summary>
        /// Saves the diagnosis record; this is the only step that can finish breast screening, and
        /// a first save also queues a follow-up registration. Unit and person names for pathology
        /// and diagnosis are looked up from the ids as they stand after the request is applied, so
        /// a retained id still refreshes its name.
        /// </summary>
        private string rxaRxzdSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _brxasc, out bool _finish)
        {
            _finish = false;

            _brxasc = false;

            string strMsg = string.Empty;

            db.sj_lasc_rxa_zdjl rxzd = dbll.BreastDiagnosisService.GetModel(Czy.yhid, scdj.djid);
            if (rxzd == null)
            {
                rxzd = new db.sj_lasc_rxa_zdjl();
                rxzd.yhid = Czy.yhid;
                rxzd.djid = scdj.djid;
                rxzd.dwid = Czy.dwid;
                rxzd.zt = 0;
                _brxasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascrxazdjl.WrieteRzSql(rxzd, Czy, "edit", "乳腺诊断信息修改"));
            }

            rxzd.zfqk = requst["zfqk"] == null ? rxzd.zfqk : Convert.ToString(requst["zfqk"]);
            rxzd.bljc = requst["bljc"] == null ? rxzd.bljc : Convert.ToString(requst["bljc"]);
            rxzd.bljcdwid = requst["bljcdwid"] == null ? rxzd.bljcdwid : Convert.ToString(requst["bljcdwid"]);
            db.UnitCode dwdm = dbll.bDmxtgldwdm.GetModel(Czy.yhid, rxzd.bljcdwid);
            if (dwdm != null)
            {
                rxzd.bljcdwmc = dwdm.mc;
            }
            rxzd.blzdrid = requst["blzdrid"] == null ? rxzd.blzdrid : Convert.ToString(requst["blzdrid"]);
            db.StaffCode rydm = dbll.StaffCodeService.GetModel(Czy.yhid, rxzd.blzdrid);
            if (rydm != null)
            {
                rxzd.blzdr = rydm.xm;
            }

            rxzd.bljcrq = requst["bljcrq"] != null && !string.IsNullOrEmpty(requst["bljcrq"]) ? JGeneral.JString.GMTToLocal(requst["bljcrq"]) : rxzd.bljcrq;

            rxzd.ctnm = requst["ctnm"] == null ? rxzd.ctnm : Convert.ToString(requst["ctnm"]);
            rxzd.ctnm_t = requst["ctnm_t"] == null ? rxzd.ctnm_t : Convert.ToString(requst["ctnm_t"]);
            rxzd.ctnm_n = requst["ctnm_n"] == null ? rxzd.ctnm_n : Convert.ToString(requst["ctnm_n"]);
            rxzd.ctnm_m = requst["ctnm_m"] == null ? rxzd.ctnm_m : Convert.ToString(requst["ctnm_m"]);
            rxzd.ctnm_fq = requst["ctnm_fq"] == null ? rxzd.ctnm_fq : Convert.ToString(requst["ctnm_fq"]);

            rxzd.ptnm = requst["ptnm"] == null ? rxzd.ptnm : Convert.ToString(requst["ptnm"]);
            rxzd.ptnm_t = requst["ptnm_t"] == null ? rxzd.ptnm_t : Convert.ToString(requst["ptnm_t"]);
            rxzd.ptnm_n = requst["ptnm_n"] == null ? rxzd.ptnm_n : Convert.ToString(requst["ptnm_n"]);
            rxzd.ptnm_m = requst["ptnm_m"] == null ? rxzd.ptnm_m : Convert.ToString(requst["ptnm_m"]);
            rxzd.ptnm_fq = requst["ptnm_fq"] == null ? rxzd.ptnm_fq : Convert.ToString(requst["ptnm_fq"]);

            // An absent zdjl falls back to the stored value, with null treated as empty so the
            // Replace calls below always have a string.
            string zdjl = requst["zdjl"] == null ? (rxzd.zdjl ?? string.Empty) : Convert.ToString(requst["zdjl"]);
            // The placeholder "未见异常" is dropped from a combined list and stray commas are trimmed.
            // "结节,未见异常" gives "结节"; "未见异常,结节" first becomes ",结节", then "结节". The single value
            // "未见异常" is kept as is, and an empty value stays empty.
            if (zdjl != "未见异常")
            {
                rxzd.zdjl = zdjl.Replace(",未见异常", "").Replace("未见异常", "").TrimStart(',').TrimEnd(',');
            }
            else
            {
                rxzd.zdjl = zdjl;
            }
            rxzd.zdjl_mx = requst["zdjl_mx"] == null ? rxzd.zdjl_mx : Convert.ToString(requst["zdjl_mx"]);

            rxzd.zdrq = requst["zdrq"] != null && !string.IsNullOrEmpty(requst["zdrq"]) ? JGeneral.JString.GMTToLocal(requst["zdrq"]) : rxzd.zdrq;
            rxzd.zdjgid = requst["zdjgid"] == null ? rxzd.zdjgid : Convert.ToString(requst["zdjgid"]);
            dwdm = dbll.bDmxtgldwdm.GetModel(Czy.yhid, rxzd.zdjgid);
            if (dwdm != null)
            {
                rxzd.zdjgmc = dwdm.mc;
            }
            rxzd.zdrid = requst["zdrid"] == null ? rxzd.zdrid : Convert.ToString(requst["zdrid"]);
            rydm = dbll.StaffCodeService.GetModel(Czy.yhid, rxzd.zdrid);
            if (rydm != null)
            {
                rxzd.zdr = rydm.xm;
            }
            rxzd.zlqk = requst["zlqk"] == null ? rxzd.zlqk : Convert.ToString(requst["zlqk"]);

            rxzd.bz = requst["bz"] == null ? rxzd.bz : Convert.ToString(requst["bz"]);

            rxzd.last_modified = DateTime.Now;

            // The unit check is not chained to the pathology checks below, so when both fail, the
            // later pathology message replaces this one.
            if (rxzd.dwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能提交";
            }

            // Detail fields are required only when pathology is marked "已做". They are checked in
            // this order, and the first failure wins. A null-date sentinel counts as empty, and a
            // future date is refused. A TNM field set to "分期" also requires its stage text.
            if (rxzd.bljc == "已做")
            {
                if (string.IsNullOrEmpty(rxzd.bljcdwid))
                {
                    strMsg = "病理检查机构不能为空";
                }
                else if (string.IsNullOrEmpty(rxzd.blzdrid))
                {
                    strMsg = "病理报告人不能为空";
                }
                else if (rxzd.bljcrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
                {
                    strMsg = "病理检查日期不能为空";
                }
                else if (DateTime.Compare(rxzd.bljcrq, DateTime.Now) > 0)
                {
                    strMsg = "病理检查日期不能大于当前日期";
                }
                else if (string.IsNullOrEmpty(rxzd.zdjl))
                {
                    strMsg = "诊断不能为空";
                }
                else if (rxzd.ctnm == "分期" && string.IsNullOrEmpty(rxzd.ctnm_fq))
                {
                    strMsg = "cTNM分期不能为空";
                }
                else if (rxzd.ptnm == "分期" && string.IsNullOrEmpty(rxzd.ptnm_fq))
                {
                    strMsg = "pTNM分期不能为空";
                }
                else if (string.IsNullOrEmpty(rxzd.zdjgid))
                {
                    strMsg = "病理诊断机构不能为空";
                }
                else if (string.IsNullOrEmpty(rxzd.zdrid))
                {
                    strMsg = "诊断人不能为空";
                }
                else if (rxzd.zdrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
                {
                    strMsg = "病理诊断日期不能为空";
                }
                else if (DateTime.Compare(rxzd.zdrq, DateTime.Now) > 0)
                {
                    strMsg = "病理诊断日期不能大于当前日期";
                }
            }

            if (string.IsNullOrEmpty(strMsg))
            {
                if (_brxasc)
                {
                    List.Add(dbll.BreastDiagnosisService.AddSql(rxzd));
                    ListRz.Add(dbll.bRzsjlascrxazdjl.WrieteRzSql(rxzd, Czy, "add", "乳腺癌筛查诊断结论"));

                    // A new diagnosis also queues a follow-up registration. It gets a fresh id
                    // from GetTableid for the operator's unit, the diagnosis date as its date,
                    // method "复诊", and the pathology fields copied across. Editing an existing
                    // diagnosis does not touch this record.
                    db.sj_lasc_sfdj sfdj = new db.sj_lasc_sfdj();
                    sfdj.yhid = Czy.yhid;
                    sfdj.sfid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                    sfdj.djid = scdj.djid;
                    sfdj.dwid = Czy.dwid;
                    sfdj.zt = 0;
                    sfdj.sfrid = Czy.ryid;
                    sfdj.sfr = Czy.xm;
                    sfdj.sfjgid = Czy.dwid;
                    sfdj.sfjgmc = Czy.dwmc;
                    sfdj.last_modified = DateTime.Now;
                    sfdj.sfrq = rxzd.zdrq;
                    sfdj.sffs = "复诊";
                    sfdj.sfqk = rxzd.zfqk;

                    sfdj.rxa_bljc = rxzd.bljc;
                    sfdj.rxa_bljcjgmc = rxzd.bljcdwmc;
                    sfdj.rxa_bljgjgid = rxzd.bljcdwid;
                    sfdj.rxa_blzdr = rxzd.blzdr;
                    sfdj.rxa_blzdrid = rxzd.blzdrid;
                    sfdj.rxa_bljcrq = rxzd.bljcrq;

                    sfdj.rxa_jszl = rxzd.zlqk;

                    List.Add(dbll.ScreeningFollowUpService.AddSql(sfdj));
                    ListRz.Add(dbll.OperationLogService.WrieteRzSql(sfdj, Czy, "add", "最终诊断自动生成"));
                }
                else
                {
                    List.Add(dbll.BreastDiagnosisService.UpdateSql(rxzd));
                }

                // Finishing depends on the saved state: any non-empty conclusion, or follow-up
                // status "失访", marks breast screening as done.
                if (!string.IsNullOrEmpty(rxzd.zdjl) || rxzd.zfqk == "失访")
                {
                    _finish = true;
                }
                // Applied once: a registration that is already finished, or has no lasc_rxa, is
                // left untouched even when _finish is true.
                if (_finish && !scdj.lasc_rxa_finish && scdj.lasc_rxa)
                {
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "筛查进度变化"));
                    scdj.lasc_rxa_finish = true;
                    // The condition reads as (cervical finished and cervical flagged) or cervical
                    // not flagged. In either case the whole screening is marked done, lasc_process
                    // is replaced outright with both completion tags, and lascMessageSend is
                    // called here, before rxaSave runs the transaction. Otherwise only the breast
                    // completion tag is appended, once.
                    if (scdj.lasc_gja_finish && scdj.lasc_gja || !scdj.lasc_gja)
                    {
                        scdj.lasc = true;
                        scdj.lasc_process = "[乳腺癌筛查完毕][宫颈癌筛查完毕]";
                        AppOpenIFS.OpenIFS.lascMessageSend(scdj);
                    }
                    else
                    {
                        scdj.lasc_process = scdj.lasc_process.Replace("[乳腺筛查完毕]", "") + "[乳腺筛查完毕]";
                    }
                    // The registration update joins the same transaction as the diagnosis and
                    // follow-up inserts.
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }
        /// <summary>
        /// 乳腺癌筛查删除
        /// </summary>
        /// <returns></returns>
        public string rxaDelete()
        {
            // The delete flow matches rxaSave: delete permission, registration lookup, and the
            // same edit-window test with its own message, then one type helper. Deletions are
            // soft: each helper queues an update that sets zt to 1, plus an audit row. Only the
            // diagnosis helper also changes the registration.
            try
            {
                if (dbll.bLoginCzy.AppCheckOperator(Czy, "sj_lasc_rxa", "delete", ref strCode, ref strMsg))
                {
                    db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                    if (scdj != null)
                    {
                        string type = requst["type"];//编辑类型

                        DateTime scdjrq = scdj.lasc_rq == eroStandComm.DefaultValue.DefaultValueForNullDate ? DateTime.Now : scdj.lasc_rq;
                        if (DateTime.Compare(DateTime.Now, scdjrq.AddDays(_editDay)) >= 0 && scdj.lasc_rxa_finish)
                        {
                            strMsg = "已完结数据不能删除";
                        }
                        else
                        {
                            ArrayList List = new ArrayList();
                            ArrayList ListRz = new ArrayList();
                            switch (type)//编辑类型
                            {
                                case "rx_cz":
                                    strMsg = rxaRxczDelete(scdj, List, ListRz);//乳腺癌触诊删除
                                    break;
                                case "rx_cc":
                                    strMsg = rxaRxccDelete(scdj, List, ListRz);//乳腺癌彩超删除
                                    break;
                                case "rx_mb":
                                    strMsg = rxaRxmbDelete(scdj, List, ListRz);//乳腺癌钼靶删除
                                    break;
                                case "rx_zd":
                                    strMsg = rxaRxzdDelete(scdj, List, ListRz);//乳腺癌诊断删除
                                    break;
                                default:
                                    break;
                            }
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                JDBGeneral.DbHelper.ExecuteSqlTran(List);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据删除成功";

                                if (ListRz.Count > 0)
                                {
                                    // As in rxaSave, audit rows run on a background task after the
                                    // delete transaction, and failures are only recorded under
                                    // "rxaDelete".
                                    Task task = new Task(() =>
                                    {
                                        try
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex)
                                        {
                                            dbll.bRzexcption.WriteExcption("rxaDelete", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        strMsg = "请先建立个人信息";
                    }
                }
            }
            catch (Exception E)
            {
                strMsg = JGeneral.JString.ReplaceAll(E.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Only the recorded examiner, jcysid equal to the operator's ryid, may delete. A missing
        /// record returns a message instead. The audit row is queued before zt changes, so it sees
        /// the live state.
        /// </summary>
        private string rxaRxczDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;

            db.sj_lasc_rxa_rxcz rxcz = dbll.bSjlascrxarxcz.GetModel(Czy.yhid, scdj.djid);
            if (rxcz != null)
            {
                if (rxcz.jcysid != Czy.ryid)
                {
                    strMsg = "非检查人不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascrxarxcz.WrieteRzSql(rxcz, Czy, "delete", "乳腺触诊数据删除"));
                    rxcz.zt = 1;
                    rxcz.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascrxarxcz.UpdateSql(rxcz));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }

            return strMsg;
        }

        /// <summary>
        /// The ultrasound delete uses the same examiner rule as palpation, comparing jcysid with
        /// the operator's ryid.
        /// </summary>
        private string rxaRxccDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;

            db.sj_lasc_rxa_rxcc rxcc = dbll.bSjlascrxarxcc.GetModel(Czy.yhid, scdj.djid);
            if (rxcc != null)
            {
                if (rxcc.jcysid != Czy.ryid)
                {
                    strMsg = "非检查人不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascrxarxcc.WrieteRzSql(rxcc, Czy, "delete", "乳腺彩超数据删除"));
                    // Numbering queries in the save helpers only look at zt=0 rows, so the number
                    // of a deleted ultrasound row no longer counts toward the daily maximum.
                    rxcc.zt = 1;
                    rxcc.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascrxarxcc.UpdateSql(rxcc));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }

            return strMsg;
        }

        /// <summary>
        /// The mammography delete checks the reporter, bgrid, instead of an examiner.
        /// </summary>
        private string rxaRxmbDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;

            db.sj_lasc_rxa_rxmb rxmb = dbll.bSjlascrxarxmb.GetModel(Czy.yhid, scdj.djid);
            if (rxmb != null)
            {
                if (rxmb.bgrid != Czy.ryid)
                {
                    strMsg = "非报告人不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascrxarxmb.WrieteRzSql(rxmb, Czy, "delete", "乳腺钼靶数据删除"));
                    rxmb.zt = 1;
                    rxmb.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascrxarxmb.UpdateSql(rxmb));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }

            return strMsg;
        }

        /// <summary>
        /// Only the diagnosing person, zdrid, may delete. Removing the diagnosis reopens breast
        /// screening: finish flags clear, completion tags are removed, and the progress tag of the
        /// furthest remaining exam is restored.
        /// </summary>
        private string rxaRxzdDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;

            db.sj_lasc_rxa_zdjl rxzd = dbll.BreastDiagnosisService.GetModel(Czy.yhid, scdj.djid);
            if (rxzd != null)
            {
                if (rxzd.zdrid != Czy.ryid)
                {
                    strMsg = "非诊断人不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascrxazdjl.WrieteRzSql(rxzd, Czy, "delete", "乳腺诊断数据删除"));
                    rxzd.zt = 1;
                    rxzd.last_modified = DateTime.Now;
                    List.Add(dbll.BreastDiagnosisService.UpdateSql(rxzd));

                    // The registration audit row is written with action "delete", although the
                    // registration itself is updated rather than removed.
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "delete", "乳腺诊断数据删除"));

                    string _process = string.Empty;
                    // Priority is mammography, then ultrasound, then palpation. With both
                    // ultrasound and palpation stored, the restored tag is "[乳腺彩超]".
                    db.sj_lasc_rxa_rxmb _rxmb = dbll.bSjlascrxarxmb.GetModel(Czy.yhid, scdj.djid);
                    db.sj_lasc_rxa_rxcc _rxcc = dbll.bSjlascrxarxcc.GetModel(Czy.yhid, scdj.djid);
                    db.sj_lasc_rxa_rxcz _rxcz = dbll.bSjlascrxarxcz.GetModel(Czy.yhid, scdj.djid);
                    if (_rxmb != null)
                    {
                        _process = "[乳腺X钼靶]";
                    }
                    else if(_rxcc != null)
                    {
                        _process = "[乳腺彩超]";
                    }
                    else if (_rxcz != null)
                    {
                        _process = "[乳腺触诊]";
                    }
                    // lasc is cleared as well, so a fully completed registration goes back to
                    // incomplete.
                    scdj.lasc_rxa_finish = false;
                    scdj.lasc = false;
                    // Both breast completion tags are removed, while "[宫颈癌筛查完毕]", written by
                    // rxaRxzdSave on full completion, stays in the string.
                    scdj.lasc_process = scdj.lasc_process.Replace("[乳腺癌筛查完毕]", "").Replace("[乳腺筛查完毕]", "");
                    // With no exam record left, _process is empty and IndexOf("") returns 0, so
                    // nothing is appended. Otherwise the tag is appended only when it is absent.
                    if (scdj.lasc_process.IndexOf(_process) < 0)
                    {
                        scdj.lasc_process = scdj.lasc_process + _process;
                    }
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }

            return strMsg;
        }
        #endregion
    }
}
