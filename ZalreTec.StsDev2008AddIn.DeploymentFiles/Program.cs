namespace ZalreTec.StsDev2008AddIn.DeploymentFiles
{
    using System;

    /// <summary>
    /// Started by the DebugBuild target of Microsoft.SharePoint.targets after a DebugBuild build,
    /// or by hand.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args) {
            if (args.Length != 3) {
                Console.WriteLine("Usage: ZalreTec.StsDev2008AddIn.DeploymentFiles <ProjectDir> <build output folder> <TargetName>");
                return 1;
            }
            FeatureBuilder.Update(args[0], args[1], args[2]);
            return 0;
        }
    }
}
