/*
 * Row class for automatic weather station minute records, read and written through DAL.Access by
 * matching property names to table columns.
 */
using System;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 自动站分钟观测记录：风速、气温、雨量以0.1为单位存储，风向为度
    /// </summary>
    public class OBTMIND
    {
        /// <summary>
        /// 各观测表(T_LOCALOBTMIND、T_OTHEROBTMIND等)以自己的Tunnel覆盖它
        /// </summary>
        static public DAL.Access<OBTMIND> Tunnel = new DAL.Access<OBTMIND>(ConnString.ZhuhaiYama);

        public string OBTID { get; set; }
        public DateTime DDATETIME { get; set; }
        /// <summary>
        /// A NULL column leaves its float at 0, since Access skips DBNull values when reading.
        /// </summary>
        public float T { get; set; }
        public float WD2DF { get; set; }
        public float WD2DD { get; set; }
        public float WD10DF { get; set; }
        public float WD10DD { get; set; }
        public float WD10MAXDF { get; set; }
        public float WD10MAXDD { get; set; }
        public float WDIDF { get; set; }
        public float WDIDD { get; set; }
        public float WD3SMAXDF { get; set; }
        public float WD3SMAXDD { get; set; }
        public float R06M { get; set; }
        public float R12M { get; set; }
        public float R30M { get; set; }
        public float R01H { get; set; }
        public float R02H { get; set; }
        public float R03H { get; set; }
        public float R06H { get; set; }
        public float R12H { get; set; }
        public float R24H { get; set; }
    }
}
