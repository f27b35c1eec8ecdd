/*
 * Plain data holders with no behaviour: an ensemble forecast point with issue time, type, hours,
 * wind, integer pressure and position; a typhoon landing record with names, strength, landing
 * place and time, effect period and rain totals; and basic typhoon information with level, speed,
 * pressure, start and end times, an untyped tag and end coordinates. None of the three declares a
 * Tunnel field.
 */
using DAL;
using System;
using BELMEREL.DATATABLE;

namespace BELMEREL.Model
{
    /// <summary>
    /// EC集合预报的的各个点
    /// </summary>
    public class ECEPPoint
    {
        public string TYPE { get; set; }
        public int HOURS { get; set; }
        public DateTime ISSUE { get; set; }
        public double WIND { get; set; }
        /// <summary>
        /// 中心气压
        /// </summary>
        public Int32 PRES { get; set; }
        public double LNG { get; set; }
        public double LAT { get; set; }
    }

    /// <summary>
    /// 台风登陆表 TYPHOON.LANDING_TYPHOON
    /// </summary>
    public class LANDING_TYPHOON
    {
        public int TCIDX { get; set; }
        public string TCNO { get; set; }
        public string CNAME { get; set; }
        public string ENAME { get; set; }
        public string SOURCE { get; set; }///对台风源换了的情况
        /// <summary>
        /// TD,TS,STS,TY,STY
        /// </summary>
        public string STRENGTH { get; set; }
        /// <summary>
        /// CENTERMAXWIND, MAXRAINDAY and SUMRAIN are float while the coordinates are double, so
        /// they keep only about seven significant digits.
        /// </summary>
        public float CENTERMAXWIND { get; set; }
        public string LANDPOINTER { get; set; }
        public string LANDAREA { get; set; }
        /// <summary>
        /// LANDDATE and the two EFFECT dates are non-nullable, so an unset date reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LANDDATE { get; set; }
        public double LANDLONGITUDE { get; set; }
        public double LANDLATITUDE { get; set; }
        public int LANDINGWINDLEVEL { get; set; }
        public DateTime EFFECTSTARTDATE { get; set; }
        public DateTime EFFECTENDDATE { get; set; }
        public float MAXRAINDAY { get; set; }
        public float SUMRAIN { get; set; }
        public string EFFECTLEVEL { get; set; }
        public int TOSHENZHEN { get; set; }
    }

    /// <summary>
    /// 台风基础信息表
    /// </summary>
    public class TyphoonBasicInfo
    {
        /// <summary>
        /// StartTime and EndTime below are non-nullable DateTime, and TAG is object, so code that
        /// reads TAG must cast it to whatever type was stored.
        /// </summary>
        public string TCNO { get; set; }
        public int TCIDX { get; set; }
        public string ORNO { get; set; }
        public string CNAME { get; set; }
        public string ENAME { get; set; }
        public string TCLEVEL { get; set; }
        public double WINDSPEED { get; set; }
        public double AIRPRESSURE { get; set; }
        /// <summary>
        /// 台风开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 台风结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 2023-06-13 标记位
        /// </summary>
        public object TAG { get; set; }

        /// <summary>
        /// 经末
        /// </summary>
        public double LNG { get; set; }
        /// <summary>
        /// 纬末
        /// </summary>
        public double LAT { get; set; }


    }
}
