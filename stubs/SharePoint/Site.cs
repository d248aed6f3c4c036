// Stand-in for the SharePoint site object model (Microsoft.SharePoint) and the application page
// base class: only the members that the project calls. The site, its lists and their items come
// from the Site element of farm.xml; an unknown list, item or URL gives null.
using System;
using System.Linq;
using System.Web;
using System.Xml;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public sealed class SPContext
    {
        private SPContext(XmlElement site)
        {
            Site = new SPSite(site);
            Web = new SPWeb(Site, (XmlElement)site.SelectSingleNode("Web"));
        }

        /// <summary>The context of the current request; null outside a request.</summary>
        public static SPContext Current
        {
            get { return HttpContext.Current == null ? null : new SPContext((XmlElement)SPFarm.Data.SelectSingleNode("/Farm/Site")); }
        }

        public SPSite Site { get; private set; }

        public SPWeb Web { get; private set; }
    }

    public sealed class SPSite
    {
        private readonly string url;

        internal SPSite(XmlElement site)
        {
            url = site.GetAttribute("Url");
        }

        public string MakeFullUrl(string strUrl)
        {
            return url + strUrl;
        }
    }

    public sealed class SPWeb
    {
        private readonly SPSite site;
        private readonly XmlElement web;

        internal SPWeb(SPSite site, XmlElement web)
        {
            this.site = site;
            this.web = web;
            Lists = new SPListCollection(web);
        }

        public string ServerRelativeUrl
        {
            get { return web.GetAttribute("ServerRelativeUrl"); }
        }

        public SPListCollection Lists { get; private set; }

        /// <summary>The item whose file has the URL, server-relative or full.</summary>
        public SPListItem GetListItem(string strUrl)
        {
            return web.SelectNodes("List/Item").Cast<XmlElement>().Select(e => new SPListItem(e))
                .FirstOrDefault(i => i.File.ServerRelativeUrl == strUrl || site.MakeFullUrl(i.File.ServerRelativeUrl) == strUrl);
        }
    }

    public sealed class SPListCollection
    {
        private readonly XmlElement web;

        internal SPListCollection(XmlElement web)
        {
            this.web = web;
        }

        /// <summary>
        /// An unknown id gives null in this stub, whereas SharePoint's SPListCollection indexer
        /// throws an ArgumentException.
        /// </summary>
        public SPList this[Guid uniqueID]
        {
            get
            {
                XmlElement list = web.SelectNodes("List").Cast<XmlElement>().FirstOrDefault(e => new Guid(e.GetAttribute("Id")) == uniqueID);
                return list == null ? null : new SPList(list);
            }
        }
    }

    public sealed class SPList
    {
        internal SPList(XmlElement list)
        {
            Items = new SPListItemCollection(list);
        }

        public SPListItemCollection Items { get; private set; }
    }

    public sealed class SPListItemCollection
    {
        private readonly XmlElement list;

        internal SPListItemCollection(XmlElement list)
        {
            this.list = list;
        }

        /// <summary>
        /// A missing id gives null in this stub, whereas SharePoint's GetItemById throws an
        /// ArgumentException.
        /// </summary>
        public SPListItem GetItemById(int id)
        {
            XmlElement item = (XmlElement)list.SelectSingleNode("Item[@Id='" + id + "']");
            return item == null ? null : new SPListItem(item);
        }
    }

    public sealed class SPListItem
    {
        internal SPListItem(XmlElement item)
        {
            Title = item.GetAttribute("Title");
            File = new SPFile(item.GetAttribute("File"));
        }

        public string Title { get; private set; }

        public SPFile File { get; private set; }
    }

    public sealed class SPFile
    {
        internal SPFile(string serverRelativeUrl)
        {
            ServerRelativeUrl = serverRelativeUrl;
        }

        public string ServerRelativeUrl { get; private set; }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>Base class of the pages under _layouts.</summary>
    public class LayoutsPageBase : System.Web.UI.Page
    {
    }
}
