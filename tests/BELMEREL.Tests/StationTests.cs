/*
 * Tests of the station directories and observation queries in BELMEREL.AWS. Stations inserts
 * province, Zhuhai, bridge and height rows once per process, guarded by a static flag.
 * MapObservations adds the observations at TM once, skipping when rows at TM already exist, so
 * tests can call both in any order. The map values show wind, temperature and rain stored as
 * tenths (125 reads as 12.5), while the grid and station-record queries return raw numbers. Each
 * test reads one query and checks its values, order and which stations take part.
 */
using System;
using System.Linq;
using BELMEREL.AWS;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BELMEREL.Tests
{
    public class StationTests
    {
        /// <summary>
        /// Observation time of the map tests: today, so the current minute table is read.
        /// </summary>
        static readonly DateTime TM = DateTime.Today.AddHours(8);
        /// <summary>
        /// Set on the first call, so later calls within the process insert nothing.
        /// </summary>
        static bool inserted;

        /// <summary>
        /// The station directory is built once per process, so every station is inserted before
        /// the first test reads it.
        /// </summary>
        static void Stations()
        {
            if (inserted) return;
            inserted = true;
            // Z0001 fills every column. Z0002 has no area or town and a name with a trailing
            // space, which the Zhuhai list trims.
            Db.Exec("insert into T_OBTCODE_ZH(OBTID,AREANAME,TOWNSHIP,OBTNAME,LONGITUDE,LATITUDE,HEIGHT,FIXHEIGHT,R_STAT,W_STAT,T_STAT) values('Z0001','香洲','拱北','Zhuhai A',113.55,22.27,10,10,1,1,1)");
            Db.Exec("insert into T_OBTCODE_ZH(OBTID,OBTNAME,LONGITUDE,LATITUDE,HEIGHT,FIXHEIGHT) values('Z0002','Zhuhai B ',113.4,22.2,0,0)");
            // Two bridge stations, of which only G3970 is expected in either directory.
            Db.Exec("insert into T_BRIDGE_DETAIL(OBTID,EQUIPMENT,HEIGHT,LON,LAT) values('G3970','港珠澳大桥',30,113.7,22.28)");
            Db.Exec("insert into T_BRIDGE_DETAIL(OBTID,EQUIPMENT,HEIGHT,LON,LAT) values('G9990','other bridge',30,113.7,22.28)");
            // Z0002's 55 and 56 are expected to replace its zeros, while G1001's 77 is expected to
            // have no effect.
            Db.Exec("insert into T_OBTCODE(OBTID,HEIGHT,FIXHEIGHT) values('Z0002',55,56)");
            Db.Exec("insert into T_OBTCODE(OBTID,HEIGHT,FIXHEIGHT) values('G1001',77,77)");
            // Province rows, all with W_STAT 2. The Hunan row and the OBTSTS 0 row are expected to
            // stay out, while G1005 under 香港 is kept.
            foreach (var s in new[] {
                new object[] { "G1001", "广州站", "广东", 1, 113.3, 23.1, 0, 12.5, "A" },
                new object[] { "G1002", "佛山站", "广东", 1, 113.1, 23.0, 9999, 0, "A" },
                new object[] { "G1005", "北京参照", "香港", 1, 116.404, 39.915, 0, 0, "A" },
                new object[] { "G7857", "固定站", "广东", 1, 110, 21, 5, 5, "A" },
                new object[] { "Z0001", "珠海站", "广东", 1, 113.55, 22.27, 0, 0, "国家" },
                new object[] { "G1003", "长沙站", "湖南", 1, 113, 28, 1, 1, "A" },
                new object[] { "G1004", "停用站", "广东", 0, 113, 23, 1, 1, "A" } })
                Db.Exec("insert into T_GDOBTCODE(OBTID,OBTNAME,PROVICE,OBTSTS,LONGITUDE,LATITUDE,HEIGHT,FIXHEIGHT,OBTLEVEL,W_STAT) values(:p0,:p1,:p2,:p3,:p4,:p5,:p6,:p7,:p8,2)", s);
        }

        /// <summary>
        /// Inserts one observation row; unset values stay NULL and WD2DD is always 45.
        /// </summary>
        static void Obs(string table, string obtid, DateTime time, int? wd10df, int? wd10dd, int? r01h = null, int? t = null, int? u = null, int? p = null, int? wd3smaxdf = null, int? wd2df = null)
        {
            Db.Exec("insert into " + table + "(OBTID,DDATETIME,WD10DF,WD10DD,R01H,T,U,P,WD3SMAXDF,WD2DF,WD2DD) values(:p0,:p1,:p2,:p3,:p4,:p5,:p6,:p7,:p8,:p9,45)",
                obtid, time, wd10df, wd10dd, r01h, t, u, p, wd3smaxdf, wd2df);
        }

        static void MapObservations()
        {
            Stations();
            // Rows at TM stay between tests, so a second call finds them and inserts nothing.
            if (Db.Scalar("select count(*) from T_LOCALOBTMIND where DDATETIME=:p0", TM).ToString() != "0") return;
            Obs("T_LOCALOBTMIND", "Z0001", TM, 125, 350, 125, 285, 80, 10085, 183, 35);
            Obs("T_LOCALOBTMIND", "Z0002", TM, 30, 30, 0, 301, 95, 10102, 60);
            // An older Z0002 row with 999 (99.9 m/s), which the latest-row reads must pass over.
            Obs("T_LOCALOBTMIND", "Z0002", TM.AddHours(-1), 999, 30);
            // X9999 is in no directory. The maps leave it out, but the wind rose, the rain levels
            // and GetAWSField count it.
            Obs("T_LOCALOBTMIND", "X9999", TM, 400, 90, 300, 350, 50, 10000, 500);
            // The bridge row uses its own columns: RAIN 50, T 300, U 900 and wind 200 read as 5,
            // 30, 90 and 20.
            Db.Exec("insert into T_DF_BRIDGE(OBTID,DDATETIME,RAIN,T,U,WD10DF,WD10DD,WD3SMAXWF,WD3SMAXWD,WD10MAXDF,WD10MAXDD) values('G3970',:p0,50,300,900,200,180,250,185,260,190)", TM);
            // Gusts for Z0001 go in afterwards: 21 m/s from 340.
            Db.Exec("update T_LOCALOBTMIND set WD10MAXDF=210,WD10MAXDD=340 where OBTID='Z0001' and DDATETIME=:p0", TM);
            // G1001's minute and day rows in the province tables; the day row sits at midnight.
            Obs("T_OTHEROBTMIND", "G1001", TM, 52, 90, 12, 250, 70, 10050, 88, 35);
            Obs("T_OTHEROBTDAYD", "G1001", TM.Date, 52, 90, 12, 275);
        }

        [Fact]
        public void StationDirectories_MergeProvinceZhuhaiAndBridgeStations()
        {
            Stations();
            var gd = AWSCode.OBTGuangdong;

            Assert.Equal(new[] { "G1001", "G1002", "G1005", "G3970", "G7857", "Z0001", "Z0002" }, gd.Keys.OrderBy(k => k));
            // G1001 has HEIGHT 0 and FIXHEIGHT 12.5, and both come back 12.5. G1002's 9999 comes
            // back 0, and G7857's longitude 110 comes back moved. Z0001 appears once, with the
            // Zhuhai name but the province level and W_STAT.
            Assert.Equal(new[] { 12.5, 12.5 }, new[] { gd["G1001"].HEIGHT, gd["G1001"].FIXHEIGHT });
            Assert.Equal(new[] { 0.0, 0 }, new[] { gd["G1002"].HEIGHT, gd["G1002"].FIXHEIGHT });
            Assert.Equal(new[] { 55.0, 56 }, new[] { gd["Z0002"].HEIGHT, gd["Z0002"].FIXHEIGHT });
            Assert.Equal(110.778036, gd["G7857"].LONGITUDE);
            Assert.Equal("Zhuhai A", gd["Z0001"].OBTNAME);
            Assert.Equal("国家", gd["Z0001"].OBTLEVEL);
            Assert.Equal(2, gd["Z0001"].W_STAT);
            Assert.Equal(new[] { 116.410244, 39.916404 }, new[] { gd["G1005"].LONGITUDE_GCJ, gd["G1005"].LATITUDE_GCJ });

            // The Zhuhai list takes the bridge under its equipment name and Z0001's TOWNSHIP as
            // TOWN. GetOBTCODE returns only the T_OBTCODE_ZH stations.
            var zh = AWSCode.OBTZhuhaiList;
            Assert.Equal(new[] { "G3970", "Z0001", "Z0002" }, zh.Keys.OrderBy(k => k));
            Assert.Equal("港珠澳大桥", zh["G3970"].OBTNAME);
            Assert.Equal("Zhuhai B", zh["Z0002"].OBTNAME);
            Assert.Equal("拱北", zh["Z0001"].TOWN);
            Assert.Equal(new[] { "Z0001", "Z0002" }, OBTManager.GetOBTCODE().Select(o => o.OBTID).OrderBy(o => o));
        }

        [Fact]
        public void StationValueMaps_ListTheKnownStationsWithBridgeReadings()
        {
            MapObservations();

            // Only Zhuhai stations are expected, not the bridge or X9999. The 3-second gusts 183
            // and 60 read as 18 and 6.
            var warn = JArray.Parse(WindQuery.CountZhWindLevelForWarning(TM));
            Assert.Equal(new[] { "Z0001:12.5:18", "Z0002:3:6" }, warn.Select(w => w["OBTID"] + ":" + w["WD10DF"] + ":" + w["WD3SMAXDF"]).OrderBy(s => s));

            // The wind list has the bridge at 20 m/s from 180, Z0001 at 12.5 from 350 and Z0002 at
            // 3 from 30. The rose CSV has one count in each of the N, NNE and S rows.
            var wind = JObject.Parse(WindQuery.GetWindSpeed(AWSWindType.WD10DF, TimeInterval.MINUTE, TM, Region.local));
            Assert.Equal(new[] { "G3970:20:180", "Z0001:12.5:350", "Z0002:3:30" }, wind["windList"].Select(w => w["id"] + ":" + w["speed"] + ":" + w["direct"]));
            Assert.Equal(new[] { "N,0,0,0,0,0,0,1,0", "NNE,0,0,1,0", "S,0,0,0,0,0,0,0,0,1,0" }, ((string)wind["roseCsv"]).Split('\n').Skip(1).Where(l => l.Contains(",1")).Select(l => l.Substring(0, l.IndexOf(",1") + 4).Trim()));
            // The gust list reads the WD10MAX columns; Z0002 has none and is left out.
            var gust = JObject.Parse(WindQuery.GetWindSpeed(AWSWindType.WD10MAXDF, TimeInterval.MINUTE, TM, Region.local));
            Assert.Equal(new[] { "G3970:26:190", "Z0001:21:340" }, gust["windList"].Select(w => w["id"] + ":" + w["speed"] + ":" + w["direct"]));
            // The province map holds G1001 alone, with 52 read as 5.2.
            var gdWind = JObject.Parse(WindQuery.GetWindSpeed(AWSWindType.WD10DF, TimeInterval.MINUTE, TM, Region.guangdong));
            Assert.Equal("G1001:5.2", string.Join(";", gdWind["windList"].Select(w => w["id"] + ":" + w["speed"])));

            Func<string, string> fields = json => string.Join(";", JArray.Parse(json).Select(f => f["id"] + ":" + f["field"]));
            // Field lists come highest value first. Rain is 12.5, 5, 0; temperature 30.1, 30,
            // 28.5; humidity 95, 90, 80. Pressure lists only the two Zhuhai stations, with 10102
            // and 10085 shown as 1010 and 1008.
            Assert.Equal("Z0001:12.5;G3970:5;Z0002:0", fields(WindQuery.GetRainSpeed(AWSRainType.R01H, TimeInterval.MINUTE, TM, Region.local)));
            Assert.Equal("Z0002:30.1;G3970:30;Z0001:28.5", fields(WindQuery.GetTemprature(AWSTemperatureType.T, TimeInterval.MINUTE, TM, Region.local)));
            Assert.Equal("G1001:27.5", fields(WindQuery.GetTemprature(AWSTemperatureType.T, TimeInterval.DAY, TM, Region.guangdong)));
            Assert.Equal("Z0002:95;G3970:90;Z0001:80", fields(WindQuery.GetHumidity(AWSHumidityType.U, TimeInterval.MINUTE, TM, Region.local)));
            Assert.Equal("Z0002:1010;Z0001:1008", fields(WindQuery.GetAirpressure(AWSAirpressureType.P, TimeInterval.MINUTE, TM, Region.local)));
            // Each entry's pos is the station's GCJ position; Z0001 is last in the temperature
            // list.
            var z1 = AWSCode.OBTZhuhaiList["Z0001"];
            Assert.Equal(new[] { z1.LONGITUDE_GCJ, z1.LATITUDE_GCJ }, JArray.Parse(WindQuery.GetTemprature(AWSTemperatureType.T, TimeInterval.MINUTE, TM, Region.local)).Last["pos"].Select(v => (double)v));
        }

        [Fact]
        public void WindRoseAndRainLevels_AtATimeAndLatest()
        {
            MapObservations();

            // maxWinds lists Z0001 (12.5 m/s, force 6) and Z0002 (3 m/s, force 2). In the rose, N
            // holds Z0001 at 350° in the 6–7 column and NNE holds Z0002 at 30°. E holds X9999 at
            // 90° with 40 m/s in the ≥12 column.
            var rose = WindQuery.GetWindRoseCSV(AWSWindType.WD10DF, Region.local, TM);
            Assert.Equal(new[] { "Z0001:12.5:6", "Z0002:3:2" }, rose.maxWinds.Select(w => w.obtId + ":" + w.windSpeed + ":" + w.windLevel));
            var lines = rose.roseCSV.Replace("\r", "").Split('\n');
            Assert.Equal("Angle,<=5级,6-7,8-9,10-11,>=12", lines[0]);
            Assert.Equal(new[] { "N,0,1,0,0,0", "NNE,1,0,0,0,0", "E,0,0,0,0,1" }, lines.Skip(1).Where(l => l.Contains(",1")));

            // The rain levels count Z0001 (12.5, level 2), Z0002 (0, level 0) and X9999 (30.0,
            // level 3).
            var rain = WindQuery.GetAWSRainCSV(AWSRainType.R01H, Region.local, TM);
            Assert.Equal(new[] { 1, 0, 1, 1, 0, 0, 0 }, rain.levelCount);
            Assert.Equal(new[] { "Z0001:12.5:2", "Z0002:0:0" }, rain.maxRains.Select(r => r.obtId + ":" + r.rain + ":" + r.rainLevel));

            // Latest: each station's newest row, so Z0002's older 99.9 is not used.
            var latest = WindQuery.GetWindRoseCSV(AWSWindType.WD10DF, Region.local, null);
            // Z0002's newest row is at TM with 3 m/s, so the older 99.9 is skipped.
            Assert.Equal(3f, latest.maxWinds.Single(w => w.obtId == "Z0002").windSpeed);
            Assert.Equal(TM, latest.maxWinds.Single(w => w.obtId == "Z0002").ddatetime);
            Assert.Contains(WindQuery.GetAWSRainCSV(AWSRainType.R01H, Region.local, null).maxRains, r => r.obtId == "Z0002" && r.rain == 0);

            // Latest reads the 999 newest rows, wherever the table holds them.
            for (int i = 0; i < 1000; i++)
                Obs("T_LOCALOBTMIND", "N0001", TM.AddDays(-1), 50, 90, 0);
            // This Z0001 row is newer than all 1000 day-old rows, so the latest read uses it: 70
            // as 7 m/s and 5 as 0.5 mm.
            Obs("T_LOCALOBTMIND", "Z0001", TM.AddHours(2), 70, 90, 5);
            Assert.Equal(7f, WindQuery.GetWindRoseCSV(AWSWindType.WD10DF, Region.local, null).maxWinds.Single(w => w.obtId == "Z0001").windSpeed);
            Assert.Equal(0.5f, WindQuery.GetAWSRainCSV(AWSRainType.R01H, Region.local, null).maxRains.Single(r => r.obtId == "Z0001").rain);
        }

        [Fact]
        public void RainLevelsAndRoseSectors_FollowTheirBounds()
        {
            // Seven minutes after TM, so none of the map rows share this time.
            var tm = TM.AddMinutes(7);
            // In tenths these are 0, 9.9, 10, 24.9, 25, 99.9, 100 and 250. They fall in levels 0,
            // 1, 2, 2, 3, 4, 5 and 6, giving counts 1, 1, 2, 1, 1, 1, 1.
            var rain = new[] { 0, 99, 100, 249, 250, 999, 1000, 2500 };
            for (int i = 0; i < rain.Length; i++)
                Obs("T_LOCALOBTMIND", "R" + i, tm, null, null, rain[i]);
            // direction/speed: 349 and 11 are N, 12 is NNE, 191 is S; 10.7 m/s is force 5, 10.8 force 6, 24.5 force 10, 32.7 force 12.
            foreach (var w in new[] { new[] { 349, 107 }, new[] { 11, 108 }, new[] { 12, 327 }, new[] { 191, 245 } })
                Obs("T_LOCALOBTMIND", "W" + w[0], tm, w[1], w[0]);

            Assert.Equal(new[] { 1, 1, 2, 1, 1, 1, 1 }, WindQuery.GetAWSRainCSV(AWSRainType.R01H, Region.local, tm).levelCount);
            var lines = WindQuery.GetWindRoseCSV(AWSWindType.WD10DF, Region.local, tm).roseCSV.Replace("\r", "").Split('\n');
            // N holds 349° at 10.7 (≤5) and 11° at 10.8 (6–7). NNE holds 12° at 32.7 (≥12), and S
            // holds 191° at 24.5 (10–11).
            Assert.Equal(new[] { "N,1,1,0,0,0", "NNE,0,0,0,0,1", "S,0,0,0,1,0" }, lines.Skip(1).Where(l => l.Contains(",1")));
        }

        [Fact]
        public void StationGridForecast_MatchesTheStationToItsGridCell()
        {
            Stations();
            // Z0001 links to grid code 321241101, that code to 5 km cell 77, and cell 77 to the EC
            // daily forecasts.
            var day = new DateTime(2025, 3, 1);
            Db.Exec("insert into T_ZH_GRID_POINT_1K_NEW(GIFTCODE,OBTID) values(321241101,'Z0001')");
            Db.Exec("insert into T_ZH_GRID_POINT_5K(RECID,X,Y,GIFTCODE) values(77,113.5,22.25,321241101)");
            // Each array binds by position: day to :p0, the second value to :p1 (FORECASTID) and
            // the third to :p2 (T2M).
            foreach (var f in new[] { new object[] { day, 2, 31.5 }, new object[] { day, 1, 30.5 }, new object[] { day.AddDays(1), 3, 29 } })
                Db.Exec("insert into ALL_GRID_EC_DAY_5KM(DDATETIME,VENUEID,T2M,FORECASTID) values(:p0,77,:p2,:p1)", f);
            // Z0001 rows at hours 0, 2, 3, 5, 8 and 26, with wind 40 + h and temperature 200 + h.
            foreach (var h in new[] { 0, 2, 3, 5, 8, 26 })
                Obs("T_LOCALOBTMIND", "Z0001", day.AddHours(h), 40 + h, 90, 1, 200 + h);

            // The newest forecast date is the next day's row.
            Assert.Equal(day.AddDays(1), AWS.GridForecast.GetECforcastMaxDatetime());
            // For the day the two rows come in FORECASTID order, 1 then 2, so 30.5 comes before
            // 31.5. Z0002 has no grid link and gets null.
            Assert.Equal(new[] { 30.5, 31.5 }, AWS.GridForecast.GetGridForecastList("Z0001", day).Select(f => f.T2M));
            Assert.Null(AWS.GridForecast.GetGridForecastList("Z0002", day));
            // The test expects only hours 2, 5, 8 and 26, with the raw wind 40 + h rather than
            // tenths.
            var actual = AWS.GridForecast.GetObtActualList("Z0001", day);
            Assert.Equal(new[] { 2, 5, 8, 26 }, actual.Select(a => (int)(a.DDATETIME - day).TotalHours));
            Assert.Equal(new[] { 42, 45, 48, 66 }, actual.Select(a => a.WD10DF));
        }

        [Fact]
        public void StationObservations_ReadTheLocalOrProvinceTables()
        {
            MapObservations();
            // Extra Z0001 rows at 1, 6, 11 and 21 minutes past TM; G1001 gets one at 5 minutes.
            foreach (var m in new[] { 1, 6, 11, 21 })
                Obs("T_LOCALOBTMIND", "Z0001", TM.AddMinutes(m), 100 + m, 90);
            Obs("T_OTHEROBTMIND", "G1001", TM.AddMinutes(5), 60, 90);

            // From TM+1 to TM+30 with step 10, the rows at 1, 11 and 21 minutes are taken and the
            // one at 6 skipped. The G1001 query with step 1 keeps both of its rows, and all values
            // are raw.
            var local = OBTManager.GetOBTWindInfoData("Z0001", TM.AddMinutes(1), TM.AddMinutes(30), 10);
            Assert.Equal("Zhuhai A", local.INFO.OBTNAME);
            Assert.Equal(new[] { 101f, 111, 121 }, local.MINDS.Select(m => m.WD10DF));
            Assert.Equal(new[] { 52f, 60 }, OBTManager.GetOBTWindInfoData("G1001", TM, TM.AddMinutes(30), 1).MINDS.Select(m => m.WD10DF));

            // Province snapshot at TM. windInfo starts with WD2DF 35 as 3.5, WD2DD 45, WD10DF 52
            // as 5.2 and WD10DD 90. Temperature 250 reads as 25, and rainInfo[3] is R01H 12 as
            // 1.2.
            var gd = JArray.FromObject(OBTManager.GetOBT_Guangdong(TM));
            Assert.Equal("G1001", (string)gd.Single()["obtId"]);
            Assert.Equal(new[] { 3.5f, 45, 5.2f, 90 }, gd[0]["windInfo"].Take(4).Select(v => (float)v));
            Assert.Equal(25, (double)gd[0]["temperature"]);
            Assert.Equal(1.2, (double)gd[0]["rainInfo"][3], 5);
            Assert.Equal(new[] { "Z0001", "Z0002" }, JArray.FromObject(OBTManager.GetOBT_Local(TM)).Select(o => (string)o["obtId"]).OrderBy(o => o));

            // GetAWSField returns the listed columns raw for each local row at TM, X9999 included;
            // a column list containing ';' gives an empty result.
            var field = OBTManager.GetAWSField(TM, "WD10DF, T");
            Assert.Equal(new[] { "X9999,400,350", "Z0001,125,285", "Z0002,30,301" }, field.Select(f => string.Join(",", f)).OrderBy(f => f));
            Assert.Empty(OBTManager.GetAWSField(TM, "T;drop"));

            int year = DateTime.Now.Year;
            // Minute tables from past years carry the year, so two years back gives
            // T_OTHEROBTMIND_ARH_ plus that year. Hour and day data use their own tables.
            Assert.Equal("T_LOCALOBTMIND", OBTManager.GetTableName(TM, Region.local, TimeInterval.MINUTE));
            Assert.Equal("T_OTHEROBTMIND_ARH_" + (year - 2), OBTManager.GetTableName(new DateTime(year - 2, 6, 1), Region.guangdong, TimeInterval.MINUTE));
            Assert.Equal("T_OTHEROBTHOURD", OBTManager.GetTableName(TM, Region.guangdong, TimeInterval.HOUR));
            Assert.Equal("T_LOCALOBTDAYD", OBTManager.GetTableName(TM, Region.local, TimeInterval.DAY));
        }
    
        [Fact]
        public void CalculateOBTWind_LooksEachPathPointUpInTheStationsGrid()
        {
            // The file goes under data/rainAsmt/Z0001/TY in the web folder, while the query asks
            // for level ty.
            var folder = System.IO.Path.Combine(AspNetHost.Dir, "data", "rainAsmt", "Z0001", "TY");
            System.IO.Directory.CreateDirectory(folder);
            // 263000 floats in which the value at index i is i, so each returned number is the
            // flat index of the cell read.
            var bytes = new byte[263000 * 4];
            for (int i = 0; i < 263000; i++)
                BitConverter.GetBytes((float)i).CopyTo(bytes, i * 4);
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "Prob_Z0001_TY.date"), bytes);

            // The grid's origin is 3.5 degrees west and north of the centre, 700 cells of 0.01 a row.
            var values = Newtonsoft.Json.JsonConvert.DeserializeObject<float[]>(AspNetHost.Get("job=wind&obt=Z0001&level=ty&lng=113.5&lat=22.5&path=113.5,22.5;113.75,22.5;113.5,22.25;109,22.5;117.5,22.5"));
            // With the origin at (110, 26) and 0.01-degree cells, (113.5, 22.5) is column 350, row
            // 350, index 350 × 700 + 350 = 245350. 113.75 gives column 375, so 245375, and 22.25
            // gives row 375, so 262850. 109 and 117.5 fall outside the 700 columns and give 0.
            Assert.Equal(new[] { 245350f, 245375, 262850, 0, 0 }, values);
            // Z0002 has no file, so its single point gives 0.
            Assert.Equal(new[] { 0f }, Newtonsoft.Json.JsonConvert.DeserializeObject<float[]>(AspNetHost.Get("job=wind&obt=Z0002&level=ty&lng=113.5&lat=22.5&path=113.5,22.5")));
        }
    }
}
