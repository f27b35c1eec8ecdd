/*
 * Plain holder of a timestamp and three Int32 values, with no Tunnel.
 */
using System;

namespace BELMEREL.DATATABLE
{
    public class OBTfactors
    {
        public DateTime DDATETIME { get; set; }
        public Int32 WD10DF { get; set; }
        public Int32 T { get; set; }
        public Int32 R03H { get; set; }
    }
}
