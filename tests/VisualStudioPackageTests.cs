/*
 * Loads StsDev2008AddInPackage into the VsHost HostWindow and drives it as a user would: through
 * the host's Tools menu, through the menu strip of the tool window that lists the farm's
 * solutions, and through modal dialogs answered by Helpers.Answering. Each test calls Start to
 * make a new host, which Dispose closes again. Each test adds its own solutions to SPFarm.Local
 * before Start, except the refresh test, so that the grid lists them when it opens. Results are
 * read back from the farm, from the grid's rows and from the host's output text box.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SharePoint.Administration;
using VsHost;
using Xunit;
using ZalreTec.SharePointServices.SolutionAdministration;
using ZalreTec.StsDev2008AddIn;

namespace Tests
{
    /// <summary>The package as the Visual Studio stand-in loads it, driven through the host's menus.</summary>
    public sealed class VisualStudioPackageTests : IDisposable
    {
        /// <summary>
        /// The package's command set. Ids 0x0100 and 0x0101 in it must be bound, and 0x0100 is
        /// invoked directly once the build targets file has been added.
        /// </summary>
        private static readonly Guid CommandSet = new Guid("8f225202-2672-4a25-a8fd-48d5bd00c1e4");
        private HostWindow host;

        /// <summary>
        /// The project file, when given, is the project that the build targets command edits.
        /// </summary>
        private void Start(string projectFile = null)
        {
            host = new HostWindow(typeof(StsDev2008AddInPackage), projectFile);
            host.Show();
        }

        /// <summary>
        /// Start must have run before this, as it does in every test here; otherwise host is still
        /// null.
        /// </summary>
        public void Dispose()
        {
            host.Dispose();
        }

        private string Output
        {
            // The host's single text box, into which the package writes its output.
            get { return host.Controls.OfType<TextBox>().Single().Text; }
        }

        /// <summary>
        /// Opening the drop-down raises its opening events, so any items built or updated there
        /// match the current state before they are read. Gives null when no item has the text.
        /// </summary>
        private static ToolStripMenuItem Open(ToolStripDropDownItem menu, string text)
        {
            menu.ShowDropDown();
            menu.HideDropDown();
            return menu.DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Text == text);
        }

        private ToolStripMenuItem Tools(string text)
        {
            return Open((ToolStripMenuItem)host.MainMenuStrip.Items[0], text);
        }

        private MyControl ShowSolutions()
        {
            Tools("Deployed Solutions").PerformClick();
            // create is false, so the pane with id 0 must already exist, made by the click.
            return (MyControl)host.Package.FindToolWindow(typeof(MyToolWindow), 0, false).Window;
        }

        private static DataGridView Grid(MyControl control)
        {
            return control.Controls.OfType<DataGridView>().Single();
        }

        private static DataGridViewRow Row(MyControl control, Guid id)
        {
            // Null when the grid has no row for the id, which the delete and refresh tests rely
            // on.
            return Grid(control).Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells["SolutionId"].Value == id.ToString());
        }

        /// <summary>Selects the solution's row, opens the Solution menu and follows the path.</summary>
        private static ToolStripMenuItem Solution(MyControl control, Guid id, params string[] path)
        {
            // No solution id: no current row, as in an empty farm.
            Grid(control).CurrentCell = id == Guid.Empty ? null : Row(control, id).Cells["SolutionName"];
            // The first item of the tool window's menu strip is the Solution menu. Each step of
            // the path opens the item found by the step before.
            ToolStripMenuItem item = (ToolStripMenuItem)control.Controls.OfType<MenuStrip>().Single().Items[0];
            foreach (string text in path)
                item = Open(item, text);
            return item;
        }

        private static Guid AddToFarm(string deploymentTarget)
        {
            Guid id;
            SolutionManager.AddSolution(Helpers.MakeWsp(deploymentTarget, out id));
            return id;
        }

        private static void ChooseFile(Form dialog, string path)
        {
            // Types the path into the dialog's editable combo box and presses the button whose
            // text contains Open.
            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text.Contains("Open")).PerformClick();
        }

        [Fact]
        public void LoadingThePackageBindsBothCommands()
        {
            Start();
            var commands = (IMenuCommandService)((IServiceProvider)host.Package).GetService(typeof(IMenuCommandService));
            Assert.NotNull(commands.FindCommand(new CommandID(CommandSet, 0x0100)));
            Assert.NotNull(commands.FindCommand(new CommandID(CommandSet, 0x0101)));
            Assert.NotNull(Tools("Add StsDev 2008 Build Targets File"));
        }

        [Fact]
        public void DeployedSolutionsOpensTheToolWindowWithTheFarmsSolutions()
        {
            Guid id = AddToFarm("WebApplication");
            Start();
            DataGridViewRow row = Row(ShowSolutions(), id);
            Assert.Equal(SPFarm.Local.Solutions[id].Name, row.Cells["SolutionName"].Value);
            Assert.Equal("NotDeployed", row.Cells["DeploymentState"].Value);
            Assert.Equal("", row.Cells["DeployedTo"].Value);
        }

        [Fact]
        public void AddPutsThePickedPackageInTheFarm()
        {
            Guid id;
            string wsp = Helpers.MakeWsp("GlobalAssemblyCache", out id);
            Start();
            MyControl control = ShowSolutions();
            // Add needs no current row. The file dialog it opens is answered with the package just
            // made.
            Helpers.Answering(dialog => ChooseFile(dialog, wsp), () => Solution(control, Guid.Empty, "Add").PerformClick());
            // The message joins the file name, whose eight characters after "test" are the id's
            // first hex digits, to the full id with a hyphen.
            Assert.Contains("Solution " + Path.GetFileName(wsp) + "-" + id + " Added.", Output);
            Assert.NotNull(Row(control, id));
        }

        [Fact]
        public void AddOfAFileThatIsNoPackageSaysItFailed()
        {
            Start();
            MyControl control = ShowSolutions();
            // A file from the build output that is not a cabinet, so the add fails and the error
            // goes to the output box.
            string notWsp = Path.Combine(Helpers.Bin, "farm.xml");
            Helpers.Answering(dialog => ChooseFile(dialog, notWsp), () => Solution(control, Guid.Empty, "Add").PerformClick());
            Assert.Contains("Solution Add failed: ", Output);
        }

        [Fact]
        public void DeployDeploysGlobally()
        {
            Guid id = AddToFarm("GlobalAssemblyCache");
            Start();
            MyControl control = ShowSolutions();
            Solution(control, id, "Deploy").PerformClick();
            Assert.Equal("GlobalDeployed", Row(control, id).Cells["DeploymentState"].Value);
            Assert.Equal("Global", Row(control, id).Cells["DeployedTo"].Value);
        }

        [Fact]
        public void DeployToDeploysToTheWebApplication()
        {
            Guid id = AddToFarm("WebApplication");
            Start();
            MyControl control = ShowSolutions();
            // Deploy To opens a submenu of web application names, and picking one deploys to that
            // application only.
            Solution(control, id, "Deploy To", Helpers.WebApp8080).PerformClick();
            Assert.Equal(new[] { Helpers.WebApp8080 }, SolutionManager.GetSolution(id).DeployedWebApplications);
            Assert.Contains("Deploy Solution " + id + " to " + Helpers.WebApp8080, Output);
        }

        [Fact]
        public void RetractRetractsGlobally()
        {
            Guid id = AddToFarm("GlobalAssemblyCache");
            // Deployed before Start, so the grid shows it as deployed when it opens.
            SolutionManager.DeploySolution(id);
            Start();
            MyControl control = ShowSolutions();
            Solution(control, id, "Retract").PerformClick();
            Assert.Equal("NotDeployed", Row(control, id).Cells["DeploymentState"].Value);
        }

        [Fact]
        public void RetractFromRetractsFromTheWebApplication()
        {
            Guid id = AddToFarm("WebApplication");
            SolutionManager.DeploySolution(id);
            Start();
            MyControl control = ShowSolutions();
            // DeploySolution with no names deployed it to both web applications, so retracting
            // from port 80 leaves 8080.
            Solution(control, id, "Retract From", Helpers.WebApp80).PerformClick();
            Assert.Equal(new[] { Helpers.WebApp8080 }, SolutionManager.GetSolution(id).DeployedWebApplications);
        }

        [Fact]
        public void DeleteIsOfferedForAnUndeployedSolutionAndDeletesIt()
        {
            Guid deployed = AddToFarm("GlobalAssemblyCache");
            SolutionManager.DeploySolution(deployed);
            Guid id = AddToFarm("GlobalAssemblyCache");
            Start();
            MyControl control = ShowSolutions();
            // Delete is not on the menu when the current row is a deployed solution, so Solution
            // gives null.
            Assert.Null(Solution(control, deployed, "Delete"));
            Solution(control, id, "Delete").PerformClick();
            Assert.Null(SPFarm.Local.Solutions[id]);
            Assert.Null(Row(control, id));
        }

        [Fact]
        public void RefreshShowsTheFarmAsItIsNow()
        {
            Start();
            MyControl control = ShowSolutions();
            Guid id = AddToFarm("GlobalAssemblyCache");
            // Added after the grid was filled, the new solution shows only after Refresh.
            Assert.Null(Row(control, id));
            Solution(control, Guid.Empty, "Refresh").PerformClick();
            Assert.NotNull(Row(control, id));
        }

        [Fact]
        public void AddBuildTargetsFileEditsTheProjectOnce()
        {
            string project = Path.Combine(Helpers.NewFolder(), "Sample.csproj");
            File.WriteAllText(project,
                "<Project ToolsVersion=\"3.5\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                "<PropertyGroup><AssemblyName>Sample</AssemblyName></PropertyGroup>" +
                "<ItemGroup><Compile Include=\"Part.cs\" /></ItemGroup></Project>");
            Start(project);
            Tools("Add StsDev 2008 Build Targets File").PerformClick();

            Assert.Contains("<Target Name=\"DebugBuild\">", File.ReadAllText(Path.Combine(Path.GetDirectoryName(project), "DeploymentFiles", "Microsoft.SharePoint.targets")));
            // Whitespace between tags is removed so the checks below hold whatever indentation the
            // edited file has.
            string xml = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(project), @">\s+<", "><");
            Assert.Contains("<GenerateResourceNeverLockTypeAssemblies>true</GenerateResourceNeverLockTypeAssemblies>", xml);
            // The DebugBuild|AnyCPU property group of the edited project sets OutputPath to
            // bin\Debug\.
            Assert.Contains("== 'DebugBuild|AnyCPU' \"><OutputPath>bin\\Debug\\</OutputPath>", xml);
            Assert.Contains("<Import Project=\"DeploymentFiles\\Microsoft.SharePoint.targets\" />", xml);
            Assert.Contains("<Target Name=\"AfterBuild\"><CallTarget Targets=\"DebugBuild\"", xml);

            // After the edit, the menu item is disabled. Invoking the command directly still
            // raises one box captioned Add StsDev 2008 Targets, which is answered with OK.
            Assert.False(Tools("Add StsDev 2008 Build Targets File").Enabled);
            var commands = (IMenuCommandService)((IServiceProvider)host.Package).GetService(typeof(IMenuCommandService));
            Assert.Equal(new[] { "Add StsDev 2008 Targets" },
                Helpers.Answering(box => box.DialogResult = DialogResult.OK, () => commands.GlobalInvoke(new CommandID(CommandSet, 0x0100))));
        }

        [Fact]
        public void ThePackageTalksToTheUserThroughTheHost()
        {
            Start();
            var package = (StsDev2008AddInPackage)host.Package;
            int result = 0;
            // SendMessageToUser gives the result of the box, which is answered with OK, so result
            // is 1.
            Assert.Equal(new[] { "Title" }, Helpers.Answering(box => box.DialogResult = DialogResult.OK, () => result = package.SendMessageToUser("Title", "Message")));
            Assert.Equal((int)DialogResult.OK, result);
            package.WriteMessageToOutputWindow("To the output pane");
            Assert.Contains("To the output pane", Output);
        }
    }
}
