/*
 * Runs the stsdev host under mono on the WCM providers assembly once per provider title, and
 * compares its whole output, which both providers must produce alike.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class SolutionProvidersTests
    {
        [Theory]
        [InlineData("Custom WCM Provider 1")]
        [InlineData("Custom WCM Provider 2")]
        public void TheGeneratorRunsTheProvider(string title)
        {
            string output = Helpers.Run("mono", "\"" + Path.Combine(Helpers.Bin, "stsdev.exe") + "\" \"" +
                Path.Combine(Helpers.Bin, "WcmSolutionProviders.dll") + "\" \"" + title + "\"");
            // The expected lines end in a bare line feed, the newline that Console.WriteLine
            // writes under mono on Unix.
            Assert.Equal("Solution: " + title + "\n" +
                "AssemblyDeployment: True\nSafeControlSettings: True\nDeploymentTarget: GlobalAssemblyCache\nCasPermissions: False\n" +
                "WebPart FooWebPart\nWebPart BarWebPart\nFeature WebParts\n" +
                "Project file builder: stsdev.Builders.SolutionFiles.ProjectFileBuilder\n", output);
        }
    }
}
