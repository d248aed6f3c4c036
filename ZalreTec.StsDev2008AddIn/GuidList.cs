using System;

namespace ZalreTec.StsDev2008AddIn
{
    internal static class GuidList
    {
        /// <summary>
        /// Package GUID; it must match the Guid attribute on the package and the command table.
        /// </summary>
        public const string guidStsDev2008AddInPkgString = "554a9a3e-c26d-4af1-b584-cbaeb259591a";

        /// <summary>
        /// Command set GUID, named by each CommandID attribute; it must match the command table.
        /// </summary>
        public const string guidStsDev2008AddInCmdSetString = "8f225202-2672-4a25-a8fd-48d5bd00c1e4";

        public const string guidToolWindowPersistanceString = "1b6f3d68-0ca3-4383-bd2d-c3f8987b12aa";

        public static readonly Guid guidStsDev2008AddInCmdSet = new Guid(guidStsDev2008AddInCmdSetString);
    }
}
