/*
 * Row holder for daily grid values per VENUEID and FORECASTID, with T2M, RAIN, WIND10 and ANGLE10
 * kept as double and read through a Tunnel on the ZhuhaiYama connection.
 */
using Oracle.ManagedDataAccess.Client;
using System;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 2022-04-06 python的程序生成的EC数据，所以类型为double
    /// </summary>
    public class ALL_GRID_EC_DAY_5KM
    {
        /// <summary>
        /// Static, so one Access instance is shared by every caller of this type.
        /// </summary>
        static public DAL.Access<ALL_GRID_EC_DAY_5KM> Tunnel = new DAL.Access<ALL_GRID_EC_DAY_5KM>(ConnString.ZhuhaiYama);
        public DateTime DDATETIME { get; set; }
        public Int64 VENUEID { get; set; }
        public double T2M { get; set; }
        public double RAIN { get; set; }
        public double WIND10 { get; set; }
        public double ANGLE10 { get; set; }
        /// <summary>
        /// 应该是表GRID_1DAY_FORECAST_ID  的预报ID号
        /// </summary>
        public Int64 FORECASTID { get; set; }
    }
}
