/*
 * Holds one typhoon forecast point identified by TCIDX, ISSUETYPE and ISSUEDATE. The row carries
 * base position, wind, gust and pressure values, plus three more column groups suffixed EC, EC925
 * and EC850, all read through a CENTERDB Tunnel.
 */
using System;
using DAL;

namespace BELMEREL.DATATABLE
{
    public class T_TYBABJ_ECMWF
    {
        /// <summary>
        /// 发报台风序号
        /// </summary>
        public int TCIDX { get; set; }
        /// <summary>
        /// 台风数据类型
        /// </summary>
        public string ISSUETYPE { get; set; }
        /// <summary>
        /// 发报时间
        /// </summary>
        public DateTime ISSUEDATE { get; set; }
        /// <summary>
        /// 预报时效
        /// </summary>
        public short INTERVALTIME { get; set; }
        /// <summary>
        /// 预报时间
        /// </summary>
        public DateTime FORECASTDATE { get; set; }
        /// <summary>
        /// 预报经度
        /// </summary>
        public double LONGITUDE { get; set; }
        /// <summary>
        /// 预报纬度
        /// </summary>
        public double LATITUDE { get; set; }
        /// <summary>
        /// 预报风速
        /// </summary>
        public double WIND { get; set; }
        /// <summary>
        /// 预报瞬时风速
        /// </summary>
        public double GUST { get; set; }
        /// <summary>
        /// 预报气压
        /// </summary>
        public double AIRPRESSURE { get; set; }

        /// <summary>
        /// Only the EC group has its own issue time and lead time; no group has a gust counterpart.
        /// ISSUEDATA_EC is spelled as it stands.
        /// </summary>
        public DateTime ISSUEDATA_EC { get; set; }
        public short INTERVALTIME_EC { get; set; }
        public double LONGITUDE_EC { get; set; }
        public double LATITUDE_EC { get; set; }
        public double WIND_EC { get; set; }
        public double AIRPRESSURE_EC { get; set; }
        /// <summary>
        /// The EC925 and EC850 groups each repeat just longitude, latitude, wind and pressure.
        /// </summary>
        public double LONGITUDE_EC925 { get; set; }
        public double LATITUDE_EC925 { get; set; }
        public double WIND_EC925 { get; set; }
        public double AIRPRESSURE_EC925 { get; set; }
        public double LONGITUDE_EC850 { get; set; }
        public double LATITUDE_EC850 { get; set; }
        public double WIND_EC850 { get; set; }
        public double AIRPRESSURE_EC850 { get; set; }
        /// <summary>
        /// A static accessor created once per type on CENTERDB, with no table name or key given.
        /// </summary>
        public static Access<T_TYBABJ_ECMWF> Tunnel = new Access<T_TYBABJ_ECMWF>(ConnString.CENTERDB);
    }
}
