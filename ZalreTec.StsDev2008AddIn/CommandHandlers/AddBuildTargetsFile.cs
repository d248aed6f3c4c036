/*
 * Runs the add-targets menu command for the project of the first selected item. OnQueryStatus and
 * OnExecute apply the same test: does that project already own
 * DeploymentFiles\Microsoft.SharePoint.targets? If it does not, OnExecute recreates the
 * DeploymentFiles folder and copies the embedded targets bytes into it through a temporary file.
 * It then adds a DebugBuild configuration, unloads the project so UpdateProjectFileXml can rewrite
 * the project file on disk, and reloads it. The temporary file is deleted on every path.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace ZalreTec.StsDev2008AddIn.CommandHandlers {
    /// <summary>
    /// Same command set as DisplayDeployedSolutionsHandler; cmdidAddTargetFile versus
    /// cmdidDeployedSolutions tells the two apart.
    /// </summary>
    [CommandID(GuidList.guidStsDev2008AddInCmdSetString, PkgCmdIDList.cmdidAddTargetFile)]
    internal sealed class AddBuildTargetsFile : MenuCommandHandler {
        public AddBuildTargetsFile(Microsoft.VisualStudio.Shell.Package package) : base(package) {
        }

        protected override void OnExecute(OleMenuCommand command) {
            var theDte = ServiceProvider.GetService(typeof (DTE)) as DTE;
            Debug.Assert(theDte != null, "Unable to get DTE");

            // SelectedItems is indexed from 1, so only the first selected item is used.
            Project theProject = theDte.SelectedItems.Item(1).Project;

            if (theProject != null) {
                // For a project at X\Foo.csproj this gives X\DeploymentFiles.
                string deploymentFilesPath = Path.Combine(Path.GetDirectoryName(theProject.FullName), "DeploymentFiles");
                // FindProjectItem searches the whole solution, so it is asked for this project's own
                // file by its full path, and a match in another project does not count.
                ProjectItem targetsFile = theDte.Solution.FindProjectItem(Path.Combine(deploymentFilesPath, "Microsoft.SharePoint.targets"));
                // This is the same test as ProjectIncludesTargetFile, so an invocation made while
                // the file exists only shows a notice.
                if (targetsFile != null && (targetsFile.ContainingProject.FullName == theProject.FullName)) {
                    var package = Package as StsDev2008AddInPackage;
                    package.SendMessageToUser("Add StsDev 2008 Targets", "This project already includes a target file.");
                } else {
                    // The folder item is declared outside the try so the catch can remove it, but
                    // only once AddFolder has returned it.
                    ProjectItem deploymentFolder = null;
                    try {
                        // Delete the project's deployment files directory and begin anew.
                        if (Directory.Exists(deploymentFilesPath)) {
                            // The delete is recursive, so any files already on disk under the
                            // folder are discarded too.
                            Directory.Delete(deploymentFilesPath, true);
                        }

                        deploymentFolder = theProject.ProjectItems.AddFolder(@"DeploymentFiles", string.Empty);
                        // The new DebugBuild configuration has its PropertyGroup filled later by
                        // UpdateProjectFileXml, which matches it by the DebugBuild|AnyCPU
                        // condition.
                        theProject.ConfigurationManager.AddConfigurationRow("DebugBuild", "", true);

                        AddTargetFile(ref deploymentFolder);

                        // The project is saved before unloading so the XML edits start from the
                        // current in-memory state, and it is reloaded after they are written to
                        // disk, or after they fail, so it is never left unloaded.
                        theProject.Save(theProject.FullName);
                        // The path is read before the unload, and only this string is used to
                        // reach the file afterwards.
                        string projectFile = theProject.FullName;
                        theDte.ExecuteCommand("Project.UnloadProject", string.Empty);
                        try {
                            UpdateProjectFileXml(projectFile);
                        } finally {
                            theDte.ExecuteCommand("Project.ReloadProject", string.Empty);
                        }
                    } catch (Exception exception) when (exception is COMException || exception is XmlException ||
                                                        exception is IOException || exception is UnauthorizedAccessException) {
                        // A null item means the failure came before or inside AddFolder, so there
                        // is no folder item to remove.
                        if (deploymentFolder != null)
                            deploymentFolder.Delete();
                        var package = Package as StsDev2008AddInPackage;
                        package.SendMessageToUser("Project Item Error", exception.Message, OLEMSGBUTTON.OLEMSGBUTTON_OK,
                                      OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST, OLEMSGICON.OLEMSGICON_CRITICAL);
                    } finally {
                        // AddFromTemplate has already copied this file into the project, so the
                        // temporary copy is deleted whether the steps succeeded, were caught, or
                        // threw anything else.
                        if (File.Exists(Package.UserLocalDataPath + @"\Microsoft.SharePoint.targets")) {
                            File.Delete(Package.UserLocalDataPath + @"\Microsoft.SharePoint.targets");
                        }
                    }
                }
            }
        }

        protected override void OnQueryStatus(OleMenuCommand command) {
            var theDte = ServiceProvider.GetService(typeof (DTE)) as DTE;
            if (theDte != null) {
                // The command is enabled only while the selected project lacks the targets file,
                // and disabled when no DTE is available.
                command.Enabled = (ProjectIncludesTargetFile(ref theDte) == false);
            } else {
                command.Enabled = false;
            }
        }

        /// <summary>
        /// File.Create truncates any earlier temporary file, so the project always receives exactly
        /// the bytes of Resources.StsDev2008, stored under the same file name.
        /// </summary>
        private void AddTargetFile(ref ProjectItem targetFileContainer) {
            // Add a Microsoft.SharePoint.targets file to the project
            var targetsFile = File.Create(Package.UserLocalDataPath + @"\Microsoft.SharePoint.targets");
            targetsFile.Write(Resources.StsDev2008, 0, Resources.StsDev2008.Length);
            targetsFile.Close();

            targetFileContainer.ProjectItems.AddFromTemplate((Package.UserLocalDataPath + @"\Microsoft.SharePoint.targets"),
                                                      "Microsoft.SharePoint.targets");
        }

        private void UpdateProjectFileXml(string projectFilePath) {
            var xmldoc = new XmlDocument();
            // With no resolver, no external DTD or entity is fetched while loading.
            xmldoc.XmlResolver = null;
            xmldoc.Load(projectFilePath);

            var namespaceManager = new XmlNamespaceManager(xmldoc.NameTable);
            // MSBuild elements sit in the root's default namespace, so XPath needs a prefix bound
            // to it; without one, the query below would match nothing.
            namespaceManager.AddNamespace("stsdev", xmldoc.DocumentElement.NamespaceURI);

            // The "//" form finds PropertyGroup elements at any depth.
            XmlNodeList propertyGroups = xmldoc.DocumentElement.SelectNodes("//stsdev:PropertyGroup", namespaceManager);
            foreach (XmlNode propertyGroup in propertyGroups) {
                // An exception inside one group is discarded, and the loop goes on to the next
                // group.
                try {
                    var condition = propertyGroup.Attributes.GetNamedItem("Condition") as XmlAttribute;
                    if (condition != null) {
                        // The match is by substring, so a condition such as "
                        // '$(Configuration)|$(Platform)' == 'DebugBuild|AnyCPU' " with outer
                        // spaces still matches. Different spacing inside the quotes does not.
                        if (condition.Value.Contains(
                            "'$(Configuration)|$(Platform)' == 'DebugBuild|AnyCPU'")) {
                            // The whole content of the matching group is replaced, not merged.
                            propertyGroup.InnerXml = "<OutputPath>bin\\Debug\\</OutputPath>" +
                                                     "<DebugSymbols>true</DebugSymbols>" +
                                                     "<DebugType>full</DebugType>" +
                                                     "<Optimize>false</Optimize>" +
                                                     "<DefineConstants>DEBUG;TRACE</DefineConstants>" +
                                                     "<ErrorReport>prompt</ErrorReport>" +
                                                     "<WarningLevel>4</WarningLevel>" +
                                                     "<GenerateSerializationAssemblies>Off</GenerateSerializationAssemblies>";
                        }
                    } else if (propertyGroup.Attributes.Count == 0) {
                        // This is appended to every PropertyGroup that has no attributes at all;
                        // groups with other attributes but no Condition are left unchanged.
                        propertyGroup.InnerXml += "<GenerateResourceNeverLockTypeAssemblies>true</GenerateResourceNeverLockTypeAssemblies>";
                    }
                } catch {
                }
            }

            // The Import is appended as the last child of the project root.
            xmldoc.DocumentElement.InnerXml +=
                @"<Import Project=""DeploymentFiles\Microsoft.SharePoint.targets"" />";
             // The AfterBuild target calls DebugBuild only when the configuration and platform are
             // DebugBuild and AnyCPU.
             xmldoc.DocumentElement.InnerXml +=
                @"<Target Name=""AfterBuild"">" +
                @"<CallTarget Targets=""DebugBuild"" Condition="" '$(Configuration)|$(Platform)' == 'DebugBuild|AnyCPU' "" />" +
                "</Target>";

            // The file is written back to the same path the project is reloaded from.
            xmldoc.Save(projectFilePath);
        }

        private bool ProjectIncludesTargetFile(ref DTE theDte) {
            Project theProject = theDte.SelectedItems.Item(1).Project;

            if (theProject != null) {
                // This builds the same path as OnExecute, with Path.Combine given three parts.
                ProjectItem targetsFile = theDte.Solution.FindProjectItem(Path.Combine(Path.GetDirectoryName(theProject.FullName), "DeploymentFiles", "Microsoft.SharePoint.targets"));
                if (targetsFile != null && (targetsFile.ContainingProject.FullName == theProject.FullName)) {
                    return true;
                }
            }
            return false;
        }
    }
}
