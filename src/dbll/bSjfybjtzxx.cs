using System;
using System.Collections;
using System.Collections.Generic;
using db;

namespace dbll
{
    /// <summary>
    /// 通知信息
    /// </summary>
    public class bSjfybjtzxx : bBase<sj_fybj_tzxx>
    {
        public static void tzxxSave(loginCzy czy, string type, string dyb, string dybid, string title, string content, List<StaffCode> recipients, ArrayList sqlList, ArrayList logList)
        {
            throw new NotImplementedException();
        }

        public static void Delete(List<sj_fybj_tzxx> list)
        {
            throw new NotImplementedException();
        }
    }
}
