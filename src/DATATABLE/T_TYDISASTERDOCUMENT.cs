using System;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 台风灾情文档表！
    /// </summary>
    public class T_TYDISASTERDOCUMENT
    {
        /// <summary>
        /// String key, listed as the key column in Tunnel. No sequence is passed, so the caller
        /// supplies it.
        /// </summary>
        public string KEYID { get; set; }
        /// <summary>
        /// 台风国际编号
        /// </summary>
        public int TCIDX { get; set; }
        /// <summary>
        /// 台风名称
        /// </summary>
        public string TYPHOON { get; set; }
        /// <summary>
        /// 灾害类型
        /// </summary>
        public string DISASTER_TYPE { get; set; }
        /// <summary>
        /// 灾害地点
        /// </summary>
        public string DISASTER_LOCAL { get; set; }
        /// <summary>
        /// 灾害开始时间
        /// </summary>
        public DateTime DISASTER_START { get; set; }
        /// <summary>
        /// 灾害结束时间
        /// </summary>
        public DateTime DISASTER_END { get; set; }
        /// <summary>
        /// 文档来源
        /// </summary>
        public string DOCUMENT_ORIGIN { get; set; }
        /// <summary>
        /// 文档标题
        /// </summary>
        public string DOCUMENT_TITLE { get; set; }
        /// <summary>
        /// 文档摘要
        /// </summary>
        [DAL.DbColumn(IsClob = true)]
        public string DOCUMENT_CONTENT { get; set; }

        /// <summary>
        /// DOCUMENT_CONTENT is marked as a CLOB column, so it can hold long text.
        /// </summary>
        public static DAL.Access<T_TYDISASTERDOCUMENT> Tunnel = new DAL.Access<T_TYDISASTERDOCUMENT>(ConnString.CENTERDB, null, new string[] { "KEYID" });
    }
}
