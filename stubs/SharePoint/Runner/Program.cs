// Part of the SharePoint stand-in: serves one request, given as a site-relative URL with its
// query, through System.Web over the site in this program's folder, and prints the HTML.
using System;
using System.Web.Hosting;
using Microsoft.SharePoint.Hosting;

namespace Microsoft.SharePoint.Runner
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: SharePointRunner \"/_layouts/Page.aspx?key=value\"");
                return 1;
            }
            string[] url = args[0].TrimStart('/').Split(new[] { '?' }, 2);
            var host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", AppDomain.CurrentDomain.BaseDirectory);
            Console.Write(host.Process(url[0], url.Length > 1 ? url[1] : string.Empty));
            return 0;
        }
    }
}
