/*
 * Generates string keys from a unit code, the local time to the millisecond, and a four-digit
 * counter.
 */
using System;
using System.Threading;

namespace JDBGeneral
{
    public static class JImportData
    {
        private static int _seq;

        /// <summary>
        /// 生成新的主键：单位编码 + 时间 + 序号
        /// </summary>
        public static string GetTableid(string dwid)
        {
            // Interlocked gives concurrent calls distinct counter values; the modulo keeps four
            // digits, so 9999 is followed by 0000.
            int seq = Interlocked.Increment(ref _seq) % 10000;
            return dwid + DateTime.Now.ToString("yyyyMMddHHmmssfff") + seq.ToString("0000");
        }
    }
}
