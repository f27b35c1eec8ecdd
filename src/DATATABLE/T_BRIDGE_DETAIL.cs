/*
 * Row holder keyed by OBTID with position code, venue, equipment, a float HEIGHT and double LON
 * and LAT, read through a shared Tunnel on ZhuhaiYama.
 */
using System;

namespace BELMEREL.DATATABLE
{
    public class T_BRIDGE_DETAIL
    {
        static  public DAL.Access<T_BRIDGE_DETAIL>  Tunnel = new DAL.Access<T_BRIDGE_DETAIL>(ConnString.ZhuhaiYama);

        public string OBTID { get;set;}
        public string POSITIONCODE { get; set; }
        /// <summary>
        /// VENUEID is Int32 here, while ALL_GRID_EC_DAY_5KM declares VENUEID as Int64.
        /// </summary>
        public Int32 VENUEID { get; set; }
        public string EQUIPMENT { get; set; }
        public float HEIGHT { get; set; }
        public double LON { get; set; }
        public double LAT { get; set; }
        


    }
}
