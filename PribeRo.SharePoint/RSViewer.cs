/*
 * Shows a Reporting Services report from a SharePoint list item in a report viewer web part, using
 * the site's default master page. OnPreInit sets the master page. OnLoad runs only on the first
 * request: it finds the item from the query string, shows its title, points the viewer at the
 * item's file and passes query keys prefixed "p_" as report parameters.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.ReportingServices.SharePoint.UI.WebParts;
using Microsoft.Reporting.WebForms;

namespace PribeRo.SharePoint
{
    public class RSViewer : Microsoft.SharePoint.WebControls.LayoutsPageBase
    {
        protected ReportViewerWebPart m_sqlRsWebPart;
        protected Literal LiteralPageTitle;
        protected Label LabelPageTitleInTitleArea;

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            SPWeb web = SPContext.Current.Web;
            // For a web at "/sites/a" this gives "/sites/a/_catalogs/masterpage/default.master".
            // ASP.NET only accepts a master page change at PreInit or earlier.
            string masterPageUrl = web.ServerRelativeUrl + "/_catalogs/masterpage/default.master";
            this.MasterPageFile = masterPageUrl;
        }
        protected override void OnLoad(EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SPWeb web = SPContext.Current.Web;
                SPListItem reportItem = null;
                // ListId and ItemId together take precedence over "report". A malformed ListId or
                // ItemId throws during parsing.
                if (Request["ItemId"] != null && Request["ListId"] != null)
                {
                    SPList list = web.Lists[new Guid(Request["ListId"].ToString())];
                    if (list != null)
                    {
                        reportItem = list.Items.GetItemById(Convert.ToInt32(Request["ItemId"]));
                    }
                }
                else if (Request["report"] != null)
                {
                    reportItem = web.GetListItem(Request["report"].ToString());
                }
                // If no item is found, the titles and the viewer stay unset.
                if (reportItem != null)
                {
                    LiteralPageTitle.Text = reportItem.Title;
                    LabelPageTitleInTitleArea.Text = reportItem.Title;

                    m_sqlRsWebPart.ReportPath = SPContext.Current.Site.MakeFullUrl(reportItem.File.ServerRelativeUrl);
                    ReportParameterDefaultCollection overrideParameters = m_sqlRsWebPart.OverrideParameters;

                    m_sqlRsWebPart.HyperlinkTarget = "_blank";

                    foreach (string key in Request.QueryString.AllKeys)
                    {
                        // Keys without a name show up as null in AllKeys, so they are skipped.
                        if (key != null && key.StartsWith("p_"))
                        {
                            // For example, "p_Year=2020" becomes the report parameter "Year" with
                            // the value "2020".
                            string name = key.Substring(2);
                            string value = Request[key].ToString();
                            ReportParameter param = new ReportParameter(name, value);
                            overrideParameters.Add(param);
                        }
                    }
                }
            }
        }
    }
}
