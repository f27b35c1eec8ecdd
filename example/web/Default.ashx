<%@ WebHandler Language="C#" Class="DefaultHandler" %>
using System;
using System.Web;
using BELMEREL;
using BELMEREL.AWS;
using Newtonsoft.Json;

/// <summary>
/// A page of the web site: the forecast comparison of typhoon 2409, the wind map of the Zhuhai
/// stations at 08:00 today, and the wind at Hong Kong-Zhuhai-Macau Bridge along a path.
/// </summary>
public class DefaultHandler : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        var forecast = TyphoonForecast.GetTyphoonForecast(12409, new DateTime(2024, 9, 6, 12, 0, 0), new[] { "RJTD" });
        var stations = JsonConvert.DeserializeObject(WindQuery.GetWindSpeed(AWSWindType.WD10DF, TimeInterval.MINUTE, DateTime.Today.AddHours(8), Region.local));
        var bridgeWind = WindQuery.CalculateOBTWind("G3970", "TY", new[] { 113.5, 22.5 }, new[] { new[] { 110.0, 26.0 }, new[] { 110.25, 26.0 }, new[] { 110.5, 26.0 } });
        context.Response.ContentType = "application/json";
        context.Response.Write(JsonConvert.SerializeObject(new { forecast, stations, bridgeWind }, Formatting.Indented));
    }
}
