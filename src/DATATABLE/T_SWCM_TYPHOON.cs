using DAL;

namespace BELMEREL.DATATABLE
{
    public class T_SWCM_TYPHOON
    {
        /// <summary>
        /// 主键，T_CD_TYPK.TYKEYID指向它
        /// </summary>
        public long KEYID { get; set; }
        /// <summary>
        /// 台风编号
        /// </summary>
        public string CODE { get; set; }
        /// <summary>
        /// 年份
        /// </summary>
        public int YEAR { get; set; }
        /// <summary>
        /// 中文名
        /// </summary>
        public string NAME { get; set; }
        /// <summary>
        /// 英文名
        /// </summary>
        public string ENNAME { get; set; }
        /// <summary>
        /// 来源
        /// </summary>
        public string SOURCE { get; set; }
        /// <summary>
        /// 强度
        /// </summary>
        public string STRENGTH { get; set; }
        /// <summary>
        /// 中心附近最大风速
        /// </summary>
        public string CENTERMAXWIND { get; set; }
        /// <summary>
        /// 登陆地点
        /// </summary>
        public string LANDPOINTER { get; set; }
        /// <summary>
        /// 登陆区域
        /// </summary>
        public string LANDAREA { get; set; }
        /// <summary>
        /// 登陆日期
        /// </summary>
        public string LANDDATE { get; set; }
        /// <summary>
        /// 登陆风级
        /// </summary>
        public string LANDINGWINDLEVEL { get; set; }
        /// <summary>
        /// 影响开始日期
        /// </summary>
        public string EFFECTSTARTDATE { get; set; }
        /// <summary>
        /// 影响结束日期
        /// </summary>
        public string EFFECTENDDATE { get; set; }
        /// <summary>
        /// 影响最大降水日发生日期
        /// </summary>
        public string MAXRAINDAY { get; set; }
        /// <summary>
        /// 影响累积降水
        /// </summary>
        public string SUMRAIN { get; set; }
        /// <summary>
        /// 影响最大风速发生地区
        /// </summary>
        public string MAXWIND { get; set; }
        /// <summary>
        /// 影响超大风速发生地名
        /// </summary>
        public string GREATWIND { get; set; }
        /// <summary>
        /// Like the other impact fields in this class, stored as text.
        /// </summary>
        public string EFFECTLEVEL { get; set; }

        /// <summary>
        /// The table name is passed explicitly and in lower case, t_swcm_typhoon.
        /// </summary>
        public static Access<T_SWCM_TYPHOON> Tunnel = new Access<T_SWCM_TYPHOON>(ConnString.CENTERDB, "t_swcm_typhoon");
    }
}
