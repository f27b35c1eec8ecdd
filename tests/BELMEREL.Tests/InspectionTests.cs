/*
 * Tests of forecast verification and of the latest-offset query. The first test builds a track
 * with a point every 6 hours and forecasts from several issuers. It then checks errors and trends
 * per lead-time range, including a forecast time that falls between track points. The second test
 * checks which recent issues GetTyphoonLastOffset keeps, by issuer and age.
 */
using System;
using System.Linq;
using Xunit;

namespace BELMEREL.Tests
{
    public class InspectionTests
    {
        [Fact]
        public void ForecastErrorStatistics_InterpolateTheTrackAndScoreEachLeadTime()
        {
            var t0 = new DateTime(2011, 8, 1, 0, 0, 0);
            // Observed points at 00:00, 06:00 and 12:00, each 1 degree west and 0.6 north of the
            // last. Wind rises 30, 33, 35 and pressure falls 980, 975, 970.
            Db.Track(2689, "1101", t0, 120, 20, 30, 980);
            Db.Track(2689, "1101", t0.AddHours(6), 119, 20.6, 33, 975);
            Db.Track(2689, "1101", t0.AddHours(12), 118, 21.2, 35, 970);
            Db.Forecast(2689, "BABJ", t0, 0, 120, 20, 30, 980);
            // A 9-hour lead lands halfway between observations, so the actual values are
            // interpolated: (118.5, 20.9), wind (33 + 35) / 2 = 34 and pressure 972.5.
            Db.Forecast(2689, "BABJ", t0, 9, 118.6, 21.0, 36, 972);
            Db.Forecast(2689, "BABJ", t0, 12, 118.5, 21.2, 35, 965);
            // The BABJ query on 2689 drops these rows: two other issuers, and 9202, which is
            // another typhoon.
            Db.Forecast(2689, "RJTD", t0, 12, 118.2, 21.2);
            Db.Forecast(2689, "GZRD", t0, 12, 118.5, 21.2);
            Db.Forecast(9202, "BABJ", t0, 12, 130, 25);

            // Two lead-time ranges, of which only 0–12 yields a result. The 12-hour lead counts
            // there and not in 12–24, and the 0-hour forecast is not scored.
            var result = Inspection.GetPositionalErrorByIssuetype(2011, new[] { 2689 }, new[] { "BABJ" }, new[] { new[] { 0, 12 }, new[] { 12, 24 } });

            var r = Assert.Single(result);
            Assert.Equal(new[] { 0, 12 }, r.hourRange);
            Assert.Equal(new[] { 9, 12 }, r.positionError.Select(p => p.INV));
            // 09:00 lies halfway between the 06:00 and 12:00 points.
            var at9 = r.positionError[0];
            Assert.Equal(118.5, at9.ACT[0], 2);
            Assert.Equal(20.9, at9.ACT[1], 2);
            // The wind error 2 is the forecast 36 minus the interpolated 34. act_enh[1] is the
            // actual pressure change, 972.5 − 980 = −7.5.
            Assert.Equal(new[] { 2.0, 36, 34 }, at9.er_stre[0]);
            Assert.Equal(-7.5, at9.act_enh[1]);
            // 0.5 degree of longitude at 21.2N is 51.8 km.
            Assert.Equal(51, r.positionError[1].er_devkm);
            // Seen from the 00:00 point, forecast (bearing ~310) and actual (~303) are ~7.5 degrees apart.
            Assert.InRange(r.positionError[1].er_tri_deg, 7, 8);
            // Trends from the observed 00:00 point: wind +6 against +4 and +5 against +5, pressure -8 against -7.5 and -15 against -10.
            Assert.Equal(new object[] { 1.0, 2, 1, 1.0, 2, 1 }, r.trend_consistency);
            // The wind errors are 2 at 9 hours and 0 at 12 hours (35 against 35), so RMS = sqrt((4
            // + 0) / 2) ≈ 1.414.
            Assert.Equal(Math.Sqrt((2 * 2 + 0) / 2.0), (double)r.root_mean_square[0], 6);
            // GZRD's 12-hour point is 0.5 degree east of the actual 118.0, the same 51 km as
            // above.
            Assert.Equal(51, Inspection.GetPositionalErrorByIssuetype(2011, new[] { 2689 }, new[] { "GZRD" }, new[] { new[] { 0, 24 } }).Single().meanAbsoluteDeviationError[0]);

            // Both issuers forecast only 2689; an empty issuer list returns every typhoon with
            // forecasts that year.
            Assert.Equal(new[] { 2689 }, Inspection.GetTcidxCombinIssuetype(2011, new[] { "BABJ", "RJTD" }));
            Assert.Equal(new[] { 2689, 9202 }, Inspection.GetTcidxCombinIssuetype(2011, new string[0]).OrderBy(t => t));
        }

        [Fact]
        public void GetTyphoonLastOffset_TakesIssuesWithinOneAndAHalfDays()
        {
            // end is 12:00 on 10 Aug. The BABJ issue at 00:00 that day (−12 h) has leads 0, 12 and
            // 24, and another BABJ issue is 36 hours back. RJTD is 54 hours back, and ECMF is not
            // asked for.
            var end = new DateTime(2024, 8, 10, 12, 0, 0);
            Db.Forecast(9203, "BABJ", end.AddHours(-12), 12, 118, 21);
            Db.Forecast(9203, "BABJ", end.AddHours(-12), 24, 117, 22);
            Db.Forecast(9203, "BABJ", end.AddHours(-12), 0, 119, 20);
            Db.Forecast(9203, "BABJ", end.AddHours(-36), 24, 116, 22);
            Db.Forecast(9203, "RJTD", end.AddHours(-54), 24, 115, 22);
            Db.Forecast(9203, "ECMF", end.AddHours(-12), 24, 114, 22);

            var offsets = OffsetAnalysis.GetTyphoonLastOffset(9203, new[] { "BABJ", "RJTD" }, end.AddDays(-3), end);

            // RJTD's only issue is older than a day and a half, so only BABJ remains. Its issue
            // exactly 36 hours back is kept, and both issues are keyed as "yyyy/MM/dd HH:mm".
            Assert.Equal(new[] { "BABJ" }, offsets.Keys);
            Assert.Equal(new[] { "2024/08/09 00:00", "2024/08/10 00:00" }, offsets["BABJ"].Keys.OrderBy(k => k));
            // The 0-hour row is left out and the 12- and 24-hour rows follow in lead order. The
            // 24-hour row's FORECASTDATE is 00:00 plus 24 hours, which is end plus 12 hours.
            Assert.Equal(new[] { 118.0, 117 }, offsets["BABJ"]["2024/08/10 00:00"].Select(o => o.LONGITUDE_FOR));
            Assert.Equal(end.AddHours(12), offsets["BABJ"]["2024/08/10 00:00"][1].FORECASTDATE);
        }
    }
}
