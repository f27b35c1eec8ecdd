/*
 * Defines the typhoon track row types. WINDTRACK holds the shared position, time, wind, pressure
 * and motion fields, and T_TYFORECAST and T_TYREALROUTE inherit it. T_TYREALROUTE_BEST in turn
 * extends T_TYREALROUTE. T_TYFORECAST_GRID describes grid cells with corner coordinates and
 * probabilities. WINDRADII reads wind-circle radii from the same table as T_TYREALROUTE by reusing
 * that accessor's TableName.
 */
using System;
using DAL;

namespace BELMEREL.DATATABLE
{
    public class T_TYFORECAST : WINDTRACK
    {
        /// <summary>
        /// KEYID and MEMO carry DbColumn Ignore, setting them apart from the WINDTRACK and other
        /// columns in the DAL mapping.
        /// </summary>
        [DAL.DbColumn(Ignore = true)]
        public int KEYID { get; set; }
        public string TCNO { get; set; }
        public string CNAME { get; set; }
        public string ENAME { get; set; }
        public string ISSUETYPE { get; set; }
        public int INTERVALTIME { get; set; }
        public DateTime FORECASTDATE { get; set; }
        public string TCLEVEL { get; set; }
        [DAL.DbColumn(Ignore = true)]
        public string MEMO { get; set; }

        /// <summary>
        /// Given KEYID in the key array and again with the sequence name SEQ_T_TYFORECAST.
        /// </summary>
        public static Access<T_TYFORECAST> Tunnel = new Access<T_TYFORECAST>(ConnString.CENTERDB, null, new string[] { "KEYID" }, "KEYID", "SEQ_T_TYFORECAST");
    }
    /// <summary>
    /// 路径预报网格化表
    /// </summary>
    public class T_TYFORECAST_GRID
    {
        /// <summary>
        /// eg:20110334_136_18
        /// 年份_路径方向_时效
        /// </summary>
        public string CODE { get; set; }
        /// <summary>
        /// X网格序列 0起始
        /// </summary>
        public int XINDEX { get; set; }
        /// <summary>
        /// Y网格序列 0起始
        /// </summary>
        public int YINDEX { get; set; }
        /// <summary>
        /// 网格矩形面积左下角经度
        /// </summary>
        public double X1 { get; set; }
        /// <summary>
        /// 网格矩形面积左下角纬度
        /// </summary>
        public double Y1 { get; set; }
        /// <summary>
        /// 网格矩形面积右上角经度
        /// </summary>
        public double X2 { get; set; }
        /// <summary>
        /// 网格矩形面积右上角 纬度
        /// </summary>
        public double Y2 { get; set; }
        /// <summary>
        /// DX and DY are decimal while the corner fields are double, so arithmetic mixing them
        /// needs an explicit conversion.
        /// </summary>
        public decimal DX { get; set; }
        public decimal DY { get; set; }
        /// <summary>
        /// 移向
        /// </summary>
        public string MOVEDIR { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string MEMO { get; set; }
        /// <summary>
        /// 概率
        /// </summary>
        public double PROBABILITY { get; set; }
        /// <summary>
        /// 路径条数
        /// </summary>
        public int ROUTECOUNT { get; set; }
        
        /// <summary>
        /// Tunnel on CENTERDB with no table name or keys given.
        /// </summary>
        public static Access<T_TYFORECAST_GRID> Tunnel = new Access<T_TYFORECAST_GRID>(ConnString.CENTERDB);
    }
    /// <summary>
    /// 台风的非实况点：预报点
    /// </summary>
    public class WINDRADII
    {
        /// <summary>
        /// 登陆经度
        /// </summary>
        public double LONGITUDE { get; set; }

        /// <summary>
        /// 登陆纬度
        /// </summary>
        public double LATITUDE { get; set; }
        /// <summary>
        /// 7级风圈半径
        /// </summary>
        public double SEVENRADII { get; set; }
        /// <summary>
        /// 10级风圈半径
        /// </summary>
        public double TENRADII { get; set; }

        /// <summary>
        /// The single SEVENRADII is kept alongside four quadrant radii for the same circle.
        /// </summary>
        public double SEVENRADII_NE { get; set; }
        public double SEVENRADII_SE { get; set; }
        public double SEVENRADII_SW { get; set; }
        public double SEVENRADII_NW { get; set; }


        /// <summary>
        /// The same four quadrants for the TENRADII circle.
        /// </summary>
        public double TENRADII_NE { get; set; }
        public double TENRADII_SE { get; set; }
        public double TENRADII_SW { get; set; }
        public double TENRADII_NW { get; set; }


        /// <summary>
        /// This circle has only quadrant fields and no single radius.
        /// </summary>
        public double TWELVERADII_NE { get; set; }
        public double TWELVERADII_SE { get; set; }
        public double TWELVERADII_SW { get; set; }
        public double TWELVERADII_NW { get; set; }

        /// <summary>
        /// Reading T_TYREALROUTE.Tunnel here runs that type's static setup first. WINDRADII then
        /// follows whatever table T_TYREALROUTE maps to.
        /// </summary>
        public static DAL.Access<WINDRADII> Tunnel = new DAL.Access<WINDRADII>(ConnString.CENTERDB, T_TYREALROUTE.Tunnel.TableName);
    }
    /// <summary>
    /// Has no Tunnel of its own; its fields reach the database only through the derived row types.
    /// </summary>
    public class WINDTRACK
    {
        /// <summary>
        /// 台风系统流水号
        /// </summary>
        public int TCIDX { get; set; }
        /// <summary>
        /// 预测点经度
        /// </summary>
        public double LONGITUDE { get; set; }
        /// <summary>
        /// 预测点纬度
        /// </summary>
        public double LATITUDE { get; set; }
        /// <summary>
        /// 预报点时间
        /// </summary>
        public DateTime ISSUEDATE { get; set; }
        /// <summary>
        /// 预测点近中心最大风速
        /// </summary>
        public double WIND { get; set; }
        /// <summary>
        /// 近中心气压，
        /// </summary>
        public double AIRPRESSURE { get; set; }
        /// <summary>
        /// 预测点移速MOVESPEED
        /// </summary>
        public double MOVESPEED { get; set; }
        /// <summary>
        /// 预测点移动方向
        /// </summary>
        public string MOVEDIR { get; set; }

    }
    public class T_TYREALROUTE : WINDTRACK
    {
        /// <summary>
        /// 台风编号
        /// </summary>
        public string TCNO { get; set; }
        /// <summary>
        /// 预测点中文名
        /// </summary>
        public string CNAME { get; set; }
        /// <summary>
        /// 预测点英文名
        /// </summary>
        public string ENAME { get; set; }
        /// <summary>
        ///  预报资源定义，来自导出表，实况，预报  1实况 2预报
        /// </summary>
        public string ISSUETYPE { get; set; }
        /// <summary>
        /// TCLEVEL is a string while WINDSCALE is an int.
        /// </summary>
        public string TCLEVEL { get; set; }
        public int WINDSCALE { get; set; }

        /// <summary>
        /// Only the connection is given; WINDRADII reads its TableName.
        /// </summary>
        public static DAL.Access<T_TYREALROUTE> Tunnel = new DAL.Access<T_TYREALROUTE>(ConnString.CENTERDB);
    }

    /// <summary>
    /// Inherits every T_TYREALROUTE and WINDTRACK field and adds KEYID and ORNO.
    /// </summary>
    public class T_TYREALROUTE_BEST : T_TYREALROUTE
    {
        public int KEYID { get; set; }
        /// <summary>
        /// 国际编号
        /// </summary>
        public string ORNO { get; set; }
        /// <summary>
        /// This static field hides T_TYREALROUTE.Tunnel, so T_TYREALROUTE_BEST.Tunnel and
        /// T_TYREALROUTE.Tunnel are separate accessors.
        /// </summary>
        public static DAL.Access<T_TYREALROUTE_BEST> Tunnel = new DAL.Access<T_TYREALROUTE_BEST>(ConnString.CENTERDB);
    }
}
