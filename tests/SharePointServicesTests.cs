/*
 * Exercises SolutionManager and WebApplicationManager against SPFarm.Local, which every test
 * shares and which keeps whatever earlier tests added. Each test therefore adds its own package,
 * built by Helpers.MakeWsp with a new id, and looks at that id only. The deployment target written
 * into the package manifest decides the kind of solution: WebApplication gives one with web
 * application resources, and GlobalAssemblyCache gives one without.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Microsoft.SharePoint.Administration;
using Xunit;
using ZalreTec.SharePointServices.SolutionAdministration;
using ZalreTec.SharePointServices.WebApplications;

namespace Tests
{
    public class SharePointServicesTests
    {
        private static Guid Add(string deploymentTarget)
        {
            Guid id;
            SolutionManager.AddSolution(Helpers.MakeWsp(deploymentTarget, out id));
            return id;
        }

        /// <summary>
        /// Builds a new SolutionDataTable on each call, so the row reflects the farm at that
        /// moment. Rows are matched on the id's string form, and Single fails when the id has no
        /// row.
        /// </summary>
        private static DataRow Row(Guid id)
        {
            return new SolutionDataTable().Rows.Cast<DataRow>().Single(r => (string)r["SolutionId"] == id.ToString());
        }

        [Fact]
        public void AddSolutionPutsThePackageInTheStore()
        {
            Guid id = Add("GlobalAssemblyCache");
            SPSolution solution = SPFarm.Local.Solutions[id];
            Assert.StartsWith("test", solution.Name);
            Assert.False(solution.ContainsWebApplicationResource);
            Assert.Equal("NotDeployed", Row(id)["DeploymentState"]);
        }

        [Fact]
        public void DeploySolutionWithoutWebApplicationResourcesIsGlobal()
        {
            Guid id = Add("GlobalAssemblyCache");
            SolutionManager.DeploySolution(id);
            Assert.Equal("GlobalDeployed", Row(id)["DeploymentState"]);
            // A solution without web application resources shows Global rather than a list of
            // URLs.
            Assert.Equal("Global", Row(id)["DeployedTo"]);
        }

        [Fact]
        public void DeploySolutionToNamedWebApplications()
        {
            Guid id = Add("WebApplication");
            SolutionManager.DeploySolution(id, new Collection<string> { Helpers.WebApp8080 });
            Assert.Equal(new[] { Helpers.WebApp8080 }, SolutionManager.GetSolution(id).DeployedWebApplications);
            Assert.Equal("WebApplicationDeployed", Row(id)["DeploymentState"]);
        }

        [Fact]
        public void DeploySolutionWithWebApplicationResourcesGoesToEveryWebApplication()
        {
            Guid id = Add("WebApplication");
            SolutionManager.DeploySolution(id);
            // DeployedTo joins the URL of each web application deployed to, each followed by a
            // semicolon, with port 80's application first.
            Assert.Equal("http://localhost;http://localhost:8080;", Row(id)["DeployedTo"]);
        }

        [Fact]
        public void RetractSolutionGlobally()
        {
            Guid id = Add("GlobalAssemblyCache");
            SolutionManager.DeploySolution(id);
            SolutionManager.RetractSolution(id);
            Assert.False(SolutionManager.GetSolution(id).Deployed);
        }

        [Fact]
        public void RetractSolutionFromNamedWebApplications()
        {
            Guid id = Add("WebApplication");
            SolutionManager.DeploySolution(id);
            // The unknown name is skipped without an error, so only port 80's application is
            // retracted and 8080 remains from the deployment to every web application.
            SolutionManager.RetractSolution(id, new Collection<string> { Helpers.WebApp80, "No such web application" });
            Assert.Equal(new[] { Helpers.WebApp8080 }, SolutionManager.GetSolution(id).DeployedWebApplications);
        }

        [Fact]
        public void DeleteSolutionRemovesAnUndeployedSolution()
        {
            Guid id = Add("GlobalAssemblyCache");
            SolutionManager.DeleteSolution(id);
            Assert.Null(SPFarm.Local.Solutions[id]);
        }

        [Fact]
        public void GetSolutionDescribesTheSolutionAndGivesNullForAnUnknownId()
        {
            Guid id = Add("WebApplication");
            SolutionProperties solution = SolutionManager.GetSolution(id);
            Assert.Equal(id, solution.Id);
            Assert.True(solution.ContainsWebApplicationResource);
            Assert.False(solution.Deployed);
            // An id that was never added gives null rather than throwing.
            Assert.Null(SolutionManager.GetSolution(Guid.NewGuid()));
        }

        [Fact]
        public void WebApplicationsAreTheFarmsNames()
        {
            // The names come in the farm's order, with port 80 before 8080.
            Assert.Equal(new[] { Helpers.WebApp80, Helpers.WebApp8080 }, WebApplicationManager.WebApplications);
        }

        [Fact]
        public void UnknownWebApplicationNamesAreIgnored()
        {
            Guid id = Add("WebApplication");
            SolutionManager.DeploySolution(id, new Collection<string> { "No such web application", Helpers.WebApp80 });
            Assert.Equal(new[] { Helpers.WebApp80 }, SolutionManager.GetSolution(id).DeployedWebApplications);
        }

        [Fact]
        public void AFileThatIsNoSolutionPackageIsRefused()
        {
            // The test assembly itself serves as a file that is not a cabinet.
            Assert.ThrowsAny<Exception>(() => SolutionManager.AddSolution(typeof(SharePointServicesTests).Assembly.Location));
        }

        [Fact]
        public void DeletingADeployedSolutionIsRefused()
        {
            Guid id = Add("GlobalAssemblyCache");
            SolutionManager.DeploySolution(id);
            // Throws requires exactly InvalidOperationException, and the solution must still be in
            // the farm afterwards.
            Assert.Throws<InvalidOperationException>(() => SolutionManager.DeleteSolution(id));
            Assert.NotNull(SPFarm.Local.Solutions[id]);
        }
    }
}
