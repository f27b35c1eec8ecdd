using System;
using System.IO;
using System.Linq;
using BELMEREL.DATATABLE;
using Xunit;

namespace BELMEREL.Tests
{
    public class TyphoonForecastTests
    {
        [Fact]
        public void GetTyphoonForecast_KeepsLatestIssueOfEachIssuer_AddsBABJ_SkipsJumps()
        {
            var issued = new DateTime(2024, 8, 1, 6, 0, 0);
            Db.Forecast(9101, "BABJ", issued, 0, 120, 20);
            Db.Forecast(9101, "BABJ", issued, 24, 118, 21);
            Db.Forecast(9101, "BABJ", issued, 48, 145, 22);   // more than 20 degrees from the last kept point
            Db.Forecast(9101, "BABJ", issued, 72, 116, 22);
            Db.Forecast(9101, "BABJ", issued.AddHours(-6), 24, 100, 10);   // an older issue
            Db.Forecast(9101, "RJTD", issued, 0, 120.5, 20);
            Db.Forecast(9101, "RJTD", issued, 24, 119, 21);
            Db.Forecast(9101, "PGTW", issued.AddHours(-24), 72, 117, 22);   // issued more than 0.8 days before

            var forecasts = TyphoonForecast.GetTyphoonForecast(9101, issued.AddHours(6), new[] { "RJTD", "PGTW", "bad'" });

            Assert.Equal(new[] { "BABJ", "RJTD" }, forecasts.Keys.OrderBy(k => k));
            Assert.Equal(new[] { 120.0, 118, 116 }, forecasts["BABJ"].Select(f => f.LONGITUDE));
            Assert.Equal(new[] { 0, 24, 72 }, forecasts["BABJ"].Select(f => f.INTERVALTIME));
            Assert.Equal(new[] { 120.5, 119 }, forecasts["RJTD"].Select(f => f.LONGITUDE));
            Assert.Null(TyphoonForecast.GetTyphoonForecast(9101, issued.AddDays(-10), new[] { "BABJ" }));
        }

        [Fact]
        public void GetHistoryForecast_ListsOneIssuersPointsByIssueTime()
        {
            var issued = new DateTime(2024, 8, 3, 0, 0, 0);
            Db.Forecast(9102, "BABJ", issued.AddHours(6), 24, 119, 21);
            Db.Forecast(9102, "BABJ", issued, 24, 118, 20);
            Db.Forecast(9102, "BABJ", issued, 48, 0, 0);
            Db.Forecast(9102, "RJTD", issued, 24, 117, 20);

            var history = TyphoonForecast.GetHistoryForecast(9102, "BABJ", null);

            Assert.Equal(new[] { 118.0, 119 }, history.Select(f => f.LONGITUDE));
            Assert.Equal(new[] { 119.0 }, TyphoonForecast.GetHistoryForecast(9102, "BABJ", issued).Select(f => f.LONGITUDE));
        }

        [Fact]
        public void GridForecast_FindsTheCell()
        {
            Db.Exec("insert into T_TYFORECAST_GRID(CODE,XINDEX,YINDEX,X1,Y1,X2,Y2,PROBABILITY,ROUTECOUNT) values('2011_136_18',501,7,113,22,113.5,22.5,0.35,12)");

            Assert.Equal(0.35, TyphoonForecast.GridForecast(501, 7).PROBABILITY);
            Assert.Equal(12, TyphoonForecast.GridForecast(501, 7).ROUTECOUNT);
            Assert.Null(TyphoonForecast.GridForecast(501, 8));
        }

        [Fact]
        public void getAllECForeCast_GivesOneIssuersForecastsAsECValues()
        {
            var issued = new DateTime(2024, 8, 4, 0, 0, 0);
            Db.Forecast(9103, "ECMF", issued, 24, 118, 21, 33, 975);
            Db.Forecast(9103, "ECMF", issued, 12, 119, 20.5, 30, 980);
            Db.Forecast(9103, "BABJ", issued, 12, 110, 20);

            var values = TyphoonForecast.getAllECForeCast(9103, "ECMF");

            Assert.Equal(new[] { issued.AddHours(12), issued.AddHours(24) }, values.Select(v => v.ForecastDate));
            Assert.Equal(33, values[1].EC.Wind);
            Assert.Equal(975, values[1].EC.Airpressure);
            Assert.Equal(118, values[1].Lon);
        }

        static void Model(int tcidx, string model, string type, DateTime issued, int hours, double lon)
        {
            Db.Exec("insert into T_MODELFORECAST(KEYID,TCIDX,ISSUEDATE,MODEL,ISSUETYPE,INTERVALTIME,LONGITUDE,LATITUDE,WIND,AIRPRESSURE) values(SEQ_TOP_MODELFORECAST.NextVal,:p0,:p1,:p2,:p3,:p4,:p5,21.5,28.5,985)",
                tcidx, issued, model, type, hours, lon);
        }

        [Fact]
        public void ECEPForecast_TakesTheModelsLatestRunAndGroupsItByMember()
        {
            var dt = new DateTime(2024, 8, 5, 12, 0, 0);
            Model(9104, "ecmwf", "EC01", dt.AddHours(-12), 24, 100);
            Model(9104, "ecmwf", "EC01", dt.AddHours(-6), 24, 118);
            Model(9104, "ecmwf", "EC01", dt.AddHours(-6), 48, 117);
            Model(9104, "ecmwf", "EC02", dt.AddHours(-6), 24, 116);
            Model(9104, "ncep", "NC01", dt.AddHours(-3), 24, 119);
            Model(9104, "ncep", "NC01", dt.AddHours(3), 24, 119);

            var result = TyphoonForecast.GetECEPForecast(9104, dt, "ecmwf");

            Assert.Equal(dt.AddHours(-6), result.ModelInfo["ecmwf"]);
            Assert.Equal(dt.AddHours(-3), result.ModelInfo["ncep"]);
            Assert.Equal(new[] { 118.0, 117 }, result.IssueTypeRoute["EC01"].Select(p => p.LNG));
            Assert.Equal(48, result.IssueTypeRoute["EC01"][1].HOURS);
            Assert.Equal(985, result.IssueTypeRoute["EC02"][0].PRES);

            // Entering the page: ncep is preferred when it ran within a day; otherwise the newest model.
            Model(9105, "gfs", "GF01", DateTime.Now.AddHours(-1), 24, 121);
            Model(9105, "ncep", "NC01", DateTime.Now.AddHours(-2), 24, 122);
            Model(9106, "gfs", "GF01", DateTime.Now.AddHours(-1), 24, 121);
            Model(9106, "jma", "JM01", DateTime.Now.AddHours(-2), 24, 122);
            Model(9106, "ncep", "NC01", DateTime.Now.AddDays(-2), 24, 123);

            Assert.Equal(122, TyphoonForecast.GetInitModelForecast(9105)["NC01"][0].LNG);
            Assert.Equal(new[] { "GF01" }, TyphoonForecast.GetInitModelForecast(9106).Keys);
            Assert.Null(TyphoonForecast.GetInitModelForecast(9107));
        }

        [Fact]
        public void GetLastYearTYSCORESTAT_ReadsTheLatestYearBeforeThisOne()
        {
            int year = DateTime.Now.Year;
            foreach (var row in new[] { new object[] { year, 24, 60.5 }, new object[] { year - 1, 48, 70.25 }, new object[] { year - 1, 24, 80.5 }, new object[] { year - 2, 24, 90 } })
                Db.Exec("insert into T_TYSCORESTAT(YEAR,ISSUETYPE,INTERVALTIME,\"OFFSET\") values(:p0,'BABJ',:p1,:p2)", row);

            var stat = TyphoonForecast.GetLastYearTYSCORESTAT("BABJ");

            Assert.Equal(new[] { 24, 48 }, stat.Select(s => s.INTERVALTIME));
            Assert.Equal(new[] { 80.5, 70.25 }, stat.Select(s => s.OFFSET));
            Assert.All(stat, s => Assert.Equal(year - 1, s.YEAR));
        }

        [Fact]
        public void PublicTyphoonForcastInfoList_ReplacesTheSZQXTrackAndCommits()
        {
            var issued = new DateTime(2024, 8, 6, 8, 0, 0);
            Db.Forecast(9108, "SZQX", issued, 24, 100, 10);
            Db.Exec("update T_TYFORECAST set TCNO='2408' where TCIDX=9108");
            string json = "[{\"TCIDX\":9108,\"TCNO\":\"2408\",\"ISSUETYPE\":\"BABJ\",\"ISSUEDATE\":\"2024-08-06T00:00:00\",\"FORECASTDATE\":\"2024-08-06T00:00:00\",\"INTERVALTIME\":0,\"LONGITUDE\":120,\"LATITUDE\":20,\"WIND\":30,\"AIRPRESSURE\":980}," +
                "{\"TCIDX\":9108,\"TCNO\":\"2408\",\"ISSUEDATE\":\"2024-08-06T00:00:00\",\"FORECASTDATE\":\"2024-08-07T00:00:00\",\"INTERVALTIME\":24,\"LONGITUDE\":118,\"LATITUDE\":21,\"WIND\":33,\"AIRPRESSURE\":975}]";

            Db.Exec("insert into T_TYPHOONADMIN(USERNAME,PASSWORD) values('forecaster','pw')");
            Assert.Equal("用户名或密码不正确", TyphoonForecast.PublicTyphoonForcastInfoList("forecaster", "wrong", "2408", issued, json));
            Assert.Equal("发布路径为空", TyphoonForecast.PublicTyphoonForcastInfoList("forecaster", "pw", "2408", issued, "[]"));
            Assert.Equal("输入参数不正确:台风编号", TyphoonForecast.PublicTyphoonForcastInfoList("forecaster", "pw", "2409", issued, json));
            Assert.Equal("输入参数不正确:发布时间", TyphoonForecast.PublicTyphoonForcastInfoList("forecaster", "pw", "2408", issued.AddHours(-8), json));
            Assert.Equal("OK", TyphoonForecast.PublicTyphoonForcastInfoList("forecaster", "pw", "2408", issued, json));

            var stored = T_TYFORECAST.Tunnel.getList("TCIDX=9108 AND ISSUETYPE='SZQX'", "*", null, "INTERVALTIME");
            Assert.Equal(new[] { 120.0, 118 }, stored.Select(f => f.LONGITUDE));
            Assert.Equal(issued.AddHours(24), stored[1].FORECASTDATE);
        }

        [Fact]
        public void GetRJTDciricle_ReadsTheNewestIssuesProbabilityCircles()
        {
            var issued = new DateTime(2024, 8, 7, 0, 0, 0);
            Db.Forecast(9109, "RJTD", issued, 24, 118, 21, memo: "{\"RadiusOfProbabilityCircle\": 200}");
            Db.Forecast(9109, "RJTD", issued, 48, 117, 22, memo: "{\"RadiusOfProbabilityCircle\":350}");
            Db.Forecast(9109, "RJTD", issued, 72, 116, 23, memo: "no circle");
            Db.Forecast(9109, "RJTD", issued.AddHours(-6), 24, 119, 20, memo: "{\"RadiusOfProbabilityCircle\": 100}");

            var circles = TyphoonForecast.GetRJTDciricle(9109, issued.AddHours(3));

            Assert.Equal("[{\"Hour\":24,\"LonLat\":[118.0,21.0],\"Range\":200,\"FDate\":\"2024-08-07T00:00:00\"},{\"Hour\":48,\"LonLat\":[117.0,22.0],\"Range\":350,\"FDate\":\"2024-08-07T00:00:00\"}]",
                Newtonsoft.Json.JsonConvert.SerializeObject(circles.OrderBy(c => c.ToString())));
            Assert.Empty(TyphoonForecast.GetRJTDciricle(9109, issued.AddHours(7)));
        }

        [Fact]
        public void GetForcastIssuetype_ListsTheIssuersOfOneTyphoon()
        {
            var issued = new DateTime(2024, 8, 8, 0, 0, 0);
            Db.Forecast(9110, "BABJ", issued, 24, 118, 21);
            Db.Forecast(9110, "BABJ", issued, 48, 117, 21);
            Db.Forecast(9110, "RJTD", issued, 24, 118, 21);
            Db.Forecast(9110, "ECMWF1", issued, 24, 118, 21);

            Assert.Equal(new[] { "BABJ", "RJTD" }, TyphoonForecast.GetForcastIssuetype(9110).OrderBy(s => s));
        }
    }
}
