using DAL;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 台风走势得分统计信息，包括平均得分，路径得分，强度得分等信息
    /// </summary>
    //表/视图名称:T_TYSCORESTAT
    //编号	名称	主键	类型                注释
    //YEAR	年份	是	NUMBER (6)              统计年份
    //ISSUETYPE	预报时效	是	NUMBER (2)      预报时效，24、48、72小时预报
    //INTERVALTIME	预报预见期	是	NUMBER (2)  表示时效中24、48还是72小时，01--24小时预报
    //OFFSET	综合得分指数(台站)	        NUMBER (5,2)Score指数
    public class T_TYSCORESTAT
    {
        /// <summary>
        /// 统计年份
        /// </summary>
        public int YEAR { get; set; }
        /// <summary>
        /// 预报时效，24、48、72小时预报
        /// </summary>
        public string ISSUETYPE { get; set; }
        /// <summary>
        /// 表示时效中24、48还是72小时，01--24小时预报
        /// </summary>
        public int INTERVALTIME { get; set; }
        /// <summary>
        /// 综合得分指数(台站)
        /// </summary>
        public double OFFSET { get; set; }
        /// <summary>
        /// Score statistics, one row per year, ISSUETYPE and INTERVALTIME.
        /// </summary>
        public static Access<T_TYSCORESTAT> Tunnel = new Access<T_TYSCORESTAT>(ConnString.CENTERDB);
    }
}
