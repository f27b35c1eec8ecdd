/*
 * Adds, changes or deletes one observed typhoon point, writing the same point both to the route
 * table and to T_TYFORECAST as its zero-interval row. Each public method first runs checkUser,
 * which needs a matching admin row and a listed client address. It then checks the input against
 * the typhoon's stored record. Both statements run in one Oracle transaction, committed only when
 * each affects exactly one row, and after a commit the cached route entry for that typhoon is
 * dropped. Every outcome is a string: "ok" on success, otherwise a message or the Oracle exception
 * text.
 */
using DAL;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BELMEREL.DATATABLE;
using BELMEREL.Model;

namespace BELMEREL
{
    /// <summary>
    /// 台风初编
    /// </summary>
    public class TyphoonEditor
    {
        /// <summary>
        /// passport[0] is the user name and passport[1] the password, so the array needs at least
        /// two entries. Credentials are checked before the client address, so a wrong password is
        /// reported even from an unlisted machine. Callers compare the result with the literal
        /// "ok".
        /// </summary>
        private string checkUser(string[] passport)
        {
            if (!CheckIdentify(passport[0], passport[1]))
                return "用户名或密码不正确";

            if (!CheckIP()) 
                return "本机没有发布权限";
            return "ok";
        }
        /// <summary>
        /// 允许发布的客户端IP列于appSettings的typhoonEditorIP，以逗号分隔
        /// </summary>
        static public bool CheckIP()
        {
            string ip = Utility.GetWebClientIp();
            string allowed = System.Configuration.ConfigurationManager.AppSettings["typhoonEditorIP"] ?? "";
            // Entries are trimmed, so spaces after the commas do not matter. The client address
            // must equal one entry exactly, with no ranges or wildcards.
            return allowed.Split(',').Select(a => a.Trim()).Contains(ip);
        }

        internal static bool CheckIdentify(string user, string pwd)
        {
            // A row must match both the user name and the password, which are bound as parameters;
            // any non-null model counts as a match.
            return T_TYPHOONADMIN.Tunnel.getModel("USERNAME=:USERNAME AND PASSWORD=:PASSWORD", new OracleParameter(":USERNAME", user), new OracleParameter(":PASSWORD", pwd)) != null;
        }

        /// <summary>
        /// 新增台风实况点
        /// </summary>
        public string NewActualPoint(string[] passport,int tcidx, DateTime issuedate, double[] lnglat, double wind, 
            double airpressure, double movespeed, int[] sevenRadii, int[] tenRadii, int[] twelveRadii)
        {
            string checkResult = checkUser(passport);
            if (checkResult != "ok")
                return checkResult;
            // The typhoon's stored route comes from TyphoonActual, and its last entry is the
            // reference point for the time and position checks below.
            var routelist = TyphoonActual.GetTyphoonRouteInfo(0, tcidx);
            var lastPT = routelist.LastOrDefault();
            // The basic record is searched only among typhoons listed for the year of issuedate.
            // If none has this tcidx, or the route is empty, the call stops here.
            var bi = TyphoonQuery.GetTyphoonBasicInfo(0, issuedate.Year).Find(t=>t.TCIDX == tcidx);
            if ( lastPT == null || bi == null)
                return "找不到指定台风";
            // The minutes after the reference point must be above 15 and at most 360. With a last
            // point at 08:00, 08:15 is refused, 08:30 and 14:00 are accepted, and 14:01 is
            // refused.
            double mm = (issuedate - lastPT.ISSUEDATE).TotalMinutes;
            if (mm <= 15 || mm > 360)
                return "预发布的实况点时间，必须位于最后实况点时间后15分钟至6小时之间";

            // lnglat[0] is longitude and lnglat[1] latitude. Each may differ from the reference
            // point by at most 10, and a difference of exactly 10 still passes.
            if (Math.Abs(lastPT.LONGITUDE - lnglat[0]) > 10 ||
                Math.Abs(lastPT.LATITUDE - lnglat[1]) > 10)
                return "预发布的实况点的经纬度与最后实况点经纬度值大于10";

            // Zero, negative values and values above 100 are refused here.
            if (wind <= 0 || wind > 100)
                return "中心风速的有效值是0-100m/s";

            // Pressure passes when it is within 100 of 1000, that is from 900 to 1100 inclusive:
            // 950 passes, 880 does not.
            if (Math.Abs(1000 - airpressure) > 100)
                return "中心气压值不正常";

            // string.Format fills the template: {0} is the target table, {1} extra column names,
            // {2} the table whose SEQ_ sequence supplies KEYID, and {3} extra values. ISSUETYPE is
            // fixed to 'BABJ', and GUST and the four single radii columns are written as 0.
            string sql = @"insert into {0}(KEYID,TCIDX,TCNO,CNAME,ENAME,ISSUEDATE,LONGITUDE,LATITUDE,WIND,WINDSCALE,TCLEVEL,AIRPRESSURE,MOVESPEED,ISSUETYPE,MEMO,SEVENRADII_NE,SEVENRADII_SE,SEVENRADII_SW,SEVENRADII_NW,TENRADII_NE,TENRADII_SE,TENRADII_SW,TENRADII_NW,TWELVERADII_NE,TWELVERADII_SE,TWELVERADII_SW,TWELVERADII_NW,GUST,SIXRADII,SEVENRADII,EIGHTRADII,TENRADII{1})values(SEQ_{2}.NextVal,:TCIDX,:TCNO,:CNAME,:ENAME,:ISSUEDATE,:LONGITUDE,:LATITUDE,:WIND,:WINDSCALE,:TCLEVEL,:AIRPRESSURE,:MOVESPEED,'BABJ',:MEMO,:SEVENRADII_NE,:SEVENRADII_SE,:SEVENRADII_SW,:SEVENRADII_NW,:TENRADII_NE,:TENRADII_SE,:TENRADII_SW,:TENRADII_NW,:TWELVERADII_NE,:TWELVERADII_SE,:TWELVERADII_SW,:TWELVERADII_NW,0,0,0,0,0{3})";

            // Both inserts share this array. Each radii array needs at least four entries, in the
            // order NE, SE, SW, NW. WINDSCALE and TCLEVEL are derived from wind by
            // TyphoonGeometry, and MEMO records the user name.
            var prams = new OracleParameter[]{
                new OracleParameter(":TCIDX",tcidx),
                new OracleParameter(":TCNO",bi.TCNO),
                new OracleParameter(":CNAME",bi.CNAME),
                new OracleParameter(":ENAME",bi.ENAME),
                new OracleParameter(":ISSUEDATE",OracleDbType.Date,issuedate,ParameterDirection.Input),
                new OracleParameter(":LONGITUDE",lnglat[0]),
                new OracleParameter(":LATITUDE",lnglat[1]),
                new OracleParameter(":WIND",wind),
                new OracleParameter(":WINDSCALE",TyphoonGeometry.WindClass(wind)),
                new OracleParameter(":AIRPRESSURE",airpressure),
                new OracleParameter(":MOVESPEED",movespeed),
                new OracleParameter(":MEMO",passport[0]),
                new OracleParameter(":TCLEVEL",TyphoonGeometry.GetTCLEVEL(wind)),
                new OracleParameter(":SEVENRADII_NE",sevenRadii[0]),
                new OracleParameter(":SEVENRADII_SE",sevenRadii[1]),
                new OracleParameter(":SEVENRADII_SW",sevenRadii[2]),
                new OracleParameter(":SEVENRADII_NW",sevenRadii[3]),
                new OracleParameter(":TENRADII_NE",tenRadii[0]),
                new OracleParameter(":TENRADII_SE",tenRadii[1]),
                new OracleParameter(":TENRADII_SW",tenRadii[2]),
                new OracleParameter(":TENRADII_NW",tenRadii[3]),
                new OracleParameter(":TWELVERADII_NE",twelveRadii[0]),
                new OracleParameter(":TWELVERADII_SE",twelveRadii[1]),
                new OracleParameter(":TWELVERADII_SW",twelveRadii[2]),
                new OracleParameter(":TWELVERADII_NW",twelveRadii[3])};
            try
            {
                // One connection and one transaction cover both writes, and no path commits only
                // one of them.
                using (Oracle.ManagedDataAccess.Client.OracleConnection conn = new Oracle.ManagedDataAccess.Client.OracleConnection(T_TYREALROUTE.Tunnel.connString))
                {
                    conn.Open();
                    var trans = conn.BeginTransaction();
                    // The route table name fills both {0} and {2}, and {1} and {3} stay empty, so
                    // this insert has no forecast-only columns.
                    var cmd_main = new OracleCommand(string.Format(sql, T_TYREALROUTE.Tunnel.TableName, "", T_TYREALROUTE.Tunnel.TableName, ""), conn) { BindByName = true };
                    cmd_main.Parameters.AddRange(prams);
                    cmd_main.Transaction = trans;
                    if (cmd_main.ExecuteNonQuery() == 1)
                    {
                        // Clearing detaches the shared parameter objects from the first command
                        // before the same array is added to the second.
                        cmd_main.Parameters.Clear();
                        // For T_TYFORECAST the extra columns INTERVALTIME and FORECASTDATE are
                        // written as 0 and the issue time, and its KEYID comes from
                        // SEQ_T_TYFORECAST.
                        cmd_main = new OracleCommand(string.Format(sql, "T_TYFORECAST", ",INTERVALTIME,FORECASTDATE", "T_TYFORECAST", ",0,:FORECASTDATE"), conn) { BindByName = true };
                        cmd_main.Parameters.AddRange(prams);
                        cmd_main.Parameters.Add(new OracleParameter(":FORECASTDATE", OracleDbType.Date, issuedate, ParameterDirection.Input));
                        cmd_main.Transaction = trans;
                        if (cmd_main.ExecuteNonQuery() == 1)
                        {
                            trans.Commit();
                            // The cache entry is dropped only after a commit, so a failed call
                            // leaves the cached route list as it was.
                            MyCacheManager.Remove("GetTyphoonRouteInfo_" + tcidx);
                            return "ok";
                        }

                    }
                    // Reached when either insert affects a row count other than one; nothing has
                    // been committed on this path.
                    return "插入数据不成功";
                }
            }
            catch(OracleException ex)
            {
                // Only Oracle errors become a returned message; other exceptions propagate to the
                // caller.
                return ex.Message;
            }
        }

        /// <summary>
        /// 编辑台风实况点
        /// </summary>
        public string EditActualPoint(string[] passport, int tcidx, DateTime issuedate, double[] lnglat, double wind,
            double airpressure, double movespeed, int[] sevenRadii, int[] tenRadii, int[] twelveRadii)
        {
            string checkResult = checkUser(passport);
            if (checkResult != "ok")
                return checkResult;
            // Unlike NewActualPoint, this checks the typhoon record before loading the route, and
            // the year of issuedate still limits the search.
            var bi = TyphoonQuery.GetTyphoonBasicInfo(0, issuedate.Year).Find(t=>t.TCIDX ==tcidx);
            if ( bi == null)
                return "找不到指定台风";
          
            var routelist = TyphoonActual.GetTyphoonRouteInfo(0, tcidx);
          
            // The point to change is found by exact equality of issue time, so issuedate
            // identifies the row and cannot itself be changed here.
            var PT = routelist.FirstOrDefault(t => t.ISSUEDATE == issuedate);

            if (PT == null)
                return "找不到指定编辑的实况点";
            // Position is compared with the point being edited, not with the last point, and each
            // coordinate may shift by at most 10.
            if (Math.Abs(PT.LONGITUDE - lnglat[0]) > 10 ||
                Math.Abs(PT.LATITUDE - lnglat[1]) > 10)
                return "新的经纬度与旧的经纬度差值大于10";

            if (wind <= 0 || wind > 100)
                return "中心风速的有效值是0-100m/s";

            if (Math.Abs(1000 - airpressure) > 100)
                return "中心气压值不正常";


            // {1} adds an extra condition for the forecast table. Only rows with ISSUETYPE 'BABJ'
            // are updated, so a route point stored under another issue type gives an update count
            // of 0.
            string sql = @"UPDATE {0} SET LONGITUDE=:LONGITUDE,LATITUDE=:LATITUDE,WIND=:WIND,WINDSCALE=:WINDSCALE,TCLEVEL=:TCLEVEL,AIRPRESSURE=:AIRPRESSURE,MOVESPEED=:MOVESPEED,SEVENRADII_NE=:SEVENRADII_NE,SEVENRADII_SE=:SEVENRADII_SE,SEVENRADII_SW=:SEVENRADII_SW,SEVENRADII_NW=:SEVENRADII_NW,TENRADII_NE=:TENRADII_NE,TENRADII_SE=:TENRADII_SE,TENRADII_SW=:TENRADII_SW,TENRADII_NW=:TENRADII_NW,TWELVERADII_NE=:TWELVERADII_NE,TWELVERADII_SE=:TWELVERADII_SE,TWELVERADII_SW=:TWELVERADII_SW,TWELVERADII_NW=:TWELVERADII_NW WHERE TCIDX=:TCIDX AND ISSUEDATE=:ISSUEDATE AND ISSUETYPE='BABJ' {1}";

            // Name, number and memo are not in this array, so an edit keeps the values written
            // when the point was added.
            var prams = new OracleParameter[]{
                new OracleParameter(":TCIDX",tcidx),
                new OracleParameter(":ISSUEDATE",OracleDbType.Date,issuedate,ParameterDirection.Input),
                new OracleParameter(":LONGITUDE",lnglat[0]),
                new OracleParameter(":LATITUDE",lnglat[1]),
                new OracleParameter(":WIND",wind),
                new OracleParameter(":WINDSCALE",TyphoonGeometry.WindClass(wind)),
                new OracleParameter(":AIRPRESSURE",airpressure),
                new OracleParameter(":MOVESPEED",movespeed),
                new OracleParameter(":TCLEVEL",TyphoonGeometry.GetTCLEVEL(wind)),
                new OracleParameter(":SEVENRADII_NE",sevenRadii[0]),
                new OracleParameter(":SEVENRADII_SE",sevenRadii[1]),
                new OracleParameter(":SEVENRADII_SW",sevenRadii[2]),
                new OracleParameter(":SEVENRADII_NW",sevenRadii[3]),
                new OracleParameter(":TENRADII_NE",tenRadii[0]),
                new OracleParameter(":TENRADII_SE",tenRadii[1]),
                new OracleParameter(":TENRADII_SW",tenRadii[2]),
                new OracleParameter(":TENRADII_NW",tenRadii[3]),
                new OracleParameter(":TWELVERADII_NE",twelveRadii[0]),
                new OracleParameter(":TWELVERADII_SE",twelveRadii[1]),
                new OracleParameter(":TWELVERADII_SW",twelveRadii[2]),
                new OracleParameter(":TWELVERADII_NW",twelveRadii[3])};
            try
            {
                using (Oracle.ManagedDataAccess.Client.OracleConnection conn = new Oracle.ManagedDataAccess.Client.OracleConnection(T_TYREALROUTE.Tunnel.connString))
                {
                    conn.Open();
                    var trans = conn.BeginTransaction();
                    var cmd_main = new OracleCommand(string.Format(sql, T_TYREALROUTE.Tunnel.TableName, ""), conn) { BindByName = true };
                    cmd_main.Parameters.AddRange(prams);
                    cmd_main.Transaction = trans;
                    if (cmd_main.ExecuteNonQuery() == 1)
                    {
                        cmd_main.Parameters.Clear();
                        // In T_TYFORECAST only the row with INTERVALTIME 0 is updated, the same
                        // row that NewActualPoint inserts alongside the route row.
                        cmd_main = new OracleCommand(string.Format(sql, "T_TYFORECAST", " AND INTERVALTIME=0"), conn) { BindByName = true };
                        cmd_main.Parameters.AddRange(prams);
                        cmd_main.Transaction = trans;
                        if (cmd_main.ExecuteNonQuery() == 1)
                        {
                            trans.Commit();
                            MyCacheManager.Remove("GetTyphoonRouteInfo_" + tcidx);
                            // A second cache entry is also dropped. Its key is the typhoon index
                            // followed directly by the issue time's ticks.
                            MyCacheManager.Remove("GetWindRadii" + tcidx + issuedate.Ticks);
                            return "ok";
                        }
                        // Separate messages tell a failed forecast update from a failed route
                        // update; neither path commits.
                        return "该更新操作影响记录不等于1";
                    }
                    return "操作数据库不成功";
                }
            }
            catch(OracleException ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 删除台风实况点
        /// </summary>
        public string DelActualPoint(string[] passport, int tcidx, DateTime issuedate)
        {
            string checkResult = checkUser(passport);
            if (checkResult != "ok")
                return checkResult;
            var bi = TyphoonQuery.GetTyphoonBasicInfo(0, issuedate.Year).Find(t=>t.TCIDX ==tcidx);
            if ( bi == null)
                return "找不到指定台风";

            var routelist = TyphoonActual.GetTyphoonRouteInfo(0, tcidx);
            // The point must appear in the loaded route with exactly this issue time before any
            // delete runs.
            var PT = routelist.FirstOrDefault(t => t.ISSUEDATE == issuedate);
            if ( PT == null)
                return "找不到待删除的实况点";


            // The same template deletes from the route table and, with {1} limiting to
            // INTERVALTIME 0, from T_TYFORECAST. Only two parameters are needed.
            string sql = @"DELETE {0} WHERE TCIDX=:TCIDX AND ISSUEDATE=:ISSUEDATE AND ISSUETYPE='BABJ' {1}";

            var prams = new OracleParameter[] { 
                    new OracleParameter(":TCIDX",tcidx),
                    new OracleParameter(":ISSUEDATE",OracleDbType.Date,issuedate,ParameterDirection.Input)
                };

            try
            {
                using (Oracle.ManagedDataAccess.Client.OracleConnection conn = new Oracle.ManagedDataAccess.Client.OracleConnection(T_TYREALROUTE.Tunnel.connString))
                {
                    conn.Open();
                    var trans = conn.BeginTransaction();
                    var cmd_main = new OracleCommand(string.Format(sql, T_TYREALROUTE.Tunnel.TableName, ""), conn) { BindByName = true };
                    cmd_main.Parameters.AddRange(prams);
                    cmd_main.Transaction = trans;
                    // Each delete must remove exactly one row; two matching rows, or none, leave
                    // the transaction uncommitted.
                    if (cmd_main.ExecuteNonQuery() == 1)
                    {
                        cmd_main.Parameters.Clear();
                        cmd_main = new OracleCommand(string.Format(sql, "T_TYFORECAST", " AND INTERVALTIME=0"), conn) { BindByName = true };
                        cmd_main.Parameters.AddRange(prams);
                        cmd_main.Transaction = trans;
                        if (cmd_main.ExecuteNonQuery() == 1)
                        {
                            trans.Commit();
                            MyCacheManager.Remove("GetTyphoonRouteInfo_" + tcidx);
                            // Both cache entries for the point are dropped, as after an edit.
                            MyCacheManager.Remove("GetWindRadii" + tcidx + issuedate.Ticks);
                            return "ok";
                        }
                        return "该删除操作影响记录不等于1";
                    }
                    return "操作数据库不成功";
                }
            }
            catch(OracleException ex)
            {
                return ex.Message;
            }
        }

    }

}
