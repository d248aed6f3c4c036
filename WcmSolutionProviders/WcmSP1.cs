using stsdev;
using stsdev.Builders.SolutionFiles;

namespace WcmSolutionProviders
{
    /// <summary>
    /// Custom WCM solution provider 1
    /// </summary>
    public class WcmSP1 : ISolutionProvider
    {
        #region ISolutionProvider Members

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            get { return "Custom WCM Provider 1"; }
        }

        /// <summary>
        /// Initializes the solution.
        /// </summary>
        public void InitializeSolution()
        {
            // Global assembly cache deployment with safe-control entries lets the two web parts be
            // registered and run without code access security permissions.
            SolutionBuilder.AssemblyDeployment = true;
            SolutionBuilder.SafeControlSettings = true;
            SolutionBuilder.DeploymentTarget = AssemblyDeploymentTarget.GlobalAssemblyCache;
            SolutionBuilder.CasPermissions = false;
        }

        /// <summary>
        /// Adds the solution items.
        /// </summary>
        public void AddSolutionItems()
        {
            WebPartBuilder.CreateWebPart("FooWebPart");
            WebPartBuilder.CreateWebPart("BarWebPart");
            // The feature is created after both web parts, which it deploys.
            WebPartBuilder.CreateWebPartFeature();
        }

        /// <summary>
        /// Gets the project file builder.
        /// </summary>
        public IProjectFileBuilder ProjectProvider
        {
            // A new builder is returned on every read, so callers never share one instance.
            get { return new ProjectFileBuilder(); }
        }

        #endregion
    }
}
