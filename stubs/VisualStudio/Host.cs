// Stand-in for Visual Studio 2008 itself, the host program of a package: it loads the package
// found beside it, sites it, and shows a main window with a Tools menu built from the package's
// command table, the tool windows the package shows, and the General output pane. It serves the
// shell (message boxes), the output window and DTE over the project file given on the command
// line, the selected project.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace VsHost
{
    public sealed class HostWindow : Form, IServiceProvider, IVsUIShell, IVsOutputWindow, IVsOutputWindowPane
    {
        private readonly TabControl toolWindows = new TabControl { Dock = DockStyle.Fill };
        private readonly TextBox output = new TextBox { Dock = DockStyle.Bottom, Height = 120, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
        private readonly DTE dte;

        public HostWindow(Type packageType, string projectFile)
        {
            Text = "Visual Studio 2008 (stand-in)";
            Width = 900;
            Height = 600;
            dte = new DTE(projectFile);
            var tools = new ToolStripMenuItem("Tools");
            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.Add(tools);
            Controls.Add(toolWindows);
            Controls.Add(output);
            Controls.Add(MainMenuStrip);

            Package = (Package)Activator.CreateInstance(packageType);
            Package.SetSite(this);
            var commands = (MenuCommandService)((IServiceProvider)Package).GetService(typeof(IMenuCommandService));
            var menu = (ProvideMenuResourceAttribute)Attribute.GetCustomAttribute(packageType, typeof(ProvideMenuResourceAttribute));
            XDocument table = XDocument.Load(packageType.Assembly.GetManifestResourceStream(menu.ResourceID.ToString()));
            XNamespace ns = table.Root.Name.Namespace;
            foreach (XElement button in table.Descendants(ns + "Button"))
            {
                XElement guid = table.Descendants(ns + "GuidSymbol").Single(g => (string)g.Attribute("name") == (string)button.Attribute("guid"));
                XElement id = guid.Elements(ns + "IDSymbol").Single(i => (string)i.Attribute("name") == (string)button.Attribute("id"));
                var commandId = new CommandID(new Guid((string)guid.Attribute("value")), Convert.ToInt32((string)id.Attribute("value"), 16));
                var item = new ToolStripMenuItem((string)button.Descendants(ns + "ButtonText").Single()) { Tag = commandId };
                item.Click += delegate { commands.GlobalInvoke(commandId); };
                tools.DropDownItems.Add(item);
            }
            // Each command's status is queried before the menu shows.
            tools.DropDownOpening += delegate
            {
                foreach (ToolStripMenuItem item in tools.DropDownItems)
                {
                    MenuCommand command = commands.FindCommand((CommandID)item.Tag);
                    item.Enabled = command != null && command.OleStatus != 0 && command.Enabled;
                }
            };
        }

        public Package Package { get; private set; }

        /// <summary>Shows the pane's control in a tab of the main window; the control is sited in the host.</summary>
        internal void ShowToolWindow(ToolWindowPane pane)
        {
            var control = (Control)pane.Window;
            if (control.Parent == null)
            {
                control.Site = new ControlSite(this, control);
                control.Dock = DockStyle.Fill;
                var page = new TabPage(pane.Caption);
                page.Controls.Add(control);
                toolWindows.TabPages.Add(page);
            }
            toolWindows.SelectedTab = (TabPage)control.Parent;
        }

        public new object GetService(Type serviceType)
        {
            if (serviceType == typeof(SVsUIShell) || serviceType == typeof(SVsOutputWindow))
                return this;
            return serviceType == typeof(DTE) ? dte : null;
        }

        public int ShowMessageBox(uint dwCompRole, ref Guid rclsidComp, string pszTitle, string pszText, string pszHelpFile, uint dwHelpContextID,
            OLEMSGBUTTON msgbtn, OLEMSGDEFBUTTON msgdefbtn, OLEMSGICON msgicon, int fSysAlert, out int pnResult)
        {
            // The OLE values are those of the message box: icons and default buttons in steps of 16 and 256.
            pnResult = (int)MessageBox.Show(this, pszText, pszTitle, (MessageBoxButtons)msgbtn, (MessageBoxIcon)((int)msgicon * 16),
                (MessageBoxDefaultButton)((int)msgdefbtn * 256));
            return VSConstants.S_OK;
        }

        /// <summary>The host has one pane, General.</summary>
        public int GetPane(ref Guid rguidPane, out IVsOutputWindowPane ppPane)
        {
            ppPane = rguidPane == VSConstants.GUID_OutWindowGeneralPane ? this : null;
            return ppPane == null ? -2147467259 : VSConstants.S_OK;
        }

        public int OutputString(string pszOutputString)
        {
            output.AppendText(pszOutputString);
            return VSConstants.S_OK;
        }

        /// <summary>`VsHost [project file]`: loads the package beside the host.</summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Type packageType = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll")
                .SelectMany(file => Assembly.LoadFrom(file).GetTypes())
                .First(type => type.IsSubclassOf(typeof(Package)) && type.IsDefined(typeof(PackageRegistrationAttribute), false));
            Application.Run(new HostWindow(packageType, args.Length > 0 ? args[0] : null));
        }

        private sealed class ControlSite : ISite
        {
            private readonly HostWindow host;

            public ControlSite(HostWindow host, IComponent component)
            {
                this.host = host;
                Component = component;
            }

            public IComponent Component { get; private set; }

            public IContainer Container
            {
                get { return null; }
            }

            public bool DesignMode
            {
                get { return false; }
            }

            public string Name { get; set; }

            public object GetService(Type serviceType)
            {
                return host.GetService(serviceType);
            }
        }
    }
}
