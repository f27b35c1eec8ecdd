/*
 * Builds a cached list of landing typhoons from T_SWCM_TYPHOON rows, turning text fields into
 * numbers and dates. Each entry is then matched to a track found by
 * TyphoonQuery.GetTyphoonByGeometry over three coastal polygons. A match fills in the landing
 * position, identifiers and a signed distance to a fixed point. The finished list stays cached for
 * ten days, and the cached object itself is returned.
 */
using DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using BELMEREL.DATATABLE;
using BELMEREL.Model;

namespace BELMEREL
{
    public class TYLanding
    {
        public static List<LANDING_TYPHOON> GetAllLandingTyphoon()
        {
            string cachekey = "GetAllLandingTyphoon";
            // On a cache hit, the stored list is returned as is, and none of the matching below
            // runs.
            var r = MyCacheManager.Get(cachekey) as List<LANDING_TYPHOON>;
            if (r == null)
            {
                // A null or empty CENTERMAXWIND, MAXRAINDAY or SUMRAIN gives 0; float.Parse still
                // throws on a non-numeric value.
                var data = T_SWCM_TYPHOON.Tunnel.getList("code is not null and maxwind is not null");
                r = data.ConvertAll(t =>
                {
                    LANDING_TYPHOON y = new LANDING_TYPHOON() { CENTERMAXWIND = (string.IsNullOrEmpty(t.CENTERMAXWIND) ? 0 : float.Parse(t.CENTERMAXWIND)), CNAME = t.NAME, EFFECTLEVEL = t.EFFECTLEVEL, ENAME = t.ENNAME, LANDAREA = t.LANDAREA, LANDPOINTER = t.LANDPOINTER, MAXRAINDAY = (string.IsNullOrEmpty(t.MAXRAINDAY) ? 0 : float.Parse(t.MAXRAINDAY)), SOURCE = t.SOURCE, STRENGTH = t.STRENGTH, SUMRAIN = (string.IsNullOrEmpty(t.SUMRAIN) ? 0 : float.Parse(t.SUMRAIN)), TCNO = t.CODE };
                    // Removes every occurrence of the text 影响 from the effect level.
                    if (!string.IsNullOrEmpty(y.EFFECTLEVEL))
                    {
                        y.EFFECTLEVEL = y.EFFECTLEVEL.Replace("影响", "");
                    }
                    // A date that fails to parse stays DateTime.MinValue, which the matching below
                    // treats as unknown.
                    DateTime dt;
                    if (DateTime.TryParse(t.EFFECTENDDATE, out dt))
                    {
                        y.EFFECTENDDATE = dt;
                    }
                    if (DateTime.TryParse(t.EFFECTSTARTDATE, out dt))
                    {
                        y.EFFECTSTARTDATE = dt;
                    }
                    if (DateTime.TryParse(t.LANDDATE, out dt))
                    {
                        y.LANDDATE = dt;
                    }
                    int windLevel;
                    // An unparsable wind level leaves the property at its default.
                    if (int.TryParse(t.LANDINGWINDLEVEL, out windLevel))
                    {
                        y.LANDINGWINDLEVEL = windLevel;
                    }
                    return y;
                });


                //广东逼近情况
                string guangdongcoord = "[[[[117.18091,23.57139],[116.56567,23.03157],[116.12622,22.85452],[115.80762,22.74817],[115.10999,22.80389],[114.84631,22.60119],[114.18164,22.27624],[113.68176,22.52002],[113.5719,22.07277],[111.58887,21.50659],[110.87476,21.39411],[110.53967,20.94334],[110.54517,20.46032],[110.32544,20.25947],[109.94641,20.23886],[109.83655,20.3419]]]]";
                // The string is parsed as a four-level nested array, holding one polygon with one
                // ring.
                var guangdongPolygon = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Double[][][][]>(guangdongcoord);
                var p1 = TyphoonQuery.GetTyphoonByGeometry(0, guangdongPolygon, new int[] { 1 }, null, null, null);
                //福建沿海情况
                string fujiancoord = "[[[[120.44385, 27.12500], [119.87256, 26.38927], [119.68579, 25.88626], [119.59790, 25.44065], [119.30127, 25.23213], [118.64209, 24.51450], [117.92798, 24.12405], [117.23584, 23.57139]]]]";
                var fujianPolygon = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Double[][][][]>(fujiancoord);
                var p2 = TyphoonQuery.GetTyphoonByGeometry(0, fujianPolygon, new int[] { 1 }, null, null, null);
                //海南逼近情况
                string hainancoord = "[[[[110.94202, 19.98298], [111.04639, 19.66259], [110.68384, 19.34155], [110.52454, 18.95236], [110.55200, 18.76522], [110.42566, 18.64555], [110.26636, 18.66116], [110.07959, 18.45286], [110.06860, 18.37468], [109.78296, 18.40074], [109.73901, 18.21822], [109.45886, 18.18691], [108.66785, 18.50496], [108.63489, 19.28971], [109.20618, 19.70397], [109.16223, 19.80736], [109.30505, 19.91586], [109.48083, 19.88487], [109.64563, 20.02428], [109.91479, 19.98815], [110.16199, 20.06040], [110.65637, 20.14294], [110.92004, 20.00879]]]]";
                var hainanPolygon = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Double[][][][]>(hainancoord);
                var p3 = TyphoonQuery.GetTyphoonByGeometry(0, hainanPolygon, new int[] { 1 }, null, null, null);

                // The three results are concatenated, so a track found by two polygons appears
                // twice. Tracks are filed under the year of their EndTime, so a track crossing a
                // year boundary falls in its end year.
                var Alllandings = p1.Concat(p2).Concat(p3).GroupBy(t => t.EndTime.Year).ToDictionary(t => t.Key, t => t.ToArray());

                r.ForEach(ty =>
                {
                    // The year comes from the landing date, or from the effect start when that is
                    // unknown. If both are unknown the year is 1, and no match is found.
                    int year = ty.LANDDATE.Year;
                    if (ty.LANDDATE == DateTime.MinValue)
                    {
                        year = ty.EFFECTSTARTDATE.Year;
                    }
                    if (Alllandings.ContainsKey(year))
                    {
                        var yearLandings = Alllandings[year];
                        TyphoonBasicInfo tctrack = null;
                        // Matching tries, in order, CNAME, then ENAME, both compared
                        // case-insensitively. Next comes a landing date strictly inside the
                        // track's span, and last the effect window. Each step runs only if the
                        // earlier ones found nothing.
                        if (!string.IsNullOrEmpty(ty.CNAME))
                        {
                            tctrack = yearLandings.FirstOrDefault(t => t.CNAME.ToLower() == ty.CNAME.ToLower());
                        }
                        if (tctrack == null && !string.IsNullOrEmpty(ty.ENAME))
                        {
                            tctrack = yearLandings.FirstOrDefault(t => t.ENAME.ToLower() == ty.ENAME.ToLower());
                        }
                        if (tctrack == null && ty.LANDDATE != DateTime.MinValue)
                        {
                            tctrack = yearLandings.FirstOrDefault(t => t.StartTime < ty.LANDDATE && ty.LANDDATE < t.EndTime);
                        }
                        if (tctrack == null && ty.EFFECTSTARTDATE != DateTime.MinValue && ty.EFFECTENDDATE != DateTime.MinValue)
                        {
                            // The effect start must be after the track start or within 24 hours of
                            // it, and the effect end before the track end or within 72 hours. A
                            // start 18 hours before the track start passes; 30 hours before fails.
                            tctrack = yearLandings.FirstOrDefault(t =>
                                {
                                    return (ty.EFFECTSTARTDATE > t.StartTime || Math.Abs((ty.EFFECTSTARTDATE - t.StartTime).TotalHours) < 24)
                                       && (ty.EFFECTENDDATE < t.EndTime || Math.Abs((ty.EFFECTENDDATE - t.EndTime).TotalHours) < 72);
                                });
                        }
                        if (tctrack != null)
                        {
                            ty.LANDLONGITUDE = tctrack.LNG;
                            ty.LANDLATITUDE = tctrack.LAT;
                            ty.TCNO = tctrack.TCNO;
                            ty.TCIDX = tctrack.TCIDX;
                            // An existing CNAME is kept, but ENAME is always overwritten by the
                            // track's.
                            ty.CNAME = string.IsNullOrEmpty(ty.CNAME) ? tctrack.CNAME : ty.CNAME;
                            ty.ENAME = tctrack.ENAME;
                            // A track TCIDX of 0 is replaced by its parsed TCNO; int.Parse throws
                            // if TCNO is not numeric.
                            if (tctrack.TCIDX == 0)
                            {
                                ty.TCIDX = int.Parse(tctrack.TCNO);
                            }
                            // The distance is in the units returned by Geometry.GetDistance,
                            // truncated to int. It is made negative when the bearing from the
                            // fixed point to the landing point is strictly between 180 and 360.
                            ty.TOSHENZHEN = (int)Geometry.GetDistance(ty.LANDLONGITUDE, ty.LANDLATITUDE, 114.05961, 22.53994);
                            var angle = Geometry.GetAngle(114.05961, 22.53994, ty.LANDLONGITUDE, ty.LANDLATITUDE);
                            if (angle > 180 && angle < 360)
                            {
                                ty.TOSHENZHEN = -ty.TOSHENZHEN;
                            }
                        }
                    }
                });
                // The entries in r have been updated in place by the matching, so the cache stores
                // the matched results.
                MyCacheManager.Add(cachekey, r, DateTime.Now.AddDays(10));
            }
            return r;
        }
    }
}
