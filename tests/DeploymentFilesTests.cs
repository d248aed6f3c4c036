/*
 * Checks FeatureBuilder.Update on a new project folder holding a .dwp, a .webpart, a feature.xml
 * and an elements.xml, which together name one assembly six times. Update runs with the test build
 * folder and "Tests", while Helpers.Answering gives every modal prompt the same answer and
 * collects the prompt captions. On Yes, each reference must become the test assembly's full name.
 * On No, the files must stay as they were. Files that already name the test assembly must raise no
 * prompt.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;
using ZalreTec.StsDev2008AddIn.DeploymentFiles;

namespace Tests
{
    public class DeploymentFilesTests
    {
        /// <summary>
        /// The build folder is passed to Update without any trailing separator.
        /// </summary>
        private static readonly string BuildPath = Helpers.Bin.TrimEnd(Path.DirectorySeparatorChar);
        private static readonly string Current = typeof(DeploymentFilesTests).Assembly.FullName;

        /// <summary>A project folder with one file of each kind, every one naming the given assembly.</summary>
        private static string Project(string assembly)
        {
            string project = Helpers.NewFolder();
            string feature = Path.Combine(project, "TEMPLATE", "FEATURES", "Parts");
            Directory.CreateDirectory(feature);
            File.WriteAllText(Path.Combine(project, "Part.dwp"),
                "<WebPart xmlns=\"http://schemas.microsoft.com/WebPart/v2\"><Assembly>" + assembly + "</Assembly></WebPart>");
            File.WriteAllText(Path.Combine(project, "Part.webpart"),
                "<webParts><webPart xmlns=\"http://schemas.microsoft.com/WebPart/v3\"><metaData><type name=\"NS.Part, " + assembly + "\" /></metaData></webPart></webParts>");
            File.WriteAllText(Path.Combine(feature, "feature.xml"),
                "<Feature xmlns=\"http://schemas.microsoft.com/sharepoint/\" ReceiverAssembly=\"" + assembly + "\" />");
            File.WriteAllText(Path.Combine(feature, "elements.xml"),
                "<Elements xmlns=\"http://schemas.microsoft.com/sharepoint/\"><Receivers><Receiver><Assembly>" + assembly + "</Assembly></Receiver></Receivers>" +
                "<Control Id=\"C\" ControlAssembly=\"" + assembly + "\" /><Workflow Name=\"W\" CodeBesideAssembly=\"" + assembly + "\" /></Elements>");
            return project;
        }

        /// <summary>
        /// Gives the captions of the prompts that were answered, not a value from Update. The array
        /// order is the order in which the prompts opened.
        /// </summary>
        private static string[] Update(string project, DialogResult answer)
        {
            return Helpers.Answering(form => form.DialogResult = answer, () => FeatureBuilder.Update(project, BuildPath, "Tests"));
        }

        private static string AllText(string project)
        {
            string text = "";
            foreach (string file in Directory.GetFiles(project, "*", SearchOption.AllDirectories))
                text += File.ReadAllText(file);
            return text;
        }

        [Fact]
        public void EachFileNamingAnotherAssemblyIsUpdatedOnYes()
        {
            string project = Project("Other, Version=1.0.0.0");
            // There is one prompt per reference: the dwp and the webpart give one each,
            // feature.xml gives one, and elements.xml gives three, for its receiver, control and
            // workflow.
            Assert.Equal(new[] {
                "Assembly - Assembly Node Mismatch",
                "Assembly - Type Node Mismatch",
                "Receiver Assembly - Assembly Mismatch",
                "Element Event Assembly - Current Assembly Mismatch",
                "Control Assembly - Current Assembly Mismatch",
                "Workflow Code Beside Assembly - Current Assembly Mismatch" }, Update(project, DialogResult.Yes));
            Assert.DoesNotContain("Other", AllText(project));
            // Splitting on the full name and subtracting one counts its occurrences: six, one for
            // each rewritten reference.
            Assert.Equal(6, AllText(project).Split(new[] { Current }, System.StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void EachFileIsLeftAsItWasOnNo()
        {
            string project = Project("Other, Version=1.0.0.0");
            string before = AllText(project);
            // On No every reference is still prompted for, six in all, yet nothing is written.
            Assert.Equal(6, Update(project, DialogResult.No).Length);
            Assert.Equal(before, AllText(project));
        }

        [Fact]
        public void FilesThatNameTheCurrentAssemblyAreNotPromptedFor()
        {
            Assert.Empty(Update(Project(Current), DialogResult.Yes));
        }
    }
}
