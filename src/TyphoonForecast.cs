/*
 * Serves typhoon forecast data from Oracle: issuer tracks from T_TYFORECAST, ensemble model routes
 * from T_MODELFORECAST, per-grid wind records and score statistics, plus one write path that
 * replaces a published track. Reads go through the table tunnels or OracleHelper, and several
 * results are stored in MyCacheManager under keys built from their arguments, so repeated calls
 * before expiry get the stored object. GetECEPForecast combines GetECEPModelInfo and GetModelRoute
 * into an EcepQueryResult, and GetInitModelForecast picks a model before calling GetModelRoute.
 * PublicTyphoonForcastInfoList checks credentials, shifts and validates the posted points, then
 * deletes and re-inserts them in one transaction.
 */
using DAL;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BELMEREL.DATATABLE;
using BELMEREL.Model;

namespace BELMEREL
{
    public class TyphoonForecast
    {
        /// <summary>
        /// 获取台风预报数据，用于比较显示目前主流预报中心信息
        /// </summary>
        /// <param name="tcidx">台风序列标识符</param>
        /// <param name="IssueDate">预报发布时间</param>
        /// <param name="issueType">预报中心标识符</param>
        /// <returns>预报数据</returns>
        public static SerializableDictionary<string, T_TYFORECAST[]> GetTyphoonForecast(Int32 tcidx, DateTime IssueDate, string[] issueType)
        {
            string issuesStr = "";
            // BABJ is put first when the caller omits it, so it is always queried. Other issuers
            // must be four or five capital letters to be quoted into the IN list; anything else is
            // dropped.
            if (!issueType.Contains("BABJ"))
                issuesStr = "'BABJ'";
            foreach (string issuer in issueType)
            {
                if (Regex.IsMatch(issuer, @"^[A-Z]{4,5}$"))
                {
                    if (issuesStr.Length > 0) issuesStr += ",";
                    issuesStr += "'" + issuer + "'";
                }
            }
            SerializableDictionary<string, T_TYFORECAST[]> forecasts = new SerializableDictionary<string, T_TYFORECAST[]>();
            var sql = new StringBuilder();
            sql.Append("select A.ISSUETYPE,A.ISSUEDATE,A.INTERVALTIME,A.FORECASTDATE,A.LONGITUDE,A.LATITUDE,A.WIND,A.MOVESPEED,A.AIRPRESSURE from " + T_TYFORECAST.Tunnel.TableName + " A");

            // For each issuer, subquery B picks the newest issue at or before IssueDate that is
            // less than 0.8 days (19.2 hours) old, together with the latest forecast date among
            // that issuer's issues in the window. The outer query keeps all points of that newest
            // issue, zero-hour ones included, as long as B's forecast date lies after IssueDate.
            sql.AppendFormat(",(select ISSUETYPE,max(ISSUEDATE) IDATE,max(FORECASTDATE) FDATE from " + T_TYFORECAST.Tunnel.TableName + " where tcidx=:tcidx AND ISSUEDATE<=:IssueDate "
               + "AND INTERVALTIME>0 AND :IssueDate-ISSUEDATE<=0.8 AND issuetype in({0}) group by ISSUETYPE) B", issuesStr);
            sql.Append(" where tcidx=:tcidx AND B.FDATE>:IssueDate AND A.LONGITUDE>0 AND A.ISSUETYPE=B.ISSUETYPE AND A.ISSUEDATE=B.IDATE");
            // This reference position is shared across all issuers. It is set from the first
            // zero-hour point met, in group order, and is not changed afterwards.
            double lon00 = 0.0;
            double lat00 = 0.0;
            // The parameter array mirrors the placeholder order in the SQL: :tcidx and two
            // :IssueDate in the subquery, then :tcidx and :IssueDate in the outer clause.
            List<T_TYFORECAST> forecastsData = T_TYFORECAST.Tunnel.getListBySQL(sql.ToString(), new OracleParameter[] { new OracleParameter(":tcidx", tcidx), new OracleParameter(":IssueDate", OracleDbType.Date, IssueDate, ParameterDirection.Input) ,new OracleParameter(":IssueDate", OracleDbType.Date, IssueDate, ParameterDirection.Input)
                ,new OracleParameter(":tcidx", tcidx) , new OracleParameter(":IssueDate", OracleDbType.Date, IssueDate, ParameterDirection.Input) });
            // An empty query result makes the method return null rather than an empty dictionary.
            if (forecastsData.Count() > 0)
            {
                foreach (var item in forecastsData.GroupBy(f => f.ISSUETYPE))
                {
                    List<T_TYFORECAST> fs = new List<T_TYFORECAST>();
                    foreach (var forecast in item.OrderBy(i => i.INTERVALTIME))
                    {
                        if (forecast.INTERVALTIME == 0 && lon00 == 0)
                        {
                            lon00 = forecast.LONGITUDE;
                            lat00 = forecast.LATITUDE;
                        }
                        // Points are walked by lead time. The first kept point of an issuer must
                        // lie within 20 degrees of the reference, and later points within 20
                        // degrees of the last kept one. Example: after a kept longitude of 120, a
                        // point at 145 is skipped and the next one is compared with 120 again. An
                        // issuer whose points are all skipped still gets an empty array.
                        if (fs.Count == 0)
                        {
                            if ((lon00 > 0 && Math.Abs(lon00 - forecast.LONGITUDE) > 20)
                                || (lat00 > 0 && Math.Abs(lat00 - forecast.LATITUDE) > 20))
                                continue;
                        }
                        else
                        {
                            T_TYFORECAST lastF = fs.Last();
                            if (Math.Abs(forecast.LONGITUDE - lastF.LONGITUDE) > 20
                               || Math.Abs(forecast.LATITUDE - lastF.LATITUDE) > 20)
                                continue;
                        }
                        fs.Add(forecast);
                    }
                    forecasts.Add(item.Key, fs.ToArray());
                }
            }
            else
                forecasts = null;
            return forecasts;
        }
        public static List<T_TYFORECAST> GetHistoryForecast(Int32 tcidx, string issuer, DateTime? minIssuedate)
        {
            // Cached for 15 minutes per issuer, cyclone and minimum issue time.
            string cacheKey = issuer + tcidx + "_" + minIssuedate;
            // A null minIssuedate gives a key ending in "_" and a query without the issue-time
            // limit. An empty list is cached too, since only null triggers a reload.
            List<T_TYFORECAST> cacheData = DAL.MyCacheManager.Get(cacheKey) as List<T_TYFORECAST>;
            if (cacheData == null)
            {
                string where;
                OracleParameter[] parameters;
                if (minIssuedate != null)
                {
                    where = "TCIDX=:tcidx AND LONGITUDE>0 AND ISSUEDATE>:minIssuedate AND ISSUETYPE=:issuer";
                    parameters = new OracleParameter[] { new OracleParameter(":tcidx", tcidx),
                        new OracleParameter(":minIssuedate", OracleDbType.Date, minIssuedate.Value, ParameterDirection.Input), new OracleParameter(":issuer", issuer) };
                }
                else
                {
                    where = "TCIDX=:tcidx AND LONGITUDE>0 AND ISSUETYPE=:issuer";
                    parameters = new OracleParameter[] { new OracleParameter(":tcidx", tcidx),
                         new OracleParameter(":issuer", issuer) };
                }
                // Only points with positive longitude are returned, ordered by ISSUEDATE.
                cacheData = T_TYFORECAST.Tunnel.getList(where, "ISSUETYPE,ISSUEDATE,INTERVALTIME,FORECASTDATE,LONGITUDE,LATITUDE,WIND,MOVESPEED,AIRPRESSURE", parameters, "ISSUEDATE");
                DAL.MyCacheManager.Add(cacheKey, cacheData, DateTime.Now.AddMinutes(15));
            }
            return cacheData;
        }

        /// <summary>
        /// 网格内台风风力查询页面
        /// </summary>
        /// <param name="xIndex"></param>
        /// <param name="yIndex"></param>
        /// <returns></returns>
        public static T_TYFORECAST_GRID GridForecast(int xIndex, int yIndex)
        {
            // One cache entry holds the whole grid column for xIndex. A yIndex missing from it
            // forces the column to be reloaded and re-cached for three hours, and the method
            // returns null if the fresh list lacks it too, so such misses query the database on
            // every call.
            string cacheKey = "GridForecast" + xIndex;
            List<T_TYFORECAST_GRID> cacheData = DAL.MyCacheManager.Get(cacheKey) as List<T_TYFORECAST_GRID>;

            T_TYFORECAST_GRID grid = null;
            if (cacheData != null)
                grid = cacheData.FirstOrDefault(g => g.XINDEX == xIndex && g.YINDEX == yIndex);
            if (grid == null)
            {
                cacheData = T_TYFORECAST_GRID.Tunnel.getList("XINDEX=" + xIndex);
                DAL.MyCacheManager.Add(cacheKey, cacheData, TimeSpan.FromHours(3));
                grid = cacheData.FirstOrDefault(g => g.XINDEX == xIndex && g.YINDEX == yIndex);
            }
            return grid;
        }
        #region 台风ECEP集成预报模式
        /// <summary>
        /// 获取台风对应ECEP预报结束时间
        /// </summary>
        /// <param name="tcidx"></param>
        /// <returns></returns>
        private static Dictionary<string, DateTime> GetECEPModelInfo(int tcidx, DateTime dt)
        {
            Dictionary<string, DateTime> dic = new Dictionary<string, DateTime>();
            // Grouping by MODEL gives one row per model, so Add cannot hit a duplicate key; each
            // entry is that model's newest issue at or before dt.
            string sqlModelInfo = "select MODEL,MAX(ISSUEDATE) from " + T_MODELFORECAST.Tunnel.TableName + " WHERE TCIDX=:TCIDX AND ISSUEDATE<=:DDATE group by MODEL";
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlModelInfo, T_MODELFORECAST.Tunnel.connString, new OracleParameter[]{
                 new OracleParameter(":TCIDX", tcidx),
                 new OracleParameter(":DDATE", OracleDbType.Date,dt, System.Data.ParameterDirection.Input)}))
            {
                while (reader.Read())
                    dic.Add(reader[0].ToString(), (DateTime)reader[1]);
            }
            return dic;
        }
        /// <summary>
        /// 获取预报模式的预报结果
        /// </summary>
        /// <param name="tcidx"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private static SerializableDictionary<string, List<ECEPPoint>> GetModelRoute(int tcidx, string model, DateTime dt)
        {
            SerializableDictionary<string, List<ECEPPoint>> routes = new SerializableDictionary<string, List<ECEPPoint>>();
            // Only the model's newest issue at or before dt is read. Rows are split by ISSUETYPE,
            // and since there is no ORDER BY, each list keeps the order the database returns.
            string sqlQuery = "SELECT ISSUETYPE,INTERVALTIME,ISSUEDATE,WIND,AIRPRESSURE,LONGITUDE,LATITUDE FROM " + T_MODELFORECAST.Tunnel.TableName + " WHERE  TCIDX=:TCIDX AND MODEL=:MODEL AND ISSUEDATE=(SELECT MAX(ISSUEDATE) FROM " + T_MODELFORECAST.Tunnel.TableName + " WHERE TCIDX=:TCIDX AND ISSUEDATE<=:DDATE AND MODEL=:MODEL)";
            DataTable dt1 = OracleHelper.ExecuteDataTable(sqlQuery, T_MODELFORECAST.Tunnel.connString, new OracleParameter[]{
                 new OracleParameter(":TCIDX", tcidx),
                 new OracleParameter(":MODEL", model),
                 new OracleParameter(":DDATE", OracleDbType.Date,dt, System.Data.ParameterDirection.Input)});
            foreach (DataRow row in dt1.Rows)
            {
                // Numeric columns come back as decimal and are unboxed before conversion, so these
                // columns must be non-null numbers.
                ECEPPoint point = new ECEPPoint()
                {
                    TYPE = row[0].ToString(),
                    HOURS = (Int32)(decimal)(row[1]),
                    ISSUE = (DateTime)row[2],
                    WIND = (double)(decimal)row[3],
                    PRES = (Int32)(decimal)row[4],
                    LNG = (double)(decimal)row[5],
                    LAT = (double)(decimal)row[6]
                };
                if (!routes.ContainsKey(point.TYPE)) routes.Add(point.TYPE, new List<ECEPPoint>());
                routes[point.TYPE].Add(point);
            }
            return routes;
        }

        /// <summary>
        /// 获取所有的台风路径预报数据,经纬度已经转换至北京时
        /// </summary>
        /// <param name="tcidx"></param>
        /// <returns></returns>
        public static ECForecatValue[] getAllECForeCast(int tcidx,string issuetype)
        {
            List<T_TYFORECAST> fc = T_TYFORECAST.Tunnel.getList("ISSUETYPE=:ISSUETYPE AND TCIDX=:TCIDX", "*",
                new OracleParameter[] { new OracleParameter(":ISSUETYPE", issuetype), new OracleParameter(":TCIDX", tcidx) }
            ,"ISSUEDATE,INTERVALTIME");

            return fc.ConvertAll(t => new ECForecatValue
            {
                IssueDate_EC = t.ISSUEDATE, ForecastDate = t.FORECASTDATE, WindLevel = t.TCLEVEL,
                EC = new WeatherValue() { Wind = t.WIND, Airpressure = t.AIRPRESSURE },
                MoveSpeed = t.MOVESPEED,
                Lon = t.LONGITUDE,
                Lat = t.LATITUDE,
            }).ToArray();
        }
        /// <summary>
        /// 获取指定台风ECEP预报模式数据
        /// </summary>
        /// <param name="dt">预报发布时间</param>
        /// <param name="tcidx">台风编号</param>
        /// <param name="model">预报模式标识</param>
        /// <returns></returns>
        public static EcepQueryResult GetECEPForecast(int tcidx, DateTime dt, string model)
        {
            // The key keeps dt only to the hour, so calls at 10:05 and 10:50 on the same day
            // share, for 15 minutes, the result computed for whichever dt came first.
            string cacheKey = "GetECEPForecast_" + model + "_" + tcidx + "_" + dt.ToString("yyyyMMddHH");
            EcepQueryResult result = DAL.MyCacheManager.Get(cacheKey) as EcepQueryResult;
            if (result == null)
            {
                result = new EcepQueryResult();
                // ModelInfo lists the newest issue of every model, while the route covers only the
                // requested model.
                result.ModelInfo = GetECEPModelInfo(tcidx, dt);
                result.IssueTypeRoute = GetModelRoute(tcidx, model, dt);
                DAL.MyCacheManager.Add(cacheKey, result, DateTime.Now.AddMinutes(15));
            }
            return result;
        }
        /// <summary>
        /// 获取初始预报模式数据，进入台风预报页面时的默认显示
        /// 1.如果NCEP预报时间小于当前时间一天，则返回NCEP预报数据
        /// 2.如果NCEP预报时间大于于当前时间一天，则返回所有预报模式中预报时间距当前时间最近的一个模式预报
        /// </summary>
        /// <param name="tcidx"></param>
        /// <returns></returns>
        public static SerializableDictionary<string,List<ECEPPoint>> GetInitModelForecast(int tcidx)
        {
            SerializableDictionary<string, List<ECEPPoint>> dic = null;
            Dictionary<string, DateTime> dic1 = new Dictionary<string, DateTime>();
            //先取最近一天的所有预报模式
            using (OracleDataReader reader = OracleHelper.ExecuteReader("select MODEL,MAX(ISSUEDATE) from " + T_MODELFORECAST.Tunnel.TableName + " WHERE TCIDX=" + tcidx + " AND abs(ISSUEDATE-sysdate)<1 " +" group by MODEL", T_MODELFORECAST.Tunnel.connString))
            {
                while (reader.Read())
                    dic1.Add(reader[0].ToString(), (DateTime)reader[1]);
            }
            if (dic1.Count > 0)
            {
                // The key must be exactly "ncep". Otherwise the model with the newest issue wins,
                // and a tie goes to the first one enumerated. The route is then read for the
                // newest issue at or before the application's current time. With no recent model,
                // the method returns null.
                if (dic1.ContainsKey("ncep"))
                    dic = GetModelRoute(tcidx, "ncep", DateTime.Now);
                else
                {
                    DateTime ddt = dic1.Max(t => t.Value);
                    var c = dic1.Where(t => t.Value == ddt).First();
                    dic = GetModelRoute(tcidx, c.Key, DateTime.Now);
                }
            }
            return dic;
        }

        /// <summary>
        /// 获取每个生存期内的ECEP运行结果数据 (暂时不用)
        /// </summary>
        /// <param name="tcidx"></param>
        /// <returns></returns>
        public static List<Dictionary<string, List<ECEPPoint>>> GetECEPForecast(int tcidx)
        {
            return null;
        }
        #endregion
        /// <summary>
        /// 获取上一年级度预报统计数据
        /// </summary>
        /// <param name="issueType"></param>
        /// <returns></returns>
        public static List<T_TYSCORESTAT> GetLastYearTYSCORESTAT(string issueType)
        {
            // The method returns null unless the typhoonCenterOffset setting is exactly "1". The
            // subquery picks the highest YEAR in the table other than the current one, so if a
            // year is missing from the table, an earlier one is used. Rows come ordered by
            // intervaltime.
            if (System.Configuration.ConfigurationManager.AppSettings["typhoonCenterOffset"] == "1")
            {
                 OracleParameter[] op = new OracleParameter[] { new OracleParameter(":tYear", DateTime.Now.Year), new OracleParameter(":ISSUETYPE", issueType) };
                 return T_TYSCORESTAT.Tunnel.getList("YEAR=(select max(year) from t_tyscorestat where year<>:tYear) and ISSUETYPE=:ISSUETYPE", "*", op, "intervaltime");
            }
            else return null;
        }
        public static string PublicTyphoonForcastInfoList(string user, string passwd, string tcno, DateTime issuedate, string forcastJson)
        {
            string ret = "";
            // Only a user listed in T_TYPHOONADMIN may replace the published track.
            if (!TyphoonEditor.CheckIdentify(user, passwd))
                return "用户名或密码不正确";
            T_TYFORECAST[] forecasts = Utility.JsonDeserializeByArrayData<T_TYFORECAST>(forcastJson);
            foreach (T_TYFORECAST f in forecasts)
            {
                // Posted times are shifted forward eight hours before the checks, so issuedate
                // must equal the first point's shifted time: a point posted as 00:00 needs
                // issuedate 08:00.
                f.ISSUEDATE = f.ISSUEDATE.AddHours(8);
                f.FORECASTDATE = f.FORECASTDATE.AddHours(8);
            }
            #region 参数检查
            // Only the first point's TCNO and issue time and the last point's TCIDX are checked;
            // an empty array is refused.
            if (forecasts.Length > 0)
            {
                if (tcno != forecasts[0].TCNO)
                    return "输入参数不正确:台风编号";
                if (issuedate != forecasts[0].ISSUEDATE)
                    return "输入参数不正确:发布时间";
                if (forecasts[forecasts.Length - 1].TCIDX == 0)
                    return "缺少台风参数TCIDX";
            }
            else
            {
                return "发布路径为空";
            }
            #endregion
            try
            {
                using (OracleConnection conn = new OracleConnection(T_TYFORECAST.Tunnel.connString))
                {
                    conn.Open();
                    using (OracleTransaction trans = conn.BeginTransaction())
                    {
                        // The existing SZQX rows for this cyclone and issue time are deleted
                        // before inserting, so a repeated post replaces the track instead of
                        // adding to it. Every posted point is stored as SZQX regardless of its own
                        // ISSUETYPE, with MEMO set to the user name followed by "#".
                        T_TYFORECAST.Tunnel.Delete("TCNO=:tcno AND ISSUETYPE='SZQX' AND ISSUEDATE=:issuedate", trans, new OracleParameter[] { new OracleParameter(":tcno", tcno), new OracleParameter(":issuedate", OracleDbType.Date, issuedate, System.Data.ParameterDirection.Input) });
                        foreach (T_TYFORECAST f in forecasts)
                        {
                            f.ISSUETYPE = "SZQX";
                            f.MEMO = user + "#" + ret;
                            T_TYFORECAST.Tunnel.Add(f, trans);
                        }
                        // The szqx.txt file under Data is deleted before Commit. Only
                        // OracleException is turned into a returned message; other exceptions
                        // propagate, and in both cases Commit is not reached.
                        System.IO.File.Delete(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Data\\szqx.txt");
                        trans.Commit();
                    }
                }
            }
            catch (OracleException ex)
            { return ex.Message; }
            return "OK";
        }

        /// <summary>
        /// 获取日本布雷预报
        /// </summary>
        public static List<object> GetRJTDciricle(int tcidx, DateTime issuedate)
        {
            // Rows come newest issue first, and only rows with a memo and a positive lead time are
            // read.
            string sql = "select INTERVALTIME,longitude,latitude, memo,issuedate from " + T_TYFORECAST.Tunnel.TableName +
                   " where tcidx=:tcidx and issuetype='RJTD' and issuedate<=:issuedate and INTERVALTIME>0 and memo is not null order by issuedate desc";

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, T_TYFORECAST.Tunnel.connString, new OracleParameter[]{ new OracleParameter(":tcidx", tcidx) ,
                 new OracleParameter(":issuedate", OracleDbType.Date,issuedate, System.Data.ParameterDirection.Input)}))
            {
                DateTime fDate = DateTime.MinValue;
                DateTime latestDate = DateTime.MinValue;//发布时间不同的最大预报
                List<object> pointList = new List<object>();


                while (reader.Read())
                {
                    fDate = (DateTime)reader[4];
                    // latestDate is fixed by the first row, so the six-hour test has the same
                    // outcome for every row. If the newest RJTD issue is more than six hours from
                    // issuedate, the loop ends at once and an empty list is returned; otherwise
                    // every row is read but only those of that newest issue are kept. Example:
                    // issuedate 12:00 and newest issue 03:00 are nine hours apart, so nothing is
                    // returned.
                    if (latestDate == DateTime.MinValue) latestDate = fDate;
                    if (Math.Abs((latestDate - issuedate).TotalHours) <= 6)
                    {
                        if (fDate != latestDate)
                            continue;
                        // For these casts, INTERVALTIME must arrive as Int16 and the coordinates
                        // as decimal.
                        int hour = (Int16)reader[0];
                        double[] lonLat = new double[] { (double)(decimal)reader[1], (double)(decimal)reader[2] };

                        //判断MEMO字段是否有 "RadiusOfProbabilityCircle": 200
                        string memo = reader[3].ToString();
                        // A point is produced only when the memo holds an object with a numeric
                        // RadiusOfProbabilityCircle; its digits become Range, and other rows are
                        // skipped.
                        Match match = Regex.Match(memo, "{\\s*\"RadiusOfProbabilityCircle\"\\s*:\\s*([0-9]+)\\s*}");


                        if (match.Success)
                            pointList.Add(new { Hour = hour, LonLat = lonLat, Range = int.Parse(match.Groups[1].Value), FDate = fDate });
                    }
                    else break; //因为是按照发布时间倒序排列的，如果判断出发布时间和预报时效相差很大后面的也是相差很大(预报时效相同的情况下)
                }
                return pointList;
            }
        }


        public static List<string> GetForcastIssuetype(int tcidx)
        {
            List<string> issueTypes = new List<string>();
            // Without a positive tcidx, the list covers issue types seen in a fixed year; with
            // one, it covers all issue types for that cyclone. Both queries keep only names
            // shorter than six characters.
            string sql = "select distinct(issuetype) from t_tyforecast where extract(year from issuedate)=2018 and length(issuetype)<6";
            if (tcidx > 0)
                sql = "select distinct(issuetype) from t_tyforecast where tcidx=" + tcidx + " and length(issuetype)<6";
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, T_TYFORECAST.Tunnel.connString))
            {
                while (reader.Read())
                    issueTypes.Add(reader[0].ToString());
            }
            return issueTypes;

        }
    }

    /// <summary>
    /// Result of GetECEPForecast and the object it caches: the newest issue per model, plus the
    /// requested model's route points per issue type.
    /// </summary>
    public class EcepQueryResult
    {
        public Dictionary<string, DateTime> ModelInfo { get; set; }
        public SerializableDictionary<string, List<ECEPPoint>> IssueTypeRoute { get; set; }
    }
}
