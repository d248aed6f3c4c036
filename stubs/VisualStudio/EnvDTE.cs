// Stand-in for EnvDTE, Visual Studio's automation model: only the members that the package calls,
// over one real project file on disk, the selected project. Items and configurations added
// through it become part of the project file when the project is saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace EnvDTE
{
    public class DTE
    {
        private readonly Project project;

        internal DTE(string projectFile)
        {
            project = projectFile == null ? null : new Project(Path.GetFullPath(projectFile));
            SelectedItems = new SelectedItems(project);
            Solution = new Solution(project);
        }

        public SelectedItems SelectedItems { get; private set; }

        public Solution Solution { get; private set; }

        /// <summary>Reloading reads the project file from disk again.</summary>
        public void ExecuteCommand(string CommandName, string CommandArgs)
        {
            // Any other command name is silently ignored in this stub, while Visual Studio's
            // ExecuteCommand throws for a command that does not exist or is not available.
            if (CommandName == "Project.ReloadProject" && project != null)
                project.Load();
        }
    }

    public class SelectedItems
    {
        private readonly SelectedItem item;

        internal SelectedItems(Project project)
        {
            item = new SelectedItem(project);
        }

        /// <summary>The one selected item, whatever the (1-based) index.</summary>
        public SelectedItem Item(object index)
        {
            return item;
        }
    }

    public class SelectedItem
    {
        internal SelectedItem(Project project)
        {
            Project = project;
        }

        public Project Project { get; private set; }
    }

    public class Solution
    {
        private readonly Project project;

        internal Solution(Project project)
        {
            this.project = project;
        }

        /// <summary>The project item whose file has the name or the full path, or null.</summary>
        public ProjectItem FindProjectItem(string FileName)
        {
            // This stub searches only the selected project, while Visual Studio searches every
            // project of the solution.
            if (project == null)
                return null;
            string include = project.Items.Select(e => e.GetAttribute("Include"))
                .FirstOrDefault(i => string.Equals(Path.GetFileName(i.Replace('\\', '/')), FileName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.Combine(project.Folder, i).Replace('\\', '/'), FileName.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase));
            return include == null ? null : new ProjectItem(project, include);
        }
    }

    public class Project
    {
        internal Project(string fullName)
        {
            FullName = fullName;
            ProjectItems = new ProjectItems(this, string.Empty);
            ConfigurationManager = new ConfigurationManager(this);
            Load();
        }

        public string FullName { get; private set; }

        public ProjectItems ProjectItems { get; private set; }

        public ConfigurationManager ConfigurationManager { get; private set; }

        internal XmlDocument Document { get; private set; }

        /// <summary>The project file's items: every element with an Include.</summary>
        internal IEnumerable<XmlElement> Items
        {
            get { return Document.SelectNodes("//*[@Include]").Cast<XmlElement>(); }
        }

        internal string Folder
        {
            get { return Path.GetDirectoryName(FullName); }
        }

        public void Save(string FileName)
        {
            Document.Save(FileName);
        }

        internal void Load()
        {
            Document = new XmlDocument();
            Document.Load(FullName);
        }

        /// <summary>Adds an element of the project's namespace to the project element or to the given parent.</summary>
        internal XmlElement Add(string name, XmlElement parent = null)
        {
            XmlElement element = Document.CreateElement(name, Document.DocumentElement.NamespaceURI);
            return (XmlElement)(parent ?? Document.DocumentElement).AppendChild(element);
        }
    }

    public class ConfigurationManager
    {
        private readonly Project project;

        internal ConfigurationManager(Project project)
        {
            this.project = project;
        }

        public void AddConfigurationRow(string NewName, string ExistingName, bool Propagate)
        {
            // ExistingName and Propagate are ignored in this stub, and the platform is always
            // AnyCPU: the new configuration gets an empty property group holding only its
            // condition, whereas Visual Studio copies the settings of the existing configuration
            // into it.
            project.Add("PropertyGroup").SetAttribute("Condition", " '$(Configuration)|$(Platform)' == '" + NewName + "|AnyCPU' ");
        }
    }

    public class ProjectItems
    {
        private readonly Project project;
        private readonly string folder;

        internal ProjectItems(Project project, string folder)
        {
            this.project = project;
            this.folder = folder;
        }

        public ProjectItem AddFolder(string Name, string Kind)
        {
            string include = folder + Name + @"\";
            Directory.CreateDirectory(Path.Combine(project.Folder, include));
            AddItem("Folder", include);
            return new ProjectItem(project, include);
        }

        /// <summary>Copies the file into this folder of the project.</summary>
        public ProjectItem AddFromTemplate(string FileName, string Name)
        {
            string include = folder + Name;
            File.Copy(FileName, Path.Combine(project.Folder, include), true);
            AddItem("None", include);
            return new ProjectItem(project, include);
        }

        private void AddItem(string kind, string include)
        {
            project.Add(kind, project.Add("ItemGroup")).SetAttribute("Include", include);
        }
    }

    public class ProjectItem
    {
        private readonly string include;

        internal ProjectItem(Project project, string include)
        {
            ContainingProject = project;
            this.include = include;
            ProjectItems = new ProjectItems(project, include);
        }

        public Project ContainingProject { get; private set; }

        public ProjectItems ProjectItems { get; private set; }

        /// <summary>Removes the item from the project and its file or folder from disk.</summary>
        public void Delete()
        {
            foreach (XmlElement item in ContainingProject.Items.Where(e => e.GetAttribute("Include") == include).ToList())
                item.ParentNode.RemoveChild(item);
            string path = Path.Combine(ContainingProject.Folder, include);
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            else if (File.Exists(path))
                File.Delete(path);
        }
    }
}
