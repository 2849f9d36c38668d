/*
 * Static helpers used by the handlers and services. They build JSON response envelopes and grid
 * payloads, clean exception messages, parse client date text, cut region codes to prefixes,
 * compute whole-year ages and map Chinese characters to initial letters.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JGeneral
{
    public static class JString
    {
        /// <summary>
        /// 返回结果：{"statusCode":..,"message":..,"data":..}，data 为 JSON 文本，空时为 ""
        /// </summary>
        public static string CallBackCode(string code, string msg, string key, string data)
        {
            // code, msg and key are escaped as JSON strings, but data is inserted raw and must
            // already be valid JSON. For example, code 400, message x, key data and empty data
            // give {"statusCode":"400","message":"x","data":""}.
            return "{\"statusCode\":" + JsonConvert.ToString(code) + ",\"message\":" + JsonConvert.ToString(msg ?? "")
                + "," + JsonConvert.ToString(key) + ":" + (string.IsNullOrEmpty(data) ? "\"\"" : data) + "}";
        }

        /// <summary>
        /// 异常信息去掉换行和引号
        /// </summary>
        public static string ReplaceAll(string text)
        {
            // Each run of line breaks and quote marks becomes one space before trimming, so a
            // multi-line message ends up on one line.
            return text == null ? string.Empty : Regex.Replace(text, "[\r\n\"']+", " ").Trim();
        }

        /// <summary>
        /// 新增记录为 add，已有记录为 edit
        /// </summary>
        public static string boolToCzfs(bool isNew)
        {
            return isNew ? "add" : "edit";
        }

        public static string DataTableToDataGrid(DataTable dt)
        {
            // Json.NET writes a DataTable as an array of row objects, which is reparsed so the
            // rows can be counted.
            return JarrayToDataGrid(JArray.Parse(JsonConvert.SerializeObject(dt)));
        }

        /// <summary>
        /// 表格数据：{"total":行数,"rows":[...]}
        /// </summary>
        public static string JarrayToDataGrid(JArray arr)
        {
            JObject grid = new JObject();
            grid.Add("total", arr.Count);
            grid.Add("rows", arr);
            return grid.ToString(Formatting.None);
        }

        public static string ModelToJson(string key, string value, string extra)
        {
            // Yields one "key":"value" member with a trailing comma, so the caller joins members
            // and must drop the last comma; a null value concatenates as empty.
            return JsonConvert.ToString(key) + ":" + JsonConvert.ToString(value + extra) + ",";
        }

        /// <summary>
        /// 客户端 GMT 日期文本转本地时间，如 "Sun Dec 13 2026 08:00:00 GMT+0800 (中国标准时间)" 或 ISO 文本
        /// </summary>
        public static DateTime GMTToLocal(string text)
        {
            // A trailing parenthesised zone name, if present, is cut off before matching.
            string s = Regex.Replace(text.Trim(), @"\s*\(.*\)$", "");
            Match m = Regex.Match(s, @"^\w{3} (\w{3} \d{1,2} \d{4} \d{1,2}:\d{2}:\d{2}) GMT([+-]\d{2})(\d{2})$");
            if (m.Success)
            {
                // The weekday is dropped and an offset such as GMT+0800 is rebuilt as +08:00 after
                // the month, day, year and time, which is the form zzz parses.
                s = m.Groups[1].Value + " " + m.Groups[2].Value + ":" + m.Groups[3].Value;
                return DateTimeOffset.ParseExact(s, "MMM d yyyy H:mm:ss zzz", CultureInfo.InvariantCulture).LocalDateTime;
            }
            // Other text, such as ISO form, is read as local when it carries no zone, adjusted to
            // UTC and converted back to local; unparseable text throws FormatException.
            return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal).ToLocalTime();
        }

        /// <summary>
        /// 行政区划编码的有效前缀（6 位的省、市编码去掉下级的 0，乡镇 9 位、村 12 位不变）
        /// </summary>
        public static string ShorDqid(string dqid)
        {
            if (string.IsNullOrEmpty(dqid))
            {
                return string.Empty;
            }
            int[] lens = { 2, 4 };
            foreach (int len in lens)
            {
                // Only six-character codes are shortened. 120000 becomes 12 because everything
                // after two characters is zeros; 123400 fails that test but becomes 1234; 123456
                // is returned whole.
                if (dqid.Length == 6 && dqid.Substring(len).Trim('0').Length == 0)
                {
                    return dqid.Substring(0, len);
                }
            }
            return dqid;
        }

        /// <summary>
        /// 按操作员行政级别取辖区编码前缀：2 省 3 市 4 县 5 乡 6 村，其余为全部
        /// </summary>
        public static string GetDqid_xq(int czyjb, string dqid)
        {
            int[] lens = { 0, 0, 2, 4, 6, 9, 12 };
            // czyjb indexes the length table. Level 3 with 123456 gives 1234; levels 0 and 1, or
            // an out-of-range level, give length 0 and so an empty prefix.
            int len = czyjb >= 0 && czyjb < lens.Length ? lens[czyjb] : 0;
            return string.IsNullOrEmpty(dqid) || dqid.Length < len ? (dqid ?? "") : dqid.Substring(0, len);
        }

        /// <summary>
        /// 计算年龄：old 为周岁，jhny 为年龄文本，oldUnit 为单位
        /// </summary>
        public static void GetYzNlYl(string mode, DateTime csrq, DateTime rq, ref string jhny, ref int old, ref string oldUnit)
        {
            // Year difference, minus one if the birthday has not yet come in rq's year: born on
            // the 20th of a month and measured on the 19th of that month 30 years later gives 29.
            old = rq.Year - csrq.Year;
            if (rq.Month < csrq.Month || (rq.Month == csrq.Month && rq.Day < csrq.Day))
            {
                old--;
            }
            oldUnit = "岁";
            jhny = old + oldUnit;
        }

        /// <summary>
        /// 取汉字拼音首字母（GB2312 区位），其他字符原样保留
        /// </summary>
        public static string GetChineseSpell(string text)
        {
            int[] bounds = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
                0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
            const string letters = "ABCDEFGHJKLMNOPQRSTWXYZ";
            Encoding gb = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                // A character that encodes to a single byte, including unmappable ones, gets code
                // 0; that matches no bound, so the character is kept.
                byte[] b = gb.GetBytes(c.ToString());
                int code = b.Length == 2 ? b[0] * 256 + b[1] : 0;
                // The last bound not above the code picks the letter; no match, or an index past
                // the end of letters, keeps the original character.
                int i = Array.FindLastIndex(bounds, x => x <= code);
                sb.Append(i >= 0 && i < letters.Length ? letters[i] : c);
            }
            return sb.ToString();
        }
    }
}
