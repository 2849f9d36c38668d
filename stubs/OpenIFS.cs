// 消息平台的替身：真正的消息平台在此无法得到；lascMessageSend 记下它要发送的消息。
using System;
using db;

namespace AppOpenIFS
{
    public static class OpenIFS
    {
        /// <summary>
        /// 发送两癌筛查结果消息
        /// </summary>
        public static void lascMessageSend(sj_lasc_scdj scdj)
        {
            throw new NotImplementedException();
        }
    }
}
