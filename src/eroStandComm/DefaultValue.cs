/*
 * Holds 0 and DateTime.MinValue, the values that the summary names as empty markers for byte, int
 * and date.
 */
using System;

namespace eroStandComm
{
    /// <summary>
    /// 空值标记：数据库 NULL 读入模型时取这些值，新模型的属性也等于这些值
    /// </summary>
    public static class DefaultValue
    {
        public const byte DefaultValueForByte = 0;
        public const int DefaultValueForInt = 0;
        public static readonly DateTime DefaultValueForNullDate = DateTime.MinValue;
    }
}
