/*
 * Row holder of a server number, file path and creation time, reached through a Tunnel on the
 * CENTERDB connection.
 */
using System;

namespace BELMEREL.DATATABLE
{
    public class PageView
    {
        static public DAL.Access<PageView> Tunnel = new DAL.Access<PageView>(ConnString.CENTERDB);

        public Int32 ServerName { get; set; }
        public string FilePath { get; set; }
        public DateTime Creatime { get; set; }
    }
}
