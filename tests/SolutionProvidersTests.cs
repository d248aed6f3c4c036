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
            string folder = Path.GetDirectoryName(typeof(SolutionProvidersTests).Assembly.Location);
            string output = Helpers.Run("mono", "\"" + Path.Combine(folder, "stsdev.exe") + "\" \"" +
                Path.Combine(folder, "WcmSolutionProviders.dll") + "\" \"" + title + "\"");
            Assert.Equal("Solution: " + title + "\n" +
                "AssemblyDeployment: True\nSafeControlSettings: True\nDeploymentTarget: GlobalAssemblyCache\nCasPermissions: False\n" +
                "WebPart FooWebPart\nWebPart BarWebPart\nFeature WebParts\n" +
                "Project file builder: stsdev.Builders.SolutionFiles.ProjectFileBuilder\n", output);
        }
    }
}
