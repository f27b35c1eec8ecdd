/*
 * Finds typhoons whose tracks run close to a given typhoon's track. GetTyphoonBrother takes the
 * target track from TyphoonActual.GetAllTyphoonLngLat and appends BABJ forecast points when the
 * typhoon ended less than 12 hours ago. It then builds a bounding box snapped to a 0.4-degree step
 * and lays vertical and horizontal grid lines over it. Every other typhoon is scored by how many
 * grid lines cross both tracks at nearby points, and those above the threshold are returned with
 * that score in TAG. Results are cached for one hour.
 */
using DAL;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BELMEREL.Model;

namespace BELMEREL
{
    public class TyphoonBrother
    {
        /// <summary>
        /// Grid spacing in degrees, used both for snapping the box edges and for stepping the grid
        /// lines.
        /// </summary>
        const double lnglatGap = 0.4;
        /// <summary>
        /// 求最小四边形
        /// </summary>
        /// <param name="ty1"></param>
        /// <returns></returns>
        double[][] GetTyphoonMatrix(double[][] ty1)
        {
            // Maxima start at 0 and only grow; minima take the first value seen while still 0 and
            // then shrink.
            double minX = 0, minY = 0, maxX = 0, maxY = 0;
            foreach (var l in ty1)
            {
                if (l[1] > maxY)
                    maxY = l[1];
                if (minY == 0)
                    minY = l[1];
                else if (l[1] < minY)
                    minY = l[1];

                if (l[0] > maxX)
                    maxX = l[0];
                if (minX == 0)
                    minX = l[0];
                else if (l[0] < minX)
                    minX = l[0];
            }

            // A span under 0.5 degrees is widened by 0.5 on each side, so a short or nearly
            // stationary track still gets several grid lines.
            if (maxX - minX < 0.5)
            {
                minX -= 0.5;
                maxX += 0.5;
            }
            if (maxY - minY < 0.5)
            {
                minY -= 0.5;
                maxY += 0.5;
            }

            // Edges are moved outward to a multiple of 0.4, e.g. maxY 20.1 has remainder about 0.1
            // and becomes about 20.4, and minY 10.5 has remainder about 0.1 and becomes about
            // 10.4.
            maxY += lnglatGap - maxY % lnglatGap;
            minY -= minY % lnglatGap;
            maxX += lnglatGap - maxX % lnglatGap;
            minX -= minX % lnglatGap;
            // minx,miny,maxx,maxy
            return new[] { new[] { minX, minY }, new[] { maxX, maxY } };
        }
        // 建立网格
        double[][][][] GetTyphoonGrid(double minX, double minY, double maxX, double maxY)
        {
            // Vertical lines are laid at each X from minX to maxX and horizontal lines at each Y;
            // index 0 of the result holds the vertical lines and index 1 the horizontal ones.
            var hl = new List<double[][]>();
            var vl = new List<double[][]>();
            for (double X = minX; X <= maxX; X += lnglatGap)
            {
                vl.Add(new[] { new[] { X, minY }, new[] { X, maxY } });
            }
            for (double Y = minY; Y <= maxY; Y += lnglatGap)
            {
                hl.Add(new[] { new[] { minX, Y }, new[] { maxX, Y } });
            }
            return new[] { vl.ToArray(), hl.ToArray() };
        }
        /// <summary>
        /// 找到相重合的点
        /// </summary>
        /// <param name="lnglatGridA">TyphoonGrid，tyA的网格数据</param>
        /// <param name="tyA"></param>
        /// <param name="tyB"></param>
        /// <returns></returns>
        List<double[][]> GetSameLngLat(double[][][][] lnglatGridA, double[][] tyA, double[][] tyB, double maxLngLatPath)
        {
            // For each grid line the first tyB segment it crosses is found, then the first tyA
            // segment it crosses. The pair counts only when the two points differ by at most
            // maxLngLatPath in both longitude and latitude, e.g. with 1.5, (120,22.0) and
            // (120,23.2) count, but (120,22.0) and (120,24.0) do not. The number of pairs is the
            // overlap score.
            var result = new List<double[][]>();
            // 两台风轨迹交叉，找出依次交叉点，0:行，1：列
            for (var m = 0; m < 2; m++)
            {
                foreach (var lnglat in lnglatGridA[m])
                {
                    // 找到台风B第一个交点
                    for (int b = 1; b < tyB.Length; b++)
                    {
                        // A null point means this tyB segment misses the grid line, so the search
                        // moves on to the next segment.
                        var p1 = DAL.Geometry.IntersectPoint(lnglat[0], lnglat[1], tyB[b - 1], tyB[b]);
                        if (p1 != null)
                        {
                            // 找到台风A的第一个交点
                            for (int k = 1; k < tyA.Length; k++)
                            {
                                var p2 = DAL.Geometry.IntersectPoint(lnglat[0], lnglat[1], tyA[k - 1], tyA[k]);
                                if (p2 != null)
                                {
                                    if (Math.Abs(p1[0] - p2[0]) > maxLngLatPath || Math.Abs(p1[1] - p2[1]) > maxLngLatPath)
                                    {
                                        break;
                                    }
                                    result.Add(new[] { p2, p1 });
                                    break;
                                }
                            }
                            // After the first tyB crossing, the line is done whether or not tyA
                            // matched, so a track crossing one line twice adds at most one pair.
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 最大重叠次数
        /// </summary>
        /// <param name="source">0:实时路径，1：最优路径</param>
        /// <param name="tcidx"></param>
        /// <param name="samelnglat">台风轨迹重合度，>30</param>
        /// <param name="maxlnglatGap">轨迹最大偏离度</param>
        /// <param name="sortBy">0：按相似度，1：按生成时间</param>
        /// <returns></returns>
        public TyphoonBasicInfo[] GetTyphoonBrother(int source, int tcidx, int samelnglat = 30, double maxlnglatGap = 1.5, int sortBy = 0)
        {
            const string cacheIdPre = "brotherKey_";
            // samelnglat and maxlnglatGap are joined without a separator; sortBy is not in the key
            // because sorting happens after the cache lookup.
            var cacheId = cacheIdPre + tcidx + "_" + samelnglat + maxlnglatGap + "_" + source;
            var result = MyCacheManager.Get(cacheId) as List<TyphoonBasicInfo>;
            if (result == null)
            {
                result = new List<TyphoonBasicInfo>();
                var ty = TyphoonActual.GetAllTyphoonLngLat(source);
                // The lookup needs tcidx to have at least one positive-longitude point in the
                // chosen table.
                var v1 = ty[tcidx];
                // 比对路径所有台风，找出重叠台风
                var basic = TyphoonQuery.GetTyphoonBasicInfoByTCIDX(source, tcidx);
                // 台风结束不超过12小时，则获取BABJ预测路径，包含在兄弟台风计算范围内
                if ((DateTime.Now - basic.EndTime).TotalHours < 12)
                {
                    // Only forecast steps with INTERVALTIME above 0 are appended after the actual
                    // points, so the target track continues into the BABJ forecast.
                    var forecasts = TyphoonForecast.GetTyphoonForecast(tcidx, basic.EndTime,new[]{ "BABJ"});
                    if (forecasts != null && forecasts.ContainsKey("BABJ"))
                    {
                        var babjv1 = forecasts["BABJ"].Where(t => t.INTERVALTIME > 0).Select(t => new[] { t.LONGITUDE, t.LATITUDE }).ToArray();
                        var newv1 = new List<double[]>();
                        newv1.AddRange(v1);
                        newv1.AddRange(babjv1);
                        v1 = newv1.ToArray();
                    }
                }
                // The grid is built once from the target's box and reused for every candidate
                // typhoon.
                var v1Matrix = GetTyphoonMatrix(v1);
                var minX1 = v1Matrix[0][0];
                var minY1 = v1Matrix[0][1];
                var maxX1 = v1Matrix[1][0];
                var maxY1 = v1Matrix[1][1];
                var grid = GetTyphoonGrid(minX1, minY1, maxX1, maxY1);
                foreach (var kv in TyphoonQuery.GetAllTyphoon(source))
                {
                    foreach (var b in kv.Value)
                    {
                        if (b.TCIDX == tcidx)
                            continue;
                        // Each candidate's track comes from the same coordinate dictionary, so it
                        // uses the same source as the target.
                        var samePathVertical = GetSameLngLat(grid, v1, ty[b.TCIDX], maxlnglatGap);
                        // The comparison is strict, so with the default 30 a candidate needs at
                        // least 31 crossing pairs.
                        if (samePathVertical.Count > samelnglat)
                        {
                            // 轨迹重叠部分大于samelnglat，则列为兄弟路径，重叠系数将其存储到TAG中，供其他调用
                            b.TAG = samePathVertical.Count;
                            result.Add(b);
                            // 结果集返回台风信息
                        }
                    }
                }

                // 存储进缓存
                MyCacheManager.Add(cacheId, result, TimeSpan.FromHours(1));
            }
            // sortBy 0 orders by TAG descending, putting the most overlap first; any other value
            // orders by StartTime descending. The cached list itself is not reordered.
            return result.OrderByDescending(r => sortBy == 0 ? r.TAG : (object)r.StartTime).ToArray();
        }
    }
}
