/*
 * Row holder for timestamped readings keyed by OBTID and FD_TAGNAME, with every measured value as
 * double, read through a shared Tunnel on the ZhuhaiYama connection.
 */
using System;

namespace BELMEREL.DATATABLE
{
    public class T_DF_BRIDGE
    {
         
        static public DAL.Access<T_DF_BRIDGE> Tunnel= new DAL.Access<T_DF_BRIDGE> (ConnString.ZhuhaiYama);
        
        public string OBTID { get; set; }
        public string FD_TAGNAME { get; set; }
        /// <summary>
        /// Non-nullable, so an unset DDATETIME reads as DateTime.MinValue.
        /// </summary>
        public DateTime DDATETIME { get; set; }
        public double RAIN { get; set; }
        public double T { get; set; }
        public double U { get; set; }
        public double VIS { get; set; }
        public double WD2DF { get; set; }
        public double WD2DD { get; set; }
        public double WD10DF { get; set; }
        public double WD10DD { get; set; }
        public double WD3SMAXWF { get; set; }
        public double WD3SMAXWD { get; set; }
    }
}
