using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The farm, the message boxes and the dialogs are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class Helpers
    {
        public const string WebApp80 = "SharePoint - 80";
        public const string WebApp8080 = "SharePoint - 8080";

        /// <summary>The tests' build output, which holds every part and stand-in they run.</summary>
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "zalretec-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Makes a solution package (a cabinet file) with gcab; its id is new.</summary>
        public static string MakeWsp(string deploymentTarget, out Guid id)
        {
            id = Guid.NewGuid();
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "manifest.xml"),
                "<Solution SolutionId=\"" + id + "\" xmlns=\"http://schemas.microsoft.com/sharepoint/\">" +
                "<Assemblies><Assembly Location=\"Test.dll\" DeploymentTarget=\"" + deploymentTarget + "\" /></Assemblies></Solution>");
            string wsp = Path.Combine(folder, "test" + id.ToString("N").Substring(0, 8) + ".wsp");
            Run("gcab", "-c -n \"" + wsp + "\" \"" + Path.Combine(folder, "manifest.xml") + "\"");
            return wsp;
        }

        /// <summary>Runs a program to its end and gives what it printed.</summary>
        public static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Runs the action while a WinForms timer hands each modal window that opens to answer,
        /// as a user would; gives the captions of the windows answered.
        /// </summary>
        public static string[] Answering(Action<Form> answer, Action action)
        {
            var captions = new System.Collections.Generic.List<string>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        captions.Add(form.Text);
                        answer(form);
                    }
                };
                timer.Start();
                action();
            }
            return captions.ToArray();
        }
    }
}
