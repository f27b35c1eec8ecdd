namespace BELMEREL
{
    /// <summary>
    /// 发送信息结果
    /// </summary>
    public struct SendMessageResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success;
        /// <summary>
        /// 返回的描述信息
        /// </summary>
        public string info;
    }
}
