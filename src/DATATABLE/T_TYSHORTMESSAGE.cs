/*
 * Maps a message row of USERNAME, SIGNNAME, MESSAGE, GROUPID and CREATTIME to CENTERDB. Its Tunnel
 * is given KEYID and the sequence SEQ_T_TYSHORTMESSAGE.
 */
using System;

namespace BELMEREL.DATATABLE
{
    public class T_TYSHORTMESSAGE
    {
        public int KEYID { get; set; }
        public string USERNAME { get; set; }
        public string SIGNNAME { get; set; }
        public string MESSAGE { get; set; }
        public int GROUPID { get; set; }
        public DateTime CREATTIME { get; set; }
        public static DAL.Access<T_TYSHORTMESSAGE> Tunnel = new DAL.Access<T_TYSHORTMESSAGE>(ConnString.CENTERDB, null, new string[] { "KEYID" }, "KEYID", "SEQ_T_TYSHORTMESSAGE");
    }
}
