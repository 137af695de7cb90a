using System;
using System.Collections.Generic;

namespace NHibernate.BusinessObjects.Structure
{
	/// <summary>
	/// Defines the projects and related file which need processing when generating a Visual Studio Solution.
	/// </summary>
	public class SolutionDescriptor : MarshalByRefObject
	{
		public SolutionDescriptor(StructureDescriptor structureDescriptor, string referencePath)
		{
			ReferencePath = referencePath;
			StructureDescriptor = structureDescriptor;
			Fill();
		}

		/// <summary>
		/// Fills a dictionary of namespaces and the matching project descriptors.
		/// </summary>
		private void Fill()
		{
			var projectDescriptors = new Dictionary<string, ProjectDescriptor>();
			foreach (var @namespace in StructureDescriptor.Namespaces)
			{
				var typeDescriptors = StructureDescriptor.GetTypeDescriptorsFromNamespace(@namespace);
				var userTypeDescriptor = new List<UserTypeDescriptor>();
				foreach (var enumDescriptor in StructureDescriptor.GetEnumDescriptorsFromNamespace(@namespace))
				{
					userTypeDescriptor.Add(enumDescriptor);
				}

				var projectDescriptor = new ProjectDescriptor(this, typeDescriptors, userTypeDescriptor, @namespace,
					ReferencePath);
				projectDescriptors.Add(@namespace, projectDescriptor);
			}

			InternalProjectDescriptors = projectDescriptors;
		}

		private StructureDescriptor StructureDescriptor { get; set; }

		private string ReferencePath { get; set; }

		/// <summary>
		/// The project descriptor to use when generating a single Visual Studio Project of the solution.
		/// </summary>
		public IEnumerable<ProjectDescriptor> ProjectDescriptors
		{
			get { return InternalProjectDescriptors.Values; }
		}

		private Dictionary<string, ProjectDescriptor> InternalProjectDescriptors { get; set; }

		/// <summary>
		/// Gets the <c>ProjectDescriptor</c> by namespace.
		/// </summary>
		/// <param name="namespace">The namespace to get the <c>ProjectDescriptor</c> for.</param>
		/// <returns>The <c>ProjectDescriptor</c> which belongs to the supplied namespace.</returns>
		public ProjectDescriptor GetProjectByNamespace(string @namespace)
		{
			return InternalProjectDescriptors[@namespace];
		}
	}
}
