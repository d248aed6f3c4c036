/*
 * Shows the local SharePoint farm's solutions in a read-only grid and drives add, deploy, retract
 * and delete actions from a Solution menu whose items are rebuilt each time it opens. Each action
 * reads the selected row's SolutionId cell to get the solution Guid and calls SPFarm or
 * SolutionManager. It then writes a line to the Visual Studio General output pane and replaces the
 * grid's DataSource with a new SolutionDataTable so the grid reloads. Menu icons are cut out of
 * resource bitmaps on first use and cached in fields, and the output pane is looked up once
 * through GetService and cached.
 */
namespace ZalreTec.StsDev2008AddIn
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.SharePoint.Administration;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell.Interop;
    using ZalreTec.SharePointServices.SolutionAdministration;
    using ZalreTec.SharePointServices.WebApplications;

    public partial class MyControl : UserControl
    {
        /// <summary>
        /// Each name must equal both the designer-assigned column Name and the matching column name
        /// in SolutionDataTable. The constructor uses it for the column lookup and for
        /// DataPropertyName binding, and GetSelectedSolutionGuid reads cells by it.
        /// </summary>
        private const string SolutionNameColumn = "SolutionName";
        private const string DeploymentStateColumn = "DeploymentState";
        private const string DeployedToColumn = "DeployedTo";
        private const string SolutionIdColumn = "SolutionId";
        
        /// <summary>
        /// Caches for the menu icons; each stays null until its matching property is first read.
        /// </summary>
        private Bitmap m_retractImage;
        private Bitmap m_refreshImage;
        private Bitmap m_addImage;
        private Bitmap m_deleteImage;

        /// <summary>
        /// Cached General output pane; stays null until OutputWindow finds it.
        /// </summary>
        private IVsOutputWindowPane m_pane;

        public MyControl()
        {
            this.InitializeComponent();

            // Setting DataPropertyName makes each grid column show the data source column of the
            // same name. If a constant does not match a designer column Name, the indexer returns
            // null and this line throws.
            this.m_dataGridView.Columns[SolutionNameColumn].DataPropertyName = SolutionNameColumn;
            this.m_dataGridView.Columns[DeploymentStateColumn].DataPropertyName = DeploymentStateColumn;
            this.m_dataGridView.Columns[DeployedToColumn].DataPropertyName = DeployedToColumn;
            this.m_dataGridView.Columns[SolutionIdColumn].DataPropertyName = SolutionIdColumn;
            this.m_dataGridView.DataSource = new SolutionDataTable();
        }

        /// <summary>
        /// Loads a fresh table again when the control is first created, in addition to the load
        /// done in the constructor.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.m_dataGridView.DataSource = new SolutionDataTable();
        }

        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogChar(char charCode)
        {
            // Space is never treated as a mnemonic, so it falls through to the base handling; any
            // other character that matches a mnemonic is consumed here.
            if (charCode != ' ' && this.ProcessMnemonic(charCode))
            {
                return true;
            }
            return base.ProcessDialogChar(charCode);
        }

        /// <summary>
        /// Returning true lets an input method editor be enabled for this control.
        /// </summary>
        protected override bool CanEnableIme
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Runs on the Solution menu's DropDownOpening event, so the items match the selection at
        /// the moment the menu opens.
        /// </summary>
        private void AddMenuItems(object sender, EventArgs e)
        {
            Guid solutionId = this.GetSelectedSolutionGuid();
            // With no selected row the id is Guid.Empty; a null solution leaves only Add and
            // Refresh in the menu.
            SolutionProperties solution = SolutionManager.GetSolution(solutionId);

            ToolStripDropDownItem dropDownItem = sender as ToolStripDropDownItem;
            if (dropDownItem != null)
            {
                // Clearing first keeps items from piling up, since this runs on every opening.
                dropDownItem.DropDownItems.Clear();
                ToolStripMenuItem addMenu = new ToolStripMenuItem("Add", this.AddImage);
                addMenu.Click += new EventHandler(this.AddSolution);
                dropDownItem.DropDownItems.Add(addMenu);
                
                // Deployed with web application resources gives Retract From and Deploy To, and
                // deployed without them gives Retract. Not deployed with them gives Deploy To plus
                // Delete, and not deployed without them gives Deploy plus Delete. Delete is
                // offered only for a solution that is not deployed.
                if (solution != null)
                {
                    if (solution.Deployed)
                    {
                        if (solution.ContainsWebApplicationResource)
                        {
                            ToolStripMenuItem retractFromMenu = this.CreateRetractFromMenu(solution);
                            dropDownItem.DropDownItems.Add(retractFromMenu);

                            ToolStripMenuItem deployToMenu = this.CreateDeployToMenu(solution);
                            dropDownItem.DropDownItems.Add(deployToMenu);
                        }
                        else
                        {
                            ToolStripMenuItem retractMenu = new ToolStripMenuItem("Retract", this.RetractImage);
                            retractMenu.Click += new EventHandler(this.RetractSolution);
                            dropDownItem.DropDownItems.Add(retractMenu);
                        }
                    }
                    else
                    {
                        if (solution.ContainsWebApplicationResource)
                        {
                            ToolStripMenuItem deployToMenu = this.CreateDeployToMenu(solution);
                            dropDownItem.DropDownItems.Add(deployToMenu);
                        }
                        else
                        {
                            ToolStripMenuItem deployMenu = new ToolStripMenuItem("Deploy");
                            deployMenu.Click += new EventHandler(this.DeploySolution);
                            dropDownItem.DropDownItems.Add(deployMenu);
                        }

                        ToolStripMenuItem deleteMenu = new ToolStripMenuItem("Delete", this.DeleteImage);
                        deleteMenu.Click += new EventHandler(this.DeleteSolution);
                        dropDownItem.DropDownItems.Add(deleteMenu);
                    }
                }
                // Refresh is added last in every case, including when no solution is selected.
                ToolStripMenuItem refreshMenu = new ToolStripMenuItem("Refresh", this.RefreshImage);
                refreshMenu.Click += new EventHandler(this.RefreshSolutions);
                dropDownItem.DropDownItems.Add(refreshMenu);
            }
        }
        /// <summary>
        /// Nothing happens unless the user confirms a file. The grid is reloaded whether the add
        /// succeeded or its exception was caught and logged.
        /// </summary>
        private void AddSolution(object sender, EventArgs e)
        {
            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.WriteOutput(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture, 
                    "Adding Solution: {0}\r\n", 
                    this.openFileDialog.FileName));

                try
                {
                    SPSolution solution = SPFarm.Local.Solutions.Add(this.openFileDialog.FileName);
                    WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Solution {0}-{1} Added.\r\n", solution.Name, solution.Id));
                }
                catch (Exception ex)
                {
                    WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Solution Add failed: {0}\r\n", ex.Message));
                }

                this.m_dataGridView.DataSource = new SolutionDataTable();
            }
        }

        private void RefreshSolutions(object sender, EventArgs e)
        {
            this.m_dataGridView.DataSource = new SolutionDataTable();
        }

        /// <summary>
        /// The clicked item's text names a single web application, except that the text All
        /// retracts from every web application listed in the solution's DeployedWebApplications.
        /// The grid is reloaded after the retract call.
        /// </summary>
        private void RetractFromHandler(object sender, EventArgs e)
        {
            Guid solutionId = this.GetSelectedSolutionGuid();
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Retract Solution {0} from {1}\r\n", solutionId, item.Text));
            Collection<string> webAppList;
            if (item.Text == "All")
            {
                SolutionProperties solution = SolutionManager.GetSolution(solutionId);
                webAppList = solution.DeployedWebApplications;
            }
            else
            {
                webAppList = new Collection<string>();
                webAppList.Add(item.Text);
            }
            SolutionManager.RetractSolution(solutionId, webAppList);
            this.m_dataGridView.DataSource = new SolutionDataTable();
        }

        /// <summary>
        /// Same pattern as RetractFromHandler, but All targets every web application from
        /// WebApplicationManager rather than only those the solution is deployed to.
        /// </summary>
        private void DeployToHandler(object sender, EventArgs e)
        {
            Guid solutionId = this.GetSelectedSolutionGuid();
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Deploy Solution {0} to {1}\r\n", solutionId, item.Text));
            Collection<string> webAppList;
            if (item.Text == "All")
            {
                webAppList = WebApplicationManager.WebApplications;
            }
            else
            {
                webAppList = new Collection<string>();
                webAppList.Add(item.Text);
            }
            SolutionManager.DeploySolution(solutionId, webAppList);
            this.m_dataGridView.DataSource = new SolutionDataTable();
        }

        /// <summary>
        /// DeleteSolution, DeploySolution and RetractSolution act on the selected solution as a
        /// whole. Each reloads the grid only when the call returns; on an exception it logs the
        /// message and leaves the grid as it was.
        /// </summary>
        private void DeleteSolution(object sender, EventArgs e)
        {
            Guid solutionId = this.GetSelectedSolutionGuid();
            this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Delete Solution {0}\r\n", solutionId));
            try
            {
                SolutionManager.DeleteSolution(solutionId);
                this.m_dataGridView.DataSource = new SolutionDataTable();
            }
            catch (Exception ex)
            {
                this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error Deleting Solution: {0}\r\n", ex.Message));
            }
        }

        private void DeploySolution(object sender, EventArgs e)
        {
            Guid solutionId = this.GetSelectedSolutionGuid();
            this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Deploy Solution {0} Globally\r\n", solutionId));
            try
            {
                SolutionManager.DeploySolution(solutionId);
                this.m_dataGridView.DataSource = new SolutionDataTable();
            }
            catch (Exception ex)
            {
                this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error Deploying Solution: {0}\r\n", ex.Message));
            }
        }

        private void RetractSolution(object sender, EventArgs e)
        {
            Guid solutionId = this.GetSelectedSolutionGuid();
            this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Retract Global Solution {0}\r\n", solutionId));
            try
            {
                SolutionManager.RetractSolution(solutionId);
                this.m_dataGridView.DataSource = new SolutionDataTable();
            }
            catch (Exception ex)
            {
                this.WriteOutput(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error Retracting Solution: {0}\r\n", ex.Message));
            }
        }

        /// <summary>
        /// Lists only web applications the solution is not yet deployed to; if it is deployed to
        /// all of them, the submenu comes back with no items. Each item's text is the web
        /// application name, which DeployToHandler reads back.
        /// </summary>
        private ToolStripMenuItem CreateDeployToMenu(SolutionProperties solution)
        {
            ToolStripMenuItem deployToMenu = new ToolStripMenuItem("Deploy To");
            foreach (string webApp in WebApplicationManager.WebApplications)
            {
                if (!solution.DeployedWebApplications.Contains(webApp))
                {
                    ToolStripMenuItem addWebApp = new ToolStripMenuItem(webApp);
                    addWebApp.Click += new EventHandler(DeployToHandler);
                    deployToMenu.DropDownItems.Add(addWebApp);
                }
            }

            return deployToMenu;
        }

        /// <summary>
        /// One item per entry in DeployedWebApplications, each using the web application name as
        /// its text for RetractFromHandler.
        /// </summary>
        private ToolStripMenuItem CreateRetractFromMenu(SolutionProperties solution)
        {
            ToolStripMenuItem retractFromMenu = new ToolStripMenuItem("Retract From", this.RetractImage);
            foreach (string webApp in solution.DeployedWebApplications)
            {
                ToolStripMenuItem removeWebApp = new ToolStripMenuItem(webApp, this.RetractImage);
                removeWebApp.Click += new EventHandler(RetractFromHandler);
                retractFromMenu.DropDownItems.Add(removeWebApp);
            }

            return retractFromMenu;
        }

        /// <summary>
        /// Guid.Empty when the grid has no current row (an empty farm); otherwise the current row's
        /// SolutionId cell must hold a string in Guid format, or the Guid constructor throws.
        /// </summary>
        private Guid GetSelectedSolutionGuid()
        {
            if (this.m_dataGridView.CurrentRow == null)
            {
                return Guid.Empty;
            }
            string idAsString = this.m_dataGridView.CurrentRow.Cells[SolutionIdColumn].Value as String;
            Guid solutionId = new Guid(idAsString);
            return solutionId;
        }

        /// <summary>
        /// Each icon property crops a 16 by 16 tile out of a larger resource bitmap on first read
        /// and returns the cached copy afterwards. For example, RetractImage takes the square whose
        /// top-left corner is at (100, 27).
        /// </summary>
        private Bitmap RetractImage 
        {
            get
            {
                if (this.m_retractImage == null)
                {
                    this.m_retractImage = this.GetImage(StsDev2008AddIn.Resources.Revert, 100, 27, 16, 16);
                }
                
                return m_retractImage;
            }
         }

        private Bitmap RefreshImage
        {
            get
            {
                if (this.m_refreshImage == null)
                {
                    this.m_refreshImage = this.GetImage(StsDev2008AddIn.Resources.Refresh, 32, 7, 16, 16);
                }
                
                return m_refreshImage;
            }
        }

        private Bitmap AddImage
        {
            get
            {
                if (this.m_addImage == null)
                {
                    this.m_addImage = this.GetImage(StsDev2008AddIn.Resources.Add, 0, 0, 16, 16);
                    // The colour of the top-left pixel is made transparent in the Add icon, so
                    // that background colour disappears; the other icons are used as cropped.
                    Color transparent = this.m_addImage.GetPixel(0, 0);
                    this.m_addImage.MakeTransparent(transparent);
                }

                return this.m_addImage;
            }
        }

        private Bitmap DeleteImage
        {
            get
            {
                if (this.m_deleteImage == null)
                {
                    this.m_deleteImage = this.GetImage(StsDev2008AddIn.Resources.Remove, 40, 16, 16, 16);
                }

                return this.m_deleteImage;
            }
        }

        /// <summary>
        /// Copies the source rectangle (xOffSet, yOffSet, width, height) of the original onto a new
        /// width by height bitmap at (0, 0). Both rectangles are the same size and the unit is
        /// pixels, so nothing is scaled. For offsets 32 and 7 with size 16, pixels 32 to 47 across
        /// and 7 to 22 down are copied.
        /// </summary>
        private Bitmap GetImage(Bitmap originalImage, int xOffSet, int yOffSet, int width, int height)
        {
            Bitmap image = new Bitmap(width, height);
            // Disposing the Graphics releases only its drawing resources; the new bitmap is
            // returned undisposed and kept by the caller.
            using (Graphics g = Graphics.FromImage(image))
            {
                g.DrawImage(originalImage,
                    new Rectangle(0, 0, width, height),
                    new Rectangle(xOffSet, yOffSet, width, height),
                    GraphicsUnit.Pixel);
            }

            return image;
        }

        /// <summary>
        /// Looks up the Visual Studio output window service and its General pane on first use. If
        /// GetPane yields no pane, m_pane stays null and the lookup is tried again on the next
        /// read.
        /// </summary>
        private IVsOutputWindowPane OutputWindow
        {
            get
            {
                if (this.m_pane == null)
                {
                    Guid guidGeneral = VSConstants.GUID_OutWindowGeneralPane;

                    // Get the output window
                    IVsOutputWindow outWindow = GetService(typeof(SVsOutputWindow)) as IVsOutputWindow;
                    outWindow.GetPane(ref guidGeneral, out this.m_pane);
                }

                return this.m_pane;
            }
        }

        /// <summary>
        /// Writes to the General output pane when one was found, otherwise to the console. Callers
        /// supply the line ending themselves.
        /// </summary>
        private void WriteOutput(string outputText)
        {
            if (this.OutputWindow != null)
            {
                this.OutputWindow.OutputString(outputText);
            }
            else
            {
                Console.WriteLine(outputText);
            }
        }
    }
}
