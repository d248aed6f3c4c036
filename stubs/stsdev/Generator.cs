// Stand-in for the stsdev solution generator: the API its solution providers call, and a short
// host that loads a providers assembly, lists its providers and runs the one named, printing the
// settings and the solution items that the provider gave.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using stsdev.Builders.SolutionFiles;

namespace stsdev
{
    public interface ISolutionProvider
    {
        string Title { get; }
        void InitializeSolution();
        void AddSolutionItems();
        IProjectFileBuilder ProjectProvider { get; }
    }

    public enum AssemblyDeploymentTarget
    {
        GlobalAssemblyCache
    }

    public static class SolutionBuilder
    {
        public static bool AssemblyDeployment { get; set; }
        public static bool SafeControlSettings { get; set; }
        public static AssemblyDeploymentTarget DeploymentTarget { get; set; }
        public static bool CasPermissions { get; set; }

        /// <summary>The items of the solution, in the order they were made.</summary>
        internal static readonly List<string> Items = new List<string>();
    }

    public static class WebPartBuilder
    {
        /// <summary>
        /// Only records the name in Items and writes nothing to disk, unlike stsdev, which
        /// generates the web part's files.
        /// </summary>
        public static void CreateWebPart(string name)
        {
            SolutionBuilder.Items.Add("WebPart " + name);
        }

        public static void CreateWebPartFeature()
        {
            SolutionBuilder.Items.Add("Feature WebParts");
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: stsdev <providers assembly> [title]");
                return 1;
            }
            List<ISolutionProvider> providers = Assembly.LoadFrom(args[0]).GetTypes()
                .Where(t => typeof(ISolutionProvider).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (ISolutionProvider)Activator.CreateInstance(t)).ToList();
            if (args.Length == 1)
            {
                providers.ForEach(p => Console.WriteLine(p.Title));
                return 0;
            }
            ISolutionProvider provider = providers.FirstOrDefault(p => p.Title == args[1]);
            if (provider == null)
            {
                Console.WriteLine("No solution provider has the title " + args[1]);
                return 1;
            }
            provider.InitializeSolution();
            provider.AddSolutionItems();
            IProjectFileBuilder projectFileBuilder = provider.ProjectProvider;
            Console.WriteLine("Solution: " + provider.Title);
            Console.WriteLine("AssemblyDeployment: " + SolutionBuilder.AssemblyDeployment);
            Console.WriteLine("SafeControlSettings: " + SolutionBuilder.SafeControlSettings);
            Console.WriteLine("DeploymentTarget: " + SolutionBuilder.DeploymentTarget);
            Console.WriteLine("CasPermissions: " + SolutionBuilder.CasPermissions);
            SolutionBuilder.Items.ForEach(Console.WriteLine);
            Console.WriteLine("Project file builder: " + projectFileBuilder.GetType().FullName);
            return 0;
        }
    }
}

namespace stsdev.Builders.SolutionFiles
{
    public interface IProjectFileBuilder
    {
    }

    public class ProjectFileBuilder : IProjectFileBuilder
    {
    }
}
