/*
 * Reads typhoon track and forecast rows from Oracle tables and reshapes them into dictionaries and
 * lists keyed by typhoon index, typhoon number or issuing agency. A source of 0 selects the
 * real-time route table, and any other value selects the best-track table. Most readers keep their
 * result in MyCacheManager under a key built from their arguments, so calls within the cache
 * window skip the query. TyphoonBrother indexes the output of GetAllTyphoonLngLat by tcidx when it
 * searches for overlapping tracks.
 */
using DAL;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BELMEREL.Model;
using BELMEREL.DATATABLE;

namespace BELMEREL
{
    public class TyphoonActual
    {
        /// <summary>
        /// Issuer codes that GetActualRouteByIssuerArray accepts; any code not in this array is
        /// dropped before the query text is built.
        /// </summary>
        private static string[] issuerList = new string[] { "BABJ", "BCGZ", "RJTD", "PGTW", "VHHH", "RKSL", "BCSH", "ECMWF" };
        /// <summary>
        /// 获取所有台风路径坐标
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Dictionary<int, double[][]> GetAllTyphoonLngLat(int source)
        {
            // The source is appended to this prefix, so real-time and best-track coordinates are
            // cached separately, each for three hours.
            const string cacheID = "TyphoonRoutLngLatTenYears_";
            var result = MyCacheManager.Get(cacheID + source) as Dictionary<int, double[][]>;
            if (result == null)
            {
                DataTable dt;
                if (source == 0)
                {
                    // Only rows with positive longitude are read, and only the three columns the
                    // loop below unpacks by position.
                    dt = T_TYREALROUTE.Tunnel.getDataTable("longitude>0", "tcidx,longitude,latitude");

                }
                else
                {
                    dt = T_TYREALROUTE_BEST.Tunnel.getDataTable("longitude>0", "tcidx,longitude,latitude");
                }
                // Points are grouped per tcidx as [lng, lat] pairs in the order the rows are read,
                // e.g. three rows for tcidx 5 give route[5] with three pairs.
                var route = new Dictionary<int, List<double[]>>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Oracle NUMBER columns arrive boxed as decimal, so each value is unboxed to
                    // decimal first; unboxing straight to int or double would throw.
                    var tcidx = (int)(decimal)dr[0];
                    var lng = (double)(decimal)dr[1];
                    var lat = (double)(decimal)dr[2];
                    if (!route.ContainsKey(tcidx))
                        route[tcidx] = new List<double[]>();
                    route[tcidx].Add(new double[] { lng, lat });
                }
                // Each per-typhoon list becomes an array, so the cached value maps tcidx to a
                // jagged array of points.
                result = route.ToDictionary(r => r.Key, v => v.Value.ToArray());
                MyCacheManager.Add(cacheID + source, result, TimeSpan.FromHours(3));
            }
            return result;
        }
        public static Dictionary<string, Dictionary<DateTime, double[]>> GetAllTyphoonLngLatByYear(int source, int year)
        {
            // The key holds both year and source, e.g. year 2015 with source 1 gives
            // "GetTyphoonLngLatByYear_2015_1".
            string cacheID = "GetTyphoonLngLatByYear_" + year + "_" + source;
            var result = MyCacheManager.Get(cacheID) as Dictionary<string, Dictionary<DateTime, double[]>>;
            if (result == null)
            {
                result = new Dictionary<string, Dictionary<DateTime, double[]>>();
                DataTable dt;
                if (source == 0)
                {
                    // The year filter runs in SQL on issuedate, with the year bound as a
                    // parameter.
                    dt = T_TYREALROUTE.Tunnel.getDataTable("longitude>0 and extract(year from issuedate)=:year", "tcno,tcidx,longitude,latitude,issuedate", new OracleParameter(":year", year));
                }
                else
                {
                    dt = T_TYREALROUTE_BEST.Tunnel.getDataTable("longitude>0 and extract(year from issuedate)=:year", "tcno,tcidx,longitude,latitude,issuedate", new OracleParameter(":year", year));
                }
                foreach (DataRow dr in dt.Rows)
                {
                    var tcno = dr[0].ToString();
                    var lng = (double)(decimal)dr[2];
                    var lat = (double)(decimal)dr[3];
                    var issuedate = (DateTime)dr[4];
                    // Tropical depressions share the tcno "TD", so the tcidx is appended (e.g.
                    // "TD" and 1234 give "TD1234") to keep separate depressions under separate
                    // keys.
                    if (tcno == "TD") tcno += dr[1];
                    if (!result.ContainsKey(tcno))
                        result[tcno] = new Dictionary<DateTime, double[]>();
                    // Only the first point for each issue time is kept; a repeated timestamp for
                    // the same key is skipped instead of making Add throw.
                    if (!result[tcno].ContainsKey(issuedate))
                        result[tcno].Add(issuedate, new[] { lng, lat });
                }
                // The whole year's result is cached for ten hours.
                MyCacheManager.Add(cacheID, result, TimeSpan.FromHours(10));
            }
            return result;
        }
        /// <summary>
        /// 获取台风七级、十级半径及风圈
        /// </summary>
        /// <param name="tcidx"></param>
        /// <param name="issuedate"></param>
        /// <returns></returns>
        public static WINDRADII GetWindRadii(int tcidx, DateTime issuedate)
        {
            // The key joins tcidx and the issue time's ticks with no separator between them.
            string cacheID = "GetWindRadii" + tcidx + issuedate.Ticks;
            WINDRADII result = MyCacheManager.Get(cacheID) as WINDRADII;
            if (result == null)
            {
                //由于台风编号没办法统一，2003-2013年TCNO与TCIDX是一致的
                if (issuedate.Year >= 2003)
                    result = WINDRADII.Tunnel.getModel("TCIDX=:TCIDX AND ISSUEDATE=:issuedate", new OracleParameter(":TCIDX", tcidx),
                        new OracleParameter(":issuedate", OracleDbType.TimeStamp, issuedate, ParameterDirection.Input));
                else
                    result = WINDRADII.Tunnel.getModel("TCNO=:TCNO AND ISSUEDATE=:issuedate", new OracleParameter(":TCNO", tcidx),
                        new OracleParameter(":issuedate", OracleDbType.TimeStamp, issuedate, ParameterDirection.Input));
                //2013年，只有单一风圈半径值
                if (issuedate.Year <= 2013)
                {
                    // For years up to 2013 the single radius is copied into all four quadrant
                    // fields; a radius of zero or less leaves the quadrant values as read.
                    if (result.SEVENRADII > 0)
                        result.SEVENRADII_NE = result.SEVENRADII_NW = result.SEVENRADII_SE = result.SEVENRADII_SW = result.SEVENRADII;
                    if (result.TENRADII > 0)
                        result.TENRADII_NE = result.TENRADII_NW = result.TENRADII_SE = result.TENRADII_SW = result.TENRADII;
                }
                // Records issued more than 100 minutes ago are cached for 12 hours, while more
                // recent ones are cached for only 15 minutes, so they are re-read sooner.
                if ((DateTime.Now - issuedate).TotalMinutes > 100)
                    MyCacheManager.Add(cacheID, result, TimeSpan.FromHours(12));
                else
                    MyCacheManager.Add(cacheID, result, TimeSpan.FromMinutes(15));
            }
            return result;
        }

        /// <summary>
        /// 台风踪迹信息（不包括台风名称等基本信息）
        /// </summary>
        /// <param name="tcidx"></param>
        /// <returns></returns>
        public static List<WINDTRACK> GetTyphoonRouteInfo(int source, int tcidx)
        {
            // By default rows are matched on TCIDX; values above 10000000 are matched against TCNO
            // as a quoted string instead.
            string condition = "TCIDX=" + tcidx;
            if (tcidx > 10000000)   // 针对2003-2014年的历史台风，TCIDX固定位数为9位
                condition = "TCNO='" + tcidx + "'";
            // The table is chosen by source as in the other readers, and ORDER BY ISSUEDATE makes
            // the returned list chronological.
            string sql = "SELECT  LONGITUDE,LATITUDE,ISSUEDATE,WIND,AIRPRESSURE,MOVESPEED,MOVEDIR FROM " +
                        (source == 0 ? T_TYREALROUTE.Tunnel.TableName : T_TYREALROUTE_BEST.Tunnel.TableName) +
                        " WHERE LONGITUDE>0 AND " + condition + " ORDER BY ISSUEDATE";
            var dt = DAL.OracleHelper.ExecuteDataTable(sql, T_TYREALROUTE.Tunnel.connString);
            var result = new List<WINDTRACK>();
            foreach(DataRow dr in dt.Rows)
            {
                var lng = (double)(decimal)dr[0];
                var lat = (double)(decimal)dr[1];
                // Each row becomes one WINDTRACK; the numeric columns are unboxed from decimal,
                // and MOVEDIR is kept as text.
                var pnt = new WINDTRACK()
                {
                    LONGITUDE = lng,
                    LATITUDE = lat,
                    ISSUEDATE = (DateTime)dr[2],
                    WIND = (double)(decimal)dr[3],
                    AIRPRESSURE = (double)(decimal)dr[4],
                    MOVESPEED = (double)(decimal)dr[5],
                    MOVEDIR = dr[6].ToString()
                };
                result.Add(pnt);
            }
            return result;
        }
        /// <summary>
        /// 获取台风实时路径，由某个机构发布的数据集
        /// </summary>
        /// <param name="tcidx"></param>
        /// <param name="issuer"></param>
        /// <returns></returns>
        public static List<T_TYFORECAST> GetActualRouteByIssuerType(int tcidx, string issuer)
        {
            // Both the index and the issuer are bound as parameters; INTERVALTIME=0 limits the
            // rows to the actual route, and the list is ordered by ISSUEDATE.
            OracleParameter[] parameters = new OracleParameter[] { new OracleParameter(":TCIDX", tcidx) ,new OracleParameter(":ISSUETYPE", issuer)};
            return T_TYFORECAST.Tunnel.getList("TCIDX=:TCIDX AND INTERVALTIME=0 AND ISSUETYPE=:ISSUETYPE", "*", parameters, "ISSUEDATE");
        }
        // 一次性查询多个机构预报路径
        public static SerializableDictionary<string, T_TYFORECAST[]> GetActualRouteByIssuerArray(int tcidx,string[] issuerArray)
        {
            // The issuer codes go into the IN list as quoted literals, so only codes from
            // issuerList may be appended.
            StringBuilder sb = new StringBuilder("TCIDX=:TCIDX AND INTERVALTIME=0 AND ISSUETYPE IN(");
            foreach (var issuer in issuerArray)
            {
                // Codes are filtered against issuerList, e.g. {"BABJ","XXXX","RJTD"} yields
                // IN('BABJ','RJTD').
                if (issuerList.Contains(issuer))
                {
                    sb.Append("'");
                    sb.Append(issuer);
                    sb.Append("',");
                }
            }
            // This removes the trailing comma left by the last appended issuer; with no issuer
            // appended the list holds NULL, which matches no row.
            if (sb[sb.Length - 1] == ',') sb.Length = sb.Length - 1; else sb.Append("NULL");
            sb.Append(")");
            OracleParameter[] parameters = new OracleParameter[] { new OracleParameter(":TCIDX", tcidx)};
            var list = T_TYFORECAST.Tunnel.getList(sb.ToString(), "*", parameters);
            var result = new SerializableDictionary<string,T_TYFORECAST[]>();
            // Rows are grouped by ISSUETYPE and each group is sorted by ISSUEDATE; an issuer with
            // no rows gets no key.
            foreach(var g in list.GroupBy(t=>t.ISSUETYPE))
            {
                result.Add(g.Key, g.OrderBy(b => b.ISSUEDATE).ToArray());
            }
            return result;
        }
        /// <summary>
        /// 台风发布机构
        /// </summary>
        /// <param name="tcidx"></param>
        /// <returns></returns>
        public static List<string> GetTyphoonActualIssuerList(int tcidx)
        {
            // BCGZ and BCTM are left out, and GROUP BY returns each remaining issuer once.
            const string sql = "select issuetype from T_TYFORECAST where issuetype not in('BCGZ','BCTM') AND tcidx=:TCIDX and INTERVALTIME=0 group by issuetype";
            var issuer = new List<string>();
            // The using block disposes the reader even if reading throws.
            using (var odr = DAL.OracleHelper.ExecuteReader(sql, T_TYFORECAST.Tunnel.connString, new OracleParameter(":TCIDX", tcidx)))
            {
                while (odr.Read())
                {
                    issuer.Add(odr[0].ToString());
                }
                odr.Close();
            }
            return issuer;
        }

    }

}
