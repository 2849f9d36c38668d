/*
 * Builds a PersonalInfo for the operator's yhid from the current request. When a grid is given and
 * found, it starts from the stored row; otherwise it starts a new row. It then copies request
 * fields onto that row and stamps last_modified. Nothing is written here: the caller saves the
 * returned model, inserting when isAdd comes back true and updating otherwise.
 */
using System;
using System.Web;
using db;
using dbll;
using JDBGeneral;
using JGeneral;

namespace AppYcf
{
    /// <summary>
    /// 个人信息（取自请求字段）
    /// </summary>
    public class sj_fybj_grxx
    {
        /// <summary>
        /// Operator whose yhid scopes the lookup and whose yhid and dwid fill new rows.
        /// </summary>
        private loginCzy Czy;
        /// <summary>
        /// Read through the HttpRequest indexer, which searches query string, form, cookies and
        /// server variables in that order, so any of them can supply a field.
        /// </summary>
        private HttpRequest requst;

        public sj_fybj_grxx(HttpRequest res, loginCzy czy)
        {
            requst = res;
            Czy = czy;
        }

        /// <summary>
        /// 按请求的 grid 取个人信息，没有时新建；isAdd 为 true 时由调用方新增，否则更新
        /// </summary>
        public PersonalInfo grxxSave(ref bool isAdd)
        {
            return grxxSave(requst["grid"], ref isAdd);
        }

        /// <summary>
        /// 按指定的 grid 取个人信息，并以请求字段更新
        /// </summary>
        public PersonalInfo grxxSave(string grid, ref bool isAdd)
        {
            // A null or empty grid skips the lookup, so that case always gets a new row.
            PersonalInfo model = string.IsNullOrEmpty(grid) ? null : PersonalInfoService.GetModel(Czy.yhid, grid);
            isAdd = model == null;
            if (model == null)
            {
                model = new PersonalInfo();
                model.yhid = Czy.yhid;
                // A grid that was supplied but not found is kept as the new row's key; only a
                // missing grid gets a fresh id from GetTableid.
                model.grid = string.IsNullOrEmpty(grid) ? JImportData.GetTableid(Czy.dwid) : grid;
                model.dwid = Czy.dwid;
                model.zt = 0;
            }

            // Date, byte and bool fields change only for non-empty text, since GMTToLocal and
            // Convert throw on empty input. String fields change whenever the key is present, so
            // an empty value clears them while an absent key keeps the old value.
            model.csrq = requst["csrq"] == null || string.IsNullOrEmpty(requst["csrq"]) ? model.csrq : JString.GMTToLocal(requst["csrq"]);
            model.gj = requst["gj"] == null ? model.gj : Convert.ToString(requst["gj"]);
            model.hjfl = requst["hjfl"] == null ? model.hjfl : Convert.ToString(requst["hjfl"]);
            model.hkdz = requst["hkdz"] == null ? model.hkdz : Convert.ToString(requst["hkdz"]);
            model.hkdz_dqid = requst["hkdz_dqid"] == null ? model.hkdz_dqid : Convert.ToString(requst["hkdz_dqid"]);
            model.hyzk = requst["hyzk"] == null ? model.hyzk : Convert.ToString(requst["hyzk"]);
            model.jtzz = requst["jtzz"] == null ? model.jtzz : Convert.ToString(requst["jtzz"]);
            model.jtzz_dqid = requst["jtzz_dqid"] == null ? model.jtzz_dqid : Convert.ToString(requst["jtzz_dqid"]);
            model.lxdh = requst["lxdh"] == null ? model.lxdh : Convert.ToString(requst["lxdh"]);
            model.mz = requst["mz"] == null ? model.mz : Convert.ToString(requst["mz"]);
            model.sfz_hm = requst["sfz_hm"] == null ? model.sfz_hm : Convert.ToString(requst["sfz_hm"]);
            model.sfz_lx = requst["sfz_lx"] == null ? model.sfz_lx : Convert.ToString(requst["sfz_lx"]);
            model.whcd = requst["whcd"] == null ? model.whcd : Convert.ToString(requst["whcd"]);
            model.xm = requst["xm"] == null ? model.xm : Convert.ToString(requst["xm"]);
            // Convert.ToByte throws OverflowException outside 0–255 and FormatException on
            // non-numeric text; either propagates to the caller.
            model.ycs_cc = requst["ycs_cc"] == null || string.IsNullOrEmpty(requst["ycs_cc"]) ? model.ycs_cc : Convert.ToByte(requst["ycs_cc"]);
            model.ycs_yc = requst["ycs_yc"] == null || string.IsNullOrEmpty(requst["ycs_yc"]) ? model.ycs_yc : Convert.ToByte(requst["ycs_yc"]);
            model.yjs_cc = requst["yjs_cc"] == null || string.IsNullOrEmpty(requst["yjs_cc"]) ? model.yjs_cc : Convert.ToByte(requst["yjs_cc"]);
            // Convert.ToBoolean accepts only true or false text, in any letter case; text such as
            // 1 throws FormatException.
            model.yjs_jj = requst["yjs_jj"] == null || string.IsNullOrEmpty(requst["yjs_jj"]) ? model.yjs_jj : Convert.ToBoolean(requst["yjs_jj"]);
            model.yjs_jq = requst["yjs_jq"] == null ? model.yjs_jq : Convert.ToString(requst["yjs_jq"]);
            model.yjs_l = requst["yjs_l"] == null ? model.yjs_l : Convert.ToString(requst["yjs_l"]);
            model.yjs_s = requst["yjs_s"] == null ? model.yjs_s : Convert.ToString(requst["yjs_s"]);
            model.yjs_tj = requst["yjs_tj"] == null ? model.yjs_tj : Convert.ToString(requst["yjs_tj"]);
            model.yjs_xk = requst["yjs_xk"] == null ? model.yjs_xk : Convert.ToString(requst["yjs_xk"]);
            model.yjs_zq = requst["yjs_zq"] == null ? model.yjs_zq : Convert.ToString(requst["yjs_zq"]);
            model.last_modified = DateTime.Now;
            return model;
        }
    }
}
