using DAL;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// T_ZH_GRID_FORECAST珠海官网1K预报数据
    /// </summary>
    public class T_ZH_GRID_FORECAST
    {
        /// <summary>
        /// WDIR10M	float(8)	是	10米风向(度)
        /// </summary>
        public double WDIR10M { get; set; }
        /// <summary>
        /// WSPD10M	float(8)	是	10米风速(m/s)
        /// </summary>
        public double WSPD10M { get; set; }

        /// <summary>
        /// VISI	float(8)	是	能见度(公里)
        /// </summary>
        public double VISI { get; set; }

        /// <summary>
        /// CLCT	float(8)	是	云量(%)
        /// </summary>
        public double CLCT { get; set; }

        /// <summary>
        /// RHSFC	float(8)	是	相对湿度(pct)
        /// </summary>
        public double RHSFC { get; set; }

        /// <summary>
        /// WEEK字节星期几！空！
        /// </summary>
        [DAL.DbColumn(Ignore = true)]
        public string WEEK { get; set; }

        /// <summary>
        /// FORMATTIME格式化格式结束 T_ZH_GRID_FORECAST为 yyyyMMddhh
        /// </summary>
        [DAL.DbColumn(Ignore = true)]
        public string FORMATTIME { get; set; }
        /// <summary>
        /// MAXT格式化格式结束 T_ZH_GRID_FORECAST为MAXT
        /// </summary>
        [DAL.DbColumn(Ignore = true)]
        public double MAXT { get; set; }
        /// <summary>
        /// MINT格式化格式结束 T_ZH_GRID_FORECAST为MINT
        /// </summary>
        [DAL.DbColumn(Ignore = true)]
        public double MINT { get; set; }
        /// <summary>
        /// R24H格式化格式结束 T_ZH_GRID_FORECAST为R24H
        /// </summary>
        [DAL.DbColumn(Ignore = true)]
        public double R24H { get; set; }
        /// <summary>
        /// PNG格式化格式结束 
        /// </summary>
        [DAL.DbColumn(Ignore = true)]
        public string PNG { get; set; }
        /// <summary>
        /// Forecast values read from ZHDOCEAN. The Ignore fields are not columns and are filled
        /// after reading.
        /// </summary>
        public static Access<T_ZH_GRID_FORECAST> Tunnel = new Access<T_ZH_GRID_FORECAST>(ConnString.ZHDOCEAN);


    }
}
