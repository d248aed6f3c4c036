using System;
using System.Diagnostics;
using System.ComponentModel.Design;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

using ZalreTec.StsDev2008AddIn.CommandHandlers;

using EnvDTE;

namespace ZalreTec.StsDev2008AddIn
{
    #region Package Configuration and Descriptors

    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provide the implementation of the 
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [InstalledProductRegistration(false, "#110", "#112", "2.0", IconResourceID = 400)]    
    [ProvideToolWindow(typeof(MyToolWindow))]
    [Guid(GuidList.guidStsDev2008AddInPkgString)]
    [ProvideLoadKey("Standard", "2.0", "StsDev 2008", "ZalreTec", 104)]
    [ProvideMenuResource(1000, 1)]
    // Definition of registry key that host the Visual Studio configuration (Dev 8.0 or Dev 9.0):
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\9.0")]
    public sealed class StsDev2008AddInPackage : Package
    {
        /// <summary>
        /// Cached output pane, filled on first use of OutputWindow and kept for the package's
        /// lifetime.
        /// </summary>
        private IVsOutputWindowPane m_pane;

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public StsDev2008AddInPackage()
        {
            // The package is not sited yet, so no Visual Studio service may be requested here;
            // only tracing is done.
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
        }


        #endregion

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
            // The base call must come first so the package is sited and GetService works before
            // any handler binds.
            base.Initialize();
            // Both commands are bound here; a handler that is never bound has no menu command and
            // its OnExecute is never reached.
            new AddBuildTargetsFile(this).Bind();
            new DisplayDeployedSolutionsHandler(this).Bind();
        }


        #region Members

        /// <summary>
        /// Informational box with a single OK button; returns the button id the shell reports.
        /// </summary>
        public int SendMessageToUser(string title, string message) {
            return SendMessageToUser(title, message,
                                     OLEMSGBUTTON.OLEMSGBUTTON_OK,
                                     OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
                                     OLEMSGICON.OLEMSGICON_INFO);
        }

        /// <summary>
        /// Shows a modal message box through the shell so it is parented to the IDE. The result is
        /// the id of the button the user pressed.
        /// </summary>
        public int SendMessageToUser(string title, string message,
                                         OLEMSGBUTTON msgButton, OLEMSGDEFBUTTON msgDefButton, OLEMSGICON msgIcon) {
            // Get a reference to the UI shell that is used in the method to draw the message box.
            var shell = this.GetService(typeof(SVsUIShell)) as IVsUIShell;
            // An empty CLSID is passed because no specific component is tied to the message.
            Guid clsid = Guid.Empty;
            int result;

            // Use VS function to draw message box
            shell.ShowMessageBox(0, ref clsid, title, message, string.Empty,
                                 0, msgButton, msgDefButton, msgIcon, 0, out result);

            return result;
        }
        /// <summary>
        /// Falls back to the console when the output pane cannot be obtained, so the message is not
        /// silently lost.
        /// </summary>
        public void WriteMessageToOutputWindow(string message) {
            if(this.OutputWindow != null)
              this.OutputWindow.OutputString(message);
            else
              Console.WriteLine(message);
        }
        private IVsOutputWindowPane OutputWindow
        {
            get
            {
                // The pane is looked up only once; later calls reuse the same reference.
                if (m_pane == null)
                {
                    IVsOutputWindow outputWindow = this.GetService(typeof(SVsOutputWindow)) as IVsOutputWindow;
                    // Writes go to the shared General pane rather than to a pane of its own.
                    Guid paneGuid = Microsoft.VisualStudio.VSConstants.GUID_OutWindowGeneralPane;
                    outputWindow.GetPane(ref paneGuid, out m_pane);
                }
                return m_pane;
            }
        }

        #endregion
    }
}
