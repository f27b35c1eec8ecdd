/*
 * Row holder for stations keyed by OBTID, with name, coordinates, heights, area names, code
 * strings, Int16 settings and Int32 status values, read through a shared Tunnel on ZhuhaiYama.
 */
using System;

namespace BELMEREL.DATATABLE
{
    public class T_GDOBTCODE
    {
        static public DAL.Access<T_GDOBTCODE> Tunnel = new DAL.Access<T_GDOBTCODE>(ConnString.ZhuhaiYama);

        public string OBTID { get; set; }
        public string OBTNAME { get; set; }
        public double LONGITUDE { get; set; }
        public double LATITUDE { get; set; }
        public double HEIGHT { get; set; }
        public double FIXHEIGHT { get; set; }
        public int OBTTYPE { get; set; }
        public string OBTLEVEL { get; set; }
        public string PROVICE { get; set; }
        public string CITY { get; set; }
        public string COUNTY { get; set; }
        public string TOWN { get; set; }
        public string VILLAGE { get; set; }
        public string OBTADDRESS { get; set; }
        public string FLAG { get; set; }
        public string MICAPSCODE { get; set; }
        public string YS { get; set; }
        /// <summary>
        /// TIMETVL, CALP0 and OBTSTS are Int16, so they can hold only values from -32768 to 32767.
        /// </summary>
        public Int16 TIMETVL { get; set; }
        public Int16 CALP0 { get; set; }
        public Int16 OBTSTS { get; set; }
        public Int32 R_STAT { get; set; }
        public Int32 W_STAT { get; set; }
        public Int32 T_STAT { get; set; }
        
        /// <summary>
        /// V_STAT and the five properties after it are the only ones marked Ignore = true on
        /// DbColumnAttribute.
        /// </summary>
        [DAL.DbColumnAttribute(Ignore = true)]
        public Int32 V_STAT { get; set; }
        
        [DAL.DbColumnAttribute(Ignore =true)] 
        public Int16 HIGHLAND { get; set; }
       
        [DAL.DbColumnAttribute(Ignore = true)]
        public Int16 LAND { get; set; }
        
        [DAL.DbColumnAttribute(Ignore = true)]
        public Int16 COASTAL { get; set; }

        /// <summary>
        /// LONGITUDE_GCJ and LATITUDE_GCJ are separate from LONGITUDE and LATITUDE and stay 0 until
        /// some code sets them.
        /// </summary>
        [DAL.DbColumnAttribute(Ignore = true)]
        public double LONGITUDE_GCJ { get; set; }//火星坐标系转
        [DAL.DbColumnAttribute(Ignore = true)]
        public double LATITUDE_GCJ { get; set; }//火星坐标系转

    }
}
