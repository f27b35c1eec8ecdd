/*
 * Tests of library record queries: satellite image times, the SMS log with its two-user check, the
 * station workbook read through the web host, disaster documents and landfall records. Each test
 * inserts its rows with Db or writes its file under AspNetHost.Dir, then checks what the library
 * returns.
 */
using System;
using System.IO;
using System.Linq;
using BELMEREL.DATATABLE;
using NPOI.XSSF.UserModel;
using Xunit;

namespace BELMEREL.Tests
{
    public class RecordsTests
    {
        [Fact]
        public void SatelliteTimes_AreTheNewestFirst()
        {
            var t0 = new DateTime(2024, 9, 1, 0, 0, 0);
            // 18 IR times 15 minutes apart, from 00:00 to 04:15, and three HS times an hour apart
            // for the area ending in "_gd".
            for (int i = 0; i < 18; i++)
                Db.Exec("insert into SATELLITETIME(SATELLITETYPE,AREA,CREATETIME) values('IR','area1',:p0)", t0.AddMinutes(15 * i));
            for (int i = 0; i < 3; i++)
                Db.Exec("insert into SATELLITETIME(SATELLITETYPE,AREA,CREATETIME) values('HS','newmaxSouthChina2_gd',:p0)", t0.AddHours(i));

            var last = SatellitePic.GetLastTime("IR", "area1");
            // Only 16 are expected, newest first, starting at 04:15 (15 × 17 minutes).
            Assert.Equal(16, last.Count);
            Assert.Equal(t0.AddMinutes(15 * 17), last[0]);
            // "gd" is expected to pick out the newmaxSouthChina2_gd rows, again newest first.
            Assert.Equal(new[] { t0.AddHours(2), t0.AddHours(1), t0 }, SatellitePic.GetSatelliteDtimes("gd"));
        }

        [Fact]
        public void SendTyphoonMessage_RecordsAndDeletes_OnlyForTheRightUsers()
        {
            // Both accounts live in LWS.TUSER; a wrong forecaster password and a wrong signer
            // password each get their own message.
            Db.Exec("insert into LWS.TUSER(USERNAME,UPASSWORD) values('forecaster1','pw1')");
            Db.Exec("insert into LWS.TUSER(USERNAME,UPASSWORD) values('signer1','pw2')");

            Assert.Equal("预报员用户名或密码错误", SendTyphoonMessage.Send("forecaster1", "bad", "signer1", "pw2", "短信", 3).info);
            Assert.Equal("签发人用户名或密码错误", SendTyphoonMessage.Send("forecaster1", "pw1", "signer1", "bad", "短信", 3).info);
            // A send needs both the forecaster's and the signer's passwords to match.
            Assert.True(SendTyphoonMessage.Send("forecaster1", "pw1", "signer1", "pw2", "台风短信", 3).success);

            // The stored row keeps the signer's name and the group id given to Send.
            var sent = T_TYSHORTMESSAGE.Tunnel.getModel("MESSAGE=:m", new Oracle.ManagedDataAccess.Client.OracleParameter(":m", "台风短信"));
            Assert.Equal("signer1", sent.SIGNNAME);
            Assert.Equal(3, sent.GROUPID);
            // Delete checks the password first, then whether the caller is the sender, so the
            // signer may not delete. After a successful delete the same key is reported as
            // missing.
            Assert.Equal("用户名或密码不正确", SendTyphoonMessage.Delete(sent.KEYID, "forecaster1", "bad").info);
            Assert.Equal("只有发布者才能删除他的记录", SendTyphoonMessage.Delete(sent.KEYID, "signer1", "pw2").info);
            Assert.True(SendTyphoonMessage.Delete(sent.KEYID, "forecaster1", "pw1").success);
            Assert.Equal("记录不存在", SendTyphoonMessage.Delete(sent.KEYID, "forecaster1", "pw1").info);
        }

        [Fact]
        public void GetAWSFromExcel_ReadsTheSheetAndFillsMergedCellsFromAbove()
        {
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("站点");
            // A header row is followed by three data rows. A null leaves its cell uncreated,
            // strings become text cells and numbers numeric cells.
            var rows = new[] {
                new object[] { "序号", "区域", "街道", "站号", "站名", "海拔", "经度" },
                new object[] { 1, "福田", "园岭", "G1001", "园岭站", 12.5, 114.1 },
                new object[] { 2, null, null, "G1002", "莲花站", 30, 114.05 },
                new object[] { 3, "南山", null, "G1003", "蛇口站", 5, 113.9 } };
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    if (rows[r][c] is string)
                        row.CreateCell(c).SetCellValue((string)rows[r][c]);
                    else if (rows[r][c] != null)
                        row.CreateCell(c).SetCellValue(Convert.ToDouble(rows[r][c]));
            }
            // The job runs inside the web application, which reads data/shenzhenAws.xlsx under its
            // own folder, so the file is written there first.
            Directory.CreateDirectory(Path.Combine(AspNetHost.Dir, "data"));
            using (var fs = File.Create(Path.Combine(AspNetHost.Dir, "data", "shenzhenAws.xlsx")))
                workbook.Write(fs);

            var list = Newtonsoft.Json.JsonConvert.DeserializeObject<ShenzhenExcel[]>(AspNetHost.Get("job=excel"));

            // Blank 区域 and 街道 cells are filled from the row above. 福田 carries to row 2, and 园岭
            // carries down to row 3 even though its 区域 changes to 南山. 海拔 stays numeric, while 经度
            // comes back as the text "114.05".
            Assert.Equal(new[] { "G1001", "G1002", "G1003" }, list.Select(s => s.站号));
            Assert.Equal(new[] { "福田", "福田", "南山" }, list.Select(s => s.区域));
            Assert.Equal(new[] { "园岭", "园岭", "园岭" }, list.Select(s => s.街道));
            Assert.Equal(new[] { 12.5, 30, 5 }, list.Select(s => s.海拔));
            Assert.Equal(2, list[1].序号);
            Assert.Equal("114.05", list[1].经度);
        }

        [Fact]
        public void DisasterDocuments_AreSavedWithTheTyphoonsNamesAndListed()
        {
            // The track row gives typhoon 9301 the number 2430, the name 灾害 and the English name
            // TEST9301.
            Db.Track(9301, "2430", new DateTime(2024, 9, 2, 0, 0, 0), 120, 20, cname: "灾害");
            // Origin and place are expected back trimmed; index 0 saves a document tied to no
            // typhoon.
            Assert.True(TYDisasterDocument.SaveTyphoonDisasterDocument(9301, " 三防办 ", new DateTime(2024, 9, 3), new DateTime(2024, 9, 4), "标题", "很长的文档内容", "内涝", " 珠海 "));
            Assert.True(TYDisasterDocument.SaveTyphoonDisasterDocument(0, "气象台", new DateTime(2024, 9, 5), new DateTime(2024, 9, 6), "无台风", "内容", null, null));

            // The typhoon field joins number, name and English name with '#'. The listing leaves
            // the content out, so it is read back from the table by KEYID.
            var doc = Assert.Single(TYDisasterDocument.GetTyphoonDisasterDoc(9301));
            Assert.Equal("2430#灾害#TEST9301", doc.TYPHOON);
            Assert.Equal("三防办", doc.DOCUMENT_ORIGIN);
            Assert.Equal("珠海", doc.DISASTER_LOCAL);
            Assert.Null(doc.DOCUMENT_CONTENT);
            Assert.Equal("很长的文档内容", T_TYDISASTERDOCUMENT.Tunnel.getModel("KEYID=:k", new Oracle.ManagedDataAccess.Client.OracleParameter(":k", doc.KEYID)).DOCUMENT_CONTENT);
            // With 0 both documents are listed, the one dated 5 Sep first; with 1 only the one
            // tied to a typhoon.
            Assert.Equal(new[] { "无台风", "标题" }, TYDisasterDocument.GetDisasterDocument(0).Select(d => d.DOCUMENT_TITLE));
            Assert.Equal(new[] { "标题" }, TYDisasterDocument.GetDisasterDocument(1).Select(d => d.DOCUMENT_TITLE));
        }

        [Fact]
        public void GetAllLandingTyphoon_FindsTheLandfallOnTheCoastAndItsSideOfShenzhen()
        {
            // Values are stored as text: '40' is expected back as wind 40, '12' as level 12, and
            // '严重影响' shortened to '严重'. The second row's empty SUMRAIN is expected as 0.
            Db.Exec("insert into T_SWCM_TYPHOON(KEYID,CODE,NAME,ENNAME,CENTERMAXWIND,MAXRAINDAY,SUMRAIN,MAXWIND,LANDDATE,LANDINGWINDLEVEL,EFFECTLEVEL) values(1,'2440','登陆','LANDER','40','100.5','200','珠海','2024-09-05 12:00','12','严重影响')");
            Db.Exec("insert into T_SWCM_TYPHOON(KEYID,CODE,NAME,CENTERMAXWIND,SUMRAIN,MAXWIND) values(2,'2441','无雨','35','','珠海')");
            // The track runs due north along 113.95 from 21.5 to 23.0 and so crosses the coast
            // segment.
            Db.Track(9401, "2440", new DateTime(2024, 9, 5, 0, 0, 0), 113.95, 21.5, 40, 960, cname: "登陆");
            Db.Track(9401, "2440", new DateTime(2024, 9, 5, 12, 0, 0), 113.95, 23.0, 30, 980, cname: "登陆");

            var landings = TYLanding.GetAllLandingTyphoon();
            var landing = landings.Single(l => l.TCNO == "2440");
            Assert.Equal(0f, landings.Single(l => l.TCNO == "2441").SUMRAIN);

            Assert.Equal(9401, landing.TCIDX);
            Assert.Equal("2440", landing.TCNO);
            // The crossing at 113.95 lies (114.18164 − 113.95) / (114.18164 − 113.68176) ≈ 0.4634
            // of the way along the coast segment, giving 22.27624 + 0.4634 × 0.24378 ≈ 22.3892.
            Assert.Equal(113.95, landing.LANDLONGITUDE, 6);
            // The coast from (114.18164,22.27624) to (113.68176,22.52002) is crossed at 22.3892.
            Assert.Equal(22.3892, landing.LANDLATITUDE, 4);
            // About 20 km south-west of Shenzhen, so the distance is negative.
            Assert.InRange(landing.TOSHENZHEN, -21000, -19000);
            Assert.Equal(12, landing.LANDINGWINDLEVEL);
            Assert.Equal("严重", landing.EFFECTLEVEL);
            Assert.Equal(40f, landing.CENTERMAXWIND);
        }
    }
}
