// Stand-in for the Managed Package Framework of the Visual Studio 2008 SDK
// (Microsoft.VisualStudio.Shell): only the members that the package calls. The host sites the
// package, which then initializes; the package serves its own menu command service and hands
// every other service request to the host.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.VisualStudio.Shell
{
    public abstract class Package : IServiceProvider
    {
        private readonly Dictionary<string, ToolWindowPane> toolWindows = new Dictionary<string, ToolWindowPane>();
        private IServiceProvider site;
        private OleMenuCommandService menuCommandService;

        /// <summary>Sites the package in the host, then initializes it.</summary>
        public void SetSite(IServiceProvider serviceProvider)
        {
            site = serviceProvider;
            Initialize();
        }

        protected virtual void Initialize()
        {
            menuCommandService = new OleMenuCommandService(this);
        }

        protected object GetService(Type serviceType)
        {
            if (serviceType == typeof(IMenuCommandService))
                return menuCommandService;
            return site == null ? null : site.GetService(serviceType);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        /// <summary>Gives the tool window of the type and id, made once when create is set.</summary>
        public ToolWindowPane FindToolWindow(Type toolWindowType, int id, bool create)
        {
            ToolWindowPane pane;
            string key = toolWindowType.FullName + "#" + id;
            if (!toolWindows.TryGetValue(key, out pane) && create)
            {
                pane = (ToolWindowPane)Activator.CreateInstance(toolWindowType);
                // The frame is made here and shows the pane through the host window, whereas the
                // SDK gets tool window frames from the shell's CreateToolWindow.
                pane.Frame = new WindowFrame(pane, (VsHost.HostWindow)GetService(typeof(SVsUIShell)));
                toolWindows[key] = pane;
            }
            return pane;
        }

        public string UserLocalDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VsHost", "9.0");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        private sealed class WindowFrame : IVsWindowFrame
        {
            private readonly ToolWindowPane pane;
            private readonly VsHost.HostWindow host;

            public WindowFrame(ToolWindowPane pane, VsHost.HostWindow host)
            {
                this.pane = pane;
                this.host = host;
            }

            public int Show()
            {
                host.ShowToolWindow(pane);
                return VSConstants.S_OK;
            }
        }
    }

    public class ToolWindowPane
    {
        /// <summary>
        /// Ignores the provider, unlike the SDK's pane, which keeps it to answer its own service
        /// requests.
        /// </summary>
        public ToolWindowPane(IServiceProvider provider)
        {
        }

        public string Caption { get; set; }

        public int BitmapResourceID { get; set; }

        public int BitmapIndex { get; set; }

        public virtual IWin32Window Window
        {
            get { return null; }
        }

        public object Frame { get; set; }
    }

    /// <summary>A menu command whose status, when queried, is first updated by its handler.</summary>
    public class OleMenuCommand : MenuCommand
    {
        public OleMenuCommand(EventHandler invokeHandler, EventHandler changeHandler, EventHandler beforeQueryStatus, CommandID id)
            : base(invokeHandler, id)
        {
            CommandChanged += changeHandler;
            BeforeQueryStatus += beforeQueryStatus;
        }

        public event EventHandler BeforeQueryStatus;

        public override int OleStatus
        {
            get
            {
                if (BeforeQueryStatus != null)
                    BeforeQueryStatus(this, EventArgs.Empty);
                return base.OleStatus;
            }
        }
    }

    public class OleMenuCommandService : MenuCommandService
    {
        public OleMenuCommandService(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PackageRegistrationAttribute : Attribute
    {
        public bool UseManagedResourcesOnly { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InstalledProductRegistrationAttribute : Attribute
    {
        /// <summary>
        /// Ignores every constructor argument. So do the attributes for tool windows, load keys and
        /// registry roots below, and the menu resource attribute ignores its version. The SDK's
        /// attributes keep these values for registration.
        /// </summary>
        public InstalledProductRegistrationAttribute(bool useInterface, string productName, string productDetails, string productId)
        {
        }

        public int IconResourceID { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideToolWindowAttribute : Attribute
    {
        public ProvideToolWindowAttribute(Type toolType)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ProvideLoadKeyAttribute : Attribute
    {
        public ProvideLoadKeyAttribute(string minimumEdition, string productVersion, string productName, string companyName, short resourceId)
        {
        }
    }

    /// <summary>Names the manifest resource that holds the package's command table.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ProvideMenuResourceAttribute : Attribute
    {
        public ProvideMenuResourceAttribute(short resourceID, int version)
        {
            ResourceID = resourceID;
        }

        public short ResourceID { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultRegistryRootAttribute : Attribute
    {
        public DefaultRegistryRootAttribute(string root)
        {
        }
    }
}
