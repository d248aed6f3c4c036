// PkgCmdID.cs

namespace ZalreTec.StsDev2008AddIn
{
    /// <summary>
    /// Holds two command identifiers, 0x0100 and 0x0101, as unsigned integer constants.
    /// </summary>
    static class PkgCmdIDList
    {
        public const uint cmdidAddTargetFile = 0x0100;
        public const uint cmdidDeployedSolutions = 0x0101;
    };
}
