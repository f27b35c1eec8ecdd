using System;
using DAL;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 台风数值预报实况集
    /// </summary>
    public class T_MODELFORECAST
    {
        /// <summary>
        /// Numeric key, filled from the sequence named in Tunnel.
        /// </summary>
        public int KEYID { get; set; }
        /// <summary>
        /// 预测台风ID
        /// </summary>
        public string REFID { get; set; }
        /// <summary>
        /// 预测台风编号
        /// </summary>
        public string REFTC { get; set; }
        /// <summary>
        /// 预测台风序列
        /// </summary>
        public int TCIDX { get; set; }
        /// <summary>
        /// 台风国内编号
        /// </summary>
        public string TCNO { get; set; }
        /// <summary>
        /// 发报时间
        /// </summary>
        public DateTime ISSUEDATE { get; set; }
        /// <summary>
        /// 预测模式
        /// </summary>
        public string MODEL { get; set; }
        /// <summary>
        /// 实况类型
        /// </summary>
        public string ISSUETYPE { get; set; }
        /// <summary>
        /// 时效
        /// </summary>
        public int INTERVALTIME { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public double LONGITUDE { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public double LATITUDE { get; set; }
        /// <summary>
        /// 风速
        /// </summary>
        public double WIND { get; set; }
        /// <summary>
        /// 气压
        /// </summary>
        public int AIRPRESSURE { get; set; }
        /// <summary>
        /// KEYID is passed to Access together with the sequence SEQ_TOP_MODELFORECAST, so new rows
        /// take their key from that sequence.
        /// </summary>
        public static Access<T_MODELFORECAST> Tunnel = new Access<T_MODELFORECAST>(ConnString.CENTERDB, null, null, "KEYID", "SEQ_TOP_MODELFORECAST");
    }
}
