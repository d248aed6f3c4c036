// Stand-in for the report viewer web part of Reporting Services' SharePoint integration and for
// its report parameters: the report server is a renderer that can't be had here, so the web part
// renders what it was given: the report path, the hyperlink target and the parameters.
using System.Collections.ObjectModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;

namespace Microsoft.Reporting.WebForms
{
    public sealed class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}

namespace Microsoft.ReportingServices.SharePoint.UI.WebParts
{
    public sealed class ReportParameterDefaultCollection : Collection<ReportParameter>
    {
    }

    public class ReportViewerWebPart : WebControl
    {
        private readonly ReportParameterDefaultCollection overrideParameters = new ReportParameterDefaultCollection();

        public string ReportPath { get; set; }

        public string HyperlinkTarget { get; set; }

        public ReportParameterDefaultCollection OverrideParameters
        {
            get { return overrideParameters; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<dl><dt>Report</dt><dd class=\"report-path\">{0}</dd><dt>Target</dt><dd class=\"target\">{1}</dd>",
                Page.Server.HtmlEncode(ReportPath), Page.Server.HtmlEncode(HyperlinkTarget));
            foreach (ReportParameter parameter in overrideParameters)
            {
                writer.Write("<dt>Parameter</dt><dd class=\"parameter\">{0}={1}</dd>",
                    Page.Server.HtmlEncode(parameter.Name), Page.Server.HtmlEncode(parameter.Value));
            }
            writer.Write("</dl>");
        }
    }
}
