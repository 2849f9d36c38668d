/*
 * Loads, saves and soft-deletes the screening sub-records of one registration (scdj), which each
 * instance method finds from the request's djid and Czy.yhid. The request's type value picks one
 * of seven record kinds: gjaInit returns that kind as a JSON form, filled with defaults when
 * nothing is stored. gjaSave and gjaDelete let per-kind helpers append data SQL to one list and
 * log SQL to another; the data list runs as one transaction and the log list runs afterwards on a
 * background task. The instance methods share strCode, strMsg and _json and wrap them with
 * JString.CallBackCode. The static lascJzjlWriteBack path fills the gynecological record from lab
 * results.
 */
using JGeneral;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Collections;
using eroStandComm;

namespace AppLasc
{
    /// <summary>
    /// Holds the reply state for one or more calls: _json is only ever appended to, so a second
    /// public call on the same instance returns the first call's payload followed by its own.
    /// </summary>
    public class sj_lasc_gja
    {
        #region   构造函数
        /// <summary>
        /// Operator context: its yhid scopes every lookup, and its dwid, dwmc and ryid stamp new
        /// records and drive the own-unit and own-examiner checks.
        /// </summary>
        private db.loginCzy Czy;
        /// <summary>
        /// Source of every form field; the System.Web indexer yields null for an absent key, which
        /// the save helpers read as "keep the stored value", while a present but empty key
        /// overwrites with empty text.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Stays at the 400 code from the constructor unless a success path sets 200;
        /// AppCheckOperator can also write it, and strMsg, through its ref parameters.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Payload handed to CallBackCode under the "data" key. Only gjaInit and LascBbhList write
        /// to it, so save and delete replies carry whatever is already here, normally nothing.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Days after the registration's lasc_rq during which a finished record can still be
        /// changed. The constructor can replace the default of 3 from a local setting.
        /// </summary>
        private int _editDay = 3;
        /// <summary>
        /// Needs either an operator object or czyid and czy_ksid in the request. It reads the
        /// edit-window setting right away, so a failing operator load or setting read throws from
        /// here, outside any of the methods' try blocks.
        /// </summary>
        public sj_lasc_gja(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (db.loginCzy)_Czy;
            }
            else
            {
                // No operator was passed in, so it is loaded from the request's czyid and czy_ksid
                // values.
                Czy = dbll.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
            // An empty setting keeps the default of 3. Otherwise the stored value plus one is
            // used, so "5" gives _editDay 6. Text that is not an integer makes Convert.ToInt32
            // throw here.
            string d = dbll.LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21212");
            if (!string.IsNullOrEmpty(d))
            {
                _editDay = Convert.ToInt32(d) + 1;
            }
        }
        #endregion
        #region   query

        /// <summary>
        /// 创建初始模型
        /// </summary>
        /// <returns></returns>
        public string gjaInit()
        {
            try
            {
                JObject json = new JObject();
                // A missing registration stops the call with strCode still 400; every builder
                // below receives this non-null scdj.
                db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                string mtype = requst["type"];
                if (scdj != null)
                {
                    // An unrecognized type matches no case, so json stays an empty JObject and the
                    // reply is a 200 with "{}" as data.
                    switch (mtype)
                    {
                        case "gja_fk":
                            json = gjaFkjcInit(scdj);
                            break;
                        case "gja_hpv":
                            json = gjaHpvInit(scdj);
                            break;
                        case "gja_xb":
                            json = gjaGjxbInit(scdj);
                            break;
                        case "gja_rs":
                            json = gjaRsgcInit(scdj);
                            break;
                        case "gja_ydj":
                            json = gjaYdjInit(scdj);
                            break;
                        case "gja_bl":
                            json = gjaZzblInit(scdj);
                            break;
                        case "gja_zd":
                            json = gjaZdjlInit(scdj);
                            break;
                        default:
                            break;
                    }
                    // Success is set only after the builder returns; any exception inside a
                    // builder skips this and leaves the 400 code.
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(JsonConvert.SerializeObject(json));
                }
                else
                {
                    strMsg = "没有找到登记的个人信息";
                }

            }
            catch (Exception ex)
            {
                // The exception text passes through JString.ReplaceAll before it goes into the
                // reply; strCode stays at 400.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // TrimEnd(',') removes trailing commas from the payload; a serialized JObject normally
            // ends with '}', so the trim has nothing to remove there.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #region[private gjaInit]
        /// <summary>
        /// Returns the stored gynecological record, or an unsaved default one. The default has
        /// every status set to "正常", cleanliness "I度", the four microscopy results "(-)", today's
        /// date, and the operator as examiner and unit. Lab results already recorded for this
        /// registration then overwrite the five microscopy fields. Nothing is written to the
        /// database here.
        /// </summary>
        private JObject gjaFkjcInit(db.sj_lasc_scdj scdj)
        {
            JObject json = new JObject();
            db.sj_lasc_gja_fkjc fkjc = dbll.bSjlascgjafkjc.GetModel(Czy.yhid, scdj.djid);
            bool dataStatu = true;
            // Defaults and lab values are applied only when nothing is stored; an existing record
            // is returned exactly as saved, even if newer lab results exist.
            if (fkjc == null)
            {
                dataStatu = false;
                fkjc = new db.sj_lasc_gja_fkjc();
                fkjc.yhid = Czy.yhid;
                fkjc.dwid = Czy.dwid;
                fkjc.djid = scdj.djid;
                fkjc.wy = "正常";
                fkjc.yd = "正常";
                fkjc.fmw = "正常";
                fkjc.zgj = "正常";
                fkjc.zg = "正常";
                fkjc.fj = "正常";
                fkjc.fmw_qjd = "I度";
                fkjc.fmw_dc = "(-)";
                fkjc.fmw_jsjmj = "(-)";
                fkjc.fmw_jdnj = "(-)";
                fkjc.fmw_xsxb = "(-)";
                fkjc.lczd = "未见异常";
                fkjc.jcrq = DateTime.Now;
                fkjc.jcrid = Czy.ryid;
                fkjc.jcdwid = Czy.dwid;
                fkjc.jcdwmc = Czy.dwmc;
                //检查检验数据
                List<db.LisResultRecord> jzjll = dbll.bSjfybjjzjl.GetModelFilter(fkjc.yhid, " and daid='" + fkjc.djid + "' and dyb='sj_lasc_scdj' and dybid='" + fkjc.djid + "' and yhid='" + fkjc.yhid + "'");
                if (jzjll.Count > 0)
                {
                    List<db.LisResultDetail> jcmxList = dbll.bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and jzid='" + jzjll[0].jzid + "' and yhid='" + fkjc.yhid + "' and dwid='" + fkjc.dwid + "'");
                    if (jcmxList.Count > 0)
                    {
                        foreach (db.LisResultDetail mx in jcmxList)
                        {
                            // A detail row matches by code (ywsx) or by item name (xmmc) as a
                            // substring. When several rows match the same field, the last one in
                            // the list wins, because each match overwrites the field.
                            if ((mx.ywsx.IndexOf("QJD") > -1) || (mx.xmmc.IndexOf("清洁度") > -1))
                            {
                                // Longer grades are tested first because "III" contains "II".
                                // Result "III" fails the "IV" test and passes the "III" test,
                                // giving "III度"; testing "II" first would wrongly give "II度". Text
                                // with none of these falls back to "I度".
                                fkjc.fmw_qjd = mx.jg.IndexOf("IV") > -1 ? "IV度" : mx.jg.IndexOf("III") > -1 ? "III度" : mx.jg.IndexOf("II") > -1 ? "II度" : "I度";
                            }
                            if ((mx.ywsx.IndexOf("DC") > -1) || (mx.xmmc.IndexOf("滴虫") > -1))
                            {
                                // Negative text or any '-' gives "(-)" first. Then "阳性" gives
                                // "(+)", and "++" with neither of those gives "(+++)". So "++"
                                // maps to "(+++)", while a lone "+" falls through to "(-)". The
                                // next three fields use the same ladder.
                                fkjc.fmw_dc = ((mx.jg.IndexOf("阴性") > -1) || (mx.jg.IndexOf("-") > -1)) ? "(-)" : mx.jg.IndexOf("阳性") > -1 ? "(+)" : mx.jg.IndexOf("++") > -1 ? "(+++)" : "(-)";
                            }
                            if ((mx.ywsx.IndexOf("JMJ") > -1) || (mx.xmmc.IndexOf("酵母菌") > -1))
                            {
                                fkjc.fmw_jsjmj = ((mx.jg.IndexOf("阴性") > -1) || (mx.jg.IndexOf("-") > -1)) ? "(-)" : mx.jg.IndexOf("阳性") > -1 ? "(+)" : mx.jg.IndexOf("++") > -1 ? "(+++)" : "(-)";
                            }
                            if ((mx.ywsx.IndexOf("JDNJ") > -1) || (mx.xmmc.IndexOf("加德纳") > -1))
                            {
                                fkjc.fmw_jdnj = ((mx.jg.IndexOf("阴性") > -1) || (mx.jg.IndexOf("-") > -1)) ? "(-)" : mx.jg.IndexOf("阳性") > -1 ? "(+)" : mx.jg.IndexOf("++") > -1 ? "(+++)" : "(-)";
                            }
                            if ((mx.ywsx.IndexOf("XSXB") > -1) || (mx.xmmc.IndexOf("线索细胞") > -1))
                            {
                                fkjc.fmw_xsxb = ((mx.jg.IndexOf("阴性") > -1) || (mx.jg.IndexOf("-") > -1)) ? "(-)" : mx.jg.IndexOf("阳性") > -1 ? "(+)" : mx.jg.IndexOf("++") > -1 ? "(+++)" : "(-)";
                            }
                        }
                    }
                }
            }
            // Serializing the model and parsing it back produces a mutable JObject with the
            // model's property names, so the flag keys can be added beside them.
            json = JObject.Parse(JsonConvert.SerializeObject(fkjc));
            // Both keys carry the same flag: true means a stored record was found, false means the
            // form holds unsaved defaults.
            json.Add("bfkjc", dataStatu);
            json.Add("dataStatu", dataStatu);
            return json;
        }
        /// <summary>
        /// Returns the stored HPV record or an unsaved default with result "阴性", next step "否",
        /// today's date and the operator as examiner. It also returns the latest "HPV" specimen
        /// number and the first photo attached to this registration's HPV record.
        /// </summary>
        private JObject gjaHpvInit(db.sj_lasc_scdj scdj)
        {
            JObject json = new JObject();
            db.sj_lasc_gja_hpv hpv = dbll.bSjlascgjahpv.GetModel(Czy.yhid, scdj.djid);
            bool dataStatu = true;
            if (hpv == null)
            {
                dataStatu = false;
                hpv = new db.sj_lasc_gja_hpv();
                hpv.djid = scdj.djid;
                hpv.hpv_jg = "阴性";
                hpv.jc_next = "否";
                hpv.jcrq = DateTime.Now;
                hpv.jcrid = Czy.ryid;
                hpv.jcdwid = Czy.dwid;
                hpv.jcdwmc = Czy.dwmc;
            }
            json = JObject.Parse(JsonConvert.SerializeObject(hpv));
            // GjaBbbhLoad returns the most recently modified "HPV" specimen number, or an empty
            // string when none is registered.
            json.Add("bbbh", GjaBbbhLoad(scdj, "HPV"));
            json.Add("dataStatu", dataStatu);
            json.Add("bhpv", dataStatu);
            // Only the first photo returned is used; with no photo, the img and imgType keys are
            // left out of the JSON.
            List<db.sj_photo_img> imgList = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_gja_hpv' and dybid='" + scdj.djid + "'");
            if (imgList.Count > 0)
            {
                json.Add("img", imgList[0].httpurl);
                // The type is the text after the last '.', so ".../a.jpg" gives "jpg". A URL with
                // no '.' makes LastIndexOf return -1, the substring starts at 0, and the whole URL
                // is returned.
                string imgType = imgList[0].httpurl.Substring(imgList[0].httpurl.LastIndexOf('.') + 1);
                json.Add("imgType", imgType);
            }
            return json;
        }
        /// <summary>
        /// Returns the stored cytology record, or defaults that include a colposcopy flag derived
        /// from the HPV record. It adds the latest "TCT" specimen number, the newest "TCT" report
        /// text if one exists, and the first attached photo.
        /// </summary>
        private JObject gjaGjxbInit(db.sj_lasc_scdj scdj)
        {
            JObject json = new JObject();
            bool dataStatu = true;
            db.sj_lasc_gja_gjxb gjxb = dbll.bSjlascgjagjxb.GetModel(Czy.yhid, scdj.djid);
            if (gjxb == null)
            {
                dataStatu = false;
                gjxb = new db.sj_lasc_gja_gjxb();
                gjxb.yhid = Czy.yhid;
                gjxb.dwid = Czy.dwid;
                gjxb.djid = scdj.djid;
                gjxb.qcfs = "液基/薄层细胞学检查";
                gjxb.bsfj = "I级";
                gjxb.tbs = "未见上皮内病变细胞和恶性细胞";
                bool isydj = false;
                db.sj_lasc_gja_hpv hpv = dbll.bSjlascgjahpv.GetModel(Czy.yhid, scdj.djid);
                if (hpv != null)
                {
                    // The default colposcopy answer follows the HPV next step: "是" when its
                    // jc_next mentions "阴道镜", otherwise "否". gjaGjxbSave clears that mention again
                    // when the user saves "否".
                    isydj = hpv.jc_next.IndexOf("阴道镜") > -1 ? true : false;
                }
                gjxb.ydj = isydj ? "是" : "否";
                gjxb.bgrq = DateTime.Now;
                gjxb.bgrid = Czy.ryid;
                gjxb.jcdwid = Czy.dwid;
                gjxb.jcdwmc = Czy.dwmc;
            }
            json = JObject.Parse(JsonConvert.SerializeObject(gjxb));
            //标本编号
            json.Add("bbbh", GjaBbbhLoad(scdj, "TCT"));
            json.Add("bgjxb", dataStatu);
            json.Add("dataStatu", dataStatu);
            //是否有报告单数据
            List<db.sj_lasc_gja_bbjl> bbjlList = dbll.bSjlascgjabbjl.GetModelFilter(gjxb.yhid, " and bblx='TCT' and dwid='" + gjxb.dwid + "' and djid='" + gjxb.djid + "' order by last_modified desc");
            if (bbjlList.Count > 0)
            {
                json.Add("report", true);
                json.Add("seeinfo", bbjlList[0].seeinfo);
                json.Add("repidea", bbjlList[0].repidea);
            }
            else
            {
                json.Add("report", false);
            }
            List<db.sj_photo_img> imgList = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_gja_gjxb' and dybid='" + scdj.djid + "'");
            if (imgList.Count > 0)
            {
                json.Add("img", imgList[0].httpurl);
                string imgType = imgList[0].httpurl.Substring(imgList[0].httpurl.LastIndexOf('.') + 1);
                json.Add("imgType", imgType);
            }
            return json;
        }
        /// <summary>
        /// Returns the stored staining record, or defaults that mark both stains and their four
        /// sub-items as normal ("N"). The colposcopy flag is derived from the HPV next step in the
        /// same way as for cytology. The first attached photo is added.
        /// </summary>
        private JObject gjaRsgcInit(db.sj_lasc_scdj scdj)
        {
            JObject json = new JObject();
            bool dataStatu = true;
            db.sj_lasc_gja_rsgc rsgc = dbll.bSjlascgjarsgc.GetModel(Czy.yhid, scdj.djid);
            if (rsgc == null)
            {
                dataStatu = false;
                rsgc = new db.sj_lasc_gja_rsgc();
                rsgc.djid = scdj.djid;
                rsgc.via = "未见异常(无颜色变化)";
                rsgc.via_1 = "N";
                rsgc.via_2 = "N";
                rsgc.via_3 = "N";
                rsgc.via_4 = "N";
                rsgc.vili = "未见异常(染成深褐色)";
                rsgc.vili_1 = "N";
                rsgc.vili_2 = "N";
                rsgc.vili_3 = "N";
                rsgc.vili_4 = "N";
                bool isydj = false;
                db.sj_lasc_gja_hpv hpv = dbll.bSjlascgjahpv.GetModel(Czy.yhid, scdj.djid);
                if (hpv != null)
                {
                    isydj = hpv.jc_next.IndexOf("阴道镜") > -1 ? true : false;
                }
                rsgc.ydj = isydj ? "是" : "否";
                rsgc.jcrq = DateTime.Now;
                rsgc.jcrid = Czy.ryid;
                rsgc.jcdwid = Czy.dwid;
                rsgc.jcdwmc = Czy.dwmc;
            }
            json = JObject.Parse(JsonConvert.SerializeObject(rsgc));
            json.Add("brsgc", dataStatu);
            json.Add("dataStatu", dataStatu);
            List<db.sj_photo_img> imgList = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_gja_rsgc' and dybid='" + scdj.djid + "'");
            if (imgList.Count > 0)
            {
                json.Add("img", imgList[0].httpurl);
                string imgType = imgList[0].httpurl.Substring(imgList[0].httpurl.LastIndexOf('.') + 1);
                json.Add("imgType", imgType);
            }
            return json;
        }
        /// <summary>
        /// Returns the stored colposcopy record, or an unsaved default marked as satisfactory with
        /// no abnormality and no biopsy, dated today, with the operator's unit as hospital. The
        /// first attached photo is added.
        /// </summary>
        private JObject gjaYdjInit(db.sj_lasc_scdj scdj)
        {
            JObject json = new JObject();
            bool dataStatu = true;
            db.sj_lasc_gja_ydj ydj = dbll.bSjlascgjaydj.GetModel(Czy.yhid, scdj.djid);
            if (ydj == null)
            {
                dataStatu = false;
                ydj = new db.sj_lasc_gja_ydj();
                ydj.djid = scdj.djid;
                ydj.jsjc = "是";
                ydj.jcjg = "满意";
                ydj.zdjg = "未见异常";
                ydj.jsjc = "是";
                ydj.jsjc = "是";
                ydj.zzbl = "否";
                ydj.jcrq = DateTime.Now;
                ydj.jcrid = Czy.ryid;
                ydj.jcyyid = Czy.dwid;
                ydj.jcyymc = Czy.dwmc;
            }
            json = JObject.Parse(JsonConvert.SerializeObject(ydj));
            json.Add("bydj", dataStatu);
            json.Add("dataStatu", dataStatu);
            List<db.sj_photo_img> imgList = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_gja_ydj' and dybid='" + scdj.djid + "'");
            if (imgList.Count > 0)
            {
                json.Add("img", imgList[0].httpurl);
                string imgType = imgList[0].httpurl.Substring(imgList[0].httpurl.LastIndexOf('.') + 1);
                json.Add("imgType", imgType);
            }
            return json;
        }
        /// <summary>
        /// Returns the stored pathology record or an unsaved default of "未见异常". It also adds the
        /// newest pathology report text, the latest "病理" specimen number and the first attached
        /// photo.
        /// </summary>
        private JObject gjaZzblInit(db.sj_lasc_scdj scdj)
        {
            JObject json = new JObject();
            bool dataStatu = true;
            db.sj_lasc_gja_blzd blzd = dbll.bSjlascgjablzd.GetModel(Czy.yhid, scdj.djid);
            if (blzd == null)
            {
                dataStatu = false;
                blzd = new db.sj_lasc_gja_blzd();
                blzd.djid = scdj.djid;
                blzd.blzd = "未见异常";
                blzd.zdrq = DateTime.Now;
                blzd.zdrid = Czy.ryid;
                blzd.zdjgid = Czy.dwid;
            }
            json = JObject.Parse(JsonConvert.SerializeObject(blzd));

            //病理切片号及报告单数据
            List<db.sj_lasc_gja_bbjl> bbjlList = dbll.bSjlascgjabbjl.GetModelFilter(blzd.yhid, " and bblx='组织病理' and dwid='" + blzd.dwid + "' and djid='" + blzd.djid + "' order by last_modified desc");
            if (bbjlList.Count > 0)
            {
                json.Add("report", true);
                json.Add("seeinfo", bbjlList[0].seeinfo);
                json.Add("repidea", bbjlList[0].repidea);
            }
            else
            {
                json.Add("report", false);
            }
            json.Add("bbbh", GjaBbbhLoad(scdj, "病理"));
            json.Add("bblzd", dataStatu);
            json.Add("dataStatu", dataStatu);
            List<db.sj_photo_img> imgList = dbll.bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_gja_blzd' and dybid='" + scdj.djid + "'");
            if (imgList.Count > 0)
            {
                json.Add("img", imgList[0].httpurl);
                string imgType = imgList[0].httpurl.Substring(imgList[0].httpurl.LastIndexOf('.') + 1);
                json.Add("imgType", imgType);
            }
            return json;
        }
        /// <summary>
        /// Returns the stored final-diagnosis record. When none exists, it proposes one by joining
        /// the non-normal clinical diagnosis from the gynecological record with the non-normal
        /// pathology diagnosis. The two detail fields are copied from those records. Nothing is
        /// saved here.
        /// </summary>
        private JObject gjaZdjlInit(db.sj_lasc_scdj scdj)
        {
            JObject json = new JObject();
            bool dataStatu = true;
            db.sj_lasc_gja_zdjl zdjl = dbll.CervicalDiagnosisService.GetModel(Czy.yhid, scdj.djid);
            db.sj_lasc_gja_fkjc fkjc = dbll.bSjlascgjafkjc.GetModel(Czy.yhid, scdj.djid);
            db.sj_lasc_gja_blzd blzd = dbll.bSjlascgjablzd.GetModel(Czy.yhid, scdj.djid);
            string lczd = string.Empty;
            string blzdzl = string.Empty;
            string zdjlbz = string.Empty;
            if (fkjc != null)
            {
                if ((fkjc.lczd != "未见异常") && !string.IsNullOrEmpty(fkjc.lczd))
                {
                    // Strips "未见异常" entries and edge commas from a multi-value diagnosis. For
                    // "X,未见异常", removing ",未见异常" leaves "X". The detail note lczd_bz is taken only
                    // when something abnormal remains.
                    lczd = fkjc.lczd.Replace(",未见异常", "").Replace("未见异常", "").TrimStart(',').TrimEnd(',');
                    zdjlbz = fkjc.lczd_bz;
                }
            }
            if (blzd != null)
            {
                if ((blzd.blzd != "未见异常") && !string.IsNullOrEmpty(blzd.blzd))
                {
                    // The pathology text is appended after a comma. With clinical "X" and
                    // pathology "Y" the result is "X,Y"; with no clinical text it is ",Y", and the
                    // leading comma is trimmed when the default is built below.
                    lczd = lczd + "," + blzd.blzd.Replace(",未见异常", "").Replace("未见异常", "").TrimStart(',').TrimEnd(',');
                    blzdzl = blzd.blzd_mx;
                }
            }
            if (zdjl == null)
            {
                dataStatu = false;
                zdjl = new db.sj_lasc_gja_zdjl();
                zdjl.djid = scdj.djid;
                // An empty combination falls back to "未见异常". Otherwise the cleanup runs once more,
                // which also trims the leading comma left when only the pathology part was
                // present.
                zdjl.zdjl = string.IsNullOrEmpty(lczd) ? "未见异常" : lczd.Replace(",未见异常", "").Replace("未见异常", "").TrimStart(',').TrimEnd(',');
                zdjl.zdjl_jb = zdjlbz;
                zdjl.zdjl_zl = blzdzl;
                zdjl.zdrq = DateTime.Now;
                zdjl.zdrid = Czy.ryid;
                zdjl.zdjgid = Czy.dwid;
            }
            json = JObject.Parse(JsonConvert.SerializeObject(zdjl));
            json.Add("bzdjl", dataStatu);
            json.Add("dataStatu", dataStatu);
            return json;
        }
        #endregion

        #endregion

        #region   save

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public string gjaSave()
        {
            // Runs the whole save: permission check, registration lookup, edit-window check, then
            // one helper for the requested type. If the helper returns no message, its collected
            // SQL runs as one transaction.
            try
            {
                // Checks the "permit" right on "sj_lasc_gja". A refusal leaves whatever code and
                // message AppCheckOperator wrote, and those go back in the reply.
                if (dbll.bLoginCzy.AppCheckOperator(Czy, "sj_lasc_gja", "permit", ref strCode, ref strMsg))
                {
                    db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                    if (scdj != null)
                    {
                        string mtype = requst["type"];
                        // With no screening date recorded (the null-date sentinel), "now" is used
                        // as the base date, so the lock test below cannot pass and the record
                        // stays editable.
                        DateTime fDateTime = scdj.lasc_rq == DefaultValue.DefaultValueForNullDate ? DateTime.Now : scdj.lasc_rq;
                        // Locked only when both hold: the window has passed and the record is
                        // finished. With lasc_rq at noon on some day and _editDay 4, a finished
                        // record locks from noon four days later. An unfinished record never
                        // locks.
                        if ((DateTime.Compare(DateTime.Now, fDateTime.AddDays(_editDay)) >= 0) && scdj.lasc_gja_finish)
                        {
                            strMsg = "已完结数据不能修改";
                        }
                        else
                        {
                            // List collects data SQL that must commit together; ListRz collects
                            // log SQL that runs later and may fail on its own. Each helper appends
                            // to both.
                            ArrayList List = new ArrayList();
                            ArrayList ListRz = new ArrayList();
                            // Each helper reports through this out flag whether it created a new
                            // record; gjaSave itself does not read it afterwards.
                            bool bgjasc = false;
                            switch (mtype)
                            {
                                case "gja_fk":
                                    strMsg = gjaFkjcSave(scdj, List, ListRz, out bgjasc);
                                    break;
                                case "gja_hpv":
                                    strMsg = gjaHpvSave(scdj, List, ListRz, out bgjasc);
                                    break;
                                case "gja_xb":
                                    strMsg = gjaGjxbSave(scdj, List, ListRz, out bgjasc);
                                    break;
                                case "gja_rs":
                                    strMsg = gjaRsgcSave(scdj, List, ListRz, out bgjasc);
                                    break;
                                case "gja_ydj":
                                    strMsg = gjaYdjSave(scdj, List, ListRz, out bgjasc);
                                    break;
                                case "gja_bl":
                                    strMsg = gjaBlzdSave(scdj, List, ListRz, out bgjasc);
                                    break;
                                case "gja_zd":
                                    strMsg = gjaZdjlSave(scdj, List, ListRz, out bgjasc);
                                    break;
                                default:
                                    break;
                            }
                            // An empty message means the helper passed validation; a non-empty one
                            // is returned as-is with the 400 code, and nothing from either list is
                            // run.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // Runs all data SQL in one transaction, including the registration
                                // update some helpers add. An exception here is caught below and
                                // the log list is never started.
                                DbHelper.ExecuteSqlTran(List);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                                //写入日志信息
                                if (ListRz.Count > 0)
                                {
                                    // Log SQL runs on an unawaited task after the reply is built.
                                    // Its failure is written through bRzexcption and never reaches
                                    // the caller.
                                    System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception e)
                                        {
                                            dbll.bRzexcption.WriteExcption("gjaSave", e, Czy);
                                        }
                                    });
                                    t.Start();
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
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }

        #region[private gjaSave]
        /// <summary>
        /// Applies the request to the gynecological record, or to a new one stamped with the
        /// operator's unit, and checks the date and the unit. It queues an insert or update and,
        /// when the registration's lasc_gja flag is set, updates the registration too. It returns
        /// an error message or an empty string.
        /// </summary>
        private string gjaFkjcSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _bgjasc)
        {
            _bgjasc = false;
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_fkjc fkjc = dbll.bSjlascgjafkjc.GetModel(Czy.yhid, scdj.djid);
            if (fkjc == null)
            {
                fkjc = new db.sj_lasc_gja_fkjc();
                fkjc.yhid = Czy.yhid;
                fkjc.djid = scdj.djid;
                fkjc.dwid = Czy.dwid;
                fkjc.zt = 0;
                fkjc.jcdwid = Czy.dwid;
                fkjc.jcdwmc = Czy.dwmc;
                _bgjasc = true;
            }
            else
            {
                // The edit log entry is queued before any field is overwritten.
                ListRz.Add(dbll.bRzsjlascgjafkjc.WrieteRzSql(fkjc, Czy, "edit", "宫颈癌妇科检查数据更新"));
            }
            // Pattern for every field below: a key missing from the request keeps the stored
            // value, and any present value, even empty, replaces it.
            fkjc.wy = requst["wy"] == null ? fkjc.wy : Convert.ToString(requst["wy"]);
            fkjc.wy_sm = requst["wy_sm"] == null ? fkjc.wy_sm : Convert.ToString(requst["wy_sm"]);
            fkjc.yd = requst["yd"] == null ? fkjc.yd : Convert.ToString(requst["yd"]);
            fkjc.yd_sm = requst["yd_sm"] == null ? fkjc.yd_sm : Convert.ToString(requst["yd_sm"]);
            fkjc.fmw = requst["fmw"] == null ? fkjc.fmw : Convert.ToString(requst["fmw"]);
            fkjc.fmw_sm = requst["fmw_sm"] == null ? fkjc.fmw_sm : Convert.ToString(requst["fmw_sm"]);
            fkjc.zgj = requst["zgj"] == null ? fkjc.zgj : Convert.ToString(requst["zgj"]);
            fkjc.zgj_sm = requst["zgj_sm"] == null ? fkjc.zgj_sm : Convert.ToString(requst["zgj_sm"]);
            fkjc.zg = requst["zg"] == null ? fkjc.zg : Convert.ToString(requst["zg"]);
            fkjc.zg_zd = requst["zg_zd"] == null ? fkjc.zg_zd : Convert.ToString(requst["zg_zd"]);
            fkjc.zg_zw_dx = requst["zg_zw_dx"] == null ? fkjc.zg_zw_dx : Convert.ToString(requst["zg_zw_dx"]);
            fkjc.zg_zw_xz = requst["zg_zw_xz"] == null ? fkjc.zg_zw_xz : Convert.ToString(requst["zg_zw_xz"]);
            fkjc.zg_zw_wz = requst["zg_zw_wz"] == null ? fkjc.zg_zw_wz : Convert.ToString(requst["zg_zw_wz"]);
            fkjc.zg_sm = requst["zg_sm"] == null ? fkjc.zg_sm : Convert.ToString(requst["zg_sm"]);
            fkjc.fj = requst["fj"] == null ? fkjc.fj : Convert.ToString(requst["fj"]);
            fkjc.fj_zw_l_dx = requst["fj_zw_l_dx"] == null ? fkjc.fj_zw_l_dx : Convert.ToString(requst["fj_zw_l_dx"]);
            fkjc.fj_zw_l_xz = requst["fj_zw_l_xz"] == null ? fkjc.fj_zw_l_xz : Convert.ToString(requst["fj_zw_l_xz"]);
            fkjc.fj_zw_l_wz = requst["fj_zw_l_wz"] == null ? fkjc.fj_zw_l_wz : Convert.ToString(requst["fj_zw_l_wz"]);
            fkjc.fj_zw_r_dx = requst["fj_zw_r_dx"] == null ? fkjc.fj_zw_r_dx : Convert.ToString(requst["fj_zw_r_dx"]);
            fkjc.fj_zw_r_xz = requst["fj_zw_r_xz"] == null ? fkjc.fj_zw_r_xz : Convert.ToString(requst["fj_zw_r_xz"]);
            fkjc.fj_zw_r_wz = requst["fj_zw_r_wz"] == null ? fkjc.fj_zw_r_wz : Convert.ToString(requst["fj_zw_r_wz"]);
            fkjc.fj_sm = requst["fj_sm"] == null ? fkjc.fj_sm : Convert.ToString(requst["fj_sm"]);
            fkjc.fmw_qjd = requst["fmw_qjd"] == null ? fkjc.fmw_qjd : Convert.ToString(requst["fmw_qjd"]);
            fkjc.fmw_dc = requst["fmw_dc"] == null ? fkjc.fmw_dc : Convert.ToString(requst["fmw_dc"]);
            fkjc.fmw_jsjmj = requst["fmw_jsjmj"] == null ? fkjc.fmw_jsjmj : Convert.ToString(requst["fmw_jsjmj"]);
            fkjc.fmw_jdnj = requst["fmw_jdnj"] == null ? fkjc.fmw_jdnj : Convert.ToString(requst["fmw_jdnj"]);
            fkjc.fmw_xsxb = requst["fmw_xsxb"] == null ? fkjc.fmw_xsxb : Convert.ToString(requst["fmw_xsxb"]);
            fkjc.fmw_qt = requst["fmw_qt"] == null ? fkjc.fmw_qt : Convert.ToString(requst["fmw_qt"]);
            fkjc.lczd = requst["lczd"] == null ? fkjc.lczd : Convert.ToString(requst["lczd"]);
            fkjc.lczd_bz = requst["lczd_bz"] == null ? fkjc.lczd_bz : Convert.ToString(requst["lczd_bz"]);
            // Dates need a non-empty value; an empty jcrq keeps the stored date instead of
            // clearing it. JString.GMTToLocal converts the posted text.
            fkjc.jcrq = (requst["jcrq"] == null || string.IsNullOrEmpty(requst["jcrq"])) ? fkjc.jcrq : JString.GMTToLocal(requst["jcrq"]);
            fkjc.jcrid = requst["jcrid"] == null ? fkjc.jcrid : Convert.ToString(requst["jcrid"]);
            // The examiner's display name is refreshed from the staff table whenever the id
            // resolves; an unknown id leaves the old name.
            db.StaffCode jcr = dbll.StaffCodeService.GetModel(Czy.yhid, fkjc.jcrid);
            if (jcr != null)
            {
                fkjc.jcr = jcr.xm;
            }
            fkjc.last_modified = DateTime.Now;
            //保存数据库，以及个人筛查档案上报
            if (DateTime.Compare(fkjc.jcrq, DateTime.Now) > 0)
            {
                // A check date later than now is refused, and then the unit test is skipped. New
                // records always pass the unit test, because jcdwid was just set to the operator's
                // unit.
                strMsg = "检查日期不能大于当前日期";
            }
            else if (fkjc.jcdwid != Czy.dwid)
            {
                // An existing record whose examining unit differs from the operator's unit cannot
                // be changed by this operator.
                strMsg = "非本单位数据不能提交";
            }
            if (string.IsNullOrEmpty(strMsg))
            {
                // New records get an insert plus an "add" log entry; existing ones get an update,
                // with their "edit" entry already queued.
                if (_bgjasc)
                {
                    List.Add(dbll.bSjlascgjafkjc.AddSql(fkjc));
                    ListRz.Add(dbll.bRzsjlascgjafkjc.WrieteRzSql(fkjc, Czy, "add", "妇科检查数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascgjafkjc.UpdateSql(fkjc));
                }
                //收集单位第一次上报
                if (scdj.lasc_gja)
                {
                    // Unlike the other kinds, this branch updates the registration on every save,
                    // not only when a record is created. Finished registrations still get the tag
                    // refresh below.
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "宫颈癌妇科检查数据提交"));
                    if (!scdj.lasc_gja_finish)
                    {
                        scdj.lasc_gja = true;
                        // While the registration is unfinished, its screening date follows the
                        // latest check date. That date is the base for the edit window in gjaSave
                        // and gjaDelete.
                        if (scdj.lasc_rq != fkjc.jcrq)
                        {
                            scdj.lasc_rq = fkjc.jcrq;
                        }
                        // The screening unit is filled only once; a unit already on the
                        // registration is never replaced.
                        if (string.IsNullOrEmpty(scdj.lasc_scdwid))
                        {
                            scdj.lasc_scdwid = fkjc.jcdwid;
                            scdj.lasc_scdwmc = fkjc.jcdwmc;
                        }
                    }
                    // Removing the tag and appending it again keeps exactly one copy, moved to the
                    // end: "[妇科检查][X]" becomes "[X][妇科检查]".
                    scdj.lasc_process = scdj.lasc_process.Replace("[妇科检查]", "") + "[妇科检查]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }
        /// <summary>
        /// Applies the request to the HPV record, cleans the next-step list, and for new records
        /// may generate a check number. It queues insert or update SQL and registers a posted
        /// specimen number. The registration is updated only when the record is new.
        /// </summary>
        private string gjaHpvSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _bgjasc)
        {
            _bgjasc = false;
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_hpv hpv = dbll.bSjlascgjahpv.GetModel(Czy.yhid, scdj.djid);
            if (hpv == null)
            {
                hpv = new db.sj_lasc_gja_hpv();
                hpv.yhid = Czy.yhid;
                hpv.djid = scdj.djid;
                hpv.dwid = Czy.dwid;
                hpv.zt = 0;
                hpv.jcdwid = Czy.dwid;
                hpv.jcdwmc = Czy.dwmc;
                _bgjasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascgjahpv.WrieteRzSql(hpv, Czy, "edit", "宫颈癌HPV检查数据更新"));
            }
            hpv.hpv_jg = requst["hpv_jg"] == null ? hpv.hpv_jg : Convert.ToString(requst["hpv_jg"]);
            hpv.hpv_lx = requst["hpv_lx"] == null ? hpv.hpv_lx : Convert.ToString(requst["hpv_lx"]);
            hpv.hpv_fx = requst["hpv_fx"] == null ? hpv.hpv_fx : Convert.ToString(requst["hpv_fx"]);
            // Any mix that is not exactly "否" has its "否" entries removed. "否,阴道镜" loses "否",
            // leaving ",阴道镜", and the comma trim gives "阴道镜". A lone "否" is kept as the answer.
            string jc_next = requst["jc_next"] == null ? hpv.jc_next : Convert.ToString(requst["jc_next"]);
            if (jc_next != "否")
            {
                hpv.jc_next = jc_next.Replace("否", "").Replace(",否", "").TrimStart(',').TrimEnd(',');
            }
            else
            {
                hpv.jc_next = jc_next;
            }
            hpv.bz = requst["bz"] == null ? hpv.bz : Convert.ToString(requst["bz"]);
            hpv.jcrq = (requst["jcrq"] == null || string.IsNullOrEmpty(requst["jcrq"])) ? hpv.jcrq : JString.GMTToLocal(requst["jcrq"]);
            hpv.jcrid = requst["jcrid"] == null ? hpv.jcrid : Convert.ToString(requst["jcrid"]);
            db.StaffCode jcr = dbll.StaffCodeService.GetModel(Czy.yhid, hpv.jcrid);
            if (jcr != null)
            {
                hpv.jcr = jcr.xm;
            }
            hpv.last_modified = DateTime.Now;
            // Local setting switch for automatic HPV check numbers; only the exact texts "True" or
            // "true" turn it on.
            string bhpv = dbll.LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21210");
            if (_bgjasc)
            {
                if (bhpv == "True" || bhpv == "true")
                {
                    if (string.IsNullOrEmpty(requst["jcdh"]))
                    {
                        // Auto-numbering applies only to a new record with no posted jcdh. The
                        // number is a fixed prefix plus today's yyMMdd and a five-digit counter,
                        // counted per unit among zt=0 rows.
                        string date = "212" + DateTime.Now.ToString("yyMMdd");
                        object t = DbHelper.GetSingle("select top 1 jcdh from " + DbHelper._FN + ".dbo.sj_lasc_gja_hpv where jcdwid='" + Czy.dwid + "' and jcdh like '" + date + "%' and zt=0 order by convert(bigint,jcdh) desc");
                        if (t != null)
                        {
                            // The highest of today's numbers is parsed as a long and incremented,
                            // so a stored value ending in 00041 yields one ending in 00042. With
                            // none today, the counter starts at 00001.
                            long maxjcdh = Convert.ToInt64(t);
                            maxjcdh = maxjcdh + 1;
                            hpv.jcdh = maxjcdh.ToString();
                        }
                        else
                        {
                            hpv.jcdh = date + "00001";
                        }
                    }
                    else
                    {
                        // A posted jcdh always takes precedence over generation; this and the next
                        // two branches share the keep-if-absent rule.
                        hpv.jcdh = requst["jcdh"] == null ? hpv.jcdh : Convert.ToString(requst["jcdh"]);
                    }
                }
                else
                {
                    hpv.jcdh = requst["jcdh"] == null ? hpv.jcdh : Convert.ToString(requst["jcdh"]);
                }
            }
            else
            {
                hpv.jcdh = requst["jcdh"] == null ? hpv.jcdh : Convert.ToString(requst["jcdh"]);
            }
            //保存数据库，以及个人筛查档案上报
            if (DateTime.Compare(hpv.jcrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (hpv.jcdwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能提交";
            }
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_bgjasc)
                {
                    List.Add(dbll.bSjlascgjahpv.AddSql(hpv));
                    ListRz.Add(dbll.bRzsjlascgjahpv.WrieteRzSql(hpv, Czy, "add", "HPV检查数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascgjahpv.UpdateSql(hpv));
                }
                //收集标本号
                GjaBbbhSave(scdj, "HPV", requst["bbbh"], List);
                //收集单位第一次上报
                if (!scdj.lasc_gja_finish && scdj.lasc_gja && _bgjasc)
                {
                    // The registration is touched only when the record is new, the screening is
                    // active, and it is not yet finished, so editing an HPV record never changes
                    // lasc_process.
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "宫颈癌HPV检查数据提交"));
                    scdj.lasc_process = scdj.lasc_process.Replace("[HPV检查]", "") + "[HPV检查]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }
        /// <summary>
        /// Applies the request to the cytology record. Examining unit and reporter come from the
        /// request with names looked up. New records can get a generated check number. A "否"
        /// colposcopy answer is pushed back into the HPV record's next step, and a posted "TCT"
        /// specimen number is registered.
        /// </summary>
        private string gjaGjxbSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _bgjasc)
        {
            _bgjasc = false;
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_gjxb gjxb = dbll.bSjlascgjagjxb.GetModel(Czy.yhid, scdj.djid);
            if (gjxb == null)
            {
                gjxb = new db.sj_lasc_gja_gjxb();
                gjxb.yhid = Czy.yhid;
                gjxb.djid = scdj.djid;
                gjxb.dwid = Czy.dwid;
                gjxb.zt = 0;
                _bgjasc = true;
            }
            else
            {
                // The edit log entry is queued before any cytology field changes.
                ListRz.Add(dbll.bRzsjlascgjagjxb.WrieteRzSql(gjxb, Czy, "edit", "宫颈癌HPV检查数据更新"));
            }
            gjxb.jcdh = requst["jcdh"] == null ? gjxb.jcdh : Convert.ToString(requst["jcdh"]);
            gjxb.qcfs = requst["qcfs"] == null ? gjxb.qcfs : Convert.ToString(requst["qcfs"]);
            gjxb.bsfj = requst["bsfj"] == null ? gjxb.bsfj : Convert.ToString(requst["bsfj"]);
            gjxb.tbs = requst["tbs"] == null ? gjxb.tbs : Convert.ToString(requst["tbs"]);
            gjxb.ydj = requst["ydj"] == null ? gjxb.ydj : Convert.ToString(requst["ydj"]);
            gjxb.bgrq = (requst["bgrq"] == null || string.IsNullOrEmpty(requst["bgrq"])) ? gjxb.bgrq : JString.GMTToLocal(requst["bgrq"]);
            gjxb.bgrid = requst["bgrid"] == null ? gjxb.bgrid : Convert.ToString(requst["bgrid"]);
            db.StaffCode bgr = dbll.StaffCodeService.GetModel(Czy.yhid, gjxb.bgrid);
            if (bgr != null)
            {
                gjxb.bgr = bgr.xm;
            }
            // Unlike the gynecological and HPV kinds, the examining unit comes from the request.
            // The unit check below therefore refuses any posted jcdwid other than the operator's,
            // and also a new record posted without one.
            gjxb.jcdwid = requst["jcdwid"] == null ? gjxb.jcdwid : Convert.ToString(requst["jcdwid"]);
            db.UnitCode jcdw = dbll.bDmxtgldwdm.GetModel(Czy.yhid, gjxb.jcdwid);
            if (jcdw != null)
            {
                gjxb.jcdwmc = jcdw.mc;
            }
            gjxb.last_modified = DateTime.Now;
            // Same numbering scheme as HPV but under its own setting key and its own table, so the
            // two counters run separately.
            string bgjxb = dbll.LocalSystemSettingService.getDqz(Czy.yhid, Czy.dwid, "21211");
            if (_bgjasc)
            {
                if (bgjxb == "True" || bgjxb == "true")
                {
                    if (string.IsNullOrEmpty(requst["jcdh"]))
                    {
                        string date = "212" + DateTime.Now.ToString("yyMMdd");
                        object t = DbHelper.GetSingle("select top 1 jcdh from " + DbHelper._FN + ".dbo.sj_lasc_gja_gjxb where jcdwid='" + Czy.dwid + "' and jcdh like '" + date + "%' and zt=0 order by convert(bigint,jcdh) desc");
                        if (t != null)
                        {
                            long maxjcdh = Convert.ToInt64(t);
                            maxjcdh = maxjcdh + 1;
                            gjxb.jcdh = maxjcdh.ToString();
                        }
                        else
                        {
                            gjxb.jcdh = date + "00001";
                        }
                    }
                    else
                    {
                        gjxb.jcdh = requst["jcdh"] == null ? gjxb.jcdh : Convert.ToString(requst["jcdh"]);
                    }
                }
                else
                {
                    gjxb.jcdh = requst["jcdh"] == null ? gjxb.jcdh : Convert.ToString(requst["jcdh"]);
                }
            }
            else
            {
                gjxb.jcdh = requst["jcdh"] == null ? gjxb.jcdh : Convert.ToString(requst["jcdh"]);
            }
            //保存数据库，以及个人筛查档案上报
            if (DateTime.Compare(gjxb.bgrq, DateTime.Now) > 0)
            {
                strMsg = "报告日期不能大于当前日期";
            }
            else if (gjxb.jcdwid != Czy.dwid)
            {
                // Checked after the posted unit has been applied, so the stored unit and a posted
                // one both must match the operator's unit.
                strMsg = "非本单位数据不能提交";
            }
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_bgjasc)
                {
                    List.Add(dbll.bSjlascgjagjxb.AddSql(gjxb));
                    ListRz.Add(dbll.bRzsjlascgjagjxb.WrieteRzSql(gjxb, Czy, "add", "宫颈细胞检查数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascgjagjxb.UpdateSql(gjxb));
                }
                //收集标本号
                GjaBbbhSave(scdj, "TCT", requst["bbbh"], List);
                //收集HPV检查数据阴道镜转变
                if (gjxb.ydj == "否")
                {
                    // Saving "否" for colposcopy removes "阴道镜" from the HPV next step. The change
                    // to the HPV record joins the same transaction and gets its own log entry.
                    db.sj_lasc_gja_hpv hpv = dbll.bSjlascgjahpv.GetModel(Czy.yhid, scdj.djid);
                    if (hpv != null)
                    {
                        if (hpv.jc_next.IndexOf("阴道镜") > -1)
                        {
                            ListRz.Add(dbll.bRzsjlascgjahpv.WrieteRzSql(hpv, Czy, "edit", "宫颈细胞检查取消阴道镜检查"));
                            // "X,阴道镜" becomes "X," after the first Replace, then "X" after the
                            // comma trim. A lone "阴道镜" becomes an empty string.
                            hpv.jc_next = hpv.jc_next.Replace("阴道镜", "").Replace(",阴道镜", "").TrimStart(',').TrimEnd(',');
                            List.Add(dbll.bSjlascgjahpv.UpdateSql(hpv));
                        }
                    }
                }
                //收集单位第一次上报
                if (!scdj.lasc_gja_finish && scdj.lasc_gja && _bgjasc)
                {
                    // Same first-submission rule as HPV: only a new record on an active,
                    // unfinished registration adds the cytology tag.
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "宫颈癌宫颈细胞检查数据提交"));
                    scdj.lasc_process = scdj.lasc_process.Replace("[宫颈细胞检查]", "") + "[宫颈细胞检查]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }
        /// <summary>
        /// Applies the request to the staining record, takes the examining unit and examiner from
        /// the request with names looked up, and validates the date and the unit. It mirrors
        /// cytology in clearing the HPV colposcopy step on a "否" answer.
        /// </summary>
        private string gjaRsgcSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _bgjasc)
        {
            _bgjasc = false;
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_rsgc rsgc = dbll.bSjlascgjarsgc.GetModel(Czy.yhid, scdj.djid);
            if (rsgc == null)
            {
                rsgc = new db.sj_lasc_gja_rsgc();
                rsgc.yhid = Czy.yhid;
                rsgc.djid = scdj.djid;
                rsgc.dwid = Czy.dwid;
                rsgc.zt = 0;
                _bgjasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascgjarsgc.WrieteRzSql(rsgc, Czy, "edit", "染色观察数据更新"));
            }
            rsgc.via = requst["via"] == null ? rsgc.via : Convert.ToString(requst["via"]);
            rsgc.via_1 = requst["via_1"] == null ? rsgc.via_1 : Convert.ToString(requst["via_1"]);
            rsgc.via_2 = requst["via_2"] == null ? rsgc.via_2 : Convert.ToString(requst["via_2"]);
            rsgc.via_3 = requst["via_3"] == null ? rsgc.via_3 : Convert.ToString(requst["via_3"]);
            rsgc.via_4 = requst["via_4"] == null ? rsgc.via_4 : Convert.ToString(requst["via_4"]);
            rsgc.vili = requst["vili"] == null ? rsgc.vili : Convert.ToString(requst["vili"]);
            rsgc.vili_1 = requst["vili_1"] == null ? rsgc.vili_1 : Convert.ToString(requst["vili_1"]);
            rsgc.vili_2 = requst["vili_2"] == null ? rsgc.vili_2 : Convert.ToString(requst["vili_2"]);
            rsgc.vili_3 = requst["vili_3"] == null ? rsgc.vili_3 : Convert.ToString(requst["vili_3"]);
            rsgc.vili_4 = requst["vili_4"] == null ? rsgc.vili_4 : Convert.ToString(requst["vili_4"]);
            rsgc.ydj = requst["ydj"] == null ? rsgc.ydj : Convert.ToString(requst["ydj"]);
            rsgc.jcrq = (requst["jcrq"] == null || string.IsNullOrEmpty(requst["jcrq"])) ? rsgc.jcrq : JString.GMTToLocal(requst["jcrq"]);
            rsgc.jcrid = requst["jcrid"] == null ? rsgc.jcrid : Convert.ToString(requst["jcrid"]);
            db.StaffCode jcr = dbll.StaffCodeService.GetModel(Czy.yhid, rsgc.jcrid);
            if (jcr != null)
            {
                rsgc.jcr = jcr.xm;
            }
            // The posted jcdwid replaces the stored unit before the unit check, so a new record
            // saved without jcdwid has an empty unit and is refused.
            rsgc.jcdwid = requst["jcdwid"] == null ? rsgc.jcdwid : Convert.ToString(requst["jcdwid"]);
            db.UnitCode jcdw = dbll.bDmxtgldwdm.GetModel(Czy.yhid, rsgc.jcdwid);
            if (jcdw != null)
            {
                rsgc.jcdwmc = jcdw.mc;
            }
            rsgc.last_modified = DateTime.Now;
            //保存数据库，以及个人筛查档案上报
            if (DateTime.Compare(rsgc.jcrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (rsgc.jcdwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能提交";
            }
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_bgjasc)
                {
                    List.Add(dbll.bSjlascgjarsgc.AddSql(rsgc));
                    ListRz.Add(dbll.bRzsjlascgjarsgc.WrieteRzSql(rsgc, Czy, "add", "染色观察数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascgjarsgc.UpdateSql(rsgc));
                }
                //收集HPV检查数据阴道镜转变
                if (rsgc.ydj == "否")
                {
                    // Same HPV follow-up as cytology: the HPV next step loses "阴道镜" within the
                    // same transaction, logged as a staining-triggered cancel.
                    db.sj_lasc_gja_hpv hpv = dbll.bSjlascgjahpv.GetModel(Czy.yhid, scdj.djid);
                    if (hpv != null)
                    {
                        if (hpv.jc_next.IndexOf("阴道镜") > -1)
                        {
                            ListRz.Add(dbll.bRzsjlascgjahpv.WrieteRzSql(hpv, Czy, "edit", "染色观察取消阴道镜检查"));
                            hpv.jc_next = hpv.jc_next.Replace("阴道镜", "").Replace(",阴道镜", "").TrimStart(',').TrimEnd(',');
                            List.Add(dbll.bSjlascgjahpv.UpdateSql(hpv));
                        }
                    }
                }
                //收集单位第一次上报
                if (!scdj.lasc_gja_finish && scdj.lasc_gja && _bgjasc)
                {
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "染色观察检查数据提交"));
                    scdj.lasc_process = scdj.lasc_process.Replace("[染色观察]", "") + "[染色观察]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }
        /// <summary>
        /// Applies the request to the colposcopy record; its unit field is jcyyid, set once from
        /// the operator when the record is created and never taken from the request. Date and unit
        /// checks follow the same order as the other kinds.
        /// </summary>
        private string gjaYdjSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _bgjasc)
        {
            _bgjasc = false;
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_ydj ydj = dbll.bSjlascgjaydj.GetModel(Czy.yhid, scdj.djid);
            if (ydj == null)
            {
                ydj = new db.sj_lasc_gja_ydj();
                ydj.yhid = Czy.yhid;
                ydj.djid = scdj.djid;
                ydj.dwid = Czy.dwid;
                ydj.zt = 0;
                ydj.jcyymc = Czy.dwmc;
                ydj.jcyyid = Czy.dwid;
                _bgjasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascgjaydj.WrieteRzSql(ydj, Czy, "edit", "染色观察数据更新"));
            }
            ydj.jsjc = requst["jsjc"] == null ? ydj.jsjc : Convert.ToString(requst["jsjc"]);
            ydj.jjjc_yy = requst["jjjc_yy"] == null ? ydj.jjjc_yy : Convert.ToString(requst["jjjc_yy"]);
            ydj.jjjc_yy_sm = requst["jjjc_yy_sm"] == null ? ydj.jjjc_yy_sm : Convert.ToString(requst["jjjc_yy_sm"]);
            ydj.jcjg = requst["jcjg"] == null ? ydj.jcjg : Convert.ToString(requst["jcjg"]);
            ydj.zdjg = requst["zdjg"] == null ? ydj.zdjg : Convert.ToString(requst["zdjg"]);
            ydj.zdjg_sm = requst["zdjg_sm"] == null ? ydj.zdjg_sm : Convert.ToString(requst["zdjg_sm"]);
            ydj.zzbl = requst["zzbl"] == null ? ydj.zzbl : Convert.ToString(requst["zzbl"]);
            ydj.bz = requst["bz"] == null ? ydj.bz : Convert.ToString(requst["bz"]);
            ydj.jcrq = (requst["jcrq"] == null || string.IsNullOrEmpty(requst["jcrq"])) ? ydj.jcrq : JString.GMTToLocal(requst["jcrq"]);
            ydj.jcrid = requst["jcrid"] == null ? ydj.jcrid : Convert.ToString(requst["jcrid"]);
            db.StaffCode jcr = dbll.StaffCodeService.GetModel(Czy.yhid, ydj.jcrid);
            if (jcr != null)
            {
                ydj.jcr = jcr.xm;
            }
            ydj.last_modified = DateTime.Now;
            //保存数据库，以及个人筛查档案上报
            if (DateTime.Compare(ydj.jcrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (ydj.jcyyid != Czy.dwid)
            {
                // The unit check uses jcyyid, which for new records equals the operator's unit, so
                // only existing records from another unit are refused.
                strMsg = "非本单位数据不能提交";
            }
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_bgjasc)
                {
                    List.Add(dbll.bSjlascgjaydj.AddSql(ydj));
                    ListRz.Add(dbll.bRzsjlascgjaydj.WrieteRzSql(ydj, Czy, "add", "阴道镜检查数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascgjaydj.UpdateSql(ydj));
                }
                //收集单位第一次上报
                if (!scdj.lasc_gja_finish && scdj.lasc_gja && _bgjasc)
                {
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "阴道镜检查数据提交"));
                    scdj.lasc_process = scdj.lasc_process.Replace("[阴道镜检查]", "") + "[阴道镜检查]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }
        /// <summary>
        /// Applies the request to the pathology record, with the diagnosing unit and diagnosing
        /// person looked up for their names. It validates against the record's own dwid and
        /// registers a posted "病理" specimen number.
        /// </summary>
        private string gjaBlzdSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _bgjasc)
        {
            _bgjasc = false;
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_blzd blzd = dbll.bSjlascgjablzd.GetModel(Czy.yhid, scdj.djid);
            if (blzd == null)
            {
                blzd = new db.sj_lasc_gja_blzd();
                blzd.yhid = Czy.yhid;
                blzd.djid = scdj.djid;
                blzd.dwid = Czy.dwid;
                blzd.zt = 0;
                _bgjasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascgjablzd.WrieteRzSql(blzd, Czy, "edit", "病理诊断数据更新"));
            }
            blzd.blzd = requst["blzd"] == null ? blzd.blzd : Convert.ToString(requst["blzd"]);
            blzd.blzd_mx = requst["blzd_mx"] == null ? blzd.blzd_mx : Convert.ToString(requst["blzd_mx"]);
            blzd.zdrq = (requst["zdrq"] == null || string.IsNullOrEmpty(requst["zdrq"])) ? blzd.zdrq : JString.GMTToLocal(requst["zdrq"]);
            blzd.zdjgid = requst["zdjgid"] == null ? blzd.zdjgid : Convert.ToString(requst["zdjgid"]);
            db.UnitCode zdjg = dbll.bDmxtgldwdm.GetModel(Czy.yhid, blzd.zdjgid);
            if (zdjg != null)
            {
                blzd.zdjgmc = zdjg.mc;
            }
            blzd.zdrid = requst["zdrid"] == null ? blzd.zdrid : Convert.ToString(requst["zdrid"]);
            db.StaffCode zdr = dbll.StaffCodeService.GetModel(Czy.yhid, blzd.zdrid);
            if (zdr != null)
            {
                blzd.zdr = zdr.xm;
            }
            blzd.last_modified = DateTime.Now;
            //保存数据库，以及个人筛查档案上报
            if (DateTime.Compare(blzd.zdrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (blzd.dwid != Czy.dwid)
            {
                // Checks dwid, the unit that created the record, not the posted diagnosing unit
                // zdjgid, so another unit can be named as the diagnosing unit.
                strMsg = "非本单位数据不能提交";
            }
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_bgjasc)
                {
                    List.Add(dbll.bSjlascgjablzd.AddSql(blzd));
                    ListRz.Add(dbll.bRzsjlascgjablzd.WrieteRzSql(blzd, Czy, "add", "组织病理数据新增"));
                }
                else
                {
                    List.Add(dbll.bSjlascgjablzd.UpdateSql(blzd));
                }
                // Registers the posted specimen number under "病理" unless the same number is
                // already recorded for this registration and kind.
                GjaBbbhSave(scdj, "病理", requst["bbbh"], List);
                //收集单位第一次上报
                if (!scdj.lasc_gja_finish && scdj.lasc_gja && _bgjasc)
                {
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "组织病理数据提交"));
                    scdj.lasc_process = scdj.lasc_process.Replace("[组织病理]", "") + "[组织病理]";
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }
        /// <summary>
        /// Applies the request to the final-diagnosis record and, on an active unfinished
        /// registration, closes the screening. If the other screening part is finished or not in
        /// use, it marks the whole registration done and sends a notification.
        /// </summary>
        private string gjaZdjlSave(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz, out bool _bgjasc)
        {
            _bgjasc = false;
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_zdjl zdjl = dbll.CervicalDiagnosisService.GetModel(Czy.yhid, scdj.djid);
            if (zdjl == null)
            {
                zdjl = new db.sj_lasc_gja_zdjl();
                zdjl.yhid = Czy.yhid;
                zdjl.djid = scdj.djid;
                zdjl.dwid = Czy.dwid;
                zdjl.zt = 0;
                _bgjasc = true;
            }
            else
            {
                ListRz.Add(dbll.bRzsjlascgjazdjl.WrieteRzSql(zdjl, Czy, "edit", "最终诊断数据更新"));
            }
            zdjl.zdjl = requst["zdjl"] == null ? zdjl.zdjl : Convert.ToString(requst["zdjl"]);
            zdjl.zdjl_zl = requst["zdjl_zl"] == null ? zdjl.zdjl_zl : Convert.ToString(requst["zdjl_zl"]);
            zdjl.zdjl_jb = requst["zdjl_jb"] == null ? zdjl.zdjl_jb : Convert.ToString(requst["zdjl_jb"]);
            zdjl.zdrq = (requst["zdrq"] == null || string.IsNullOrEmpty(requst["zdrq"])) ? zdjl.zdrq : JString.GMTToLocal(requst["zdrq"]);
            zdjl.zdjgid = requst["zdjgid"] == null ? zdjl.zdjgid : Convert.ToString(requst["zdjgid"]);
            db.UnitCode zdjg = dbll.bDmxtgldwdm.GetModel(Czy.yhid, zdjl.zdjgid);
            if (zdjg != null)
            {
                zdjl.zdjgmc = zdjg.mc;
            }
            zdjl.zdrid = requst["zdrid"] == null ? zdjl.zdrid : Convert.ToString(requst["zdrid"]);
            db.StaffCode zdr = dbll.StaffCodeService.GetModel(Czy.yhid, zdjl.zdrid);
            if (zdr != null)
            {
                zdjl.zdr = zdr.xm;
            }
            zdjl.last_modified = DateTime.Now;
            //保存数据库，以及个人筛查档案上报
            if (DateTime.Compare(zdjl.zdrq, DateTime.Now) > 0)
            {
                strMsg = "检查日期不能大于当前日期";
            }
            else if (zdjl.dwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能提交";
            }
            if (string.IsNullOrEmpty(strMsg))
            {
                if (_bgjasc)
                {
                    List.Add(dbll.CervicalDiagnosisService.AddSql(zdjl));
                    ListRz.Add(dbll.bRzsjlascgjazdjl.WrieteRzSql(zdjl, Czy, "add", "最终诊断数据新增"));
                }
                else
                {
                    List.Add(dbll.CervicalDiagnosisService.UpdateSql(zdjl));
                }
                //收集单位第一次上报
                if (!scdj.lasc_gja_finish && scdj.lasc_gja)
                {
                    // This runs on every save of an unfinished, active registration, not only on
                    // the first, and it sets lasc_gja_finish. From then on gjaSave locks the kind
                    // once the edit window passes.
                    ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "最终诊断数数据提交"));
                    scdj.lasc_gja_finish = true;
                    // Whole completion needs the other part finished or not started. lasc_rxa
                    // false gives true; lasc_rxa true with lasc_rxa_finish false gives false, so
                    // only the screening tag is added.
                    if ((scdj.lasc_rxa_finish && scdj.lasc_rxa) || !scdj.lasc_rxa)
                    {
                        scdj.lasc = true;
                        // On full completion lasc_process is replaced outright with both
                        // completion tags, dropping any step tags gathered earlier.
                        scdj.lasc_process = "[乳腺癌筛查完毕][宫颈癌筛查完毕]";
                        // The notification goes out while the SQL batch is still being built,
                        // before gjaSave runs the transaction.
                        AppOpenIFS.OpenIFS.lascMessageSend(scdj);
                    }
                    else
                    {
                        scdj.lasc_process = scdj.lasc_process.Replace("[宫颈癌筛查完毕]", "") + "[宫颈癌筛查完毕]";
                    }

                    // The registration update joins the same list, so the diagnosis row and the
                    // finish flags commit or fail together.
                    List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                }
            }
            return strMsg;
        }

        #endregion

        #endregion

        #region   delete

        /// <summary>
        /// 删除部分数据
        /// </summary>
        /// <returns></returns>
        public string gjaDelete()
        {
            try
            {
                // Same flow as gjaSave but under the "delete" right; the same edit-window lock
                // decides whether deletion is allowed.
                if (dbll.bLoginCzy.AppCheckOperator(Czy, "sj_lasc_gja", "delete", ref strCode, ref strMsg))
                {
                    db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                    if (scdj != null)
                    {
                        string mtype = requst["type"];
                        DateTime fDateTime = scdj.lasc_rq == DefaultValue.DefaultValueForNullDate ? DateTime.Now : scdj.lasc_rq;
                        // Identical lock to saving: finished and past lasc_rq plus _editDay. An
                        // unfinished registration can always be deleted from.
                        if ((DateTime.Compare(DateTime.Now, fDateTime.AddDays(_editDay)) >= 0) && scdj.lasc_gja_finish)
                        {
                            strMsg = "已完结数据不能删除";
                        }
                        else
                        {
                            ArrayList List = new ArrayList();
                            ArrayList ListRz = new ArrayList();
                            switch (mtype)
                            {
                                case "gja_fk":
                                    strMsg = gjaFkjcDelete(scdj, List, ListRz);
                                    break;
                                case "gja_hpv":
                                    strMsg = gjaHpvDelete(scdj, List, ListRz);
                                    break;
                                case "gja_xb":
                                    strMsg = gjaGjxbDelete(scdj, List, ListRz);
                                    break;
                                case "gja_rs":
                                    strMsg = gjaRsgcDelete(scdj, List, ListRz);
                                    break;
                                case "gja_ydj":
                                    strMsg = gjaYdjDelete(scdj, List, ListRz);
                                    break;
                                case "gja_bl":
                                    strMsg = gjaBlzdDelete(scdj, List, ListRz);
                                    break;
                                case "gja_zd":
                                    strMsg = gjaZdjlDelete(scdj, List, ListRz);
                                    break;
                                default:
                                    break;
                            }
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // The soft-delete updates commit in one transaction; the log
                                // entries follow on a background task whose errors go only to
                                // bRzexcption.
                                DbHelper.ExecuteSqlTran(List);
                                strCode = StatusCode._200;
                                strMsg = "数据删除成功";
                                //写入日志信息
                                if (ListRz.Count > 0)
                                {
                                    System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception e)
                                        {
                                            dbll.bRzexcption.WriteExcption("gjaDelete", e, Czy);
                                        }
                                    });
                                    t.Start();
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
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #region[private gjaDelete]
        /// <summary>
        /// Soft-deletes by setting zt=1 and queuing an update, not a SQL delete. Only the examiner
        /// recorded in jcrid may do this.
        /// </summary>
        private string gjaFkjcDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_fkjc fkjc = dbll.bSjlascgjafkjc.GetModel(Czy.yhid, scdj.djid);
            if (fkjc != null)
            {
                // Ownership rule for this kind (and for HPV and colposcopy): the operator's ryid
                // must equal the stored examiner id. Records from the lab write-back carry "-"
                // there, so no operator passes this check for them.
                if (fkjc.jcrid != Czy.ryid)
                {
                    strMsg = "非检查人不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjafkjc.WrieteRzSql(fkjc, Czy, "delete", "妇科检查数据删除"));
                    // zt=1 marks the row deleted; the auto-numbering queries only count zt=0 rows,
                    // so a deleted row's check number is no longer counted.
                    fkjc.zt = 1;
                    fkjc.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascgjafkjc.UpdateSql(fkjc));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }
            return strMsg;
        }
        private string gjaHpvDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_hpv hpv = dbll.bSjlascgjahpv.GetModel(Czy.yhid, scdj.djid);
            if (hpv != null)
            {
                if (hpv.jcrid != Czy.ryid)
                {
                    strMsg = "非检查人不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjahpv.WrieteRzSql(hpv, Czy, "delete", "HPV检查数据删除"));
                    hpv.zt = 1;
                    hpv.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascgjahpv.UpdateSql(hpv));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }
            return strMsg;
        }
        private string gjaGjxbDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_gjxb gjxb = dbll.bSjlascgjagjxb.GetModel(Czy.yhid, scdj.djid);
            if (gjxb != null)
            {
                // Cytology, staining, pathology and final diagnosis check the recording unit
                // (dwid) instead of the examiner.
                if (gjxb.dwid != Czy.dwid)
                {
                    strMsg = "非录入单位不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjagjxb.WrieteRzSql(gjxb, Czy, "delete", "宫颈细胞检查数据删除"));
                    gjxb.zt = 1;
                    gjxb.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascgjagjxb.UpdateSql(gjxb));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }
            return strMsg;
        }
        private string gjaRsgcDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_rsgc rsgc = dbll.bSjlascgjarsgc.GetModel(Czy.yhid, scdj.djid);
            if (rsgc != null)
            {
                if (rsgc.dwid != Czy.dwid)
                {
                    strMsg = "非录入单位不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjarsgc.WrieteRzSql(rsgc, Czy, "delete", "染色观察数据删除"));
                    rsgc.zt = 1;
                    rsgc.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascgjarsgc.UpdateSql(rsgc));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }
            return strMsg;
        }
        private string gjaYdjDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_ydj ydj = dbll.bSjlascgjaydj.GetModel(Czy.yhid, scdj.djid);
            if (ydj != null)
            {
                if (ydj.jcrid != Czy.ryid)
                {
                    strMsg = "非录入人不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjaydj.WrieteRzSql(ydj, Czy, "delete", "染色观察数据删除"));
                    ydj.zt = 1;
                    ydj.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascgjaydj.UpdateSql(ydj));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }
            return strMsg;
        }
        private string gjaBlzdDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_blzd blzd = dbll.bSjlascgjablzd.GetModel(Czy.yhid, scdj.djid);
            if (blzd != null)
            {
                if (blzd.dwid != Czy.dwid)
                {
                    strMsg = "非录入单位不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjablzd.WrieteRzSql(blzd, Czy, "delete", "病理诊断数据删除"));
                    blzd.zt = 1;
                    blzd.last_modified = DateTime.Now;
                    List.Add(dbll.bSjlascgjablzd.UpdateSql(blzd));
                }
            }
            else
            {
                strMsg = "没有需要删除的数据";
            }
            return strMsg;
        }
        private string gjaZdjlDelete(db.sj_lasc_scdj scdj, ArrayList List, ArrayList ListRz)
        {
            string strMsg = string.Empty;
            //1.初始化数据
            db.sj_lasc_gja_zdjl zdjl = dbll.CervicalDiagnosisService.GetModel(Czy.yhid, scdj.djid);
            if (zdjl != null)
            {
                if (zdjl.dwid != Czy.dwid)
                {
                    strMsg = "非录入单位不能删除";
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjazdjl.WrieteRzSql(zdjl, Czy, "delete", "最终诊断数据删除"));
                    zdjl.zt = 1;
                    zdjl.last_modified = DateTime.Now;
                    List.Add(dbll.CervicalDiagnosisService.UpdateSql(zdjl));
                    // Deleting the final diagnosis reopens the screening and clears the overall
                    // done flag, so the finish lock in gjaSave no longer applies.
                    scdj.lasc_gja_finish = false;
                    scdj.lasc = false;
                    // Only the "[宫颈癌筛查完毕]" tag is removed. If saving had replaced lasc_process
                    // with both completion tags, the other tag remains and the earlier step tags
                    // are not restored.
                    scdj.lasc_process = scdj.lasc_process.Replace("[宫颈癌筛查完毕]", "");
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
        #endregion

        #region  标本编号登记

        /// <summary>
        /// 查询标本编号
        /// </summary>
        /// <returns></returns>
        public string LascBbhList()
        {
            // Returns one JSON array of specimen entries, grouped by the specimen kinds listed in
            // a dictionary category. Each stored entry becomes one element, and a kind with none
            // gets a single blank placeholder so the form always shows every kind.
            try
            {
                db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                if (scdj != null)
                {
                    JArray arrRes = new JArray();
                    // The dictionary item names (mc) serve directly as specimen kinds (bblx), in
                    // the dictionary's xh order.
                    List<db.DictionaryItem> sjzdList = dbll.bDmxtglsjzdxm.GetModelFilter(Czy.yhid, " and zdlbid='2120122' order by xh asc");
                    foreach (db.DictionaryItem z in sjzdList)
                    {
                        // Rows come from the view for this registration and kind, oldest first.
                        // The query builds its own random key column, but the JSON below makes a
                        // fresh one anyway.
                        JArray arrJobject = DbHelper.QueryArr("select replace(newid(),'-','') as [key],* from " + DbHelper._FN + ".dbo.vw_lasc_gja_bbjl where djid='" + scdj.djid + "' and bblx='" + z.mc + "' order by last_modified asc");
                        JObject json = new JObject();
                        if (arrJobject.Count > 0)
                        {
                            foreach (JObject item in arrJobject)
                            {
                                json = new JObject();
                                // A fresh 32-hex-digit GUID ("N" format) per element gives the
                                // client a unique key on each load; it is not stored.
                                json.Add("key", Guid.NewGuid().ToString("N"));
                                json.Add("bblx", z.mc);
                                json.Add("bbbh", item["bbbh"] == null ? "" : Convert.ToString(item["bbbh"]));
                                json.Add("bzsm", item["bzsm"] == null ? "" : Convert.ToString(item["bzsm"]));
                                json.Add("ImgagesUrl", item["ImgagesUrl"] == null ? "" : Convert.ToString(item["ImgagesUrl"]));
                                // Same last-dot rule as in the builders: "x.png" gives "png", and
                                // a URL without a dot gives the whole URL.
                                json.Add("imgType", item["ImgagesUrl"] == null ? "" : item["ImgagesUrl"].ToString().Substring(item["ImgagesUrl"].ToString().LastIndexOf('.') + 1));
                                json.Add("GetImages", item["GetImages"] == null ? false : Convert.ToBoolean(item["GetImages"]));
                                arrRes.Add(json);
                            }
                        }
                        else
                        {
                            // The placeholder has empty number, note and URL and GetImages false,
                            // but no imgType key.
                            json = new JObject();
                            json.Add("key", Guid.NewGuid().ToString("N"));
                            json.Add("bblx", z.mc);
                            json.Add("bbbh", "");
                            json.Add("bzsm", "");
                            json.Add("ImgagesUrl", "");
                            json.Add("GetImages", false);
                            arrRes.Add(json);
                        }
                    }
                    _json.Append(JsonConvert.SerializeObject(arrRes));
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                }
                else
                {
                    strMsg = "未找到筛查登记档案信息";
                }
            }
            catch (Exception ex)
            {
                // Unlike gjaInit and gjaSave, the raw exception text is returned without
                // JString.ReplaceAll.
                strMsg = ex.Message.ToString();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        public string LascBbhSave()
        {
            try
            {

                db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, requst["djid"]);
                if (scdj != null)
                {
                    // Expects "data" to hold a JSON array of objects with bblx and bbbh. A missing
                    // key in an element makes ToString throw, and the whole call fails with
                    // nothing saved.
                    JArray arrRes = JArray.Parse(requst["data"]);
                    ArrayList List = new ArrayList();
                    foreach (JObject json in arrRes)
                    {
                        string bblx = json["bblx"].ToString();
                        string bbbh = json["bbbh"].ToString();
                        // Empty numbers are skipped, and numbers already registered for this
                        // registration and kind come back null from GjaBbbhWrite. Only new pairs
                        // are inserted, so repeated posts are harmless.
                        if (!string.IsNullOrEmpty(bbbh))
                        {
                            db.sj_lasc_gja_bbjl model = GjaBbbhWrite(scdj, bblx, bbbh);
                            if (model != null)
                            {
                                List.Add(dbll.bSjlascgjabbjl.AddSql(model));
                                // Here the log entry goes into the same list as the insert, so it
                                // commits in the same transaction instead of on a background task.
                                List.Add(dbll.bRzsjlascgjabbjl.WrieteRzSql(model, Czy, "permit", "标本编号提交"));
                            }
                        }
                    }
                    // Runs even when nothing was added, and still reports "标本登记完成" with a 200
                    // code.
                    DbHelper.ExecuteSqlTran(List);
                    strCode = StatusCode._200;
                    strMsg = "标本登记完成";
                }
                else
                {
                    strMsg = "未找到筛查登记档案信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #region [标本编号登记]
        /// <summary>
        /// Queues an insert into the caller's transaction list for a non-empty, not-yet-registered
        /// specimen number. Used by the HPV, cytology and pathology save helpers.
        /// </summary>
        private void GjaBbbhSave(db.sj_lasc_scdj scdj, string bblx, string bbbh, ArrayList List)
        {
            if (!string.IsNullOrEmpty(bbbh))
            {
                db.sj_lasc_gja_bbjl model = GjaBbbhWrite(scdj, bblx, bbbh);
                if (model != null)
                {
                    List.Add(dbll.bSjlascgjabbjl.AddSql(model));
                }
            }
        }
        private db.sj_lasc_gja_bbjl GjaBbbhWrite(db.sj_lasc_scdj scdj, string bblx, string bbbh)
        {
            // The duplicate check covers registration, kind and number together, so the same
            // number may exist under another kind.
            db.sj_lasc_gja_bbjl model = dbll.bSjlascgjabbjl.GetModel(scdj.yhid, scdj.djid, bblx, bbbh);
            if (model == null)
            {
                model = new db.sj_lasc_gja_bbjl();
                model.yhid = scdj.yhid;
                model.djid = scdj.djid;
                // xtbh gets a new GUID in "N" format as the row's own identifier.
                model.xtbh = Guid.NewGuid().ToString("N");
                model.bblx = bblx;
                model.bbbh = bbbh;
                // The entry is stamped with the registration's unit, not the operator's; the
                // report lookups in gjaGjxbInit and gjaZzblInit filter by a record's dwid.
                model.dwid = scdj.dwid;
                model.zt = 0;
                model.last_modified = DateTime.Now;
            }
            else
            {
                // Returning null tells both callers to add nothing for a number that is already
                // registered.
                model = null;//已登记的标本编号不再新增
            }
            return model;
        }
        private string GjaBbbhLoad(db.sj_lasc_scdj scdj, string bblx)
        {
            string bbbh = string.Empty;
            // Newest entry by last_modified wins, so after several registrations for one kind the
            // form shows the latest number.
            List<db.sj_lasc_gja_bbjl> bbjlList = dbll.bSjlascgjabbjl.GetModelFilter(scdj.yhid, " and djid='" + scdj.djid + "' and bblx='" + bblx + "' order by last_modified desc");
            if (bbjlList.Count > 0)
            {
                bbbh = bbjlList[0].bbbh;
            }
            return bbbh;
        }
        #endregion

        #endregion
        #region   宫颈癌本地妇科检查初始化回写

        /// <summary>
        /// 回写Lis当天妇科
        /// </summary>
        /// <param name="res"></param>
        public static void lascJzjlWriteBack(HttpRequest res)
        {
            // Static entry point that needs no logged-in operator: it builds a minimal context
            // from the request's yhid and dwid, with "interface" as operator id and name.
            db.loginCzy Czy = new db.loginCzy();
            Czy.yhid = res["yhid"];
            Czy.dwid = res["dwid"];
            Czy.czyid = "interface";
            Czy.xm = "interface";
            // The JSON text is read from the request before the task starts, so the background
            // work uses only the captured strings and not the request.
            string jzjlJson = res["jzjlList"];
            System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() =>
                {
                    // Deserialization happens inside the task; a malformed list fails there, after
                    // this method has already returned.
                    List<db.LisResultRecord> jzjlList = JsonConvert.DeserializeObject<List<db.LisResultRecord>>(jzjlJson);
                    if (jzjlList.Count > 0)
                    {
                        LisWriteSave(Czy, jzjlList);
                    }
                });
            // The caller gets control back immediately; nothing waits on or observes the task.
            t.Start();
        }
        #region[private]
        private static void LisWriteSave(db.loginCzy Czy, List<db.LisResultRecord> jzjlList)
        {
            foreach (db.LisResultRecord x in jzjlList)
            {
                // Only records whose dyb is "sj_lasc_scdj" are used, with daid as the registration
                // id. A registration listed twice is processed twice.
                if (x.dyb == "sj_lasc_scdj")
                {
                    db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(Czy.yhid, x.daid);
                    //写入妇科检查
                    if (scdj != null)
                    {
                        ioFkjcSave(Czy, scdj);
                    }
                }
            }
        }
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: a'b
            // becomes a''b. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Fills or updates the gynecological record for one registration from stored-procedure lab
        /// results, applying the same date and unit checks as gjaFkjcSave. It commits its own
        /// transaction and logs in the background. All failures go to bRzexcption instead of a
        /// reply.
        /// </summary>
        private static void ioFkjcSave(db.loginCzy Czy, db.sj_lasc_scdj scdj)
        {
            try
            {
                //1.初始化数据
                ArrayList List = new ArrayList();
                ArrayList ListRz = new ArrayList();
                bool _bgjasc = false;
                string strMsg = string.Empty;
                // Looks up the operator unit's name for stamping a new record; when the unit is
                // unknown, the id itself is used as the name.
                db.UnitCode model = dbll.bDmxtgldwdm.GetModel(scdj.yhid, Czy.dwid);
                db.sj_lasc_gja_fkjc fkjc = dbll.bSjlascgjafkjc.GetModel(scdj.yhid, scdj.djid);
                if (fkjc == null)
                {
                    fkjc = new db.sj_lasc_gja_fkjc();
                    fkjc.yhid = scdj.yhid;
                    fkjc.djid = scdj.djid;
                    // A new record takes the registration's screening unit as its owner (dwid) and
                    // the calling unit as examining unit (jcdwid).
                    fkjc.dwid = scdj.lasc_scdwid;
                    fkjc.zt = 0;
                    fkjc.jcdwid = Czy.dwid;
                    fkjc.jcdwmc = model == null ? Czy.dwid : model.mc;
                    _bgjasc = true;
                }
                else
                {
                    ListRz.Add(dbll.bRzsjlascgjafkjc.WrieteRzSql(fkjc, Czy, "edit", "宫颈癌妇科检查数据更新"));
                }
                // Blank status fields become "正常", but values someone already entered are kept.
                fkjc.wy = string.IsNullOrEmpty(fkjc.wy) ? "正常" : fkjc.wy;
                fkjc.yd = string.IsNullOrEmpty(fkjc.yd) ? "正常" : fkjc.yd;
                fkjc.fmw = string.IsNullOrEmpty(fkjc.fmw) ? "正常" : fkjc.fmw;
                fkjc.zgj = string.IsNullOrEmpty(fkjc.zgj) ? "正常" : fkjc.zgj;
                fkjc.zg = string.IsNullOrEmpty(fkjc.zg) ? "正常" : fkjc.zg;
                fkjc.fj = string.IsNullOrEmpty(fkjc.fj) ? "正常" : fkjc.fj;
                // The procedure returns xmmc/jg rows for this tenant, unit and registration. Each
                // value passes through SqlText because it is built into the EXEC text.
                JArray jg = DbHelper.QueryArr("exec " + DbHelper._FN + ".dbo.proc_lasc_fkjc_lisresult '" + SqlText(Czy.yhid) + "','" + SqlText(Czy.dwid) + "','" + SqlText(scdj.djid) + "'");
                foreach (JObject item in jg)
                {
                    string xmmc = item["xmmc"].ToString();
                    string jgz = item["jg"].ToString();
                    // Names must match exactly here, and the result text is stored as returned,
                    // without the grade and sign mapping that gjaFkjcInit applies.
                    switch (xmmc)
                    {
                        case "清洁度":
                            fkjc.fmw_qjd = jgz;
                            break;
                        case "滴虫":
                            fkjc.fmw_dc = jgz;
                            break;
                        case "假丝酵母菌":
                            fkjc.fmw_jsjmj = jgz;
                            break;
                        case "加德纳菌":
                            fkjc.fmw_jdnj = jgz;
                            break;
                        case "线索细胞":
                            fkjc.fmw_xsxb = jgz;
                            break;
                    }
                }
                fkjc.lczd = string.IsNullOrEmpty(fkjc.lczd) ? "未见异常" : fkjc.lczd;
                // An unset check date takes the registration's screening date; a date already
                // stored stays as it is.
                fkjc.jcrq = fkjc.jcrq == DefaultValue.DefaultValueForNullDate ? scdj.lasc_rq : fkjc.jcrq;
                // Placeholder "-" fills examiner id and name when empty, so these records can
                // never match an operator's ryid in gjaFkjcDelete.
                fkjc.jcrid = string.IsNullOrEmpty(fkjc.jcrid) ? "-" : fkjc.jcrid;
                fkjc.jcr = string.IsNullOrEmpty(fkjc.jcr) ? "-" : fkjc.jcr;
                fkjc.last_modified = DateTime.Now;
                //保存数据库，以及个人筛查档案上报
                if (DateTime.Compare(fkjc.jcrq, DateTime.Now) > 0)
                {
                    strMsg = "检查日期不能大于当前日期";
                }
                else if (fkjc.jcdwid != Czy.dwid)
                {
                    // An existing record examined by another unit fails here. The message is not
                    // returned anywhere, so the call simply ends without writing.
                    strMsg = "非本单位数据不能提交";
                }
                if (string.IsNullOrEmpty(strMsg))
                {
                    if (_bgjasc)
                    {
                        List.Add(dbll.bSjlascgjafkjc.AddSql(fkjc));
                        ListRz.Add(dbll.bRzsjlascgjafkjc.WrieteRzSql(fkjc, Czy, "add", "妇科检查数据新增"));
                    }
                    else
                    {
                        List.Add(dbll.bSjlascgjafkjc.UpdateSql(fkjc));
                    }
                    //收集单位第一次上报
                    if (scdj.lasc_gja)
                    {
                        // Same registration update as gjaFkjcSave: the screening date follows the
                        // check date while unfinished, the unit is filled once, and the "[妇科检查]"
                        // tag moves to the end.
                        ListRz.Add(dbll.bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "宫颈癌妇科检查数据提交"));
                        if (!scdj.lasc_gja_finish)
                        {
                            scdj.lasc_gja = true;
                            if (scdj.lasc_rq != fkjc.jcrq)
                            {
                                scdj.lasc_rq = fkjc.jcrq;
                            }
                            if (string.IsNullOrEmpty(scdj.lasc_scdwid))
                            {
                                scdj.lasc_scdwid = fkjc.jcdwid;
                                scdj.lasc_scdwmc = fkjc.jcdwmc;
                            }
                        }
                        scdj.lasc_process = scdj.lasc_process.Replace("[妇科检查]", "") + "[妇科检查]";
                        List.Add(dbll.ScreeningRegistrationService.UpdateSql(scdj));
                    }
                    // Unlike the instance methods, this path runs the transaction itself, since no
                    // caller collects the list.
                    DbHelper.ExecuteSqlTran(List);
                    //写入日志信息
                    if (ListRz.Count > 0)
                    {
                        System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception e)
                            {
                                dbll.bRzexcption.WriteExcption("ioFkjcSave", e, Czy);
                            }
                        });
                        t.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including in the stored procedure or the transaction, is recorded
                // through bRzexcption under "ioFkjcSave"; nothing is rethrown.
                dbll.bRzexcption.WriteExcption("ioFkjcSave", ex, Czy);
            }
        }

        #endregion
        #endregion
    }
}
