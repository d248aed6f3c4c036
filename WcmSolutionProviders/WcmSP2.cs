/*
 * Describes a SharePoint solution by setting shared static options on SolutionBuilder, adding two
 * web parts plus a web part feature through WebPartBuilder, and handing out a project file
 * builder.
 */
using stsdev;

namespace WcmSolutionProviders
{
    public class WcmSP2 : ISolutionProvider
    {
        #region ISolutionProvider Members

        public string Title
        {
            get { return "Custom WCM Provider 2"; }
        }

        public void InitializeSolution()
        {
            // These assignments change static SolutionBuilder settings, so they affect whatever
            // reads them later.
            SolutionBuilder.AssemblyDeployment = true;
            SolutionBuilder.SafeControlSettings = true;
            SolutionBuilder.DeploymentTarget = AssemblyDeploymentTarget.GlobalAssemblyCache;
            SolutionBuilder.CasPermissions = false;
        }

        public void AddSolutionItems()
        {
            WebPartBuilder.CreateWebPart("FooWebPart");
            WebPartBuilder.CreateWebPart("BarWebPart");
            WebPartBuilder.CreateWebPartFeature();
        }

        public stsdev.Builders.SolutionFiles.IProjectFileBuilder ProjectProvider
        {
            // Each read of this property returns a fresh builder, not a shared one.
            get { return new stsdev.Builders.SolutionFiles.ProjectFileBuilder(); }
        }

        #endregion
    }
}
