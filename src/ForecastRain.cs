/*
 * Plain data holders for one forecast point: its times, position, movement speed, wind level, and
 * wind and pressure values from several sources and levels.
 */
using System;

namespace BELMEREL
{
    public class ECForecatValue
    {
        public DateTime ForecastDate { get; set; }
        public DateTime IssueDate_BABJ { get; set; }
        public DateTime IssueDate_EC { get; set; }
        public WeatherValue BABJ { get; set; }
        public WeatherValue EC { get; set; }
        public WeatherValue EC925 { get; set; }
        public WeatherValue EC850 { get; set; }
        public string WindLevel { get; set; }
        public double MoveSpeed { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
    }

    /// <summary>
    /// WeatherValue is a struct, so reading BABJ or EC returns a copy; to change a field, assign a
    /// whole new value to the property.
    /// </summary>
    public struct WeatherValue 
    {
        public double Wind { get; set; }
        public double Airpressure { get; set; }
    }
}
