/*
 * Helpers that put test rows into the database named by the CENTERDB_TEST connection string, plus
 * a small HTTP server for the outside feeds. Exec and Scalar both bind their values by position to
 * :p0, :p1 and so on. Exec runs through its own connection and OracleCommand, while Scalar goes
 * through the library's DAL.OracleHelper. Track and Forecast fill a whole track or forecast row
 * from a few arguments, so a test names only what it checks. The assembly attribute stops xUnit
 * from running tests in parallel, because the tests share these tables, the feed server's file map
 * and static state.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Oracle.ManagedDataAccess.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BELMEREL.Tests
{
    /// <summary>
    /// Rows that the tests insert into the database stand-in.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Runs sql with values bound to :p0, :p1 ...
        /// </summary>
        public static int Exec(string sql, params object[] values)
        {
            // Each call opens a new connection and disposes it when the statement ends.
            using (var conn = new OracleConnection(ConfigurationManager.ConnectionStrings["CENTERDB_TEST"].ConnectionString))
            {
                conn.Open();
                // Binding by name lets one placeholder appear twice in the SQL yet be bound once,
                // as Signal does with :p2 for both CITY and STNAME.
                var cmd = new OracleCommand(sql, conn) { BindByName = true };
                // values[i] becomes :p{i}, so the placeholder number follows the argument order,
                // not the place in the SQL. With values (day, 2, 31.5), :p1 is 2 wherever it
                // stands in the statement.
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.Add(new OracleParameter(":p" + i, values[i]));
                return cmd.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            var dbps = new OracleParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
                dbps[i] = new OracleParameter(":p" + i, values[i]);
            // Uses the same :p0, :p1 naming as Exec, but runs the query through the library's own
            // helper as a text command.
            return DAL.OracleHelper.ExecuteScalar(sql, ConfigurationManager.ConnectionStrings["CENTERDB_TEST"].ConnectionString, System.Data.CommandType.Text, dbps);
        }

        /// <summary>
        /// An observed track point (ISSUETYPE 1) in T_TYREALROUTE, or in another track table.
        /// </summary>
        public static void Track(int tcidx, string tcno, DateTime time, double lon, double lat, double wind = 30, double pressure = 980, string table = "T_TYREALROUTE", string cname = "测试")
        {
            // ISSUETYPE is always '1', speed 20 and direction 'WNW'. ENAME is "TEST" plus the
            // index (9301 gives "TEST9301"), and TCLEVEL comes from the wind via
            // TyphoonGeometry.GetTCLEVEL. table is pasted into the SQL so other track tables can
            // be filled.
            Exec("insert into " + table + "(TCIDX,TCNO,CNAME,ENAME,ISSUETYPE,ISSUEDATE,LONGITUDE,LATITUDE,WIND,AIRPRESSURE,MOVESPEED,MOVEDIR,TCLEVEL) values(:p0,:p1,:p2,:p3,'1',:p4,:p5,:p6,:p7,:p8,20,'WNW',:p9)",
                tcidx, tcno, cname, "TEST" + tcidx, time, lon, lat, wind, pressure, TyphoonGeometry.GetTCLEVEL(wind));
        }

        public static void Forecast(int tcidx, string issuer, DateTime issued, int hours, double lon, double lat, double wind = 30, double pressure = 980, string memo = null)
        {
            // KEYID comes from SEQ_T_TYFORECAST and TCNO is "T" plus the index. FORECASTDATE is
            // issued plus hours, so an issue at 00:00 with hours 12 gives 12:00 the same day.
            // TCLEVEL is always 'TS'.
            Exec("insert into T_TYFORECAST(KEYID,TCIDX,TCNO,CNAME,ISSUETYPE,ISSUEDATE,INTERVALTIME,FORECASTDATE,LONGITUDE,LATITUDE,WIND,AIRPRESSURE,MOVESPEED,TCLEVEL,MEMO) values(SEQ_T_TYFORECAST.NextVal,:p0,:p1,'测试',:p2,:p3,:p4,:p5,:p6,:p7,:p8,:p9,20,'TS',:p10)",
                tcidx, "T" + tcidx, issuer, issued, hours, issued.AddHours(hours), lon, lat, wind, pressure, memo);
        }
    }

    /// <summary>
    /// A local HTTP server for the outside feeds: path (after the prefix) to content.
    /// </summary>
    public static class FeedServer
    {
        /// <summary>
        /// The feed URLs in the tests are built from this prefix.
        /// </summary>
        public const string Prefix = "http://127.0.0.1:18431/";
        static HttpListener listener;
        /// <summary>
        /// A concurrent map, because the listener thread reads it while tests add entries.
        /// </summary>
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Files = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        public static void Start()
        {
            // Later calls return at once, so every feed test can call Start.
            if (listener != null) return;
            listener = new HttpListener();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            // A background thread, so it does not keep the test process alive; it answers one
            // request at a time in an endless loop.
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    string content;
                    context.Response.StatusCode = Files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out content) ? 200 : 404;
                    var bytes = Encoding.UTF8.GetBytes(content ?? "");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
