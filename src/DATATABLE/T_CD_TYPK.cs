/*
 * Holds one merged typhoon statistics row: wind maxima, counts and durations of strong wind at
 * several levels, rainfall maxima and counts of stations above rain thresholds, all numeric. Its
 * Tunnel uses the CENTERDB connection and is given the schema-qualified name wwx.T_CD_TYPK as
 * well.
 */
using Oracle.ManagedDataAccess.Client;
using System;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// The fields mix int with Int32 and long with Int64, which C# treats as the same types; the
    /// ...time fields count 10-second units, so a value of 18 means 180 seconds.
    /// </summary>
    public  class T_CD_TYPK
    {
        /// <summary>
        /// Static, so one Access instance is created for the type and shared by every caller.
        /// </summary>
        static public DAL.Access<T_CD_TYPK> Tunnel =new DAL.Access<T_CD_TYPK>(ConnString.CENTERDB, "wwx.T_CD_TYPK");

        //在【谷歌地图】历史台风里需要把一个台风几份记录合并起来，下面字段是合并后的参数，内容如下：
        //  --1.历史台风中小于谷歌地图上台风路径和强度记录的一半的序号。
        public long keyid { get; set; }
        //--   2.谷歌地图上台风路径强度记录的一半对应的台风(合并前的对应一个台风)序号。 
        public Int64 tykeyid { get; set; }
        //--3.本地站点瞬时最大风风速。
        public double wd3smaxdf { get; set; }
        //--4.本地站点10分钟最大风速。
        public double wd10maxdf { get; set; }
        //--5.本地站点瞬时8级风记录的次数。
        public Int32 wd3sLv8num { get; set; }
        //--6.本地站点瞬时10级风记录的次数。
        public Int32 wd3sLv10num { get; set; }
        //--7. 本地站点瞬时12级风记录的次数。
        public int wd3sLv12num { get; set; }
        //--8. 本地站点10分钟6级风记录的次数。
        public Int32 wd10Lv6num { get; set; }
        //--9. 本地站点10分钟8级风记录的次数。
        public int wd10Lv8num { get; set; }
        //--10. 本地站点10分钟10级风记录的次数。
        public Int32 wd10Lv10num { get; set; }
        //--11. 本地大于6级风(3S或10分钟)记录的站点数量。增加的站点统计字段
        public int windobtnum { get; set; }
        //--12. 本地站点瞬时8级风の长时间。(单位:10秒).
        public int wd3sLv8time { get; set; }
        //--13. 本地站点瞬时10级风の长时间。(单位:10秒).
        public int wd3sLv10time { get; set; }
        //--14. 本地站点10分钟6级风の长时间。(单位:10秒).
        public int wd10Lv6time { get; set; }
        //--15. 本地站点10分钟8级风の长时间。(单位:10秒).
        public int wd10Lv8time { get; set; }
        //--16. 本地站点平均台风中心のsumRain 30下限。
        public double avgsumRain { get; set; }
        //--17. 本地站点最大台风中心的sumRain。
        public Double maxsumRain { get; set; }
        //--18. 本地站点最大台风中心dayRain24小时雨量。
        public double maxDayRain { get; set; }
        //--19. 本地站点台风中心of sumRain 50mm以上站点数量。
        public int sumRain50num { get; set; }
        //--20. 本地站点台风中心of sumRain 100mm以上站点数量。
        public Int32 sumRain100num { get; set; }
        //--21. 本地站点台风中心of sumRain 250mm以上站点数量。
        public Int32 sumRain250num { get; set; }
        //--22. 本地站点台风中心of dayRain 50mm以上站点数量。
        public Int32 dayRain50num { get; set; }
        //--23. 本地站点台风中心of dayRain 100mm以上站点数量。
        public Int32 dayRain100num { get; set; }
        //--24. 本地站点台风中心of dayRain 250mm以上站点数量。
        public Int32 dayRain250num { get; set; }
        //--25. 本地大于30的sumRain站点数or 未上码头の大于100的sumRain站点数
        public Int32 rainobtnum { get; set; }
    }
}
