/*
 * Extends OBTMIND with a local station number and a time field, bound to ZhuhaiYama through its
 * Tunnel.
 */
using System;
using DAL;

namespace BELMEREL.DATATABLE
{
    public class T_LOCALOBTDAYD : OBTMIND
    {
        /// <summary>
        /// 本地站号
        /// </summary>
        public int R2020 { get; set; }
        public DateTime WD10MAXTIME { get; set; }
        public static Access<T_LOCALOBTDAYD> Tunnel = new Access<T_LOCALOBTDAYD>(ConnString.ZhuhaiYama);
    }
}
