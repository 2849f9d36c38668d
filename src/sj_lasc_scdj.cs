/*
 * Serves the two-cancer screening workflow: registration, groups, history, visits, referrals,
 * statistics, printing and lab application forms, each as a public method that reads its inputs
 * from the request and returns JString.CallBackCode built from the shared strCode, strMsg and
 * _json fields. The constructor must run first, because it resolves the operator and loads the age
 * window, screening interval, address type and region level from local settings that later queries
 * and checks use. Write methods collect SQL statements in an ArrayList and hand them to
 * DbHelper.ExecuteSqlTran in one call. Where a ListRz list is kept, audit-log statements are run
 * afterwards on a background task. In lascDjSaveCallBack, lascGroupSave, lascBsSave and lascZzSave
 * every validation writes a non-empty strMsg, and the statements run only while strMsg is still
 * empty.
 */
using AppInterFace;
using AppYcf;
using db;
using dbll;
using eroStandComm;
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
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace AppLasc
{
    /// <summary>
    /// 两癌筛查登记
    /// </summary>
    public class sj_lasc_scdj : BzInterFace
    {
        //变量定义
        /// <summary>
        /// 操作员
        /// </summary>
        private loginCzy Czy;
        /// <summary>
        /// Source of every parameter. Its indexer returns null for an absent key, which is why
        /// later code tests for null or uses string.IsNullOrEmpty before converting a value.
        /// </summary>
        private HttpRequest requst;

        /// <summary>
        /// Status returned by every public method. A method moves it to StatusCode._200 only on its
        /// success path, so an early exit or a caught exception leaves the failure code unless
        /// success was already set earlier in that method.
        /// </summary>
        private string strCode = string.Empty;
        /// <summary>
        /// Message returned with strCode. The save methods also use it as their validation flag:
        /// once any check writes text here, the collected statements are not executed.
        /// </summary>
        private string strMsg = string.Empty;
        /// <summary>
        /// Response body built up by the method that runs. Because it is an instance field, calling
        /// several public methods on the same object appends their outputs together, and each
        /// return trims only the trailing commas.
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// 顶级行政级别
        /// </summary>
        private int _topxzjb = 4;
        /// <summary>
        /// 筛查最小年龄
        /// </summary>
        private int _minAge = 35;
        /// <summary>
        /// 筛查最大年龄
        /// </summary>
        private int _maxAge = 60;
        /// <summary>
        /// 筛查间隔年份
        /// </summary>
        private int _jgnf = 1;
        /// <summary>
        /// 归属地址类型
        /// </summary>
        private string _address = "jtzz";
        /// <summary>
        /// 归属行政级别
        /// </summary>
        private int _gsxzjb = 5;

        /// <summary>
        /// Takes the request and an optional operator object. The operator must be resolved before
        /// anything else because every setting below is read for the operator's user and unit.
        /// </summary>
        public sj_lasc_scdj(HttpRequest res, object _Czy)
        {
            requst = res;

            // Every call starts on the failure status with no message, so a refused permission
            // check or a caught exception still reports failure.
            strCode = StatusCode._400; strMsg = string.Empty;

            // A supplied operator object is cast straight to loginCzy, so it must be one. Without
            // it, the operator is rebuilt from the czyid and czy_ksid request values.
            if (_Czy != null)
            {
                this.Czy = (loginCzy)_Czy;
            }
            else
            {
                this.Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }

            // Each setting comes back as text for this user and unit. Convert.ToInt32 turns null
            // into 0 but throws on other non-numeric text, which makes construction fail. Whenever
            // construction succeeds, the initial field values above have been replaced.
            _topxzjb = Convert.ToInt32(LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "109005"));
            _minAge = Convert.ToInt32(LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21201"));
            _maxAge = Convert.ToInt32(LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21202"));
            _jgnf = Convert.ToInt32(LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21207"));
            // Kept as raw text. A save later compares it with "jtzz" and "hkdz" to choose which
            // address decides the region id, the group name and the screening-number prefix.
            _address = LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21203");
            _gsxzjb = Convert.ToInt32(LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21205"));
        }

        #region 初筛登记


        /// <summary>
        /// 初筛登记数据查询
        /// </summary>
        /// <returns></returns>
        public string lascDjSearch()
        {
            // An exception anywhere in the body only replaces strMsg with the cleaned exception
            // text. strCode keeps the value it had, normally the failure code.
            try
            {
                // Browse permission on sj_lasc_scdj. strCode and strMsg are passed by ref, so when
                // the check returns false the response carries whatever it left in them and no
                // query runs.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", "browse", ref strCode, ref strMsg))
                {
                    // Setting 21216 is later compared with the exact text "True". It decides
                    // whether the hsgzz and ysgzz work lists also carry the registered patients
                    // loaded by patiensLoad.
                    string dzgh = LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21216");

                    // type picks the output shape: search, which is the default when type is
                    // missing, hsgzz or ysgzz. Any other value builds no data but still reports
                    // success.
                    string type = string.IsNullOrEmpty(requst["type"]) ? "search" : requst["type"];
                    StringBuilder sb = new StringBuilder();

                    // Each optional filter appends an AND clause only when its value is non-empty,
                    // and text passes through SqlText first. Name, ID number and group name match
                    // as substrings, while unit, screening type and group id must match exactly.
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sb.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["djjgid"]))
                    {
                        sb.Append(" and djjgid ='" + SqlText(requst["djjgid"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["sclx"]))
                    {
                        sb.Append(" and sclx ='" + SqlText(requst["sclx"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sb.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["groupid"]))
                    {
                        sb.Append(" and groupid='" + SqlText(requst["groupid"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["groupname"]))
                    {
                        sb.Append(" and groupname like '%" + SqlText(requst["groupname"]) + "%'");
                    }

                    // The region value, after JString.ShorDqid, is used as a prefix. dqlx picks
                    // the columns: hkdz, jtzz or djdz filter one column, "or" accepts a match on
                    // any of the three, and "and" needs all three. A missing or unknown dqlx adds
                    // no region clause.
                    string dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                    string dqlx = requst["dqlx"];
                    switch (dqlx)
                    {
                        case "hkdz": sb.Append(" and hkdz_dqid like '" + dqid + "%'"); break;
                        case "jtzz": sb.Append(" and jtzz_dqid like '" + dqid + "%'"); break;
                        case "djdz": sb.Append(" and dqid like '" + dqid + "%'"); break;
                        case "or": sb.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')"); break;
                        case "and": sb.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')"); break;
                    }

                    // A date range arrives as one comma-separated value, and either half may be
                    // empty to leave that side open. The end bound is moved one day on and
                    // compared with a strict less-than. For example, an end that converts to day D
                    // becomes djrq < D+1, so records at any time on D still match.
                    if (!string.IsNullOrEmpty(requst["djrq"]))
                    {
                        string RQ1 = requst["djrq"].Split(',').Length > 0 ? requst["djrq"].Split(',')[0] : "";
                        string RQ2 = requst["djrq"].Split(',').Length > 1 ? requst["djrq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and djrq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and djrq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    // The same open-ended, end-inclusive range rule as the registration date,
                    // applied to lasc_rq.
                    if (!string.IsNullOrEmpty(requst["lasc_rq"]))
                    {
                        string RQ1 = requst["lasc_rq"].Split(',').Length > 0 ? requst["lasc_rq"].Split(',')[0] : "";
                        string RQ2 = requst["lasc_rq"].Split(',').Length > 1 ? requst["lasc_rq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and lasc_rq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and lasc_rq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    // Both age bounds are inclusive. A lone nl1 sets only a minimum, and a lone
                    // nl2 sets only a maximum.
                    if (!string.IsNullOrEmpty(requst["nl1"]))
                    {
                        sb.Append(" and nl>='" + SqlText(requst["nl1"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["nl2"]))
                    {
                        sb.Append(" and nl<='" + SqlText(requst["nl2"]) + "'");
                    }
                    // The free search box matches name, ID number or screening number as
                    // substrings and is ANDed with every other filter. patiensLoad reuses the same
                    // raw value as its patient-name condition when xm is empty.
                    if (!string.IsNullOrEmpty(requst["value"]))
                    {
                        string value = SqlText(requst["value"]);
                        sb.Append(" and (xm like '%" + value + "%' or sfz_hm like '%" + value + "%' or scbh like '%" + value + "%')");
                    }

                    // Plain list: every matching registration, oldest registration date first,
                    // wrapped by JString.JarrayToDataGrid together with each row's latest
                    // signature image url.
                    if (type == "search")
                    {
                        string SQL = "select * from " + DbHelper._FN + ".dbo.vw_lasc_scdj where 1=1 " + sb.ToString() + " order by djrq asc";
                        DataTable dt = DbHelper.Query(SQL).Tables[0];
                        dt.Dispose();
                        JArray ARR = new JArray();
                        if (dt.Rows.Count > 0)
                        {
                            ARR = JArray.Parse(JsonConvert.SerializeObject(dt));
                            // Rows are round-tripped through JSON so that each one becomes a
                            // JObject that can take extra properties.
                            foreach (JObject OBJ in ARR)
                            {
                                // Signature records for this person and registration under service
                                // code lasc_gzs are ordered newest first, so index 0 is the
                                // latest. Without any record the row gets an empty url.
                                List<sj_sign_img> sign_list = bSjsignimg.GetModelFilter(Czy.yhid, " and fwdm='lasc_gzs' and grid='" + OBJ["grid"] + "' and dyb='sj_lasc_scdj' and dybid='" + OBJ["djid"] + "' order by last_modified desc");
                                string url = string.Empty;
                                if (sign_list.Count > 0)
                                {
                                    url = sign_list[0].url;
                                }
                                OBJ.Add("url", url);
                            }
                        }

                        _json.Append(JString.JarrayToDataGrid(ARR));

                    }
                    else if (type == "hsgzz")
                    {
                        // Work list query. Registrations whose lasc_process is 拒绝 are left out,
                        // and key repeats djid for the client. The xh produced by ROW_NUMBER is
                        // overwritten below by per-list counters.
                        string SQL = "select ROW_NUMBER() over(order by scbh asc) as xh,djid as [key],* from " + DbHelper._FN + ".dbo.vw_lasc_scdj where 1=1 and lasc_process<>'拒绝' " + sb.ToString() + " order by djrq asc";
                        DataTable dt = DbHelper.Query(SQL).Tables[0];
                        dt.Dispose();
                        JObject OBJ = new JObject();
                        JArray dscARR = new JArray();
                        JArray yscARR = new JArray();
                        JArray arr = new JArray();
                        if (dt.Rows.Count > 0)
                        {
                            arr = JArray.Parse(JsonConvert.SerializeObject(dt));
                            // Pending and finished rows are numbered independently from 1. For
                            // rows whose lasc values come in the order false, true, false, the
                            // pending list gets xh 1 and 2 and the finished list gets xh 1.
                            int dsc = 1;
                            int ysc = 1;
                            foreach (JObject ARR in arr)
                            {
                                List<sj_sign_img> sign_list = bSjsignimg.GetModelFilter(Czy.yhid, " and fwdm='lasc_gzs' and grid='" + ARR["grid"] + "' and dyb='sj_lasc_scdj' and dybid='" + ARR["djid"] + "' order by last_modified desc");
                                string url = string.Empty;
                                if (sign_list.Count > 0)
                                {
                                    url = sign_list[0].url;
                                }
                                ARR.Add("url", url);

                                // lasc decides the list a row goes to: true puts it in yscList,
                                // false in dscList.
                                if (System.Convert.ToBoolean(ARR["lasc"]))//已完结的数据
                                {
                                    ARR["xh"] = ysc;
                                    yscARR.Add(ARR);
                                    ysc++;
                                }
                                else
                                {
                                    ARR["xh"] = dsc;
                                    dscARR.Add(ARR);
                                    dsc++;
                                }
                            }
                        }

                        OBJ.Add("dscList", dscARR);
                        OBJ.Add("yscList", yscARR);

                        // ghList is filled only when setting 21216 is exactly "True"; otherwise an
                        // empty array keeps the response shape. The "hs" argument makes
                        // patiensLoad leave out the doctor-name condition.
                        OBJ.Add("ghList", dzgh == "True" ? patiensLoad(requst["value"], "hs") : new JArray());

                        _json.Append(JsonConvert.SerializeObject(OBJ));

                    }
                    else if (type == "ysgzz")
                    {
                        // Same query, exclusion of 拒绝 rows and pending/finished split as hsgzz.
                        // Each row also receives the exam-path flags and all images attached to
                        // the registration.
                        string SQL = "select ROW_NUMBER() over(order by scbh asc) as xh,djid as [key],* from " + DbHelper._FN + ".dbo.vw_lasc_scdj where 1=1 and lasc_process<>'拒绝' " + sb.ToString() + " order by djrq asc";
                        DataTable dt = DbHelper.Query(SQL).Tables[0];
                        dt.Dispose();

                        JObject OBJ = new JObject();
                        JArray dscARR = new JArray();
                        JArray arr = new JArray();
                        JArray yscARR = new JArray();
                        if (dt.Rows.Count > 0)
                        {
                            int dsc = 1;
                            int ysc = 1;
                            arr = JArray.Parse(JsonConvert.SerializeObject(dt));
                            foreach (JObject ARR in arr)
                            {
                                List<sj_sign_img> sign_list = bSjsignimg.GetModelFilter(Czy.yhid, " and fwdm='lasc_gzs' and grid='" + ARR["grid"] + "' and dyb='sj_lasc_scdj' and dybid='" + ARR["djid"] + "' order by last_modified desc");
                                string url = string.Empty;
                                if (sign_list.Count > 0)
                                {
                                    url = sign_list[0].url;
                                }
                                ARR.Add("url", url);

                                //乳腺A模块
                                bool rxa_cc = true;//彩超检查
                                // rxa_cc stays true when this registration has no sj_lasc_rxa_rxcz
                                // record. It becomes false only when a record exists whose jc_next
                                // is anything other than 彩超检查.
                                sj_lasc_rxa_rxcz rxa_rxcz = bSjlascrxarxcz.GetModel(Czy.yhid, ARR["djid"].ToString());
                                if (rxa_rxcz != null)
                                {
                                    if (rxa_rxcz.jc_next != "彩超检查")
                                    {
                                        rxa_cc = false;
                                    }
                                }
                                ARR.Add("rxa_cc", rxa_cc);

                                bool rxa_mb = true;//钼靶检查
                                // rxa_mb follows the same rule with the sj_lasc_rxa_rxcc record:
                                // it is true when no record exists or when that record's clyj is
                                // exactly 乳腺X钼靶检查.
                                sj_lasc_rxa_rxcc rxa_rxcc = bSjlascrxarxcc.GetModel(Czy.yhid, ARR["djid"].ToString());
                                if (rxa_rxcc != null)
                                {
                                    if (rxa_rxcc.clyj != "乳腺X钼靶检查")
                                    {
                                        rxa_mb = false;
                                    }
                                }
                                ARR.Add("rxa_mb", rxa_mb);

                                //宫颈A模块
                                bool gja_xb = false;
                                bool gja_rs = false;
                                bool gja_ydj = false;
                                bool gja_bl = false;

                                // The cervical flags start false and are raised from three records
                                // of this djid. jc_next is searched for substrings, so a single
                                // jc_next naming several next steps can raise several flags at
                                // once.
                                sj_lasc_gja_hpv hpv = bSjlascgjahpv.GetModel(Czy.yhid, ARR["djid"].ToString());
                                sj_lasc_gja_rsgc rsgc = bSjlascgjarsgc.GetModel(Czy.yhid, ARR["djid"].ToString());
                                sj_lasc_gja_ydj ydj = bSjlascgjaydj.GetModel(Czy.yhid, ARR["djid"].ToString());

                                // With an HPV record, a jc_next containing 宫颈细胞学 sets gja_xb, one
                                // containing VIA/VILI sets gja_rs, and one containing 阴道镜 sets
                                // gja_ydj.
                                if (hpv != null)
                                {
                                    if (hpv.jc_next.IndexOf("宫颈细胞学") > -1)
                                    {
                                        gja_xb = true;
                                    }
                                    if (hpv.jc_next.IndexOf("VIA/VILI") > -1)
                                    {
                                        gja_rs = true;
                                    }
                                    if (hpv.jc_next.IndexOf("阴道镜") > -1)
                                    {
                                        gja_ydj = true;
                                    }
                                }
                                // Any existing VIA/VILI record sets gja_rs, whatever the HPV
                                // record said.
                                if (rsgc != null)
                                {
                                    gja_rs = true;
                                }
                                // gja_bl needs a colposcopy record whose zzbl is exactly 是.
                                if (ydj != null)
                                {
                                    if (ydj.zzbl == "是")
                                    {
                                        gja_bl = true;
                                    }
                                }


                                ARR.Add("gja_xb", gja_xb);
                                ARR.Add("gja_rs", gja_rs);
                                ARR.Add("gja_ydj", gja_ydj);
                                ARR.Add("gja_bl", gja_bl);

                                JArray img_arr = new JArray();
                                // Collects every live photo record (zt=0) whose dyb starts with
                                // sj_lasc_ for this registration, so images from all screening
                                // tables land in one imgList, each tagged with its dyb.
                                List<sj_photo_img> img_list = bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb like 'sj_lasc_%' and dybid='" + ARR["djid"].ToString() + "' and zt=0");
                                if (img_list.Count > 0)
                                {
                                    foreach (sj_photo_img img in img_list)
                                    {
                                        // imgbase can hold several images joined by '|'. Trailing
                                        // separators are trimmed first, so "a|b|" yields two
                                        // entries. These entries carry no type field.
                                        if (!string.IsNullOrEmpty(img.imgbase))
                                        {
                                            string[] arr_img = img.imgbase.TrimEnd('|').Split(new char[] { '|' });

                                            foreach (string base_img in arr_img)
                                            {
                                                JObject obj = new JObject();
                                                obj.Add("url", base_img);
                                                obj.Add("dyb", img.dyb);
                                                img_arr.Add(obj);
                                            }
                                        }
                                        else
                                        {
                                            JObject obj = new JObject();
                                            obj.Add("url", img.httpurl);

                                            // Without imgbase the stored URL is used, and its type
                                            // is the text after the last dot: "x/y.jpg" gives
                                            // "jpg". A URL with no dot yields the whole URL,
                                            // because LastIndexOf returns -1 and the substring
                                            // then starts at 0.
                                            string imgType = img.httpurl.Substring(img.httpurl.LastIndexOf('.') + 1);

                                            obj.Add("type", imgType);
                                            obj.Add("dyb", img.dyb);

                                            img_arr.Add(obj);
                                        }
                                    }

                                }

                                ARR.Add("imgList", img_arr);


                                // Same pending/finished split and numbering as in hsgzz, applied
                                // after all flags and images are attached.
                                if (System.Convert.ToBoolean(ARR["lasc"]))//已完结的数据
                                {
                                    ARR["xh"] = ysc;
                                    yscARR.Add(ARR);
                                    ysc++;
                                }
                                else
                                {
                                    ARR["xh"] = dsc;
                                    dscARR.Add(ARR);
                                    dsc++;
                                }
                            }

                        }

                        OBJ.Add("dscList", dscARR);
                        OBJ.Add("yscList", yscARR);

                        // With "ys", patiensLoad also sends the operator's name as DoctorName, so
                        // this patient list is narrower than the hsgzz one.
                        OBJ.Add("ghList", dzgh == "True" ? patiensLoad(requst["value"], "ys") : new JArray());

                        _json.Append(JsonConvert.SerializeObject(OBJ));

                    }

                    // Success is set for every type value, including one that matched no branch
                    // and produced no data.
                    strCode = StatusCode._200; strMsg = "数据获取成功";
                }


            }
            catch (Exception ex)
            {
                // The exception text passes through JString.ReplaceAll before it becomes the
                // message. strCode is not touched here.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            // Common exit: status, message and whatever _json holds are wrapped by
            // JString.CallBackCode under the key data, after trailing commas are trimmed.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 待挂号患者
        /// </summary>
        /// <param name="_value"></param>
        /// <param name="_gztType"></param>
        /// <returns></returns>
        private JArray patiensLoad(string _value, string _gztType)
        {
            // Builds the condition list for BzInterFace.BZ_IO_PatienList, keeps only patients
            // inside the configured age window, and merges each one with that person's latest
            // screening registration.
            JArray arr = new JArray();

            // Without an rq parameter, the registration window runs from today to tomorrow as
            // plain dates.
            string RQ1 = DateTime.Now.ToString("yyyy-MM-dd");
            string RQ2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");

            // rq is a comma-separated range. An empty half keeps that side's default.
            if (!string.IsNullOrEmpty(requst["rq"]))
            {
                string RQ = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                string _RQ2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";

                if (!string.IsNullOrEmpty(RQ))
                {
                    // The start becomes midnight of its day.
                    RQ1 = JString.GMTToLocal(RQ).ToString("yyyy-MM-dd") + " 00:00:00";
                }
                if (!string.IsNullOrEmpty(_RQ2))
                {
                    // The end becomes 23:59:00 of its day.
                    RQ2 = JString.GMTToLocal(_RQ2).ToString("yyyy-MM-dd") + " 23:59:00";
                }
            }

            // Each condition is an object with paramename and paramevalue. Number carries the jzkh
            // card number, which may be null when the request has none.
            JArray jContions = new JArray();
            JObject jCondition = new JObject();
            jCondition.Add("paramename", "Number");//卡号
            jCondition.Add("paramevalue", requst["jzkh"]);
            jContions.Add(jCondition);

            jCondition = new JObject();
            jCondition.Add("paramename", "RegisterTime1");
            jCondition.Add("paramevalue", RQ1);
            jContions.Add(jCondition);

            jCondition = new JObject();
            jCondition.Add("paramename", "RegisterTime2");
            jCondition.Add("paramevalue", RQ2);
            jContions.Add(jCondition);

            // Callers other than "hs" add DoctorName with the operator's name.
            if (_gztType != "hs")
            {
                jCondition = new JObject();
                jCondition.Add("paramename", "DoctorName");
                jCondition.Add("paramevalue", Czy.xm);
                jContions.Add(jCondition);
            }

            // DepartmentsName is added only when the operator's department record is found for
            // this user, department and unit.
            db.dm_xtgl_dwdm_bmks ks = bDmxtgldwdmbmks.GetModel(Czy.yhid, Czy.ksid, Czy.dwid);
            if (ks != null)
            {
                jCondition = new JObject();
                jCondition.Add("paramename", "DepartmentsName");
                jCondition.Add("paramevalue", ks.mc);
                jContions.Add(jCondition);
            }

            // The Name condition uses xm first, then the free search value, and otherwise an empty
            // string.
            jCondition = new JObject();
            jCondition.Add("paramename", "Name");
            jCondition.Add("paramevalue", (!string.IsNullOrEmpty(requst["xm"]) ? requst["xm"] : (!string.IsNullOrEmpty(requst["value"]) ? requst["value"] : "")));
            jContions.Add(jCondition);

            // Each patient is handled inside its own try with an empty catch, so a failure on one
            // patient drops only that patient from the list.
            List<I_Patiens> patiensList = BzInterFace.BZ_IO_PatienList(Czy, jContions);
            foreach (I_Patiens p in patiensList)
            {
                try
                {
                    // The age bounds are inclusive. With a window of 35 to 60, ages 35 and 60 are
                    // kept, while 34 and 61 are skipped.
                    if (p.Age >= _minAge && p.Age <= _maxAge)
                    {
                        // The whole patient is serialized, then given the lower-case keys the work
                        // lists read (ghid, key, patientid, jzkh, xm, nl, xh, sfz_hm, csrq, lxdh),
                        // so these rows line up with registration rows.
                        JObject obj = JObject.Parse(JsonConvert.SerializeObject(p));

                        obj.Add("ghid", p.RegisterId);
                        obj.Add("key", p.PatientID);
                        obj.Add("patientid", p.PatientID);
                        obj.Add("jzkh", p.Number);
                        obj.Add("xm", p.Name);
                        obj.Add("nl", p.Age);
                        obj.Add("xh", p.No);
                        obj.Add("sfz_hm", p.ContactID);
                        obj.Add("csrq", p.BirtDay);
                        obj.Add("lxdh", p.PhoneNumber);

                        //根据身份证或者patientid找对应的筛查记录
                        string nowSQL = string.Empty;
                        // The latest registration is found by ID number when the patient has one,
                        // otherwise by patient id: top 1, newest djrq first.
                        if (!string.IsNullOrEmpty(obj["ContactID"].ToString()))
                        {
                            nowSQL = "select top 1 * from " + DbHelper._FN + ".dbo.vw_lasc_scdj where sfz_hm='" + SqlText(obj["ContactID"].ToString()) + "' order by djrq desc";
                        }
                        else if (!string.IsNullOrEmpty(obj["patientid"].ToString()))
                        {
                            nowSQL = "select top 1 * from " + DbHelper._FN + ".dbo.vw_lasc_scdj where patientid='" + SqlText(obj["patientid"].ToString()) + "' order by djrq desc";
                        }
                        // Only the first row is used. With Json.NET's default merge, registration
                        // values replace same-named patient values, and null values from the
                        // registration are ignored.
                        JArray now_arr = DbHelper.QueryArr(nowSQL);
                        if (now_arr.Count > 0)
                        {
                            JObject now_obj = new JObject();
                            foreach (JObject OBJ in now_arr)
                            {
                                now_obj = OBJ;
                                break;
                            }
                            obj.Merge(now_obj);//将筛查信息的属性赋值到当前对象里
                        }

                        // Patients with no registration are still returned, only without
                        // registration fields.
                        arr.Add(obj);
                    }
                }
                catch (Exception) { }
            }

            return arr;
        }


        /// <summary>
        /// 获取待登记的筛查对象
        /// </summary>
        /// <returns></returns>
        public string lascDdjSearch()
        {
            // Lists people due for registration in the operator's region and age window, read from
            // the view vw_lasc_scdj_ddj.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", "browse", ref strCode, ref strMsg))
                {
                    StringBuilder sb = new StringBuilder();

                    // JString.GetDqid_xq turns the operator's level and region into the prefix
                    // matched against the registration, home and household region columns.
                    string dqid = JString.GetDqid_xq(Czy.czyjb, Czy.dqid);//行政区划级别,行政区划

                    sb.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')");
                    // The age bounds come from settings, are inclusive, and are written into the
                    // SQL as quoted text.
                    sb.Append(" and nl>='" + _minAge.ToString() + "' and nl<='" + _maxAge.ToString() + "'");
                    // A person qualifies when there is no registration, or when a last screening
                    // date exists and lies at least _jgnf years back. With _jgnf 1, a last
                    // screening thirteen months ago qualifies and one eleven months ago does not.
                    // A registration without a last screening date is excluded.
                    sb.Append(" and (djid is null or (djid is not null and last_scrq is not null and last_scrq<=dateadd(year,-" + _jgnf + ",getdate())))");

                    // Sorted by home region so that people of one area come together.
                    string SQL = "select * from " + DbHelper._FN + ".dbo.vw_lasc_scdj_ddj where 1=1 " + sb.ToString() + " order by jtzz_dqid asc";
                    DataTable dt = DbHelper.Query(SQL).Tables[0];
                    dt.Dispose();
                    JArray arr = new JArray();
                    if (dt.Rows.Count > 0)
                    {
                        arr = JArray.Parse(JsonConvert.SerializeObject(dt));
                    }

                    // Returned in the same datagrid wrapper as the plain search list.
                    _json.Append(JString.JarrayToDataGrid(arr));

                    strCode = StatusCode._200; strMsg = "数据获取成功";

                }


            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 筛查登记-保存
        /// </summary>
        /// <returns></returns>
        public string lascDjSaveCallBack()
        {
            try
            {
                // The operation name for the permission check comes from JString.boolToCzfs, based
                // on whether a djid was sent. The flag is set again below from whether the
                // registration actually exists.
                bool _isNew = string.IsNullOrEmpty(requst["djid"]) ? true : false;

                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", JString.boolToCzfs(_isNew), ref strCode, ref strMsg))
                {

                    // ALISQL holds the data statements executed together. ListRz holds audit-log
                    // statements run later on a background task.
                    ArrayList ALISQL = new ArrayList();
                    ArrayList ListRz = new ArrayList();

                    // grxx_fun reads the personal fields from the same request; its grxxSave below
                    // produces the person record to store.
                    PersonalInfo grxx = new PersonalInfo();
                    AppYcf.sj_fybj_grxx grxx_fun = new AppYcf.sj_fybj_grxx(requst, Czy);

                    // A djid that is missing and one that is not found both lead to a new
                    // registration. It is stamped with the operator's unit and name, the current
                    // time, lasc false and zt 0.
                    db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                    if (model == null)
                    {
                        _isNew = true;

                        model = new db.sj_lasc_scdj();

                        model.yhid = Czy.yhid;
                        // JImportData.GetTableid builds the new key from the operator's unit id.
                        model.djid = JImportData.GetTableid(Czy.dwid);
                        model.lasc = false;
                        model.djrq = DateTime.Now;
                        model.djjgid = Czy.dwid;
                        model.djjgmc = Czy.dwmc;
                        model.djr = Czy.xm;
                        model.djrid = Czy.ryid;
                        model.dwid = Czy.dwid;
                        model.zt = 0;
                        model.last_modified = DateTime.Now;
                    }
                    else
                    {
                        // For an edit, the current person record and the registration are both
                        // logged before anything changes, while they still hold their loaded
                        // values.
                        grxx = PersonalInfoService.GetModel(Czy.yhid, model.grid);

                        ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxx, Czy, "edit", "两癌筛查登记修改"));//日志记录
                        ListRz.Add(bRzsjlascscdj.WrieteRzSql(model, Czy, "edit", "两癌筛查登记修改"));//日志记录

                        _isNew = false;
                    }

                    bool isAdd = false;

                    // grxxSave reports through isAdd whether the person is new. A new person gets
                    // an insert and an add log, and an existing one gets an update.
                    grxx = grxx_fun.grxxSave(ref isAdd);

                    if (isAdd)
                    {
                        ALISQL.Add(PersonalInfoService.AddSql(grxx));

                        ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxx, Czy, "add", "两癌筛查登记"));//日志记录
                    }
                    else
                    {
                        ALISQL.Add(PersonalInfoService.UpdateSql(grxx));
                    }

                    string groupid = string.Empty;

                    string dwname = string.Empty;
                    string dqmc = string.Empty;
                    string dqid = string.Empty;

                    sj_lasc_group group = new sj_lasc_group();

                    // Both address regions are loaded. _address decides whose dqid drives the
                    // group lookup, the village-level check and the screening-number prefix; any
                    // value other than "jtzz" selects the household address.
                    db.dm_xtgl_xzdq jtzz_xzdq = bDmxtglxzdq.GetModel(Czy.yhid, grxx.jtzz_dqid);
                    db.dm_xtgl_xzdq hkdz_xzdq = bDmxtglxzdq.GetModel(Czy.yhid, grxx.hkdz_dqid);
                    dqid = _address == "jtzz" ? jtzz_xzdq.dqid : hkdz_xzdq.dqid;

                    // For 地区普查, the group name is the chosen address's region name at level
                    // _gsxzjb, but only when that address is at least as detailed as the level.
                    if (requst["sclx"] == "地区普查")
                    {
                        //接收地区普查
                        if (_address == "jtzz" && jtzz_xzdq.xzjb >= _gsxzjb)
                        {
                            // Level 2 takes sheng, 3 shi, 4 xian, 5 xiang, and any other level
                            // cun. For example, with _gsxzjb 5 and a village-level address (xzjb
                            // 6), the group name becomes that address's xiang value.
                            dqmc = _gsxzjb == 2 ? jtzz_xzdq.sheng : (_gsxzjb == 3 ? jtzz_xzdq.shi : (_gsxzjb == 4 ? jtzz_xzdq.xian : (_gsxzjb == 5 ? jtzz_xzdq.xiang : jtzz_xzdq.cun)));
                        }
                        else if (_address == "hkdz" && hkdz_xzdq.xzjb >= _gsxzjb)
                        {
                            dqmc = _gsxzjb == 2 ? hkdz_xzdq.sheng : (_gsxzjb == 3 ? hkdz_xzdq.shi : (_gsxzjb == 4 ? hkdz_xzdq.xian : (_gsxzjb == 5 ? hkdz_xzdq.xiang : hkdz_xzdq.cun)));
                        }
                        else
                        {
                            // When the address is too coarse, the message names the required
                            // level, defaulting to 乡镇级 for levels outside 2 to 6. The method
                            // carries on, but the message blocks every statement later.
                            string addressName = "乡镇级";
                            switch (_gsxzjb)
                            {
                                case 2: addressName = "省级"; break;
                                case 3: addressName = "市级"; break;
                                case 4: addressName = "县级"; break;
                                case 5: addressName = "乡镇级"; break;
                                case 6: addressName = "村级"; break;
                            }
                            strMsg = _address == "jtzz" ? "现住地址必须选择到" + addressName : "户口地址必须选择到" + addressName;
                        }

                        // The area group is matched by type 地区普查, the current year, the region id
                        // and the computed name. That name is empty when the address check above
                        // failed.
                        object obj = DbHelper.GetSingle("select top 1 groupid from " + DbHelper._FN + ".dbo.vw_lasc_group where groupType='地区普查' and nf='" + DateTime.Now.Year + "' and dqid='" + SqlText(dqid) + "' and groupname='" + SqlText(dqmc) + "'");
                        if (obj != null)
                        {
                            group = bSjlascgroup.GetModel(Czy.yhid, obj.ToString());
                        }
                        else
                        {
                            group = null;
                        }

                        // With no group yet for this area and year, a new one is created for the
                        // current year. Its insert joins the registration's statements and it is
                        // logged as added.
                        if (group == null)
                        {
                            group = new sj_lasc_group();

                            group.yhid = Czy.yhid;
                            group.groupid = JImportData.GetTableid(Czy.dwid);
                            group.nf = DateTime.Now.Year;
                            group.dwid = Czy.dwid;
                            group.zt = 0;
                            group.last_modified = DateTime.Now;

                            group.groupname = dqmc;
                            group.groupType = requst["sclx"];

                            ALISQL.Add(bSjlascgroup.AddSql(group));
                            ListRz.Add(bRzsjlascgroup.WrieteRzSql(group, Czy, "add", "两癌筛查新增"));//日志记录
                        }
                        else
                        {
                            // An existing group is rewritten only when its stored name differs
                            // from the computed one, and its old state is logged first.
                            if (group.groupname != dqmc)
                            {
                                ListRz.Add(bRzsjlascgroup.WrieteRzSql(group, Czy, "edit", "两癌筛查修改"));//日志记录

                                group.groupname = dqmc;
                                group.groupType = requst["sclx"];
                                group.last_modified = DateTime.Now;

                                ALISQL.Add(bSjlascgroup.UpdateSql(group));

                            }
                        }

                        groupid = group.groupid;
                    }
                    else if (requst["sclx"] == "团体体检")
                    {
                        // 团体体检 takes the group from the request. Without one, it keeps the
                        // registration's existing group id and sets a message that blocks the
                        // save.
                        if (!string.IsNullOrEmpty(requst["groupid"]))
                        {
                            model.groupid = requst["groupid"];
                        }
                        else
                        {
                            strMsg = "请选择团体信息";
                        }
                        groupid = model.groupid;
                    }

                    // lascDjSave copies the request fields. For a screening type other than the
                    // two above, groupid is still empty at this point, so the registration's group
                    // id is cleared.
                    lascDjSave(model, grxx, groupid);

                    // An extend record with registration details is added only for a new
                    // registration that came with a patientid, and only when setting 21216 reads
                    // "True" or "true".
                    if (_isNew && !string.IsNullOrEmpty(requst["patientid"]))//从病患挂起
                    {
                        //解析挂号更新功能是否启用
                        string dzgh = LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21216");
                        if (dzgh == "True" || dzgh == "true")
                        {
                            sj_lasc_scdj_extend extend = new sj_lasc_scdj_extend();

                            extend.yhid = model.yhid;
                            extend.djid = model.djid;
                            // A missing or empty ghrq falls back to the current time.
                            extend.ghrq = requst["ghrq"] == null || string.IsNullOrEmpty(requst["ghrq"]) ? DateTime.Now : JString.GMTToLocal(requst["ghrq"]);

                            // Missing ghid or patientid keep the new object's defaults.
                            extend.ghid = requst["ghid"] == null ? extend.ghid : Convert.ToString(requst["ghid"]);
                            extend.patientid = requst["patientid"] == null ? extend.patientid : Convert.ToString(requst["patientid"]);
                            extend.ksid = Czy.ksid;
                            extend.ksmc = Czy.ksmc;
                            extend.dwid = Czy.dwid;
                            extend.zt = 0;
                            extend.bz = requst["bz"] == null ? string.Empty : Convert.ToString(requst["bz"]);
                            extend.last_modified = DateTime.Now;

                            ALISQL.Add(bSjlascscdjextend.AddSql(extend));
                        }
                    }

                    string default_jhny = string.Empty;
                    int default_old = 0;
                    string default_old_unit = string.Empty;
                    // Computes the age at the registration date from the birth date. Only the
                    // whole number default_old is used below, for the 地区普查 age check.
                    JString.GetYzNlYl("nl", grxx.csrq, model.djrq, ref default_jhny, ref default_old, ref default_old_unit);

                    // Checks run in this order, and only the first failing one writes:
                    // already-screened data, another unit's registration, age outside the window
                    // for 地区普查, a region id under 12 characters, then a duplicate. A check that
                    // writes replaces any earlier message, but every message is non-empty, so the
                    // save stays blocked either way.
                    if (!string.IsNullOrEmpty(model.lasc_scdwid) && (model.lasc_gja_finish || model.lasc_rxa_finish))
                    {
                        strMsg = "已筛查不能修改个人信息";
                    }
                    else if (model.dwid != Czy.dwid)
                    {
                        // A new registration always carries the operator's unit, so this only
                        // stops edits to another unit's registration.
                        strMsg = "非登记机构不能修改";
                    }
                    else if ((model.sclx == "地区普查" && (default_old < _minAge || default_old > _maxAge)))
                    {
                        // The age window applies only to 地区普查. With 35 to 60, an age of 61 at the
                        // registration date is rejected, while a 团体体检 registration of any age
                        // passes.
                        strMsg = "地区普查筛查年龄在" + _minAge + "-" + _maxAge + "之间";
                    }
                    else if (dqid.Length < 12)
                    {
                        // Region ids shorter than 12 characters are rejected with the
                        // village-level message for the configured address type.
                        strMsg = _address == "jtzz" ? "现住地址必须选择到村级" : "户口地址必须选择到村级";
                    }
                    else
                    {
                        //保证登记的数据不重复
                        object djid = DbHelper.GetSingle("select djid from " + DbHelper._FN + ".dbo.sj_lasc_scdj where zt=0 and sclx='" + SqlText(model.sclx) + "' and grid='" + SqlText(model.grid) + "' and year(djrq)='" + model.djrq.Year + "' and djid<>'" + SqlText(model.djid) + "'");
                        if (djid != null)
                        {
                            strMsg = "已有登记数据不能重复登记";
                        }
                    }

                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (_isNew)
                        {
                            // Only new registrations get a number. The highest live number
                            // starting with the region id is found by comparing the numbers as
                            // bigint, so longer numbers outrank shorter ones.
                            object max_no = DbHelper.GetSingle("select top 1 scbh from " + DbHelper._FN + ".dbo.sj_lasc_scdj where zt=0 and scbh like '" + SqlText(dqid) + "%' and yhid='" + SqlText(Czy.yhid) + "' order by convert(bigint,scbh) desc");
                            if (max_no != null)
                            {
                                long max = Convert.ToInt64(max_no);
                                max++;
                                // The next number is that highest one plus 1. With region id
                                // 123456789012 and a highest number of 1234567890120007, the new
                                // number is 1234567890120008.
                                model.scbh = max.ToString();
                            }
                            else
                            {
                                // The first number in a region is the region id followed by 0001,
                                // for example 1234567890120001.
                                model.scbh = dqid + "0001";
                            }

                            // The registration insert comes after the person, group and extend
                            // statements in the list.
                            ALISQL.Add(ScreeningRegistrationService.AddSql(model));

                            ListRz.Add(bRzsjlascscdj.WrieteRzSql(model, Czy, "add", "两癌筛查登记新增"));//日志记录
                        }
                        else
                        {
                            ALISQL.Add(ScreeningRegistrationService.UpdateSql(model));
                        }

                        // All collected statements go to DbHelper.ExecuteSqlTran in one call. An
                        // exception from it is reported by the catch, which skips both the success
                        // status and the log task.
                        DbHelper.ExecuteSqlTran(ALISQL);

                        strCode = StatusCode._200; strMsg = "数据提交成功";

                        // The saved registration is returned as data, including a newly assigned
                        // djid and scbh.
                        _json.Append(JsonConvert.SerializeObject(model));

                        // Audit logs run on a started Task, so the response does not wait for
                        // them. Their failures are recorded through bRzexcption.WriteExcption and
                        // never reach the caller.
                        if (ListRz.Count > 0)
                        {
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception ex)
                                {
                                    bRzexcption.WriteExcption("lascDjSaveCallBack", ex, Czy);
                                }
                            });
                            task.Start();
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 登记保存
        /// </summary>
        /// <param name="model"></param>
        /// <param name="grxx"></param>
        /// <param name="groupid"></param>
        public void lascDjSave(db.sj_lasc_scdj model, PersonalInfo grxx, string groupid)
        {
            // Copies request values onto the registration and links it to the person. It writes
            // nothing to the database; the caller adds the insert or update statement afterwards.
            model.grid = grxx.grid;

            // For text fields only a missing key keeps the old value, so a key sent empty clears
            // the field.
            model.sclx = requst["sclx"] == null ? model.sclx : Convert.ToString(requst["sclx"]);
            // The group id is always replaced by the value chosen by the caller, even an empty
            // one.
            model.groupid = groupid;

            model.lxdh = requst["lxdh"] == null ? model.lxdh : Convert.ToString(requst["lxdh"]);

            model.hyzk = requst["hyzk"] == null ? model.hyzk : Convert.ToString(requst["hyzk"]);
            // Numeric and boolean fields keep their old value when the key is missing or empty.
            // Otherwise Convert parses the text and throws on bad input, for example a jhnl of
            // 300, which does not fit in a byte.
            model.jhnl = requst["jhnl"] == null || string.IsNullOrEmpty(requst["jhnl"]) ? model.jhnl : Convert.ToByte(requst["jhnl"]);
            model.czrk = requst["czrk"] == null || string.IsNullOrEmpty(requst["czrk"]) ? model.czrk : Convert.ToByte(requst["czrk"]);
            model.jtsr = requst["jtsr"] == null ? model.jtsr : Convert.ToString(requst["jtsr"]);
            model.zy = requst["zy"] == null ? model.zy : Convert.ToString(requst["zy"]);
            model.zy_mx = requst["zy_mx"] == null ? model.zy_mx : Convert.ToString(requst["zy_mx"]);

            model.larztj = requst["larztj"] == null ? model.larztj : Convert.ToString(requst["larztj"]);
            model.zxqs_ha = requst["zxqs_ha"] == null ? model.zxqs_ha : Convert.ToString(requst["zxqs_ha"]);
            model.zxqs_ha_gx = requst["zxqs_ha_gx"] == null ? model.zxqs_ha_gx : Convert.ToString(requst["zxqs_ha_gx"]);
            model.zxqs_ha_mc = requst["zxqs_ha_mc"] == null ? model.zxqs_ha_mc : Convert.ToString(requst["zxqs_ha_mc"]);
            model.ylfyly = requst["ylfyly"] == null ? model.ylfyly : Convert.ToString(requst["ylfyly"]);
            model.tgcl_sg = requst["tgcl_sg"] == null || string.IsNullOrEmpty(requst["tgcl_sg"]) ? model.tgcl_sg : Convert.ToDecimal(requst["tgcl_sg"]);
            model.tgcl_tz = requst["tgcl_tz"] == null || string.IsNullOrEmpty(requst["tgcl_tz"]) ? model.tgcl_tz : Convert.ToDecimal(requst["tgcl_tz"]);

            model.rylx = requst["rylx"] == null ? model.rylx : Convert.ToString(requst["rylx"]);
            model.zxzxqk = requst["zxzxqk"] == null ? model.zxzxqk : Convert.ToString(requst["zxzxqk"]);
            model.wjqk = requst["wjqk"] == null ? model.wjqk : Convert.ToString(requst["wjqk"]);

            // gzs accepts the text forms Convert.ToBoolean understands: true or false, in any
            // letter case.
            model.gzs = requst["gzs"] == null || string.IsNullOrEmpty(requst["gzs"]) ? model.gzs : Convert.ToBoolean(requst["gzs"]);
            model.lasc_process = requst["lasc_process"] == null ? model.lasc_process : Convert.ToString(requst["lasc_process"]);
            model.lasc_sm = requst["lasc_sm"] == null ? model.lasc_sm : Convert.ToString(requst["lasc_sm"]);
            // The scope text only ever turns the two flags on; removing a phrase later does not
            // clear a flag already set. With lasc_sm of 宫颈癌筛查 alone, lasc_gja becomes true and
            // lasc_rxa keeps its previous value.
            if (!string.IsNullOrEmpty(model.lasc_sm))
            {
                if (!model.lasc_rxa)
                {
                    model.lasc_rxa = model.lasc_sm.IndexOf("乳腺癌筛查") > -1 ? true : false;
                }
                if (!model.lasc_gja)
                {
                    model.lasc_gja = model.lasc_sm.IndexOf("宫颈癌筛查") > -1 ? true : false;
                }
            }


            // A 拒绝 process closes the registration at once: lasc becomes true and lasc_rq the
            // current time. The work list queries leave such rows out through their lasc_process
            // filter.
            if (model.lasc_process == "拒绝")
            {
                model.lasc = true;
                model.lasc_rq = System.DateTime.Now;
            }
        }


        /// <summary>
        /// 档案登记-档案初始化
        /// </summary>
        /// <returns></returns>
        public string lascDjInit()
        {
            try
            {
                JObject result = new JObject();

                // For a found registration, the person record and the registration are merged into
                // one object, and registration values win on shared names.
                db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                if (model != null)
                {
                    PersonalInfo grxx = PersonalInfoService.GetModel(Czy.yhid, model.grid);

                    result = JObject.Parse(JsonConvert.SerializeObject(grxx));

                    JObject obj = JObject.Parse(JsonConvert.SerializeObject(model));
                    result.Merge(obj);
                    string default_jhny = string.Empty;
                    int default_old = 0;
                    string default_old_unit = string.Empty;
                    // nl is replaced by the age text that JString.GetYzNlYl computes for the
                    // registration date.
                    JString.GetYzNlYl("nl", grxx.csrq, model.djrq, ref default_jhny, ref default_old, ref default_old_unit);
                    result.Add("nl", default_jhny);

                    // An unset jhnl, stored as the default byte value, is removed so the form
                    // shows it empty rather than as that number.
                    if (model.jhnl == DefaultValue.DefaultValueForByte)
                    {
                        result.Remove("jhnl");
                    }
                }
                else
                {
                    // A new form starts both address pickers at the operator's region path and
                    // fills fixed defaults for the other choices.
                    db.dm_xtgl_xzdq xzdq = bDmxtglxzdq.GetModel(Czy.yhid, Czy.dqid);

                    result.Add("hkdz_arrdqid", xzdq.arrdqid);
                    result.Add("jtzz_arrdqid", xzdq.arrdqid);

                    result.Add("whcd", "本科");
                    result.Add("hyzk", "已婚");
                    result.Add("hjfl", "户籍");
                    result.Add("gj", "中国");
                    result.Add("mz", "汉族");
                    result.Add("sfz_lx", "居民身份证");
                    result.Add("sclx", "地区普查");
                    result.Add("larztj", "4、社区健康教育,5、本次健康宣传手册");
                    result.Add("zxqs_ha", "无");
                    result.Add("rylx", "农村妇女");
                    result.Add("zxzxqk", "知晓(≧70%)");
                    result.Add("wjqk", "高");

                    result.Add("lasc_sm", "宫颈癌筛查,乳腺癌筛查");

                    // Values passed on from a patient row fill in name, age, ID number, birth date
                    // and phone when present.
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        result.Add("xm", requst["xm"]);
                    }
                    if (!string.IsNullOrEmpty(requst["nl"]))
                    {
                        result.Add("nl", requst["nl"]);
                    }
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        result.Add("sfz_hm", requst["sfz_hm"]);
                    }
                    if (!string.IsNullOrEmpty(requst["csrq"]))
                    {
                        result.Add("csrq", requst["csrq"]);
                    }
                    if (!string.IsNullOrEmpty(requst["lxdh"]))
                    {
                        result.Add("lxdh", requst["lxdh"]);
                    }
                }

                _json.Append(JsonConvert.SerializeObject(result));

                strCode = StatusCode._200; strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 身份证号码带出对应的信息
        /// </summary>
        /// <returns></returns>
        public string loadMsgBySfz()
        {
            try
            {
                JObject result = new JObject();

                string sfz_hm = requst["sfz_hm"];

                // The message doubles as a found flag: "1" when a person with this exact ID number
                // exists, and "0" when none does or no ID number was sent.
                if (!string.IsNullOrEmpty(sfz_hm))
                {
                    List<PersonalInfo> _grxx_list = PersonalInfoService.GetModelFilter(Czy.yhid, " and sfz_hm='" + SqlText(sfz_hm) + "'");
                    if (_grxx_list.Count > 0)
                    {
                        // Only the first matching person is used. Their latest registration, by
                        // djrq, is merged over the person's fields.
                        result = JObject.Parse(JsonConvert.SerializeObject(_grxx_list[0]));

                        List<db.sj_lasc_scdj> _scdj_list = ScreeningRegistrationService.GetModelFilter(Czy.yhid, " and grid='" + _grxx_list[0].grid + "' order by djrq desc");
                        if (_scdj_list.Count > 0)
                        {
                            JObject obj = JObject.Parse(JsonConvert.SerializeObject(_scdj_list[0]));
                            result.Merge(obj);
                        }

                        strMsg = "1";
                    }
                    else
                    {
                        strMsg = "0";
                    }
                }
                else
                {
                    strMsg = "0";
                }

                // The status is success whether or not a person was found, so the caller must read
                // the message.
                strCode = StatusCode._200;
                // An unfound person yields an empty object. JsonHelper is used here instead of
                // JsonConvert.
                _json.Append(JsonHelper.SerializeObject(result));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 筛查登记删除
        /// </summary>
        /// <returns></returns>
        public string lascDelete()
        {
            try
            {
                // Needs delete permission on sj_lasc_scdj.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", "delete", ref strCode, ref strMsg))
                {
                    ArrayList ALISQL = new ArrayList();

                    db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                    if (model != null)
                    {
                        // A registration cannot be deleted once its breast or cervical part is
                        // finished, and only the person who registered it may delete it.
                        if (model.lasc_rxa_finish || model.lasc_gja_finish)
                        {
                            strMsg = "已完结数据不能删除";
                        }
                        else if (model.djrid != Czy.ryid)
                        {
                            strMsg = "非登记人不能删除";
                        }
                        else
                        {
                            // Here the log statement runs in the same call as the update, not on a
                            // background task.
                            ALISQL.Add(bRzsjlascscdj.WrieteRzSql(model, Czy, "delete", "两癌筛查删除"));

                            // The delete is soft: zt becomes 1, and the zt=0 filters in the save's
                            // duplicate and screening-number queries then skip the record.
                            model.zt = 1;
                            model.last_modified = System.DateTime.Now;
                            ALISQL.Add(ScreeningRegistrationService.UpdateSql(model));

                            DbHelper.ExecuteSqlTran(ALISQL);
                            strCode = StatusCode._200; strMsg = "数据删除完成";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的数据";
                    }


                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        #endregion

        #region 团体登记

        /// <summary>
        /// 团体列表加载
        /// </summary>
        /// <returns></returns>
        public string lascGroupList()
        {
            try
            {
                // Defaults to the current year. The user id and the operator's region prefix
                // always restrict the list.
                string nf = string.IsNullOrEmpty(requst["nf"]) ? DateTime.Now.Year.ToString() : requst["nf"];
                string dqid = JString.GetDqid_xq(Czy.czyjb, Czy.dqid);
                // An empty groupType matches every type, because the clause becomes like '%%'.
                string groupType = string.IsNullOrEmpty(requst["groupType"]) ? "" : requst["groupType"];

                DataTable dt = DbHelper.Query("select * from " + DbHelper._FN + ".dbo.vw_lasc_group where yhid='" + Czy.yhid + "' and nf='" + SqlText(nf) + "' and dqid like '" + JString.ShorDqid(dqid) + "%' and groupType like '%" + SqlText(groupType) + "%' order by dqid,groupType asc").Tables[0];
                dt.Dispose();

                strCode = StatusCode._200; strMsg = "数据读取成功";
                // Returned as a plain JSON array of the table, not the datagrid wrapper.
                _json.Append(JsonConvert.SerializeObject(dt));

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 新建或者修改团体队列
        /// </summary>
        /// <returns></returns>
        public string lascGroupSave()
        {
            try
            {
                bool isAdd = false;
                ArrayList ALISQL = new ArrayList();

                // An unknown or missing groupid creates a group for the current year. An existing
                // group is logged first, and that log statement runs in the same call as its
                // update.
                sj_lasc_group model = bSjlascgroup.GetModel(Czy.yhid, requst["groupid"]);

                if (model == null)
                {
                    model = new sj_lasc_group();

                    model.yhid = Czy.yhid;
                    model.groupid = JImportData.GetTableid(Czy.dwid);
                    model.nf = DateTime.Now.Year;
                    model.dwid = Czy.dwid;
                    model.zt = 0;
                    isAdd = true;
                }
                else
                {
                    isAdd = false;
                    ALISQL.Add(bRzsjlascgroup.WrieteRzSql(model, Czy, "edit", "两癌筛查修改"));

                }

                // Every save refreshes the modified time, new or not.
                model.last_modified = System.DateTime.Now;

                model.groupname = requst["groupname"];//队列名称
                // Groups saved here always get type 团体体检, whatever type an existing group had.
                model.groupType = "团体体检";

                // An empty name sets a message, but the duplicate check below still runs and may
                // replace it; either message blocks the save.
                if (string.IsNullOrEmpty(model.groupname))
                {
                    strMsg = "团体名称不能为空";
                }

                // Names must be unique among live 团体体检 groups of the same year and user, excluding
                // the group itself. For example, renaming a group to its own current name passes.
                object o = DbHelper.GetSingle("select groupid from " + DbHelper._FN + ".dbo.sj_lasc_group where zt=0 and nf='" + model.nf + "' and groupid<>'" + model.groupid + "' and groupType='" + model.groupType + "' and groupname='" + SqlText(model.groupname) + "' and yhid='" + Czy.yhid + "'");
                if (o != null)
                {
                    strMsg = model.groupname + "已存在,请修订团体名称";
                }

                // Only with no message do the insert or update and the logs run together.
                if (string.IsNullOrEmpty(strMsg))
                {
                    if (isAdd)
                    {
                        ALISQL.Add(bSjlascgroup.AddSql(model));

                        ALISQL.Add(bRzsjlascgroup.WrieteRzSql(model, Czy, "add", "两癌筛查新增"));//日志记录

                    }
                    else
                    {
                        ALISQL.Add(bSjlascgroup.UpdateSql(model));

                    }
                    DbHelper.ExecuteSqlTran(ALISQL);


                    strCode = StatusCode._200; strMsg = "数据提交成功";

                    // The saved group is returned, with its newly generated id for an insert.
                    _json.Append(JsonConvert.SerializeObject(model));
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 评估

        /// <summary>
        /// 保存个人签名
        /// </summary>
        /// <returns></returns>
        public string lascGzrSign()
        {
            try
            {
                // Marks the registration as signed.
                db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                if (model != null)
                {
                    model.gzs = true;
                    // Written immediately through ScreeningRegistrationService.Update instead of a
                    // statement list, and no log entry is made.
                    ScreeningRegistrationService.Update(model);

                    strCode = StatusCode._200; strMsg = "数据提交成功";
                }
                else
                {
                    strMsg = "没有找到档案信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 工作单单独打印
        /// </summary>
        /// <returns></returns>
        public string lascGzsPrint()
        {
            try
            {
                JObject result = new JObject();
                string djid = requst["djid"];

                // The print data come from objGzs. A missing registration returns a message asking
                // to register first.
                db.sj_lasc_scdj scdj = ScreeningRegistrationService.GetModel(Czy.yhid, djid);
                if (scdj != null)
                {
                    //打印数据读取
                    result = objGzs(scdj);

                    strCode = StatusCode._200; strMsg = "数据读取完成";
                    _json.Append(JsonConvert.SerializeObject(result));
                }
                else
                {
                    strMsg = "请先登记筛查对象信息";
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        private JObject objGzs(db.sj_lasc_scdj scdj)
        {
            // Builds the lasc_gzs print object from registration and person fields, the screening
            // date, age window, region name, task period, unit and the latest signature text.
            JObject result = new JObject();

            // grxx is read without a null check, so the registration's person record must exist.
            PersonalInfo grxx = PersonalInfoService.GetModel(Czy.yhid, scdj.grid);

            result.Add("djid", scdj.djid);

            result.Add("lasc_sm", scdj.lasc_sm);
            result.Add("grid", scdj.grid);
            result.Add("scbh", scdj.scbh);
            result.Add("lxdh", scdj.lxdh);

            result.Add("xm", grxx.xm);
            result.Add("sfz_hm", grxx.sfz_hm);

            // An unset lasc_rq, held as the default null-date value, is replaced by the
            // registration date. Both are printed as yyyy年MM月dd日.
            result.Add("lasc_rq", scdj.lasc_rq == DefaultValue.DefaultValueForNullDate ? scdj.djrq.ToString("yyyy年MM月dd日") : scdj.lasc_rq.ToString("yyyy年MM月dd日"));
            // nljd is the configured age window as text, for example 35-60.
            result.Add("nljd", _minAge.ToString() + "-" + _maxAge.ToString());//年龄界定


            // Setting 21206 gives the level at which the operator's region id is cut for the
            // region name and the unit search below.
            string xzjb = LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21206");

            string dqid = Czy.dqid;
            // Level 2 keeps 2 characters plus 0000, level 3 keeps 4 plus 00, and levels 4, 5 and 6
            // keep the first 6, 9 and 12 characters. For 123456789012345, level 3 gives 123400 and
            // level 5 gives 123456789. Any other value keeps the id whole, and an id shorter than
            // the cut makes Substring throw.
            switch (xzjb)
            {
                case "2": dqid = dqid.Substring(0, 2) + "0000"; break;
                case "3": dqid = dqid.Substring(0, 4) + "00"; break;
                case "4": dqid = dqid.Substring(0, 6); break;
                case "5": dqid = dqid.Substring(0, 9); break;
                case "6": dqid = dqid.Substring(0, 12); break;
                default: break;
            }

            // dqmc is added only when a region record matches the cut id.
            db.dm_xtgl_xzdq xzdq = bDmxtglxzdq.GetModel(Czy.yhid, dqid);
            if (xzdq != null)
            {
                result.Add("dqmc", xzdq.dqmc);
            }

            // The first screening task of module 211 for the current year supplies the start and
            // end dates.
            List<dm_xtgl_lasc_rws> rwsList = bDmxtgllascrws.GetModelFilter(Czy.yhid, " and mkid='211' and nf='" + DateTime.Now.Year + "' and yhid='" + Czy.yhid + "' order by nf desc");



            if (rwsList.Count > 0)
            {
                result.Add("lasc_kssj", rwsList[0].rw_kssj.ToString("yyyy年MM月dd日"));//开始时间
                result.Add("lasc_jssj", rwsList[0].rw_jssj.ToString("yyyy年MM月dd日"));//结束时间
            }
            else
            {
                // Without a task, the period defaults to 10月01日 through 12月31日 of the current
                // year, written as text.
                result.Add("lasc_kssj", DateTime.Now.Year.ToString() + "年10月01日");//开始时间
                result.Add("lasc_jssj", DateTime.Now.Year.ToString() + "年12月31日");//结束时间
            }

            string dwid = Czy.dwid;
            // The first unit by dqid that lies under the cut region and has the configured level
            // supplies the unit name and phone. Otherwise the operator's own unit name is used
            // with an empty phone.
            List<UnitCode> dwxx = bDmxtgldwdm.GetModelFilter(Czy.yhid, " and dqid like '" + JString.ShorDqid(dqid) + "%' and xzjb='" + xzjb + "' order by dqid asc");
            if (dwxx.Count > 0)//当前地区的行政级别
            {
                dwid = dwxx[0].dwid;
                result.Add("lasc_dwmc", dwxx[0].mc);
                result.Add("lasc_lxdh", dwxx[0].lxdh);
                result.Add("dwmc", dwxx[0].mc);
            }
            else
            {
                result.Add("lasc_dwmc", Czy.dwmc);
                result.Add("lasc_lxdh", "");
                result.Add("dwmc", Czy.dwmc);
            }

            // lasc_ys is always the current operator's name.
            result.Add("lasc_ys", Czy.xm);



            //签字计算
            List<sj_sign_img> sign_list = bSjsignimg.GetModelFilter(Czy.yhid, " and fwdm='lasc_gzs' and grid='" + scdj.grid + "' and dyb='sj_lasc_scdj' and dybid='" + scdj.djid + "' order by last_modified desc");
            string sign = string.Empty;
            if (sign_list.Count > 0)
            {
                sign = sign_list[0].txsm;
            }
            result.Add("sign", sign);

            return result;
        }


        /// <summary>
        /// 两癌筛查打印
        /// </summary>
        /// <returns></returns>
        public string lascPrint()
        {
            try
            {
                JObject result = new JObject();
                // types is a required comma-separated list with trailing commas trimmed. A missing
                // types makes TrimEnd throw, which the catch reports.
                string types = requst["types"].TrimEnd(',');
                string _djid = requst["djid"];
                string zzid = requst["zzid"];

                db.sj_lasc_scdj scdj = ScreeningRegistrationService.GetModel(Czy.yhid, _djid);
                if (scdj != null)
                {
                    foreach (string t in types.Split(','))
                    {
                        // djid is reset for each entry, so the referral id used for a lasc_zjk
                        // entry does not carry into the next entry.
                        string djid = _djid;
                        JObject obj = null;
                        if (t == "lasc_gzs")
                        {
                            obj = objGzs(scdj);
                        }
                        else
                        {
                            // Only lasc_zjk switches to the referral id, and only when zzid is
                            // given. Every other type uses the registration id.
                            if (!string.IsNullOrEmpty(zzid) && t == "lasc_zjk")//如果有转诊id，使用转诊信息
                            {
                                djid = zzid;
                            }

                            // Other print types come from proc_lasc_print with the type and id.
                            // Only the first row is kept, and a type that returns no rows is left
                            // out of the result.
                            JArray ARR = DbHelper.QueryArr("exec " + DbHelper._FN + ".dbo.proc_lasc_print '" + SqlText(t) + "','" + SqlText(djid) + "'");
                            if (ARR.Count > 0)
                            {
                                obj = new JObject();
                                foreach (JObject OBJ in ARR)
                                {
                                    obj = OBJ;
                                    break;
                                }
                            }
                        }


                        if (obj != null)
                        {
                            // The HPV sheet adds the newest lasc_hpv_gzs signature and its cjr as
                            // gzr. Without a signature, gzr is the current operator.
                            if (t == "lasc_gja_hpv_gzs")
                            {
                                //签字计算
                                List<sj_sign_img> sign_list = bSjsignimg.GetModelFilter(Czy.yhid, " and fwdm='lasc_hpv_gzs' and grid='" + scdj.grid + "' and dyb='sj_lasc_gja_hpv' and dybid='" + scdj.djid + "' order by last_modified desc");
                                string sign = string.Empty;
                                string gzr = Czy.xm;
                                if (sign_list.Count > 0)
                                {
                                    sign = sign_list[0].txsm;
                                    gzr = sign_list[0].cjr;

                                }
                                obj.Add("gzr", gzr);
                                obj.Add("sign", sign);
                            }

                            // Each object is copied through JSON and stored under its type name.
                            // Listing the same type twice makes JObject.Add throw, and the catch
                            // returns that message.
                            result.Add(t, JObject.Parse(JsonConvert.SerializeObject(obj)));


                        }
                    }

                    strCode = StatusCode._200; strMsg = "数据读取成功";
                    _json.Append(JsonConvert.SerializeObject(result));


                }
                else
                {
                    strMsg = "没有找到对应的档案信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 病史登记


        /// <summary>
        /// 病史信息加载
        /// </summary>
        /// <returns></returns>
        public string lascBsInit()
        {
            try
            {
                JObject result = new JObject();
                JObject bsObj = new JObject();

                // The history form needs an existing registration; otherwise the message says the
                // person is not registered.
                db.sj_lasc_scdj scdj = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                if (scdj != null)
                {
                    PersonalInfo grxx = PersonalInfoService.GetModel(Czy.yhid, scdj.grid);
                    // Unset yjs_ and ycs_ fields get fixed defaults only in the object sent back;
                    // nothing here writes them to the database.
                    if (grxx.yjs_cc == DefaultValue.DefaultValueForByte)
                    {
                        grxx.yjs_cc = 13;
                    }
                    if (grxx.ycs_yc == DefaultValue.DefaultValueForByte)
                    {
                        grxx.ycs_yc = 1;
                    }
                    if (grxx.ycs_cc == DefaultValue.DefaultValueForByte)
                    {
                        grxx.ycs_cc = 1;
                    }
                    if (grxx.yjs_cc == DefaultValue.DefaultValueForByte)
                    {
                        grxx.yjs_cc = 13;
                    }

                    if (string.IsNullOrEmpty(grxx.yjs_jq))
                    {
                        grxx.yjs_jq = "4";
                    }
                    if (string.IsNullOrEmpty(grxx.yjs_zq))
                    {
                        grxx.yjs_zq = "25";
                    }
                    if (string.IsNullOrEmpty(grxx.yjs_s))
                    {
                        grxx.yjs_s = "红";
                    }
                    if (string.IsNullOrEmpty(grxx.yjs_l))
                    {
                        grxx.yjs_l = "中";
                    }
                    if (string.IsNullOrEmpty(grxx.yjs_xk))
                    {
                        grxx.yjs_xk = "无";
                    }
                    if (string.IsNullOrEmpty(grxx.yjs_tj))
                    {
                        grxx.yjs_tj = "有";
                    }


                    result = JObject.Parse(JsonConvert.SerializeObject(grxx));
                    result.Add("lasc_sm", scdj.lasc_sm);
                    // yjs_jj is sent as 是 or 否 instead of a boolean.
                    result["yjs_jj"] = grxx.yjs_jj ? "是" : "否";

                    // The history comes from this registration's own record first.
                    sj_lasc_bsxw bsxw = bSjlascbsxw.GetModel(Czy.yhid, scdj.djid);
                    if (bsxw == null)
                    {
                        // Failing that, the person's newest earlier record is reused with djid
                        // cleared, so the form shows it without tying it to this registration.
                        // Failing both, a new record with fixed answers and the operator as
                        // questioner is built. None of these is saved here.
                        List<sj_lasc_bsxw> bs_list = bSjlascbsxw.GetModelFilter(Czy.yhid, " and grid='" + grxx.grid + "' order by xwrq desc");
                        if (bs_list.Count > 0)
                        {
                            bsxw = bs_list[0];
                            bsxw.djid = string.Empty;
                        }
                        else
                        {
                            bsxw = new sj_lasc_bsxw();//病史询问

                            bsxw.bs_gja_xjcx = "无";
                            bsxw.bs_gja_bdyc = "无";
                            bsxw.bs_gja_byff = "未避孕";
                            bsxw.jws_rxa_sc = "否";
                            bsxw.jws_rxa_rxa = "无";
                            bsxw.jws_rxa_rxbk = "无";
                            bsxw.jws_rxa_sss = "无";
                            bsxw.jws_rxa_rxhj = "无";
                            bsxw.jws_rxa_jszl = "无";
                            bsxw.jws_rxa_jzzls = "无";

                            bsxw.jws_gja_sc = "否";
                            bsxw.jws_gja_hpvyx = "无";
                            bsxw.jws_gja_cinyx = "无";
                            bsxw.jws_gja_gja = "无";
                            bsxw.jws_gja_szdgr = "无";
                            bsxw.jws_gja_qtzl = "无";
                            bsxw.jws_gja_jzzls = "无";

                            bsxw.xwrq = System.DateTime.Now;
                            bsxw.xwrid = Czy.ryid;
                            bsxw.xwdwid = Czy.dwid;
                        }


                    }

                    // The chosen history object is serialized separately so that unset byte fields
                    // can be removed before it is merged.
                    bsObj = JObject.Parse(JsonConvert.SerializeObject(bsxw));

                    // Byte fields still at the default byte value are removed so the form shows
                    // them empty.
                    if (bsxw.bs_rxa_brs_y == DefaultValue.DefaultValueForByte)
                    {
                        bsObj.Remove("bs_rxa_brs_y");
                    }
                    if (bsxw.bs_gja_byff_byy == DefaultValue.DefaultValueForByte)
                    {
                        bsObj.Remove("bs_gja_byff_byy");
                    }
                    if (bsxw.bs_gja_byff_jyq == DefaultValue.DefaultValueForByte)
                    {
                        bsObj.Remove("bs_gja_byff_jyq");
                    }
                    if (bsxw.jws_rxa_sss_cs == DefaultValue.DefaultValueForByte)
                    {
                        bsObj.Remove("jws_rxa_sss_cs");
                    }
                    if (bsxw.jws_rxa_rxhj_cs == DefaultValue.DefaultValueForByte)
                    {
                        bsObj.Remove("jws_rxa_rxhj_cs");
                    }

                    // History values are merged over the person values, so the history wins on
                    // shared names.
                    result.Merge(bsObj);

                    strCode = StatusCode._200; strMsg = "数据读取成功";
                    _json.Append(JsonConvert.SerializeObject(result));


                }
                else
                {
                    // No registration for this djid.
                    strMsg = "还没登记个人信息";
                }


            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 病史信息保存
        /// </summary>
        /// <returns></returns>
        public string lascBsSave()
        {
            try
            {
                // Needs permit on sj_lasc_bsxw.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_bsxw", "permit", ref strCode, ref strMsg))
                {
                    db.sj_lasc_scdj lasc = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                    if (lasc != null)
                    {
                        ArrayList ALISQL = new ArrayList();
                        ArrayList ListRz = new ArrayList();

                        // A 完毕 or 拒绝 process rejects any history change.
                        if (lasc.lasc_process == "完毕")
                        {
                            strMsg = "已完结档案不能维护病史";
                        }
                        else if (lasc.lasc_process == "拒绝")
                        {
                            strMsg = "拒检档案不需要维护病史";
                        }
                        else
                        {
                            bool isAdd = false;

                            PersonalInfo grxx = PersonalInfoService.GetModel(Czy.yhid, lasc.grid);
                            sj_lasc_bsxw bsxw = bSjlascbsxw.GetModel(Czy.yhid, lasc.djid);

                            // A missing history record for this registration is created and tied
                            // to it. An existing one is logged before it changes.
                            if (bsxw == null)
                            {
                                isAdd = true;

                                bsxw = new sj_lasc_bsxw();

                                bsxw.yhid = Czy.yhid;
                                bsxw.djid = lasc.djid;
                                bsxw.grid = lasc.grid;
                                bsxw.zt = 0;
                                bsxw.dwid = Czy.dwid;
                                bsxw.last_modified = DateTime.Now;
                            }
                            else
                            {
                                ListRz.Add(bRzsjlascbsxw.WrieteRzSql(bsxw, Czy, "edit", "病史登记修改"));//日志记录
                            }



                            // Same rule as the registration save: text keys overwrite whenever
                            // present, even when empty, while dates and numbers keep the old value
                            // when empty. Convert.ToByte rejects values above 255.
                            bsxw.yjs_mcyj = requst["yjs_mcyj"] == null || string.IsNullOrEmpty(requst["yjs_mcyj"]) ? bsxw.yjs_mcyj : JString.GMTToLocal(requst["yjs_mcyj"]);
                            bsxw.bs_rxa_brs_y = requst["bs_rxa_brs_y"] == null || string.IsNullOrEmpty(requst["bs_rxa_brs_y"]) ? bsxw.bs_rxa_brs_y : Convert.ToByte(requst["bs_rxa_brs_y"]);
                            bsxw.bs_gja_xjcx = requst["bs_gja_xjcx"] == null ? bsxw.bs_gja_xjcx : Convert.ToString(requst["bs_gja_xjcx"]);
                            bsxw.bs_gja_bdyc = requst["bs_gja_bdyc"] == null ? bsxw.bs_gja_bdyc : Convert.ToString(requst["bs_gja_bdyc"]);
                            bsxw.bs_gja_byff = requst["bs_gja_byff"] == null ? bsxw.bs_gja_byff : Convert.ToString(requst["bs_gja_byff"]);
                            bsxw.bs_gja_byff_byy = requst["bs_gja_byff_byy"] == null || string.IsNullOrEmpty(requst["bs_gja_byff_byy"]) ? bsxw.bs_gja_byff_byy : Convert.ToByte(requst["bs_gja_byff_byy"]);
                            bsxw.bs_gja_byff_jyq = requst["bs_gja_byff_jyq"] == null || string.IsNullOrEmpty(requst["bs_gja_byff_jyq"]) ? bsxw.bs_gja_byff_jyq : Convert.ToByte(requst["bs_gja_byff_jyq"]);
                            bsxw.bs_gja_byff_qt = requst["bs_gja_byff_qt"] == null ? bsxw.bs_gja_byff_qt : Convert.ToString(requst["bs_gja_byff_qt"]);

                            bsxw.jws_rxa_sc = requst["jws_rxa_sc"] == null ? bsxw.jws_rxa_sc : Convert.ToString(requst["jws_rxa_sc"]);
                            bsxw.jws_rxa_scnf = requst["jws_rxa_scnf"] == null ? bsxw.jws_rxa_scnf : Convert.ToString(requst["jws_rxa_scnf"]);
                            bsxw.jws_rxa_sclr = requst["jws_rxa_sclr"] == null ? bsxw.jws_rxa_sclr : Convert.ToString(requst["jws_rxa_sclr"]);
                            bsxw.jws_rxa_rxa = requst["jws_rxa_rxa"] == null ? bsxw.jws_rxa_rxa : Convert.ToString(requst["jws_rxa_rxa"]);
                            bsxw.jws_rxa_rxa_bz = requst["jws_rxa_rxa_bz"] == null ? bsxw.jws_rxa_rxa_bz : Convert.ToString(requst["jws_rxa_rxa_bz"]);
                            bsxw.jws_rxa_rxbk = requst["jws_rxa_rxbk"] == null ? bsxw.jws_rxa_rxbk : Convert.ToString(requst["jws_rxa_rxbk"]);
                            bsxw.jws_rxa_rxbk_bz = requst["jws_rxa_rxbk_bz"] == null ? bsxw.jws_rxa_rxbk_bz : Convert.ToString(requst["jws_rxa_rxbk_bz"]);
                            bsxw.jws_rxa_sss = requst["jws_rxa_sss"] == null ? bsxw.jws_rxa_sss : Convert.ToString(requst["jws_rxa_sss"]);
                            bsxw.jws_rxa_sss_cs = requst["jws_rxa_sss_cs"] == null || string.IsNullOrEmpty(requst["jws_rxa_sss_cs"]) ? bsxw.jws_rxa_sss_cs : Convert.ToByte(requst["jws_rxa_sss_cs"]);
                            bsxw.jws_rxa_sss_bljg = requst["jws_rxa_sss_bljg"] == null ? bsxw.jws_rxa_sss_bljg : Convert.ToString(requst["jws_rxa_sss_bljg"]);
                            bsxw.jws_rxa_sss_bz = requst["jws_rxa_sss_bz"] == null ? bsxw.jws_rxa_sss_bz : Convert.ToString(requst["jws_rxa_sss_bz"]);
                            bsxw.jws_rxa_rxhj = requst["jws_rxa_rxhj"] == null ? bsxw.jws_rxa_rxhj : Convert.ToString(requst["jws_rxa_rxhj"]);
                            bsxw.jws_rxa_rxhj_cs = requst["jws_rxa_rxhj_cs"] == null || string.IsNullOrEmpty(requst["jws_rxa_rxhj_cs"]) ? bsxw.jws_rxa_rxhj_cs : Convert.ToByte(requst["jws_rxa_rxhj_cs"]);
                            bsxw.jws_rxa_rxhj_bljg = requst["jws_rxa_rxhj_bljg"] == null ? bsxw.jws_rxa_rxhj_bljg : Convert.ToString(requst["jws_rxa_rxhj_bljg"]);
                            bsxw.jws_rxa_rxhj_bz = requst["jws_rxa_rxhj_bz"] == null ? bsxw.jws_rxa_rxhj_bz : Convert.ToString(requst["jws_rxa_rxhj_bz"]);
                            bsxw.jws_rxa_jszl = requst["jws_rxa_jszl"] == null ? bsxw.jws_rxa_jszl : Convert.ToString(requst["jws_rxa_jszl"]);
                            bsxw.jws_rxa_jszl_bz = requst["jws_rxa_jszl_bz"] == null ? bsxw.jws_rxa_jszl_bz : Convert.ToString(requst["jws_rxa_jszl_bz"]);
                            bsxw.jws_rxa_qt = requst["jws_rxa_qt"] == null ? bsxw.jws_rxa_qt : Convert.ToString(requst["jws_rxa_qt"]);
                            bsxw.jws_rxa_jzzls = requst["jws_rxa_jzzls"] == null ? bsxw.jws_rxa_jzzls : Convert.ToString(requst["jws_rxa_jzzls"]);
                            bsxw.jws_rxa_jzzls_bz = requst["jws_rxa_jzzls_bz"] == null ? bsxw.jws_rxa_jzzls_bz : Convert.ToString(requst["jws_rxa_jzzls_bz"]);
                            bsxw.jws_rxa_jzzls_gx = requst["jws_rxa_jzzls_gx"] == null ? bsxw.jws_rxa_jzzls_gx : Convert.ToString(requst["jws_rxa_jzzls_gx"]);
                            bsxw.jws_gja_sc = requst["jws_gja_sc"] == null ? bsxw.jws_gja_sc : Convert.ToString(requst["jws_gja_sc"]);
                            // jws_gja_gjxbxyx_yf is parsed as Int32, unlike the byte counts above.
                            bsxw.jws_gja_gjxbxyx_yf = requst["jws_gja_gjxbxyx_yf"] == null || string.IsNullOrEmpty(requst["jws_gja_gjxbxyx_yf"]) ? bsxw.jws_gja_gjxbxyx_yf : Convert.ToInt32(requst["jws_gja_gjxbxyx_yf"]);
                            bsxw.jws_gja_gjxbxyx_jg = requst["jws_gja_gjxbxyx_jg"] == null ? bsxw.jws_gja_gjxbxyx_jg : Convert.ToString(requst["jws_gja_gjxbxyx_jg"]);
                            bsxw.jws_gja_hpvyx = requst["jws_gja_hpvyx"] == null ? bsxw.jws_gja_hpvyx : Convert.ToString(requst["jws_gja_hpvyx"]);
                            bsxw.jws_gja_hpvyx_bz = requst["jws_gja_hpvyx_bz"] == null ? bsxw.jws_gja_hpvyx_bz : Convert.ToString(requst["jws_gja_hpvyx_bz"]);
                            bsxw.jws_gja_cinyx = requst["jws_gja_cinyx"] == null ? bsxw.jws_gja_cinyx : Convert.ToString(requst["jws_gja_cinyx"]);
                            bsxw.jws_gja_cinyx_bz = requst["jws_gja_cinyx_bz"] == null ? bsxw.jws_gja_cinyx_bz : Convert.ToString(requst["jws_gja_cinyx_bz"]);
                            bsxw.jws_gja_gja = requst["jws_gja_gja"] == null ? bsxw.jws_gja_gja : Convert.ToString(requst["jws_gja_gja"]);
                            bsxw.jws_gja_gja_bz = requst["jws_gja_gja_bz"] == null ? bsxw.jws_gja_gja_bz : Convert.ToString(requst["jws_gja_gja_bz"]);
                            bsxw.jws_gja_szdgr = requst["jws_gja_szdgr"] == null ? bsxw.jws_gja_szdgr : Convert.ToString(requst["jws_gja_szdgr"]);
                            bsxw.jws_gja_szdgr_bz = requst["jws_gja_szdgr_bz"] == null ? bsxw.jws_gja_szdgr_bz : Convert.ToString(requst["jws_gja_szdgr_bz"]);
                            bsxw.jws_gja_qtzl = requst["jws_gja_qtzl"] == null ? bsxw.jws_gja_qtzl : Convert.ToString(requst["jws_gja_qtzl"]);
                            bsxw.jws_gja_qtzl_bz = requst["jws_gja_qtzl_bz"] == null ? bsxw.jws_gja_qtzl_bz : Convert.ToString(requst["jws_gja_qtzl_bz"]);
                            bsxw.jws_gja_jzzls = requst["jws_gja_jzzls"] == null ? bsxw.jws_gja_jzzls : Convert.ToString(requst["jws_gja_jzzls"]);
                            bsxw.jws_gja_jzzls_bz = requst["jws_gja_jzzls_bz"] == null ? bsxw.jws_gja_jzzls_bz : Convert.ToString(requst["jws_gja_jzzls_bz"]);
                            bsxw.jws_gja_jzzls_gx = requst["jws_gja_jzzls_gx"] == null ? bsxw.jws_gja_jzzls_gx : Convert.ToString(requst["jws_gja_jzzls_gx"]);
                            bsxw.xwrq = requst["xwrq"] == null || string.IsNullOrEmpty(requst["xwrq"]) ? bsxw.xwrq : JString.GMTToLocal(requst["xwrq"]);
                            bsxw.xwrid = requst["xwrid"] == null ? bsxw.xwrid : Convert.ToString(requst["xwrid"]);
                            // The questioner's name is looked up from the id. An unknown id leaves
                            // the stored name unchanged.
                            StaffCode ry = StaffCodeService.GetModel(Czy.yhid, bsxw.xwrid);
                            if (ry != null)
                            {
                                bsxw.xwr = ry.xm;
                            }
                            // The unit name is looked up the same way, and it is the name, not the
                            // id, that the required check below reads.
                            bsxw.xwdwid = requst["xwdwid"] == null ? bsxw.xwdwid : Convert.ToString(requst["xwdwid"]);
                            UnitCode dw = bDmxtgldwdm.GetModel(Czy.yhid, bsxw.xwdwid);
                            if (dw != null)
                            {
                                bsxw.xwdwmc = dw.mc;
                            }

                            // The person is logged before grxxSave updates it from the request,
                            // keyed to this registration's person id.
                            AppYcf.sj_fybj_grxx grxx_fun = new AppYcf.sj_fybj_grxx(requst, Czy);
                            bool madd = false;
                            ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxx, Czy, "edit", "两癌筛查病史登记"));
                            grxx = grxx_fun.grxxSave(lasc.grid, ref madd);
                            // Only an existing person gets an update statement here.
                            if (!madd)
                            {
                                ALISQL.Add(PersonalInfoService.UpdateSql(grxx));
                            }

                            // Questioner id and unit name are required, checked in that order.
                            if (string.IsNullOrEmpty(bsxw.xwrid))
                            {
                                strMsg = "询问人不能为空";
                            }
                            else if (string.IsNullOrEmpty(bsxw.xwdwmc))
                            {
                                strMsg = "询问单位不能为空";
                            }

                            if (string.IsNullOrEmpty(strMsg))
                            {
                                if (isAdd)
                                {
                                    ALISQL.Add(bSjlascbsxw.AddSql(bsxw));
                                    ListRz.Add(bRzsjlascbsxw.WrieteRzSql(bsxw, Czy, "add", "病史登记新增"));//日志记录
                                    // The first history record also moves an empty lasc_process to
                                    // 病史登记. A process that is already set is left alone.
                                    if (string.IsNullOrEmpty(lasc.lasc_process))
                                    {
                                        lasc.lasc_process = "病史登记";

                                        ALISQL.Add(ScreeningRegistrationService.UpdateSql(lasc));
                                    }

                                }
                                else
                                {
                                    ALISQL.Add(bSjlascbsxw.UpdateSql(bsxw));
                                }

                                // History, person and process statements run in one call, and the
                                // logs run afterwards on a background task.
                                DbHelper.ExecuteSqlTran(ALISQL);
                                strCode = StatusCode._200; strMsg = "数据提交成功";

                                if (ListRz.Count > 0)
                                {
                                    Task task = new Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex)
                                        {
                                            bRzexcption.WriteExcption("lascBsSave", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }
                        }




                    }
                    else
                    {
                        strMsg = "没有找到登记信息";
                    }


                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }




        /// <summary>
        /// 病史询问删除
        /// </summary>
        /// <returns></returns>
        public string lascBsDelete()
        {
            try
            {
                // Needs delete permission on sj_lasc_bsxw.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_bsxw", "delete", ref strCode, ref strMsg))
                {
                    ArrayList ALISQL = new ArrayList();

                    db.sj_lasc_scdj scdj = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                    if (scdj != null)
                    {
                        sj_lasc_bsxw bsxw = bSjlascbsxw.GetModel(Czy.yhid, scdj.djid);

                        // Checks in order: finished registration, missing history, then ownership.
                        // Only the questioner recorded on the history may delete it.
                        if (scdj.lasc_process == "完毕")
                        {
                            strMsg = "已完结档案不能删除病史";
                        }
                        else if (bsxw == null)
                        {
                            strMsg = "没有对应的病史信息";
                        }
                        else if (bsxw.xwrid != Czy.ryid)
                        {
                            strMsg = "非询问人不能删除";
                        }
                        else
                        {
                            ALISQL.Add(bRzsjlascbsxw.WrieteRzSql(bsxw, Czy, "delete", "病史询问删除"));

                            // The delete is soft: zt becomes 1, and the log statement runs in the
                            // same call as the update.
                            bsxw.zt = 1;
                            bsxw.last_modified = System.DateTime.Now;

                            ALISQL.Add(bSjlascbsxw.UpdateSql(bsxw));

                            DbHelper.ExecuteSqlTran(ALISQL);
                            strCode = StatusCode._200; strMsg = "数据删除成功";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的登记信息";
                    }



                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 就诊


        /// <summary>
        /// 就诊记录生成
        /// </summary>
        /// <returns></returns>
        public string lascJzjl()
        {
            try
            {
                // djid carries one or more registration ids separated by commas, with leading
                // commas trimmed. Ids that match no registration are skipped without a message.
                string djids = requst["djid"].TrimStart(',');

                AppYcf.sj_fybj_jzjl jzjl_fun = new AppYcf.sj_fybj_jzjl(requst, Czy);

                ArrayList ALISQL = new ArrayList();
                ArrayList ListRz = new ArrayList();

                foreach (string djid in djids.Split(','))
                {
                    db.sj_lasc_scdj scdj = ScreeningRegistrationService.GetModel(Czy.yhid, djid);

                    if (scdj != null)
                    {
                        //生成对应的就诊记录
                        bool isADD = false;

                        // jzjlSaveByLasc builds the visit record for the registration with the
                        // operator as doctor and reports through isADD whether it is new. Only new
                        // records get an insert and an add log.
                        LisResultRecord jzjl = jzjl_fun.jzjlSaveByLasc(scdj, Czy.xm, Czy.ryid, ref isADD);

                        if (isADD)
                        {
                            ALISQL.Add(bSjfybjjzjl.AddSql(jzjl));
                            ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjl, Czy, "add", "两癌筛查新建就诊记录"));//日志记录
                        }
                    }
                }

                // All inserts of the batch run in one call after the loop, and success is reported
                // once for the whole list.
                DbHelper.ExecuteSqlTran(ALISQL);

                strCode = StatusCode._200;
                strMsg = "就诊信息生成完成";

                // Visit logs run on a background task, and their failures go to bRzexcption under
                // lascJzjl.
                if (ListRz.Count > 0)
                {
                    Task task = new Task(() =>
                    {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception ex)
                        {
                            bRzexcption.WriteExcption("lascJzjl", ex, Czy);
                        }
                    });
                    task.Start();
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 转介单


        /// <summary>
        /// 转介记录查询
        /// </summary>
        /// <returns></returns>
        public string lascZzSearch()
        {
            try
            {
                // Needs browse permission on sj_lasc_zz.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_zz", "browse", ref strCode, ref strMsg))
                {
                    string type = string.IsNullOrEmpty(requst["type"]) ? "search" : requst["type"];

                    StringBuilder sb = new StringBuilder();

                    // Filters follow the registration search's pattern. djid, both unit ids and js
                    // must match exactly, while name, screening number and ID number match as
                    // substrings.
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sb.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["djid"]))
                    {
                        sb.Append(" and djid ='" + SqlText(requst["djid"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["zjdwid"]))
                    {
                        sb.Append(" and zjdwid ='" + SqlText(requst["zjdwid"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["zrdwid"]))
                    {
                        sb.Append(" and zrdwid ='" + SqlText(requst["zrdwid"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["js"]))
                    {
                        sb.Append(" and js ='" + SqlText(requst["js"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["scbh"]))
                    {
                        sb.Append(" and scbh like '%" + SqlText(requst["scbh"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sb.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }

                    string dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                    string dqlx = requst["dqlx"];
                    switch (dqlx)
                    {
                        case "hkdz": sb.Append(" and hkdz_dqid like '" + dqid + "%'"); break;
                        case "jtzz": sb.Append(" and jtzz_dqid like '" + dqid + "%'"); break;
                        // zjdz filters the dqid column of the referral view. hkdz, jtzz, "or" and
                        // "and" work as in the registration search.
                        case "zjdz": sb.Append(" and dqid like '" + dqid + "%'"); break;
                        case "or": sb.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')"); break;
                        case "and": sb.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')"); break;
                    }

                    if (!string.IsNullOrEmpty(requst["zjrq"]))
                    {
                        string RQ1 = requst["zjrq"].Split(',').Length > 0 ? requst["zjrq"].Split(',')[0] : "";
                        string RQ2 = requst["zjrq"].Split(',').Length > 1 ? requst["zjrq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and zjrq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and zjrq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    if (!string.IsNullOrEmpty(requst["lasc_rq"]))
                    {
                        string RQ1 = requst["lasc_rq"].Split(',').Length > 0 ? requst["lasc_rq"].Split(',')[0] : "";
                        string RQ2 = requst["lasc_rq"].Split(',').Length > 1 ? requst["lasc_rq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and lasc_rq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and lasc_rq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    if (!string.IsNullOrEmpty(requst["value"]))
                    {
                        string value = SqlText(requst["value"]);
                        sb.Append(" and (xm like '%" + value + "%' or sfz_hm like '%" + value + "%' or scbh like '%" + value + "%')");
                    }
                    // Rows are numbered with the newest referral first, and the same order is used
                    // for output.
                    string SQL = "select row_number() over(order by zjrq desc) as xh,* from " + DbHelper._FN + ".dbo.vw_lasc_zz where 1=1 " + sb.ToString() + " order by zjrq desc";

                    DataTable dt = DbHelper.Query(SQL).Tables[0];
                    dt.Dispose();
                    JArray arr = new JArray();
                    if (dt.Rows.Count > 0)
                    {
                        arr = JArray.Parse(JsonConvert.SerializeObject(dt));
                    }

                    // Returned as a plain array, not the datagrid wrapper.
                    _json.Append(JsonConvert.SerializeObject(arr));

                    strCode = StatusCode._200; strMsg = "数据获取成功";

                }


            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 转介单初始化
        /// </summary>
        /// <returns></returns>
        public string lascZzInit()
        {
            try
            {
                // Needs browse permission on sj_lasc_zz.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_zz", "browse", ref strCode, ref strMsg))
                {
                    JObject result = new JObject();
                    //读取个人信息
                    PersonalInfo grxx = PersonalInfoService.GetModel(Czy.yhid, requst["grid"]);
                    if (grxx != null)
                    {
                        result = JObject.Parse(JsonConvert.SerializeObject(grxx));
                    }

                    //读取筛查信息
                    db.sj_lasc_scdj scdj = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                    if (scdj != null)
                    {
                        JObject obj = JObject.Parse(JsonConvert.SerializeObject(scdj));

                        result.Merge(obj);
                        //读取转介信息
                        sj_lasc_zz lasczz = bSjlasczz.GetModel(Czy.yhid, requst["zzid"]);
                        if (lasczz == null)
                        {
                            lasczz = new sj_lasc_zz();

                            lasczz.djid = scdj.djid;
                            lasczz.grid = scdj.grid;


                            // Diagnosis records of both parts for this registration supply the
                            // text of bqzd.
                            sj_lasc_gja_zdjl gja_zdjl = CervicalDiagnosisService.GetModel(Czy.yhid, scdj.djid);
                            sj_lasc_rxa_zdjl rxa_zdjl = BreastDiagnosisService.GetModel(Czy.yhid, scdj.djid);

                            // Conclusions other than 未见异常 are joined. A cervical X with other
                            // disease Y and a breast Z give 宫颈癌筛查：X,其他疾病:Y,乳腺癌筛查：Z.
                            string zdjl = string.Empty;

                            if (gja_zdjl != null)
                            {
                                if (gja_zdjl.zdjl != "未见异常")
                                {
                                    zdjl = "宫颈癌筛查：" + gja_zdjl.zdjl;

                                    if (!string.IsNullOrEmpty(gja_zdjl.zdjl_jb))
                                    {
                                        zdjl += ",其他疾病:" + gja_zdjl.zdjl_jb;
                                    }

                                    if (!string.IsNullOrEmpty(gja_zdjl.zdjl_zl))
                                    {
                                        zdjl += ",其他肿瘤:" + gja_zdjl.zdjl_zl;
                                    }
                                }
                            }
                            if (rxa_zdjl != null)
                            {
                                if (rxa_zdjl.zdjl != "未见异常")
                                {
                                    zdjl += ",乳腺癌筛查：" + rxa_zdjl.zdjl;

                                    if (!string.IsNullOrEmpty(rxa_zdjl.zdjl_mx))
                                    {
                                        zdjl += ",补充:" + rxa_zdjl.zdjl_mx;
                                    }
                                }
                            }

                            // When only the breast part applies, the text starts with a comma,
                            // which TrimStart removes.
                            lasczz.bqzd = zdjl.TrimStart(',');

                            lasczz.zjrq = System.DateTime.Now;
                            lasczz.zjdwid = Czy.dwid;
                            lasczz.zjdwmc = Czy.dwmc;
                            lasczz.zjr = Czy.xm;
                            lasczz.zjrid = Czy.ryid;
                            lasczz.zjksid = Czy.ksid;
                            lasczz.zjksmc = Czy.ksmc;
                            lasczz.zjys = Czy.xm;
                            lasczz.zjysid = Czy.ryid;
                            lasczz.zjlxr = Czy.xm;
                            lasczz.zjlxrid = Czy.ryid;

                            // The contact phone prefers the operator's own staff phone, then the
                            // unit phone. Both records are read without a null check.
                            StaffCode ry = StaffCodeService.GetModel(Czy.yhid, lasczz.zjlxrid);
                            UnitCode dw = bDmxtgldwdm.GetModel(Czy.yhid, Czy.dwid);
                            string zjlxdh = string.Empty;
                            if (!string.IsNullOrEmpty(ry.lxdh))
                            {
                                zjlxdh = ry.lxdh;
                            }
                            else if (!string.IsNullOrEmpty(dw.lxdh))
                            {
                                zjlxdh = dw.lxdh;
                            }
                            lasczz.zjlxdh = zjlxdh;

                        }


                        JObject zzObj = JObject.Parse(JsonConvert.SerializeObject(lasczz));
                        result.Merge(zzObj);
                        string default_jhny = string.Empty;
                        int default_old = 0;
                        string default_old_unit = string.Empty;
                        // nl is replaced by the age text at the referral date.
                        JString.GetYzNlYl("nl", grxx.csrq, lasczz.zjrq, ref default_jhny, ref default_old, ref default_old_unit);
                        result.Add("nl", default_jhny);

                        strCode = StatusCode._200; strMsg = "数据读取成功";
                        _json.Append(JsonConvert.SerializeObject(result));
                    }
                    else
                    {
                        strMsg = "请先登记个人信息";
                    }


                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 转介单保存
        /// </summary>
        /// <returns></returns>
        public string lascZzSave()
        {
            try
            {
                // A missing zzid asks for add permission and a present one for edit permission.
                // The flag is set again below from whether the referral exists.
                bool isAdd = string.IsNullOrEmpty(requst["zzid"]) ? true : false;

                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_zz", JString.boolToCzfs(isAdd), ref strCode, ref strMsg))
                {
                    ArrayList ALISQL = new ArrayList();
                    ArrayList ListRz = new ArrayList();

                    // A referral needs an existing registration. Its person supplies the name used
                    // in the notification text.
                    db.sj_lasc_scdj scdj = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                    if (scdj != null)
                    {
                        PersonalInfo grxx = PersonalInfoService.GetModel(Czy.yhid, scdj.grid);

                        sj_lasc_zz model = bSjlasczz.GetModel(Czy.yhid, requst["zzid"]);
                        // A new referral takes its ids from djid and grid and is stamped with the
                        // operator as referrer, js false and zt 0. An edit logs the old referral
                        // first.
                        if (model == null)
                        {
                            model = new sj_lasc_zz();

                            model.yhid = Czy.yhid;
                            model.zzid = JImportData.GetTableid(Czy.dwid);
                            model.djid = requst["djid"] == null ? model.djid : Convert.ToString(requst["djid"]);
                            model.grid = requst["grid"] == null ? model.grid : Convert.ToString(requst["grid"]);

                            model.js = false;
                            model.dwid = Czy.dwid;
                            model.zt = 0;
                            model.last_modified = DateTime.Now;

                            model.zjdwid = Czy.dwid;
                            model.zjdwmc = Czy.dwmc;
                            model.zjr = Czy.xm;
                            model.zjrid = Czy.ryid;
                            model.zjksid = Czy.ksid;
                            model.zjksmc = Czy.ksmc;

                            isAdd = true;
                        }
                        else
                        {
                            isAdd = false;
                            ListRz.Add(bRzsjlasczz.WrieteRzSql(model, Czy, "edit", "转介信息修改"));//日志记录

                        }

                        // Text keys overwrite whenever present. An empty zjrq keeps the old date,
                        // which for a new referral is the type's default value.
                        model.bqzd = requst["bqzd"] == null ? model.bqzd : Convert.ToString(requst["bqzd"]);

                        // The referral date comes from the request when given.
                        model.zjrq = requst["zjrq"] == null || string.IsNullOrEmpty(requst["zjrq"]) ? model.zjrq : JString.GMTToLocal(requst["zjrq"]);

                        model.zjysid = requst["zjysid"] == null ? model.zjysid : Convert.ToString(requst["zjysid"]);
                        // Doctor and contact names are looked up from their ids. An unknown id
                        // keeps the stored name, which for a new referral is empty and then fails
                        // the required checks below.
                        StaffCode ry = StaffCodeService.GetModel(Czy.yhid, model.zjysid);
                        if (ry != null)
                        {
                            model.zjys = ry.xm;
                        }

                        model.zjlxrid = requst["zjlxrid"] == null ? model.zjlxrid : Convert.ToString(requst["zjlxrid"]);
                        ry = StaffCodeService.GetModel(Czy.yhid, model.zjlxrid);
                        if (ry != null)
                        {
                            model.zjlxr = ry.xm;
                        }

                        model.zjlxdh = requst["zjlxdh"] == null ? model.zjlxdh : Convert.ToString(requst["zjlxdh"]);

                        model.zrdwid = requst["zrdwid"] == null ? model.zrdwid : Convert.ToString(requst["zrdwid"]);
                        // The target unit's name is looked up the same way, and the name is what
                        // the check reads.
                        UnitCode dw = bDmxtgldwdm.GetModel(Czy.yhid, model.zrdwid);
                        if (dw != null)
                        {
                            model.zrdwmc = dw.mc;
                        }

                        // Required checks in order: doctor, contact, phone, target unit name, a
                        // date no later than now, and that the operator is the referrer. A new
                        // referral always passes the last check because zjrid was just set to the
                        // operator.
                        if (string.IsNullOrEmpty(model.zjys))
                        {
                            strMsg = "转介医生不能为空";
                        }
                        else if (string.IsNullOrEmpty(model.zjlxr))
                        {
                            strMsg = "转介联系人不能为空";
                        }
                        else if (string.IsNullOrEmpty(model.zjlxdh))
                        {
                            strMsg = "转介联系电话不能为空";
                        }
                        else if (string.IsNullOrEmpty(model.zrdwmc))
                        {
                            strMsg = "转入单位不能为空";
                        }
                        else if (DateTime.Compare(model.zjrq, DateTime.Now) > 0)
                        {
                            strMsg = "转介日期不能大于当前日期";
                        }
                        else if (model.zjrid != Czy.ryid)
                        {
                            strMsg = "非转介人不能操作";
                        }

                        //判断当前是否存在未接收的转介
                        List<sj_lasc_zz> zz_list = bSjlasczz.GetModelFilter(Czy.yhid, " and js=0 and zzid<>'" + SqlText(model.zzid) + "' and djid='" + SqlText(model.djid) + "'");
                        if (zz_list.Count > 0)
                        {
                            strMsg = "当前已有待接收的转介记录";
                        }

                        if (string.IsNullOrEmpty(strMsg))
                        {
                            if (isAdd)
                            {
                                ALISQL.Add(bSjlasczz.AddSql(model));
                                ListRz.Add(bRzsjlasczz.WrieteRzSql(model, Czy, "add", "新增两癌转诊记录"));//日志记录
                            }
                            else
                            {
                                ALISQL.Add(bSjlasczz.UpdateSql(model));
                            }

                            // Staff of the target unit returned for code 09013 get a notification.
                            // Both statement lists are passed in before either is run.
                            List<StaffCode> msg_ry = StaffCodeService.ryidListLoad("09013", Czy.yhid, model.zrdwid);
                            if (msg_ry.Count > 0)
                            {
                                bSjfybjtzxx.tzxxSave(Czy, "tips", "sj_lasc_zz", model.zzid, "两癌筛查转介提醒", grxx.xm + "在" + model.zjrq + "由" + model.zjdwmc + "的" + model.zjr + "转入" + model.zrdwmc + ",请注意接诊", msg_ry, ALISQL, ListRz);
                            }

                            // The referral statements and anything added during the notification
                            // call run in one call, and the logs follow on a background task.
                            DbHelper.ExecuteSqlTran(ALISQL);
                            strCode = StatusCode._200; strMsg = "数据提交成功";

                            if (ListRz.Count > 0)
                            {
                                Task task = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("lascZzSave", ex, Czy);
                                    }
                                });
                                task.Start();
                            }
                        }
                    }
                    else
                    {
                        strMsg = "请先登记个人信息";
                    }



                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 转介单状态处理
        /// </summary>
        /// <returns></returns>
        public string lascZzStatus()
        {
            try
            {
                // Needs permit on sj_lasc_zz. type chooses back, recive or delete; any other value
                // leaves the failure status with an empty message.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_zz", "permit", ref strCode, ref strMsg))
                {
                    ArrayList ALISQL = new ArrayList();

                    sj_lasc_zz zz = bSjlasczz.GetModel(Czy.yhid, requst["zzid"]);

                    string type = requst["type"];
                    if (zz != null)
                    {
                        PersonalInfo grxx = PersonalInfoService.GetModel(Czy.yhid, zz.grid);

                        // The person is loaded only for the notification text.
                        switch (type)
                        {
                            case "back":
                                // Only the target unit may refuse, and only while js is false. A
                                // refusal also sets js true, so either answer closes the referral.
                                if (zz.zrdwid != Czy.dwid)
                                {
                                    strMsg = "非接收单位不能拒收";
                                }
                                else if (zz.js)
                                {
                                    strMsg = "已接收,不能重复拒收";
                                }
                                else
                                {
                                    ALISQL.Add(bRzsjlasczz.WrieteRzSql(zz, Czy, "delete", "转介数据拒收"));//日志记录

                                    zz.js = true;
                                    zz.js_ys = Czy.xm;
                                    zz.js_ryid = Czy.ryid;
                                    zz.js_ksid = Czy.ksid;
                                    zz.js_ksmc = Czy.ksmc;
                                    zz.js_rq = System.DateTime.Now;
                                    zz.js_status = "拒收";
                                    // The refusal reason comes from js_sm.
                                    zz.js_sm = requst["js_sm"];
                                    zz.last_modified = System.DateTime.Now;

                                    ALISQL.Add(bSjlasczz.UpdateSql(zz));

                                    //人员提示
                                    StaffCode zjry = StaffCodeService.GetModel(Czy.yhid, zz.zjrid);
                                    List<StaffCode> ry_list = new List<StaffCode>();
                                    if (zjry != null)
                                    {
                                        ry_list.Add(zjry);

                                        // The referrer's notification gets ALISQL as both lists,
                                        // so its statements run in the same call as the update.
                                        // Without a staff record for the referrer, no notification
                                        // is made.
                                        bSjfybjtzxx.tzxxSave(Czy, "tips", "sj_lasc_zz", zz.zzid, "两癌筛查转介拒绝提醒", grxx.xm + "的转介申请已于" + zz.js_rq + "由" + zz.zrdwmc + zz.js_ksmc + "的" + zz.js_ys + "拒收", ry_list, ALISQL, ALISQL);
                                    }


                                    if (ALISQL.Count > 0)
                                    {
                                        DbHelper.ExecuteSqlTran(ALISQL);
                                        strMsg = "数据处理完成";
                                        strCode = StatusCode._200;
                                    }

                                }
                                break;
                            case "recive":
                                if (zz.zrdwid != Czy.dwid)
                                {
                                    strMsg = "非接收单位不能接收";
                                }
                                else if (zz.js)
                                {
                                    strMsg = "已接收,不能重复接收";
                                }
                                else
                                {
                                    ALISQL.Add(bRzsjlasczz.WrieteRzSql(zz, Czy, "delete", "转介数据删除"));//日志记录

                                    zz.js = true;
                                    zz.js_ys = Czy.xm;
                                    zz.js_ryid = Czy.ryid;

                                    // The receiving department comes from js_ksid when sent,
                                    // otherwise from the operator. Its name is set only when the
                                    // department is found.
                                    zz.js_ksid = string.IsNullOrEmpty(requst["js_ksid"]) ? Czy.ksid : requst["js_ksid"];
                                    dm_xtgl_dwdm_bmks ks = bDmxtgldwdmbmks.GetModel(Czy.yhid, zz.js_ksid, Czy.dwid);
                                    if (ks != null)
                                    {
                                        zz.js_ksmc = ks.mc;
                                    }

                                    zz.js_rq = System.DateTime.Now;
                                    zz.js_status = "接收";

                                    zz.last_modified = System.DateTime.Now;

                                    ALISQL.Add(bSjlasczz.UpdateSql(zz));

                                    //人员提示
                                    StaffCode zjry = StaffCodeService.GetModel(Czy.yhid, zz.zjrid);
                                    List<StaffCode> ry_list = new List<StaffCode>();
                                    if (zjry != null)
                                    {
                                        ry_list.Add(zjry);

                                        bSjfybjtzxx.tzxxSave(Czy, "tips", "sj_lasc_zz", zz.zzid, "两癌筛查转介接收提醒", grxx.xm + "的转介申请已于" + zz.js_rq + "由" + zz.zrdwmc + zz.js_ksmc + "的" + zz.js_ys + "接收", ry_list, ALISQL, ALISQL);
                                    }


                                    if (ALISQL.Count > 0)
                                    {
                                        DbHelper.ExecuteSqlTran(ALISQL);
                                        strMsg = "数据接收完成";
                                        strCode = StatusCode._200;
                                    }

                                }
                                break;
                            case "delete":
                                // Only the referrer may delete, and only before the target unit
                                // has answered.
                                if (zz.zjrid != Czy.ryid)
                                {
                                    strMsg = "非转介人不能删除";
                                }
                                else if (zz.js)
                                {
                                    strMsg = "已完结转介数据不能删除";
                                }
                                else
                                {
                                    ALISQL.Add(bRzsjlasczz.WrieteRzSql(zz, Czy, "delete", "转介数据删除"));//日志记录

                                    // The delete is soft: zt becomes 1, and the log statement runs
                                    // in the same call.
                                    zz.zt = 1;
                                    zz.last_modified = System.DateTime.Now;

                                    ALISQL.Add(bSjlasczz.UpdateSql(zz));

                                    if (ALISQL.Count > 0)
                                    {
                                        DbHelper.ExecuteSqlTran(ALISQL);
                                        strMsg = "数据删除完成";
                                        strCode = StatusCode._200;
                                    }

                                    // Notifications tied to this referral are removed after the
                                    // main call. Any failure there is ignored, so the delete still
                                    // reports success.
                                    try
                                    {
                                        List<sj_fybj_tzxx> tz_arr = bSjfybjtzxx.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_zz' and dybid='" + zz.zzid + "'");
                                        if (tz_arr.Count > 0)
                                        {
                                            bSjfybjtzxx.Delete(tz_arr);
                                        }
                                    }
                                    catch (Exception) { }
                                }
                                break;
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的转介信息";
                    }




                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 筛查统计

        /// <summary>
        /// 筛查-随访列表统计
        /// </summary>
        /// <returns></returns>
        public string lascSctz()
        {
            try
            {
                // Needs total permission on sj_lasc_scdj. Filters follow the registration search,
                // with lasc_scdwid and rylx added.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", "total", ref strCode, ref strMsg))
                {
                    string SQL = string.Empty;
                    string type = requst["type"];


                    StringBuilder sb = new StringBuilder();

                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sb.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["djjgid"]))
                    {
                        sb.Append(" and djjgid ='" + SqlText(requst["djjgid"]) + "'");
                    }

                    // lasc_scdwid must match the screening unit exactly.
                    if (!string.IsNullOrEmpty(requst["lasc_scdwid"]))
                    {
                        sb.Append(" and lasc_scdwid ='" + SqlText(requst["lasc_scdwid"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["sclx"]))
                    {
                        sb.Append(" and sclx ='" + SqlText(requst["sclx"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["rylx"]))
                    {
                        sb.Append(" and rylx ='" + SqlText(requst["rylx"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sb.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["groupid"]))
                    {
                        sb.Append(" and groupid='" + SqlText(requst["groupid"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["groupname"]))
                    {
                        sb.Append(" and groupname like '%" + SqlText(requst["groupname"]) + "%'");
                    }

                    string dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                    string dqlx = requst["dqlx"];
                    switch (dqlx)
                    {
                        case "hkdz": sb.Append(" and hkdz_dqid like '" + dqid + "%'"); break;
                        case "jtzz": sb.Append(" and jtzz_dqid like '" + dqid + "%'"); break;
                        case "djdz": sb.Append(" and dqid like '" + dqid + "%'"); break;
                        case "or": sb.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')"); break;
                        case "and": sb.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')"); break;
                    }

                    if (!string.IsNullOrEmpty(requst["djrq"]))
                    {
                        string RQ1 = requst["djrq"].Split(',').Length > 0 ? requst["djrq"].Split(',')[0] : "";
                        string RQ2 = requst["djrq"].Split(',').Length > 1 ? requst["djrq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and djrq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and djrq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    if (!string.IsNullOrEmpty(requst["lasc_rq"]))
                    {
                        string RQ1 = requst["lasc_rq"].Split(',').Length > 0 ? requst["lasc_rq"].Split(',')[0] : "";
                        string RQ2 = requst["lasc_rq"].Split(',').Length > 1 ? requst["lasc_rq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and lasc_rq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and lasc_rq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    // type picks the source view. Any other value sets a message, and with SQL
                    // left empty no query runs.
                    switch (type)
                    {
                        case "gja_sctz":
                            SQL = "select * from " + DbHelper._FN + ".dbo.vw_lasc_gja_djtz where 1=1 " + sb.ToString() + " order by xh asc";
                            break;
                        case "rxa_sctz":
                            SQL = "select * from " + DbHelper._FN + ".dbo.vw_lasc_rxa_sctz where 1=1 " + sb.ToString() + " order by xh asc";
                            break;
                        default:
                            strMsg = "没有指定的操作类型";
                            break;
                    }

                    if (!string.IsNullOrEmpty(SQL))
                    {
                        JArray arr = DbHelper.QueryArr(SQL);
                        _json.Append(JsonConvert.SerializeObject(arr));

                        strCode = StatusCode._200; strMsg = "数据获取成功";
                    }

                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 筛查随访统计
        /// </summary>
        /// <returns></returns>
        public string lascSftz()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", "total", ref strCode, ref strMsg))
                {
                    string SQL = string.Empty;
                    string type = requst["type"];

                    StringBuilder sb = new StringBuilder();

                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sb.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }

                    // sfjgid filters by follow-up unit, and the date range below uses sfrq instead
                    // of djrq.
                    if (!string.IsNullOrEmpty(requst["sfjgid"]))
                    {
                        sb.Append(" and sfjgid ='" + SqlText(requst["sfjgid"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["lasc_scdwid"]))
                    {
                        sb.Append(" and lasc_scdwid ='" + SqlText(requst["lasc_scdwid"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["sclx"]))
                    {
                        sb.Append(" and sclx ='" + SqlText(requst["sclx"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sb.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["rylx"]))
                    {
                        sb.Append(" and rylx ='" + SqlText(requst["rylx"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["groupid"]))
                    {
                        sb.Append(" and groupid='" + SqlText(requst["groupid"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["groupname"]))
                    {
                        sb.Append(" and groupname like '%" + SqlText(requst["groupname"]) + "%'");
                    }

                    string dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                    string dqlx = requst["dqlx"];
                    switch (dqlx)
                    {
                        case "hkdz": sb.Append(" and hkdz_dqid like '" + dqid + "%'"); break;
                        case "jtzz": sb.Append(" and jtzz_dqid like '" + dqid + "%'"); break;
                        case "sfdz": sb.Append(" and dqid like '" + dqid + "%'"); break;
                        case "or": sb.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')"); break;
                        case "and": sb.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')"); break;
                    }

                    // Same open-ended, end-inclusive range rule as the other lists.
                    if (!string.IsNullOrEmpty(requst["sfrq"]))
                    {
                        string RQ1 = requst["sfrq"].Split(',').Length > 0 ? requst["sfrq"].Split(',')[0] : "";
                        string RQ2 = requst["sfrq"].Split(',').Length > 1 ? requst["sfrq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and sfrq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and sfrq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    if (!string.IsNullOrEmpty(requst["lasc_rq"]))
                    {
                        string RQ1 = requst["lasc_rq"].Split(',').Length > 0 ? requst["lasc_rq"].Split(',')[0] : "";
                        string RQ2 = requst["lasc_rq"].Split(',').Length > 1 ? requst["lasc_rq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and lasc_rq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and lasc_rq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    // rxa_type adds one predefined clause; for example, csejrs needs either side's
                    // zkms_fj to be 2级. An unknown code adds nothing.
                    if (!string.IsNullOrEmpty(requst["rxa_type"]))
                    {
                        string t = Convert.ToString(requst["rxa_type"]);
                        switch (t)
                        {
                            case "jwjsgjc": sb.Append(" and jws_rxa_sc<>'否'"); break;
                            case "jars": sb.Append(" and lasc_rxa_finish = 1"); break;
                            case "csscrs": sb.Append(" and rxcc_fj is not null"); break;
                            case "csljrs": sb.Append(" and (l_zkms_fj='0级' or r_zkms_fj='0级')"); break;
                            case "csyjrs": sb.Append(" and (l_zkms_fj='1级' or r_zkms_fj='1级')"); break;
                            case "csejrs": sb.Append(" and (l_zkms_fj='2级' or r_zkms_fj='2级')"); break;
                            case "cssjrs": sb.Append(" and (l_zkms_fj='3级' or r_zkms_fj='3级')"); break;
                            case "cssijrs": sb.Append(" and (l_zkms_fj='4级' or r_zkms_fj='4级')"); break;
                            case "cswjrs": sb.Append(" and (l_zkms_fj='5级' or r_zkms_fj='5级')"); break;
                            case "rxscrs": sb.Append(" and (l_fl is not null or r_fl is not null)"); break;
                            case "rxljrs": sb.Append(" and (l_fl='0类' or r_fl='0类')"); break;
                            case "rxyjrs": sb.Append(" and (l_fl='1类' or r_fl='1类')"); break;
                            case "rxejrs": sb.Append(" and (l_fl='2类' or r_fl='2类')"); break;
                            case "rxsjrs": sb.Append(" and (l_fl='3类' or r_fl='3类')"); break;
                            case "rxsijrs": sb.Append(" and (l_fl='4类' or r_fl='4类')"); break;
                            case "rxwjrs": sb.Append(" and (l_fl='5类' or r_fl='5类')"); break;
                            case "rxxwzn": sb.Append(" and zdjl like '%乳腺纤维腺瘤%'"); break;
                            case "rxdgnrtzn": sb.Append(" and zdjl like '%乳腺导管内乳头状瘤%'"); break;
                            case "rxqt": sb.Append(" and zdjl like '%其他类型癌%'"); break;
                            case "bljcrs": sb.Append(" and clyj like '%活检%'"); break;
                            case "blscrs": sb.Append(" and clyj like '%活检%' and bljc = '已做'"); break;
                            case "bdxzs": sb.Append(" and   (zdjl like '%小叶不典型增生%' or zdjl like '%导管不典型增生%')"); break;
                            case "xyywa": sb.Append(" and zdjl like '%小叶原位癌%'"); break;
                            case "dgywa": sb.Append(" and zdjl like '%导管原位癌%'"); break;
                            case "jrxdga": sb.Append(" and zdjl like '%浸润性导管癌%'"); break;
                            case "jrxxya": sb.Append(" and zdjl like '%浸润性小叶癌%'"); break;
                            case "qtexzn": sb.Append(" and zdjl like '%其他类型癌%'"); break;
                            case "yfqrs": sb.Append(" and (zdjl like '%其他类型癌%' or zdjl like '%浸润性小叶癌%' or zdjl like '%浸润性导管癌%' or zdjl like '%导管原位癌%' or zdjl like '%小叶原位癌%' or zdjl like '%小叶不典型增生%' or zdjl like '%导管不典型增生%')"); break;
                            case "hdfqrs": sb.Append(" and (ctnm <> '未获得' or ptnm<>'未获得')"); break;
                            case "lqrs": sb.Append(" and (ctnm_fq = 'Stage 0' or ptnm_fq = 'Stage 0')"); break;
                            case "yqrs": sb.Append(" and (ctnm_fq = 'Stage I' or ptnm_fq = 'Stage I')"); break;
                            case "eaqrs": sb.Append(" and (ctnm_fq = 'Stage IIA' or ptnm_fq = 'Stage IIA')"); break;
                            case "ebqrs": sb.Append(" and (ctnm_fq = 'Stage IIB' or ptnm_fq = 'Stage IIB')"); break;
                            case "sqjysrs": sb.Append(" and (ctnm_fq = 'Stage IIIA' or ptnm_fq = 'Stage IIIA' or ctnm_fq = 'Stage IIIB' or ptnm_fq = 'Stage IIIB' or ctnm_fq = 'Stage IIIC' or ptnm_fq = 'Stage IIIC' or ctnm_fq = 'Stage IV' or ptnm_fq = 'Stage IV')"); break;
                            case "sfrs": sb.Append(" and  sfid is not null"); break;
                            case "zlrs": sb.Append(" and  sfid is not null and rxa_jszl='是' "); break;
                        }
                    }

                    // gja_type works the same way with its own codes. Both may be sent together,
                    // and their clauses are ANDed.
                    if (!string.IsNullOrEmpty(requst["gja_type"]))
                    {
                        string t = Convert.ToString(requst["gja_type"]);
                        switch (t)
                        {
                            case "jwjsgjc": sb.Append(" and jws_gja_sc<>'否'"); break;
                            case "jars": sb.Append(" and lasc_gja_finish = 1"); break;
                            case "zcrs": sb.Append(" and zdjl like '%未见异常%'"); break;
                            case "bsbgrs": sb.Append(" and qcfs='巴氏涂片'"); break;
                            case "bseajysrs": sb.Append(" and qcfs='巴氏涂片' and (bsfj='IIB级' or bsfj='III级' or bsfj='IV级' or bsfj='V级')"); break;
                            case "tbsbgrs": sb.Append(" and tbs is not null"); break;
                            case "ascus": sb.Append(" and tbs like '%未明确意义的不典型鳞状上皮细胞（ASC-US）%'"); break;
                            case "asch": sb.Append(" and tbs like '%不典型鳞状上皮细胞-不除外高度鳞状上皮内病变（ASC-H）%'"); break;
                            case "lsil": sb.Append(" and tbs like '%低度鳞状上皮内病变（LSIL）%'"); break;
                            case "hsil": sb.Append(" and tbs like '%高度鳞状上皮内病变（HSIL）%'"); break;
                            case "scc": sb.Append(" and tbs like '%鳞状细胞癌（SCC）%'"); break;
                            case "agc": sb.Append(" and tbs like '%不典型腺上皮细胞（AGC）%'"); break;
                            case "gjgxxbab": sb.Append(" and (l_fl='2级' or r_fl='2级')"); break;
                            case "rxsjrs": sb.Append(" and tbs like '%不典型宫颈管腺细胞倾向癌变%'"); break;
                            case "gjywa": sb.Append(" and tbs like '%宫颈管原位癌%'"); break;
                            case "tbsxa": sb.Append(" and tbs like '%腺癌%'"); break;
                            case "rsgcsc": sb.Append(" and (via<>'未做' or vili<>'未做')"); break;
                            case "rsgcyc": sb.Append(" and (via='异常或可疑癌(有白色反应)' or vili='异常或可疑癌(未被碘染色)')"); break;
                            case "ydjycrs": sb.Append(" and  jc_next like '%阴道镜%'"); break;
                            case "ydjscrs": sb.Append(" and jsjc='是'"); break;
                            case "ydjyckyrs": sb.Append(" and jcjg<>'未见异常'"); break;
                            case "szdgrrs": sb.Append(" and   (zdjl like '%其他良性疾病%' or zdjl like '%子宫肌瘤%' or zdjl like '%宫颈息肉%' or zdjl like '%黏液脓性宫颈炎%' or zdjl like '%细菌性阴道病%' or zdjl like '%外阴阴道假丝酵母菌病%' or zdjl like '%滴虫性阴道炎%' or zdjl like '%外生殖器尖锐湿疣%')"); break;
                            case "dcxydy": sb.Append(" and zdjl like '%滴虫性阴道炎%'"); break;
                            case "jsjmj": sb.Append(" and zdjl like '%外阴阴道假丝酵母菌病%'"); break;
                            case "jrsy": sb.Append(" and zdjl like '%外生殖器尖锐湿疣%'"); break;
                            case "nylxgjy": sb.Append(" and zdjl like '%黏液脓性宫颈炎%'"); break;
                            case "gjxr": sb.Append(" and zdjl like '%宫颈息肉%'"); break;
                            case "ydjqt": sb.Append(" and zdjl like '%其他良性疾病%'"); break;
                            case "zgjl": sb.Append(" and zdjl like '%子宫肌瘤%'"); break;
                            case "qtlxjb": sb.Append(" and zdjl like '%其他良性疾病%'"); break;
                            case "zzblrs": sb.Append(" and zzbl='是'"); break;
                            case "zzbljcrs": sb.Append(" and blzd is not null"); break;
                            case "djbbb": sb.Append(" and blzd like '%低级别病变(原CINI)%'"); break;
                            case "gjbbb": sb.Append(" and blzd like '%高级别病变(原CIN2及CIN3)%'"); break;
                            case "ais": sb.Append(" and blzd like '%宫颈原位腺癌(AIS)%'"); break;
                            case "wxjra": sb.Append(" and (blzd like '%宫颈微小浸润癌(鳞癌)%' or blzd like '%宫颈微小浸润癌(腺癌)%')"); break;
                            case "zzbljra": sb.Append(" and (blzd like '%宫颈浸润癌(鳞癌)%' or blzd like '%宫颈浸润癌(腺癌)%')"); break;
                            case "zzblqtzl": sb.Append(" and blzd like '%其他恶性肿瘤%'"); break;
                            case "sfrs": sb.Append(" and  sfid is not null"); break;
                            case "zlrs": sb.Append(" and  sfid is not null and gja_jszl='是' "); break;
                        }
                    }
                    // gjayc must be text that Convert.ToBoolean accepts. true adds one clause that
                    // matches a record when any listed result column is outside the values named
                    // there; false adds nothing.
                    if (!string.IsNullOrEmpty(requst["gjayc"]))
                    {
                        bool gjayc = Convert.ToBoolean(requst["gjayc"]);
                        if (gjayc)
                        {
                            sb.Append(" and (hpv_jg like '阳性%' or tbs<>'未见上皮内病变细胞和恶性细胞' or bsfj not in ('I级','IIA级') or via = '异常或可疑癌(有白色反应)' or vili = '异常或可疑癌(未被碘染色)' or zdjg<>'未见异常'  or blzd not in ('未见异常','炎症','低级别病变(原CINI)'))");
                        }
                    }

                    // The view name is vw_lasc_ followed by type after SqlName strips everything
                    // except letters, digits and underscores. For example, "gja sftz" becomes
                    // gjasftz.
                    SQL = "select * from " + DbHelper._FN + ".dbo.vw_lasc_" + SqlName(type) + " where 1=1 " + sb.ToString() + " order by xh asc";


                    if (!string.IsNullOrEmpty(SQL))
                    {
                        JArray arr = DbHelper.QueryArr(SQL);
                        _json.Append(JsonConvert.SerializeObject(arr));

                        strCode = StatusCode._200; strMsg = "数据获取成功";
                    }

                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 筛查完成情况统计
        /// </summary>
        /// <returns></returns>
        public string lascScqk()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", "total", ref strCode, ref strMsg))
                {
                    string SQL = string.Empty;
                    string type = requst["type"];

                    StringBuilder sb = new StringBuilder();

                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sb.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["djjgid"]))
                    {
                        sb.Append(" and djjgid ='" + SqlText(requst["djjgid"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["lasc_scdwid"]))
                    {
                        sb.Append(" and lasc_scdwid ='" + SqlText(requst["lasc_scdwid"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["sclx"]))
                    {
                        sb.Append(" and sclx ='" + SqlText(requst["sclx"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(requst["rylx"]))
                    {
                        sb.Append(" and rylx ='" + SqlText(requst["rylx"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sb.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["groupid"]))
                    {
                        sb.Append(" and groupid='" + SqlText(requst["groupid"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["groupname"]))
                    {
                        sb.Append(" and groupname like '%" + SqlText(requst["groupname"]) + "%'");
                    }

                    string dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                    string dqlx = requst["dqlx"];
                    switch (dqlx)
                    {
                        case "hkdz": sb.Append(" and hkdz_dqid like '" + dqid + "%'"); break;
                        case "jtzz": sb.Append(" and jtzz_dqid like '" + dqid + "%'"); break;
                        case "djdz": sb.Append(" and dqid like '" + dqid + "%'"); break;
                        case "or": sb.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')"); break;
                        case "and": sb.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')"); break;
                    }

                    if (!string.IsNullOrEmpty(requst["djrq"]))
                    {
                        string RQ1 = requst["djrq"].Split(',').Length > 0 ? requst["djrq"].Split(',')[0] : "";
                        string RQ2 = requst["djrq"].Split(',').Length > 1 ? requst["djrq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and djrq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and djrq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    if (!string.IsNullOrEmpty(requst["lasc_rq"]))
                    {
                        string RQ1 = requst["lasc_rq"].Split(',').Length > 0 ? requst["lasc_rq"].Split(',')[0] : "";
                        string RQ2 = requst["lasc_rq"].Split(',').Length > 1 ? requst["lasc_rq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(RQ1))
                        {
                            sb.Append(" and lasc_rq>='" + JString.GMTToLocal(RQ1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(RQ2))
                        {
                            sb.Append(" and lasc_rq<'" + JString.GMTToLocal(RQ2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }


                    // Same filters as the registration search, read from the fixed view
                    // vw_lasc_scqk and ordered by xh.
                    SQL = "select * from " + DbHelper._FN + ".dbo.vw_lasc_scqk where 1=1 " + sb.ToString() + " order by xh asc";

                    if (!string.IsNullOrEmpty(SQL))
                    {
                        JArray arr = DbHelper.QueryArr(SQL);
                        _json.Append(JsonConvert.SerializeObject(arr));

                        strCode = StatusCode._200; strMsg = "数据获取成功";
                    }

                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 统计分析数据
        /// </summary>
        /// <returns></returns>
        public string lascTjfx()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_lasc_scdj", "total", ref strCode, ref strMsg))
                {
                    string SQL = string.Empty;
                    // Every request value passed to the procedure goes through SqlText, because
                    // the call is built as quoted text.
                    string type = SqlText(requst["type"]);
                    string tjlb = SqlText(requst["tjlb"]);
                    string state = SqlText(requst["state"]);

                    // Defaults: the operator's unit and region, and the 30 days ending today. Each
                    // can be replaced from the request.
                    string dwid = Czy.dwid;
                    string dqid = Czy.dqid;
                    string groupName = string.Empty;

                    string RQ1 = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    string RQ2 = DateTime.Now.ToString("yyyy-MM-dd");


                    StringBuilder sb = new StringBuilder();

                    if (!string.IsNullOrEmpty(requst["lasc_scdwid"]))
                    {
                        dwid = SqlText(requst["lasc_scdwid"]);
                    }
                    if (!string.IsNullOrEmpty(requst["groupname"]))
                    {
                        groupName = SqlText(requst["groupname"]);
                    }

                    if (!string.IsNullOrEmpty(requst["dqid"]))
                    {
                        // A requested region goes through JString.ShorDqid, while the operator's
                        // own region is passed as stored.
                        dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                    }


                    // Unlike the list filters, the end date is passed as that day with no day
                    // added. The procedure receives both dates as yyyy-MM-dd text.
                    if (!string.IsNullOrEmpty(requst["lasc_rq"]))
                    {
                        string _RQ1 = requst["lasc_rq"].Split(',').Length > 0 ? requst["lasc_rq"].Split(',')[0] : "";
                        string _RQ2 = requst["lasc_rq"].Split(',').Length > 1 ? requst["lasc_rq"].Split(',')[1] : "";

                        if (!string.IsNullOrEmpty(_RQ1))
                        {
                            RQ1 = JString.GMTToLocal(_RQ1).ToString("yyyy-MM-dd");
                        }
                        if (!string.IsNullOrEmpty(_RQ2))
                        {
                            RQ2 = JString.GMTToLocal(_RQ2).ToString("yyyy-MM-dd");
                        }
                    }

                    // lx "view" calls the person-level procedure without state. Any other lx calls
                    // the summary procedure with state as a ninth argument.
                    if (requst["lx"] == "view")
                    {
                        SQL = "exec " + DbHelper._FN + ".dbo.proc_lasc_tjfx_grxx '" + Czy.yhid + "','" + dqid + "','" + dwid + "','" + RQ1 + "','" + RQ2 + "','" + type + "','" + tjlb + "','" + groupName + "'";
                    }
                    else
                    {
                        SQL = "exec " + DbHelper._FN + ".dbo.proc_lasc_tjfx '" + Czy.yhid + "','" + dqid + "','" + dwid + "','" + RQ1 + "','" + RQ2 + "','" + type + "','" + tjlb + "','" + groupName + "','" + state + "'";
                    }

                    if (!string.IsNullOrEmpty(SQL))
                    {
                        JArray arr = DbHelper.QueryArr(SQL);
                        _json.Append(JsonConvert.SerializeObject(arr));

                        strCode = StatusCode._200; strMsg = "数据获取成功";
                    }

                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        #endregion

        #region 免费召回

        /// <summary>
        /// 免费召回
        /// </summary>
        /// <returns></returns>
        public string mzzxDataLoad()
        {
            try
            {
                // type is passed to proc_lasc_mzzx and also decides how its result sets are shaped
                // below.
                string type = requst["type"];

                // The operator's region prefix and staff id are passed along with the type and
                // dates.
                string dqid = JString.GetDqid_xq(Czy.czyjb, Czy.dqid);

                string RQ1 = string.Empty;
                string RQ2 = string.Empty;
                // rq1 is passed as sent. rq2 is parsed with Convert.ToDateTime and moved one day
                // on, so the procedure receives an exclusive end. Either may be empty.
                if (!string.IsNullOrEmpty(requst["rq1"]))
                {
                    RQ1 = requst["rq1"];
                }
                if (!string.IsNullOrEmpty(requst["rq2"]))
                {
                    RQ2 = Convert.ToDateTime(requst["rq2"]).AddDays(1).ToString("yyyy-MM-dd");
                }


                DataSet ds = DbHelper.Query("exec " + DbHelper._FN + ".dbo.proc_lasc_mzzx '" + SqlText(type) + "','" + dqid + "','" + SqlText(RQ1) + "','" + RQ2 + "','" + Czy.ryid + "'");
                ds.Dispose();

                StringBuilder sb = new StringBuilder();
                switch (type)
                {
                    // datatatol returns one object with djwc, rxa_dwc and gja_dwc from the first
                    // row, or "0" for each when there is no row. The JString.ModelToJson pieces
                    // are joined and wrapped in braces.
                    case "datatatol":
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            sb.Append(JString.ModelToJson("djwc", ds.Tables[0].Rows[0]["djwc"].ToString(), ""));
                            sb.Append(JString.ModelToJson("rxa_dwc", ds.Tables[0].Rows[0]["rxa_dwc"].ToString(), ""));
                            sb.Append(JString.ModelToJson("gja_dwc", ds.Tables[0].Rows[0]["gja_dwc"].ToString(), ""));
                        }
                        else
                        {
                            sb.Append(JString.ModelToJson("djwc", "0", ""));
                            sb.Append(JString.ModelToJson("rxa_dwc", "0", ""));
                            sb.Append(JString.ModelToJson("gja_dwc", "0", ""));
                        }

                        // The comma written after the object is removed by the trailing-comma trim
                        // in the return.
                        _json.Append("{" + sb.ToString().TrimEnd(',') + "},");
                        break;
                    // linechart turns each monthly row into line points and also sums counts over
                    // all months for three pie charts.
                    case "linechart":

                        int rxa_zcs = 0;
                        int rxa_yxs = 0;
                        int rxa_rxzs = 0;
                        int rxa_rxxzs = 0;
                        int rxa_rxys = 0;
                        int rxa_dgndls = 0;
                        int rxa_qtrxjbs = 0;
                        int rxa_dgbdxzs = 0;
                        int rxa_xybdxzs = 0;
                        int rxa_xyywa = 0;
                        int rxa_dgywa = 0;
                        int rxa_jrxdga = 0;
                        int rxa_jrxxya = 0;
                        int rxa_qtlxa = 0;
                        int hpv_yinxs = 0;
                        int hpv_wfxs = 0;
                        int hpv_yax_16s = 0;
                        int hpv_yax_18s = 0;
                        int hpv_yax_31s = 0;
                        int hpv_yax_33s = 0;
                        int hpv_yax_35s = 0;
                        int hpv_yax_45s = 0;
                        int hpv_yax_52s = 0;
                        int hpv_yax_58s = 0;
                        int hpv_yax_59s = 0;
                        int hpv_yax_68s = 0;
                        int hpv_yax_73s = 0;
                        int hpv_yax_82s = 0;
                        int tct_zcs = 0;
                        int tct_ascuss = 0;
                        int tct_aschs = 0;
                        int tct_lsils = 0;
                        int tct_hsils = 0;
                        int tct_sccs = 0;
                        int tct_agcs = 0;
                        int tct_abs = 0;
                        int tct_gjgywas = 0;
                        int tct_xas = 0;


                        StringBuilder rxaJsonData = new StringBuilder();
                        StringBuilder hqJsonData = new StringBuilder();
                        StringBuilder gjaJsonData = new StringBuilder();


                        foreach (System.Data.DataRow r in ds.Tables[0].Rows)
                        {
                            // Each month row gives six points labelled with yf plus 月. A row with
                            // yf 3 and sczs 12 gives
                            // {"month":"3月","name":"筛查人数","value":12,"stroke":"#ff223c"}. Values
                            // are written unquoted, so they appear as JSON numbers.
                            sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2},\"stroke\":\"{3}\"}},", r["yf"] + "月", "筛查人数", r["sczs"], "#ff223c");
                            sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", r["yf"] + "月", "乳腺筛查阳性", r["rxa_yxs"]);
                            sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", r["yf"] + "月", "HPV阳性", r["hpv_yxs"]);
                            sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", r["yf"] + "月", "TCT阳性", r["tct_yxs"]);
                            sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", r["yf"] + "月", "VIA/VILI阳性", r["rsgc_yx"]);
                            sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", r["yf"] + "月", "病理诊断阳性", r["blzd_yxs"]);

                            // Totals over all months feed the pies. Convert.ToInt32 throws on a
                            // DBNull cell, which fails the whole request through the catch.
                            rxa_zcs += Convert.ToInt32(r["rxa_zcs"]);
                            rxa_yxs += Convert.ToInt32(r["rxa_yxs"]);
                            rxa_rxzs += Convert.ToInt32(r["rxa_rxzs"]);
                            rxa_rxxzs += Convert.ToInt32(r["rxa_rxxwxl"]);
                            rxa_rxys += Convert.ToInt32(r["rxa_rxy"]);
                            rxa_dgndls += Convert.ToInt32(r["rxa_rxdgnrtzl"]);
                            rxa_qtrxjbs += Convert.ToInt32(r["rxa_qtrxjb"]);
                            rxa_dgbdxzs += Convert.ToInt32(r["rxa_dgbdxzs"]);
                            rxa_xybdxzs += Convert.ToInt32(r["rxa_xybdxzs"]);
                            rxa_xyywa += Convert.ToInt32(r["rxa_xyywa"]);
                            rxa_dgywa += Convert.ToInt32(r["rxa_dgywa"]);
                            rxa_jrxdga += Convert.ToInt32(r["rxa_jrxdga"]);
                            rxa_jrxxya += Convert.ToInt32(r["rxa_jrxxya"]);
                            rxa_qtlxa += Convert.ToInt32(r["rxa_qtlxa"]);
                            hpv_yinxs += Convert.ToInt32(r["hpv_yinxs"]);
                            hpv_wfxs += Convert.ToInt32(r["hpv_wfxs"]);
                            hpv_yax_16s += Convert.ToInt32(r["hpv_yax_16s"]);
                            hpv_yax_18s += Convert.ToInt32(r["hpv_yax_18s"]);
                            hpv_yax_31s += Convert.ToInt32(r["hpv_yax_31s"]);
                            hpv_yax_33s += Convert.ToInt32(r["hpv_yax_33s"]);
                            hpv_yax_35s += Convert.ToInt32(r["hpv_yax_35s"]);
                            hpv_yax_45s += Convert.ToInt32(r["hpv_yax_45s"]);
                            hpv_yax_52s += Convert.ToInt32(r["hpv_yax_52s"]);
                            hpv_yax_58s += Convert.ToInt32(r["hpv_yax_58s"]);
                            hpv_yax_59s += Convert.ToInt32(r["hpv_yax_59s"]);
                            hpv_yax_68s += Convert.ToInt32(r["hpv_yax_68s"]);
                            hpv_yax_73s += Convert.ToInt32(r["hpv_yax_73s"]);
                            hpv_yax_82s += Convert.ToInt32(r["hpv_yax_82s"]);
                            tct_zcs += Convert.ToInt32(r["tct_zcs"]);
                            tct_ascuss += Convert.ToInt32(r["tct_ascuss"]);
                            tct_aschs += Convert.ToInt32(r["tct_aschs"]);
                            tct_lsils += Convert.ToInt32(r["tct_lsils"]);
                            tct_hsils += Convert.ToInt32(r["tct_hsils"]);
                            tct_sccs += Convert.ToInt32(r["tct_sccs"]);
                            tct_agcs += Convert.ToInt32(r["tct_agcs"]);
                            tct_abs += Convert.ToInt32(r["tct_abs"]);
                            tct_gjgywas += Convert.ToInt32(r["tct_gjgywas"]);
                            tct_xas += Convert.ToInt32(r["tct_xas"]);
                        }

                        // Each pie entry is an item label with its total, in the fixed order
                        // written here.
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "未见异常", rxa_zcs);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "乳腺增生", rxa_rxzs);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "乳腺纤维腺瘤", rxa_rxxzs);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "乳腺炎", rxa_rxys);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "乳腺导管内乳头状瘤", rxa_dgndls);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "其他乳腺疾病", rxa_qtrxjbs);

                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "导管不典型增生", rxa_dgbdxzs);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "小叶不典型增生", rxa_xybdxzs);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "小叶原位癌", rxa_xyywa);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "导管原位癌", rxa_dgywa);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "浸润性导管癌", rxa_jrxdga);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "浸润性小叶癌", rxa_jrxxya);
                        rxaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "其他类型癌", rxa_qtlxa);

                        // The second pie holds HPV negative, untyped and per-type totals.
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV阴性", hpv_yinxs);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV未分型", hpv_wfxs);

                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV16", hpv_yax_16s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV18", hpv_yax_18s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV31", hpv_yax_31s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV33", hpv_yax_33s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV35", hpv_yax_35s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV45", hpv_yax_45s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV52", hpv_yax_52s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV58", hpv_yax_58s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV59", hpv_yax_59s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV68", hpv_yax_68s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV73", hpv_yax_73s);
                        hqJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "HPV82", hpv_yax_82s);

                        // The third pie holds the cytology totals.
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "未见上皮内病变细胞和恶性细胞", tct_zcs);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%未明确意义的不典型鳞状上皮细胞（ASC-US）", tct_ascuss);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%不典型鳞状上皮细胞-不除外高度鳞状上皮内病变（ASC-H）", tct_aschs);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%低度鳞状上皮内病变（LSIL）", tct_lsils);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%高度鳞状上皮内病变（HSIL）", tct_hsils);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%鳞状细胞癌（SCC）", tct_sccs);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%不典型腺上皮细胞（AGC）", tct_agcs);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%不典型宫颈管腺细胞倾向癌变", tct_abs);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%宫颈管原位癌%", tct_gjgywas);
                        gjaJsonData.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "%腺癌%", tct_xas);

                        // Doubled braces in the format string are literal braces. The four arrays
                        // go under linedata, pieone, pietwo and piethree, each with its trailing
                        // comma trimmed.
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2},\"piethree\":{3}}},", "[" + sb.ToString().TrimEnd(',') + "]", "[" + rxaJsonData.ToString().TrimEnd(',') + "]", "[" + hqJsonData.ToString().TrimEnd(',') + "]", "[" + gjaJsonData.ToString().TrimEnd(',') + "]");
                        break;
                    // tzxxdata expects two result sets and sends them as tipsdata and msgdata.
                    // Each becomes an empty array when it has no rows.
                    case "tzxxdata":

                        StringBuilder jsonData = new StringBuilder();
                        StringBuilder jsonData1 = new StringBuilder();
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            jsonData.Append(JsonHelper.SerializeObject(ds.Tables[0]));
                        }
                        else
                        {
                            jsonData.Append("[]");
                        }

                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            jsonData1.Append(JsonHelper.SerializeObject(ds.Tables[1]));
                        }
                        else
                        {
                            jsonData1.Append("[]");
                        }

                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},", jsonData.ToString().TrimEnd(','), jsonData1.ToString().TrimEnd(','));
                        break;
                    default:
                        // Any other type sends the first result set through the datagrid wrapper.
                        _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                        break;
                }


                strCode = StatusCode._200; strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 化验申请

        /// <summary>
        /// 申请单初始化
        /// </summary>
        /// <returns></returns>
        public string lascSqdInit()
        {
            try
            {
                db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                if (model != null)
                {
                    // The template is the first live one for the operator's unit with module 212
                    // and bz 两癌检验.
                    List<dm_xtgl_fybj_sqd> sqd_list = bDmxtglfybjsqd.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and zt=0 and mkid='212' and bz='两癌检验'");
                    if (sqd_list.Count > 0)
                    {
                        // sqdlx defaults to 初筛.
                        string sqdlx = string.IsNullOrEmpty(requst["sqdlx"]) ? "初筛" : requst["sqdlx"];

                        // The registration is passed as the source record, its djid as the record
                        // id, and its date as the form date.
                        JObject result = bSjfybjsqd.SqdInit(Czy, sqdlx, model.grid, model.djid, "sj_lasc_scdj", model.djid, model.djrq, "212", sqd_list[0]);

                        // When setting 21215 reads "True", the group numbers for this form number
                        // are added.
                        if (LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21215") == "True")
                        {
                            result.Add("groupNumber", bSjfybjsqdmx.groupNumberLoad(model.yhid, model.dwid, result["sqdh"].ToString()));
                        }

                        strCode = StatusCode._200; strMsg = "数据提交成功";

                        _json.Append(JsonConvert.SerializeObject(result));
                    }
                    else
                    {
                        strMsg = "未找到设置的申请单模板";
                    }


                }
                else
                {
                    strMsg = "未找到对应的数据";
                }
            }
            catch (Exception ex)
            {
                // This method and the three form methods below return the raw exception message,
                // without JString.ReplaceAll.
                strMsg = ex.Message.ToString();
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 申请单保存
        /// </summary>
        /// <returns></returns>
        public string lascSqdSave()
        {
            try
            {

                db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);


                if (model != null)
                {
                    // sqdData must be a JSON array of objects, each carrying an mxList. A missing
                    // or malformed value throws, and the text of that exception becomes the
                    // message.
                    JArray sqd_list = JArray.Parse(requst["sqdData"]);

                    foreach (JObject sqd in sqd_list)
                    {
                        // The template is looked up again for each entry. If it is missing, the
                        // thrown exception stops the remaining entries and becomes the message,
                        // while entries earlier in the loop have already been passed to SqdSave.
                        List<dm_xtgl_fybj_sqd> _sqd_list = bDmxtglfybjsqd.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and zt=0 and mkid='212' and bz='两癌检验'");
                        if (_sqd_list.Count > 0)
                        {
                            // mxList is reparsed from its text form so that it is a JArray for
                            // both SqdSave and the barcode call.
                            JArray mxList = JArray.Parse(sqd["mxList"].ToString());

                            string sqdlx = string.IsNullOrEmpty(requst["sqdlx"]) ? "初筛" : requst["sqdlx"];

                            JObject result = bSjfybjsqd.SqdSave(Czy, sqdlx, model.grid, model.djid, "sj_lasc_scdj", model.djid, model.djrq, "212", _sqd_list[0], mxList);

                            //申请单自动生成条码然后做缓存，打印的时候直接读取
                            if (LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21215") == "True" && Convert.ToBoolean(result["add"].ToString()))// 是否启用分组标本
                            {
                                // Barcodes are created only when setting 21215 is "True" and
                                // SqdSave reports through add that the form is new, so saving an
                                // existing form again creates none. The sex argument is fixed to
                                // 女.
                                BzInterFace.BZ_IO_BARCODECREATE(Czy, result["mkid"].ToString(), result["ksid"].ToString(), result["daid"].ToString(), "女", "", result["sqdh"].ToString(),
                                                    result["sqdmc"].ToString(), result["sqddm"].ToString(), result["sqrq"].ToString(), mxList);
                            }
                            if (LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21215") == "True")
                            {
                                result.Add("groupNumber", bSjfybjsqdmx.groupNumberLoad(model.yhid, model.dwid, result["sqdh"].ToString()));
                            }

                        }
                        else
                        {
                            throw new Exception("未找到设置的申请单模板");

                        }
                    }

                    // Success is reported with an empty data part.
                    strCode = StatusCode._200; strMsg = "数据提交成功";

                }
                else
                {
                    strMsg = "未找到对应的数据";
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString();
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 申请单打印
        /// </summary>
        /// <returns></returns>
        public string lascSqdPrint()
        {
            try
            {
                db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);


                if (model != null)
                {
                    List<dm_xtgl_fybj_sqd> sqd_list = bDmxtglfybjsqd.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and zt=0 and mkid='212' and bz='两癌检验'");
                    if (sqd_list.Count > 0)
                    {
                        string sqdlx = string.IsNullOrEmpty(requst["sqdlx"]) ? "初筛" : requst["sqdlx"];

                        // Same template and type rules as lascSqdInit, but bSjfybjsqd.SqdPrint
                        // builds the print data.
                        JObject result = bSjfybjsqd.SqdPrint(Czy, sqdlx, model.grid, model.djid, "sj_lasc_scdj", model.djid, model.djrq, "212", sqd_list[0]);

                        if (LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21215") == "True")
                        {
                            result.Add("groupNumber", bSjfybjsqdmx.groupNumberLoad(model.yhid, model.dwid, result["sqdh"].ToString()));
                        }

                        strCode = StatusCode._200; strMsg = "数据提交成功";

                        _json.Append(JsonConvert.SerializeObject(result));
                    }
                    else
                    {
                        strMsg = "未找到设置的申请单模板";
                    }
                }
                else
                {
                    strMsg = "未找到对应的数据";
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString();
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 获取LIS数据
        /// </summary>
        /// <returns></returns>
        public string lascLisDataLoad()
        {
            try
            {
                db.sj_lasc_scdj model = ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);

                if (model != null)
                {
                    // The newest module-212 form of this registration, by sqrq, is the one whose
                    // lab results are loaded.
                    List<sj_fybj_sqd> sqd_list = bSjfybjsqd.GetModelFilter(Czy.yhid, " and dwid ='" + Czy.dwid + "' and mkid ='212' and grid ='" + model.grid + "' and dyb ='sj_lasc_scdj' and dybid ='" + model.djid + "' order by sqrq desc");
                    if (sqd_list.Count > 0)
                    {
                        // The status and message from BZ_IO_LOADLISTDATA become the response as
                        // they are, with an empty data part.
                        JObject OBJ = BZ_IO_LOADLISTDATA(Czy, sqd_list[0].sqdh);
                        strCode = OBJ["statusCode"].ToString();
                        strMsg = OBJ["message"].ToString();
                    }
                    else
                    {
                        strMsg = "没有找到对应的申请单信息";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的档案信息";
                }


            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        /// <summary>
        /// SQL 字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal: a'b
            // becomes a''b. A null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// SQL 对象名过滤
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlName(string value)
        {
            // Removes every character other than ASCII letters, digits and underscore, so the
            // result can only form part of an object name. A null stays null.
            return value == null ? null : Regex.Replace(value, "[^A-Za-z0-9_]", "");
        }
    }
}
