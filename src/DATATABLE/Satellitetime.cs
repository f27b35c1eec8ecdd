using DAL;
using System;

namespace BELMEREL.DATATABLE
{
    public class Satellitetime
    {//内存化的
        /// <summary>
        /// Uses the lws9649 connection, not the ZhuhaiYama connection used by most tables here.
        /// </summary>
        static public DAL.Access<Satellitetime> Tunnel = new DAL.Access<Satellitetime>(ConnString.lws9649);
        public DateTime DDATETIME { get; set; }
    }
}
