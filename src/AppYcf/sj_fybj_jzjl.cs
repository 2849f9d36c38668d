/*
 * Finds or prepares the visit record tied to a registration. It looks for a row with zt 0 whose
 * daid and dybid both equal the registration's djid and whose dyb is sj_lasc_scdj, and otherwise
 * builds a new unsaved row; isAdd tells the caller whether to insert or update.
 */
using System;
using System.Collections.Generic;
using System.Web;
using db;
using dbll;
using JDBGeneral;

namespace AppYcf
{
    /// <summary>
    /// 两癌筛查登记的就诊记录
    /// </summary>
    public class sj_fybj_jzjl
    {
        private loginCzy Czy;
        private HttpRequest requst;

        public sj_fybj_jzjl(HttpRequest res, loginCzy czy)
        {
            requst = res;
            Czy = czy;
        }

        /// <summary>
        /// 取登记的就诊记录，没有时新建（isAdd 为 true，由调用方写入）
        /// </summary>
        public LisResultRecord jzjlSaveByLasc(sj_lasc_scdj scdj, string ys, string ysid, ref bool isAdd)
        {
            // The command text stays empty; the CommandInfo only carries the @yhid and @djid
            // values that the where clause passed to Select refers to.
            CommandInfo cmd = new CommandInfo(string.Empty);
            cmd.Parameters.Add("@yhid", scdj.yhid);
            cmd.Parameters.Add("@djid", scdj.djid);
            List<LisResultRecord> list = bSjfybjjzjl.Select(cmd, "yhid=@yhid and zt=0 and daid=@djid and dyb='sj_lasc_scdj' and dybid=@djid");
            if (list.Count > 0)
            {
                isAdd = false;
                // With several matches the first one returned is used, and it comes back
                // unchanged, so ys and ysid only reach new records.
                return list[0];
            }

            LisResultRecord model = new LisResultRecord();
            model.yhid = scdj.yhid;
            model.jzid = JImportData.GetTableid(Czy.dwid);
            model.dwid = Czy.dwid;
            model.grid = scdj.grid;
            model.daid = scdj.djid;
            model.dyb = "sj_lasc_scdj";
            model.dybid = scdj.djid;
            model.jzrq = DateTime.Now;
            model.ys = ys;
            model.ysid = ysid;
            model.ksid = Czy.ksid;
            model.ksmc = Czy.ksmc;
            model.zt = 0;
            model.last_modified = DateTime.Now;
            isAdd = true;
            return model;
        }
    }
}
