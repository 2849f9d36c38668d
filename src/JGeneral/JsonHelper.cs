/*
 * Thin wrappers that serialize a JObject or a DataTable to compact JSON text; the overload is
 * chosen by the argument's static type.
 */
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JGeneral
{
    public static class JsonHelper
    {
        public static string SerializeObject(JObject obj)
        {
            return obj.ToString(Formatting.None);
        }

        /// <summary>
        /// 数据表转 JSON 数组文本
        /// </summary>
        public static string SerializeObject(DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }
    }
}
