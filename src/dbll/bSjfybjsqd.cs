using System;
using db;
using Newtonsoft.Json.Linq;

namespace dbll
{
    /// <summary>
    /// 检验申请单
    /// </summary>
    public class bSjfybjsqd : bBase<sj_fybj_sqd>
    {
        public static JObject SqdInit(loginCzy czy, string sqdlx, string grid, string daid, string dyb, string dybid, DateTime djrq, string mkid, dm_xtgl_fybj_sqd template)
        {
            throw new NotImplementedException();
        }

        public static JObject SqdSave(loginCzy czy, string sqdlx, string grid, string daid, string dyb, string dybid, DateTime djrq, string mkid, dm_xtgl_fybj_sqd template, JArray mxList)
        {
            throw new NotImplementedException();
        }

        public static JObject SqdPrint(loginCzy czy, string sqdlx, string grid, string daid, string dyb, string dybid, DateTime djrq, string mkid, dm_xtgl_fybj_sqd template)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 检验申请单明细
    /// </summary>
    public static class bSjfybjsqdmx
    {
        public static string groupNumberLoad(string yhid, string dwid, string sqdh)
        {
            throw new NotImplementedException();
        }
    }
}
