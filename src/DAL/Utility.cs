/*
 * Deserializes a JSON array with Json.NET and reads the current request's client address.
 */
using System.Web;
using Newtonsoft.Json;

namespace DAL
{
    public class Utility
    {
        /// <summary>
        /// JSON数组转为对象数组
        /// </summary>
        public static T[] JsonDeserializeByArrayData<T>(string json)
        {
            return JsonConvert.DeserializeObject<T[]>(json);
        }

        /// <summary>
        /// 当前请求的客户端IP，经代理时取X-Forwarded-For的第一个
        /// </summary>
        public static string GetWebClientIp()
        {
            HttpRequest request = HttpContext.Current.Request;
            string forwarded = request.Headers["X-Forwarded-For"];
            if (!string.IsNullOrEmpty(forwarded))
                return forwarded.Split(',')[0].Trim();
            return request.UserHostAddress;
        }
    }
}
