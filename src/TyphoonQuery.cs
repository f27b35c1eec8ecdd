/*
 * Builds typhoon summaries from track points. Each query reads points ordered by ISSUEDATE, groups
 * them by TCIDX and folds each group into one TyphoonBasicInfo. Year and single-typhoon results
 * are cached for 15 minutes under keys that hold the source and the argument; the full list is not
 * cached. The geometry search adds filters, then keeps typhoons whose track, taken as straight
 * segments in degrees, crosses any given line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DAL;
using Oracle.ManagedDataAccess.Client;
using BELMEREL.DATATABLE;
using BELMEREL.Model;

namespace BELMEREL
{
    /// <summary>
    /// 台风基本信息查询。source 0读实时路径T_TYREALROUTE，其他读最优路径T_TYREALROUTE_BEST，只取经度>0的点
    /// </summary>
    public class TyphoonQuery
    {
        /// <summary>
        /// 路径点按时间排序，where以" AND "开头
        /// </summary>
        static List<T_TYREALROUTE_BEST> GetTrackPoints(int source, string where, params OracleParameter[] dbps)
        {
            // Both sources read into the best-track row class; for source 0 only the table name
            // changes. The ISSUEDATE order puts each typhoon's points in time order, which
            // ToBasicInfo and the crossing search rely on.
            return T_TYREALROUTE_BEST.Tunnel.getList("LONGITUDE>0" + where, "*", dbps, "ISSUEDATE", 0, 0, source == 0 ? T_TYREALROUTE.Tunnel.TableName : null);
        }

        /// <summary>
        /// 一个台风：级别和风速取最强点，气压取最低，起止时间取首末点，经纬度取末点
        /// </summary>
        static TyphoonBasicInfo ToBasicInfo(List<T_TYREALROUTE_BEST> track)
        {
            // GroupBy never yields an empty group, so First has a point. The sort is stable, so a
            // tie in WIND keeps the earliest point.
            var strongest = track.OrderByDescending(p => p.WIND).First();
            var last = track[track.Count - 1];
            return new TyphoonBasicInfo
            {
                TCIDX = last.TCIDX,
                TCNO = last.TCNO,
                ORNO = last.ORNO,
                CNAME = last.CNAME,
                ENAME = last.ENAME,
                TCLEVEL = strongest.TCLEVEL,
                WINDSPEED = strongest.WIND,
                AIRPRESSURE = track.Min(p => p.AIRPRESSURE),
                StartTime = track[0].ISSUEDATE,
                EndTime = last.ISSUEDATE,
                LNG = last.LONGITUDE,
                LAT = last.LATITUDE
            };
        }

        static List<TyphoonBasicInfo> Query(int source, string where, params OracleParameter[] dbps)
        {
            return GetTrackPoints(source, where, dbps).GroupBy(p => p.TCIDX).Select(g => ToBasicInfo(g.ToList())).ToList();
        }

        /// <summary>
        /// 路径开始于year年的台风
        /// </summary>
        public static List<TyphoonBasicInfo> GetTyphoonBasicInfo(int source, int year)
        {
            string cacheKey = "GetTyphoonBasicInfo_" + source + "_" + year;
            var result = MyCacheManager.Get(cacheKey) as List<TyphoonBasicInfo>;
            // An empty list is cached too, so a year with no typhoons is not queried again for 15
            // minutes.
            if (result == null)
            {
                string table = source == 0 ? T_TYREALROUTE.Tunnel.TableName : T_TYREALROUTE_BEST.Tunnel.TableName;
                // The subquery picks typhoons whose earliest positive-longitude point falls in the
                // year, so a track crossing a year end counts in its starting year.
                result = Query(source, " AND TCIDX IN(select TCIDX from " + table + " where LONGITUDE>0 group by TCIDX having extract(year from min(ISSUEDATE))=:year)",
                    new OracleParameter(":year", year));
                // Every caller gets the same cached list and objects, so changing them changes
                // what later callers see.
                MyCacheManager.Add(cacheKey, result, TimeSpan.FromMinutes(15));
            }
            return result;
        }

        /// <summary>
        /// 指定台风，没有时为null
        /// </summary>
        public static TyphoonBasicInfo GetTyphoonBasicInfoByTCIDX(int source, int tcidx)
        {
            string cacheKey = "GetTyphoonBasicInfoByTCIDX_" + source + "_" + tcidx;
            var result = MyCacheManager.Get(cacheKey) as List<TyphoonBasicInfo>;
            if (result == null)
            {
                result = Query(source, " AND TCIDX=:tcidx", new OracleParameter(":tcidx", tcidx));
                MyCacheManager.Add(cacheKey, result, TimeSpan.FromMinutes(15));
            }
            return result.FirstOrDefault();
        }

        /// <summary>
        /// 全部台风，按开始年份分组；与TyphoonActual.GetAllTyphoonLngLat读同样的点
        /// </summary>
        public static Dictionary<int, List<TyphoonBasicInfo>> GetAllTyphoon(int source)
        {
            // 不缓存：调用者（TyphoonBrother）会改写所得对象的TAG
            return Query(source, "").GroupBy(t => t.StartTime.Year).ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// 路径穿过coordinates中各条线的台风，LNG/LAT为路径第一次穿过的点
        /// </summary>
        /// <param name="coordinates">多组线，每条线为{经度,纬度}点列</param>
        /// <param name="issuetype">所用路径点的ISSUETYPE：1实况 2预报</param>
        /// <param name="startTime">不为null时只用此后的点</param>
        /// <param name="endTime">不为null时只用此前的点</param>
        /// <param name="tcidx">不为null时只查这些台风</param>
        public static List<TyphoonBasicInfo> GetTyphoonByGeometry(int source, double[][][][] coordinates, int[] issuetype, DateTime? startTime, DateTime? endTime, int[] tcidx)
        {
            // Issue types {1,2} give " AND ISSUETYPE IN(:issuetype0,:issuetype1)", bound as the
            // strings "1" and "2".
            var dbps = issuetype.Select((t, i) => new OracleParameter(":issuetype" + i, t.ToString())).ToList();
            string where = " AND ISSUETYPE IN(" + string.Join(",", dbps.Select(p => p.ParameterName)) + ")";
            if (startTime != null)
            {
                where += " AND ISSUEDATE>=:startTime";
                dbps.Add(new OracleParameter(":startTime", OracleDbType.Date, startTime.Value, ParameterDirection.Input));
            }
            if (endTime != null)
            {
                where += " AND ISSUEDATE<=:endTime";
                dbps.Add(new OracleParameter(":endTime", OracleDbType.Date, endTime.Value, ParameterDirection.Input));
            }
            if (tcidx != null)
                where += " AND TCIDX IN(" + string.Join(",", tcidx) + ")";
            // The outer array level only groups lines, so all lines are flattened and crossing any
            // one of them is enough.
            var lines = coordinates.SelectMany(l => l).ToList();
            var result = new List<TyphoonBasicInfo>();
            foreach (var g in GetTrackPoints(source, where, dbps.ToArray()).GroupBy(p => p.TCIDX))
            {
                var track = g.ToList();
                double[] cross = null;
                // Segments are tested in time order and the loops stop at the first hit, so cross
                // lies on the earliest crossing segment. Within that segment the first line in
                // list order wins. A one-point track has no segments.
                for (int k = 1; k < track.Count && cross == null; k++)
                {
                    double[] a1 = { track[k - 1].LONGITUDE, track[k - 1].LATITUDE }, a2 = { track[k].LONGITUDE, track[k].LATITUDE };
                    foreach (var line in lines)
                        for (int j = 1; j < line.Length && cross == null; j++)
                            cross = Geometry.IntersectPoint(a1, a2, line[j - 1], line[j]);
                }
                if (cross != null)
                {
                    // The other fields come from the filtered points only, so a time or issue-type
                    // filter changes the level, wind and times reported.
                    var info = ToBasicInfo(track);
                    info.LNG = cross[0];
                    info.LAT = cross[1];
                    result.Add(info);
                }
            }
            return result;
        }
    }
}
