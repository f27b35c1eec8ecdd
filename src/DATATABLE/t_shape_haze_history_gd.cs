/*
 * Maps a haze history row to CENTERDB: a timestamp, int AVGU, double AVGV, ISHAZE and HAZEDAYS
 * counts, and a station name.
 */
using System;
using System.Web;
using DAL;

namespace BELMEREL.DATATABLE
{
    public class t_shape_haze_history_gd
    {
        public DateTime DDATETIME { get; set; }
        public int AVGU { get; set; }
        public double AVGV { get; set; }
        public int ISHAZE { get; set; }
        public int HAZEDAYS { get; set; }
        public string OBTNAME { get; set; }



        public static Access<t_shape_haze_history_gd> Tunnel = new Access<t_shape_haze_history_gd>(ConnString.CENTERDB);
    }
}
