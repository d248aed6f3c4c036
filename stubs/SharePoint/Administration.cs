// Stand-in for the SharePoint farm administration API (Microsoft.SharePoint.Administration):
// only the members that the project calls. The web applications come from farm.xml beside this
// assembly; the solution store lives in memory, and a deployment or retraction takes effect at
// once. A .wsp is a cabinet file: its manifest.xml is read with cabextract.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;

namespace Microsoft.SharePoint.Administration
{
    public enum SPSolutionDeploymentState
    {
        NotDeployed,
        GlobalDeployed,
        WebApplicationDeployed,
        GlobalAndWebApplicationDeployed
    }

    public sealed class SPFarm
    {
        private static readonly SPFarm local = new SPFarm();
        private readonly SPSolutionCollection solutions = new SPSolutionCollection();

        /// <summary>
        /// SPFarm.Local always gives the farm object in this stub, and its solution store starts
        /// empty on each run; in SharePoint, SPFarm.Local gives null on a machine that is not
        /// joined to a farm.
        /// </summary>
        public static SPFarm Local
        {
            get { return local; }
        }

        public SPSolutionCollection Solutions
        {
            get { return solutions; }
        }

        /// <summary>The stand-in's data file, farm.xml, beside this assembly.</summary>
        internal static XmlDocument Data
        {
            get
            {
                var doc = new XmlDocument();
                doc.Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(SPFarm).Assembly.CodeBase).LocalPath), "farm.xml"));
                return doc;
            }
        }
    }

    public sealed class SPSolutionCollection : IEnumerable<SPSolution>
    {
        private readonly List<SPSolution> solutions = new List<SPSolution>();

        /// <summary>Null for an id that the farm does not hold.</summary>
        public SPSolution this[Guid id]
        {
            get { return solutions.FirstOrDefault(s => s.Id == id); }
        }

        /// <summary>Adds the solution package at the path to the solution store.</summary>
        public SPSolution Add(string path)
        {
            var manifest = new XmlDocument();
            try
            {
                manifest.LoadXml(ReadManifest(path));
            }
            catch (XmlException)
            {
                throw new ArgumentException("The file " + path + " is not a valid solution package.");
            }
            var id = new Guid(manifest.DocumentElement.GetAttribute("SolutionId"));
            if (this[id] != null)
                throw new InvalidOperationException("A solution with id " + id + " has already been added to the solution store.");
            var targets = manifest.SelectNodes("//*[local-name()='Assembly']/@DeploymentTarget").Cast<XmlNode>().Select(a => a.Value).ToList();
            var solution = new SPSolution(this, id, Path.GetFileName(path),
                targets.Contains("WebApplication"), targets.Contains("GlobalAssemblyCache"));
            solutions.Add(solution);
            return solution;
        }

        internal void Remove(SPSolution solution)
        {
            solutions.Remove(solution);
        }

        /// <summary>Gives manifest.xml of the cabinet file, or an empty string when there is none.</summary>
        private static string ReadManifest(string path)
        {
            var start = new ProcessStartInfo("cabextract", "-q -p -F manifest.xml \"" + path + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                process.StandardError.ReadToEndAsync();
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? text : string.Empty;
            }
        }

        public IEnumerator<SPSolution> GetEnumerator()
        {
            return solutions.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class SPSolution
    {
        private readonly SPSolutionCollection store;
        private readonly Collection<SPWebApplication> deployedWebApplications = new Collection<SPWebApplication>();
        private bool globalDeployed;

        internal SPSolution(SPSolutionCollection store, Guid id, string name, bool containsWebApplicationResource, bool containsGlobalAssembly)
        {
            this.store = store;
            Id = id;
            Name = name;
            ContainsWebApplicationResource = containsWebApplicationResource;
            ContainsGlobalAssembly = containsGlobalAssembly;
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public string DisplayName
        {
            get { return Name; }
        }

        public bool ContainsWebApplicationResource { get; private set; }

        public bool ContainsGlobalAssembly { get; private set; }

        public bool Deployed
        {
            get { return globalDeployed || deployedWebApplications.Count > 0; }
        }

        public SPSolutionDeploymentState DeploymentState
        {
            get
            {
                if (deployedWebApplications.Count > 0)
                    return ContainsGlobalAssembly ? SPSolutionDeploymentState.GlobalAndWebApplicationDeployed : SPSolutionDeploymentState.WebApplicationDeployed;
                return globalDeployed ? SPSolutionDeploymentState.GlobalDeployed : SPSolutionDeploymentState.NotDeployed;
            }
        }

        public Collection<SPWebApplication> DeployedWebApplications
        {
            get { return new Collection<SPWebApplication>(deployedWebApplications.ToList()); }
        }

        /// <summary>Deploys farm-wide.</summary>
        public void Deploy(DateTime globalInstallWPPackDlls, bool installGlobalAssemblies, bool force)
        {
            // The installGlobalAssemblies argument is ignored in this stub, whereas SharePoint
            // refuses to deploy a solution whose assemblies target the global assembly cache
            // unless installGlobalAssemblies is true.
            if (ContainsWebApplicationResource)
                throw new InvalidOperationException("This solution contains web application scoped resources and must be deployed to web applications.");
            globalDeployed = true;
        }

        public void Deploy(DateTime globalInstallWPPackDlls, bool installGlobalAssemblies, Collection<SPWebApplication> webApplications, bool force)
        {
            // This stub adds the web applications whatever ContainsWebApplicationResource holds,
            // unlike SharePoint, which refuses to deploy a solution that has no web application
            // scoped resources to particular web applications.
            foreach (SPWebApplication webApplication in webApplications)
            {
                if (!deployedWebApplications.Any(w => w.Name == webApplication.Name))
                    deployedWebApplications.Add(webApplication);
            }
        }

        /// <summary>Retracts farm-wide, from everywhere the solution is deployed.</summary>
        public void Retract(DateTime retractTime)
        {
            globalDeployed = false;
            deployedWebApplications.Clear();
        }

        public void Retract(DateTime retractTime, Collection<SPWebApplication> webApplications)
        {
            foreach (SPWebApplication webApplication in webApplications)
            {
                foreach (SPWebApplication deployed in deployedWebApplications.Where(w => w.Name == webApplication.Name).ToList())
                    deployedWebApplications.Remove(deployed);
            }
        }

        /// <summary>Removes the solution from the store; a deployed solution is refused.</summary>
        public void Delete()
        {
            if (Deployed)
                throw new InvalidOperationException("The solution " + Name + " is deployed and must be retracted before it is deleted.");
            store.Remove(this);
        }
    }

    public sealed class SPWebService
    {
        private static readonly SPWebService contentService = new SPWebService();

        public static SPWebService ContentService
        {
            get { return contentService; }
        }

        /// <summary>The WebApplication elements of farm.xml.</summary>
        public IEnumerable<SPWebApplication> WebApplications
        {
            get
            {
                return SPFarm.Data.SelectNodes("/Farm/WebApplication").Cast<XmlElement>()
                    .Select(e => new SPWebApplication(e.GetAttribute("Name"), e.GetAttribute("Url"))).ToList();
            }
        }
    }

    public sealed class SPWebApplication
    {
        internal SPWebApplication(string name, string url)
        {
            Name = name;
            AlternateUrls = new List<SPAlternateUrl> { new SPAlternateUrl(url) };
        }

        public string Name { get; private set; }

        public IList<SPAlternateUrl> AlternateUrls { get; private set; }
    }

    public sealed class SPAlternateUrl
    {
        internal SPAlternateUrl(string incomingUrl)
        {
            IncomingUrl = incomingUrl;
        }

        public string IncomingUrl { get; private set; }
    }
}
