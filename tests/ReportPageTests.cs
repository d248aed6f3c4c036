/*
 * Asks the SharePoint runner, run under mono with a page URL as its argument, for the RSViewer
 * page, and checks the HTML it prints: the report title in both the title tag and the page
 * heading, the report path, the target and the parameters.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class ReportPageTests
    {
        private static string Get(string url)
        {
            // The runner's build output is reached by climbing three folders up from the test
            // build folder.
            string runner = Path.Combine(Helpers.Bin, "..", "..", "..", "stubs", "SharePoint", "Runner", "bin", "Debug", "SharePointRunner.exe");
            return Helpers.Run("mono", "\"" + runner + "\" \"" + url + "\"");
        }

        [Fact]
        public void AListItemGivesTheReportItsTitlePathAndParameters()
        {
            // Only p_ arguments become parameters, with the prefix dropped: p_Year=2024 gives
            // Year=2024, and the plain Year=1999 is absent because the list closes after
            // Region=North.
            string html = Get("/_layouts/RSViewer.aspx?ListId=8b0e0f5c-3a7d-4c2e-9f4a-1d2b3c4d5e6f&ItemId=1&p_Year=2024&p_Region=North&Year=1999");
            Assert.Matches(@"<title>\s*Sales by Year\s*</title>", html);
            Assert.Contains("<h1><span id=\"ctl00_PlaceHolderPageTitleInTitleArea_LabelPageTitleInTitleArea\">Sales by Year</span></h1>", html);
            Assert.Contains("<dd class=\"report-path\">http://localhost/Reports/SalesByYear.rdl</dd><dt>Target</dt><dd class=\"target\">_blank</dd>" +
                "<dt>Parameter</dt><dd class=\"parameter\">Year=2024</dd><dt>Parameter</dt><dd class=\"parameter\">Region=North</dd></dl>", html);
        }

        [Fact]
        public void AReportUrlFindsItsItem()
        {
            string html = Get("/_layouts/RSViewer.aspx?report=/Reports/Stock.rdl");
            Assert.Matches(@"<title>\s*Stock\s*</title>", html);
            Assert.Contains("<dd class=\"report-path\">http://localhost/Reports/Stock.rdl</dd>", html);
        }

        [Fact]
        public void WithoutAReportThePageHasNoTitleAndNoPath()
        {
            string html = Get("/_layouts/RSViewer.aspx?ListId=8b0e0f5c-3a7d-4c2e-9f4a-1d2b3c4d5e6f&ItemId=9");
            Assert.Matches(@"<title>\s*</title>", html);
            Assert.Contains("<dd class=\"report-path\"></dd><dt>Target</dt><dd class=\"target\"></dd></dl>", html);
        }
    }
}
