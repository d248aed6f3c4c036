using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

namespace ZalreTec.StsDev2008AddIn.CommandHandlers {
    [CommandID(GuidList.guidStsDev2008AddInCmdSetString, PkgCmdIDList.cmdidDeployedSolutions)]
    internal sealed class DisplayDeployedSolutionsHandler : MenuCommandHandler {
        public DisplayDeployedSolutionsHandler(Microsoft.VisualStudio.Shell.Package package) : base(package) {
        }

        protected override void OnExecute(OleMenuCommand command) {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            var window = Package.FindToolWindow(typeof(MyToolWindow), 0, true);
            // FindToolWindow with create set to true should always return a window; a missing
            // frame is treated as unsupported.
            if ((null == window) || (null == window.Frame)) {
                throw new NotSupportedException(Resources.CanNotCreateWindow);
            }
            var windowFrame = (IVsWindowFrame)window.Frame;
            // Show returns an HRESULT; a failure is turned into an exception rather than being
            // dropped.
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            base.OnExecute(command);
        }
    }
}
