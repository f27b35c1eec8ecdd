/*
 * Works on a spherical Earth of radius 6371 km, with degrees in and out and longitude first. It
 * gives the great-circle distance, the initial bearing, the point reached along a bearing, and the
 * angle at a start point between two bearings. IntersectPoint instead treats longitude and
 * latitude as plane coordinates, and TyphoonQuery uses it to find where track segments cross
 * lines.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 球面计算：距离为米，角度为度，坐标为经度在前
    /// </summary>
    public class Geometry
    {
        const double EarthRadius = 6371000;

        static double Rad(double d)
        {
            return d * Math.PI / 180;
        }

        static double Deg(double r)
        {
            return r * 180 / Math.PI;
        }

        /// <summary>
        /// 两点间大圆距离(米)
        /// </summary>
        public static double GetDistance(double lon1, double lat1, double lon2, double lat2)
        {
            double a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            // Haversine formula. Math.Min keeps rounding from pushing sqrt(a) above 1, which would
            // make Asin return NaN for nearly antipodal points.
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>
        /// 从第一点到第二点的方位角，正北起顺时针0-360
        /// </summary>
        public static double GetAngle(double lon1, double lat1, double lon2, double lat2)
        {
            double y = Math.Sin(Rad(lon2 - lon1)) * Math.Cos(Rad(lat2));
            double x = Math.Cos(Rad(lat1)) * Math.Sin(Rad(lat2)) - Math.Sin(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Cos(Rad(lon2 - lon1));
            // Atan2 gives -180..180, so adding 360 and taking the remainder maps -90, due west, to
            // 270.
            return (Deg(Math.Atan2(y, x)) + 360) % 360;
        }

        /// <summary>
        /// 从lonlat沿方位角angle走distance米到达的点
        /// </summary>
        public static double[] GetCoordinate(double[] lonlat, double distance, double angle)
        {
            double d = distance / EarthRadius;
            double lat1 = Rad(lonlat[1]);
            // d is the distance as an angle in radians; the returned longitude is not wrapped into
            // -180..180.
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(Rad(angle)));
            double lon2 = Rad(lonlat[0]) + Math.Atan2(Math.Sin(Rad(angle)) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            return new double[] { Deg(lon2), Deg(lat2) };
        }

        /// <summary>
        /// 起点处预报点与实况点之间的夹角(0-180)
        /// </summary>
        public static double TriangleAngle(double lon0, double lat0, double lonF, double latF, double lonA, double latA)
        {
            // Bearings 350 and 10 differ by 340, which folds to 20.
            double angle = Math.Abs(GetAngle(lon0, lat0, lonF, latF) - GetAngle(lon0, lat0, lonA, latA));
            return angle > 180 ? 360 - angle : angle;
        }

        /// <summary>
        /// 线段a1-a2与b1-b2的交点{经度,纬度}，不相交为null
        /// </summary>
        public static double[] IntersectPoint(double[] a1, double[] a2, double[] b1, double[] b2)
        {
            // Cross product of the two directions. Zero means parallel or collinear segments,
            // which give null even when they overlap.
            double d = (a2[0] - a1[0]) * (b2[1] - b1[1]) - (a2[1] - a1[1]) * (b2[0] - b1[0]);
            if (d == 0)
                return null;
            double t = ((b1[0] - a1[0]) * (b2[1] - b1[1]) - (b1[1] - a1[1]) * (b2[0] - b1[0])) / d;
            double u = ((b1[0] - a1[0]) * (a2[1] - a1[1]) - (b1[1] - a1[1]) * (a2[0] - a1[0])) / d;
            // t and u give positions along each segment, from 0 at its first point to 1 at its
            // second. a (0,0)-(2,0) and b (1,-1)-(1,1) give d=4, t=0.5, u=0.5 and the point (1,0).
            if (t < 0 || t > 1 || u < 0 || u > 1)
                return null;
            return new double[] { a1[0] + t * (a2[0] - a1[0]), a1[1] + t * (a2[1] - a1[1]) };
        }
    }
}
