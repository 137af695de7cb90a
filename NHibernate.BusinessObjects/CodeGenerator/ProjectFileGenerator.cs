/*
 * Renders one project file per project descriptor from the BOProject template, at targetPath, then
 * Name, then Name.csproj. Before rendering, any existing file at that path is read, and its
 * project identifier and user-added compile items are copied into the descriptor. Passing them to
 * the template this way keeps them across regenerations.
 */
using System;
using System.IO;
using System.Linq;

using NHibernate.BusinessObjects.CodeGenerator.TextTemplating;

namespace NHibernate.BusinessObjects.CodeGenerator
{
    class ProjectFileGenerator : BOGenerator
    {
        public static void Run(Structure.SolutionDescriptor solutionDescriptor, string targetPath, string version)
        {
            foreach (var item in solutionDescriptor.ProjectDescriptors)
            {
                CreateProjectFile(item, targetPath, version);
            }
        }

        private static void CreateProjectFile(Structure.ProjectDescriptor projectDescriptor, string targetPath, string version)
        {
            Console.WriteLine(String.Format("Generating Visual Studioproject files for namespace '{0}'...", projectDescriptor.Name));
            string projectDir = Path.Combine(targetPath, projectDescriptor.Name);
            string projectFile = Path.Combine(projectDir, String.Format("{0}.csproj", projectDescriptor.Name));
            // Reads the existing file at the same path that Generate is given next, so the old
            // values reach the template.
            GetProjectDataFromExistingProject(projectDescriptor, projectFile);
            Generate("BOProject", projectFile, projectDescriptor, version);
        }

        /// <summary>
        /// Reads data from project file, that must be saved between code generations/
        /// </summary>
        private static void GetProjectDataFromExistingProject(Structure.ProjectDescriptor projectDescriptor, string targetFile)
        {
            // On first generation nothing is read, and the descriptor keeps its own Id and
            // UserFiles.
            if (!File.Exists(targetFile)) return;
            System.Xml.XmlDocument projectXml = new System.Xml.XmlDocument();
            // A null resolver stops the loader from fetching external resources that the file
            // references.
            projectXml.XmlResolver = null;
            projectXml.Load(targetFile);
            System.Xml.XmlNamespaceManager nsm = new System.Xml.XmlNamespaceManager(projectXml.NameTable);
            // Project file elements live in a default XML namespace, so the XPath queries need a
            // prefix bound to it.
            nsm.AddNamespace("ns", "http://schemas.microsoft.com/developer/msbuild/2003");
            // Try and get the project's guid...
            projectDescriptor.Id = new Guid(projectXml.SelectSingleNode("//ns:Project/ns:PropertyGroup/ns:ProjectGuid/child::text()", nsm).Value);
            // Try and get the list of user added content.
            System.Xml.XmlNodeList userFilesNodes = projectXml.SelectNodes("//ns:Project/ns:ItemGroup/ns:Compile[starts-with(@Include, 'UserFiles\\')]", nsm);
            // Keeps the Include path of each compile item under the UserFiles folder, for example
            // UserFiles\Extra.cs.
            projectDescriptor.UserFiles = System.Linq.Enumerable.Select<System.Xml.XmlElement, string>
                (source: System.Linq.Enumerable.Cast<System.Xml.XmlElement>
                    (source: userFilesNodes),
                selector: userFile => userFile.Attributes["Include"].Value).ToList();
        }
    }
}
