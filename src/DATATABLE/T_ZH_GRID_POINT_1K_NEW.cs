/*
 * Pairs an int GIFTCODE grid cell with a station OBTID, read through a Tunnel on ZHDOCEAN.
 */
using DAL;

namespace BELMEREL.DATATABLE
{
    public class T_ZH_GRID_POINT_1K_NEW
    {
        public int GIFTCODE { get; set; }
        public string OBTID { get; set; }
        public static Access<T_ZH_GRID_POINT_1K_NEW> Tunnel = new Access<T_ZH_GRID_POINT_1K_NEW>(ConnString.ZHDOCEAN);
    }
}
