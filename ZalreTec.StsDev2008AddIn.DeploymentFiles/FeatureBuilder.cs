/*
 * Stamps the full name of a freshly built assembly into SharePoint deployment files under a
 * project folder. Update loads the built DLL, takes its full name and hands it to a recursive
 * directory walk. In each folder the walk checks .dwp files, .webpart files, Feature files and
 * Elements files, in that order, before it descends into subfolders. Each checker compares the
 * assembly reference it finds with the current full name and asks through a Yes/No message box
 * whether to replace a mismatch. A file is rewritten only after a Yes, and the full name is the
 * only value passed between the methods.
 */
namespace ZalreTec.StsDev2008AddIn.DeploymentFiles
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    internal class FeatureBuilder
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, so the static Update is
        /// its entry point.
        /// </summary>
        private FeatureBuilder() { }
        internal static void Update(string projectPath, string buildPath, string targetName) {
            // The DLL path is buildPath, a backslash, targetName and ".dll"; the assembly is then
            // loaded from these bytes in memory rather than from the file path.
            Byte[] byteArray = File.ReadAllBytes(buildPath + @"\" + targetName + ".dll");
            Assembly assembly = Assembly.Load(byteArray);
            
            // Getting the assembly name.
            string targetAssembly = assembly.FullName;
            UpdateXmlFiles(targetAssembly, projectPath, buildPath);
        }

        /// <summary>
        /// The walk is depth-first and pre-order: all four checkers finish on a folder before any
        /// of its subfolders is visited, and the same targetAssembly and buildPath go down
        /// unchanged.
        /// </summary>
        private static void UpdateXmlFiles(string targetAssembly, string directory, string buildPath) {
            UpdateDWPs(targetAssembly, directory);
            UpdateWebParts(targetAssembly, directory);
            UpdateFeature(targetAssembly, directory, buildPath);
            UpdateElement(targetAssembly, directory);

            // Recurs for sub directories.
            foreach (string searchDirectory in Directory.GetDirectories(directory)) {
                UpdateXmlFiles(targetAssembly, searchDirectory, buildPath);
            }
        }

        /// <summary>
        /// Handles .xml files whose root element is Elements, checking three kinds of assembly
        /// reference and saving once at the end, so one write covers any mix of accepted updates.
        /// </summary>
        private static void UpdateElement(string targetAssembly, string directory) {
            foreach (string fileName in Directory.GetFiles(directory, "*.xml")) {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(fileName);
                bool fileNeedsSave = false;

                System.Xml.XmlNamespaceManager xmlnsManager = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
                xmlnsManager.AddNamespace("sp", "http://schemas.microsoft.com/sharepoint/"); //Set the namespace prefix

                // Other .xml files, such as Feature files, are loaded but left untouched here.
                if (xmlDoc.DocumentElement.Name == "Elements") {
                    // Receivers.
                    System.Xml.XmlNode oAssemblyNode = xmlDoc.SelectSingleNode("//sp:Assembly", xmlnsManager);
                    if (oAssemblyNode != null && !targetAssembly.StartsWith(oAssemblyNode.InnerText)) {
                        DialogResult result = MessageBox.Show("Assembly " + oAssemblyNode.InnerText + " is not the current assembly.\r\n" +
                                                              "Would you like to update the Element Event Receiver assembly with the current assembly information?",
                                                              "Element Event Assembly - Current Assembly Mismatch",
                                                              MessageBoxButtons.YesNo);
                        if (result == System.Windows.Forms.DialogResult.Yes) {
                            oAssemblyNode.InnerText = targetAssembly;
                            fileNeedsSave = true;
                        }
                    }
                    // Controls.
                    System.Xml.XmlNode oControlNode = xmlDoc.SelectSingleNode("//sp:Control", xmlnsManager);
                    // Unlike the receiver check, ControlAssembly must equal the full name exactly,
                    // so a short "MyLib" still prompts.
                    if (oControlNode != null && (oControlNode.Attributes["ControlAssembly"] != null))
                        if (oControlNode.Attributes["ControlAssembly"].Value != targetAssembly) {
                            DialogResult result = MessageBox.Show("Assembly " + oControlNode.Attributes["ControlAssembly"].Value + " is not the current assembly.\r\n" +
                                                                  "Would you like to update the Control Assembly with the current assembly information?",
                                                                  "Control Assembly - Current Assembly Mismatch",
                                                                  MessageBoxButtons.YesNo);
                            if (result == System.Windows.Forms.DialogResult.Yes) {
                                oControlNode.Attributes["ControlAssembly"].Value = targetAssembly;
                                fileNeedsSave = true;
                            }
                        }
                    // Workflows.
                    System.Xml.XmlNode oWorkflowNode = xmlDoc.SelectSingleNode("//sp:Workflow", xmlnsManager);
                    // The first Workflow's CodeBesideAssembly is also compared exactly against the
                    // full name, and a missing attribute skips the check.
                    if (oWorkflowNode != null && oWorkflowNode.Attributes["CodeBesideAssembly"] != null && oWorkflowNode.Attributes["CodeBesideAssembly"].Value != targetAssembly) {
                        DialogResult result = MessageBox.Show("Assembly " + oWorkflowNode.Attributes["CodeBesideAssembly"].Value + " is not the current assembly.\r\n" +
                                                              "Would you like to update the Workflow Code Beside Assembly with the current assembly information?",
                                                              "Workflow Code Beside Assembly - Current Assembly Mismatch",
                                                              MessageBoxButtons.YesNo);
                        if (result == System.Windows.Forms.DialogResult.Yes) {
                            oWorkflowNode.Attributes["CodeBesideAssembly"].Value = targetAssembly;
                            fileNeedsSave = true;
                        }
                    }
                    // Answering No to every prompt leaves the file unwritten.
                    if (fileNeedsSave) {
                        xmlDoc.Save(fileName);
                    }
                }
            }
        }

        /// <summary>
        /// Only the Feature update skips the build output folder; the other three checkers run
        /// there too.
        /// </summary>
        private static void UpdateFeature(string targetAssembly, string directory, string buildPath) {
            string buildDirectory = directory + @"\";
            // A backslash is appended before the test, so with buildPath "C:\p\bin\Debug\" the
            // folder "C:\p\bin\Debug" gives "C:\p\bin\Debug\", which ends with buildPath and is
            // skipped.
            if (!buildDirectory.EndsWith(buildPath)) {
                // Find the Feature.
                foreach (string fileName in Directory.GetFiles(directory, "*.xml")) {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.Load(fileName);
                    if (xmlDoc.DocumentElement.Name == "Feature") {
                        // Only the ReceiverAssembly attribute on a root Feature element is
                        // checked; a missing attribute means no prompt, and a value that prefixes
                        // the full name counts as current.
                        if (xmlDoc.DocumentElement.Attributes["ReceiverAssembly"] != null && !targetAssembly.StartsWith(xmlDoc.DocumentElement.Attributes["ReceiverAssembly"].Value)) {
                            DialogResult result = MessageBox.Show("Assembly " + xmlDoc.DocumentElement.Attributes["ReceiverAssembly"].Value + " is not the current assembly.\r\n" +
                                                                "Would you like to update the Receiver Assembly with the current assembly information?",
                                                                "Receiver Assembly - Assembly Mismatch",
                                                                MessageBoxButtons.YesNo);
                            if (result == System.Windows.Forms.DialogResult.Yes) {
                                xmlDoc.DocumentElement.Attributes["ReceiverAssembly"].Value = targetAssembly;
                                // A failed save of the feature file is reported and the walk
                                // carries on with the next file.
                                try { xmlDoc.Save(fileName); }
                                catch (Exception ex) {
                                    MessageBox.Show("Unable to save " + fileName + ".\r\n" + ex.Message,
                                                    "Receiver Assembly - Save Failed");
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles .webpart files whose root is webParts in the v3 web part namespace, where the
        /// assembly sits inside the type element's name attribute together with the type name.
        /// </summary>
        private static void UpdateWebParts(string targetAssembly, string directory) {
            foreach (string fileName in Directory.GetFiles(directory, "*.webpart")) {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(fileName);
                System.Xml.XmlNamespaceManager xmlnsManager = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
                xmlnsManager.AddNamespace("sp", "http://schemas.microsoft.com/WebPart/v3"); //Set the namespace prefix

                if (xmlDoc.DocumentElement.Name == "webParts") {
                    System.Xml.XmlNode oAssemblyNode = xmlDoc.SelectSingleNode("//sp:type", xmlnsManager);
                    // Contains passes when the full name appears anywhere in the attribute, as it
                    // does after an earlier rewrite of "Type, FullName".
                    if (!oAssemblyNode.Attributes["name"].Value.Contains(targetAssembly)) {
                        DialogResult result = MessageBox.Show("Assembly " + oAssemblyNode.Attributes["name"].Value + " is not the current assembly.\r\n" +
                                                              "Would you like to update this webpart files with the current assembly information?",
                                                              "Assembly - Type Node Mismatch",
                                                              MessageBoxButtons.YesNo);
                        if (result == System.Windows.Forms.DialogResult.Yes) {
                            // Get just the Control Type
                            string controlType = oAssemblyNode.Attributes["name"].Value.Split(',')[0];
                            oAssemblyNode.Attributes["name"].Value = string.Format("{0}, {1}", controlType, targetAssembly);
                            xmlDoc.Save(fileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles .dwp files whose root is WebPart in the v2 namespace, where the assembly is the
        /// inner text of an Assembly element.
        /// </summary>
        private static void UpdateDWPs(string targetAssembly, string directory) {
            foreach (string fileName in Directory.GetFiles(directory, "*.dwp")) {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(fileName);
                System.Xml.XmlNamespaceManager xmlnsManager = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
                xmlnsManager.AddNamespace("sp", "http://schemas.microsoft.com/WebPart/v2"); //Set the namespace prefix

                if (xmlDoc.DocumentElement.Name == "WebPart") {
                    System.Xml.XmlNode oAssemblyNode = xmlDoc.SelectSingleNode("//sp:Assembly", xmlnsManager);
                    // As with receivers, a stored value that is a prefix of the full name counts
                    // as current; otherwise a Yes replaces the whole text with the full name and
                    // saves at once.
                    if (!targetAssembly.StartsWith(oAssemblyNode.InnerText)) {
                        DialogResult result = MessageBox.Show("Assembly " + oAssemblyNode.InnerText + " is not the current assembly.\r\n" +
                                                              "Would you like to update this dwp with the assembly information?",
                                                              "Assembly - Assembly Node Mismatch",
                                                              MessageBoxButtons.YesNo);
                        if (result == System.Windows.Forms.DialogResult.Yes) {
                            oAssemblyNode.InnerText = targetAssembly;
                            xmlDoc.Save(fileName);
                        }
                    }
                }
            }
        }
    }
}
