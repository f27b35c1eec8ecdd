using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace BELMEREL.Example
{
    /// <summary>
    /// Does the ASP.NET host's part and no more: the application in web\, one request to
    /// Default.ashx, and what it answers printed.
    /// </summary>
    public class Program : MarshalByRefObject
    {
        public string Process(string page, string query)
        {
            var writer = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, writer));
            return writer.ToString();
        }

        static void Main()
        {
            string web = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..")) + Path.DirectorySeparatorChar;
            var host = (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", web);
            Console.WriteLine(host.Process("Default.ashx", ""));
        }
    }
}
