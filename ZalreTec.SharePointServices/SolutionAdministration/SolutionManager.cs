/*
 * Wraps farm solution operations (add, deploy, inspect, retract and delete), each looking the
 * solution up by id in the local farm. Deploy and retract each have three overloads. The id-only
 * form chooses between global and per-web-application work, the name-list form turns names into
 * web application objects, and the internal object-list form makes the per-web-application call.
 * The id-only and object-list forms call each other, but each switches on the same
 * ContainsWebApplicationResource flag, so the calls stop after one step.
 */
using System; 
using System.Collections.ObjectModel; 

namespace ZalreTec.SharePointServices.SolutionAdministration
{
    public static class SolutionManager
    {
        public static void AddSolution(string solutionPath)
        {
            Microsoft.SharePoint.Administration.SPFarm.Local.Solutions.Add(solutionPath);
        }

        /// <summary>
        /// Web-application-scoped solutions go to every web application of the content service.
        /// Other solutions are deployed globally, passing ContainsGlobalAssembly as the second
        /// argument and true as force. DateTime.Now schedules the job to run at once.
        /// </summary>
        public static void DeploySolution(Guid solutionGuid)
        {
            Microsoft.SharePoint.Administration.SPSolution solution =
            Microsoft.SharePoint.Administration.SPFarm.Local.Solutions[solutionGuid];
            if (solution.ContainsWebApplicationResource)
            {
                Collection<Microsoft.SharePoint.Administration.SPWebApplication> collection = new Collection<Microsoft.SharePoint.Administration.SPWebApplication>();
                foreach (Microsoft.SharePoint.Administration.SPWebApplication application in 
                    Microsoft.SharePoint.Administration.SPWebService.ContentService.WebApplications)
                {
                    collection.Add(application);
                }
                DeploySolution(solutionGuid, collection);
            }
            else
            {
                solution.Deploy(DateTime.Now, solution.ContainsGlobalAssembly, true);
            }
        }

        /// <summary>
        /// Names are matched exactly against SPWebApplication.Name with Collection.Contains.
        /// Unknown names are dropped without error, so a list with no matches passes an empty
        /// collection on.
        /// </summary>
        public static void DeploySolution(Guid solutionGuid, Collection<string> collection) 
        {
            Collection<Microsoft.SharePoint.Administration.SPWebApplication> webAppCollection =
                new Collection<Microsoft.SharePoint.Administration.SPWebApplication>();
            
                            
            foreach (Microsoft.SharePoint.Administration.SPWebApplication application in
                    Microsoft.SharePoint.Administration.SPWebService.ContentService.WebApplications)
            {
                  if (collection.Contains(application.Name))
                        webAppCollection.Add(application);
            }


            DeploySolution(solutionGuid, webAppCollection);

              
            
        }

        /// <summary>
        /// If the solution has no web application resources, the given list is ignored and the
        /// id-only overload deploys globally. That branch does not call back here, so there is no
        /// loop.
        /// </summary>
        internal static void DeploySolution(Guid solutionGuid, Collection<Microsoft.SharePoint.Administration.SPWebApplication> collection)
        {

            Microsoft.SharePoint.Administration.SPSolution solution =
               Microsoft.SharePoint.Administration.SPFarm.Local.Solutions[solutionGuid];
            if (solution.ContainsWebApplicationResource)
            {
                solution.Deploy(DateTime.Now, solution.ContainsGlobalAssembly, collection, true); 
            }
            else
            {
                DeploySolution(solutionGuid);
            }


        }

        /// <summary>
        /// Gives null if the id is unknown; any error while listing deployed web
        /// applications leaves that list empty instead.
        /// </summary>
        public static SolutionProperties GetSolution(Guid solutionGuid)
        {
            

            Microsoft.SharePoint.Administration.SPSolution solution =
               Microsoft.SharePoint.Administration.SPFarm.Local.Solutions[solutionGuid];
            if (solution == null)
                return null;

            bool deployed = solution.Deployed; 
            bool containsWebApplicationResource = solution.ContainsWebApplicationResource;
            Collection<string> deployedWebApplications = new Collection<string>(); 
            // The catch takes every exception type. Names added before a failure stay in the list.
            try
            {
                foreach (Microsoft.SharePoint.Administration.SPWebApplication webApp in solution.DeployedWebApplications)
                {
                    deployedWebApplications.Add(webApp.Name);
                }
            }
            catch
            {/*Ignore and move to next instruction*/}
            
            // The values are copied at call time, so the result does not follow later deploy or
            // retract operations.
            return new SolutionProperties(solutionGuid, deployed, containsWebApplicationResource, deployedWebApplications); 
        }

        /// <summary>
        /// Web-application-scoped solutions are retracted only from the web applications they are
        /// currently deployed to. That list goes straight to the internal overload. Other solutions
        /// are retracted globally with an immediate schedule.
        /// </summary>
        public static void RetractSolution(Guid solutionGuid)
        {
            Microsoft.SharePoint.Administration.SPSolution solution =
               Microsoft.SharePoint.Administration.SPFarm.Local.Solutions[solutionGuid];
            if (solution.ContainsWebApplicationResource)
            {
                RetractSolution(solutionGuid, solution.DeployedWebApplications);
            }
            else
            {
                
                solution.Retract(DateTime.Now);
            }
        }

        /// <summary>
        /// Names are matched the same way as in the matching deploy overload: exact matches only,
        /// with unknown names dropped silently.
        /// </summary>
        public static void RetractSolution(Guid solutionGuid, Collection<string> collection)
        {
            Collection<Microsoft.SharePoint.Administration.SPWebApplication> webAppCollection =
                new Collection<Microsoft.SharePoint.Administration.SPWebApplication>();

            foreach (Microsoft.SharePoint.Administration.SPWebApplication application in
                    Microsoft.SharePoint.Administration.SPWebService.ContentService.WebApplications)
            {
                if (collection.Contains(application.Name))
                    webAppCollection.Add(application);
            }

            RetractSolution(solutionGuid, webAppCollection);
        }

        /// <summary>
        /// As with deployment, a solution without web application resources ignores the list and is
        /// retracted globally through the id-only overload.
        /// </summary>
        internal static void RetractSolution(Guid solutionGuid, 
            Collection<Microsoft.SharePoint.Administration.SPWebApplication> collection)
        {
            Microsoft.SharePoint.Administration.SPSolution solution =
               Microsoft.SharePoint.Administration.SPFarm.Local.Solutions[solutionGuid];
            if (solution.ContainsWebApplicationResource)
            {
                solution.Retract(DateTime.Now, collection);
            }
            else
            {
                RetractSolution(solutionGuid); 
            }
        }

        public static void DeleteSolution(Guid solutionGuid)
        {
            Microsoft.SharePoint.Administration.SPSolution solution =
               Microsoft.SharePoint.Administration.SPFarm.Local.Solutions[solutionGuid];
           
            // No deployment state is checked before Delete is called.
            solution.Delete(); 
        }

        

    }
}
