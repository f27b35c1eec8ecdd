namespace BELMEREL.DATATABLE
{
    public class TUSER
    {
        /// <summary>
        /// Gives an explicit schema-qualified table name on the ZhuhaiYama connection.
        /// </summary>
        static public DAL.Access<TUSER> Tunnel = new DAL.Access<TUSER>(ConnString.ZhuhaiYama,"LWS.TUSER");

        public string USERNAME { get; set; }
        public string UPASSWORD { get; set; }
        public string UPRIVATE { get; set; }
        public string SYSPRIVATE { get; set; }
        public string GROUPNAME { get; set; }
    }
}
