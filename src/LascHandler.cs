/*
 * Routes each request by reflection. cls names a class in this assembly under AppLasc, fun names
 * one of its public declared methods, and the handler writes a JSON envelope. Any failure,
 * including a missing class or method, becomes a 400 envelope carrying the cleaned exception
 * message.
 */
using System;
using System.Reflection;
using System.Web;
using JGeneral;

namespace AppLasc
{
    /// <summary>
    /// 请求入口：lasc.ashx?cls=类名&amp;fun=方法名，创建页面类并调用其公开方法，输出返回的 JSON
    /// </summary>
    public class LascHandler : IHttpHandler
    {
        public bool IsReusable
        {
            // No per-request state is kept in fields, so one instance can serve many requests.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/json; charset=utf-8";
            string result;
            try
            {
                Type type = typeof(LascHandler).Assembly.GetType("AppLasc." + context.Request["cls"]);
                // If fun names an overloaded method, GetMethod throws AmbiguousMatchException,
                // which the catch turns into a 400.
                MethodInfo method = type == null ? null : type.GetMethod(context.Request["fun"] ?? "", BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (method == null || type == typeof(LascHandler))
                {
                    result = JString.CallBackCode(StatusCode._400, "没有找到对应的操作", "data", "");
                }
                else if (method.IsStatic)
                {
                    // A static method receives the request as its only argument; its return value
                    // is ignored and a 200 with empty data is written.
                    method.Invoke(null, new object[] { context.Request });
                    result = JString.CallBackCode(StatusCode._200, "", "data", "");
                }
                else
                {
                    // The class needs a two-argument constructor that accepts the request and a
                    // second argument passed as null; the method must take no arguments and return
                    // the JSON string.
                    object page = Activator.CreateInstance(type, context.Request, null);
                    result = (string)method.Invoke(page, null);
                }
            }
            catch (Exception e)
            {
                // Invoke wraps the method's own exception in TargetInvocationException, so the
                // inner exception supplies the message.
                Exception ex = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                result = JString.CallBackCode(StatusCode._400, JString.ReplaceAll(ex.Message), "data", "");
            }
            context.Response.Write(result);
        }
    }
}
