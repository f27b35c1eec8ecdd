/*
 * Holds one warning signal row: issue time and optional end time, city, station, position, level,
 * type and state; TyphoonWarning reads these rows, copies them and builds new ones.
 */
using DAL;
using System;

namespace BELMEREL.DATATABLE
{
    public class T_FOREWARNSIGNAL
    {
        static public Access<T_FOREWARNSIGNAL> Tunnel = new Access<T_FOREWARNSIGNAL>(ConnString.ZhuhaiYama);
        public DateTime DDATETIME { get; set; }
        public DateTime? ENDTIME { get; set; }
        public string CITY { get; set; }
        public string OBTID { get; set; }
        public string STNAME { get; set; }
        public double LNG { get; set; }
        public double LAT { get; set; }
        public int WARNLEVEL { get; set; }
        public string WARNTYPE { get; set; }
        public string WARNSTATE { get; set; }


        /// <summary>
        /// CONTENT is the only property marked Ignore; GetDalsarexSignalWarning fills it from the
        /// feed's modelContent.
        /// </summary>
        [DbColumnAttribute(Ignore = true)]
        public string CONTENT { get; set; }


    }
}
