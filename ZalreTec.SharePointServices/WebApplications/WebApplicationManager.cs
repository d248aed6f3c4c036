/*
 * Lists the names of the content service's web applications. These are the names that the
 * SolutionManager overloads taking string collections match against.
 */
using System.Collections.ObjectModel; 
using Microsoft.SharePoint.Administration; 

namespace ZalreTec.SharePointServices.WebApplications
{
    public static class WebApplicationManager
    {
        public static Collection<string> WebApplications
        {
            get
            {
                // A new collection is built on every read.
                Collection<string> retVal = new Collection<string>();
                foreach (SPWebApplication webApp in SPWebService.ContentService.WebApplications)
                {
                    retVal.Add(webApp.Name);
                }
                return retVal;
            }
        } 
        
    }
}
