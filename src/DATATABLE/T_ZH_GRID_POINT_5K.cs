/*
 * Maps a 5 km grid point of RECID, X, Y and GIFTCODE through a ZHDOCEAN Tunnel.
 */
using DAL;

namespace BELMEREL.DATATABLE
{
    public class T_ZH_GRID_POINT_5K
    {
        /// <summary>
        /// 对应OBTID
        /// </summary>
        public int RECID { get; set; }

        /// <summary>
        /// X and Y are float, unlike the double coordinates in the station types.
        /// </summary>
        public float X { get; set; }
        public float Y { get; set; }
        /// <summary>
        /// 对应坐标编号如5km网格化中是321241101(五位编号，第一二位表示所在纬度，以北纬21度为起点，第三、四位表示所在的经度，以东经111度为起点，后面五位表示在格点中的左下角标！)
        /// </summary>
        public int GIFTCODE { get; set; }
        public static Access<T_ZH_GRID_POINT_5K> Tunnel = new Access<T_ZH_GRID_POINT_5K>(ConnString.ZHDOCEAN);
    }
}
