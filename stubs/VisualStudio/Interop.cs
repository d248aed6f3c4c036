// Stand-in for the shell interop of the Visual Studio 2008 SDK (Microsoft.VisualStudio and
// Microsoft.VisualStudio.Shell.Interop): only the members that the package calls. There is no
// COM here: the host implements the interfaces itself.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio
{
    public static class VSConstants
    {
        public const int S_OK = 0;
        public static readonly Guid GUID_OutWindowGeneralPane = new Guid("3c24d581-5591-4884-a571-9fe89915cd64");
    }

    public static class ErrorHandler
    {
        public static int ThrowOnFailure(int hr)
        {
            if (hr < 0)
                Marshal.ThrowExceptionForHR(hr);
            return hr;
        }
    }
}

namespace Microsoft.VisualStudio.Shell.Interop
{
    /// <summary>Service id of the shell (IVsUIShell).</summary>
    public interface SVsUIShell
    {
    }

    /// <summary>Service id of the output window (IVsOutputWindow).</summary>
    public interface SVsOutputWindow
    {
    }

    // The values are those of the message box buttons, default buttons and icons they stand for.
    public enum OLEMSGBUTTON
    {
        OLEMSGBUTTON_OK = 0
    }

    public enum OLEMSGDEFBUTTON
    {
        OLEMSGDEFBUTTON_FIRST = 0
    }

    public enum OLEMSGICON
    {
        OLEMSGICON_CRITICAL = 1,
        OLEMSGICON_INFO = 4
    }

    public interface IVsUIShell
    {
        int ShowMessageBox(uint dwCompRole, ref Guid rclsidComp, string pszTitle, string pszText, string pszHelpFile, uint dwHelpContextID,
            OLEMSGBUTTON msgbtn, OLEMSGDEFBUTTON msgdefbtn, OLEMSGICON msgicon, int fSysAlert, out int pnResult);
    }

    public interface IVsOutputWindow
    {
        int GetPane(ref Guid rguidPane, out IVsOutputWindowPane ppPane);
    }

    public interface IVsOutputWindowPane
    {
        int OutputString(string pszOutputString);
    }

    public interface IVsWindowFrame
    {
        int Show();
    }
}
