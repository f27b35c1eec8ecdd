/*
 * Collects warning signals from the T_FOREWARNSIGNAL table, from the Macao meteorological
 * service's XML feeds and from a JSON product at a URL the caller gives. GetTyphoonWarning turns
 * Zhuhai typhoon rows within one typhoon track into a time-ordered ON/OFF sequence, or returns
 * null when the strongest signal does not fit the track. The web methods share MyCacheManager:
 * text and parsed lists are kept for minutes, and expiry callbacks run the fetch again to refill
 * them. GetDalsarexSignalWarning reads through GetDalsarexProduct, so two cache layers stack.
 */
using DAL;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BELMEREL.DATATABLE;
using BELMEREL.Model;

namespace BELMEREL.Typhoon
{

    /// <summary>
    /// 台风预警报
    /// </summary>
    public class TyphoonWarning
    {
        /// <summary>
        /// Returns the signals oldest first, each with an added OFF row at its end time; it returns
        /// null rather than a list when several typhoons overlap the strongest signal and the track
        /// point near it is too far away.
        /// </summary>
        public static List<T_FOREWARNSIGNAL> GetTyphoonWarning(Int32 source, Int32 tcidx)
        {
            var winfotrack = BELMEREL.TyphoonActual.GetTyphoonRouteInfo(source, tcidx);
            // The track needs at least one point: the first ISSUEDATE opens the window and the
            // last plus 3 hours closes it, so points from 00:00 to 18:00 give a window of 00:00 to
            // 21:00.
            var starttime = winfotrack[0].ISSUEDATE;
            var endtime = winfotrack[winfotrack.Count - 1].ISSUEDATE.AddHours(3);//台风预报的最后一个点时间

            List<T_FOREWARNSIGNAL> ls = T_FOREWARNSIGNAL.Tunnel.getList(
                " WARNTYPE='typhoon' AND STNAME=:STNAME AND DDATETIME>=:STARTTIME AND DDATETIME<=:ENDTIME",
                "*",
                new Oracle.ManagedDataAccess.Client.OracleParameter[]{new Oracle.ManagedDataAccess.Client.OracleParameter(":STNAME","珠海"),
                    new Oracle.ManagedDataAccess.Client.OracleParameter(":STARTTIME",Oracle.ManagedDataAccess.Client.OracleDbType.Date,starttime,System.Data.ParameterDirection.Input),
                    new Oracle.ManagedDataAccess.Client.OracleParameter(":ENDTIME",Oracle.ManagedDataAccess.Client.OracleDbType.Date,endtime,System.Data.ParameterDirection.Input)}, "DDATETIME");

            // OFF copies are collected separately because adding to ls while ForEach walks it
            // would throw.
            var temp = new List<T_FOREWARNSIGNAL>();
            //追加一条关闭数据，以便显示时分割点
            ls.ForEach(t =>
            {
                // A signal whose end time is after its issue time gets an extra OFF copy stamped at
                // ENDTIME, and the original is marked ON.
                if (t.ENDTIME != null && t.ENDTIME > t.DDATETIME)
                {
                    // A JSON round trip gives an independent copy, so changing its time and state
                    // leaves the row in ls as it was; rows without a later ENDTIME keep the
                    // table's WARNSTATE.
                    var c = Newtonsoft.Json.JsonConvert.DeserializeObject<T_FOREWARNSIGNAL>(Newtonsoft.Json.JsonConvert.SerializeObject(t));
                    c.DDATETIME = c.ENDTIME.Value;
                    c.WARNSTATE = "OFF";
                    temp.Add(c);
                    t.WARNSTATE = "ON";
                }

            });
            ls.AddRange(temp);

            ls = ls.OrderBy(t => t.DDATETIME).ToList();


            //删除未上码头一级预警前的所有预警
            for (int t = 0; t < ls.Count - 1; t++)
            {
                var item = ls[t];
                if (item.WARNSTATE == "ON")
                {
                    // An ON level-1 signal that is not first and is followed by a higher level
                    // trims the front of the list: at t = 3, RemoveRange(0, 2) drops indexes 0 and
                    // 1, leaving the old index 2 first and the level-1 signal second.
                    if (item.WARNLEVEL == 1 && t > 0 && ls[t + 1].WARNLEVEL > item.WARNLEVEL)
                    {
                        ls.RemoveRange(0, t - 1);
                    }
                }
            }

            //WARNLEVEL0无预警信号，WARNSTATE为OFF时无信号
            if (ls.Count > 0 && ls[0].WARNSTATE == "OFF")
                ls.RemoveAt(0);

            // 珠海预警和台风实况时差无法确定，当存在一个台风名存在两个实况开始时间和结束时间之间时，会造成误差较大
            //     2021-8-19 添加，根据最高预警点时间在台风实况时间内，且距离珠江口较近
            if (ls.Count > 0)
            {
                // OrderByDescending is stable, so among rows sharing the top level the earliest
                // one is used.
                var maxLevel = ls.OrderByDescending(t => t.WARNLEVEL).First();
                // Typhoons of that year are counted when StartTime is before and EndTime at or
                // after the signal; with one or none the list is returned unchanged.
                var tyList = BELMEREL.TyphoonQuery.GetTyphoonBasicInfo(source, maxLevel.DDATETIME.Year);
                var cnt = tyList.Where(ty => ty.StartTime < maxLevel.DDATETIME && maxLevel.DDATETIME <= ty.EndTime).Count();
                if (cnt > 1)
                {
                    var track = winfotrack.Where(t => Math.Abs((t.ISSUEDATE - maxLevel.DDATETIME).TotalMinutes) < 100).FirstOrDefault();
                    if (track != null)
                    {
                        var dis = DAL.Geometry.GetDistance(113.567, 22.275, track.LONGITUDE, track.LATITUDE) / 1000;
                        // The distance from lon 113.567, lat 22.275 to the first track point
                        // within 100 minutes is divided by 1000 and compared: level 2 at 1200
                        // gives null, level 3 at 700 keeps the list.
                        if ((maxLevel.WARNLEVEL == 1 && dis > 1400) || (maxLevel.WARNLEVEL == 2 && dis > 1000) || (maxLevel.WARNLEVEL >= 3 && dis > 800))
                        {
                            return null; //当实况和预警时间不接近时返回空白
                        }
                    }
                }
            }

            return ls;
        }

        /// <summary>
        /// Returns the newest Zhuhai typhoon signal with DDATETIME after three days before
        /// dddatetime and up to dddatetime itself, or null when there is none; :tendays holds that
        /// three-day start.
        /// </summary>
        public static T_FOREWARNSIGNAL GetLastTyphoonWarning(DateTime dddatetime)
        {
            //2023-06-21 返回最近三天内最新的台风警报

            var ls = new List<T_FOREWARNSIGNAL>();
            var td = new Oracle.ManagedDataAccess.Client.OracleParameter[]{
                new Oracle.ManagedDataAccess.Client.OracleParameter(":dddatetime",Oracle.ManagedDataAccess.Client.OracleDbType.Date,dddatetime,System.Data.ParameterDirection.Input),
                new Oracle.ManagedDataAccess.Client.OracleParameter(":tendays",Oracle.ManagedDataAccess.Client.OracleDbType.Date,dddatetime.AddDays(-3),System.Data.ParameterDirection.Input)
            };
            var warns = T_FOREWARNSIGNAL.Tunnel.getList("DDATETIME<=:dddatetime AND DDATETIME>:tendays AND STNAME='珠海' AND WARNTYPE='typhoon'", "*", td);
            if (warns.Count > 0)
                return warns.OrderByDescending(t => t.DDATETIME).First();
            else
                return null;
        }

        /// <summary>
        /// Lists each distinct CITY in database order; a NULL city becomes an empty string through
        /// DBNull's ToString.
        /// </summary>
        public static List<string> GetTYWarningCitys()
        {
            using (var reader = OracleHelper.ExecuteReader("select distinct(city) from t_forewarnsignal", T_FOREWARNSIGNAL.Tunnel.connString))
            {
                var ls = new List<string>();
                while (reader.Read())
                    ls.Add(reader[0].ToString());
                return ls;
            }
        }
        
        public static List<T_FOREWARNSIGNAL> GetTYWarningList(string cityName)
        {
            return T_FOREWARNSIGNAL.Tunnel.getList("CITY=:CITY",
                "DDATETIME,ENDTIME,STNAME,WARNLEVEL,WARNSTATE",
                new Oracle.ManagedDataAccess.Client.OracleParameter[]{
                    new Oracle.ManagedDataAccess.Client.OracleParameter(":CITY",cityName)
                },
                "DDATETIME DESC", 0, 0, null, true
                );
        }




        /// <summary>
        /// 澳门气象台 天气警报。台风在湾口时可以获得信息
        /// 
        /// 相关数据：http://www.smg.gov.mo/sc/weather/weatherInfo.aspx
        /// 请求地址：
        ///        https://xml.smg.gov.mo/c_typhoon.xml
        ///        https://xml.smg.gov.mo/c_thunderstorm.xml
        /// </summary>
        /// <param name="wname">typhoon 台风  thunderstorm</param>
        /// <returns></returns>
        static WeatherSignal getMacaoWarning(string wname,Encoding encoding)
        {
            // Five feed names are recognised; any other wname, including null, leaves typeName
            // null, and the method returns null without downloading.
            var typeName = wname == "typhoon" ? "台风" : wname == "rainstorm" ? "暴雨" : wname== "stormsurge" ? "風暴潮": wname== "thunderstorm" ? "雷暴" : wname == "monsoon" ? "季候風黑球" : null;
            if (typeName != null)
            {
                // This sets TLS 1.2 on the process-wide ServicePointManager, so every later
                // connection in the process is affected.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                var wc = new System.Net.WebClient() { Encoding  = encoding};
                // The feed's base address comes from the smgSignalBaseUrl setting when it is set.
                var xml = wc.DownloadString((System.Configuration.ConfigurationManager.AppSettings["smgSignalBaseUrl"] ?? "https://xml.smg.gov.mo/") + "c_" + wname + ".xml");

                var reg = System.Text.RegularExpressions.Regex.Match(xml, "<IconURL>([^<]*)</IconURL>");
                if (reg.Success)
                {
                    // A missing or empty IconURL yields null, so only feeds with an icon produce a
                    // signal.
                    if (!String.IsNullOrEmpty(reg.Groups[1].Value))
                    {
                        var reg2 = System.Text.RegularExpressions.Regex.Match(xml, "<IssuedAt>([^<]*)</IssuedAt>");
                        var reg3 = System.Text.RegularExpressions.Regex.Match(xml, "<Description>([^<]*)</Description>");

                        // If IssuedAt is missing, its group is empty and DateTime.Parse throws; a
                        // missing Description gives an empty MESSAGE.
                        return new WeatherSignal()
                        {
                            WARNTYPE = typeName,
                            ISSUEDATE = DateTime.Parse(reg2.Groups[1].Value),
                            ISSUETYPE = 7,
                            MESSAGE = reg3.Groups[1].Value,
                            PICURL = reg.Groups[1].Value,
                            SIGNTYPE = "末知"
                        };
                    }
                    else
                        return null;
                }
                else
                    return null;
            }

            return null;
        }

        /// <summary>
        /// 获取澳门气象台的预警信号
        /// </summary>
        /// <returns></returns>
        public static List<WeatherSignal> GetSMGSignal()
        {
            var ls = DAL.MyCacheManager.Get("GetSMGSignal") as List<WeatherSignal>;
            if (ls == null)
            {
                var typhoon = getMacaoWarning("typhoon", Encoding.UTF8);
                WeatherSignal stormsurge = null;
                var thunderstorm = getMacaoWarning("thunderstorm", Encoding.UTF8);
                var monsoon = getMacaoWarning("monsoon", Encoding.UTF8);
                var rainstorm= getMacaoWarning("rainstorm", Encoding.UTF8);

                // The result keeps the order typhoon, thunderstorm, monsoon, rainstorm, minus any
                // null ones; an empty list is still cached.
                ls = new List<WeatherSignal>() { typhoon, stormsurge, thunderstorm, monsoon, rainstorm };
                ls.RemoveAll(t => t == null);
                // On expiry the callback calls GetSMGSignal, which finds no entry, then downloads
                // and caches again, so the list keeps refreshing; if a download throws, nothing is
                // cached.
                DAL.MyCacheManager.Add("GetSMGSignal", ls, DateTime.Now.AddMinutes(10), System.Runtime.Caching.CacheItemPriority.Default, (arguments) =>
                {
                    if (arguments.RemovedReason == System.Runtime.Caching.CacheEntryRemovedReason.Expired)
                        TyphoonWarning.GetSMGSignal();
                });
            }
            return ls;
        }


        /// <summary>
        /// 获取珠海市预警数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="cacheMinutes">如果大于0，则使用缓存，否则不使用</param>
        /// <returns></returns>
        public static string GetDalsarexProduct(string url, int cacheMinutes)
        {
            var key = "GetDalsarexProduct_" + url;
            var msg = MyCacheManager.Get(key) as string;
            if (msg == null)
            {
                var wc = new System.Net.WebClient() { Encoding = Encoding.UTF8 };
                msg = wc.DownloadString(url);
                // With cacheMinutes of 0 or less the text is never stored and each call downloads
                // again; 3 keeps it for three minutes under its URL key.
                if (cacheMinutes > 0)
                    MyCacheManager.Add(key, msg, DateTime.Now.AddMinutes(cacheMinutes));
            }
            return msg;
        }
        /// <summary>
        /// 获取珠海预警，相当于115群预警邮件
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static List<T_FOREWARNSIGNAL> GetDalsarexSignalWarning(string url)
        {
            // The cache key does not contain url, so for ten minutes any url returns the list
            // built from the URL that filled the cache.
            var ls = DAL.MyCacheManager.Get("GetDalsarexSinalWarning") as List<T_FOREWARNSIGNAL>;
            if (ls == null)
            {
                ls = new List<T_FOREWARNSIGNAL>();

                var msg = GetDalsarexProduct(url, 3);

                var json = JObject.Parse(msg);
                // The level is the colour's index plus one: 白色 gives 1 and 红色 gives 5, so 黄色 gives
                // 3; an unknown colour gives IndexOf -1, which makes the level 0.
                var warcolors = new List<string>() { "白色", "蓝色", "黄色", "橙色", "红色" };
                foreach (JObject item in json.GetValue("message"))
                {
                    // WARNSTATE is lower-case "on" here, while GetTyphoonWarning compares against
                    // upper-case "ON".
                    var ws = new T_FOREWARNSIGNAL()
                    {
                        CITY = "珠海",
                        DDATETIME = DateTime.Parse(item.GetValue("sendTime").ToString()),
                        WARNLEVEL = warcolors.IndexOf(item.GetValue("colorLevelName").ToString()) + 1,
                        WARNSTATE = "on",
                        WARNTYPE = item.GetValue("disasterName").ToString(),
                        CONTENT = item.GetValue("modelContent").ToString()
                    };
                    ls.Add(ws);
                }
                MyCacheManager.Add("GetDalsarexSinalWarning", ls, DateTime.Now.AddMinutes(10), System.Runtime.Caching.CacheItemPriority.Default, (crc) =>
                {
                    if (crc.RemovedReason == System.Runtime.Caching.CacheEntryRemovedReason.Expired)
                        GetDalsarexSignalWarning(url);
                });
            }
            return ls;
        }
    }
}
