using System;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// Maximum temperature forecasts linked to a typhoon through TCNO and TCIDX.
    /// </summary>
    public class T_SZMAXTEMP_FORECAST
    {
        /// <summary>
        /// 台风编号
        /// </summary>
        public string TCNO { get; set; }

        /// <summary>
        /// 台风序列号
        /// </summary>
        public int TCIDX { get; set; }

        /// <summary>
        /// 发报时间
        /// </summary>
        public DateTime ISSUEDATE { get; set; }

        /// <summary>
        /// 实况类型
        /// </summary>
        public string ISSUETYPE { get; set; }

        /// <summary>
        /// 最高温度
        /// </summary>
        public double MAXTEMP { get; set; }

        /// <summary>
        /// 预测区域
        /// </summary>
        public string AREANAME { get; set; }

        /// <summary>
        /// 站点编号
        /// </summary>
        public string OBTID { get; set; }

        /// <summary>
        /// 24小时后最高温度
        /// </summary>
        public double MAXTEMP24H { get; set; }

        /// <summary>
        /// 48小时后最高温度
        /// </summary>
        public double MAXTEMP48H { get; set; }

        /// <summary>
        /// 72小时后最高温度
        /// </summary>
        public double MAXTEMP72H { get; set; }

        /// <summary>
        /// 登录24心啊时最高温度
        /// </summary>
        public double MAXT24HLIVE { get; set; }

        /// <summary>
        /// 登陆48小时最高温度
        /// </summary>
        public double MAXT48HLIVE { get; set; }

        /// <summary>
        /// 登录72小时最高温度
        /// </summary>
        public double MAXT72HLIVE { get; set; }

        /// <summary>
        /// One row per typhoon and issue time, holding maximum temperature forecasts for 24, 48 and
        /// 72 hours together with the observed values.
        /// </summary>
        public static DAL.Access<T_SZMAXTEMP_FORECAST> Tunnel = new DAL.Access<T_SZMAXTEMP_FORECAST>(ConnString.CENTERDB);
    }
}
