// Part of the SharePoint stand-in: does the web server's part for one request. It runs in the
// site's application domain that System.Web.Hosting.ApplicationHost makes, serves the page
// through HttpRuntime and gives the HTML.
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Microsoft.SharePoint.Hosting
{
    public sealed class PageHost : MarshalByRefObject
    {
        public string Process(string page, string query)
        {
            var output = new StringWriter();
            HttpRuntime.ProcessRequest(new Request(page, query, output));
            return output.ToString();
        }

        /// <summary>
        /// A page in a subfolder needs its file path, path info and translated path given, or
        /// Mono's System.Web answers 404.
        /// </summary>
        private sealed class Request : SimpleWorkerRequest
        {
            private readonly string page;

            public Request(string page, string query, TextWriter output) : base(page, query, output)
            {
                this.page = page;
            }

            public override string GetFilePath()
            {
                return "/" + page;
            }

            public override string GetPathInfo()
            {
                return string.Empty;
            }

            public override string GetFilePathTranslated()
            {
                return Path.Combine(HttpRuntime.AppDomainAppPath, page);
            }
        }
    }
}
