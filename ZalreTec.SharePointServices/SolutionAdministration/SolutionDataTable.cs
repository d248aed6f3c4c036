/*
 * Fills a table with one row per solution in the local farm: id, display name, deployment state
 * and where it is deployed. The rows are read once when the table is built, so later farm changes
 * only show in a new table.
 */
using System.Data; 

namespace ZalreTec.SharePointServices.SolutionAdministration
{
    public class SolutionDataTable : DataTable
    {

        public SolutionDataTable()
        {
            

            this.Columns.Add("SolutionId");
            this.Columns.Add("SolutionName");
            this.Columns.Add("DeploymentState");
            this.Columns.Add("DeployedTo");
            

            Microsoft.SharePoint.Administration.SPSolutionCollection solutions = Microsoft.SharePoint.Administration.SPFarm.Local.Solutions;
            string deployedTo;
            foreach (Microsoft.SharePoint.Administration.SPSolution currentSolution in solutions)
            {
                // Solutions without web application resources show as Global. Otherwise the cell
                // joins the first alternate URL of each deployed web application, each followed by
                // a semicolon. Two targets give "urlA;urlB;", and none gives an empty string.
                deployedTo = "Global";
                if (currentSolution.ContainsWebApplicationResource)
                {
                    deployedTo = "";
                    foreach (Microsoft.SharePoint.Administration.SPWebApplication deployedWebApplication in currentSolution.DeployedWebApplications)
                    {
                        deployedTo = deployedTo + deployedWebApplication.AlternateUrls[0].IncomingUrl + ";";
                    }
                }

                this.Rows.Add(new object[] { 
                    currentSolution.Id, 
                    currentSolution.DisplayName, 
                    currentSolution.DeploymentState.ToString(), 
                    deployedTo});

           }

       }
    }

    
}
