/*
 * String codes passed to CallBackCode, which writes them as JSON strings.
 */
namespace JGeneral
{
    /// <summary>
    /// 返回状态码
    /// </summary>
    public static class StatusCode
    {
        public const string _200 = "200";
        public const string _400 = "400";
    }
}
