using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Example
{
    /// <summary>
    /// Hosts the example site in ASP.NET itself and prints the response to each page request given:
    /// Host.exe siteFolder "LogOn.aspx?account=…&amp;password=…" …
    /// </summary>
    public class Host : MarshalByRefObject
    {
        public string Process(string page, string query)
        {
            StringWriter writer = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, writer));
            return writer.ToString();
        }

        public static void Main(string[] args)
        {
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Path.GetFullPath(args[0]));
            for (int i = 1; i < args.Length; i++)
            {
                string[] request = args[i].Split(new[] { '?' }, 2);
                Console.WriteLine("> " + args[i]);
                Console.WriteLine(host.Process(request[0], request.Length > 1 ? request[1] : string.Empty));
            }
        }
    }
}
