namespace BELMEREL
{
    /// <summary>
    /// 观测站区域范围
    /// </summary>
    public enum Region
    {
        /// <summary>
        /// Picks both the source table and the station list used to filter results.
        /// </summary>
        local = 0, guangdong = 1
    }

    /// <summary>
    /// 时间间隔
    /// </summary>
    public enum TimeInterval
    {
        /// <summary>
        /// Picks the table, and how the query time is truncated.
        /// </summary>
        MINUTE, HOUR, DAY
    }
}
