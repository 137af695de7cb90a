using System;
using System.Collections.Generic;
using System.Linq;

namespace NHibernate.BusinessObjects.Structure
{
	/// <summary>
	/// Defines the types and related file which need processing when generating a single Visual Studio Project.
	/// </summary>
	public class ProjectDescriptor : MarshalByRefObject
	{
		/// <summary>
		/// A collection of all foreign projects from which types are referenced by the project.
		/// Note that this list is only valid and can only be used after FillReferences has been called.
		/// </summary>
		private IList<ProjectDescriptor> _referencedProjects;

		/// <summary>
		/// Creates a new instance of <c>ProjectDescriptor</c>.
		/// </summary>
		/// <param name="solutionDescriptor">A <c>SolutionDescriptor</c> object.</param>
		/// <param name="typeDescriptors">A list of <c>TypeDescriptor</c> objects which are used to create the project.</param>
		/// <param name="namespace">The name of the Visual Studio project to create.</param>
		public ProjectDescriptor(SolutionDescriptor solutionDescriptor, IEnumerable<TypeDescriptor> typeDescriptors, IEnumerable<UserTypeDescriptor> userTypeDescriptors, string @namespace, string referencePath)
		{
			Id = Guid.NewGuid();
			ReferencePath = referencePath;
			Namespace = @namespace;
			TypeDescriptors = typeDescriptors;
			UserTypeDescriptors = userTypeDescriptors;
			SolutionDescriptor = solutionDescriptor;

			UserFiles = new List<string>();

			FillReferences();
			FillClasses();
			FillUserTypes();
		}

		public string Name
		{
			get { return Namespace; }
		}

		public IList<ProjectDescriptor> ReferencedProjects
		{
			get
			{
				if (_referencedProjects == null)
				{
					_referencedProjects = new List<ProjectDescriptor>();
					foreach (var referencedNamespace in ReferencedNamespaces)
					{
						_referencedProjects.Add(SolutionDescriptor.GetProjectByNamespace(referencedNamespace));
					}
				}

				return _referencedProjects;
			}
		}

		public IEnumerable<string> ReferencedNamespaces { get; private set; }
		private IEnumerable<TypeDescriptor> TypeDescriptors { get; set; }
		public IEnumerable<string> Classes { get; private set; }
		public IEnumerable<UserTypeDescriptor> UserTypeDescriptors { get; private set; }
		public IEnumerable<string> UserTypes { get; private set; }
		public ICollection<string> UserFiles { get; set; }
		public Guid Id { get; set; }
		public string ReferencePath { get; private set; }
		private string Namespace { get; set; }
		private SolutionDescriptor SolutionDescriptor { get; set; }

		private void FillReferences()
		{
			IEnumerable<string> referencedNamespaces = new List<string>();

			foreach (TypeDescriptor typeDescriptor in TypeDescriptors)
			{
				if (typeDescriptor.BaseType != null && typeDescriptor.BaseType.Namespace != Namespace)
				{
					referencedNamespaces = referencedNamespaces.Union(new[] { typeDescriptor.BaseType.Namespace });
				}

				referencedNamespaces = referencedNamespaces.Union(
					typeDescriptor.ReferenceDescriptors.Values.Where(
							referenceType => referenceType.TypeDescriptor.Namespace != Namespace)
						.Select(referenceType => referenceType.TypeDescriptor.Namespace));

				referencedNamespaces = referencedNamespaces.Union(
					typeDescriptor.ReferenceListDescriptors.Values.Where(
							referenceListType => referenceListType.TypeDescriptor.Namespace != Namespace)
						.Select(referenceListType => referenceListType.TypeDescriptor.Namespace));

				referencedNamespaces = referencedNamespaces.Union(
					typeDescriptor.ChildDescriptors.Values.Where(childType => childType.TypeDescriptor.Namespace != Namespace)
						.Select(childType => childType.TypeDescriptor.Namespace));

				referencedNamespaces = referencedNamespaces.Union(
					typeDescriptor.ChildListDescriptors.Values.Where(
							childListType => childListType.TypeDescriptor.Namespace != Namespace)
						.Select(childListType => childListType.TypeDescriptor.Namespace));

				referencedNamespaces = referencedNamespaces.Union(
					typeDescriptor.PropertyDescriptors.Values.Where(
							property => (property.Type == "UserType" || property.Type == "Enum") && GetNamespace(property) != Namespace)
						.Select(property => GetNamespace(property)));
			}

			ReferencedNamespaces = referencedNamespaces;
		}

		private static string GetNamespace(PropertyDescriptor descriptor)
		{
			int pos = descriptor.SystemType.LastIndexOf('.');
			return descriptor.SystemType.Substring(0, pos);
		}

		private void FillClasses()
		{
			Classes =
				TypeDescriptors.Select(typeDescriptor => typeDescriptor.Name).ToList();
		}

		private void FillUserTypes()
		{
			UserTypes =
				UserTypeDescriptors.Select(userTypeDescriptor => userTypeDescriptor.Name).ToList();
		}
	}
}
