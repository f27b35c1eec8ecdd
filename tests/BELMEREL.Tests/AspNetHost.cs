/*
 * Runs library calls inside a real ASP.NET application so that code needing the current
 * HttpContext can be tested. The first Get prepares the web/ folder: every DLL beside the tests is
 * copied into its bin, and a Web.config is written from the test's own config with job.axd mapped
 * to JobHandler. It then creates one application host and keeps it in a static field. Each Get
 * passes its query string to Process in the application's domain, which runs a single request and
 * returns the response body. JobHandler picks the library call from the job parameter and writes
 * its result as JSON.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;

namespace BELMEREL.Tests
{
    /// <summary>
    /// The ASP.NET host's part, as the example does it: an application in web/ whose requests run
    /// JobHandler, so the library sees a real HttpContext.
    /// </summary>
    public class AspNetHost : MarshalByRefObject
    {
        /// <summary>
        /// Created on the first Get and reused for the rest of the process, so the bin copy and the
        /// Web.config are written only once and are not copied again later.
        /// </summary>
        static AspNetHost host;

        /// <summary>
        /// The application's folder; its data\ holds the files that the jobs read.
        /// </summary>
        public static readonly string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "web") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Runs inside the application domain that CreateApplicationHost made. Deriving from
        /// MarshalByRefObject lets Get call it through a proxy from the test's domain, with the
        /// string result passed back.
        /// </summary>
        public string Process(string query)
        {
            var writer = new StringWriter();
            // The request is for job.axd with the given query string, and everything the handler
            // writes goes to writer, so the returned string is the whole response body.
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest("job.axd", query, writer));
            return writer.ToString();
        }

        public static string Get(string query)
        {
            if (host == null)
            {
                string dir = Dir;
                // ASP.NET loads the application's assemblies from bin, so the library, the tests
                // and their dependencies are copied there; true lets the copy overwrite DLLs from
                // an earlier run.
                Directory.CreateDirectory(Path.Combine(dir, "bin"));
                foreach (var dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                    File.Copy(dll, Path.Combine(dir, "bin", Path.GetFileName(dll)), true);
                // The handler registration goes in just before the closing configuration tag. The
                // application thus keeps the test's connection strings, such as CENTERDB_TEST, and
                // sends every verb on job.axd to JobHandler in BELMEREL.Tests.
                File.WriteAllText(Path.Combine(dir, "Web.config"), File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
                    .Replace("</configuration>", "<system.web><httpHandlers><add verb=\"*\" path=\"job.axd\" type=\"BELMEREL.Tests.JobHandler, BELMEREL.Tests\" /></httpHandlers></system.web></configuration>"));
                // Maps the virtual root "/" to the web/ folder and returns a proxy to an
                // AspNetHost living in the new application domain.
                host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", dir);
            }
            return host.Process(query);
        }
    }

    /// <summary>
    /// Runs the jobs that need the request's HttpContext, as a page of the web site would.
    /// </summary>
    public class JobHandler : IHttpHandler
    {
        /// <summary>
        /// false makes ASP.NET create a fresh handler for each request.
        /// </summary>
        public bool IsReusable { get { return false; } }

        /// <summary>
        /// Reads a query value as a number with the invariant culture, so "113.5" parses the same
        /// on any machine; a missing parameter makes double.Parse throw.
        /// </summary>
        static double D(HttpRequest r, string name)
        {
            return double.Parse(r[name], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// excel reads the station workbook and wind looks path points up in a station's grid.
        /// Every other job value is an editor job, which needs user, pwd, tcidx and time.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            var r = context.Request;
            object result;
            // The wind job's path is "lng,lat" pairs joined by ';'. For example
            // "113.5,22.5;113.75,22.5" becomes two two-element arrays, each number read with the
            // invariant culture.
            if (r["job"] == "excel")
                result = ShenzhenExcel.GetAWSFromExcel();
            else if (r["job"] == "wind")
                result = BELMEREL.AWS.WindQuery.CalculateOBTWind(r["obt"], r["level"], new[] { D(r, "lng"), D(r, "lat") },
                    r["path"].Split(';').Select(p => p.Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray());
            else
            {
                // The editor jobs share these values: a user/password pair, the typhoon index, an
                // invariant-culture time and one radius array passed three times.
                var editor = new TyphoonEditor();
                var passport = new[] { r["user"], r["pwd"] };
                int tcidx = int.Parse(r["tcidx"]);
                var time = DateTime.Parse(r["time"], System.Globalization.CultureInfo.InvariantCulture);
                var radii = new[] { 100, 120, 140, 160 };
                // Only del and edit are matched by name; any other job value, "new" included,
                // reaches NewActualPoint.
                if (r["job"] == "del")
                    result = editor.DelActualPoint(passport, tcidx, time);
                else if (r["job"] == "edit")
                    result = editor.EditActualPoint(passport, tcidx, time, new[] { D(r, "lng"), D(r, "lat") }, D(r, "wind"), D(r, "p"), 20, radii, radii, radii);
                else
                    result = editor.NewActualPoint(passport, tcidx, time, new[] { D(r, "lng"), D(r, "lat") }, D(r, "wind"), D(r, "p"), 20, radii, radii, radii);
            }
            // Every result is written as JSON, so a string result arrives quoted and callers
            // deserialize it back.
            context.Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(result));
        }
    }
}
