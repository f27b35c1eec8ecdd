using System;
using Oracle.ManagedDataAccess.Client;

namespace BELMEREL
{
    /// <summary>
    /// 台风定位评估
    /// </summary>
    public struct PositonInspection
    {
        /// <summary>
        /// 时间表
        /// </summary>
        public DateTime[] ptime;
        /// <summary>
        /// 类型
        /// </summary>
        public string itype;
        /// <summary>
        /// 预报时效
        /// </summary>
        public int INV;
        /// <summary>
        /// 路径
        /// </summary>
        public double[] STA;
        /// <summary>
        /// 预报点
        /// </summary>
        public double[] FOR;
        /// <summary>
        /// 实际点
        /// </summary>
        public double[] ACT;
        /// <summary>
        /// km/h
        /// </summary>
        public int er_devkm;
        /// <summary>
        /// 角度
        /// </summary>
        public int er_tri_deg;
        /// <summary>
        /// 二维
        /// </summary>
        public double[][] er_stre;
        /// <summary>
        /// 时间变化(enhance)
        /// </summary>
        public double[] act_enh;
        /// <summary>
        /// 预报时间变化
        /// </summary>
        public double[] for_enh;
        /// <summary>
        /// Index of the typhoon this inspection belongs to.
        /// </summary>
        public int tcidx;
        /// <summary>
        /// 台风名字
        /// </summary>
        public string cname;
    }
}
