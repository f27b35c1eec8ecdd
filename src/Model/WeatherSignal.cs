/*
 * Plain data class holding the fields of one weather warning signal, with no behavior.
 */
using System;

namespace BELMEREL.Model
{
    /// <summary>
    /// 天气警报信号
    /// </summary>
    public class WeatherSignal
    {
        public string WARNTYPE { get; set; }
        public DateTime ISSUEDATE { get; set; }
        public int ISSUETYPE { get; set; }
        public string MESSAGE { get; set; }
        public string PICURL { get; set; }
        public string SIGNTYPE { get; set; }
    }
}
