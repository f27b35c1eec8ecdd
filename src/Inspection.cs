/*
 * Measures, for one year, how far typhoon forecasts miss the observed tracks. GetTyphoonRouteInfo
 * and GetForecastByYear load observed track points and forecast points from Oracle tables and
 * cache each year's list for three hours. PositionalError pairs each forecast point with the
 * observed state at its issue time and at its forecast time, interpolating between track points
 * where needed. It records distance, angle, intensity and trend errors for each pair.
 * GetPositionalErrorByIssuetype groups those records by issue type and lead-time window into RMS,
 * trend-agreement and mean statistics. GetTcidxCombinIssuetype lists the typhoons for which every
 * given issue type has forecasts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DAL;
using BELMEREL.DATATABLE;

namespace BELMEREL
{
    public class Inspection
    {
        /// <summary>
        /// Marks a trend that cannot be computed in a record, and a statistic with no samples in
        /// the aggregated arrays.
        /// </summary>
        private const int MISSVALUE = 999999;


        /// <summary>
        /// Builds one result for each pair of issue type and window in which at least one record
        /// falls. A window {a, b} is half-open: {0, 24} keeps INV values 6 and 24 but not 0.
        /// </summary>
        public static List<TyphoonIssuetypeInspect> GetPositionalErrorByIssuetype(int year, int[] tcidx, string[] issuetypeList, int[][] hourRange)
        {
            var r = new List<TyphoonIssuetypeInspect>();
            foreach (string issuetype in issuetypeList)
            {
                foreach (int[] range in hourRange)
                {
                    // PositionalError is called again for every window, but its loads come from
                    // the cache, so only the pairing is repeated. Records are ordered by issue
                    // time.
                    var y = PositionalError(year, tcidx, issuetype).Where(t => t.INV > range[0] && t.INV <= range[1]).OrderBy(t => t.ptime[0]).ToList();
                    // rms1 and rms2 sum squared absolute wind and pressure errors. e3 sums
                    // distance errors in km and e4 sums angle errors in degrees.
                    double rms1 = 0, rms2 = 0, e3 = 0;
                    int e4 = 0;
                    // Each list gets one typhoon index per counted sample, so Count gives the
                    // sample count and Distinct().Count() the number of typhoons.
                    List<int> tc1 = new List<int>(), tc2 = new List<int>(), tc3 = new List<int>(), tc4 = new List<int>();
                    // Points that have a wind / pressure trend.
                    int n1 = 0, n2 = 0;
                    foreach (var t in y)
                    {
                        // A trend is counted only when both the observed and the forecast change
                        // exist. Both are MISSVALUE for the first lead time of an issue, and the
                        // forecast one also when the forecast value is not positive.
                        if (t.act_enh[0] != MISSVALUE && t.for_enh[0] != MISSVALUE)
                        {
                            n1++;
                            // Agreement means the same sign, or both unchanged. Observed +5 with
                            // forecast +3 agrees; +5 with 0 does not.
                            if (t.act_enh[0] * t.for_enh[0] > 0 || (t.act_enh[0] == 0 && t.for_enh[0] == 0))
                            {
                                tc1.Add(t.tcidx);
                            }
                        }
                        if (t.act_enh[1] != MISSVALUE && t.for_enh[1] != MISSVALUE)
                        {
                            n2++;
                            if (t.act_enh[1] * t.for_enh[1] > 0 || (t.act_enh[1] == 0 && t.for_enh[1] == 0))
                            {
                                tc2.Add(t.tcidx);
                            }
                        }
                        // An er_stre entry is null when the forecast wind or pressure was not
                        // positive; element 0 is the absolute error.
                        if (t.er_stre[0] != null && t.er_stre[0][0] != MISSVALUE)
                        {
                            rms1 += Math.Pow(t.er_stre[0][0], 2);
                            tc3.Add(t.tcidx);
                        }
                        if (t.er_stre[1] != null && t.er_stre[1][0] != MISSVALUE)
                        {
                            rms2 += Math.Pow(t.er_stre[1][0], 2);
                            tc4.Add(t.tcidx);
                        }
                        // Distance and angle are summed for every record, so their means below
                        // divide by y.Count.
                        e3 += t.er_devkm;
                        e4 += t.er_tri_deg;
                    }
                    if (y.Count > 0)
                    {
                        int tcnt = y.Select(t => t.tcidx).Distinct().Count();
                        // Each statistic array holds the value, the sample count and the distinct
                        // typhoon count. Wind errors of 3 and 4 give an RMS of sqrt((9+16)/2) ≈
                        // 3.54. The mean distance is truncated to whole km. Detailed records are
                        // attached only when a single issue type was asked for.
                        var value = new TyphoonIssuetypeInspect
                        {
                            issuetype = issuetype,
                            positionError = issuetypeList.Count() > 1 ? null : y,
                            root_mean_square = new object[] { tc3.Count > 0 ? Math.Sqrt(rms1 / tc3.Count) : MISSVALUE, tc3.Count, tc3.Distinct().Count(), tc4.Count > 0 ? Math.Sqrt(rms2 / tc4.Count) : MISSVALUE, tc4.Count, tc4.Distinct().Count() },
                            trend_consistency = new object[] { n1 > 0 ? (double)tc1.Count / n1 : MISSVALUE, n1, tc1.Distinct().Count(), n2 > 0 ? (double)tc2.Count / n2 : MISSVALUE, n2, tc2.Distinct().Count() },
                            meanAbsoluteDeviationError = new object[] { (int)(e3 / y.Count), y.Count, tcnt },
                            meanAbsoluteTriangleError = new object[] { (double)e4 / y.Count, y.Count, tcnt },
                            hourRange = range
                        };
                        r.Add(value);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// 根据预报产品或集合预报产品类型,获取这些产品都产生的台风编号
        /// </summary>
        /// <param name="year">要计算的年份</param>
        /// <param name="issuetype">预报产品或集合预报产品类型</param>
        /// <returns>台风编号</returns>
        public static List<int> GetTcidxCombinIssuetype(int year, string[] issuetype)
        {
            // Uses the year's cached forecast list, so no new query runs within three hours.
            var all = GetForecastByYear(year);
            var r = new List<int>();
            // A typhoon is kept only if its forecasts include every requested issue type. With an
            // empty array, every typhoon of the year is kept, because all_has is never cleared.
            foreach (var tcGroup in all.GroupBy(t => t.TCIDX))
            {
                var tcissuetype = tcGroup.Select(t => t.ISSUETYPE).Distinct().ToArray();
                bool all_has = true;
                foreach (string s in issuetype)
                {
                    if (!tcissuetype.Contains(s))
                    {
                        all_has = false;
                        break;
                    }
                }
                if (all_has)
                {
                    r.Add(tcGroup.Key);
                }
            }
            return r;
        }

        //获取台风实时路径信息
        static List<WINDTRACK> GetTyphoonRouteInfo(int year, int[] tcidx)
        {
            // Reads only points with positive longitude for the year, in issue-date order.
            // GetActualLnglatByTime depends on that order.
            string strSql = @"SELECT TCIDX,LONGITUDE,LATITUDE,ISSUEDATE,WIND,AIRPRESSURE,MOVESPEED FROM " + T_TYREALROUTE.Tunnel.TableName + " WHERE LONGITUDE>0 AND extract(year from issuedate)=" + year + " ORDER BY ISSUEDATE";
            // The cache holds the whole year unfiltered, so calls with different tcidx share one
            // entry. The filter is applied on return.
            string cachkey = "GetTyphoonRouteInfoTCIDX" + year;
            List<WINDTRACK> actual = MyCacheManager.Get(cachkey) as List<WINDTRACK>;
            if (actual == null)
            {
                DataTable dt = OracleHelper.ExecuteDataTable(strSql, T_TYREALROUTE.Tunnel.connString);
                actual = new List<WINDTRACK>();

                foreach (DataRow r in dt.Rows)
                {
                    // Numeric columns are unboxed as decimal before conversion, so a NULL column
                    // makes the cast throw.
                    double lng = (double)(decimal)r[1];
                    double lat = (double)(decimal)r[2];
                    actual.Add(new WINDTRACK
                    {
                        TCIDX = (int)(decimal)r[0],
                        LONGITUDE = lng,
                        LATITUDE = lat,
                        ISSUEDATE = (DateTime)r[3],
                        WIND = (double)(decimal)r[4],
                        AIRPRESSURE = (double)(decimal)r[5],
                        MOVESPEED = (double)(decimal)r[6]
                    });
                }
                MyCacheManager.Add(cachkey, actual, DateTime.Now.AddHours(3));
            }
            // A null or empty tcidx returns every typhoon of the year. The filter keeps the date
            // order.
            return actual.Where(t => tcidx != null && tcidx.Length > 0 ? tcidx.Contains(t.TCIDX) : true).ToList();
        }

        // 查询台风预报信息
        static List<T_TYFORECAST> GetForecastByYear(int year)
        {
            string cachkey = "GetForecastByYear_" + year;
            List<T_TYFORECAST> forecasts = MyCacheManager.Get(cachkey) as List<T_TYFORECAST>;
            if (forecasts == null)
            {
                forecasts = new List<T_TYFORECAST>();
                // Only forecasts whose issue type is shorter than six characters are loaded.
                // INTERVALTIME is read as a 16-bit integer.
                string strSql = @"select TCIDX,ISSUEDATE,FORECASTDATE,LONGITUDE,LATITUDE,WIND,AIRPRESSURE,INTERVALTIME,ISSUETYPE,CNAME from "+T_TYFORECAST.Tunnel.TableName+" where extract(year from issuedate)=" + year + " and length(issuetype)<6";
                DataTable dt = OracleHelper.ExecuteDataTable(strSql, T_TYFORECAST.Tunnel.connString);
                foreach (DataRow r in dt.Rows)
                {
                    forecasts.Add(new T_TYFORECAST
                    {
                        TCIDX = (int)(decimal)r[0],
                        ISSUEDATE = (DateTime)r[1],
                        FORECASTDATE = (DateTime)r[2],
                        LONGITUDE = (double)(decimal)r[3],
                        LATITUDE = (double)(decimal)r[4],
                        WIND = (double)(decimal)r[5],
                        AIRPRESSURE = (double)(decimal)r[6],
                        INTERVALTIME = (Int16)r[7],
                        ISSUETYPE = r[8].ToString(),
                        CNAME = r[9].ToString()
                    });
                }
                // The same list object is returned to every caller while cached, so changing it
                // would change later results.
                MyCacheManager.Add(cachkey, forecasts, DateTime.Now.AddHours(3));
            }
            return forecasts;
        }

        // 计算定位误差
        static List<PositonInspection> PositionalError(int year, int[] tcidx, string issuetype)
        {
            var r = new List<PositonInspection>();
            //获取台风实时路径信息
            List<WINDTRACK> actual = GetTyphoonRouteInfo(year, tcidx);
            // Keeps the requested issue type, and the requested typhoons when tcidx is non-empty.
            List<T_TYFORECAST> forecasts = GetForecastByYear(year).Where(t => t.ISSUETYPE == issuetype && (tcidx != null && tcidx.Length > 0 ? tcidx.Contains(t.TCIDX) : true)).ToList();
            // Each group keeps the query's date order, which the track lookup needs.
            foreach (var trackByTcidx in actual.GroupBy(y => y.TCIDX))
            {
                var track = trackByTcidx.ToList();
                //计算每个台风的每批次的实时值和预报值的误差
                foreach (var issueSelect in forecasts.Where(f => f.TCIDX == trackByTcidx.Key).GroupBy(t => t.ISSUEDATE))
                {

                    // Forecasts within one issue are ordered by lead time. Both trends are changes
                    // from the observed point at the issue time, so they cover the same interval.
                    var issueForecasts = issueSelect.OrderBy(t => t.INTERVALTIME).ToArray();
                    // i is the position after sorting and counts skipped entries too. Only index
                    // 0, the shortest lead time, gets MISSVALUE trends.
                    for (int i = 0; i < issueForecasts.Length; i++)
                    {
                        T_TYFORECAST f = issueForecasts[i];
                        // Points before the issue time are skipped.
                        if (f.FORECASTDATE < f.ISSUEDATE)
                        {
                            continue;
                        }
                        bool isCountPoint;
                        // p0 is the observed state at issue time and p1 at forecast time. A time
                        // outside the track's span returns null and drops the point. isCountPoint
                        // is not used here.
                        WINDTRACK p0 = GetActualLnglatByTime(track, f.ISSUEDATE, out isCountPoint);
                        if (p0 == null)
                        {
                            continue; // 没找到, 不计算误差
                        }
                        WINDTRACK p1 = GetActualLnglatByTime(track, f.FORECASTDATE, out isCountPoint);
                        if (p1 == null)
                        {
                            continue; // 没找到, 不计算误差
                        }
                        // er_devkm casts metres to int before the integer division: 123456.7 m
                        // gives 123 km. Observed trends are p1 minus p0. Forecast trends are the
                        // forecast value minus p0, so both cover the same interval.
                        var t = new PositonInspection()
                        {
                            tcidx = f.TCIDX,
                            cname = f.CNAME,
                            itype = f.ISSUETYPE,
                            ptime = new DateTime[] { f.ISSUEDATE, f.FORECASTDATE },
                            STA = new double[] { p0.LONGITUDE, p0.LATITUDE },
                            ACT = new double[] { p1.LONGITUDE, p1.LATITUDE },
                            FOR = new double[] { f.LONGITUDE, f.LATITUDE },
                            INV = f.INTERVALTIME,
                            er_devkm = (int)Geometry.GetDistance(p1.LONGITUDE, p1.LATITUDE, f.LONGITUDE, f.LATITUDE) / 1000,
                            er_tri_deg = (int)Geometry.TriangleAngle(p0.LONGITUDE, p0.LATITUDE, f.LONGITUDE, f.LATITUDE, p1.LONGITUDE, p1.LATITUDE),
                            er_stre = new double[][] {
                                f.WIND > 0?  new double[] { Math.Abs(p1.WIND - f.WIND),  f.WIND,  p1.WIND } : null, 
                                f.AIRPRESSURE >0 ? new double[] { Math.Abs(p1.AIRPRESSURE - f.AIRPRESSURE),  f.AIRPRESSURE,  p1.AIRPRESSURE } : null
                            },
                            act_enh = new double[] { i > 0 ? p1.WIND - p0.WIND : MISSVALUE, i > 0 ? p1.AIRPRESSURE - p0.AIRPRESSURE : MISSVALUE },
                            for_enh = new double[] {
                                i > 0 && f.WIND > 0? 
                                f.WIND - p0.WIND : MISSVALUE, 
                                i > 0 && f.AIRPRESSURE > 0 ? 
                                f.AIRPRESSURE - p0.AIRPRESSURE : MISSVALUE
                        }
                        };
                        r.Add(t);

                    }
                }
            }
            return r;
        }

        ///<summary>插值找时间的经纬度</summary>
        private static WINDTRACK GetActualLnglatByTime(List<WINDTRACK> actual, DateTime ddate, out bool isCountPoint)
        {
            isCountPoint = false;
            // A one-point track matches only its exact time, because the loop below needs pairs.
            if (actual.Count == 1 && actual[0].ISSUEDATE == ddate) return actual[0];
            // Scans consecutive pairs in date order and returns the first exact match or a point
            // interpolated inside the bracketing pair. It returns null before the first point,
            // after the last one, or when the list is empty.
            for (int i = 0; i < actual.Count - 1; i++)
            {
                var p0 = actual[i];
                var p1 = actual[i + 1];
                if (p0.ISSUEDATE == ddate) return p0;
                if (p1.ISSUEDATE == ddate) return p1;
                if (ddate > p0.ISSUEDATE && ddate < p1.ISSUEDATE)
                {
                    //插值
                    WINDTRACK t = new WINDTRACK { };
                    isCountPoint = true;
                    // eff is the elapsed fraction of the interval. With points 6 hours apart and
                    // ddate 2 hours after p0, eff is 1/3; wind going from 30 to 36 gives 32.
                    var minutes = (ddate - p0.ISSUEDATE).TotalMinutes;
                    var d = Geometry.GetDistance(p0.LONGITUDE, p0.LATITUDE, p1.LONGITUDE, p1.LATITUDE);
                    var ts1 = (p1.ISSUEDATE - p0.ISSUEDATE).TotalMinutes;
                    var eff = minutes / ts1;
                    d *= eff;
                    var angle = Geometry.GetAngle(p0.LONGITUDE, p0.LATITUDE, p1.LONGITUDE, p1.LATITUDE);
                    // Places the point by moving from p0 along the bearing toward p1 by the scaled
                    // distance. MOVESPEED is that distance in km divided by the elapsed hours.
                    var lnglat = Geometry.GetCoordinate(new double[] { p0.LONGITUDE, p0.LATITUDE }, d, angle);
                    t.LONGITUDE = lnglat[0];
                    t.LATITUDE = lnglat[1];
                    t.MOVESPEED = d / 1000 / (minutes / 60);
                    t.WIND = p0.WIND + (p1.WIND - p0.WIND) * eff;
                    t.AIRPRESSURE = p0.AIRPRESSURE + (p1.AIRPRESSURE - p0.AIRPRESSURE) * eff;
                    return t;
                }
            }
            return null;
        }
    }
}
