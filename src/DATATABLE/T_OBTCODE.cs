using DAL;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 站点基本信息表
    /// </summary>
    public class T_OBTCODE 
    {
        /// <summary>
        /// 站点编号
        /// </summary>
        public string OBTID { get; set; }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string OBTNAME { get; set; }
        /// <summary>
        /// 站点状态
        /// </summary>
        public int OBTSTS { get; set; }
        /// <summary>
        /// 区县代码
        /// </summary>
        public string AREAID { get; set; }
        /// <summary>
        /// 区县名称
        /// </summary>
        public string SUBDISTRICT { get; set; }
        /// <summary>
        /// 城镇级别
        /// </summary>
        public int OBTLEVEL { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public double LONGITUDE { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public double LATITUDE { get; set; }
        /// <summary>
        /// 海拔
        /// </summary>
        public double HEIGHT { get; set; }
        /// <summary>
        /// 修正高度
        /// </summary>
        public double FIXHEIGHT { get; set; }
        /// <summary>
        /// 风状态0没有1实时2延迟
        /// </summary>
        public int W_STAT { get; set; }
        /// <summary>
        /// 雨状态0没有1实时2延迟
        /// </summary>
        public int R_STAT { get; set; }
        /// <summary>
        /// 温状态0没有1实时2延迟
        /// </summary>
        public int T_STAT { get; set; }
        /// <summary>
        /// Same pattern as the other *_STAT flags, here for visibility data.
        /// </summary>
        public int V_STAT { get; set; }
        /// <summary>
        /// Station details for the directory, read in the ZhuhaiYama database. AWSCode uses this
        /// table only to fill in missing heights.
        /// </summary>
        public static Access<T_OBTCODE> Tunnel = new Access<T_OBTCODE>(ConnString.ZhuhaiYama);
    }
}
