/*
 * Maps a reference document of KEYID, SUBJECT, TITLE, FTYPE and a CONTENT column flagged IsClob.
 * Its CENTERDB Tunnel is given KEYID.
 */
using DAL;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 台风参考资料收集
    /// </summary>
    public class WIKIDocument
    {
        public string KEYID { get; set; }
        public string SUBJECT { get; set; }
        public string TITLE { get; set; }
        [DAL.DbColumn(IsClob=true)]
        public string CONTENT { get; set; }
        public int FTYPE { get; set; }

        public static Access<WIKIDocument> Tunnel = new Access<WIKIDocument>(ConnString.CENTERDB, null, new string[] { "KEYID" });
    }
}
