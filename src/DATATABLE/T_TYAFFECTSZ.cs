using System;
using DAL;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// Impact summary of one typhoon, keyed by TCNO and TCIDX. It covers landfall and the extremes
    /// of rain and wind.
    /// </summary>
    public class T_TYAFFECTSZ
    {
        /// <summary>
        /// 国内台风编号
        /// </summary>
        public string TCNO { get; set; }
        /// <summary>
        /// 台风序列号
        /// </summary>
        public int TCIDX { get; set; }
        /// <summary>
        /// 台风国际编号
        /// </summary>
        public string ORNO { get; set; }
        /// <summary>
        /// 中文名
        /// </summary>
        public string CNAME { get; set; }
        /// <summary>
        /// 英文名
        /// </summary>
        public string ENAME { get; set; }
        /// <summary>
        /// 影响市县
        /// </summary>
        public string AFFECTSZ { get; set; }
        /// <summary>
        /// 登陆经度
        /// </summary>
        public double LAND_LONITUDE { get; set; }
        /// <summary>
        /// 登陆纬度
        /// </summary>
        public double LAND_LATITUDE { get; set; }
        /// <summary>
        /// 登陆时最大风速
        /// </summary>
        public double LAND_WINDMAX { get; set; }
        /// <summary>
        /// 登陆时间
        /// </summary>
        public DateTime LAND_TIME { get; set; }
        /// <summary>
        /// 影响起始时间
        /// </summary>
        public DateTime STARTDATE { get; set; }
        /// <summary>
        /// 影响结束时间
        /// </summary>
        public DateTime ENDDATE { get; set; }
        /// <summary>
        /// 24小时最大雨量
        /// </summary>
        public double MAXRAIN24H { get; set; }
        /// <summary>
        /// 72小时累积雨量
        /// </summary>
        public double MAXRAIN72H { get; set; }
        /// <summary>
        /// 影响最大10分钟风速
        /// </summary>
        public double MAXWIND10DF { get; set; }
        /// <summary>
        /// 影响最大3秒极大风速
        /// </summary>
        public double WIND3SMAXDF { get; set; }

        /// <summary>
        /// Read and written in CENTERDB.
        /// </summary>
        public static Access<T_TYAFFECTSZ> Tunnel = new Access<T_TYAFFECTSZ>(ConnString.CENTERDB);
    }
}
