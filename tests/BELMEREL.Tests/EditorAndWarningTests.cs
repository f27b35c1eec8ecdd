/*
 * Tests of the typhoon point editor and of the warning-signal queries. Editor jobs go through
 * AspNetHost because the editor runs within a web request. Edit builds their query string and
 * turns the JSON reply back into the message string. The warning tests insert track points and
 * T_FOREWARNSIGNAL rows and check what TyphoonWarning returns, while the feed tests serve XML or
 * JSON through FeedServer.
 */
using System;
using System.Linq;
using BELMEREL.DATATABLE;
using BELMEREL.Typhoon;
using Xunit;

namespace BELMEREL.Tests
{
    public class EditorAndWarningTests
    {
        /// <summary>
        /// Always user "editor" and typhoon 9701. FormattableString.Invariant keeps '.' as the
        /// decimal mark, so the handler's invariant parse reads the numbers back unchanged.
        /// </summary>
        static string Edit(string job, string pwd, string time, double lng = 119, double lat = 21, double wind = 33, double p = 975)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(AspNetHost.Get(FormattableString.Invariant(
                $"job={job}&user=editor&pwd={pwd}&tcidx=9701&time={time}&lng={lng}&lat={lat}&wind={wind}&p={p}")));
        }

        [Fact]
        public void TyphoonEditor_AddsEditsAndDeletesAPoint_ForAKnownUserAndAddress()
        {
            // The stored password is "secret", so the "SECRET" attempt below is expected to fail.
            Db.Exec("insert into T_TYPHOONADMIN(USERNAME,PASSWORD) values('editor','secret')");
            Db.Track(9701, "1925", new DateTime(2019, 11, 1, 0, 0, 0), 120, 20);
            // The last observed point is 06:00 at (119.5, 20.5), and new points are checked
            // against it.
            Db.Track(9701, "1925", new DateTime(2019, 11, 1, 6, 0, 0), 119.5, 20.5);

            Assert.Equal("用户名或密码不正确", Edit("new", "wrong", "2019-11-01T12:00:00"));
            Assert.Equal("用户名或密码不正确", Edit("new", "SECRET", "2019-11-01T12:00:00"));
            // 06:15 is exactly 15 minutes after the last point and 12:01 is 6 hours 1 minute
            // after; both are expected to be refused. 12:00, exactly 6 hours after, is accepted
            // further down.
            Assert.Equal("预发布的实况点时间，必须位于最后实况点时间后15分钟至6小时之间", Edit("new", "secret", "2019-11-01T06:15:00"));
            Assert.Equal("预发布的实况点时间，必须位于最后实况点时间后15分钟至6小时之间", Edit("new", "secret", "2019-11-01T12:01:00"));
            // 130 is 10.5 degrees from the last point's 119.5, more than the allowed 10.
            Assert.Equal("预发布的实况点的经纬度与最后实况点经纬度值大于10", Edit("new", "secret", "2019-11-01T12:00:00", lng: 130));
            // A wind of 0 is expected to be refused and a pressure of 880 flagged; the defaults 33
            // and 975 pass.
            Assert.Equal("中心风速的有效值是0-100m/s", Edit("new", "secret", "2019-11-01T12:00:00", wind: 0));
            Assert.Equal("中心气压值不正常", Edit("new", "secret", "2019-11-01T12:00:00", p: 880));
            // A valid point: 12:00 at (119, 21) with wind 33 and pressure 975.
            Assert.Equal("ok", Edit("new", "secret", "2019-11-01T12:00:00"));

            // The editor stores its point with ISSUETYPE 'BABJ', while Db.Track uses '1', so this
            // lookup finds only the new point. It carries the track's TCNO, with a scale of 12 and
            // level TY for the 33 m/s wind.
            var added = T_TYREALROUTE.Tunnel.getModel("TCIDX=9701 AND ISSUETYPE='BABJ'");
            Assert.Equal(new DateTime(2019, 11, 1, 12, 0, 0), added.ISSUEDATE);
            Assert.Equal(12, added.WINDSCALE);
            Assert.Equal("TY", added.TCLEVEL);
            Assert.Equal("1925", added.TCNO);
            // A forecast row with INTERVALTIME 0 is also written for the same time.
            Assert.Equal(new DateTime(2019, 11, 1, 12, 0, 0), T_TYFORECAST.Tunnel.getModel("TCIDX=9701 AND INTERVALTIME=0").FORECASTDATE);

            // Edit finds the point by its time, and there is no point at 13:00.
            Assert.Equal("找不到指定编辑的实况点", Edit("edit", "secret", "2019-11-01T13:00:00"));
            // Editing changes both the track row and the 0-hour forecast row.
            Assert.Equal("ok", Edit("edit", "secret", "2019-11-01T12:00:00", lat: 21.2, wind: 40));
            Assert.Equal(21.2, T_TYREALROUTE.Tunnel.getModel("TCIDX=9701 AND ISSUETYPE='BABJ'").LATITUDE);
            Assert.Equal(40, T_TYFORECAST.Tunnel.getModel("TCIDX=9701 AND INTERVALTIME=0").WIND);

            // Deleting removes both rows, and a second delete at the same time reports that there
            // is nothing to delete.
            Assert.Equal("ok", Edit("del", "secret", "2019-11-01T12:00:00"));
            Assert.Null(T_TYREALROUTE.Tunnel.getModel("TCIDX=9701 AND ISSUETYPE='BABJ'"));
            Assert.Null(T_TYFORECAST.Tunnel.getModel("TCIDX=9701"));
            Assert.Equal("找不到待删除的实况点", Edit("del", "secret", "2019-11-01T12:00:00"));
        }

        /// <summary>
        /// city fills both CITY and STNAME through the one :p2; a null end means the signal is
        /// still in force.
        /// </summary>
        static void Signal(DateTime time, DateTime? end, int level, string city = "珠海")
        {
            Db.Exec("insert into T_FOREWARNSIGNAL(DDATETIME,ENDTIME,CITY,STNAME,WARNLEVEL,WARNTYPE) values(:p0,:p1,:p2,:p2,:p3,'typhoon')", time, end, city, level);
        }

        [Fact]
        public void GetTyphoonWarning_AddsOFFRecordsAtTheEndTimes()
        {
            // Track points at 00:00 and at 24 hours. Signals: level 1 from 6 to 12 hours, level 2
            // from 12 hours with no end, and level 3 at 28 hours.
            var t0 = new DateTime(2023, 7, 1, 0, 0, 0);
            Db.Track(9801, "2305", t0, 116, 20);
            Db.Track(9801, "2305", t0.AddHours(24), 114, 21.5);
            Signal(t0.AddHours(6), t0.AddHours(12), 1);
            Signal(t0.AddHours(12), null, 2);
            Signal(t0.AddHours(28), null, 3);   // more than 3 hours after the last point

            // Expected rows: ON for level 1 at 6 hours, the open level-2 row at 12 hours with no
            // state, and an added OFF row for level 1 at its 12-hour end time. The 28-hour signal
            // is left out.
            var warnings = TyphoonWarning.GetTyphoonWarning(0, 9801);

            Assert.Equal(new[] { "ON", null, "OFF" }, warnings.Select(w => w.WARNSTATE));
            Assert.Equal(new[] { t0.AddHours(6), t0.AddHours(12), t0.AddHours(12) }, warnings.Select(w => w.DDATETIME));
            Assert.Equal(new[] { 1, 2, 1 }, warnings.Select(w => w.WARNLEVEL));

            // At 13 hours the latest warning is the 12-hour row; five days later none is returned.
            Assert.Equal(t0.AddHours(12), TyphoonWarning.GetLastTyphoonWarning(t0.AddHours(13)).DDATETIME);
            Assert.Null(TyphoonWarning.GetLastTyphoonWarning(t0.AddDays(5)));
        }

        [Fact]
        public void GetTyphoonWarning_IsEmptyWhenTwoTyphoonsRunAndTheTrackIsFarFromZhuhai()
        {
            // Both typhoons run over the same day, with one level-2 signal at 23 hours.
            var t0 = new DateTime(2022, 8, 1, 0, 0, 0);
            Db.Track(9802, "2207", t0, 132, 24);
            Db.Track(9802, "2207", t0.AddHours(24), 130, 25);
            Db.Track(9803, "2208", t0, 115, 20);
            Db.Track(9803, "2208", t0.AddHours(24), 114, 21);
            Signal(t0.AddHours(23), null, 2);

            // 9802 is about 1700 km away at the level-2 peak, 9803 about 140 km.
            Assert.Null(TyphoonWarning.GetTyphoonWarning(0, 9802));
            // The far typhoon gets null rather than an empty list; the near one keeps the single
            // signal.
            Assert.Single(TyphoonWarning.GetTyphoonWarning(0, 9803));
        }

        [Fact]
        public void WarningCitiesAndList()
        {
            // Two identical level-2 rows at t0 and one level-3 row from 03:00 to 09:00.
            var t0 = new DateTime(2021, 6, 1, 0, 0, 0);
            Signal(t0, null, 2, "深圳");
            Signal(t0, null, 2, "深圳");
            Signal(t0.AddHours(3), t0.AddHours(9), 3, "深圳");

            Assert.Contains("深圳", TyphoonWarning.GetTYWarningCitys());
            // Expected newest first, with the duplicate rows at t0 giving one entry; the open row
            // keeps a null ENDTIME.
            var list = TyphoonWarning.GetTYWarningList("深圳");
            Assert.Equal(new[] { t0.AddHours(3), t0 }, list.Select(w => w.DDATETIME));
            Assert.Equal(t0.AddHours(9), list[0].ENDTIME);
            Assert.Null(list[1].ENDTIME);
        }

        [Fact]
        public void GetSMGSignal_ReadsTheActiveMacauSignals()
        {
            FeedServer.Start();
            // Only the typhoon feed has a non-empty IconURL. The other three have empty ones, and
            // Assert.Single expects them to be skipped.
            FeedServer.Files["smg/c_typhoon.xml"] = "<Signal><IconURL>http://127.0.0.1/t8.png</IconURL><IssuedAt>2024-07-01 10:00</IssuedAt><Description>八号风球</Description></Signal>";
            foreach (var name in new[] { "thunderstorm", "monsoon", "rainstorm" })
                FeedServer.Files["smg/c_" + name + ".xml"] = "<Signal><IconURL></IconURL></Signal>";

            var signal = Assert.Single(TyphoonWarning.GetSMGSignal());

            // ISSUEDATE is read from IssuedAt and MESSAGE from Description; WARNTYPE is expected
            // as 台风 for the c_typhoon feed.
            Assert.Equal("台风", signal.WARNTYPE);
            Assert.Equal("八号风球", signal.MESSAGE);
            Assert.Equal(new DateTime(2024, 7, 1, 10, 0, 0), signal.ISSUEDATE);
            Assert.Equal(7, signal.ISSUETYPE);
        }

        [Fact]
        public void GetDalsarexSignalWarning_ReadsTheCityFeed()
        {
            FeedServer.Start();
            // Two messages: a yellow (黄色) typhoon warning at 08:30 and a purple (紫色) rainstorm one
            // at 09:00.
            FeedServer.Files["zh/warning.json"] = "{\"message\":[{\"sendTime\":\"2024-07-02 08:30\",\"colorLevelName\":\"黄色\",\"disasterName\":\"台风\",\"modelContent\":\"黄色预警\"}," +
                "{\"sendTime\":\"2024-07-02 09:00\",\"colorLevelName\":\"紫色\",\"disasterName\":\"暴雨\",\"modelContent\":\"?\"}]}";

            // GetDalsarexProduct is expected to return the feed body as served.
            Assert.StartsWith("{\"message\"", TyphoonWarning.GetDalsarexProduct(FeedServer.Prefix + "zh/warning.json", 0));
            var warnings = TyphoonWarning.GetDalsarexSignalWarning(FeedServer.Prefix + "zh/warning.json");

            // The test expects yellow to give level 3 and purple 0, with the list in feed order.
            Assert.Equal(new[] { 3, 0 }, warnings.Select(w => w.WARNLEVEL));
            Assert.Equal(new DateTime(2024, 7, 2, 8, 30, 0), warnings[0].DDATETIME);
            Assert.Equal("黄色预警", warnings[0].CONTENT);
            Assert.Equal("台风", warnings[0].WARNTYPE);
        }
    }
}
