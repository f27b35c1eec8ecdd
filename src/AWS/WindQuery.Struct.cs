using DAL;
using System;
using System.Collections.Generic;

namespace BELMEREL.AWS
{
    /// <summary>
    /// 风力等级预警结果
    /// </summary>
    struct AWSLevelForWarning
    {
        public string OBTID;
        public float WD10DF;
        public float WD3SMAXDF;
    }
    /// <summary>
    /// Member names are used directly as column names in the queries, so renaming one changes the
    /// SQL.
    /// </summary>
    public enum AWSWindType
    {
        /// <summary>
        /// 2分钟平均风速
        /// </summary>
        WD2DF,
        /// <summary>
        /// 10分钟平均风速
        /// </summary>
        WD10DF,
        /// <summary>
        /// 3次采样内最大平均风速
        /// </summary>
        WD3SMAXDF,
        /// <summary>
        /// 瞬时风速
        /// </summary>
        WDIDF,
        /// <summary>
        /// 10分钟内最大2分钟平均风速
        /// </summary>
        WD10MAXDF
    }
    /// <summary>
    /// Member names are used as column names; only R01H also reads bridge readings.
    /// </summary>
    public enum AWSRainType
    {
        /// <summary>
        /// 6分钟降雨量
        /// </summary>
        R06M,
        /// <summary>
        /// 12分钟降雨量
        /// </summary>
        R12M,
        /// <summary>
        /// 30分钟降雨量
        /// </summary>
        R30M,
        /// <summary>
        /// 1小时降雨量
        /// </summary>
        R01H,
        /// <summary>
        /// 2小时降雨量
        /// </summary>
        R02H,
        /// <summary>
        /// 3小时降雨量
        /// </summary>
        R03H,
        /// <summary>
        /// 6小时降雨量
        /// </summary>
        R06H,
        /// <summary>
        /// 12小时降雨量
        /// </summary>
        R12H,
        /// <summary>
        /// 24小时降雨量
        /// </summary>
        R24H
    }
    /// <summary>
    /// Member names are used as column names; only T also reads bridge readings.
    /// </summary>
    public enum AWSTemperatureType
    {
        /// <summary>
        /// 1分钟平均气温，单位：度
        /// </summary>
        T,
        /// <summary>
        /// 本日内最高气温，单位：度
        /// </summary>
        MAXT,
        /// <summary>
        /// 本日内最低气温，单位：度
        /// </summary>
        MINT
    }
    /// <summary>
    /// Only U is supported, and it is used as the column name.
    /// </summary>
    public enum AWSHumidityType
    {
        /// <summary>
        /// 1分钟平均相对湿度，单位：%
        /// </summary>
        U
    }
    /// <summary>
    /// 气压单位：hPa
    /// </summary>
    public enum AWSAirpressureType
    {
        /// <summary>
        /// Names are used as column names, and values are returned divided by 10 and truncated.
        /// </summary>
        P, MAXP, MINP
    }
    /// <summary>
    /// One station value for a map layer; pos holds longitude then latitude.
    /// </summary>
    struct AWSCommonField
    {
        public string id;
        public string name;
        public float field;
        public double[] pos;
    }
    /// <summary>
    /// 风向风速列表及风玫瑰
    /// </summary>
    struct AWSWindSpeedListAndRose
    {
        /// <summary>
        /// 台风站指定风向风速值
        /// </summary>
        public List<AWSWindSpeed> windList;
        /// <summary>
        /// 风玫瑰CSV格式数据
        /// </summary>
        public string roseCsv;
    }
    struct AWSWindSpeed
    {
        public string id;
        public string name;
        public float speed;
        public int direct;
        /// <summary>
        /// Longitude then latitude.
        /// </summary>
        public double[] pos;
    }
    public struct AWSWindspeedQV
    {
        public DateTime ddatetime;
        public float minval;
        public float maxval;
        public float Q1;
        public float Q2;
        public float Q3;
    }
    public struct MaxRainStation
    {
        public string obtId;
        public string obtName;
        public DateTime ddatetime;
        public float rain;
        public int rainLevel;
    }
    public struct MaxWindStation
    {
        public string obtId;
        public string obtName;
        public DateTime ddatetime;
        public float windSpeed;
        public int windLevel;
    }
    /// <summary>
    /// levelCount holds seven counters indexed by rain level 0 to 6.
    /// </summary>
    public struct RainStationResJson
    {
        public MaxRainStation[] maxRains;
        public int[] levelCount;
    }
    public struct WindStationResJson
    {
        public MaxWindStation[] maxWinds;
        /// <summary>
        /// CSV with a header row then one row per compass sector.
        /// </summary>
        public string roseCSV;
    }
}
